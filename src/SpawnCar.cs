/*
 * Spawns up to three cars at this point while it is off-screen: every 100th rendered frame it
 * checks the player's distance, fills the first empty slot, then blocks further spawns for 1.5
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class SpawnCar : MonoBehaviour {

	public GameObject car;
	public GameObject player;

	public bool wait = false;

	GameObject[] cars = new GameObject[3];
	YieldInstruction yi = new WaitForSeconds(1.5f);
	Transform selfTransform;

	void Start () {
		player = GameObject.FindGameObjectWithTag ("Player");
		selfTransform = transform;
	}

	void Update(){
		if (!wait && Time.renderedFrameCount % 100 == 0) {
			float dist = (player.transform.position - selfTransform.position).sqrMagnitude;
			// Squared range 2500 to 5000 means the player is about 50 to 70.7 units away.
			if (dist > 2500 && dist < 5000) {
				for (int i=0; i<3; i++) {
					if (cars[i] == null) {
						cars[i] = Instantiate (car, selfTransform.position, Quaternion.identity);
						StartCoroutine (Wait ());
						break;
					}
				}
			}
		}
	}

	IEnumerator Wait(){
		wait = true;
		yield return yi;
		wait = false;
	}

	void OnBecameVisible(){
		enabled = false;
	}

	void OnBecameInvisible(){
		enabled = true;
	}
}
