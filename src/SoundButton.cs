/*
 * Plays the button-click sound effect, positioned at this object, whenever the Button on the same
 * GameObject is clicked. GetComponent would return null if no Button is present.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SytaVex {
    public class SoundButton : MonoBehaviour {
        private void Start() {
            GetComponent<Button>().onClick.AddListener(() => { SoundManager.PlayEffect(SoundManager.e_Effects.ButtonClic, transform); } );            
        }
    }
}
