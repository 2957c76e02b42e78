namespace AnalyticsPack
{
    /// <summary>
    /// The screen an analytics event comes from.
    /// </summary>
    public enum Menu
    {
        GameWindow,
        PauseWindow,
        LoseWindow,
        NoMoneyWindow,
        ShopWindow
    }
}
