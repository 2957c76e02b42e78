/*
 * Lets the player frighten nearby enemies from a button: pressing it disables the button, scares
 * every living aiChaser with wantFight set inside radius for a random time between terrorTimeMin
 * and terrorTimeMax, then counts down a cooldown on the fill image.
 */
using UnityEngine.UI;
using System.Collections;
using UnityEngine;
using System;

public class terrorAbility : MonoBehaviour
{
	public Button terrorButton;
	public Image buttonCD;
	
	[HideInInspector]
	public Animator animator;

	public Action terrorAttackAction;
	
	private Transform selfTransform;
	
	public bool active;
	public float radius = 10f;
	public float coolDownTimer = 10f;
	public float terrorTimeMin = 10f;
	public float terrorTimeMax = 10f;

	private Vector3 vecUp = Vector3.up;

	private void Awake()
	{
		if (terrorButton)
		{
			terrorButton.onClick.AddListener(Act);
		}

		selfTransform = transform;
	}

	public void SetAnimator(Animator animator)
	{
		this.animator = animator;
	}

	public void SetAbility(bool isActive)
	{
		if (terrorButton)
		{
			terrorButton.gameObject.SetActive(isActive);
		}

		active = isActive;
	}

	public void Act()
	{
		terrorButton.interactable = false;
		TerrorEnemy();
		StartCoroutine(CoolDown(coolDownTimer));
	}

	private void TerrorEnemy()
	{
		// Every collider in the sphere is returned; the aiChaser lookup below skips those without
		// one.
		Collider[] enemys = Physics.OverlapSphere(selfTransform.position, radius);

		foreach (var coll in enemys)
		{
			var enemy = coll.GetComponent<aiChaser>();
			
			if (enemy && enemy.Health > 0f && enemy.wantFight)
			{
				enemy.Terror(UnityEngine.Random.Range(terrorTimeMin, terrorTimeMax));
			}
		}
	}
	
	IEnumerator CoolDown(float timer)
	{
		float startRate = timer > 0f ? timer : 1f;
		
		while(timer > 0.0f)
		{
			yield return 0;
			
			// Time is subtracted after each frame's yield, so the timer can end slightly below
			// zero and the fill briefly goes just under 0 before the button is re-enabled.
			timer -= Time.deltaTime;

			if (buttonCD)
			{
				buttonCD.fillAmount = timer / startRate;
			}
		}

		terrorButton.interactable = true;
	}
}
