/*
 * Keeps the pseudo in the placeholder, the text, saved data and the player object in agreement.
 * Start loads the saved name with "Player" as the default and saves it back. Each finished edit
 * stores the new name everywhere.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SytaVex {
    public class NameInputField : MonoBehaviour {
        public InputField inputField;
        public Text PlaceOlderPlayerName;
        public Text TextPlayerName;
        public Game game;

        void Awake() {
            this.inputField.onEndEdit.AddListener(OnPseudoEdit);
        }

        void Start() {
            string v = DataManager.GetPseudo("Player");
            this.PlaceOlderPlayerName.text = v;
            this.TextPlayerName.text = v;
            DataManager.SetPseudo(v);
        }

        public void OnPseudoEdit(string value) {
            if (value == "") {
                // When the field is left empty, GetPseudo is called with a random entry of
                // Utils.PSEUDOS as its default.
                value = DataManager.GetPseudo(Utils.PSEUDOS[UnityEngine.Random.Range(0, Utils.PSEUDOS.Length)]);
            }
            this.PlaceOlderPlayerName.text = value;
            this.TextPlayerName.text = value;
            DataManager.SetPseudo(value);
            game.player.SetPseudo(value);
        }

        public void InputFieldAds() {
            this.inputField.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-230f, 280f), 0.5f, false);
        }

        public void InputFieldNoAds() {
            // This uses the same height as InputFieldAds but centres the field horizontally; both
            // moves take half a second.
            this.inputField.GetComponent<RectTransform>().DOAnchorPos(Vector2.up * 280f, 0.5f, false);
        }
    }
}
