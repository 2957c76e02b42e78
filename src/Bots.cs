/// <summary>
/// Serializable per-type bot settings: a 0–1 rate, needed count, active list and prefabs.
/// </summary>
[System.Serializable]
public struct Bots {

    public BotType type;

    [UnityEngine.Range(0f, 1f)]
    public float rate;

    public int neededBots;

    public System.Collections.Generic.List<aiChaser> botsActiveList;

    public aiChaser[] botPrefabs;
}
