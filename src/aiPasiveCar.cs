/*
 * Drives a traffic car straight ahead, halting behind other cars it overlaps and resuming once
 * they leave. When its model is a cop and the player comes within the level's police chase
 * distance, the car becomes a chaser. When the car removes itself, the spawning generator, if set,
 * has its spawnedCars count lowered.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class aiPasiveCar : MonoBehaviour
{
	public GameObject[] models;
	public float speed = 10;
	public float speedModifier = 1;
	public bool isCop;
	public bool inChase;
	public List<aiPasiveCar> otherCars;
	public bool stopped;
	public GenerationBlock generator;
	public bool isDestroyed;
	public float spawnTime;
	Coroutine stopCoroutine;
	void Awake()
	{
		GameObject model = Instantiate(models.RandomItem());
		if(model.name.Contains("cop_seperate_mesh"))
		{
			isCop = true;
		}
		Quaternion rot = model.transform.rotation;
		model.transform.parent = transform;
		model.transform.localPosition = Vector3.zero;
		model.transform.localRotation = rot;
		carBuild = GetComponent<build>();
		spawnTime = Time.time;
	}
	void Start()
	{
		transform.position += transform.right * 4;
		StartCoroutine(CheckDestroy());
		// The added Rigidbody has position and rotation frozen, so movement comes only from the
		// transform change in Update.
		if (rb == null)
		{
			rb = gameObject.AddComponent<Rigidbody>();
			rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
		}
	}
	void Update()
	{
		if (!inChase && !isDestroyed)
		{
			if (isCop)
			{
				float dist = (transform.position - playerController.Instance.transform.position).magnitude;
				if (dist < GameController.Instance.levelStats.policeChaseDistance)
				{
					// Entering the chase adds aiChaser, raises build health to 5000 and stops the
					// distance check and any stop coroutine. Setting inChase ends the straight
					// driving and the trigger stops.
					gameObject.AddComponent<aiChaser>();
					carBuild.health = 5000;
					StopAllCoroutines();
					inChase = true;
				}
			}
			transform.position += transform.forward * Time.deltaTime * speed * speedModifier;
		}
	}

	void OnTriggerEnter(Collider col)
	{
		if(!inChase)
		if (col.CompareTag("car"))
		{
			aiPasiveCar otherCar = col.GetComponent<aiPasiveCar>();
			// Only cars that are still moving are queued. A running stop just gains another car to
			// wait for.
			if (otherCar != null && !otherCar.stopped)
			{
				otherCars.Add(otherCar);
				if (stopCoroutine == null)
				{
					stopped = true;
					stopCoroutine = StartCoroutine(CarStop());
				}
			}
		}
	}
	void OnTriggerExit(Collider col)
	{
		if (col.CompareTag("car"))
		{
			aiPasiveCar otherCar = col.GetComponent<aiPasiveCar>();
			if (otherCar != null)
			{
				otherCars.Remove(otherCar);
			}
		}
	}
	build carBuild;
	Rigidbody rb;
	void OnCollisionEnter(Collision col)
	{
		if (col.collider.CompareTag("car"))
		{
			// Hitting a car within 2 seconds of spawning removes this car instead of damaging it,
			// and lowers the generator's count as a far car does.
			if(Time.time > spawnTime + 2)
			carBuild.Damage(10000);
			else
			{
				if (generator != null)
				{
					generator.spawnedCars--;
				}
				Destroy(gameObject);
			}
		}
		else
		if (inChase && col.collider.CompareTag("building"))
		{
			build building = col.gameObject.GetComponent<build>();
			building.Damage(10000);
		}
	}


	IEnumerator CarStop()
	{
		// A Lerp factor of 0.9 keeps a tenth of the modifier each frame, for example 1, then 0.1,
		// then 0.01, until it reaches 0.
		while (speedModifier > 0)
		{
			speedModifier = Mathf.Lerp(speedModifier, 0, 0.9f);
			yield return 0;
		}
		// The car waits while any overlapping car remains, pruning destroyed ones every 0.57
		// seconds, and OnTriggerExit removes cars that drive off.
		while (otherCars.Count > 0)
		{
			for (int i = 0; i < otherCars.Count; i++)
			{
				if(otherCars[i] == null || otherCars[i].gameObject == null)
				{
					otherCars.RemoveAt(i);
					i--;
				}
			}
			yield return new WaitForSeconds(0.57f);
		}
		// Clearing stopCoroutine before the ramp lets a new trigger start a fresh stop, and a
		// non-null value then ends this ramp.
		stopped = false;
		stopCoroutine = null;
		while (speedModifier < 1 && stopCoroutine == null)
		{
			speedModifier = Mathf.Lerp(speedModifier, 1, Time.deltaTime * 24f);
			yield return 0;
		}
	}

	IEnumerator CheckDestroy()
	{
		while (true)
		{
			float distance = (transform.position - playerController.Instance.transform.position).magnitude;
			if (distance > 300)
			{
				if (generator != null)
				{
					generator.spawnedCars--;
				}
				Destroy(gameObject);
			}
			yield return new WaitForSeconds(3.7f + Random.value);
		}
	}
}
