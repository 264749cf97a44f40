using UnityEngine;
using UnityEngine.UI;

namespace SytaVex.GameUtils
{
    /// <summary>
    /// The platform number sent to the ad service.
    /// </summary>
    public enum e_Platforms
    {
        Android
    }

    /// <summary>
    /// Cross-promotion panel: asks the ad service for an ad, shows it, and reports its display and
    /// its click.
    /// </summary>
    public class Ads : MonoBehaviour
    {
        public Config config;
        public Utils utils;
        public Button button;
        public Text text;

        /// <summary>
        /// The ad shown, or null before the first answer.
        /// </summary>
        public AdJson ad { get; set; }

        private bool _show;

        void Awake()
        {
            button.onClick.AddListener(delegate ()
            {
                utils.ClickAd();
                Application.OpenURL(ad.link);
            });
            button.gameObject.SetActive(false);
        }

        public void Show()
        {
            _show = true;
            utils.RequestAd((AdJson answer) =>
            {
                // An answer arriving after Hide, or no answer at all, leaves the panel hidden.
                if (answer != null && _show)
                {
                    ad = answer;
                    text.text = ad.name;
                    button.gameObject.SetActive(true);
                    utils.DisplayAd();
                }
            });
        }

        public void Hide()
        {
            _show = false;
            button.gameObject.SetActive(false);
        }

        public bool IsShow()
        {
            return button.gameObject.activeSelf;
        }
    }
}
