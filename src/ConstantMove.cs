/*
 * Moves the object along direction at speed per second in its local space.
 */
using UnityEngine;

public class ConstantMove : MonoBehaviour
{
    public Vector2 direction;
    public float speed;

    private void Update()
    {
        transform.Translate(direction * speed * Time.deltaTime);
    }
}
