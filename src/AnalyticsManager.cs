/*
 * Provides static read-outs of game and player state for analytics. Each falls back to a fixed
 * default when GameController or playerController has no instance. It also forwards interstitial
 * ad impressions to the analytics events along with the current menu.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class AnalyticsManager : MonoSingleton<AnalyticsManager>
{
	void Start()
	{
		AdvertisingPack.Advertising.Interstitial.OnImpression += OnImpression;
	}
	public static int GetMoney()
	{
		return GameController.Instance ? GameController.Instance.Money : 0;
	}
	public static int GetMetres()
	{
		return GameController.Instance ? Mathf.RoundToInt(GameController.Instance.levelStats.distance) : 0;
	}
	public static int GetTime()
	{
		return playerController.Instance ? Mathf.RoundToInt(playerController.Instance.totalTime) : 0;
	}
	public static int GetGained()
	{
		// When no controller exists, the gained amount and the swarm size report -1, while most
		// other read-outs report 0.
		return GameController.Instance ? GameController.Instance.gainedMoney : -1;
	}
	public static int GetDestroyed()
	{
		return playerController.Instance ? playerController.Instance.destroyed : 0;
	}

	public static int GetSwarmSize()
	{
		return playerController.Instance ? playerController.Instance.chicks : -1;
	}
	public static float GetCharacterMaxHealth()
	{
		return -1;
	}
	public static float GetCharacterHealth()
	{
		return playerController.Instance ? playerController.Instance.Health / playerController.Instance.healthMax : 1;
	}
	public static int GetCharacter()
	{
		return playerController.Instance ? playerController.Instance.idModel + 1 : 1;
	}
	public static float GetAttack()
	{
		// The upgrade read-outs map a stored item value onto a scale where the default stored
		// value gives 0. Here the default 10 gives 1 - (20 - 10) * 0.1 = 0, and a stored 20 gives
		// 1.
		var attack = PlayerPrefs.HasKey("ItemValue0") ? PlayerPrefs.GetFloat("ItemValue0") : 10;
		return 1 - (20 - attack) * 0.1f;
	}
	public static float GetDescendanceAttack()
	{
		var descendanceAttack = PlayerPrefs.HasKey("ItemValue1") ? PlayerPrefs.GetFloat("ItemValue1") : 1;

		// The default 1 gives 1 - 5 * 0.2 = 0, and a stored 6 gives 1.
		return 1 - (6 - descendanceAttack) * 0.2f;
	}
	public static float GetDescendanceSpeed()
	{
		// A lower stored value raises the result: the default 30 gives 0, and 20 gives (30 - 20) *
		// 0.1 = 1.
		return (30 - (PlayerPrefs.HasKey("ItemValue3") ? PlayerPrefs.GetFloat("ItemValue3") : 30)) * 0.1f;
	}
	public static float GetSpeed()
	{
		var speed = PlayerPrefs.HasKey("ItemValue2") ? PlayerPrefs.GetFloat("ItemValue2") : 2;
		// The default 2 gives 1 - 2.5 * 0.4 = 0, and a stored 4.5 gives 1.
		return 1 - (4.5f - speed) * 0.4f;
	}
	public static float GetEggsGrowingSpeed()
	{
		// The default 15 gives 0, and 10 gives (15 - 10) / 5 = 1.
		return (15 - (PlayerPrefs.HasKey("ItemValue4") ? PlayerPrefs.GetFloat("ItemValue4") : 15)) / 5f;
	}
	public void OnImpression()
	{
		MonoSingleton<AnalyticsPack.Analytics>.Instance.events.Impression(MonoSingleton<AnalyticsPack.Analytics>.Instance.currentMenu);
	}
}
