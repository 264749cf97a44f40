/*
 * Each instance is one row of a challenge goal. It shows how much is left, which is the goal nb
 * minus the progress value floored at zero, and shows a check once that reaches zero. The
 * challenge menu sets game and mode when it creates the row, then calls Display or Hide for each
 * challenge. It calls Increase as jumps and points happen, while seconds build up in Update
 * instead. Start picks the label and icon for the mode.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SytaVex {
    public class ChallengeLine : MonoBehaviour {

        public enum Mode {
            Jump,
            DoubleJump,
            Points,
            Seconds
        }

        public Game           game          { get; set; }
        public Mode           mode          { get; set; }
        public float          nb            { get; set; }
        // UI
        public Image          tIco;
        public Image          tCheck;
        public Text           tCounter;
        public Text           tLabel;
        public float          value         = 0f;

        void Start() {
            if (this.mode == Mode.Jump) {
                tLabel.text     = "simple jump";
                tIco.sprite     = game.resourcesManager.IcoSimpleJump;

            } else if (this.mode == Mode.DoubleJump) {
                tLabel.text     = "double jump";
                tIco.sprite     = game.resourcesManager.IcoDoubleJump;

            } else if (this.mode == Mode.Points) {
                tLabel.text     = "points";
                tIco.sprite     = game.resourcesManager.IcoPoints;

            } else if (this.mode == Mode.Seconds) {
                tLabel.text     = "seconds";
                tIco.sprite     = game.resourcesManager.IcoSeconds;
            }
        }

        void Update() {
            if (game.status == Game.Status.Playing && mode == Mode.Seconds) {
                // Time.deltaTime makes the value count real seconds. The count stops outside
                // Playing, so menus and other statuses do not use up the goal.
                value += Time.deltaTime;
            }
            UpdateIHM();
        }

        void UpdateIHM() {
            // The count rounds up, so a 30-second goal with 12.3 seconds elapsed reads 18, and
            // only a finished goal reads 0.
            tCounter.text   = "" + (int)Mathf.Ceil(this.GetVal());
            tCheck.gameObject.SetActive(this.GetVal() == 0);
        }

        public float GetVal() {
            return Mathf.Max(0, this.nb - this.value);
        }

        public void Increase(int nb) {
            // Progress past the goal is ignored. This way the validation sound below plays once,
            // on the call that brings the remainder to zero.
            bool isAlreadyFinished = this.GetVal() == 0;
            if (!isAlreadyFinished) {
                this.value += nb;
                if (this.nb != 0) {
                    if (this.mode == Mode.Jump) {
                        game.player.DisplayFloatingText("Jump", true);
                    } else if (this.mode == Mode.DoubleJump) {
                        game.player.DisplayFloatingText("Double\nJump", true);
                    } else if (this.mode == Mode.Points) {
                        game.player.DisplayFloatingText("\n+" + nb, false);
                    }
                }
                if ((!isAlreadyFinished) && this.GetVal() == 0) {
                    SoundManager.PlayEffect(SoundManager.e_Effects.ChalengeValidation, this.transform);
                }
            }
        }

        public void Hide() {
            this.gameObject.SetActive(false);
            // A hidden row has no goal, so it reads 0 whatever an earlier challenge left in it.
            this.nb = 0;
        }

        public void Display(int counter) {
            this.gameObject.SetActive(true);
            // Resetting progress here lets a row reused from an earlier challenge start again from
            // its full count.
            this.value = 0;
            this.nb = counter;
        }

    }

}
