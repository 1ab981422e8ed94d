using System.IO;
using SmartDLL;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lets the player pick a PNG level image and hands it to LevelGenerator.
/// </summary>
public class LoadImage : MonoBehaviour
{
	SmartFileExplorer fileExplorer = new SmartFileExplorer();
    public InputField inputField;
    public GameObject player;
    private LevelGenerator levelGenerator;

    private void Start()
    {
        player.SetActive(false);
        levelGenerator = GetComponent<LevelGenerator>();
    }

    public void OpenFileExplorer()
    {
        // The chosen path is read right after the dialog returns, so this relies on OpenExplorer
        // blocking until a file is picked; a cancelled dialog leaves no path and loads nothing.
        fileExplorer.OpenExplorer("", false, "Open a png File", "png", "png files (*.png) | *.png");
        if (string.IsNullOrEmpty(fileExplorer.fileName))
        {
            return;
        }

        Texture2D texture2D = loadImage(new Vector2(18, 10), fileExplorer.fileName);
        levelGenerator.GenerateLevel(texture2D);
    }

    static Texture2D loadImage(Vector2 size, string filePath)
    {
        byte[] bytes = File.ReadAllBytes(filePath);

        // The 18x10 size is only initial; LoadImage resizes the texture to the file. Point
        // filtering keeps pixel colours exact for matching.
        var texture2D = new Texture2D((int)size.x, (int)size.y, TextureFormat.RGB24, false);
        texture2D.filterMode = FilterMode.Point;
        texture2D.LoadImage(bytes);
        return texture2D;
    }
}
