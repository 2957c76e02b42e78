/*
 * Keeps at most one bot tied to this spawn point: a coroutine started in Awake loops forever,
 * polls the player's distance, asks BotController to create a bot when the player is in a middle
 * distance band, and removes the bot once the player is far from it.
 */
using UnityEngine;
using System.Collections;

public class SpawnBot : MonoBehaviour {

	public Transform bot;

	private Transform player;
	private Transform selfTransform;
	private CustomYieldInstruction yi;

	void Awake () {
		selfTransform = transform;
		StartCoroutine(CheckCoroutine());
	}

	IEnumerator CheckCoroutine()
	{
		var sqrDist = 0f;
		// The delay is chosen once, so this spawner always waits the same real-time interval
		// between checks.
		yi = new WaitForSecondsRealtime(Random.Range(1.5f, 2.5f));
		
		while (true)
		{
			if(!player && playerController.Instance)
			{
				player = playerController.Instance.transform;
			}

			yield return yi;
			
			if (player)
			{
				sqrDist = (player.position - selfTransform.position).sqrMagnitude;
				
				// Squared distances avoid a square root: 900 and 2500 mean the player is at least
				// 30 but under 50 units away.
				if (bot == null && sqrDist < 2500f && sqrDist >= 900f && BotController.Instance)
				{
					var obj = BotController.Instance.CreateBot(selfTransform.position);
					
					if (obj)
					{
						bot = obj.transform;
					}
				}
				else if (bot != null)
				{
					if ((player.position - bot.position).sqrMagnitude >= 5000f)
					{
						var botLogic = bot.GetComponent<aiChaser>();
						
						if (BotController.Instance)
						{
							BotController.Instance.DeleteBot(botLogic.type, botLogic);	
						}
						
						// After destruction the Unity null check on bot succeeds, so a later pass
						// can spawn a new bot.
						Destroy(bot.gameObject);
					}
				}
			}
		}
	}
}
