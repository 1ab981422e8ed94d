/*
 * Reads horizontal, jump and attack input each frame, moves the player by direct translation in
 * physics steps and jumps with impulses on its Rigidbody2D. A held up key sets a jump request,
 * which FixedUpdate honors on the ground, or once in the air when canDoubleJump is set. A 0.5 s
 * delay stops a held key from jumping again at once. Space on the ground starts a delayed melee
 * hit in a box on the facing side.
 */
using System.Collections;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public Rigidbody2D rigidbody;
    public Animator animator;
    public LayerMask enemiesMask;
    private bool moving;
    /// <summary>
    /// Facing flag, kept in step with the sign of localScale.x and used to place the attack box on
    /// the correct side.
    /// </summary>
    private bool right = true;
    private bool jumped;
    private float horizontalMovement;
    /// <summary>
    /// Seconds left before another jump may start; each jump sets it to 0.5 and Update counts it
    /// down.
    /// </summary>
    private float jumpDelay;
    public float speed;
    public float jumpStrenght;
    public float attakCooldown;
    private float cooldown;
    public bool isOnGround;
    public bool canDoubleJump;
    public bool canMove;
    private AudioManager audioManager;

    private void Start()
    {
        canMove = true;
        rigidbody = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        audioManager = Camera.main.GetComponent<AudioManager>();
    }

    private void Update()
    {
        horizontalMovement = Input.GetAxis("Horizontal");

        if (Mathf.Abs(horizontalMovement) > 0)
        {
            moving = true;
        }
        else
        {
            moving = false;
        }

        animator.SetBool("isMoving", moving);

        if (jumpDelay > 0)
        {
            jumpDelay -= Time.deltaTime;
        }

        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
        {
            jumped = true;
        }
        else
        {
            jumped = false;
        }

        if (Input.GetKeyDown(KeyCode.Space) && isOnGround)
        {
            if (cooldown <= 0)
            {
                StartCoroutine(Attak());

                animator.SetTrigger("Attak");

                cooldown = attakCooldown;
                audioManager.PlaySound("attak");
            }
        }
        else
        {
            // The cooldown falls on every frame except those where Space is pressed on the ground;
            // it may go well below zero, which still reads as ready.
            cooldown -= Time.deltaTime;
        }

        // Flipping the x scale mirrors the sprite, and each check fires only when the scale points
        // the other way, so it flips once per turn.
        if (horizontalMovement > 0 && transform.localScale.x < 0)
        {
            Vector3 localScale = transform.localScale;
            localScale.x *= -1;
            transform.localScale = localScale;
            right = true;
        }

        if (horizontalMovement < 0 && transform.localScale.x > 0)
        {
            Vector3 localScale = transform.localScale;
            localScale.x *= -1;
            transform.localScale = localScale;
            right = false;
        }
    }

    private void FixedUpdate()
    {
        if (canMove)
            transform.Translate(speed * horizontalMovement, 0, 0);

        if (jumped && isOnGround && jumpDelay <= 0 && canMove)
        {
            audioManager.PlaySound("jump");
            Jump(jumpStrenght);
        }

        if (jumped && canDoubleJump && jumpDelay <= 0 && !isOnGround && canMove)
        {
            audioManager.PlaySound("jump");
            DoubleJump();
        }
    }

    public void Jump(float force)
    {
        jumpDelay = 0.5f;
        // Zeroing the vertical velocity first gives each impulse the same jump height whether the
        // player was rising or falling.
        rigidbody.velocity = new Vector2(rigidbody.velocity.x, 0);
        rigidbody.AddForce(transform.up * force, ForceMode2D.Impulse);
        jumped = false;
        isOnGround = false;
    }

    public void DoubleJump()
    {
        jumpDelay = 0.5f;
        rigidbody.velocity = new Vector2(rigidbody.velocity.x, 0);
        rigidbody.AddForce(transform.up * jumpStrenght, ForceMode2D.Impulse);
        jumped = false;
        canDoubleJump = false;
    }

    /// <summary>
    /// Waits 0.2 s, then hits everything on enemiesMask inside a 1 by 1 box centered 0.5 units
    /// ahead. Objects with an Enemy component lose one hp, and all others are destroyed.
    /// </summary>
    private IEnumerator Attak()
    {
        yield return new WaitForSeconds(0.2f);

        Collider2D[] enemyColliders = Physics2D.OverlapBoxAll(new Vector2(transform.position.x + (right ? 0.5f : -0.5f), transform.position.y), new Vector2(1f, 1f), 0, enemiesMask);
        foreach (Collider2D enemyCollider in enemyColliders)
        {

            if (enemyCollider.GetComponent<Enemy>() != null)
            {
                enemyCollider.GetComponent<Enemy>().hp -= 1;
            }
            else
            {
                Destroy(enemyCollider.gameObject);
            }
        }

    }

    private void OnDrawGizmos()
    {
        // Draws the attack box in the editor, grey when the attack is ready and red while it cools
        // down.
        Gizmos.color = cooldown <= 0 ? Color.grey : Color.red;
        Gizmos.DrawWireCube(new Vector2(transform.position.x + (right ? 0.5f : -0.5f), transform.position.y), new Vector2(1f, 1f));
    }

    public void OnApplicationQuit()
    {
        // isSuccess is set to 0 on quit; Setup writes 1 at scene start and TreasureChest writes 2
        // after the puzzle.
        PlayerPrefs.SetInt("isSuccess", 0);
    }

}
