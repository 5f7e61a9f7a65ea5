/*
 * Plays a coin's turning and collecting animation states by name; MyIslandView triggers them at
 * the start and end of the coin's flight tween.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyIsland
{
    public class FlyingGold : MonoBehaviour
    {
        public Animator animator;

        void Start()
        {
        }

        public void PlayAnimationMove()
        {
            animator.Play("money_turn");
        }

        public void PlayAnimationCollect()
        {
            animator.Play("money_get");
        }
    }
}
