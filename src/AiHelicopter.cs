/*
 * Flies a helicopter past the player and fires rockets at them on a reload timer. It removes
 * itself once far away or off-screen. Start aims it level at the player, and Update runs the
 * reload, the distance checks and the movement.
 */
using UnityEngine;

public class AiHelicopter : MonoBehaviour
{
	int speed;
	public float distance;
	public float attackReload;
	public float attackTimer;
	Transform player;
	public GameObject rocket;
	GameController gc;
	void Start()
	{
		gc = GameController.Instance;
		attackTimer = attackReload;
		player = gc.pl.transform;
		Vector3 pos = player.position;
		pos.y = transform.position.y;
		// Copying the helicopter's own height into the target keeps the heading level, so it turns
		// only around the vertical axis.
		transform.rotation = Quaternion.LookRotation(pos - transform.position);
	}
	void Update()
	{
		attackTimer -= Time.deltaTime;
		if (attackTimer <= 0)
		{
			Shot();
		}
		distance = Vector3.Distance(transform.position, player.position);
		// Beyond 200 units it is removed. Within 50 units it slowly turns toward the player while
		// flying at 65. In between it flies straight at 70 without turning.
		if (distance > 200)
			Destroy(gameObject);
		else
		if (distance < 50)
		{
			Vector3 pos = player.position;
			pos.y = transform.position.y;
			Quaternion rot = Quaternion.LookRotation(pos - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, rot, 0.5f * Time.deltaTime);
			transform.position += transform.forward * Time.deltaTime * 65;
		}
		else
			transform.position += transform.forward * Time.deltaTime * 70;
	}

	public void Shot()
	{
		gc.soundSouce.PlayOneShot(gc.soundClip[2], 0.5f);
		attackTimer = attackReload;
		GameObject r = Instantiate(rocket, transform.position, transform.rotation);
		r.transform.LookAt(player.position);
		Destroy(r, 2);
	}

	void OnBecameInvisible()
	{
		Destroy(gameObject, 1.5f);
	}

}
