/*
 * Drives one beam turning around the pillar. Start puts it on a random multiple of STOPPING_ANGLE
 * and picks a random direction. StartRound tweens it by the round's degree count and reports the
 * end to Center.EndRound. Update shrinks and destroys it once the status becomes Losing,
 * WillDiamonds or Winning. Update reads game, which SetGame assigns after instantiation.
 */
using DG.Tweening;
using MoreMountains.NiceVibrations;
using UnityEngine;

namespace SytaVex
{
    public class Beam : MonoBehaviour
    {
        /// <summary>
        /// With NB_PLAYERS at 5 this is 72 degrees, the same spacing Center uses for player slots.
        /// </summary>
        public static float STOPPING_ANGLE = 360f / Center.NB_PLAYERS;
        public static float START_TIME = 0.50f;

        public TrailRenderer trail;
        public bool left { get; set; } = true;

        public Game game { get; set; }
        public GameObject beam { get; set; }
        public bool willChange { get; set; } = true;
        private bool _shrinking;

        void Start()
        {
            willChange = Random.Range(0, 2) == 0;
            var adjustmentAngle = STOPPING_ANGLE * Random.Range(0, Center.NB_PLAYERS);

            transform.Rotate(Vector3.up, adjustmentAngle);

            SetLeft(Random.Range(0, 2) == 0);
        }

        public void SetGame(Game game)
        {
            this.game = game;

            beam = Instantiate(this.game.resourcesManager.GetBeam(), transform);
        }

        private void SetLeft(bool left)
        {
            this.left = left;

            // Rounded and wrapped into 0–359 so the exact comparisons can hold; 144 and 216 are 2
            // × 72 and 3 × 72 degrees, where the direction is forced.
            var angle = (Mathf.Round(transform.eulerAngles.y) + 360) % 360;
            if (angle == 144)
            {
                this.left = true;
            }
            else if (angle == 216)
            {
                this.left = false;
            }
        }

        private void SetWillChange(bool willChange, float angle)
        {
            angle = (angle + 360) % 360;
            angle = Mathf.Round(angle);

            // At those two stops with the matching direction, the next round is kept from
            // reversing.
            if((angle == 144 && left) || (angle == 216 && !left))
            {
                this.willChange = false;
            }
            else
            {
                this.willChange = willChange;
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Starts the shrink once when the game is over; the beam is destroyed when it ends.
            if(!_shrinking && (game.status == Game.Status.Losing || game.status == Game.Status.WillDiamonds || game.status == Game.Status.Winning))
            {
                _shrinking = true;
                this.transform.DOKill();
                this.transform.DOScale(0.1f, 0.3f).OnComplete(()=> {
                    Destroy(gameObject);
                });
            }
        }

        public void StartRound(float nbDegree)
        {
            // Completing any running tween first makes eulerAngles hold its final value before the
            // new target is computed.
            this.transform.DOKill(true);

            if (willChange)
            {
                SetLeft(!left);
            }

            if (left)
                nbDegree = -nbDegree;

            // The target is absolute: e.g. turning left by 360 from 72 gives −288, which
            // FastBeyond360 reaches by a full turn backwards.
            nbDegree += transform.eulerAngles.y;
            SetWillChange(Random.Range(0, 2) == 0, nbDegree);

            this.transform.DORotate(Vector3.up * nbDegree, Center.ROUND_TIME_DEFAULT, RotateMode.FastBeyond360).SetEase(Ease.Linear).OnComplete(() => {
                game.center.EndRound(true);
            });
        }
    }
}
