/*
 * Handles one collectible diamond that spins each frame and is collected on touching the player or
 * when the diamond phase ends. Collecting adds one to the saved count, plays feedback and flies it
 * toward a screen corner before destroying it; a touch also collects every sibling before it in
 * child order.
 */
using DG.Tweening;
using MoreMountains.NiceVibrations;
using UnityEngine;

namespace SytaVex
{
    public class Diamond : MonoBehaviour
    {
        private static float SPEED_TAKE = 0.75f;

        public Game game;
        private bool _dead = false;

        private void Update()
        {
            transform.localEulerAngles += Vector3.up * Time.deltaTime * 160;

            // Diamonds left when the status moves past the diamond phase are collected
            // automatically.
            if (game && game.status != Game.Status.Diamonds && game.status != Game.Status.WillDiamonds)
            {
                GetDiamond();
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.GetComponent<PlayerController>() != null)
            {
                GetDiamond();

                CheckBackDiamond();
            }
        }

        public void GetDiamond()
        {
            // _dead makes collection happen once, whether Update, the trigger or CheckBackDiamond
            // calls first.
            if (!_dead)
            {
                _dead = true;

                Utils.VibrationTrigger(HapticTypes.MediumImpact);

                DataManager.AddDiamonds(1);

                SoundManager.PlayEffect(SoundManager.e_Effects.Diamond, transform);

                // 130 px from the right and 160 px from the top, projected 20 units in front of
                // the main camera.
                var pos = new Vector3(Screen.width - 130, Screen.height - 160);
                pos.z = 20;
                var posF = Camera.main.ScreenToWorldPoint(pos);

                transform.DOMove(posF, SPEED_TAKE).OnComplete(()=> {
                    Destroy(gameObject);
                });
                transform.DORotate(Vector3.right * 360, SPEED_TAKE, RotateMode.FastBeyond360);
                transform.DOScale(transform.localScale.x * 0.5f, SPEED_TAKE);
            }
        }

        private void CheckBackDiamond()
        {
            if (game)
            {
                var diamonds = game.diamonds.GetComponentsInChildren<Diamond>();

                if (diamonds != null && diamonds.Length > 0)
                {
                    if (diamonds[0] != this)
                    {
                        // Collects siblings before this one in child order, which is their spawn
                        // order.
                        for (int i = 0; i < diamonds.Length && diamonds[i] != this; i++)
                        {
                            diamonds[i].GetDiamond();
                        }
                    }
                }
            }
        }
    }
}
