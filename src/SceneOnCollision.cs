/*
 * Loads the scene at sceneIndex when an object tagged collisionTag enters this trigger.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneOnCollision : MonoBehaviour
{
    public string collisionTag;
    public int sceneIndex;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag(collisionTag))
        {
            SceneManager.LoadScene(sceneIndex);
        }
    }
}
