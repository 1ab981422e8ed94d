/*
 * Scatters torches into free spots. When a torch touches ground, a ladder, a chest, a sign,
 * another torch or non-rising spikes, Move jumps it to a random grid cell. Each frame, torches
 * within 2 units of another are moved as well.
 */
using UnityEngine;

public class MoveTorches : MonoBehaviour
{
    private void Update()
    {
        // Every torch runs this full scan, so a torch near others can be moved several times in
        // one frame.
        var torchArray = GameObject.FindGameObjectsWithTag("Torch");
        foreach (var torch in torchArray)
        {
            for (int i = 0; i < torchArray.Length; i++)
            {
                if (torch != torchArray[i] && Vector2.Distance(torch.transform.position, torchArray[i].transform.position) <= 2)
                {
                    torchArray[i].GetComponent<MoveTorches>().Move();
                }
            }
        }
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Ground") ||
            collision.gameObject.CompareTag("Ladder") ||
            collision.gameObject.CompareTag("TreasureChest") ||
            collision.gameObject.CompareTag("Sign") ||
            collision.gameObject.CompareTag("Torch")
            )
        {
            Move();
        }

        if (collision.gameObject.CompareTag("Spikes") && !collision.gameObject.name.Contains("Rising"))
        {
            Move();
        }
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Ground") ||
            collision.gameObject.CompareTag("Ladder") ||
            collision.gameObject.CompareTag("TreasureChest") ||
            collision.gameObject.CompareTag("Sign") ||
            collision.gameObject.CompareTag("Torch")
            )
        {
            Move();
        }

        if (collision.gameObject.CompareTag("Spikes") && !collision.gameObject.name.Contains("Rising"))
        {
            Move();
        }
    }


    private void Move()
    {
        // Picks x between -8.5 and 8.5 and y between -44.5 and 0.
        transform.position = new Vector2(Random.Range(-8.5f, 8.5f), Random.Range(0f, -44.5f));
        transform.position = new Vector2(Mathf.Round(transform.position.x), Mathf.Round(transform.position.y));
        // Rounding and then adding 0.5 puts the torch at a cell centre; (3.4, -7.6) becomes (3.5,
        // -7.5).
        transform.Translate(0.5f, 0.5f, 0);
    }
}
