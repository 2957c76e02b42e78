/*
 * Hatches a chick: while the player's character controller stays in the trigger, progress rises at
 * 20 per second and fills the bar. At maxProgress the chick prefab spawns and the egg is removed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Egg : MonoBehaviour
{
	public float progress;
	public float maxProgress = 100f;
	public float speed;
	public Image progressBar;

	public GameObject chickPrefab;

	public float Progress
	{
		get
		{
			return progress;
		}
		set
		{
			progress = value;
			progressBar.fillAmount = progress / maxProgress;

			if (progress >= maxProgress)
			{
				Instantiate(chickPrefab, transform.position, Quaternion.identity);
				Destroy(gameObject);
				this.enabled = false;
			}
		}
	}

	void Start()
	{
		Progress = 0;
		speed = 20f;
	}

	private void OnTriggerStay(Collider col)
	{
		// Unity names a component as "object name (Type)", so only the CharacterController on an
		// object named player counts.
		if (col.gameObject.CompareTag("Player") && this.enabled && col.ToString() == "player (UnityEngine.CharacterController)")
		{
			Progress += Time.deltaTime * speed;
		}
	}
}
