/*
 * Spins the coin about its local up axis at 80 degrees per second, a full turn in 4.5 seconds.
 */
using UnityEngine;

public class coin : MonoBehaviour
{
	void Update()
	{
		gameObject.transform.Rotate(Vector3.up, 80 * Time.deltaTime);
	}
}
