/*
 * Drives a companion chick that follows the player on a NavMesh, grows through size stages on a
 * timer, and fights aiChaser bots that enter its trigger. Trigger callbacks pick a target through
 * TargetAttack. Damage applies a hit and starts a cooldown that Update counts down. Each frame,
 * Update steers toward either the target or the player. The stage index set by the timer decides
 * both the model's scale and how hard each hit lands.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;

public class Chick : MonoBehaviour
{

	public float sqrDistance;
	public float sqrDistanceMax;
	private Transform player;
	public float speed = 15f;
	public float speedRandom = 3f;
	private GameController gc;
	private Vector3 direction;
	private Animator animator;


	public float ping = 0.3f;
	[Range(0.0f, 1f)]
	public float pingRandom = 0.1f;
	public float turnSpeed = 0.5f;
	[Range(0.0f, 1f)]
	public float turnSpeedRandom = 0.1f;

	private NavMeshAgent agent;

	Quaternion rot = new Quaternion();

	public Transform model;
	public int maxStage = 2;
	public int stage = 0;
	/// <summary>
	/// Setting clamps the value to maxStage and scales the model uniformly by Stages at that index,
	/// so Stages needs at least maxStage + 1 entries; with the defaults, stage 1 scales to 0.64.
	/// </summary>
	public int Stage
	{
		get
		{
			return stage;
		}
		set
		{
			stage = value;

			if (stage > maxStage)
				stage = maxStage;

			if (model)
			{
				model.localScale = new Vector3(Stages[stage], Stages[stage], Stages[stage]);
			}

			// Обновляем в том плане, если на префабе есть модель, то сменить её, иначе - искать модель в чайлдах
			if (model)
				animator = model.GetComponent<Animator>();
			else
				animator = GetComponentInChildren<Animator>();
		}
	}

	public float[] Stages = { .45f, .64f, .8f };
	public float[] stageTime;
	public float currentStageTime = 0;

	public float attackTime = 1;
	public float[] attackDamage;

	public aiChaser targetAttack;
	private float currentAttackTime;

	/// <summary>
	/// Assigning a non-null target arms an attack with the first hit still allowed; assigning null
	/// ends attacking.
	/// </summary>
	public aiChaser TargetAttack
	{
		get
		{ return targetAttack; }
		set
		{
			targetAttack = value;

			if (targetAttack != null)
			{
				isAttack = true;
				alreadyAttack = false;
			}
			else
				isAttack = false;
		}
	}

	public bool isAttack = false;

	public bool alreadyAttack = false;

	Transform selfTransform;

	void Awake()
	{
		// Each instance gets its own offsets, drawn uniformly within plus or minus the random
		// range, so speed 15 with speedRandom 3 lands between 12 and 18.
		speed += Random.Range(-speedRandom, speedRandom);
		ping += Random.Range(-pingRandom, pingRandom);
		turnSpeed += Random.Range(-turnSpeedRandom, turnSpeedRandom);



		selfTransform = transform;

		if (playerController.Instance)
			playerController.Instance.chicksCreated++;
	}

	void Start()
	{
		// Going through the property sets the starting scale and finds the animator before it is
		// used on the next line.
		Stage = 0;
		if (animator)
			animator.SetFloat("move", 0);

		gc = GameController.Instance;

		player = gc.pl.transform;

		agent = GetComponent<NavMeshAgent>();
		agent.Resume();

		agent.SetDestination(player.transform.position);

		if (model)
		{
			CustomizeMaterialAbility c = model.GetComponent<CustomizeMaterialAbility>();
			if (c)
				c.Set(Random.Range(0, c.skinsWithRoot.Length));
		}

		// Stage 2 damage and the first stage duration come from saved item values when present,
		// else 1 and 30 seconds; stage 1 reuses stage 0's duration.
		attackDamage[0] = 1;
		attackDamage[1] = 2;
		attackDamage[2] = PlayerPrefs.HasKey("ItemValue1") ? PlayerPrefs.GetFloat("ItemValue1") : 1;

		stageTime[0] = PlayerPrefs.HasKey("ItemValue3") ? PlayerPrefs.GetFloat("ItemValue3") : 30;
		stageTime[1] = stageTime[0];

		currentStageTime = stageTime[Stage];
	}

	void Update()
	{
		if (isAttack)
		{
			// Cooldown after a hit; at zero the chick strikes again if it still has a target, even
			// without a fresh trigger contact.
			currentAttackTime -= Time.deltaTime;

			if (currentAttackTime <= 0)
			{
				currentAttackTime = 0;
				alreadyAttack = false;
				if (targetAttack != null)
				{
					Damage();
				}
			}
		}

		if (currentStageTime > 0)
		{
			currentStageTime -= Time.deltaTime;

			//Увеличение уровня эволюции
			if (currentStageTime <= 0)
			{
				// With stageTime 30, the chick reaches stage 1 after 30 seconds and stage 2 after
				// 60; at maxStage the timer stays at zero and growth stops.
				Stage++;

				if (Stage != maxStage)
					currentStageTime = stageTime[Stage];
				else
					currentStageTime = 0;
			}
		}

		if (targetAttack != null && targetAttack.Health > 0)
		{
			selfTransform.LookAt(TargetAttack.transform.position);

			rot.eulerAngles = new Vector3(0, selfTransform.localRotation.eulerAngles.y,0);
			selfTransform.localRotation = rot;

			sqrDistance = (selfTransform.position - TargetAttack.transform.position).sqrMagnitude;

			// 1 is a squared distance, so the chick closes to within 1 unit before stopping to
			// attack.
			if (sqrDistance > 1f)
			{
				if (animator)
					animator.SetFloat("move", 1);
				agent.Resume();
				agent.SetDestination(TargetAttack.transform.position);
			}
			else
			{
				if (animator)
				{
					animator.SetFloat("move", 0);
					animator.SetTrigger("attack");
				}
				agent.velocity = Vector3.zero;
				agent.Stop();
			}
		}
		else
		{
			targetAttack = null;

			selfTransform.LookAt(player.transform.position);

			rot.eulerAngles = new Vector3(0, selfTransform.localRotation.eulerAngles.y, 0);
			selfTransform.localRotation = rot;


			sqrDistance = (selfTransform.position - player.position).sqrMagnitude;

			// 2.5 is a squared distance, so the chick halts about 1.58 units from the player.
			if (sqrDistance > 2.5f)
			{
				if (animator)
					animator.SetFloat("move", 1);
				agent.Resume();
				agent.SetDestination(player.transform.position);
			}
			else
			{
				if (animator)
					animator.SetFloat("move", 0);
				agent.velocity = Vector3.zero;
				agent.Stop();
			}
		}
	}

	/// <summary>
	/// Acts only while attacking; it starts the cooldown and drops the target once its health
	/// reaches zero or its component is disabled.
	/// </summary>
	private void Damage()
	{
		if (targetAttack != null && isAttack)
		{
			alreadyAttack = true;
			currentAttackTime = attackTime;

			// Damage follows the current stage, so stage 1 deals 2.
			targetAttack.Health -= attackDamage[stage];

			if (targetAttack.Health <= 0 || !targetAttack.enabled)
			{
				targetAttack = null;
			}
		}
	}

	private void OnTriggerStay(Collider coll)
	{
		// Strikes on contact only after the cooldown has cleared alreadyAttack.
		if (targetAttack && coll.gameObject == targetAttack.gameObject && !alreadyAttack)
		{
			Damage();
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		// Takes the first living aiChaser that enters, and only when not already engaged.
		if (!targetAttack && !alreadyAttack)
		{
			var chaser = other.GetComponent<aiChaser>();
			if (chaser && chaser.Health > 0)
			{
				TargetAttack = chaser;
			}
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (targetAttack != null)
		{
			var chaser = other.GetComponent<aiChaser>();
			// A target that leaves alive is released; a dead one is left for Damage or Update to
			// clear.
			if (chaser && chaser.Health > 0 && chaser == targetAttack)
			{
				targetAttack = null;
				isAttack = false;
				alreadyAttack = false;
			}
		}
	}


	IEnumerator SetRotation()
	{
		YieldInstruction yiPing = new WaitForSeconds(ping);
		while (playerController.Instance.Health > 0)
		{
			direction = player.position - selfTransform.position;
			direction.y = 0;
			yield return yiPing;
		}
		Vector3 randomPoint = new Vector3(Random.Range(-100f, 100f) + player.position.x, 0, Random.Range(-100f, 100f) + player.position.z);

		while (playerController.Instance.Health <= 0)
		{
			direction = randomPoint - selfTransform.position;
			yield return yiPing;
		}
		StartCoroutine(SetRotation());
	}
}
