/*
 * Each frame, copies the player's state into Animator parameters: movement input magnitude,
 * vertical velocity, the grounded flag and the flashlight flag. These are read from the sibling
 * Rigidbody2D and PlayerController cached in Awake.
 */
using UnityEngine;

namespace Scenes.scripts
{
    public class PlayerAnimation : MonoBehaviour
    {
        public Animator animator;
        private Rigidbody2D rb;
        private PlayerController playerController;

        private void Awake()
        {
            rb = GetComponent<Rigidbody2D>();
            playerController = GetComponent<PlayerController>();
        }

        private void Update()
        {
            // The absolute value makes left and right input drive the same Speed parameter, so
            // input of -1 or +1 both give 1.
            animator.SetFloat("Speed", Mathf.Abs(playerController.MoveInput));
            animator.SetFloat("yVelocity", rb.linearVelocity.y);
            animator.SetBool("isGrounded", playerController.isGrounded);
            animator.SetBool("hasFlashlight", playerController.hasFlashlight);
        }
    }
}
