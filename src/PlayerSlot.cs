/*
 * Represents one seat on the ring: it spawns its platform and player, counts beams that pass
 * through its trigger and plays landing effects. Slot 0 takes the game's human player. Other slots
 * spawn a computer player, start 10 units below with the player at zero scale, then rise and grow
 * it once the game reaches WillPlaying. SetGame must run before Start, because both the platform
 * and AddPlayer read game.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.NiceVibrations;
using DG.Tweening;

namespace SytaVex {
    public class PlayerSlot : MonoBehaviour {
        public Game game { get; set; }
        public Player player { get; set; }
        public int beamNbTurn { get; private set; }
        public float angle { get; set; }
        public float num { get; set; }
		bool _animDone;

		private void Awake() {
			Reset();
		}
		public void SetGame (Game game) {
            this.game = game;

			// The platform is rotated by the angle set at this point.
			GameObject platform = Instantiate(this.game.resourcesManager.GetPlatform (), transform);
			platform.transform.localEulerAngles = Vector3.up * angle;
		}

		void Start () {
			AddPlayer();
			if (num != 0) {
				transform.position += Vector3.down * 10;
				GoUp go = gameObject.AddComponent<GoUp> ();
				go.game = game;
				player.transform.localScale = Vector3.zero;
			}
		}

		void Update () {
			// _animDone starts the rise-and-grow tween only once; slot 0 also gets it, ending at y
			// 0.
			if (game.status == Game.Status.WillPlaying && !_animDone) {
				transform.DOMoveY (0, 0.5f).OnComplete (delegate {
					player.transform.DOScale (1, 0.5f);
				});
				_animDone = true;
			}
		}

		void OnTriggerEnter(Collider other) {
            if (other.gameObject.CompareTag("Beam")) {
                // Player reads this count at takeoff and landing to score the beams passed in
                // mid-air; Reset zeroes it.
                beamNbTurn++;
            }
        }

        public Vector3 GetPosition() {
            return transform.position;
        }

		public void Reset() {
			beamNbTurn = 0;
		}

        void AddPlayer() {
            if(num == 0) {
				player = game.player;
				// The human player's pseudo comes from DataManager.GetPseudo, given a random name
				// from Utils.PSEUDOS. Computer players get a random name directly.
				player.SetPseudo (DataManager.GetPseudo(Utils.PSEUDOS[UnityEngine.Random.Range (0, Utils.PSEUDOS.Length)]));
            } else {
				player = Instantiate(game.resourcesManager.Player, game.transform).GetComponent<Player>();
				player.game = game;
				player.gameObject.AddComponent<IA> ();
				player.GetComponent<IA> ().game = game;
				player.SetPseudo(Utils.PSEUDOS[UnityEngine.Random.Range (0, Utils.PSEUDOS.Length)]);
            }
			// The player is placed on the slot and turned to face the game's center.
			player.transform.localPosition = GetPosition();
            player.playerSlot = this;
			player.transform.LookAt (game.transform, Vector3.up);
        }

		public void ToucheDoubleJump () {
			Renderer rend = GetComponentInChildren<Renderer>();
			// Both of the platform's first two materials flash white and fade back to their own
			// colors over 1 s. Haptics and sound play only for the human player.
			Color matColor0 = rend.materials [0].color;
			Color matColor1 = rend.materials [1].color;
			rend.materials[0].color = Color.white;
			rend.materials[1].color = Color.white;
			rend.materials[0].DOColor (matColor0, 1);
			rend.materials[1].DOColor (matColor1, 1);
            Instantiate(game.resourcesManager.FXImpactDouble, transform);
			if (player.isThePlayer) {
				Utils.VibrationTrigger (HapticTypes.HeavyImpact);
				SoundManager.PlayEffect(SoundManager.e_Effects.LandingJump, transform);
			}
            transform.DOShakeScale(0.3f, 0.6f, 5);
		}

		public void ToucheJump () {
            Instantiate(game.resourcesManager.FXImpact, transform);
            if (player.isThePlayer) {
				Utils.VibrationTrigger (HapticTypes.LightImpact);
				SoundManager.PlayEffect(SoundManager.e_Effects.LandingJump, transform);
			}
            transform.DOShakeScale(0.3f, 0.1f, 5);
		}
    }
}
