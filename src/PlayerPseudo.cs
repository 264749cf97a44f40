/*
 * Keeps the name label facing the main camera after movement each frame, copying its pitch and yaw
 * with roll zeroed, and shows the name given to SetPseudo.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SytaVex
{
    public class PlayerPseudo : MonoBehaviour
    {
        public Text pseudoText;

        private void LateUpdate()
        {
            Vector3 rot = new Vector3();
            rot.z = 0f;
            rot.x = Camera.main.transform.eulerAngles.x;
            rot.y = Camera.main.transform.eulerAngles.y;
            transform.eulerAngles = rot;
        }

        public void SetPseudo(string pseudo)
        {
            pseudoText.text = pseudo;
        }
    }
}
