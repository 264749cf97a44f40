/*
 * Drives the in-game overlay. While it is shown, a check every 0.1 seconds sets the play and run
 * hints from the game status. A single text element shows countdowns and round banners through
 * DOTween fade and scale sequences. Hide cancels that repeating check.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace SytaVex
{
    public class MenuGame : MonoBehaviour
    {

        public static float UPDATE_UI_TIME = 0.1f;

        public Game game;
        public Text textSpeed;

        public Image iPressToPlay;
        public Image iPressToRun;

        private void Start()
        {
            textSpeed.DOFade(0f, 0f);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            CancelInvoke();
        }

        public void Display()
        {
            gameObject.SetActive(true);
            iPressToPlay.gameObject.SetActive(true);
            InvokeRepeating("UpdateIHM", UPDATE_UI_TIME, UPDATE_UI_TIME);
        }

        public void UpdateIHM()
        {
            if(iPressToPlay.IsActive() && game.status != Game.Status.WillPlaying)
            {
                // Once the status has left WillPlaying, the hint is hidden after a 1.5 second
                // delay rather than at once.
                Utils.DelayCallback(1.5f, this, () =>
                {
                    iPressToPlay.gameObject.SetActive(false);
                });
            }

            iPressToRun.gameObject.SetActive(game.status == Game.Status.WillDiamonds || game.status == Game.Status.Diamonds);
        }

        public void CoolDown(int cooldown, System.Action callback)
        {
            SoundManager.PlayEffect(SoundManager.e_Effects.CountDown, transform);

            // Counts down recursively, with each number shown at half duration and a sound each
            // step, then calls back after 1 finishes: a start of 3 shows 3, 2, 1. A start of 0 or
            // less still shows that number once before the callback.
            DisplayText(cooldown.ToString(), 0.5f, delegate
            {
                if (cooldown-1 > 0)
                    CoolDown(cooldown-1, callback);
                else
                    callback();
            });
        }

        public void DisplayText(string text, float textSpeed = 1f, System.Action callback = null)
        {
            this.textSpeed.text = text;
            this.textSpeed.DOKill(true);
            this.textSpeed.transform.DOKill(true);
            this.textSpeed.DOFade(1f, 0.75f*textSpeed).OnComplete(() => {
                this.textSpeed.DOFade(0f, 0.25f*textSpeed);
            });
            // Only the scale sequence fires the callback. Its 0.25 and 0.75 parts scale with
            // textSpeed, so at 0.5 the callback runs after 0.5 seconds.
            this.textSpeed.transform.DOScale(2f, 0.25f*textSpeed).OnComplete(() => {
                this.textSpeed.transform.DOScale(1f, 0.75f*textSpeed).OnComplete(()=> {
                    callback?.Invoke();
                });
            });
        }

        public void DisplaySpeed()
        {
            DisplayText("Round " + game.center.round);
        }
    }
}
