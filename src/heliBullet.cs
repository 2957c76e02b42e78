using UnityEngine;

public class heliBullet : MonoBehaviour {
    
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Moves straight along its facing at 100 units per second.
        transform.position += transform.forward * Time.deltaTime * 100;
	}
}
