/*
 * Gives the animal a cooldown-gated lunge at the nearest living chaser. A checking coroutine scans
 * huntRadius once a second and keeps the closest aiChaser with health above zero in nearBotTarget.
 * Outside the cooldown, the button's interactable state follows whether such a target exists. Act
 * needs a clear raycast line to that target; HuntAct then starts the cooldown and a coroutine that
 * pulls the animal toward the target for up to one second, killing it on contact. active marks a
 * lunge in progress, and StartChecking ends it and resumes scanning.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class huntAbility : MonoBehaviour
{
    #region Inspector values
    public float huntRadius = 10f;
    public float damage = 100f;
    public float damageMultiplier = 1f;
    public float coolDown = 20f;
    #endregion

    /// <summary>
    /// Listeners run when a lunge is tried with a target present and again when the lunge starts.
    /// </summary>
    public Action Attack;

    private Vector3 vecUp = Vector3.up;

    private Vector3 jumpVector;

    public float[] perLevelMultiplier;

    [HideInInspector]
    public Coroutine showEnemiesHealthCoroutine;
    Coroutine checkingHuntCoroutine;
    Coroutine jumpCoroutine;
    float jumpedTime;
    float flyToTargetTime;
    /// <summary>
    /// Cached yields: one-second scan interval, fixed-update step for the lunge, and a 0.2-second
    /// pause before it.
    /// </summary>
    YieldInstruction yi = new WaitForSeconds(1f);
    YieldInstruction yiFrame = new WaitForFixedUpdate();
    YieldInstruction yiPause = new WaitForSeconds(0.2f);
    Transform animalTransform;

    public aiChaser nearBotTarget;

    float timer = 0f;

    public bool active;

    [HideInInspector]
    public Animator animator;
    public Button button;
    public Image buttonCD;
    CharacterController characterCtrl;

    private void Awake()
    {
        if (button)
        {
            button.onClick.AddListener(Act);
        }
        if (trail)
        {
            trail.enabled = false;
        }
        if (particle)
        {
            particle.Stop(true);
        }
        animalTransform = transform;
        characterCtrl = GetComponent<CharacterController>();
    }

    private void OnEnable()
    {
        jumpedTime = Time.time;
    }

    /// <summary>
    /// Turning the ability on shows the button disabled and starts scanning; SetButtonActive
    /// enables it later once a target is found.
    /// </summary>
    public void SetAbility(bool isActive)
    {
        if (button)
        {
            button.gameObject.SetActive(isActive);
            button.interactable = false;
        }
        enabled = isActive;
        if (enabled)
        {
            StartChecking();
        }
    }

    public TrailRenderer trail;
    public ParticleSystem particle;
    public void Act()
    {
        if (active)
        {
            HuntAct();
        }
        else if (!active)
        {
            flyToTargetTime = 0f;

            if (nearBotTarget != null)
            {
                if (Attack != null)
                    Attack();


                RaycastHit hit;
                Vector3 dirToTarget = (nearBotTarget.transform.position - animalTransform.position).normalized;

                // The ray starts just above the animal and reaches twice huntRadius plus one. The
                // lunge starts only if the first thing hit carries the same aiChaser, so anything
                // in between blocks it.
                if (Physics.Raycast(animalTransform.position + (animalTransform.up * 0.05f), dirToTarget, out hit, (huntRadius + 1) * 2))
                {
                    if (hit.collider != null)
                    {
                        aiChaser trg = hit.collider.GetComponentInChildren<aiChaser>();
                        if (trg && trg.Equals(nearBotTarget))
                        {
                            animalTransform.LookAt(nearBotTarget.transform);
                            if (animator)
                            {
                                animator.SetFloat("move", 0f);
                            }
                            active = true;
                            HuntAct();
                        }
                    }
                }
            }
        }
    }

    void HuntAct()
    {
        button.interactable = false;
        if (trail)
            trail.enabled = true;

        if (particle)
            particle.Play(true);

        if (Attack != null)
            Attack();


        // Both coroutines stop so a scan cannot replace nearBotTarget mid-lunge and two lunges
        // never run together.
        if (checkingHuntCoroutine != null)
        {
            StopCoroutine(checkingHuntCoroutine);
        }
        if (jumpCoroutine != null)
        {
            StopCoroutine(jumpCoroutine);
        }

        StartCoroutine(DeactivateButton(coolDown));
        jumpCoroutine = StartCoroutine(HuntProcess());
    }

    IEnumerator DeactivateButton(float tm)
    {
        // A non-positive cooldown becomes one second. The countdown moves in 0.1-second steps, so
        // 20 seconds take 200 waits while buttonCD drains from 1 to 0.
        timer = tm > 0 ? tm : 1f;
        float startRate = timer;
        YieldInstruction yi = new WaitForSeconds(0.1f);
        while (timer > 0f)
        {
            yield return yi;
            timer -= 0.1f;
            if (buttonCD)
                buttonCD.fillAmount = timer / startRate;
        }
        button.interactable = true;
    }

    IEnumerator HuntProcess()
    {
        bool isFirstFrame = true;
        while (true)
        {
            var dt = Time.deltaTime;
            yield return isFirstFrame ? yiPause : yiFrame;
            if (isFirstFrame)
                isFirstFrame = false;
            // Each step covers 10*dt of the remaining gap, and flyToTargetTime adds the same dt,
            // so the lunge gives up after about one second in total.
            animalTransform.position = Vector3.Lerp(animalTransform.position, nearBotTarget.transform.position, 10f * dt);
            flyToTargetTime += dt;

            if (flyToTargetTime >= 1f)
            {
                StartChecking();
                break;
            }
            else if((animalTransform.position - nearBotTarget.transform.position).sqrMagnitude < 1f)
            {
                nearBotTarget.Health = 0;

                if (playerController.Instance)
                {
                    playerController.Instance.destroyed++;
                    AnalyticsPack.Analytics.Instance.events.AngryAnimalsKill(!nearBotTarget.wantFight ? 1 : 2);
                }
                StartChecking();
            }
        }
    }

    /// <summary>
    /// Turns off the lunge effects, clears active, restarts the scan and stops the lunge coroutine.
    /// </summary>
    private void StartChecking()
    {
        if (trail)
            trail.enabled = false;

        if (particle)
            particle.Stop(true);

        active = false;
        if (checkingHuntCoroutine != null)
        {
            StopCoroutine(checkingHuntCoroutine);
        }
        checkingHuntCoroutine = StartCoroutine(CheckRadiusCoroutine());
        if (jumpCoroutine != null)
        {
            StopCoroutine(jumpCoroutine);
        }
    }

    IEnumerator CheckRadiusCoroutine()
    {
        // Compares squared distances, with -1 meaning no candidate yet; if nothing alive is in
        // range, nearBotTarget goes null. While active, the scan is skipped and the target is
        // kept.
        float distance = -1f;
        nearBotTarget = null;
        while (true)
        {
            yield return yi;
            aiChaser tempTarget = null;
            distance = -1f;
            if (!active)
            {
                Collider[] sphereCastsColliders = Physics.OverlapSphere(animalTransform.position, huntRadius);
                bool getCheck = false;
                foreach (Collider item in sphereCastsColliders)
                {
                    tempTarget = item.GetComponent<aiChaser>();
                    if (tempTarget && tempTarget.Health > 0)
                    {
                        float currentDistance = (animalTransform.position - tempTarget.transform.position).sqrMagnitude;
                        if (distance == -1f || distance > currentDistance)
                        {
                            distance = currentDistance;
                            nearBotTarget = tempTarget;
                            getCheck = true;
                        }
                    }
                }
                if (!getCheck)
                {
                    nearBotTarget = null;
                }
            }
            SetButtonActive(nearBotTarget != null);
        }
    }

    private void SetButtonActive(bool isActive)
    {
        // While the cooldown runs (timer above zero), the button stays locked whatever the
        // targets.
        if (button != null && timer <= 0)
        {
            button.interactable = isActive;
        }
    }
}
