using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine with the example's scenes registered; settings set with
/// Setting are cleared again after the test.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly List<string> settings = new List<string>();

    protected GameTest()
    {
        EngineHost.Reset();
        Scenes.Register();
        // The joystick's virtual axes are not engine state: each test starts with them at rest.
        CrossPlatformInputManager.SetAxis("Horizontal", 0f);
        CrossPlatformInputManager.SetAxis("Vertical", 0f);
    }

    protected void Setting(string key, string value)
    {
        settings.Add(key);
        Environment.SetEnvironmentVariable(key, value);
    }

    protected static void Load(int scene)
    {
        EngineHost.Start(scene);
        EngineHost.Frame(1f / 30f);
    }

    public void Dispose()
    {
        foreach (var key in settings)
            Environment.SetEnvironmentVariable(key, null);
        EngineHost.Reset();
    }
}
