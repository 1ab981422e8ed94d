/*
 * Steers a flying enemy. While its trigger overlaps level geometry, it casts short rays in the
 * four axis directions against groundMask and gathers every open one. It also adds each diagonal
 * whose two sides are both open, then picks one at random as the parent Enemy's direction. The
 * directions list is only scratch space, filled and cleared on each call.
 */
using System.Collections.Generic;
using UnityEngine;

public class BatWallDetector : MonoBehaviour
{
    public LayerMask groundMask;
    /// <summary>
    /// Entries set in the inspector join the first call's candidates before the list is cleared.
    /// </summary>
    public List<Vector2> directions;
    private Enemy enemy;
    private Vector2 direction;

    private void Start()
    {
        enemy = transform.parent.GetComponent<Enemy>();
    }

    private Vector2 GetDirection()
    {
        // A hit within 0.5 units means that side is blocked; only misses become candidates.
        if (!Physics2D.Raycast(transform.position, Vector2.down, 0.5f, groundMask))
        {
            directions.Add(new Vector2(0, -1));
        }
        if (!Physics2D.Raycast(transform.position, Vector2.right, 0.5f, groundMask))
        {
            directions.Add(new Vector2(1, 0));
        }
        if (!Physics2D.Raycast(transform.position, Vector2.up, 0.5f, groundMask))
        {
            directions.Add(new Vector2(0, 1));
        }
        if (!Physics2D.Raycast(transform.position, Vector2.left, 0.5f, groundMask))
        {
            directions.Add(new Vector2(-1, 0));
        }

        // A diagonal is allowed only when both of its axis directions are free; for example, open
        // down and right adds (1,-1).
        if (directions.Contains(new Vector2(0, -1)) && directions.Contains(new Vector2(1, 0)))
        {
            directions.Add(new Vector2(1, -1));
        }
        if (directions.Contains(new Vector2(0, -1)) && directions.Contains(new Vector2(-1, 0)))
        {
            directions.Add(new Vector2(-1, -1));
        }
        if (directions.Contains(new Vector2(0, 1)) && directions.Contains(new Vector2(1, 0)))
        {
            directions.Add(new Vector2(1, 1));
        }
        if (directions.Contains(new Vector2(0, 1)) && directions.Contains(new Vector2(-1, 0)))
        {
            directions.Add(new Vector2(-1, 1));
        }


        // With every side blocked the result is (0,0), which leaves ConstantMove with nothing to
        // move along.
        if (directions.Count > 0)
        {
            direction = directions[Random.Range(0, directions.Count)];
            directions.Clear();
            return direction;
        }
        else
        {
            directions.Clear();
            return new Vector2(0, 0);
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("Ground") ||
            collision.CompareTag("Ladder") ||
            collision.CompareTag("Spikes") ||
            collision.CompareTag("Lava")
           )
        {
            if (!enemy.dead)
            {
                // Runs on each physics step the overlap lasts, so the heading is re-rolled until
                // the bat clears the geometry.
                enemy.direction = GetDirection();
            }
        }
    }
}
