/*
 * Places this object on obj's position every frame so it follows exactly.
 */
using UnityEngine;

public class MoveToObject : MonoBehaviour
{
    public Transform obj;

    private void Update()
    {
        transform.position = obj.position;
    }
}
