/*
 * Runs the goal panel of a challenge. Awake builds one ChallengeLine per mode. Reset shows only
 * the rows whose goal in info is above zero and sizes the panel to fit them, and Jump, DoubleJump
 * and Points pass game events on to the rows. Each frame, Update moves the panel between its
 * centred place and a raised half-size place according to game status. While the status is
 * Playing, it also ends the run once every row is done.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SytaVex {
    public class MenuChallenge : MonoBehaviour {
        public Game         game;
        public GameObject   challenges;
        public RectTransform rtChallenges;
        public GameObject   layout;
        public Button       bStart;
        public ChallengeLine jump { get; set; }
        public ChallengeLine doubleJump { get; set; }
        public ChallengeLine points { get; set; }
        public ChallengeLine seconds { get; set; }
        public ChallengeInfo info { get; set; }
        public int numChallenge { get; set; }

        public void Awake() {
            // Create reads game.resourcesManager, so game must already be set when Awake runs; the
            // rows are placed under layout.
            this.jump       = Create(ChallengeLine.Mode.Jump);
            this.doubleJump = Create(ChallengeLine.Mode.DoubleJump);
            this.points     = Create(ChallengeLine.Mode.Points);
            this.seconds    = Create(ChallengeLine.Mode.Seconds);

            bStart.onClick.AddListener(delegate ()
            {
                game.status = Game.Status.WillPlaying;
            });
        }

        public void Reset() {
            // Without info, which a challenge button sets, Reset leaves the rows as they were.
            if (info != null) {
                int num = 0;

                // Hiding all four rows first clears goals left over from the previous challenge,
                // so any mode this challenge lacks stays at zero.
                jump.Hide();
                doubleJump.Hide();
                points.Hide();
                seconds.Hide();

                if (info.nbJump > 0) {
                    jump.Display(info.nbJump);
                    num++;
                }
                if (info.nbDoubleJumps > 0) {
                    doubleJump.Display(info.nbDoubleJumps);
                    num++;
                }
                if (info.nbPoints > 0) {
                    points.Display(info.nbPoints);
                    num++;
                }
                if (info.nbSeconds > 0) {
                    seconds.Display(info.nbSeconds);
                    num++;
                }

                float width = challenges.GetComponent<RectTransform>().sizeDelta.x;
                challenges.GetComponent<RectTransform>().sizeDelta = new Vector2(width, GetHeight());
            }
        }

        /// <summary>
        /// GetComponentsInChildren skips inactive objects by default, so hidden rows add nothing;
        /// two shown rows give 220 + 2 × 180 = 580.
        /// </summary>
        float GetHeight() {
            return 220 + GetComponentsInChildren<ChallengeLine>().Length * 180;
        }

        Vector3 GetEndPos() {
            // With a height of 580 this gives (2208 - 290 - 140) / 2 = 889 units above the anchor.
            return Vector3.up * ((2208f - GetHeight() / 2f - 140) / 2);
        }



        public void Update() {
            bStart.gameObject.SetActive(game.status == Game.Status.WillChallenge);

            // POPPING UP ANIMATION
            if (game.status == Game.Status.WillPlaying || game.status == Game.Status.Playing || game.status == Game.Status.WillDiamonds || game.status == Game.Status.Diamonds) {
                // The panel moves twice the screen height per second, and its scale drops toward
                // half at 2 per second, so the shrink from 1 to 0.5 takes a quarter second.
                float d = Time.deltaTime * Screen.height * 2;
                rtChallenges.anchoredPosition = Vector3.MoveTowards(rtChallenges.anchoredPosition, GetEndPos(), d);
                rtChallenges.localScale = Vector3.MoveTowards(rtChallenges.localScale, Vector3.one * 0.5f, Time.deltaTime * 2);

            } else if (game.status == Game.Status.Losing) {
                float d = Time.deltaTime * Screen.height * 2;
                rtChallenges.anchoredPosition = Vector3.MoveTowards(rtChallenges.anchoredPosition, Vector3.zero, d);
                rtChallenges.localScale = Vector3.MoveTowards(rtChallenges.localScale, Vector3.one, Time.deltaTime * 2);
            } else {
                // Any other status snaps the panel back to its centred full size at once.
                rtChallenges.anchoredPosition = Vector3.zero;
                rtChallenges.localScale = Vector3.one;
            }

            // WINNING
            if (game.status == Game.Status.Playing) {
                if (IsWinning()) {
                    // A challenge numbered above the saved progress is a first clear and goes to
                    // WillDiamonds, while a replay goes to Winning. Changing the status also stops
                    // this check from firing again on the next frame.
                    if (DataManager.GetNumChallenge() < this.numChallenge) {
                        game.status = Game.Status.WillDiamonds;
                    } else {
                        game.status = Game.Status.Winning;
                    }
                }
            }
        }

        // CHALLENGES
        public bool IsWinning() {
            // A mode with no goal reads 0 here, so only the shown rows decide the result.
            if (jump.GetVal() > 0) {
                return false;
            }
            if (doubleJump.GetVal() > 0) {
                return false;
            }
            if (points.GetVal() > 0) {
                return false;
            }
            if (seconds.GetVal() > 0) {
                return false;
            }
            return true;
        }

        public void Jump() {
            jump.Increase(1);
        }

        public void DoubleJump() {
            doubleJump.Increase(1);
        }

        public void Points(int nb) {
            points.Increase(nb);
        }

        public void Hide() {
            this.gameObject.SetActive(false);
        }

        public void Display() {
            this.gameObject.SetActive(true);
        }

        ChallengeLine Create(ChallengeLine.Mode mode) {
            ChallengeLine challengeLine = GameObject.Instantiate(game.resourcesManager.ChallengeLine, layout.transform).GetComponent<ChallengeLine>();
            challengeLine.game = this.game;
            challengeLine.mode = mode;
            return challengeLine;
        }

    }
}
