using UnityEngine;

namespace SytaVex
{
    /// <summary>
    /// Drives the animator of a park visitor's skin.
    /// </summary>
    public class ParkCharacterAnimation : MonoBehaviour
    {
        public Park park;
        private Animator _animator;

        public void SetAnimator()
        {
            _animator = GetComponentInChildren<Animator>();
            _animator.runtimeAnimatorController = park.resourcesManager.animatorControllerPark;
        }

        public void StartIdle()
        {
            _animator.SetBool("Walk", false);
        }

        public void StartWalking()
        {
            _animator.SetBool("Walk", true);
        }

        public void StopAll()
        {
            _animator.SetBool("Walk", false);
        }
    }
}
