/*
 * Spawns the diamond ring once each time the status enters WillDiamonds, also starting the
 * player's walk and a sound; _showDiamond stays set until the status changes.
 */
using DG.Tweening;
using UnityEngine;

namespace SytaVex
{
    public class Diamonds : MonoBehaviour
    {
        public Game game;
        public GameObject target;
        private bool _showDiamond;

        // Update is called once per frame
        void Update()
        {
            if(game.status == Game.Status.WillDiamonds)
            {
                if (!_showDiamond)
                {
                    InitDiamonds();

                    _showDiamond = true;

                    game.player.playerAnimation.StartWalking();
                    
                    SoundManager.PlayEffect(SoundManager.e_Effects.ChalengeValidation, transform);
                }
            }
            else
            {
                _showDiamond = false;
            }
        }

        public void InitDiamonds()
        {
            var nbMaxDiamonds = 15;

            for (int i = 1; i <= nbMaxDiamonds; i++)
            {
                // 15 diamonds at 360/16 = 22.5-degree steps from 22.5 to 337.5, leaving angle 0
                // empty; subtracting 90 puts that gap at (0, 0.5, −3.5).
                var angle = (360f / (nbMaxDiamonds + 1)) * i;
                    
                var pos = Vector3.zero;
                pos.y = 0.5f;
                pos.x = Mathf.Cos(Mathf.Deg2Rad * (angle - 90)) * Center.AREA_RADIUS;
                pos.z = Mathf.Sin(Mathf.Deg2Rad * (angle - 90)) * Center.AREA_RADIUS;

                // Each diamond appears 0.05 s after the previous and scales up from zero; pos is
                // declared inside the loop, so each callback keeps its own position.
                Utils.DelayCallback(0.05f * i, this, () => {
                    var diamond = Instantiate(game.resourcesManager.diamond, transform).GetComponent<Diamond>();
                    diamond.game = game;
                    diamond.transform.position = pos;
                    diamond.transform.localScale = Vector3.zero;

                    diamond.transform.DOScale(Vector3.one * 2, 0.3f);
                });
            }
        }
    }
}
