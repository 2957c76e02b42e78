using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands each touch to one Control: a beginning touch goes to the first control, in
/// Control.ControlComparer order, whose ControlRect holds it, and is taken back when it ends.
/// </summary>
public class TouchController : MonoSingleton<TouchController>
{
    private readonly List<Control> controls = new List<Control>();
    private readonly Dictionary<int, Control> owners = new Dictionary<int, Control>();

    public void AddControl(Control control)
    {
        controls.Add(control);
        controls.Sort(new Control.ControlComparer());
    }

    private void Update()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.touches[i];
            if (touch.phase == TouchPhase.Began)
            {
                // ControlRect is tested with the top-left origin, as Control flips its touches.
                Vector2 position = new Vector2(touch.position.x, Screen.height - touch.position.y);
                foreach (Control control in controls)
                {
                    if (control.ControlRect.Contains(position))
                    {
                        control.AddFinger(touch.fingerId);
                        owners[touch.fingerId] = control;
                        break;
                    }
                }
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                Control owner;
                if (owners.TryGetValue(touch.fingerId, out owner))
                {
                    owner.RemoveFinger(touch.fingerId);
                    owners.Remove(touch.fingerId);
                }
            }
        }
    }
}
