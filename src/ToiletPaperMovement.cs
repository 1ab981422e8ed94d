/*
 * Throws a projectile once at start when canMove is set, then spins it each physics step until it
 * hits Ground or Spikes. There it tumbles slowly down and is removed after 2 s. The right flag
 * picks the throw direction, the spin direction and the sprite mirroring.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ToiletPaperMovement : MonoBehaviour
{
    private Rigidbody2D rigidbody;
    private GameObject player;
    public float force;
    public bool right;
    public bool canMove;

    private void Start()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        player = GameObject.FindGameObjectWithTag("Player");

        if(canMove)
        {
            if (right)
            {
                // The arc is flatter (0.25 up per 1 across) when the player is within 4 units and
                // ahead in the throw direction, and steeper (0.75) otherwise.
                if (Vector2.Distance(transform.position, player.transform.position) < 4 && transform.position.x < player.transform.position.x)
                {
                    // AddForce without a mode applies this force for a single physics step only.
                    rigidbody.AddForce(new Vector2(1, 0.25F) * force);
                }
                else
                {
                    rigidbody.AddForce(new Vector2(1, 0.75F) * force);
                }

                // The sign of the x scale mirrors the sprite to match the throw, so left throws
                // use -0.5.
                transform.localScale = new Vector2(0.5F, 0.5F);
            }
            else
            {
                if (Vector2.Distance(transform.position, player.transform.position) < 4 && transform.position.x > player.transform.position.x)
                {
                    rigidbody.AddForce(new Vector2(-1, 0.25F) * force);
                }
                else
                {
                    rigidbody.AddForce(new Vector2(-1, 0.75F) * force);
                }
                transform.localScale = new Vector2(-0.5F, 0.5F);
            }
        }        
    }

    private void FixedUpdate()
    {
        if (canMove)
        {
            if (right)
            {
                // Spins 10 degrees per physics step, clockwise when moving right.
                transform.Rotate(0, 0, -10);
            }
            else
            {
                transform.Rotate(0, 0, 10);
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.CompareTag("Ground") || collision.gameObject.CompareTag("Spikes"))
        {
            // Clearing canMove stops the scripted spin, so the physics rotation set up in Hit
            // takes over.
            canMove = false;
            StartCoroutine(Hit());
        }
    }

    private IEnumerator Hit()
    {
        // Weak gravity, unfrozen rotation and a fixed spin make the object tumble down during the
        // 2 s before it is destroyed.
        rigidbody.gravityScale = 0.25F;
        rigidbody.freezeRotation = false;
        rigidbody.angularVelocity = -300;
        yield return new WaitForSeconds(2);
        Destroy(gameObject);
    }
}
