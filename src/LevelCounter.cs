/*
 * Refreshes the level label every MenuGame.UPDATE_UI_TIME seconds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SytaVex {
    public class LevelCounter : MonoBehaviour {
        public Text tNumLevel, tLevel;
        public Game game;
        // Start is called before the first frame update
        void Start()
        {
            InvokeRepeating("UpdateUI", 0, MenuGame.UPDATE_UI_TIME);
        }

        void UpdateUI()
        {
            // It shows the challenge number in challenge mode and the saved level otherwise, so
            // the label follows mode changes.
            if (game.mode == Game.Mode.Challenge) {
                tLevel.text = "Chall.";
                tNumLevel.text = game.menuChallenge.numChallenge.ToString();
            } else {

                tLevel.text = "Level";
                tNumLevel.text = DataManager.GetLevel().ToString();
            }
        }
    }
}
