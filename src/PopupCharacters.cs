/*
 * Shows newly unlocked characters. Start pops the content in, wires Later to close the popup, and
 * wires Go to open the character list of the custom menu. AddCharacters adds one sprite per
 * number; each sprite pops in after the one before it and spawns an unlock effect when its tween
 * ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SytaVex {
    public class PopupCharacters : MonoBehaviour
    {
        public Game game { get; set; }

        // BUTTONS
        public Button       bLater;
        public Button       bGo;
        public GameObject   content;
        public GameObject   characters;

        void Awake() {
        }

        void Start()
        {
            RectTransform rt = content.GetComponent<RectTransform>();
            rt.localScale = Vector3.zero;
            rt.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutElastic, 1f, 0.3f);

            bLater.onClick.AddListener(delegate ()
            {
                Destroy(this.gameObject);
            });

            bGo.onClick.AddListener(delegate ()
            {
                game.menuCustom.SelectCharactersList();
                game.status = Game.Status.MenuCustom;
                Destroy(this.gameObject);
            });

            UpdateIHM();
        }

        public void AddCharacters(int[] characters) {
            for (int i = 0; i < characters.Length; i++) {
                // The index sets the delay, so the third character starts 0.4 seconds after the
                // first.
                AddCharacter(characters[i], i);
            }

            // The unlock sound plays once for each batch, not once for each character.
            SoundManager.PlayEffect(SoundManager.e_Effects.UnlockItem, this.transform);
        }

        public void AddCharacter(int num, int index) {
            GameObject item = new GameObject();
            item.name = "Character";
            // Adding the Image also brings the RectTransform that is read below.
            Image image = item.AddComponent<Image>();
            // The number is used directly as an index into charactersSprite, and game must be
            // assigned before this call.
            image.sprite = game.resourcesManager.charactersSprite[num];
            image.SetNativeSize();
            RectTransform rt = item.GetComponent<RectTransform>();
            rt.SetParent(this.characters.transform);
            rt.localScale = Vector3.zero;
            rt.DOScale(Vector3.one, 0.35f).SetEase(Ease.OutBack).SetDelay(index * 0.2f).OnComplete(delegate() {
                Instantiate(game.resourcesManager.FXUnlockItem, item.transform);
            });
        }

        void UpdateIHM() {

        }
    }
}
