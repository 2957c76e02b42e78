using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        EngineHost.Start(0);
        EngineHost.Frame(1f / 30f);
        // The age check that clears the age-dependent plugins is not part of the game's scripts:
        // the host passes it at start.
        EventBus.TriggerEvent("StartAgeDependentPlugins");
        string line;
        while ((line = Console.ReadLine()) != null)
            Commands.Run(line);
    }
}
