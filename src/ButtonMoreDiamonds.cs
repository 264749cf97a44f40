/*
 * Lets the player watch a rewarded ad for diamonds: on reward, the amount read from the config at
 * Awake is granted one diamond at a time, each with a sound. A repeating refresh updates the label
 * and enables the button only while an ad is ready.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace SytaVex
{
    public class ButtonMoreDiamonds : MonoBehaviour
    {
        // Use this for initialization
        void Awake()
        {
            int diamonds = DataManager.GetConfig().diamonds_by_reward;
            button.onClick.AddListener(() => { adsManager.ShowRewarded(() => { AddDiamonds(diamonds); }); });
        }

        private void AddDiamonds(int nb)
        {
            DataManager.AddDiamonds(1);
            try
            {
                SoundManager.PlayEffect(SoundManager.e_Effects.Diamond, this.transform);
            } catch {}
            if (nb > 1) {
                // Each remaining diamond is granted 0.01 s after the previous one, so nb = 3 adds
                // three diamonds in three steps.
                Utils.DelayCallback(0.01f, this, () => {
                    AddDiamonds(nb - 1);
                });
            }
        }

        void Start()
        {
            UpdateIHM();
            this.InvokeRepeating("UpdateIHM", MenuGame.UPDATE_UI_TIME, MenuGame.UPDATE_UI_TIME);
        }

        private void UpdateIHM()
        {
            text.text = "+" + DataManager.GetConfig().diamonds_by_reward;
            button.interactable = adsManager.IsRewardBasedVideo();
        }

        public AdsManager adsManager;
        public Button button;
        public Text text;
    }
}
