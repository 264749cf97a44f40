/*
 * Each instance is one numbered button in the challenge list. Clicking it hands its ChallengeInfo
 * and number to the challenge menu and sets the status to WillChallenge. A repeating refresh keeps
 * its lock state and done mark in step with saved progress. In ChallengeInfo, a goal of zero means
 * the challenge has no goal of that kind.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SytaVex {
    public class Challenge : MonoBehaviour {
        public Button       button;
        public ChallengeInfo info;
        public Game          game { get; set; }
        public int           num  { get; set; }
        // UI
        public Text         tNum;
        public Image        iDone;

        void Start() {
            this.button.onClick.AddListener(delegate () {
                game.menuChallenge.info = info;
                game.menuChallenge.numChallenge = this.num;
                game.mode = Game.Mode.Challenge;
                game.status = Game.Status.WillChallenge;
            });
            tNum.text = "" + this.num;
            UpdateUI();
            InvokeRepeating("UpdateUI", MenuGame.UPDATE_UI_TIME, MenuGame.UPDATE_UI_TIME);
        }

        void UpdateUI() {
            button.interactable = IsUnlock();
            iDone.gameObject.SetActive(IsDone());
        }

        /// <summary>
        /// If GetNumChallenge returns 3, challenges 1 to 4 are clickable and challenges 1 to 3 show
        /// the done mark.
        /// </summary>
        bool IsUnlock() {
            return this.num - 1 <= DataManager.GetNumChallenge();
        }

        bool IsDone() {
            return this.num <= DataManager.GetNumChallenge();
        }
    }

    public class ChallengeInfo {
        public int nbBeams  = 0;
        public int nbJump   = 0;
        public int nbDoubleJumps = 0;
        public int nbPoints = 0;
        public int nbSeconds = 0;
    }

}
