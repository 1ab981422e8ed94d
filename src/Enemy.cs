/*
 * Holds the shared state and movement for enemies. Walkers translate themselves left or right.
 * Bats (batMovement) instead hand speed and direction to a ConstantMove each frame, and detector
 * scripts on child objects write right, direction and speed. canMove follows visibility but stays
 * off during camera pans. When hp reaches zero the death sequence runs, and dead guards it.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public Animator animator;
    public Rigidbody2D rigidbody;
    public ConstantMove constantMove;
    public bool canMove;
    public bool right;
    public bool attakAnimation;
    public bool batMovement;
    public float speed;
    public int hp;
    public Vector2 direction;
    public bool dead;
    private GameObject player;
    private Ladder ladder;
    private AudioManager audioManager;

    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        ladder = player.GetComponent<Ladder>();
        animator = GetComponent<Animator>();
        rigidbody = GetComponent<Rigidbody2D>();
        audioManager = Camera.main.GetComponent<AudioManager>();
        if (batMovement)
        {
            constantMove = GetComponent<ConstantMove>();
        }
    }

    private void Update()
    {
        if (hp > 0 && !dead)
        {
            if (!batMovement && canMove)
            {
                if (right)
                {
                    transform.Translate(speed * Time.deltaTime, 0, 0);
                    transform.localScale = new Vector2(1f, 1f);
                }
                else
                {
                    transform.Translate(-speed * Time.deltaTime, 0, 0);
                    transform.localScale = new Vector2(-1f, 1f);
                }
            }


            if (batMovement)
            {
                if (canMove)
                {
                    constantMove.speed = speed;
                    constantMove.direction = direction;
                }
                else
                {
                    constantMove.speed = 0f;
                }
            }


        }
        // Runs once, because dead is set first and later frames skip this block.
        if (hp <= 0 && !dead)
        {
            dead = true;
            canMove = false;
            speed = 0f;
            // A bat's ConstantMove keeps the last speed it was given, so it is stopped here too.
            if (batMovement)
            {
                constantMove.speed = 0f;
            }
            // Removing the tags from the body and its first child takes the corpse out of any tag
            // comparisons.
            transform.tag = "Untagged";
            if (transform.childCount > 0)
            {
                transform.GetChild(0).tag = "Untagged";
            }
            player.GetComponent<PlayerHP>().isHurt = false;
            animator.SetTrigger("Die");
            audioManager.PlaySound("enemy_kill");
            // Only objects whose names contain "Bat" or "Skarabeus" switch to a dynamic body and
            // fall at half gravity.
            if (gameObject.name.Contains("Bat") ||
               gameObject.name.Contains("Skarabeus"))
            {
                rigidbody.isKinematic = false;
                rigidbody.gravityScale = 0.5f;
            }
        }
    }

    private void OnBecameVisible()
    {
        // Enemies that come into view while the camera pans stay frozen; Ladder wakes the visible
        // ones when the pan ends.
        if (!ladder.cameraMoving)
        {
            canMove = true;
        }
    }

    private void OnBecameInvisible()
    {
        canMove = false;
    }

    public void DestroyObject()
    {
        Destroy(gameObject);
    }
}
