/*
 * A serializable pair of a pixel colour and the prefab spawned for it.
 */
using UnityEngine;

[System.Serializable]
public class ColorToPrefab
{
    public Color color;
    public GameObject prefab;
}
