using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        EngineHost.Start(0);
        EngineHost.Frame(1f / 30f);
        string line;
        while ((line = Console.ReadLine()) != null)
            Commands.Run(line);
    }
}
