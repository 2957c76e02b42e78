namespace AnalyticsPack
{
    /// <summary>
    /// Holds the screen the player is on and the events that report from it.
    /// </summary>
    public class Analytics : MonoSingleton<Analytics>
    {
        public Menu currentMenu;
        public AnalyticsEvents events = new AnalyticsEvents();
    }
}
