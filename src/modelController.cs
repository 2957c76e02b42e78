using UnityEngine;

public class modelController : MonoBehaviour
{
    public Animation anim;
    private float attackTimer;

    public BoxCollider AttackCollider;

    // Start is called before the first frame update
    void Start()
    {
        // Overwrites any Inspector assignment; the Animation must be on this GameObject.
        anim = GetComponent<Animation>();
        // Needs a clip named "Idle".
        anim.Play("Idle");
        AttackCollider = GetComponent<BoxCollider>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
