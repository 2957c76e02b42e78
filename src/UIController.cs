/*
 * Runs the in-game HUD through a lazily found singleton. Each frame it writes the run distance,
 * and at start it fades the control button images to transparent. Damage restarts a coroutine that
 * flashes an overlay, holds a faint tint until five seconds after the given time, then clears it.
 * ChangeState, by value or by name, switches which panel groups are active and calls Lose when the
 * state becomes Lose.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour {

    private static UIController instance;

    public GamePanel[] gamePanels;

    public GameState currentState;

    [SerializeField]
    private Transform[] challengesPanels;

    [SerializeField]
    private Text timeText;

    [SerializeField]
    private Text distanceText;

    [SerializeField]
    private Color damageColor;

    [SerializeField]
    private Image damageImage;

    [SerializeField]
    private Image[] controlButtonsImages;

    [SerializeField]
    private Button replayButton;

    private Coroutine damageCoroutine;

    public static UIController Instance {
        get {
            // Found by a scene search on first access and cached; if none exists it stays null and
            // the search repeats on every access.
            if (instance == null) {
                instance = FindObjectOfType<UIController>();
            }
            return instance;
        }
    }

    private void Start() {
        StartCoroutine(HideControlButtons());
    }

    private void Update() {
        // The cast truncates rather than rounds, so 12.9 shows as "12 m".
        distanceText.text = ((int)GameController.Instance.levelStats.distance).ToString() + " m";
    }

    private void OnValidate() {
        foreach (GamePanel panel in gamePanels) {
            // Names each element after its state so the list is readable in the Inspector.
            panel.name = panel.state.ToString();
        }
    }

    public void Damage(float timer) {
        // Stopping the running effect first keeps two fades from fighting over the overlay colour.
        if (damageCoroutine != null) {
            StopCoroutine(damageCoroutine);
        }
        damageCoroutine = StartCoroutine(DamageEffect(timer));
    }

    private IEnumerator DamageEffect(float timer) {
        damageImage.color = damageColor;
        Color newColor = damageColor;
        float t = 0.4f;
        while (t >= 0f) {
            yield return 0;
            // Each frame subtracts its own time, so the fade lasts 0.4 s at any frame rate.
            t -= Time.deltaTime;
            // Alpha falls from 1.2x to about 0.2x of damageColor.a over 0.4 s; at t = 0.2 it is
            // 0.7x.
            newColor.a = (t / 0.4f + 0.2f) * damageColor.a;
            damageImage.color = newColor;
        }
        // timer is compared with Time.time, so it acts as a moment in game time; the faint tint
        // stays until five seconds after it.
        while (timer + 5f > Time.time) {
            yield return 0;
        }
        t = 0.2f;
        while (t >= 0f) {
            yield return 0;
            t -= Time.deltaTime;
            // Fades from the 0.2x level the first fade ended at down to zero over 0.2 s.
            newColor.a = t / 0.2f * 0.2f * damageColor.a;
            damageImage.color = newColor;
        }
    }

    public void ChangeState(string _state) {
        // Lets UI events pass a state name; Enum.Parse throws if the name is not a GameState
        // member.
        GameState state = (GameState)System.Enum.Parse(typeof(GameState), _state);
        ChangeState(state);
    }

    public void ChangeState(GameState _state) {
        currentState = _state;
        // Other states' panels are turned off first, so an object listed under both the old and
        // the new state ends up active.
        foreach (GamePanel panel in gamePanels) {
            if (panel.state != _state) {
                foreach (GameObject panelObject in panel.panels) {
                    panelObject.SetActive(false);
                }
            }
        }
        foreach (GamePanel panel in gamePanels) {
            if (panel.state == _state) {
                foreach (GameObject panelObject in panel.panels) {
                    panelObject.SetActive(true);
                }
                // Only the first group with this state is shown; later groups with the same state
                // stay off.
                break;
            }
        }
        if (currentState == GameState.Lose) {
            Lose();
        }
    }

    private IEnumerator HideControlButtons() {
        float t = 1f;
        Color color = Color.white;
        while (t > 0f) {
            // At 0.2 per second, alpha drops from 1 to 0 in about five seconds, starting before
            // the first frame is yielded.
            t -= Time.deltaTime * 0.2f;
            color.a = t;
            foreach (Image image in controlButtonsImages) {
                image.color = color;
            }
            yield return 0;
        }
    }

    public void Lose() {
    }
}
