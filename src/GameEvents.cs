/// <summary>
/// Event names sent through EventBus.
/// </summary>
public static class GameEvents
{
    public const string UPDATE_GUI = "UPDATE_GUI";
    public const string NO_MONEY = "NO_MONEY";
    public const string BUY = "BUY";
}
