using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps live enemies of each type near its share of maxBots and spawns the least-filled type
/// first.
/// </summary>
public class BotController : MonoBehaviour
{
	public Bots[] botsByType;

	[Range(10, 20)]
	public int maxBots = 12;
	public static BotController Instance { get; private set; }

	// Словарь настроек ботов по типу
	Dictionary<BotType, Bots> botsDictionary = new Dictionary<BotType, Bots>();
	private void Awake()
	{
		//Singleton
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			// The duplicate is destroyed, but the rest of this Awake still runs on it this frame.
			Destroy(gameObject);
		}

		// Проставляем количества ботов из процентного соотношения
		for (int i = 0, n = botsByType.Length; i < n; i++)
		{
			// Truncates, so with maxBots 12 and rate 0.3 the type gets 3 bots; a rate that yields
			// under one bot gives 0 and the type is never spawned.
			botsByType[i].neededBots = (int) (maxBots * botsByType[i].rate);

			// Only the first entry of a duplicated type is tracked in the dictionary; later
			// entries still get counts but never record their active bots.
			if (!botsDictionary.ContainsKey(botsByType[i].type))
			{
				botsDictionary.Add(botsByType[i].type, botsByType[i]);
			}
		}
	}

	// Создание бота
	public GameObject CreateBot(Vector3 pos)
	{
		int bbtLength = botsByType.Length;
		int botIndex = -1;

		// Если в настройках выставлены боты
		if (bbtLength > 0)
		{
			// Высчитывание наименее заполненного массива ботов
			float minRate = 0;

			for (int i = 0; i < bbtLength; i++)
			{
				// Если ни одно поле типов ботов не установлено или количество равно 0
				// Пропускаем данный тип
				if (botsByType[i].botPrefabs.Length <= 0 || botsByType[i].neededBots <= 0)
					continue;

				int activeBots = botsByType[i].botsActiveList.Count;

				// Если есть проблемы с количеством ботов в сцене - чистим массив
				if (activeBots >= botsByType[i].neededBots)
				{
					CheckBotsByType(botsByType[i].type);
					activeBots = botsByType[i].botsActiveList.Count;
				}

				// Считаем относительное число созданных ботов
				float curBotsRate = 1f * activeBots / botsByType[i].neededBots;

				// Если меньнее, чем минимальное - заменяем
				if (curBotsRate < minRate || botIndex == -1)
				{
					minRate = curBotsRate;
					botIndex = i;
				}
			}
		}

		// В соответствии с выбранным типом создаем случайного бота
		if (botIndex >= 0)
		{
			aiChaser chaser = GameObject.Instantiate(botsByType[botIndex].botPrefabs.RandomItem(), pos, Quaternion.Euler(
				new Vector3(
					0,
					Random.Range(.0f, 360f),
					0
					)));

			if (chaser)
			{
				chaser.type = botsByType[botIndex].type;

				AddBot(botsByType[botIndex].type, chaser);

				// Unsubscribed again in DeleteBot so a dead chaser does not call back twice.
				chaser.DeathAction += DeleteBot;

				return chaser.gameObject;
			}
		}

		// Null when no type has prefabs and a positive needed count, or the prefab lacks aiChaser.
		return null;
	}



	//Удаляем ссылку из массива в случае смерти бота
	public void DeleteBot(BotType type, aiChaser chaser)
	{
		if (botsDictionary.ContainsKey(type) && chaser)
		{
			chaser.DeathAction = null;

			botsDictionary[type].botsActiveList.Remove(chaser);
		}
	}

	// Очищаем массив указанного бота от ссылок на уничтоженные объекты
	void CheckBotsByType(BotType type)
	{

		if (botsDictionary.ContainsKey(type))
		{
			botsDictionary[type].botsActiveList.RemoveAll(x => x == null);
		}
	}

	// Добавляем бота в активные боты
	public void AddBot(BotType type, aiChaser chaser)
	{
		if (botsDictionary.ContainsKey(type))
		{
			botsDictionary[type].botsActiveList.Add(chaser);
		}
	}
}
