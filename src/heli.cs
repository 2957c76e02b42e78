using UnityEngine;

public class heli : MonoBehaviour {
    public Vector3 rotTo;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Spins by rotTo scaled 2000 times per second, meant for rotor blades.
        transform.Rotate(rotTo * Time.deltaTime * 2000);
	}
}
