/*
 * Shows the end-of-round result. In Standard mode the ranking text comes from the player's
 * ranking, with a win effect and sound only for first place. In the other mode the result follows
 * the challenge's winning state. Both texts fade in over one second, and Hide destroys the effect
 * if one was created.
 */
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SytaVex
{
    public class MenuWin : MonoBehaviour
    {
        public Game game;
        public Text levelText;
        public Text rankingText;

        private GameObject _fxWin;

        public void Display()
        {
            gameObject.SetActive(true);

            if (game.mode == Game.Mode.Standard)
            {
                rankingText.text = Utils.DisplayRanking(game.playerRanking);
                if (game.playerRanking == 1)
                {
                    InstantiateWinFX();
                    SoundManager.PlayEffect(SoundManager.e_Effects.Win, transform);
                }
            }
            else
            {
                if(game.menuChallenge.IsWinning())
                {
                    InstantiateWinFX();
                    SoundManager.PlayEffect(SoundManager.e_Effects.Win, transform);
                    rankingText.text = "Complete";
                } 
                else
                {
                    rankingText.text = "Lose";
                }
            }

            // Alpha is reset to zero before each fade, so the text reappears from transparent on
            // every display.
            rankingText.color = new Color(0f, 1f, 0f, 0f);
            rankingText.DOFade(1f, 1f);

            if (game.mode == Game.Mode.Standard)
                levelText.text = "Level " + DataManager.GetLevel();
            else
                levelText.text = "Challenge " + game.menuChallenge.numChallenge;

            levelText.color = new Color(1f, 1f, 1f, 0f);
            levelText.DOFade(1f, 1f);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            if (_fxWin != null)
                Destroy(_fxWin);
        }

        private void InstantiateWinFX()
        {
            // The effect is parented to the pillar, and the reference is kept so Hide can remove
            // it.
            _fxWin = Instantiate(game.resourcesManager.FXWin, game.center.pillar.transform);
            Vibration();
            // Three heavy haptic pulses, at 0, 0.5 and 1 second, accompany the effect.
            Invoke("Vibration", 0.5f);
            Invoke("Vibration", 1f);
        }

        private void Vibration()
        {
            Utils.VibrationTrigger(MoreMountains.NiceVibrations.HapticTypes.HeavyImpact);
        }
    }
}
