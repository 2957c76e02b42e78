using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The user's input, one line each: button taps (tap), messages and plugin callbacks (send), the
/// joystick (axis), touches, the mouse, the device (platform), time passing (wait) and what the
/// screen's texts say (show).
/// </summary>
public static class Commands
{
    const string Usage = "lines: tap BUTTON | send OBJECT METHOD [ARG] | axis NAME VALUE | touch ID X Y began|moved|ended"
        + " | mouse X Y down|held|up | platform NAME | wait SECONDS | show";

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    public static void Run(string line)
    {
        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return;
        try
        {
            if (w[0] == "send" && w.Length >= 3)
            {
                // The argument is the rest of the line, spaces and all (a plugin's XML, say).
                w = line.Split((char[])null, 4, StringSplitOptions.RemoveEmptyEntries);
                Send(w[1], w[2], w.Length > 3 ? w[3] : null);
                return;
            }
            switch (w[0] + " " + w.Length)
            {
                case "tap 2":
                    Tap(w[1]);
                    return;
                case "axis 3":
                    CrossPlatformInputManager.SetAxis(w[1], F(w[2]));
                    return;
                case "touch 5":
                    EngineHost.SetTouch(int.Parse(w[1]), new Vector2(F(w[2]), F(w[3])), w[4] == "began" ? TouchPhase.Began
                        : w[4] == "moved" ? TouchPhase.Moved : w[4] == "ended" ? TouchPhase.Ended : throw new FormatException());
                    return;
                case "mouse 4" when w[3] == "down" || w[3] == "held" || w[3] == "up":
                    EngineHost.SetMouse(new Vector3(F(w[1]), F(w[2]), 0), w[3] == "down", w[3] == "held", w[3] == "up");
                    return;
                case "platform 2":
                    EngineHost.SetPlatform(Enum.Parse<RuntimePlatform>(w[1], true));
                    return;
                case "wait 2":
                    EngineHost.Step(F(w[1]), 30f);
                    return;
                case "show 1":
                    foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
                        Console.WriteLine(text.name + ": " + text.text);
                    return;
            }
        }
        catch (FormatException)
        {
        }
        catch (ArgumentException)
        {
        }
        Console.WriteLine(Usage);
    }

    /// <summary>A click as the event system gives it: onClick runs only on an active, interactable button.</summary>
    static void Tap(string buttonName)
    {
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
            if (button.name == buttonName && button.isActiveAndEnabled && button.interactable)
            {
                button.onClick.Invoke();
                return;
            }
        Console.WriteLine(buttonName + " can't be tapped");
    }

    /// <summary>SendMessage to the named active object, the argument turned into the method's parameter type.</summary>
    static void Send(string objectName, string method, string arg)
    {
        // Of the active objects with that name, the first with a receiver (a plugin's object may
        // have an emptied namesake kept from an earlier scene).
        GameObject target = null;
        Type type = null;
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            if (t.name == objectName)
            {
                target ??= t.gameObject;
                if (Receives(t.gameObject, method, out type))
                {
                    target = t.gameObject;
                    break;
                }
            }
        if (target == null)
        {
            Console.WriteLine("no active object named " + objectName);
            return;
        }
        object value = null;
        if (arg != null)
        {
            if (type == typeof(GameObject))
                value = GameObject.Find(arg);
            else if (type != null && type.IsEnum)
                value = Enum.Parse(type, arg, true);
            else if (type == typeof(int) || type == typeof(float) || type == typeof(bool))
                value = Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
            else
                value = arg;
        }
        target.SendMessage(method, value);
    }

    /// <summary>Whether a script there has the method; the parameter type SendMessage would fill, if any.</summary>
    static bool Receives(GameObject go, string method, out Type type)
    {
        type = null;
        bool found = false;
        foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
            for (Type t = script.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == method && m.GetParameters().Length <= 1)
                    {
                        found = true;
                        if (type == null && m.GetParameters().Length == 1)
                            type = m.GetParameters()[0].ParameterType;
                    }
        return found;
    }
}
