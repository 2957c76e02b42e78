/*
 * Handles destructible buildings, cars and loose objects. Damage lowers health and, on the hit
 * that brings it to zero, runs a per-type break effect, then spawns either chasers or coins, plays
 * a sound and adds score. Update then sinks and shakes a broken building until it falls below
 * height, where it is destroyed. isDestroyed makes only that first fatal hit count.
 */
using System;
using UnityEngine;

using Logic.Inventory.Items;

public class build : MonoBehaviour
{
	public ObjectType type = ObjectType.Building;
	public bool isDestroyed = false;
	public int health;
	public float height;

	private bool isDown;


	private float forceAmount = 0.0f;

	private float forceFactor;

	Quaternion startRotation;

	/// <summary>
	/// Нужно ли спавнить монетку после разрушения объекта
	/// </summary>
	public bool haveCoin;

	/// <summary>
	/// Позиция для спавна монеты 
	/// </summary>
	public Transform coinPos;
	/// <summary>
	/// Префаб монетки
	/// </summary>
	public GameObject coinObj;

	/// <summary>
	/// Количество монет для спавна при разрушении объекта
	/// </summary>
	public int coinsToSpawn = 1;

	/// <summary>
	/// Количество чейсеров для спавна после разрушения объекта
	/// </summary>
	public int chasersToSpawn = 8;

	private GameController gc;
	public GameObject buildCrashed;
	public GameObject crashPart;

	private Collider collider;
	private Rigidbody rb;
	private bool firstDamage = true;

	void Start()
	{
		gc = GameController.Instance;
		// Если объект должен спавнить монетку - создаем её с вероятностью 50%
		if (haveCoin && UnityEngine.Random.Range(0, 100) < 50)
		{
			GameObject co = Instantiate(coinObj, coinPos.position, Quaternion.identity);
			co.transform.parent = coinPos;
		}

		// Buildings start with 3 health whatever the inspector value, so three 1-point hits break
		// one.
		if (type == ObjectType.Building)
			health = 3;

		// A broken building falls at 15 units per second until its y drops to -100.
		height = -100;
		startRotation = transform.rotation;
		rb = GetComponent<Rigidbody>();
	}

	void Update()
	{
		if (health <= 0 && type == ObjectType.Building)
		{
			if (transform.position.y > height)
			{
				transform.position -= transform.up * Time.deltaTime * 15;

				// В случае проваливания объекта под землю - отцепляем монетку
				if (haveCoin && coinPos.position.y <= 3f)
					coinPos.SetParent(null);

				// forceAmount swings between 0 and 1 at 5 per second, so the rotation blend goes
				// back and forth about every 0.4 seconds.
				if (!isDown)
				{
					forceAmount += Time.deltaTime * 5f;
					if (forceAmount >= 1.0f)
					{
						isDown = !isDown;
					}
				}
				else
				{
					forceAmount -= Time.deltaTime * 5f;

					if (forceAmount <= 0.0f)
					{
						isDown = !isDown;
					}

				}

				// The lerp target adds only 0.1 degrees to the yaw.
				transform.rotation = Quaternion.Lerp(startRotation, Quaternion.Euler(new Vector3(transform.eulerAngles.x, startRotation.eulerAngles.y + .1f, transform.eulerAngles.z)), forceAmount);
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}

	/// <summary>
	/// Uses the player's position as the explosion origin.
	/// </summary>
	public void Damage(int dam)
	{
		Damage(dam, playerController.Instance.transform.position);
	}

	public void Damage(int dam, Vector3 source)
	{
		// Если объект уже разрушен - происходит отмена всех дальнейших действий
		if (isDestroyed) return;

		if (type == ObjectType.Object || type == ObjectType.SolidObject || type == ObjectType.Car)
		{
			// Non-building objects may lack a Rigidbody; one is added frozen so the break cases
			// below can unfreeze it.
			if (rb == null)
			{
				// Создаем объект твердого тела
				rb = gameObject.AddComponent<Rigidbody>();
				rb.constraints = RigidbodyConstraints.FreezeAll;
			}
		}

		health -= dam;
		if (health <= 0)
		{
			switch (type)
			{
				case ObjectType.Building:
					GameController.Instance.levelStats.buildings++;

					GetComponent<BoxCollider>().enabled = false;
					Instantiate(buildCrashed, transform.position, transform.rotation);
					GameObject part = Instantiate(crashPart, transform.position, transform.rotation);
					Destroy(part, 3.0f);
					break;
				case ObjectType.Car:
					GameController.Instance.levelStats.cars++;

					GameObject pa = Instantiate(crashPart, transform.position, crashPart.transform.localRotation);
					Destroy(pa, 3.0f);
					// A car may carry either AI: the passive one is flagged destroyed, the chasing
					// one is disabled, and the body is then freed to fall.
					var aiPasive = GetComponent<aiPasiveCar>();
					var aiActive = GetComponent<aiChaser>();
					if (aiPasive != null)
					{
						aiPasive.isDestroyed = true;
					}
					if (aiActive != null)
					{
						aiActive.enabled = false;
					}
					rb.useGravity = true;
					rb.constraints = RigidbodyConstraints.None;
					break;
				case ObjectType.Object:
					rb.constraints = RigidbodyConstraints.None;
					rb.useGravity = true;
					rb.isKinematic = false;
					gameObject.layer = 10;
					Destroy(gameObject, 2.0f);
					break;
				case ObjectType.SolidObject:
					rb.useGravity = true;
					rb.constraints = RigidbodyConstraints.None;
					rb.isKinematic = false;
					rb.AddExplosionForce(100f, source, 100f);
					Destroy(gameObject, 2.0f);
					type = ObjectType.Object;
					break;
				default:
					break;
			}


			//Спавн чейсеров или монет
			if (UnityEngine.Random.value < 0.5f)
			{
				// Half the time the fatal hit spawns chasersToSpawn chasers; otherwise it drops
				// coinsToSpawn coins two units above the object.
				for (int i = 0; i < chasersToSpawn; i++)
				{
					// Before each chaser spawns, the oldest ones are removed from the front of the
					// list until the count is below maxChasers.
					while (GameController.Instance.chasersList.Count >= GameController.Instance.maxChasers)
					{
						GameObject.Destroy(GameController.Instance.chasersList[0]);
						GameController.Instance.chasersList.RemoveAt(0);
					}

					GameObject bot = Instantiate(GameController.Instance.chasers.RandomItem(), transform.position, Quaternion.identity);
					//Добавляем ссылки для будущего очищения сцены
					GameController.Instance.chasersList.Add(bot);
				}
			}
			else
			{
				for (int i = 0; i < coinsToSpawn; i++)
				{
					Instantiate(GameController.Instance.coinPrefab, transform.position + Vector3.up * 2, Quaternion.identity);
				}
			}
			gc.soundSouce.PlayOneShot(gc.soundClip[1], 0.5f);
			gc.score += 250;

			// Set last, so every later Damage call returns at its first check.
			isDestroyed = true;
		}
	}
}
