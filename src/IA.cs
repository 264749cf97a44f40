/*
 * Drives a computer-controlled player. Each frame it measures every beam's angle to its slot and
 * makes the attached Player jump when a beam comes close. Jumps draw on a random budget that grows
 * with the saved level. In Revive status jumps are neither limited nor charged. A beam trigger
 * during Playing, Losing or Revive makes the player lose.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace SytaVex {
    public class IA : MonoBehaviour {
        public Game game { get; set; }

        Player player;
        float _nbJump;

        private void Awake() {
            player = GetComponent<Player>();
            // Budget cap by saved level: level 60 gives 17, so the budget is a random integer from
            // 0 to 17; below level 3 the cap is 8.
            int levelMax = 8;
            if(DataManager.GetLevel () >= 200) {
                levelMax = 25;
            } else if (DataManager.GetLevel () >= 100) {
                levelMax = 21;
            } else if (DataManager.GetLevel () >= 50) {
                levelMax = 17;
            } else if (DataManager.GetLevel () >= 10) {
                levelMax = 13;
            } else if (DataManager.GetLevel () >= 3) {
                levelMax = 10;
            }
            _nbJump = Random.Range(0, levelMax + 1);
        }
        void Start() {
            player.ChangeCharacter(Characters.GetRandomCharactersIndex());
        }

        void OnTriggerEnter(Collider other) {
            if (player.status != Player.Status.Dead && other.gameObject.CompareTag("Beam")) {
                if(game.status == Game.Status.Playing || game.status == Game.Status.Losing || game.status == Game.Status.Revive) player.Lose(other.GetComponent<Beam>().left);
            }
        }

		private bool CanJump() {
			if (game.status == Game.Status.Revive) return true;
			if (player.game.status == Game.Status.Playing || game.status == Game.Status.Losing) {
				if (_nbJump > 0) {
					return true;
				}
			}
			return false;
		}
        // Update is called once per frame
        void Update () {
			UpdateJump();
		}

		private void UpdateJump() {
			if (CanJump()) {
				foreach (Beam beam in game.center.GetBeams()) {
					// The angle is measured in opposite senses for left and right beams and
					// wrapped into 0 to 360, so -20 becomes 340.
					float angle = player.playerSlot.angle - beam.transform.eulerAngles.y;
					if (beam.left) {
						angle = beam.transform.eulerAngles.y - player.playerSlot.angle;
					}
					angle = (angle + 360) % 360;
                    // Jumps only when resting and the beam is within 75% of Beam.STOPPING_ANGLE
                    // ahead.
                    if (player.status == Player.Status.Resting && angle < AngleAnticipation() && angle > 0) {
						int nbBeams = game.center.GetBeams().Length;
						if (game.status != Game.Status.Revive) {
							// More beams cost less per jump (1, 0.75, 0.5 or 0.34), so with two
							// beams a budget of 3 lasts four jumps.
							if (nbBeams == 1) {
								_nbJump -= 1;

							} else if (nbBeams == 2) {
								_nbJump -= 0.75f;
							} else if (nbBeams == 3) {
								_nbJump -= 0.5f;
							} else {
								_nbJump -= 0.34f;
							}
						}
						player.Jump();
						// Two times in three it stops at one jump. Otherwise it presses again
						// about two-thirds into the jump, which Player turns into a double jump.
						// Only one beam triggers a jump per frame.
						if (Random.Range(0, 3) != 0) break;
						Utils.DelayCallback(player.JumpDuration() / 1.5f + Random.Range(-0.1f, 0.1f), this, () => {
							player.Jump();
						});
						break;
                    }

                }
            }
        }

        float AngleAnticipation() {
            return Beam.STOPPING_ANGLE * 0.75f;
        }
    }
}
