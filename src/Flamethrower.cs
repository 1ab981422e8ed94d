/*
 * A turret that aims a flame at the player. The Timer coroutine idles for the first 8 seconds,
 * then cycles between 5 seconds of firing and 3 seconds off. Firing also needs the turret on
 * screen, no camera pan and a living player. While firing, the fire child grows and the turret
 * turns toward the player, and the sound plays once per burst. Otherwise the flame resets and the
 * turret turns back to point straight up.
 */
using System.Collections;
using UnityEngine;

public class Flamethrower : MonoBehaviour
{
    public float speed;
    
    private bool isShootTime;
    private bool shooting;
    private bool visible;
    private bool isPlayingSound;
    private ParticleSystem particles;
    private GameObject player;
    private GameObject fire;
    private Ladder ladder;
    private PlayerHP playerHP;
    private AudioManager audioManager;

    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        particles = transform.GetComponentInChildren<ParticleSystem>();
        fire = transform.GetChild(1).gameObject;
        ladder = player.GetComponent<Ladder>();
        playerHP = player.GetComponent<PlayerHP>();
        audioManager = Camera.main.GetComponent<AudioManager>();
        StartCoroutine(Timer());
    }

    private void Update()
    {
        if (isShootTime && visible && !ladder.cameraMoving && !playerHP.isDead)
        {
            shooting = true;
        }
        else
        {
            shooting = false;
        }

        if (shooting)
        {
            particles.startLifetime = 2f;
            fire.SetActive(true);
            if(!isPlayingSound)
            {
                isPlayingSound = true;
                audioManager.PlaySound("fire");
            }
            
            // Grows from 0.1 to 1 at 0.5 per second, about 1.8 seconds; the last step can pass 1
            // slightly.
            if (fire.transform.localScale.y < 1)
            {
                fire.transform.localScale = new Vector3(1, fire.transform.localScale.y + 0.5f * Time.deltaTime, 1);
            }
            Rotate(player.transform.position, transform.position);
        }
        else
        {
            isPlayingSound = false;
            particles.startLifetime = 0f;
            fire.SetActive(false);
            fire.transform.localScale = new Vector3(1, 0.1f, 1);
            // Aiming at a point one unit above turns the turret back to pointing straight up.
            Rotate(new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z), transform.position);
        }
    }

    IEnumerator Timer()
    {
        while (true)
        {
            yield return new WaitForSeconds(5f);
            isShootTime = false;
            // Halved for the idle phase and doubled when firing resumes, so the return upright is
            // slower and speed ends each cycle unchanged.
            speed /= 2;
            yield return new WaitForSeconds(3f);
            isShootTime = true;
            speed *= 2;
        }
    }

    private void Rotate(Vector3 target, Vector3 position)
    {
        Vector3 lookDirection = target - position;
        // Atan2(-x, y) gives the z angle that turns local up toward the target; a target straight
        // to the right gives -90 degrees.
        Quaternion targetRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(-lookDirection.x, lookDirection.y) * Mathf.Rad2Deg);

        // t is speed times frame time, so each frame closes that fraction of the remaining angle;
        // with speed 3 at 60 fps, that is about 5 percent.
        transform.rotation = Quaternion.LerpUnclamped(transform.rotation, targetRotation, speed * Time.deltaTime);
    }

    private void OnBecameInvisible()
    {
        visible = false;
    }

    private void OnBecameVisible()
    {
        visible = true;
    }
}
