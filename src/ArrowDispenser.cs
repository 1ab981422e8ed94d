/*
 * Fires the arrow prefab from this object's position on a repeating timer, but only while its
 * renderer is visible, playing the shot sound and passing speed and direction to each arrow's
 * ArrowMovement.
 */
using System.Collections;
using UnityEngine;

public class ArrowDispenser : MonoBehaviour
{
    public float delay;
    public float speed;
    public GameObject arrow;
    public bool right = true;
    private AudioManager audioManager;
    private new Renderer renderer;

    private void Start()
    {
        audioManager = Camera.main.GetComponent<AudioManager>();
        renderer = GetComponent<Renderer>();
        StartCoroutine(Shoot());
    }

    IEnumerator Shoot()
    {
        yield return new WaitForSeconds(delay);
        if (renderer.isVisible)
        {
            ArrowMovement arrowMovement = Instantiate(arrow, transform.position, Quaternion.identity).GetComponent<ArrowMovement>();
            audioManager.PlaySound("arrow_shot");
            arrowMovement.speed = speed;
            arrowMovement.right = right;
            arrowMovement.canMove = true;
        }
        // Starting a fresh Shoot repeats the cycle; an off-screen dispenser skips the shot but
        // keeps its timer running.
        StartCoroutine(Shoot());
    }
}
