/*
 * Spawns helicopters on a countdown: when the timer runs out, it places a copy of a random prefab
 * at a random spawn point under enemyBox and restarts the timer.
 */
using UnityEngine;

public class spawnBots : MonoBehaviour
{
    GameController gc;
    public Transform enemyBox;

    [Header("---==HELICOPTER==---")]
    public GameObject[] helicopter;
    public Transform[] heliSpawnPos;
    public float heliSpawnTimer;

    void Start()
    {
        gc = GameController.Instance;
    }

    void Update()
    {
        if (heliSpawnTimer <= 0)
        {
            // This is the integer overload, so the timer is a whole number from 3 to 11 seconds.
            heliSpawnTimer = Random.Range(3, 12);
            GameObject heli = Instantiate(helicopter[Random.Range(0, helicopter.Length)], heliSpawnPos[Random.Range(0, heliSpawnPos.Length)].position, Quaternion.identity);
            heli.transform.SetParent(enemyBox);
        }
        else heliSpawnTimer -= Time.deltaTime;

    }
}
