/*
 * Tracks player health in half-heart units, from 0 to 6. It takes damage from arrows and from
 * staying in Spikes or Lava, heals from coins, and redraws three heart icons after each change.
 * Touching a hazard sets isHurt and starts a repeating damage loop. Leaving the hazard clears
 * isHurt, which ends the loop, and opens a short invincibility window. Each hit briefly stops
 * movement, and Update notices when health reaches zero and runs the death sequence once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerHP : MonoBehaviour
{
    /// <summary>
    /// Health counts halves of a heart, so 6 is three full hearts; coin healing is capped at this
    /// value.
    /// </summary>
    private int hp = 6;
    private PlayerMovement playerMovement;
    private Ladder ladder;
    private Animator playerAnimator;
    private AudioManager audioManager;
    /// <summary>
    /// Each hazard loop takes a number from this counter, and only the loop holding the latest
    /// value keeps dealing damage.
    /// </summary>
    private int hazardLoops;
    /// <summary>
    /// True while the player touches a Spikes or Lava object; it is set on enter and cleared on
    /// exit.
    /// </summary>
    public bool isHurt;
    public bool isDead;
    /// <summary>
    /// Invincibility clears this for 0.4 s after the player leaves a hazard, and while it is false
    /// Damage does nothing.
    /// </summary>
    public bool canBeHurt = true;
    public GameObject[] hearts;
    public GameObject[] halfHearts;
    public GameObject[] emptyHearts;
    public Animator deathScreenAnimator;
    public GameObject risingLava;

    private void Start()
    {
        playerMovement = GetComponent<PlayerMovement>();
        playerAnimator = GetComponent<Animator>();
        ladder = GetComponent<Ladder>();
        audioManager = Camera.main.GetComponent<AudioManager>();
    }

    private void Update()
    {
        // isDead makes this block run only once, even though hp stays at or below zero on later
        // frames.
        if (hp <= 0 && !isDead)
        {
            isDead = true;
            // Gravity goes back to 1 and the movement and ladder components are turned off, so the
            // body only falls under physics during the death screen.
            playerMovement.rigidbody.gravityScale = 1;
            playerMovement.enabled = false;
            ladder.enabled = false;
            // Turning off the rising lava's ConstantMove component halts it once the player dies.
            risingLava.GetComponent<ConstantMove>().enabled = false;
            deathScreenAnimator.SetTrigger("Show");
            audioManager.StopAllSounds();
            audioManager.PlaySound("you_died");
        }
    }

    /// <summary>
    /// Does nothing unless canBeHurt is set. Otherwise it plays the hurt animation, blocks
    /// movement, optionally applies a jump of force 5, subtracts the damage and redraws the hearts.
    /// After 0.25 s control returns only if the player has not died in the meantime, so the death
    /// sequence keeps movement off.
    /// </summary>
    private IEnumerator Damage(int damage, bool jump)
    {
        if(canBeHurt)
        {
            playerAnimator.SetTrigger("Hurt");

            playerMovement.canMove = false;
            if (jump)
            {
                playerMovement.Jump(5);
            }

            // hp can drop below zero here; UI and Update treat any value at or below zero as
            // empty.
            hp -= damage;
            UI();
            audioManager.PlaySound("hurt");

            yield return new WaitForSeconds(0.25f);
            if (!isDead)
            {
                playerAnimator.SetTrigger("StopHurt");
                playerMovement.canMove = true;
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Spikes and Lava are handled the same way; the jump flag passed on is true only when the
        // object's name contains "Lava", whatever its tag.
        if (collision.gameObject.CompareTag("Spikes") && !isHurt)
        {
            isHurt = true;
            StartCoroutine(AllHpDamage(collision.gameObject.name.Contains("Lava")));
        }

        if (collision.gameObject.CompareTag("Lava") && !isHurt)
        {
            isHurt = true;
            StartCoroutine(AllHpDamage(collision.gameObject.name.Contains("Lava")));
        }

        // An arrow is destroyed on contact and deals one point with no jump, but only when the
        // player is not already standing in a hazard.
        if (collision.gameObject.CompareTag("Arrow") && !isHurt)
        {
            Destroy(collision.gameObject);
            StartCoroutine(Damage(1, false));
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        // Clearing isHurt makes the running AllHpDamage loop quit at its next check, and then the
        // invincibility window starts.
        if (collision.gameObject.CompareTag("Spikes") && isHurt)
        {
            isHurt = false;
            StartCoroutine(Invincibility());
        }

        if (collision.gameObject.CompareTag("Lava") && isHurt)
        {
            isHurt = false;
            StartCoroutine(Invincibility());
        }
    }

    /// <summary>
    /// Trigger colliders get the same hazard handling as solid ones, so a hazard works either way.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Spikes") && !isHurt)
        {
            isHurt = true;
            StartCoroutine(AllHpDamage(collision.gameObject.name.Contains("Lava")));
        }

        if (collision.gameObject.CompareTag("Lava") && !isHurt)
        {
            isHurt = true;
            StartCoroutine(AllHpDamage(collision.gameObject.name.Contains("Lava")));
        }

        if (collision.gameObject.CompareTag("Coin"))
        {
            Destroy(collision.gameObject);
            // Each coin heals one full heart, capped at 6: at hp 5 it gives 7, which is clamped
            // back to 6.
            hp += 2;
            if (hp > 6)
            {
                hp = 6;
            }
            audioManager.PlaySound("coin");
            UI();
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Spikes") && isHurt)
        {
            isHurt = false;
            StartCoroutine(Invincibility());
        }

        if (collision.gameObject.CompareTag("Lava") && isHurt)
        {
            isHurt = false;
            StartCoroutine(Invincibility());
        }
    }

    /// <summary>
    /// Deals 1 damage every 0.5 s while the player stays in a hazard, so full health of 6 is gone
    /// in about 3 s. Entering a hazard again ends the loop of the last entry, so only one runs.
    /// </summary>
    private IEnumerator AllHpDamage(bool jump)
    {
        // A later hazard entry raises hazardLoops, so this loop's check fails and the loop quits.
        int loop = ++hazardLoops;
        while (hp > 0)
        {
            if (!isHurt || loop != hazardLoops)
                yield break;

            // Damage runs as its own coroutine, so its 0.25 s pause overlaps the 0.5 s wait here.
            StartCoroutine(Damage(1, jump));
            yield return new WaitForSeconds(0.5f);
        }
    }

    private IEnumerator Invincibility()
    {
        canBeHurt = false;
        yield return new WaitForSeconds(0.4f);
        canBeHurt = true;
    }

    /// <summary>
    /// Sets each of the three heart slots to full, half or empty from hp, at two points per slot.
    /// For hp 3, slot 0 is full, slot 1 is half and slot 2 is empty. Any value at or below 0 shows
    /// all slots empty, and any value of 6 or more shows all full.
    /// </summary>
    private void UI()
    {
        if (hp <= 0)
        {
            hearts[0].SetActive(false);
            hearts[1].SetActive(false);
            hearts[2].SetActive(false);
            halfHearts[0].SetActive(false);
            halfHearts[1].SetActive(false);
            halfHearts[2].SetActive(false);
            emptyHearts[0].SetActive(true);
            emptyHearts[1].SetActive(true);
            emptyHearts[2].SetActive(true);
        }

        if (hp == 1)
        {
            hearts[0].SetActive(false);
            hearts[1].SetActive(false);
            hearts[2].SetActive(false);
            halfHearts[0].SetActive(true);
            halfHearts[1].SetActive(false);
            halfHearts[2].SetActive(false);
            emptyHearts[0].SetActive(false);
            emptyHearts[1].SetActive(true);
            emptyHearts[2].SetActive(true);
        }

        if (hp == 2)
        {
            hearts[0].SetActive(true);
            hearts[1].SetActive(false);
            hearts[2].SetActive(false);
            halfHearts[0].SetActive(false);
            halfHearts[1].SetActive(false);
            halfHearts[2].SetActive(false);
            emptyHearts[0].SetActive(false);
            emptyHearts[1].SetActive(true);
            emptyHearts[2].SetActive(true);
        }

        if (hp == 3)
        {
            hearts[0].SetActive(true);
            hearts[1].SetActive(false);
            hearts[2].SetActive(false);
            halfHearts[0].SetActive(false);
            halfHearts[1].SetActive(true);
            halfHearts[2].SetActive(false);
            emptyHearts[0].SetActive(false);
            emptyHearts[1].SetActive(false);
            emptyHearts[2].SetActive(true);
        }

        if (hp == 4)
        {
            hearts[0].SetActive(true);
            hearts[1].SetActive(true);
            hearts[2].SetActive(false);
            halfHearts[0].SetActive(false);
            halfHearts[1].SetActive(false);
            halfHearts[2].SetActive(false);
            emptyHearts[0].SetActive(false);
            emptyHearts[1].SetActive(false);
            emptyHearts[2].SetActive(true);
        }

        if (hp == 5)
        {
            hearts[0].SetActive(true);
            hearts[1].SetActive(true);
            hearts[2].SetActive(false);
            halfHearts[0].SetActive(false);
            halfHearts[1].SetActive(false);
            halfHearts[2].SetActive(true);
            emptyHearts[0].SetActive(false);
            emptyHearts[1].SetActive(false);
            emptyHearts[2].SetActive(false);
        }

        if (hp >= 6)
        {
            hearts[0].SetActive(true);
            hearts[1].SetActive(true);
            hearts[2].SetActive(true);
            halfHearts[0].SetActive(false);
            halfHearts[1].SetActive(false);
            halfHearts[2].SetActive(false);
            emptyHearts[0].SetActive(false);
            emptyHearts[1].SetActive(false);
            emptyHearts[2].SetActive(false);
        }
    }
}
