/*
 * Runs the treasure chest sequence. On first contact with the player it freezes the player and all
 * Enemy components, opens the chest and shows a puzzle panel 1 s later. When Puzzle is called, a
 * cutscene camera shakes, pans up to a blinking exit sign and back down, and then control returns
 * with the rising lava active. The opened and canCameraShake flags make each stage run only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TreasureChest : MonoBehaviour
{
    public Animator panelAnimator;
    public Animator chestAnimator;
    public GameObject player;
    public GameObject risingLava;
    public GameObject cutsceneCamera;
    public GameObject exitSign;
    private bool opened;
    private PlayerMovement playerMovement;
    private PlayerHP playerHP;
    private Enemy[] enemies;
    private AudioManager audioManager;
    private GameObject mainCamera;
    private bool canCameraShake = true;

    private void Start()
    {
        playerMovement = player.GetComponent<PlayerMovement>();
        playerHP = player.GetComponent<PlayerHP>();
        audioManager = Camera.main.GetComponent<AudioManager>();
        mainCamera = Camera.main.gameObject;
        exitSign.SetActive(false);
        cutsceneCamera.SetActive(false);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player") && !opened)
        {
            opened = true;
            // Animator speed 0 holds the player's pose, and with PlayerHP and PlayerMovement off,
            // no damage or input happens while the panel is up.
            playerMovement.animator.SetBool("isMoving", false);
            playerMovement.animator.SetBool("Jumping", false);
            playerMovement.animator.speed = 0;
            playerHP.enabled = false;
            playerMovement.enabled = false;
            enemies = FindObjectsOfType<Enemy>();
            foreach (Enemy enemy in enemies)
            {
                enemy.enabled = false;
            }
            audioManager.PlaySound("treasurechest_open");
            chestAnimator.SetTrigger("Open");
            // Invoke calls ShowPanel by its name string after 1 s, so renaming that method breaks
            // the call.
            Invoke("ShowPanel", 1);
        }
    }

    private void ShowPanel()
    {
        panelAnimator.SetTrigger("Show");
    }

    /// <summary>
    /// Starts the cutscene; every call after the first does nothing.
    /// </summary>
    public void Puzzle()
    {
        if(canCameraShake)
        {
            canCameraShake = false;
            StartCoroutine(CameraShake());
        }
    }

    private IEnumerator CameraShake()
    {
        cutsceneCamera.SetActive(true);
        mainCamera.GetComponent<Camera>().enabled = false;
        // The start position lets the shake and the later pan return the camera to where it began.
        Vector3 cutsceneCameraStartPosition = cutsceneCamera.transform.position;
        chestAnimator.SetTrigger("PuzzleSolved");
        panelAnimator.SetTrigger("Hide");

        yield return new WaitForSeconds(0.1f);

        audioManager.StopAllSounds();
        audioManager.PlaySound("explosion");

        // The camera gets 50 random nudges of up to 0.1 units, one per short wait, and then its
        // position and rotation are restored.
        for (int i = 0; i < 50; i++)
        {
            cutsceneCamera.transform.Translate(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), 0);
            cutsceneCamera.transform.Rotate(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), 0);
            yield return new WaitForSeconds(Time.deltaTime);
        }

        cutsceneCamera.transform.position = cutsceneCameraStartPosition;
        cutsceneCamera.transform.rotation = Quaternion.identity;

        yield return new WaitForSeconds(0.1f);

        // Pans up at 15 units per second until y reaches 0, then rounds y, so a stop at 0.2 snaps
        // to 0.
        while (cutsceneCamera.transform.position.y < 0)
        {
            cutsceneCamera.transform.Translate(0, 15 * Time.deltaTime, 0);
            yield return new WaitForEndOfFrame();
        }

        cutsceneCamera.transform.position = new Vector3(cutsceneCamera.transform.position.x, Mathf.Round(cutsceneCamera.transform.position.y), cutsceneCamera.transform.position.z);

        // Five blinks, each 0.3 s on and 0.3 s off, take 3 s before the sign stays on.
        for (int i = 0; i < 5; i++)
        {
            exitSign.SetActive(true);
            yield return new WaitForSeconds(0.3f);
            exitSign.SetActive(false);
            yield return new WaitForSeconds(0.3f);
        }

        exitSign.SetActive(true);
        // The main camera moves to x 0 at the start height, so the view lines up when the cutscene
        // camera hands back.
        mainCamera.transform.position = new Vector3(0, cutsceneCameraStartPosition.y, -10);

        // The camera falls at 50 units per second and can end slightly below the start height,
        // since no snap follows.
        while (cutsceneCamera.transform.position.y > cutsceneCameraStartPosition.y)
        {
            cutsceneCamera.transform.Translate(0, -50 * Time.deltaTime, 0);
            yield return new WaitForEndOfFrame();
        }

        cutsceneCamera.SetActive(false);
        mainCamera.GetComponent<Camera>().enabled = true;

        yield return new WaitForSeconds(0.1f);

        playerMovement.enabled = true;
        playerHP.enabled = true;
        playerMovement.animator.speed = 1;
        risingLava.SetActive(true);
        audioManager.PlaySound("smb3_final_boss");
        enemies = FindObjectsOfType<Enemy>();
        foreach (Enemy enemy in enemies)
        {
            enemy.enabled = true;
        }

        // isSuccess 2 marks the puzzle as solved; Setup writes 1 and PlayerMovement writes 0 on
        // quit.
        PlayerPrefs.SetInt("isSuccess", 2);
    }
}
