/*
 * Child detector for an enemy that throws toilet paper. It turns the parent Enemy around when it
 * touches ground, spikes or blockers. A looping coroutine fires a projectile in the enemy's facing
 * direction every 2 to 5 seconds.
 */
using System.Collections;
using UnityEngine;

public class EnemyThorwerWallDetector : MonoBehaviour
{
    public GameObject toiletPaper;
    private Enemy enemy;
    private AudioManager audioManager;

    private void Start()
    {
        enemy = transform.parent.GetComponent<Enemy>();
        audioManager = Camera.main.GetComponent<AudioManager>();
        StartCoroutine(Throw());
    }

    private IEnumerator Throw()
    {
        yield return new WaitForSeconds(Random.Range(2f, 5f));
        enemy.animator.SetTrigger("Attak");
        // The attack animation still plays while the enemy cannot move; only the throw is skipped,
        // and the timer restarts.
        if (!enemy.canMove)
        {
            StartCoroutine(Throw());
            yield break;
        }
        yield return new WaitForSeconds(0.2f);
        // A dead enemy ends the loop for good, because no new Throw is started.
        if (enemy.dead)
        {
            yield break;
        }
 
        ToiletPaperMovement toiletPaperMovement = Instantiate(toiletPaper, transform.position, Quaternion.identity).GetComponent<ToiletPaperMovement>();
        audioManager.PlaySound("toiletpaper_throw");
        toiletPaperMovement.right = enemy.right;
        toiletPaperMovement.canMove = true;
        StartCoroutine(Throw());
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Ground") || 
            collision.CompareTag("Spikes") ||
            collision.CompareTag("EnemyBlocker"))
        {
            enemy.right = !enemy.right;
        }
    }
}
