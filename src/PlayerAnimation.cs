using UnityEngine;

namespace SytaVex
{
    /// <summary>
    /// Drives the animator of the character model under the player.
    /// </summary>
    public class PlayerAnimation : MonoBehaviour
    {
        private static int NB_IDLES = 3;

        public Player player;
        private Animator _animator;
        private int _idle;

        public void SetAnimator()
        {
            // The model just added is the last one: a replaced model is only destroyed at the end
            // of the frame.
            Animator[] animators = player.GetComponentsInChildren<Animator>();
            _animator = animators[animators.Length - 1];
            _animator.runtimeAnimatorController = player.game.resourcesManager.animatorControllerGame;
        }

        public void PlayStartJump()
        {
            _animator.SetTrigger("Jump");
        }

        /// <summary>
        /// Switches to the next idle animation.
        /// </summary>
        public void ForceAnimationChange()
        {
            _idle = (_idle + 1) % NB_IDLES;
            _animator.SetInteger("Idle", _idle);
        }

        public void StartWalking()
        {
            _animator.SetBool("Walk", true);
        }

        public void StopWalking()
        {
            _animator.SetBool("Walk", false);
        }
    }
}
