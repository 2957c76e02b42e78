/*
 * Activates the item RandomItem picks from sounds, then destroys this object three seconds later.
 */
using UnityEngine;

public class Scream : MonoBehaviour {

	public GameObject[] sounds;

	void Start () {
		sounds.RandomItem().SetActive(true);
		Destroy(gameObject, 3f);
	}
}
