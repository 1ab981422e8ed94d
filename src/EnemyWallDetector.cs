/*
 * Child trigger for a walking enemy that reverses the parent's direction at walls, spikes and
 * blockers. While the player is inside the trigger, it stops the enemy and turns it to face and
 * attack the player.
 */
using UnityEngine;

public class EnemyWallDetector : MonoBehaviour
{
    private Enemy enemy;
    private float enemySpeed;

    private void Start()
    {
        enemy = transform.parent.GetComponent<Enemy>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Ground") || 
            collision.CompareTag("Spikes") ||
            collision.CompareTag("EnemyBlocker")
            )
        {
            enemy.right = !enemy.right;
        }

        if (collision.CompareTag("Player"))
        {
            // The previous speed is cached here so OnTriggerExit2D can restore it.
            enemySpeed = enemy.speed;
            enemy.speed = 0f;
            if (enemy.attakAnimation)
            {
                enemy.animator.SetBool("isAttaking", true);
            }
            // Flips only when the player is behind the enemy; for example, facing right with the
            // player at a smaller x.
            if (enemy.right && collision.transform.position.x < transform.parent.position.x)
            {
                enemy.right = !enemy.right;
            }
            if (!enemy.right && collision.transform.position.x > transform.parent.position.x)
            {
                enemy.right = !enemy.right;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            if (enemy.attakAnimation)
            {
                enemy.animator.SetBool("isAttaking", false);
            }
            enemy.speed = enemySpeed;
        }
    }
}
