/*
 * Menu controller. On start it shows the success panel when PlayerPrefs isSuccess is 2, or the
 * failure panel when it is 1. It then resets the value to 0 so the panel shows only once. The
 * public methods are button handlers for quitting, loading scenes, toggling fullscreen and playing
 * a click sound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    public GameObject main;
    public GameObject success;
    public GameObject nosuccess;
    public RawImage fullscreenToggle;
    public Texture2D on, off;
    private bool isFullscreen;
    private AudioManager audioManager;

    private void Start()
    {
        audioManager = Camera.main.GetComponent<AudioManager>();
        // A null main marks a scene without these panels, so both the result check and the toggle
        // icon update are skipped.
        if (main != null)
        {
            if (PlayerPrefs.GetInt("isSuccess") == 2)
            {
                main.SetActive(false);
                success.SetActive(true);
            }
            else if (PlayerPrefs.GetInt("isSuccess") == 1)
            {
                main.SetActive(false);
                nosuccess.SetActive(true);
            }
            resetIsSuccess();
        }
    }

    private void Update()
    {
        if (main != null)
        {
            fullscreenToggle.texture = isFullscreen ? on : off;
        }
    }

    public void Exit()
    {
        Application.Quit();
    }

    public void LoadSceneByIndex(int index)
    {
        SceneManager.LoadScene(index);
    }

    public void ToggleFullscreen()
    {
        if (isFullscreen)
        {
            Screen.fullScreen = false;
        }
        else
        {
            Screen.fullScreen = true;
        }
        // The flag tracks only the mode set through this method, and it drives the icon in Update.
        isFullscreen = !isFullscreen;
    }

    public void resetIsSuccess()
    {
        PlayerPrefs.SetInt("isSuccess", 0);
    }

    public void PlaySoundOnClick()
    {
        audioManager.PlaySound("button");
    }
}
