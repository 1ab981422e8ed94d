/*
 * Caps the frame rate at 60, sets isSuccess to 1 and scatters 15 torches at random grid cells
 * under torchTransform.
 */
using UnityEngine;

public class Setup : MonoBehaviour
{
    public GameObject torchPrefab;
    public Transform torchTransform;

    void Start()
    {
        Application.targetFrameRate = 60;
        PlayerPrefs.SetInt("isSuccess", 1);

        for (int i = 0; i < 15; i++)
        {
            GameObject torch = Instantiate(torchPrefab, new Vector2(Random.Range(-8.5F, 8.5F), Random.Range(0, -44.5F)), Quaternion.identity, torchTransform);
            // Rounding to whole units and then shifting by half centers each torch in a cell: x
            // 3.7 becomes 4, then 4.5.
            torch.transform.position = new Vector2(Mathf.Round(torch.transform.position.x), Mathf.Round(torch.transform.position.y));
            torch.transform.Translate(0.5F, 0.5F, 0);
        }
    }
}
