/*
 * Runs the settings popup. It pops in, counts itself in game.nbPopUp from Start until it is
 * destroyed, and wires the close, privacy, sound and vibration buttons. The sound and vibration
 * buttons toggle saved settings and then retint both buttons so each colour shows the current
 * state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MoreMountains.NiceVibrations;

namespace SytaVex {
    public class PopupSetting : MonoBehaviour
    {
        public Game game;
        // BUTTONS
        public Button   buttonClose;
        public Button   buttonRestorePurchase;
        public Button   buttonDataPrivacy;
        public Button   buttonSoundEffect;
        public Button   buttonVibration;

        public GameObject content;
        static string DATA_PRIVACY_URL  = "https://www.sytavex.com/privacy-policy";
        static Color COLOR_ON  = Color.white;
        static Color COLOR_OFF = new Color(0.7f, 0.7f, 0.7f, 1f);

        void Awake() {
            buttonRestorePurchase.gameObject.SetActive(false);
        }

        void Start() {
            RectTransform rt = content.GetComponent<RectTransform>();
            rt.localScale = Vector3.zero;
            // OutElastic with amplitude 1 and period 0.3 makes the panel overshoot and wobble as
            // it grows over 0.3 seconds.
            rt.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutElastic, 1f, 0.3f);

            // This increment and the decrement in OnDestroy keep this popup counted in nbPopUp for
            // as long as it exists.
            ++game.nbPopUp;
            buttonClose.onClick.AddListener(delegate ()
            {
                Destroy(this.gameObject);
            });

            buttonRestorePurchase.onClick.AddListener(delegate ()
            {
                game.inAppManager.RestorePurchases();
            });

            buttonDataPrivacy.onClick.AddListener(delegate ()
            {
                // This opens the fixed privacy address held in DATA_PRIVACY_URL.
                Application.OpenURL(DATA_PRIVACY_URL);
            });

            buttonSoundEffect.onClick.AddListener(delegate ()
            {
                DataManager.ToggleSoundEffect();
                UpdateIHM();
            });

            buttonVibration.onClick.AddListener(delegate ()
            {
                DataManager.ToggleVibration();
                Utils.VibrationTrigger(MoreMountains.NiceVibrations.HapticTypes.LightImpact);
                UpdateIHM();
            });

            UpdateIHM();

        }

        void OnDestroy() {
            --game.nbPopUp;
        }

        void UpdateIHM() {
            // Enabled settings show white and disabled ones show COLOR_OFF, a 70% grey.
            if (DataManager.GetSoundEffect()) {
                buttonSoundEffect.image.color = COLOR_ON;
            } else {
                buttonSoundEffect.image.color = COLOR_OFF;
            }

            if (DataManager.GetVibration()) {
                buttonVibration.image.color = COLOR_ON;
            } else {
                buttonVibration.image.color = COLOR_OFF;
            }
        }
    }
}
