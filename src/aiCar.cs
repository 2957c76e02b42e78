/*
 * Drives an enemy car toward the player until it is within distanceMax, lobbing a rocket on each
 * reload. It steers around obstacles that forward and diagonal raycasts find. Update does the
 * reload, the approach and the steering each frame, and Shot resets the timer and launches the
 * rocket.
 */
using UnityEngine;

public class aiCar : MonoBehaviour
{
	int speed;
	public float distance;
	public float distanceMax;
	public float attackReload;
	public float attackTimer;
	Transform player;
	public GameObject rocket;
	GameController gc;
	void Start()
	{
		gc = GameController.Instance;
		speed = 25;
		attackTimer = attackReload;
		player = gc.pl.transform;
	}
	public void Shot()
	{
		gc.soundSouce.PlayOneShot(gc.soundClip[2], 0.5f);
		attackTimer = attackReload;
		GameObject r = Instantiate(rocket, transform.position, transform.rotation);
		// The impulse is 25 * (2 up + 6 forward), which is 50 up and 150 forward, so the rocket
		// flies in an arc before it is removed after 3 seconds.
		r.GetComponent<Rigidbody>().AddForce(25 * (transform.up * 2 + transform.forward * 6), ForceMode.Impulse);
		Destroy(r, 3);
	}
	void Update()
	{
		distance = Vector3.Distance(transform.position, player.position);
		attackTimer -= Time.deltaTime;
		if (attackTimer <= 0)
		{
			Shot();
		}
		// Only forward motion depends on distance; the car keeps shooting and turning at any
		// range.
		if (distance > distanceMax)
			transform.position += transform.forward * Time.deltaTime * speed;
		RaycastHit hit;

		// Anything within 7.5 units ahead starts avoidance, and the 5-unit diagonal rays choose
		// the turn. If the right diagonal is blocked, the car turns toward the world point (-1.5,
		// car height, 1.5). Otherwise, if the left diagonal is blocked, it turns toward (1.5, car
		// height, 1.5).
		if (Physics.Raycast(transform.position, transform.forward, out hit, 7.5f))
		{
			if (Physics.Raycast(transform.position, transform.forward+transform.right, out hit, 5))
			{
				Vector3 pos = new Vector3(-1.5f, 0, 1.5f);
				pos.y = transform.position.y;
				Quaternion rot = Quaternion.LookRotation(pos - transform.position);
				transform.rotation = Quaternion.Slerp(transform.rotation, rot, 2 * Time.deltaTime);
				// The car halts only when both diagonals are blocked, until the way ahead is clear.
				if (Physics.Raycast(transform.position, transform.forward - transform.right, out hit, 5)) speed = 0; else speed = 25;
			}
			else
			if (Physics.Raycast(transform.position, transform.forward - transform.right, out hit, 5))
			{
				Vector3 pos = new Vector3(1.5f, 0, 1.5f);
				pos.y = transform.position.y;
				Quaternion rot = Quaternion.LookRotation(pos - transform.position);
				transform.rotation = Quaternion.Slerp(transform.rotation, rot, 10 * Time.deltaTime);
				if (Physics.Raycast(transform.position, transform.forward + transform.right, out hit, 5)) speed = 0; else speed = 25;
			}
		}
		else
		{
			// With the way ahead clear, a car halted by both diagonals drives again.
			speed = 25;
			Vector3 pos = player.position;
			pos.y = transform.position.y;
			Quaternion rot = Quaternion.LookRotation(pos - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, rot, 10 * Time.deltaTime);
		}
	}
}
