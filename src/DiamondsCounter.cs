/*
 * Rewrites a text label with the stored diamond count at once, then every MenuGame.UPDATE_UI_TIME
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SytaVex {
    public class DiamondsCounter : MonoBehaviour {
        public Text tDiamons;
        void Start () {
            InvokeRepeating("UpdateUI", 0, MenuGame.UPDATE_UI_TIME);
        }

        void UpdateUI() {
            tDiamons.text = DataManager.GetDiamonds().ToString();
        }
    }
}
