// Stands in for the engine's UI components (Graphic, Text, Image, Selectable, Button) and its
// UnityEvent. Values are kept, nothing is drawn; a tap is the host invoking Button.onClick.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        // Listeners added in code are not serialized, so a cloned object starts without them.
        [NonSerialized]
        List<UnityAction> listeners;

        public void AddListener(UnityAction call) { (listeners ??= new List<UnityAction>()).Add(call); }

        public void Invoke()
        {
            if (listeners == null)
                return;
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float fill = 1f;

        // 0..1, clamped as in the engine.
        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}
