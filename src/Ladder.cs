/*
 * Player component for ladder climbing and screen-to-screen camera pans. Ladder triggers toggle
 * isClimbing, which FixedUpdate turns into gravity-free vertical movement from the axis read in
 * Update. When the player's renderer leaves view more than 4 units above or below the camera
 * centre, a coroutine pans the camera 10 units that way. During the pan, player control, damage
 * and the rising lava are off and enemies are frozen. cameraMoving tells other scripts a pan is
 * running.
 */
using System.Collections;
using UnityEngine;

public class Ladder : MonoBehaviour
{
	public GameObject risingLava;
	public bool cameraMoving;

	private float speed = 4f;
	private float vertical;
	private bool isClimbing;
	private bool canMove = true;
	private float cameraStartPosY;
	private new Rigidbody2D rigidbody;
	private new Camera camera;
	private PlayerMovement playerMovement;
	private PlayerHP playerHP;
    private ConstantMove lavaMove;
	private Enemy[] enemies;

	private void Start()
    {
		camera = Camera.main;
		rigidbody = GetComponent<Rigidbody2D>();
		playerMovement = GetComponent<PlayerMovement>();
		playerHP = GetComponent<PlayerHP>();
		lavaMove = risingLava.GetComponent<ConstantMove>();
	}

    private void Update()
    {
		vertical = Input.GetAxisRaw("Vertical");
	}

	private void FixedUpdate()
    {
		if (isClimbing)
        {
			rigidbody.gravityScale = 0;
			if (canMove)
            {
				// Only vertical velocity is replaced, so horizontal motion carries through.
				rigidbody.velocity = new Vector2(rigidbody.velocity.x, vertical * speed);
			}
            else
            {
				// canMove is false only during a pan, so the player is pinned in place on a ladder
				// then.
				rigidbody.velocity = new Vector2(0, 0);
			}
		}
        else
        {
			rigidbody.gravityScale = 1;
		}
	}

    private void OnBecameInvisible()
    {
		// Every exit from view freezes all enemies, and the array is kept so the pan can wake the
		// ones still visible afterwards.
		enemies = FindObjectsOfType<Enemy>();
		foreach (var item in enemies)
        {
			item.canMove = false;
		}
		if (camera != null)
        {
			// Which pan runs depends on the side the player left through; leaving sideways starts
			// none.
			if (transform.position.y < camera.transform.position.y - 4 && !cameraMoving) 
            {
				StartCoroutine(MoveDown());
			}
			if (transform.position.y > camera.transform.position.y + 4 && !cameraMoving)
            {
				StartCoroutine(MoveUp());
			}
		}
	}

	IEnumerator MoveUp()
    {
		cameraMoving = true;

		playerMovement.enabled = false;
		playerHP.isHurt = false;
		playerHP.canBeHurt = false;
		playerHP.enabled = false;
		canMove = false;
        lavaMove.enabled = false;

        cameraStartPosY = camera.transform.position.y;

        // Moves 4 units per second until at least 10 units above the start, about 2.5 seconds.
        while (camera.transform.position.y < cameraStartPosY + 10)
        {
			camera.transform.Translate(0, 4 * Time.deltaTime, 0);
			yield return new WaitForEndOfFrame();
		}

        // Rounding removes the frame-step overshoot; a camera starting at 0 that stops at 10.03
        // lands on 10.
        camera.transform.position = new Vector3(camera.transform.position.x, Mathf.Round(camera.transform.position.y), camera.transform.position.z);

		playerMovement.enabled = true;
		playerHP.enabled = true;
		canMove = true;
		playerHP.canBeHurt = true;
		cameraMoving = false;
        lavaMove.enabled = true;

		// Enemies destroyed during the pan compare equal to null and are skipped; only those still
		// rendered resume moving.
		foreach (var item in enemies)
        {
			if (item != null)
            {
				if (item.GetComponent<Renderer>().isVisible)
                {
					item.canMove = true;
				}
			}
		}
		enemies = null;
	}

	IEnumerator MoveDown()
    {
		cameraMoving = true;

		playerMovement.enabled = false;
		playerHP.isHurt = false;
		playerHP.canBeHurt = false;
		playerHP.enabled = false;
		canMove = false;
		lavaMove.enabled = false;

		cameraStartPosY = camera.transform.position.y;

		while (camera.transform.position.y > cameraStartPosY - 10)
		{
			camera.transform.Translate(0, -4 * Time.deltaTime, 0);
			yield return new WaitForEndOfFrame();
		}

        camera.transform.position = new Vector3(camera.transform.position.x, Mathf.Round(camera.transform.position.y), camera.transform.position.z);

		playerMovement.enabled = true;
		playerHP.enabled = true;
		canMove = true;
		playerHP.canBeHurt = true;
		cameraMoving = false;
        lavaMove.enabled = true;

        foreach (var item in enemies)
		{
			if (item != null)
			{
				if (item.GetComponent<Renderer>().isVisible)
                {
					item.canMove = true;
				}
			}
		}
		enemies = null;
	}

    private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.CompareTag("Ladder"))
        {
			isClimbing = true;
		}
	}

	private void OnTriggerExit2D(Collider2D collision)
	{
		if (collision.CompareTag("Ladder"))
		{
			isClimbing = false;
		}
	}
}
