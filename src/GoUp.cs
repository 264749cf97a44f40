/*
 * Raises the object from y = −10 to 0 over one second when the status becomes WillPlaying, and
 * snaps it back below once the status returns to Menu; _animDone makes each move happen once.
 */
using DG.Tweening;
using UnityEngine;

namespace SytaVex
{
    public class GoUp : MonoBehaviour
    {
        public Game game;
        public bool forceUp { get; set; }
        private bool _animDone;

        // Start is called before the first frame update
        void Start()
        {
            Reset();
        }

        private void Reset()
        {
            var pos = transform.position;
            pos.y = -10;
            transform.position = pos;
        }

        // Update is called once per frame
        void Update()
        {
            if(game.status == Game.Status.WillPlaying)
            { 
                if (!_animDone)
                {
                    transform.DOMoveY(0, 1);
                    _animDone = true;
                }
            }
            else if (game.status == Game.Status.Menu && _animDone)
            {
                Reset();
                _animDone = false;
            }
        }
    }
}
