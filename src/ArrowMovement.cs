/*
 * Moves a spawned arrow sideways each frame once the dispenser sets canMove, mirroring the sprite
 * to match its direction. It destroys itself when no camera renders it. On touching Ground, Hit
 * stops it, lets gravity and spin take over, then removes it two seconds later.
 */
using System.Collections;
using UnityEngine;

public class ArrowMovement : MonoBehaviour
{
    public float speed;
    public bool right;
    public bool canMove;
    
    private new Rigidbody2D rigidbody;
    private new Renderer renderer;

    private void Start()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        renderer = GetComponent<Renderer>();
    }

    private void Update()
    {
        if (canMove)
        {
            if (right)
            {
                transform.Translate(speed * Time.deltaTime, 0, 0);
                transform.localScale = new Vector2(1f, 1f);
            }
            else
            {
                transform.Translate(-speed * Time.deltaTime, 0, 0);
                transform.localScale = new Vector2(-1f, 1f);
            }
        }

        // Checked every frame whether or not the arrow moves, so a falling arrow is also removed
        // once it leaves view.
        if (!renderer.isVisible)
        {
            Destroy(gameObject);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Ground"))
        {
            StartCoroutine(Hit());
        }
    }

    private IEnumerator Hit()
    {
        canMove = false;
        // Low gravity, unfrozen rotation and a negative angular velocity make the arrow tumble
        // clockwise as it drops.
        rigidbody.gravityScale = 0.25f;
        rigidbody.freezeRotation = false;
        rigidbody.angularVelocity = -250;
        yield return new WaitForSeconds(2);
        Destroy(gameObject);
    }
}
