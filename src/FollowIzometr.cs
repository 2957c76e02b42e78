/*
 * Keeps the camera at the offset from the target that it has in Awake. Each LateUpdate either
 * snaps to that spot or eases toward it while also easing the main camera's orthographic size back
 * to its starting value.
 */
using UnityEngine;

public class FollowIzometr : MonoBehaviour {
    static FollowIzometr instance;
    public static FollowIzometr Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<FollowIzometr>();
            }
            return instance;
        }
    }
    public Transform target;
    public Vector3 follow;
    public Vector3 offset;

    public bool lerp;

    public float origOrthoSize;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        // Offset is target minus camera, so target.position - offset in LateUpdate gives back the
        // starting placement relative to the target.
        offset = target.position - transform.position;
        origOrthoSize = Camera.main.orthographicSize;
    }

    // Update is called once per frame
    void LateUpdate () 
    {  
        follow = target.position - offset;
        if (!lerp)
            transform.position = follow;
        else
        {
            transform.position = Vector3.Lerp(transform.position, follow, Time.deltaTime);
            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, origOrthoSize, Time.deltaTime * 2f);
        }
            
	
	}
}
