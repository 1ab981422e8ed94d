/*
 * Shows the image while a Player-tagged collider is inside this trigger and hides it when that
 * collider leaves.
 */
using UnityEngine;

public class Sign : MonoBehaviour
{
    [SerializeField] private GameObject image;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            image.SetActive(true);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            image.SetActive(false);
        }
    }
}
