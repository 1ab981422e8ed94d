/*
 * Ground sensor under the player. While it touches Ground or Spikes, it marks the player grounded,
 * restores the double jump and clears the jumping animation flag.
 */
using UnityEngine;

public class Foot : MonoBehaviour
{
    public GameObject player;
    public Animator animator;
    private PlayerMovement playerMovement;

    private void Start()
    {
        playerMovement = player.GetComponent<PlayerMovement>();
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Ground") || other.gameObject.CompareTag("Spikes"))
        {
            playerMovement.isOnGround = true;
            playerMovement.canDoubleJump = true;
            animator.SetBool("Jumping", false);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // Leaving Spikes does not clear isOnGround; only Ground exits do.
        if (other.gameObject.CompareTag("Ground"))
        {
            playerMovement.isOnGround = false;
            animator.SetBool("Jumping", true);
        }
    }
}
