using System.Globalization;
using System.Text.RegularExpressions;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the current language's text for TextKey on the Text beside it, with each %NAME% replaced
/// by its GameVariables value; shows again on UPDATE_GUI while enabled.
/// </summary>
public class LocalizedText : MonoBehaviour
{
    [SerializeField]
    private string textKey;

    public string TextKey
    {
        get { return textKey; }
        set
        {
            textKey = value;
            Show();
        }
    }

    private void OnEnable()
    {
        EventBus.AddEventListener(GameEvents.UPDATE_GUI, Show);
        Show();
    }

    private void OnDisable()
    {
        EventBus.RemoveEventListener(GameEvents.UPDATE_GUI, Show);
    }

    private void Show()
    {
        // Without a key the text is left as it is (shopManager sets it directly then).
        Text text = GetComponent<Text>();
        if (textKey == null || !text)
            return;

        string shown = LocalizationManager.Instance ? LocalizationManager.Instance.Translate(textKey) : textKey;
        text.text = Regex.Replace(shown, "%[^%\\s]+%",
            m => GameVariables.Instance.GetValue(m.Value).ToString(CultureInfo.InvariantCulture));
    }
}
