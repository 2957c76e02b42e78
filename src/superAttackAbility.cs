/*
 * Runs a button-triggered area attack: trigger callbacks track enemy-tagged colliders inside this
 * object's trigger, and pressing the button shows the trail and particles, fires the start
 * callback and animation, damages every tracked living enemy one second later, then runs a
 * cooldown that drains the fill image before re-enabling the button.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using UnityEngine;
using System;

public class superAttackAbility : MonoBehaviour
{
	public Button superAttackButton;
	public Image buttonCD;
	
	[HideInInspector]
	public Animator animator;

	public Action startSuperAttackAction;
	
	public bool active;
	public float damage = 50f;
	public float coolDownTimer = 10f;
	public TrailRenderer trail;
	public ParticleSystem particle;

	private YieldInstruction yiSuperAttackDamage = new WaitForSeconds(1f);
	private List<Collider> enemyList = new List<Collider>();

	private void Awake()
	{
		if (superAttackButton)
		{
			superAttackButton.onClick.AddListener(Act);
		}

		if (trail)
		{
			trail.enabled = false;
		}

		if (particle)
		{
			particle.Stop(true);
		}
	}

	public void SetAbility(bool isActive)
	{
		if (superAttackButton)
		{
			superAttackButton.gameObject.SetActive(isActive);
		}

		active = isActive;
	}

	public void Act()
	{
		superAttackButton.interactable = false;
		StartCoroutine(SuperAttackCoroutine());
	}

	IEnumerator SuperAttackCoroutine()
	{
		if (trail)
		{
			trail.enabled = true;
		}

		if (particle)
		{
			particle.Play(true);
		}

		startSuperAttackAction?.Invoke();

		if (animator)
		{
			animator.SetTrigger("specialAttack");
		}

		// Damage lands on whoever is in range one second after the press, not at the press itself.
		yield return yiSuperAttackDamage;

		foreach (var c in enemyList)
		{
			if (c != null)
			{
				var enemy = c.GetComponent<aiChaser>();

				if (enemy && enemy.Health > 0f)
				{
					enemy.Health -= damage;
					
					// A kill counts only when this hit takes health from above zero to zero or
					// below; analytics gets 2 for enemies with wantFight set, otherwise 1.
					if (enemy.Health <= 0f && playerController.Instance)
					{
						playerController.Instance.destroyed++;
						MonoSingleton<AnalyticsPack.Analytics>.Instance.events.AngryAnimalsKill(enemy.wantFight ? 2 : 1);
					}
				}
			}
		}

		// The cooldown starts only after the damage step, so the button stays disabled for one
		// second plus coolDownTimer.
		StartCoroutine(CoolDown(coolDownTimer));

		if (trail)
		{
			trail.enabled = false;
		}

		if (particle)
		{
			particle.Stop(true);
		}
	}
	
	IEnumerator CoolDown(float timer)
	{
		// Example with 10: after 2.5 seconds the timer is 7.5 and the fill is 0.75.
		float startRate = timer > 0f ? timer : 1f;
		
		while(timer > 0.0f)
		{
			yield return 0;
			
			timer -= Time.deltaTime;
			
			if (buttonCD)
			{
				buttonCD.fillAmount = timer / startRate;
			}
		}

		superAttackButton.interactable = true;
	}
	
	private void OnTriggerEnter(Collider coll)
	{
		if (coll.CompareTag("enemy") && !enemyList.Contains(coll))
		{
			enemyList.Add(coll);
		}
	}
	
	private void OnTriggerExit(Collider coll)
	{
		if (coll.CompareTag("enemy") && enemyList.Contains(coll))
		{
			enemyList.Remove(coll);
		}
	}
}
