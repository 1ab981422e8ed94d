/*
 * Finds the Player-tagged object once at start and copies its position onto this object every
 * frame.
 */
using UnityEngine;

public class MoveToPlayer : MonoBehaviour
{
    private Transform player;

    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    private void Update()
    {
        transform.position = player.position;
    }
}
