/*
 * Populates one city block. It turns to a random right angle, spawns passive traffic up to the
 * shared car cap and may place a bot car. The first time the player enters, it fills empty
 * neighbouring cells with new blocks. Each car spawned by SpawnCar gets a reference back to this
 * generator. Every seven seconds a coroutine destroys the block's parent once the player is more
 * than 400 units away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GenerationBlock : MonoBehaviour
{
    bool use;
    public Transform[] carSpawnPos;
    public GameObject[] carPasive;
    public GameObject[] carBot;
    public GameObject[] Blocks;
    public int spawnedCars;
    void Start()
    {
        transform.eulerAngles = new Vector3(0f, 90 * Random.Range(0, 4), 0f);
        if (Random.value < 0.15f && carBot.Length > 0)
        {
            Instantiate(carBot[Random.Range(0, carBot.Length)], carSpawnPos[Random.Range(0, carSpawnPos.Length)].position, Quaternion.identity);
        }
        StartCoroutine(SpawnCars());
        StartCoroutine(CheckDestroy());
    }


    IEnumerator CheckDestroy()
    {
        while (true)
        {
            float distance = (transform.position - playerController.Instance.transform.position).magnitude;
            if (distance > 400f)
            {
                Destroy(transform.parent.gameObject);
            }
            yield return new WaitForSeconds(7f);
        }
    }

    IEnumerator SpawnCars()
    {
        while (true)
        {
            // spawnedCars only goes up, in SpawnCar, so once it reaches levelStats.maxCars (10 by
            // default) this block stops spawning unless something else lowers it.
            if (GameController.Instance.levelStats.maxCars > spawnedCars)
                SpawnCar();
            yield return new WaitForSeconds(Random.value);
        }
    }

    void OnTriggerEnter(Collider coll)
    {
        if (coll.CompareTag("Player"))
        {

            if (!use)
            {
                // Probes the eight cells around this one, 130 units away along x and z. Explosion
                // places a random block only where a 10-unit sphere at ground level touches no
                // collider. use limits this to the first entry.
                Explosion(new Vector3(transform.position.x - 130f, 0f, transform.position.z), 10f);
                Explosion(new Vector3(transform.position.x + 130f, 0f, transform.position.z), 10f);
                Explosion(new Vector3(transform.position.x, 0f, transform.position.z + 130f), 10f);
                Explosion(new Vector3(transform.position.x, 0f, transform.position.z - 130f), 10f);

                Explosion(new Vector3(transform.position.x + 130f, 0f, transform.position.z + 130f), 10f);
                Explosion(new Vector3(transform.position.x + 130f, 0f, transform.position.z - 130f), 10f);
                Explosion(new Vector3(transform.position.x - 130f, 0f, transform.position.z + 130f), 10f);
                Explosion(new Vector3(transform.position.x - 130f, 0f, transform.position.z - 130f), 10f);
            }
            use = true;
        }
    }

    void SpawnCar()
    {
        GameObject car = Instantiate(carPasive.RandomItem(), carSpawnPos.RandomItem().position, Quaternion.identity);
        car.transform.eulerAngles = new Vector3(0f, 90 * Random.Range(0, 4), 0f);
        car.GetComponent<aiPasiveCar>().generator = this;
        spawnedCars++;
    }

    void Explosion(Vector3 center, float radius)
    {
        Collider[] hitColliders = Physics.OverlapSphere(center, radius);
        if (hitColliders.Length == 0)
        {
            Instantiate(Blocks[Random.Range(0, Blocks.Length)], center, Quaternion.identity);
        }
    }

    void OnBecameInvisible()
    {
        // When the block leaves every camera's view, there is a 60% chance of an uncounted passive
        // car and a 15% chance of a bot car if any bot prefabs exist.
        if (Random.Range(0, 100) < 60)
        {
            GameObject car = Instantiate(carPasive[Random.Range(0, carPasive.Length)], carSpawnPos[Random.Range(0, carSpawnPos.Length)].position, Quaternion.identity);
            car.transform.eulerAngles = new Vector3(0f, 90 * Random.Range(0, 4), 0f);
        }
        if (Random.Range(0, 100) < 15 && carBot.Length > 0)
        {
            Instantiate(carBot[Random.Range(0, carBot.Length)], carSpawnPos[Random.Range(0, carSpawnPos.Length)].position, Quaternion.identity);
        }
    }


}
