using UnityEngine;

/// <summary>
/// Builds the level from an image, one pixel per unit, then shows the player and removes itself.
/// </summary>
public class LevelGenerator : MonoBehaviour
{
    public LoadImage loadImage;
    public Transform parent;
    public ColorToPrefab[] colorMappings;
    private Texture2D map;

    public void GenerateLevel(Texture2D texture2D)
    {
        map = texture2D;
        // The screen is read first, so non-numeric text makes int.Parse throw before any tile
        // spawns.
        int screen = int.Parse(loadImage.inputField.text);
        for (int x = 0; x < map.width; x++)
        {
            for (int y = 0; y < map.height; y++)
            {
                GenerateTile(x, y);
            }
        }

        // Centres the 18x10 grid on the camera and offsets it by 10 units per screen below the
        // number typed in.
        parent.Translate(-8.5f, -4.5f - 10 * (screen - 1), 0);
        loadImage.player.SetActive(true);
        Destroy(gameObject);
    }

    void GenerateTile(int x, int y)
    {
        Color pixelColor = map.GetPixel(x, y);
        // Transparent pixels are left empty.
        if (pixelColor.a == 0)
        {
            return;
        }

        foreach (ColorToPrefab colorMapping in colorMappings)
        {
            // Colours must match exactly; every matching entry spawns, so a duplicate colour
            // spawns twice.
            if (colorMapping.color.Equals(pixelColor))
            {
                Vector2 position = new Vector2(x, y);
                Instantiate(colorMapping.prefab, position, Quaternion.identity, parent);
            }
        }
    }
}
