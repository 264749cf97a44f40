/*
 * Drives the main menu. Awake wires each button to a status change, the settings popup, a purchase
 * request or the park scene, and starts looping tweens on the alert icon and the no-ads button.
 * Start then refreshes the alert and the park button every 0.1 seconds. Display and Hide pop the
 * five main buttons in and out, guarded by a shown flag so that repeated calls do nothing. Hide
 * deactivates the menu only when the play button's shrink finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SytaVex {
    public class Menu : MonoBehaviour
    {
        public Game game;

        // BUTTONS
        public Button bSetting;
        public Button bCustom;
        public Button bPlay;
        public Button bChallenges;
        public Button bNoAds;
        public Button bPark;
        public GameObject buttons;

        public Image iAlert;

        // INPUT
        public NameInputField nameInputField;

        bool _isShow = false;
        public static float ANIMATION_TIME = 0.75f;
        public static float ANIMATION_TIME_HIDE = 0.3f;
        public static Ease ANIMATION_EFFECT = Ease.OutBack;
        public static Ease ANIMATION_EFFECT_HIDE = Ease.Linear;

        public static float UPDATE_UI_MENU_TIME = 0.1f;
        public static float WIDTH = 1242;
        /// <summary>
        /// This is computed once, when the class is first used, from the screen width at that
        /// moment; a 621-pixel-wide screen gives 0.5.
        /// </summary>
        public static float SCALE = Screen.width / WIDTH;
        void Awake()
        {
            // BUTTON SETTING
            bSetting.onClick.AddListener(delegate ()
            {
                // The popup reads game in its own Start, which runs after this assignment.
                GameObject content   = Instantiate(game.resourcesManager.popupSetting);
                content.GetComponent<PopupSetting>().game = game;
            });

            // BUTTON CUSTOM
            bCustom.onClick.AddListener(delegate ()
            {
                game.status = Game.Status.MenuCustom;
            });

            // BUTTON PLAY
            bPlay.onClick.AddListener(delegate ()
            {
                game.mode   = Game.Mode.Standard;
                game.status = Game.Status.WillPlaying;
            });

            // BUTTON CHALLENGES
            bChallenges.onClick.AddListener(delegate ()
            {
                game.status = Game.Status.MenuChallenges;
            });

            // BUTTON NO ADS
            bNoAds.onClick.AddListener(delegate ()
            {
                game.inAppManager.BuyProductID(InAppManager.KEY_ADS_REMOVE);
            });

            // BUTTON PARK
            bPark.onClick.AddListener(delegate ()
            {
                game.scenePark.SetActive(true);
                game.sceneGame.SetActive(false);
                game.park.InitElements();
            });

            buttons.GetComponent<RectTransform>().localScale = MenuCustom.GetScale(true);

            // ALERT NEW CHARACTERS AVAILABLE
            IAlertAnimationStart();

            // ANIM NOADS
            AnimNoAdsStart();
        }

        void Start() {
            UpdateUI();
            InvokeRepeating("UpdateUI", UPDATE_UI_MENU_TIME, UPDATE_UI_MENU_TIME);
        }

        void AnimNoAdsStart() {
            RectTransform rt = bNoAds.GetComponent<RectTransform>();
            Vector3 scale = rt.localScale;
            // A float DOScale scales every axis alike, so the pulse is based on the x scale read
            // before it began. It grows 10% over one second, shrinks back over one second, then
            // calls itself again from the last callback.
            rt.DOScale(scale.x * 1.1f, 1f).SetEase(Ease.Linear).OnComplete(delegate() {
                rt.DOScale(scale.x, 1f).SetEase(Ease.Linear).OnComplete(delegate() {
                    AnimNoAdsStart();
                });
            });
        }

        void UpdateUI() {
            iAlert.gameObject.SetActive(game.GetNumCharactersUnlockable().Length > 0);
            // The park button follows the config flag on every refresh, even after Display has
            // scaled it in.
            bPark.gameObject.SetActive(DataManager.GetConfig().park);
        }

        void IAlertAnimationStart() {
            // Completing any leftover tweens first returns rotation and scale to their end values
            // before a new shake starts.
            iAlert.transform.DOKill(true);
            iAlert.transform.DOShakeRotation(2, 35f, 10, 90f, true).SetDelay(0.5f);
            // Both shakes last two seconds after a half-second delay, and only the scale shake
            // restarts the loop, so each cycle takes 2.5 seconds.
            iAlert.transform.DOShakeScale(2, 0.2f, 3, 90f, true).SetDelay(0.5f).OnComplete(delegate() {
                IAlertAnimationStart();
            });
        }

        // HIDE ALL ELEMENTS
        public void Hide() {
            if (_isShow) {
                _isShow = false;
                KillAll();
                // All five shrinks share the same 0.3-second length, so only the play button's
                // tween needs the callback that deactivates the menu.
                bPlay.transform.DOScale(0, ANIMATION_TIME_HIDE).SetEase(ANIMATION_EFFECT_HIDE).OnComplete(delegate() {
                    this.gameObject.SetActive(false);
                });

                bCustom.transform.DOScale(0, ANIMATION_TIME_HIDE).SetEase(ANIMATION_EFFECT_HIDE);
                bChallenges.transform.DOScale(0, ANIMATION_TIME_HIDE).SetEase(ANIMATION_EFFECT_HIDE);
                bPark.transform.DOScale(0, ANIMATION_TIME_HIDE).SetEase(ANIMATION_EFFECT_HIDE);
                bSetting.transform.DOScale(0, ANIMATION_TIME_HIDE).SetEase(ANIMATION_EFFECT_HIDE);
            }
        }

        // DISPLAY ALL ELEMENTS
        public void Display() {
            if (!_isShow) {
                _isShow = true;
                // Killing here stops a running shrink of the play button before its callback can
                // deactivate the menu just shown.
                KillAll();
                // Starting every button from zero makes each one grow from nothing, even if a Hide
                // was cut short.
                ScaleAll(Vector3.zero);
                this.gameObject.SetActive(true);
                bPlay.transform.DOScale(1, ANIMATION_TIME).SetEase(ANIMATION_EFFECT);
                // The other buttons wait half of ANIMATION_TIME, 0.375 seconds, so the play button
                // appears first.
                bCustom.transform.DOScale(1, ANIMATION_TIME).SetDelay(ANIMATION_TIME / 2f).SetEase(ANIMATION_EFFECT);
                bChallenges.transform.DOScale(1, ANIMATION_TIME).SetDelay(ANIMATION_TIME / 2f).SetEase(ANIMATION_EFFECT);
                bSetting.transform.DOScale(1, ANIMATION_TIME).SetDelay(ANIMATION_TIME / 2f).SetEase(ANIMATION_EFFECT);
                bPark.transform.DOScale(1, ANIMATION_TIME).SetDelay(ANIMATION_TIME / 2f).SetEase(ANIMATION_EFFECT);
                SoundManager.PlayEffect(SoundManager.e_Effects.PageChange, this.transform);

            }
        }


        void ScaleAll(Vector3 scale) {
            bPlay.transform.localScale      = scale;
            bCustom.transform.localScale    = scale;
            bChallenges.transform.localScale= scale;
            bSetting.transform.localScale   = scale;
            bPark.transform.localScale      = scale;
        }

        void KillAll() {
            // Passing false leaves killed tweens where they stopped instead of jumping them to
            // their end scale. The no-ads button is not included, so its pulse keeps running.
            bool complete = false;
            bPlay.transform.DOKill(complete);
            bCustom.transform.DOKill(complete);
            bChallenges.transform.DOKill(complete);
            bSetting.transform.DOKill(complete);
            bPark.transform.DOKill(complete);
        }
    }
}
