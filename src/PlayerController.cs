/*
 * Drives the human player from touches and game status each frame. During play, a tap jumps and a
 * beam hit kills the player, sending the game to Revive or Losing. In the menu, a tap on the
 * player raycasts to it and changes its animation. The body's yaw eases toward a fixed angle for
 * each status. In the Diamonds phase, holding a finger walks the player one full turn around
 * centerPlayer, after which the game moves to Winning.
 */
using DG.Tweening;
using UnityEngine;

namespace SytaVex {
    public class PlayerController : MonoBehaviour {
        public Player player;
        public Game game;
        public GameObject centerPlayer;
        float _rotation;

        static float ROTATION_DIAMONDS = 90;
        static float SPEED_DIAMONDS = 210;

        static float ROTATION_MENU = 180;

        // Update is called once per frame
        void Update () {
            UpdateDiamondsMove();
            UpdateDiamondsRotation();
            UpdateMenuRotation();
            UpdateJump();
            UpdateTouchPlayer();
        }
        void OnTriggerEnter(Collider other) {
            if (other.gameObject.CompareTag("Beam")) {
                Lose(other.GetComponent<Beam>().left);
            }
        }

        void UpdateTouchPlayer() {
            if(game.status == Game.Status.Menu) {
                Vector3? inputTap = Utils.GetInputTap();
                if (inputTap.HasValue) {
                    Vector3 screenSpace = inputTap.Value;
                    // Depth 10 gives a world point in front of the camera to aim through. Only
                    // layer 9 within 20 units is tested.
                    screenSpace.z = 10;
                    RayCastPlayer(screenSpace);
                }
            }
        }

        void RayCastPlayer(Vector3 screenSpace) {
            Vector3 point = game.cam.cam.transform.position;
            Vector3 direction = game.cam.cam.ScreenToWorldPoint(screenSpace) - point;
            RaycastHit hit;
            if (Physics.Raycast(point, direction.normalized, out hit, 20f, 1 << 9)) {
                if (hit.collider.gameObject.tag == "Player") {
                    game.player.ChangeAnimation();
                }
            }
        }

        void Lose(bool left) {
            // Only the first hit while Playing counts. The config chooses whether the next status
            // is Revive or Losing.
            if(player.status != Player.Status.Dead && game.status == Game.Status.Playing) {
                player.Lose(left);
                if (DataManager.GetConfig().IsConfigRevive()) {
                    game.status = Game.Status.Revive;
                } else {
                    game.status = Game.Status.Losing;
                }
                SoundManager.PlayEffect (SoundManager.e_Effects.LosePlayer, transform);
                game.backGroundEffect.DisplayBackGroundColor(BackGroundEffect.DIE_COLOR);
            }
        }

        bool CanDiamondsMove() {
            if (Input.touchCount > 0) {
                var touch = Input.GetTouch(0);
                // A touch still down (began, held or moving) counts; Ended and Canceled do not.
                if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved) {
                    return true;
                }
            }
            return false;
        }

        void UpdateDiamondsMove() {
            if(game.status == Game.Status.Diamonds) {
                // Walking happens only at ground height, once the yaw has reached exactly 90.
                if (CanDiamondsMove() && transform.position.y == 0 && Mathf.Approximately(transform.localEulerAngles.y, ROTATION_DIAMONDS)) {
                    // At 210 degrees per second a full turn takes about 1.7 s of holding. The
                    // angle clamps at 360 and is reset to 0 whenever the status is not Diamonds.
                    _rotation += Time.deltaTime * SPEED_DIAMONDS;
                    if(_rotation >= 360) {
                        _rotation = 360;
                        game.status = Game.Status.Winning;
                        player.playerAnimation.StopWalking();
                    }
                    centerPlayer.transform.localEulerAngles = Vector3.down * _rotation;
                }
            } else {
                _rotation = 0;
            }
        }

        void UpdateDiamondsRotation() {
            if (transform.position.y == 0) {
                // It turns at 360 degrees per second toward 90 in WillDiamonds and back to 0 in
                // Winning, only at ground height. MoveTowards lands exactly on 90, so the equality
                // check can switch to Diamonds.
                float speed = Time.deltaTime * ROTATION_DIAMONDS * 4;
                Vector3 currAngle = transform.localEulerAngles;
                if (game.status == Game.Status.WillDiamonds) {
                    Vector3 final = Vector3.up * ROTATION_DIAMONDS;
                    transform.localEulerAngles = Vector3.MoveTowards(currAngle, final, speed);
                    if (transform.localEulerAngles == final) {
                        game.status = Game.Status.Diamonds;
                    }
                } else if (game.status == Game.Status.Winning) {
                    Vector3 final = Vector3.zero;
                    transform.localEulerAngles = Vector3.MoveTowards(currAngle, final, speed);
                }
            }
        }

        void UpdateMenuRotation() {
            // In menus the player turns to face 180; in WillPlaying it turns back to 0, both at
            // 360 degrees per second.
            float speed = Time.deltaTime * 360;
            Vector3 currAngle = transform.localEulerAngles;
            if (game.status == Game.Status.Menu || game.status == Game.Status.MenuCustom || game.status == Game.Status.MenuChallenges) {
                Vector3 final = Vector3.up * ROTATION_MENU;
                transform.localEulerAngles = Vector3.MoveTowards(currAngle, final, speed);
            } else if (game.status == Game.Status.WillPlaying) {
                Vector3 final = Vector3.zero;
                transform.localEulerAngles = Vector3.MoveTowards(currAngle, final, speed);
            }
        }

        void UpdateJump() {
            if (game.status == Game.Status.Playing && Input.touchCount > 0) {
                // Only the first frame of a touch jumps; holding does not repeat it.
                if (Input.GetTouch(0).phase == TouchPhase.Began) {
                    player.Jump();
                }
            }
        }
    }
}
