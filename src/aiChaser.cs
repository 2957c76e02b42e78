/*
 * Runs a bot that either hunts the player over a NavMesh or wanders between spawn points, with a
 * health bar and a death sequence. Awake picks an aggressive or passive model and randomizes
 * speed, ping and turn speed, and Start fills health and sets the agent's first destination.
 * Update switches between idling, chasing and attacking by squared distance to the player, and
 * OnTriggerStay deals damage while isAttack is set. Death comes from the Health setter or a car
 * trigger. It disables the bot, rewards a nearby player, spawns effects and reports through
 * DeathAction before removing the object after 10 seconds.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class aiChaser : MonoBehaviour
{
	public string nameBot;
	public GameObject HealthCanvas;
	[HideInInspector]
	public float speed = 15;
	[HideInInspector]
	public float speedRandom = 3;
	[Range(0.0f, 1.0f)]
	public float ping = 0.3f;
	[Range(0.0f, 1.0f)]
	public float pingRandom = 0.1f;
	public float turnSpeed = 0.5f;
	[Range(0.0f, 1.0f)]
	public float turnSpeedRandom = 0.1f;
	float sqrDistanceMin = 1;
	public float sqrDistanceMax = 2500;
	float health = 100;
	[HideInInspector]
	public bool isMale;
	[HideInInspector]
	public float healthMax = 100;
	public GameObject screamMale, screamFemale, screamDog;
	public bool wantFight;
	float sqrDistance;
	public float attackTime = 1;
	float attackReload;
	float attackTimer;
	Transform player;
	public GameObject rocket;
	public GameObject[] models;
	public GameObject[] modelsAgressive;
	GameController gc;
	Vector3 direction;
	Animator animator;
	NavMeshAgent agent;
	public Image healthBar;
	public GameObject deathParticles, deathParticles2;
	/// <summary>
	/// Writes are ignored once health reaches 0, so Death runs at most once through this setter.
	/// Values above healthMax are clamped, and the bar shows health / healthMax.
	/// </summary>
	public float Health
	{
		get { return health; }
		set
		{
			if (health > 0)
			{
				health = value;
				if (health > healthMax)
					health = healthMax;
				healthBar.fillAmount = health / healthMax;
				if (health <= 0)
				{
					Death();
				}
			}
		}
	}
	void Awake()
	{
		selfTransform = transform;
		bool isBots = BotController.Instance != null;
		// An aggressive model is used when the bot wants to fight or has no passive models, and
		// choosing one forces wantFight on. Choosing a passive model turns wantFight off.
		if ((wantFight || models.Length == 0) && modelsAgressive.Length > 0)
		{
			int idModel = UnityEngine.Random.Range(0, modelsAgressive.Length);
			model = Instantiate(modelsAgressive[idModel]).transform;
			wantFight = true;
			isMale = true;
		}
		else
		if (models.Length > 0)
		{
			int idModel = UnityEngine.Random.Range(0, models.Length);
			model = Instantiate(models[idModel]).transform;
			// Passive model indexes below 10 count as male, which picks the scream in Death.
			isMale = idModel < 10;
			wantFight = false;
		}
		if (model)
		{
			model.parent = transform;
			model.localPosition = vecZero;
			model.localEulerAngles = vecZero;
		}
		speed += UnityEngine.Random.Range(-speedRandom, speedRandom);
		ping += UnityEngine.Random.Range(-pingRandom, pingRandom);
		turnSpeed += UnityEngine.Random.Range(-turnSpeedRandom, turnSpeedRandom);
		if (model)
			animator = model.GetComponentInChildren<Animator>();
		// A max of 0, or one at or below sqrDistanceMin, falls back to 2500, which is 50 units.
		if (sqrDistanceMax == 0 || sqrDistanceMax <= sqrDistanceMin)
			sqrDistanceMax = 2500;
	}
	public GameObject[] Wp;
	private GameObject WpCur, PrevWp;
	void Start()
	{
		Health = healthMax;
		if (animator)
			animator.SetFloat("Speed", 0);
		gc = GameController.Instance;
		attackTimer = attackReload;
		player = gc.pl.transform;
		agent = GetComponent<NavMeshAgent>();
		if (agent)
		{
			agent.Resume();
			agent.SetDestination(player.transform.position);
			Wp = GameObject.FindGameObjectsWithTag("SpawnPoint");
			if (!wantFight)
			{
				WpCur = Wp[UnityEngine.Random.Range(0, Wp.Length)].gameObject;
				agent.SetDestination(WpCur.transform.position);
			}
		}
	}
	float currentAttackTime;
	public bool isAttack;
	public bool alreadyAttack;
	public bool isDie;
	Vector3 vecZero = Vector3.zero;
	Transform model, selfTransform;
	void Update()
	{
		if (isDie)
			return;
		// Every 30th rendered frame the model's local offset and rotation are reset to zero,
		// keeping it aligned with the root.
		if (Time.renderedFrameCount % 30 == 0)
		{
			model.localPosition = vecZero;
			model.localEulerAngles = vecZero;
		}
		// alreadyAttack blocks further hits until attackTime, set in OnTriggerStay, counts down to
		// zero.
		if (isAttack)
		{
			currentAttackTime -= Time.deltaTime;
			if (currentAttackTime <= 0)
			{
				currentAttackTime = 0;
				alreadyAttack = false;
			}
		}
		sqrDistance = (selfTransform.position - player.position).sqrMagnitude;
		// Squared distances are compared here: 3600 is 60 units, beyond which the bot is removed.
		if (sqrDistance > 3600)
		{
			Destroy(gameObject);
		}
		if (wantFight)
		{
			// Fighters beyond sqrDistanceMax (50 units by default) stand still. Between that and
			// sqrDistanceMin (1 unit) they chase the player. Within 1 unit they face the player
			// and attack in place.
			if (sqrDistance > sqrDistanceMax)
			{
				if (animator)
					animator.SetFloat("Speed", 0);
				isAttack = false;
				agent.Stop();
			}
			else
			if (sqrDistance > sqrDistanceMin)
			{
				if (animator)
					animator.SetFloat("Speed", 1);
				isAttack = false;
				agent.Resume();
				agent.SetDestination(player.position);
			}
			else
			{
				selfTransform.LookAt(new Vector3(player.position.x, selfTransform.position.y, player.position.z));
				if (animator)
					animator.SetFloat("Speed", 0);
				isAttack = true;
				agent.velocity = Vector3.zero;
				agent.Stop();
			}
		}
		else
		{
			// Within 5 units of its waypoint, a wanderer picks a different random spawn point. It
			// moves only while the player is within 10 units, a squared distance of 100.
			if (agent.remainingDistance < 5)
			{
				PrevWp = WpCur;
				WpCur = Wp[UnityEngine.Random.Range(0, Wp.Length)].gameObject;
				while (PrevWp == WpCur)
				{
					WpCur = Wp[UnityEngine.Random.Range(0, Wp.Length)].gameObject;
				}
				agent.SetDestination(WpCur.transform.position);
			}
			if (sqrDistance > 100)
			{
				if (animator)
					animator.SetFloat("Speed", 0);
				agent.Stop();
			}
			else
			{
				if (animator)
					animator.SetFloat("Speed", 1);
				agent.Resume();
			}
		}
	}
	void OnTriggerStay(Collider coll)
	{
		if (isDie)
			return;
		if (coll.gameObject.CompareTag("Player"))
		{
			// Each attack cycle deals one hit: the player loses 5 * attackTime health, so 5 with
			// the default attackTime of 1.
			if (isAttack && !alreadyAttack && health > 0)
			{
				alreadyAttack = true;
				currentAttackTime = attackTime;
				if (animator)
					animator.SetTrigger("Attack");
				if (playerController.Instance)
					playerController.Instance.Health -= 5 * attackTime;
			}
		}
		// Touching a car kills the bot directly, bypassing health.
		if (coll.CompareTag("car"))
			Death();
	}
	Coroutine terrorCoroutine;
	/// <summary>
	/// Only fighters are frightened, and a new call restarts the fright instead of stacking
	/// coroutines.
	/// </summary>
	public void Terror(float timer)
	{
		if (wantFight)
		{
			if (terrorCoroutine != null)
				StopCoroutine(terrorCoroutine);
			terrorCoroutine = StartCoroutine(FrightByTime(timer));
		}
	}
	IEnumerator FrightByTime(float timer)
	{
		wantFight = false;
		yield return new WaitForSeconds(5);
		wantFight = true;
	}
	public Action<BotType, aiChaser> DeathAction;
	[HideInInspector]
	public BotType type;
	public void Death()
	{
		isDie = true;
		isAttack = false;
		alreadyAttack = false;
		GameController.Instance.levelStats.chasers++;
		if (animator)
		{
			animator.SetFloat("Speed", 0);
			animator.SetTrigger("Death");
		}
		// A player within 5 units (squared distance 25) gains 25 health and 25 egg.
		if ((selfTransform.position - player.position).sqrMagnitude < 25)
		{
			playerController.Instance.Health += 25;
			playerController.Instance.Egg += 25;
		}
		if (agent)
			agent.Stop();
		enabled = false;
		if (deathParticles)
		{
			GameObject d = Instantiate(deathParticles, selfTransform.position + new Vector3(0, 0.5f, 0), Quaternion.identity);
			d.transform.localScale *= 2;
			Destroy(d, 1);
		}
		if (deathParticles2)
		{
			Quaternion rot = new Quaternion();
			rot.eulerAngles = new Vector3(-90, 0, 0);
			GameObject d = Instantiate(deathParticles2, selfTransform.position, rot);
			Destroy(d, 10);
		}
		if (nameBot.Equals("Man"))
		{
			Instantiate(isMale ? screamMale : screamFemale, selfTransform.position, Quaternion.identity);
		}
		else
		if (nameBot.Equals("Dog"))
		{
			Instantiate(screamDog, selfTransform.position, Quaternion.identity);
		}
		var rb = GetComponent<Rigidbody>();
		if (rb)
			rb.isKinematic = true;
		// With colliders disabled and the Rigidbody kinematic, the corpse no longer triggers
		// attacks or car hits during the 10 seconds before removal.
		foreach (var c in GetComponents<Collider>())
		{
			c.enabled = false;
		}
		if (HealthCanvas)
		{
			HealthCanvas.SetActive(false);
		}
		else
		if (healthBar)
		{
			healthBar.transform.parent.gameObject.SetActive(false);
		}
		if (DeathAction != null)
			DeathAction.Invoke(type, this);
		Destroy(gameObject, 10);
		enabled = false;
	}
}
