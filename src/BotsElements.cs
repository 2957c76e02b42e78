/// <summary>
/// Serializable pairing of a skin number with its UI game objects.
/// </summary>
[System.Serializable]
public struct BotsElements {

    public int skin;

    public UnityEngine.GameObject[] uiElements;
}
