using DG.Tweening;
using UnityEngine;

namespace SytaVex
{
    /// <summary>
    /// Floating text: drifts along PositionDirection, then is destroyed.
    /// </summary>
    public class Floating : MonoBehaviour
    {
        private static float DURATION = 1f;

        /// <summary>
        /// Right and up by default, so that adding 4 to the left mirrors it.
        /// </summary>
        public Vector3 PositionDirection = new Vector3(2, 2, 0);

        void Start()
        {
            transform.DOMove(transform.position + PositionDirection, DURATION).OnComplete(() => {
                Destroy(gameObject);
            });
        }
    }
}
