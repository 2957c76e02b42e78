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
		// Keeps re-rolling until a waypoint lies within 10 units; with no such waypoint this loop
		// never ends.
		WpCur = Wp[Random.Range(0, Wp.Length)].gameObject;
		while ((WpCur.transform.position - transform.position).sqrMagnitude > 100f)
		{
			WpCur = Wp[Random.Range(0, Wp.Length)].gameObject;
		}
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
				do
				{
					WpCur = Wp[Random.Range(0, Wp.Length)].gameObject;
				}
				// The next waypoint must share X or Z with the previous one exactly, so the car
				// drives in straight lines; with no such waypoint the loop never ends.
				while (PrevWp == WpCur
					|| (PrevWp.transform.position.x != WpCur.transform.position.x
						&& PrevWp.transform.position.z != WpCur.transform.position.z));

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
