using System;
using UnityEngine;

public enum GameState
{
    Game,
    Lose
}

/// <summary>
/// The objects UIController shows for one state.
/// </summary>
[Serializable]
public class GamePanel
{
    public string name;
    public GameState state;
    public GameObject[] panels;
}
