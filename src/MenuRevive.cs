/*
 * Runs the revive screen shown after a loss. A progress bar fills over five seconds while a
 * rewarded-video revive is offered, and a skip button unlocks after a configured delay. The player
 * may instead spend a stored life or buy more. Display and Hide guard on _isShow, so repeated
 * calls do nothing. Every revive path ends in ReStartGame, which sets the status to WillPlaying,
 * while skip sets Losing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace SytaVex
{
    public class MenuRevive : MonoBehaviour
    {

        /// <summary>
        /// Seconds the bar takes to fill from 0 to 1. Update moves fillAmount by deltaTime divided
        /// by this, so 5 gives 0.2 per second.
        /// </summary>
        private static float REWARDED_VIDEO_TIMER = 5.0f;

        public Game game;

        public Image iProgressBar;

        public Button bSkip;
        public Button bRiveveRewardVideo;

        public Button bReviveLife;
        public Button bBuyLife;

        public Text textLife;

        public Image iButtonSkip;


        private float _totalTime;

        private bool _isShow;

        /// <summary>
        /// Ensures skip sets Losing only once per display, even when pressed again.
        /// </summary>
        private bool _skipPress;

        private void Awake()
        {
            bSkip.onClick.AddListener(() =>
            {
                if(!_skipPress)
                {
                    _skipPress = true;
                    game.status = Game.Status.Losing;
                }
            });


            bRiveveRewardVideo.onClick.AddListener(() =>
            {
                game.adsManager.ShowRewarded(() =>
                {
                    ReStartGame();
                });
            });

            // Spends a stored life when one is available; with none left, the same button opens
            // the purchase flow instead.
            bReviveLife.onClick.AddListener(() =>
            {
                if(DataManager.GetLifes() > 0)
                {
                    DataManager.ConsumeLife();
                    ReStartGame();
                } 
                else
                {
                    BuyLife();
                }
            });

            bBuyLife.onClick.AddListener(() =>
            {
                BuyLife();
            });

            // Refreshes the life counter every half second, so any change to the stored count
            // appears within half a second while the screen is open.
            InvokeRepeating("UpdateIHM", 0.5f, 0.5f);
        }

        void Update()
        {
            _totalTime += Time.deltaTime;

            // When DoUpdate set the bar to 1 because no video was ready, it stays at 1 and the
            // button is already disabled, so the block below does nothing.
            iProgressBar.fillAmount = Mathf.MoveTowards(iProgressBar.fillAmount, 1f, Time.deltaTime / REWARDED_VIDEO_TIMER);

            // Runs once when the window closes: disables the video button and ends its pulse, which
            // completes back to full size.
            if (iProgressBar.fillAmount == 1 && bRiveveRewardVideo.interactable)
            {
                bRiveveRewardVideo.interactable = false;
                iProgressBar.color = Color.grey;
                bRiveveRewardVideo.GetComponent<RectTransform>().DOKill(true);
            }

            // Unlocks skip once the elapsed time passes the configured delay, fading in its image,
            // which Display made fully transparent.
            if(bSkip.interactable == false && _totalTime > DataManager.GetConfig().revive_delay_display_skip)
            {
                bSkip.interactable = true;
                iButtonSkip.DOFade(1f, 0.8f);
            }

        }

        private void BuyLife()
        {
            game.inAppManager.BuyProductID(InAppManager.KEY_BUY_LIFES_10);
        }

        private void UpdateIHM()
        {
            int nbLife = DataManager.GetLifes();
            textLife.text = nbLife.ToString();
        }

        private void ReStartGame()
        {
            game.player.Revive();
            game.center.ReviveStart();
            game.status = Game.Status.WillPlaying;
        }

        private void ButtonAnimation()
        {
            RectTransform rt = bRiveveRewardVideo.GetComponent<RectTransform>();

            rt.DOScale(new Vector3(0.9f, 0.9f, 0.9f), .5f).SetEase(Ease.Linear).OnComplete(() =>
            {
                rt.DOScale(new Vector3(1f, 1f, 1f), .5f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    // Loops between 0.9 and 1 scale, one second per cycle, while the bar is still
                    // filling.
                    if (iProgressBar.fillAmount < 1f)
                    {
                        ButtonAnimation();
                    }
                });
            }); 

        }

        public void Hide()
        {
            if(_isShow)
            {
                _isShow = false;

                KillAll();

                // Only the video button's hide tween deactivates the object; the other two use the
                // same duration so all three finish together.
                bRiveveRewardVideo.transform.DOScale(0f, Menu.ANIMATION_TIME_HIDE).SetEase(Menu.ANIMATION_EFFECT_HIDE).OnComplete(() =>
                {
                    gameObject.SetActive(false);
                });

                bReviveLife.transform.DOScale(0f, Menu.ANIMATION_TIME_HIDE).SetEase(Menu.ANIMATION_EFFECT_HIDE);
                bBuyLife.transform.DOScale(0f, Menu.ANIMATION_TIME_HIDE).SetEase(Menu.ANIMATION_EFFECT_HIDE);
            }
        }

        public void Display()
        {
            if (!_isShow)
            {
                _skipPress = false;
                _isShow = true;

                gameObject.SetActive(true);

                bSkip.interactable = false;
                iButtonSkip.color = new Color(1f, 1f, 1f, 0f);

                _totalTime = 0f;

                // Kills without completion, so a half-finished hide cannot jump to scale 0 and
                // deactivate the object after it has been shown again.
                KillAll();

                ScaleAll(Vector3.zero);

                // The pulse starts only after the pop-in finishes, and only if a rewarded video is
                // ready.
                bRiveveRewardVideo.transform.DOScale(1f, Menu.ANIMATION_TIME).SetEase(Menu.ANIMATION_EFFECT).OnComplete(() =>
                {
                    if (game.adsManager.IsRewardBasedVideo())
                    {
                        ButtonAnimation();
                    }
                });

                bReviveLife.transform.DOScale(1f, Menu.ANIMATION_TIME).SetEase(Menu.ANIMATION_EFFECT);
                bBuyLife.transform.DOScale(1f, Menu.ANIMATION_TIME).SetEase(Menu.ANIMATION_EFFECT);

                DoUpdate();
            }

        }

        private void DoUpdate()
        {
            // With a video ready, the bar restarts empty and green; otherwise it is set full and
            // grey, so Update leaves the disabled button alone.
            if (game.adsManager.IsRewardBasedVideo())
            {
                bRiveveRewardVideo.interactable = true;
                iProgressBar.color = Color.green;
                iProgressBar.fillAmount = 0;
            }
            else
            {
                bRiveveRewardVideo.interactable = false;
                iProgressBar.color = Color.grey;
                iProgressBar.fillAmount = 1;
            }
        }

        private void ScaleAll(Vector3 scale)
        {
            bRiveveRewardVideo.transform.localScale = scale;
            bReviveLife.transform.localScale = scale;
            bBuyLife.transform.localScale = scale;
        }

        private void KillAll()
        {
            bool complete = false;
            bRiveveRewardVideo.transform.DOKill(complete);
            bReviveLife.transform.DOKill(complete);
            bBuyLife.transform.DOKill(complete);
        }
    }

}
