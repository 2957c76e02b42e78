public class UIController : UnityEngine.MonoBehaviour {

    private static UIController instance;

    public GamePanel[] gamePanels;

    public GameState currentState;

    [UnityEngine.SerializeField]
    private UnityEngine.Transform[] challengesPanels;

    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text timeText;

    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text distanceText;

    [UnityEngine.SerializeField]
    private UnityEngine.Color damageColor;

    [UnityEngine.SerializeField]
    private UnityEngine.UI.Image damageImage;

    [UnityEngine.SerializeField]
    private UnityEngine.UI.Image[] controlButtonsImages;

    [UnityEngine.SerializeField]
    private UnityEngine.UI.Button replayButton;

    private UnityEngine.Coroutine damageCoroutine;

    public UIController() {
    }

    /// <summary>
    /// Found lazily. While no UIController exists in the scene, every access searches again.
    /// </summary>
    public static UIController Instance {
        get {
            if (instance == null) {
                instance = UnityEngine.Object.FindObjectOfType<UIController>();
            }
            return instance;
        }
    }

    private void Start() {
        base.StartCoroutine(HideControlButtons());
    }

    private void Update() {
        // Truncated to whole metres, e.g. 12.9 shows "12 m".
        distanceText.text = ((int)GameController.Instance.levelStats.distance).ToString() + " m";
    }

    private void OnValidate() {
        foreach (GamePanel panel in gamePanels) {
            // Editor only: names each panel after its state so entries are readable in the
            // Inspector.
            panel.name = panel.state.ToString();
        }
    }

    public void Damage(float timer) {
        // Stopping the previous flash keeps two coroutines from writing the image colour at once.
        if (damageCoroutine != null) {
            base.StopCoroutine(damageCoroutine);
        }
        damageCoroutine = base.StartCoroutine(DamageEffect(timer));
    }

    /// <summary>
    /// Time stamp in timer is compared to Time.time. Alpha fades from 1.2x to 0.2x of damageColor's
    /// alpha over 0.4, holds until 5 s past timer, then fades to 0.
    /// </summary>
    private System.Collections.IEnumerator DamageEffect(float timer) {
        {
            damageImage.color = damageColor;
            UnityEngine.Color newColor = damageColor;
            float t = 0.4f;
            while (t >= 0f) {
                yield return 0;
                // Each frame subtracts its own time, so the fade lasts 0.4 s at any frame rate.
                t -= UnityEngine.Time.deltaTime;
                newColor.a = (t / 0.4f + 0.2f) * damageColor.a;
                damageImage.color = newColor;
            }
            while (timer + 5f > UnityEngine.Time.time) {
                yield return 0;
            }
            t = 0.2f;
            while (t >= 0f) {
                yield return 0;
                t -= UnityEngine.Time.deltaTime;
                newColor.a = t / 0.2f * 0.2f * damageColor.a;
                damageImage.color = newColor;
            }
        }
    }

    public void ChangeState(string _state) {
        {
            // Throws for names that are not GameState members. The match is case-sensitive.
            GameState state = (GameState)System.Enum.Parse(typeof(GameState), _state);
            ChangeState(state);
        }
    }

    public void ChangeState(GameState _state) {
        {
            currentState = _state;
            // Everything else is hidden before the target is shown, so an object shared with the
            // target stays active.
            foreach (GamePanel panel in gamePanels) {
                if (panel.state != _state) {
                    foreach (UnityEngine.GameObject panelObject in panel.panels) {
                        panelObject.SetActive(false);
                    }
                }
            }
            foreach (GamePanel panel in gamePanels) {
                if (panel.state == _state) {
                    foreach (UnityEngine.GameObject panelObject in panel.panels) {
                        panelObject.SetActive(true);
                    }
                    // Only the first entry matching the state is shown.
                    break;
                }
            }
            if (currentState == GameState.Lose) {
                Lose();
            }
        }
    }

    /// <summary>
    /// Fades the control buttons from opaque white to transparent over about 5 seconds.
    /// </summary>
    private System.Collections.IEnumerator HideControlButtons() {
        {
            float t = 1f;
            UnityEngine.Color color = UnityEngine.Color.white;
            while (t > 0f) {
                t -= UnityEngine.Time.deltaTime * 0.2f;
                color.a = t;
                foreach (UnityEngine.UI.Image image in controlButtonsImages) {
                    image.color = color;
                }
                yield return 0;
            }
        }
    }

    public void Lose() {
    }
}
