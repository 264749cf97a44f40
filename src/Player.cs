/*
 * Controls one runner on the ring, either the human player or a computer one. A jump is a DOTween
 * arc that always lands on the rest position _defPos. A second press in mid-air turns the jump
 * into a higher double jump, and a third press is queued until landing. Landing triggers slot
 * effects, challenge counters and points for the beams that passed the slot during the jump. Lose
 * throws the body off the ring, while Reset and Revive return it to resting. The visible model is
 * a child instance that ChangeCharacter swaps and that the animation and red flash act on.
 */
using MoreMountains.NiceVibrations;
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace SytaVex {
    public class Player : MonoBehaviour {
        public enum Side { Right, Left, None }
        public enum Status { Jumping, Resting, Dead };
        static string[] SUCCESS_WORDS = { "Wow !", "Good !", "Well done !", "Great !", "Perfect !", "Amazing !" };
        public static float JUMP_POWER = 1.5f;
        public static float JUMP_POWER_DOUBLE = 2.5f;
        public static float JUMP_COEF_DURATION = 0.9f;
        public static float JUMP_COEF_DURATION_DOUBLE = 0.9f;
        public Game game;
        public PlayerPseudo playerPseudo;
        public PlayerSlot playerSlot { get; set; }
        public bool isThePlayer { get; set; }
        public Status status { get; set; }
        /// <summary>
        /// _willJump holds a press made during a double jump, replayed on landing. _doubleJump
        /// marks the current arc so that duration, landing effects and points use double-jump
        /// values.
        /// </summary>
        bool _willJump;
        bool _doubleJump;

        /// <summary>
        /// _beamNbTurn is the slot's beam count taken at takeoff; the difference at landing gives
        /// the points.
        /// </summary>
        int _beamNbTurn;
        Vector3 _defPos;
        protected GameObject _character;
        public PlayerAnimation playerAnimation;
        private void Awake() {
            // Reset(true) loads a character here only if isThePlayer is already true.
            this.playerAnimation = gameObject.AddComponent<PlayerAnimation>();
            this.playerAnimation.player = this;
            Reset(true);
        }

		public float JumpDuration () {
			// Duration scales inversely with the center's degree: at GetDegree() equal to
			// Center.DEGREE it is ROUND_TIME_DEFAULT / NB_PLAYERS times 0.9, and doubling the
			// degree halves it.
			float res = Center.ROUND_TIME_DEFAULT / Center.NB_PLAYERS * Center.DEGREE / game.center.GetDegree ();
			if (_doubleJump) return res * JUMP_COEF_DURATION_DOUBLE;
			return res * JUMP_COEF_DURATION;
		}

        // Use this for initialization
        void Start () {
            // The human player rests at the ring front (z = -AREA_RADIUS). Others keep their spawn
            // position flattened to y = 0, and that is where each of their jumps lands.
            if (isThePlayer) {
                _defPos = new Vector3(0, 0, -Center.AREA_RADIUS);
            } else {
                _defPos = transform.localPosition;
                _defPos.y = 0;
            }
		}

		// Update is called once per frame
		void Update () {
			if (game.status == Game.Status.Menu) {
				playerPseudo.gameObject.SetActive(false);
			} else {
				playerPseudo.gameObject.SetActive(true);
			}
		}

		void OnDestroy () {
			transform.DOKill ();
		}

		void OnTriggerEnter (Collider other) {
			if (other.gameObject.CompareTag ("Water")) {
				SoundManager.PlayEffect (SoundManager.e_Effects.Plouff, transform);
                Instantiate(game.resourcesManager.FXFallInWater).transform.position = transform.position;
			}
		}
        public void DisplayFloatingText (string text, bool goRight = true) {
			// Only the human player gets floating text. With goRight false, its drift direction is
			// shifted 4 units left.
			if (isThePlayer) {
                TextMesh txtMesh = Instantiate(game.resourcesManager.FXFloatingText).GetComponent<TextMesh>();
                txtMesh.transform.position = transform.position;
                if (!goRight) {
                    txtMesh.GetComponent<Floating>().PositionDirection += Vector3.left * 4;
                }
                txtMesh.text = text;
			}
        }

        public void SetPseudo (string newPseudo) {
            playerPseudo.SetPseudo(newPseudo);
        }
		private void Shake(float shake) {
			_character.transform.DOKill(true);
			_character.transform.DOShakeScale(0.3f, shake, 3);
		}

        private void JumpForce(float force, Action callback = null) {
			// Killing running tweens lets a double jump restart the arc from the current height.
			// The new arc still ends at _defPos.
			transform.DOKill ();
			float duration = JumpDuration ();
            transform.DOLocalJump(_defPos, force, 1, duration).SetEase(Ease.Linear).OnComplete(delegate {
                status = Status.Resting;
                if (_doubleJump) {
                    if (game.mode == Game.Mode.Challenge) {
                        game.menuChallenge.DoubleJump();
                    }
                    playerSlot.ToucheDoubleJump ();
                    Shake(0.4f);
                } else {
                    if (game.mode == Game.Mode.Challenge) {
                        game.menuChallenge.Jump();
                    }
                    playerSlot.ToucheJump ();
                    Shake(0.2f);
                }
                // Only the human player scores, and only in challenge mode. Points are the beams
                // that passed the slot during this jump: a takeoff count of 2 and a landing count
                // of 3 gives 1, or 2 for a double jump.
                if (isThePlayer && _beamNbTurn < playerSlot.beamNbTurn) {
                    int points = playerSlot.beamNbTurn - _beamNbTurn;
                    if (_doubleJump) points *= 2;
                    if (game.mode == Game.Mode.Challenge) {
                        game.menuChallenge.Points(points);
                    }
                }
                if (callback != null) callback();
                // A press queued during the double jump starts a normal jump straight after
                // landing, after the callback has run.
                if (_willJump == true) {
                    _willJump = false;
                    Jump();
                }
                _doubleJump = false;
            });
        }

        public void Jump(Action callback = null) {
            // Resting starts a normal jump and records the beam count. In mid-air the first extra
            // press becomes a double jump and any later one is queued. A dead player ignores
            // presses.
            if (status == Status.Resting) {
				playerAnimation.PlayStartJump ();
                _beamNbTurn = playerSlot.beamNbTurn;
                status = Status.Jumping;
                if (isThePlayer) SoundManager.PlayEffect (SoundManager.e_Effects.Jump, transform);
                JumpForce(JUMP_POWER, callback);
            } else if (status == Status.Jumping) {
                if (!_doubleJump) {
                    _doubleJump = true;
                    // In standard mode a random praise word drifts left or right. Only the human
                    // player actually shows it.
                    if (game.mode == Game.Mode.Standard) DisplayFloatingText(SUCCESS_WORDS[UnityEngine.Random.Range(0, SUCCESS_WORDS.Length)], UnityEngine.Random.Range(0, 2) == 0);
                    if (isThePlayer) SoundManager.PlayDoubleJump (transform, _numCharacter);
                    JumpForce(JUMP_POWER_DOUBLE, callback);
                    Animation();
                } else {
                    _willJump = true;
                }
            }
		}

        void Animation() {
            _character.transform.DOKill(true);
            Vector3 angleTo = _character.transform.localEulerAngles;
            // A double jump spins the model one full turn about one of six random axis directions,
            // lasting the jump's duration.
            int rand = UnityEngine.Random.Range(0, 6);
            if (rand == 0) {
                angleTo += Vector3.up * 360;
            } else if (rand == 1) {
                angleTo += Vector3.down * 360;
            } else if (rand == 2) {
                angleTo += Vector3.forward * 360;
            } else if (rand == 3) {
                angleTo += Vector3.back * 360;
            } else if (rand == 4) {
                angleTo += Vector3.left * 360;
            } else if (rand == 5) {
                angleTo += Vector3.right * 360;
            }
            _character.transform.DOLocalRotate(angleTo, JumpDuration(), RotateMode.FastBeyond360);
		}
		Color GetColor () {
			Renderer[] rends = _character.GetComponentsInChildren<Renderer> ();

			foreach (Renderer rend in rends) {
				foreach (Material mat in rend.materials) {
					// Only materials whose name starts with this prefix are read or tinted; when
					// none match, GetColor returns black.
					if (mat.name.StartsWith ("_4")) {
						return mat.color;
					}
				}
			}
			return Color.black;
		}

		void ChangeColor (Color color) {
			Renderer[] rends = _character.GetComponentsInChildren<Renderer> ();

			foreach (Renderer rend in rends) {
				foreach (Material mat in rend.materials) {
					if (mat.name.StartsWith ("_4")) {
						mat.color = color;
					}
				}
			}
		}

		bool _isTouch;
		public void Touch () {
			// _isTouch blocks overlapping flashes, so the color saved here is the real one and not
			// red. That color is restored after 0.2 s.
			if (_isTouch == false) {
				if (isThePlayer == false) SoundManager.PlayEffect (SoundManager.e_Effects.FallingPlayer, transform);
				_isTouch = true;
				Color color = GetColor ();
				ChangeColor (Color.red);
				Utils.DelayCallback (0.2f, this, delegate {
					ChangeColor (color);
					_isTouch = false;
				});
			}
		}

		public void Lose(bool left) {
			_character.transform.DOKill(true);
			transform.DOKill();
			status = Status.Dead;
			// The body is thrown 1 to 10 units sideways along transform.right, with the sign set
			// by the beam's left flag, and down to y = -3.5.
			Vector3 newPos = transform.position;
			if (left) {
				newPos += transform.right * UnityEngine.Random.Range(1f, 10f);
			} else {
				newPos -= transform.right * UnityEngine.Random.Range(1f, 10f);
			}
			newPos.y = -3.5f;
			Touch ();
			transform.DOLocalJump(newPos, UnityEngine.Random.Range(1f, 5f), 1, UnityEngine.Random.Range(0.5f, 2f));
			// When the 1 s tip-over ends, computer players are destroyed; the human player's
			// object stays for Revive.
			transform.DOLocalRotate(transform.forward * 90, 1).OnComplete (delegate {
				if (!isThePlayer) Destroy (gameObject);
			});
		}

		#region Next level

		public void Reset (bool character) {
            status = Status.Resting;
            gameObject.SetActive(true);
            // Only the human player reloads its model from the custom menu; computer players pick
            // a random one in IA.Start.
            if (character && isThePlayer) {
                ChangeCharacter(game.menuCustom.characters.GetNumCharacter());
            }
		}

		public void Revive () {
			Reset (false);
			transform.position = _defPos;
		}

		#endregion

		#region Customisation

		int _numCharacter;
		public void ChangeCharacter(int num) {
			// The old model is destroyed first. The new one sits 0.8 up at scale 1.5, and any
			// camera inside it is removed before the animator is rebound.
			if (_character != null) {
				Destroy(_character);
			}
			_numCharacter = num;
            _character = Instantiate(game.resourcesManager.characters[num], transform);
			_character.transform.localPosition = Vector3.up * 0.8f;
            _character.transform.localScale = Vector3.one * 1.5f;
            if (_character.GetComponentInChildren<Camera>()) {
                Destroy(_character.GetComponentInChildren<Camera>().gameObject);
            }
            playerAnimation.SetAnimator();
        }

        public void ChangeAnimation () {
            playerAnimation.ForceAnimationChange();
            SoundManager.PlayEffect(SoundManager.e_Effects.ButtonClic, transform);
            Shake(0.4f);
        }

		#endregion

	}
}
