/*
 * Raises hidden spikes while the player stands on the trap and lowers them after the player
 * leaves. Entering and leaving flip triggered and start opposite coroutines. Each coroutine quits
 * once triggered no longer matches it, so the other one takes over from the current height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpikeTrap : MonoBehaviour
{
    public Animator animator;
    public GameObject spikes;
    private bool triggered;

    private void Start()
    {
        spikes.SetActive(false);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player") && !triggered)
        {
            triggered = true;
            animator.SetTrigger("Trigger");
            StartCoroutine(ShowSpikes());
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player") && triggered)
        {
            triggered = false;
            animator.SetTrigger("UnTrigger");
            StartCoroutine(HideSpikes());
        }
    }

    private IEnumerator ShowSpikes()
    {
        spikes.SetActive(true);

        // The spikes rise one unit per second until they are level with the trap.
        while (spikes.transform.position.y < transform.position.y)
        {
            if (!triggered)
                yield break;

            spikes.transform.Translate(0, Time.deltaTime, 0);

            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator HideSpikes()
    {
        // The spikes sink until they are half a unit below the trap, and then they are
        // deactivated.
        while (spikes.transform.position.y > transform.position.y - 0.5F)
        {
            if (triggered)
                yield break;

            spikes.transform.Translate(0, -Time.deltaTime, 0);

            yield return new WaitForEndOfFrame();
        }
        spikes.SetActive(false);
    }
}
