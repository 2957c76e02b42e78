using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The player's animal (tag "Player", object "player", with a CharacterController). Moves with the
/// virtual joystick, keeps health and the egg gauge, and counts the run's stats.
/// </summary>
public class playerController : MonoBehaviour
{
    public static playerController Instance;

    public float healthMax = 100f;
    float health;
    /// <summary>
    /// Health bar of the HUD; heartBeat pulses faster as its fill falls.
    /// </summary>
    public Image hpBar;

    /// <summary>
    /// Laid where the player stands each time the egg gauge fills.
    /// </summary>
    public GameObject eggPrefab;
    float egg;

    public huntAbility hunt;
    public terrorAbility terror;
    public superAttackAbility superAttack;
    // Skin numbers owning each ability; skin 0 has none.
    public int huntSkin = 1;
    public int terrorSkin = 2;
    public int superAttackSkin = 3;

    [HideInInspector]
    public int idModel;
    [HideInInspector]
    public int chicksCreated;
    [HideInInspector]
    public int destroyed;
    [HideInInspector]
    public float totalTime;

    CharacterController characterCtrl;
    Animator animator;
    // Metres per second, and seconds for the egg gauge to fill from 0 to 100.
    float speed;
    float eggTime;

    /// <summary>
    /// Clamped to healthMax. Writes are ignored once it has reached zero, so Lose runs once per
    /// death; Ressurect brings it back.
    /// </summary>
    public float Health
    {
        get { return health; }
        set
        {
            if (health <= 0)
                return;
            if (value < health)
                UIController.Instance.Damage(Time.time);
            health = Mathf.Min(value, healthMax);
            if (health <= 0)
            {
                health = 0;
                GameController.Instance.Lose();
            }
            ShowHealth();
        }
    }

    /// <summary>
    /// A 0..100 gauge; reaching 100 lays an egg here and starts it again at 0.
    /// </summary>
    public float Egg
    {
        get { return egg; }
        set
        {
            egg = value;
            if (egg >= 100f)
            {
                egg = 0;
                Instantiate(eggPrefab, transform.position, Quaternion.identity);
            }
        }
    }

    /// <summary>
    /// The flock following now.
    /// </summary>
    public int chicks
    {
        get { return FindObjectsOfType<Chick>().Length; }
    }

    void Awake()
    {
        Instance = this;
        characterCtrl = GetComponent<CharacterController>();
        animator = GetComponentInChildren<Animator>();
        idModel = PlayerPrefs.GetInt("idModel", 0);
        speed = PlayerPrefs.HasKey("ItemValue2") ? PlayerPrefs.GetFloat("ItemValue2") : 2;
        eggTime = PlayerPrefs.HasKey("ItemValue4") ? PlayerPrefs.GetFloat("ItemValue4") : 15;
        health = healthMax;
    }

    void Start()
    {
        CustomizeMaterialAbility look = GetComponentInChildren<CustomizeMaterialAbility>();
        if (look)
            look.Set();
        // Only the selected skin's ability is on; nothing else enables one.
        if (hunt)
        {
            hunt.animator = animator;
            hunt.SetAbility(idModel == huntSkin);
        }
        if (terror)
        {
            terror.SetAnimator(animator);
            terror.SetAbility(idModel == terrorSkin);
        }
        if (superAttack)
        {
            superAttack.animator = animator;
            superAttack.SetAbility(idModel == superAttackSkin);
        }
        ShowHealth();
    }

    void Update()
    {
        if (health <= 0)
            return;
        totalTime += Time.deltaTime;
        Egg += Time.deltaTime * 100f / eggTime;

        Vector3 move = new Vector3(CrossPlatformInputManager.GetAxis("Horizontal"), 0, CrossPlatformInputManager.GetAxis("Vertical"));
        if (move.sqrMagnitude > 1)
            move.Normalize();
        if (animator)
            animator.SetFloat("move", move.magnitude);
        if (move == Vector3.zero)
            return;
        // Speed is in metres; worldScale converts units to metres (0.1 = ten units per metre).
        LevelStats stats = GameController.Instance.levelStats;
        Vector3 before = transform.position;
        characterCtrl.Move(move * speed / stats.worldScale * Time.deltaTime);
        stats.distance += (transform.position - before).magnitude * stats.worldScale;
        transform.rotation = Quaternion.LookRotation(move);
    }

    public void Ressurect()
    {
        health = healthMax;
        ShowHealth();
    }

    void ShowHealth()
    {
        if (hpBar)
            hpBar.fillAmount = health / healthMax;
    }
}
