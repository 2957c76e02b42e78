/// <summary>
/// Serializable ability data: name, skin number, description and icon sprite.
/// </summary>
[System.Serializable]
public struct AbilityInfo {

    public string name;

    public int skinNumber;

    public string description;

    public UnityEngine.Sprite icon;
}
