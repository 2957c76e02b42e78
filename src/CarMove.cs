using System.Linq;
using UnityEngine;
using UnityEngine.AI;

public class CarMove : MonoBehaviour
{
	public NavMeshAgent agent;
	public GameObject[] models;
	public GameObject[] Wp;
	public GameObject WpCur;
	public GameObject PrevWp;
	public GameObject player;

	void Start()
	{
		agent = GetComponent<NavMeshAgent>();
		if (agent == null)
		{
			Destroy(gameObject);
			return;
		}

		player = GameObject.FindGameObjectWithTag("Player");

		// Создаем случайную модель машины
		GameObject model = Instantiate(models.RandomItem());
		model.transform.parent = transform;
		model.transform.localPosition = Vector3.down;
		model.transform.localEulerAngles = Vector3.zero;

		// Выбираем ближайшую случайную точку маршрута
		Wp = GameObject.FindGameObjectsWithTag("WP");
		// With no waypoint the car has nowhere to drive, so it goes as it does without an agent.
		if (Wp.Length == 0)
		{
			Destroy(gameObject);
			return;
		}
		// A random waypoint within 10 units; with none that close, the nearest one.
		GameObject[] near = Wp.Where(w => (w.transform.position - transform.position).sqrMagnitude <= 100f).ToArray();
		WpCur = near.Length > 0 ? near.RandomItem() : Wp.OrderBy(w => (w.transform.position - transform.position).sqrMagnitude).First();
	}

	void Update()
	{
		// Checks run only every 50th rendered frame to save cost.
		if (Time.renderedFrameCount % 50 == 0)
		{
			// Удаляем машину, слишком далекую от игрока
			if ((player.transform.position - transform.position).sqrMagnitude > 5000f)
				Destroy(gameObject);

			if (agent.remainingDistance < 5f)
			{
				PrevWp = WpCur;

				// Следующая точка - другая, на одной линии с предыдущей по X или Z
				// The next waypoint must share X or Z with the previous one exactly, so the car
				// drives in straight lines; with no such waypoint the car keeps its current one.
				GameObject[] next = Wp.Where(w => w != PrevWp
					&& (PrevWp.transform.position.x == w.transform.position.x
						|| PrevWp.transform.position.z == w.transform.position.z)).ToArray();
				if (next.Length > 0)
					WpCur = next.RandomItem();

				agent.SetDestination(WpCur.transform.position);
			}
		}
	}

	void OnTriggerEnter(Collider coll)
	{
		if (coll.gameObject.CompareTag("Player"))
		{
			playerController.Instance.Health -= 20f;
		}
	}
}
