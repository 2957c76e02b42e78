using System.Collections.Generic;

namespace AnalyticsPack
{
    /// <summary>
    /// The game's params sent with every analytics event.
    /// </summary>
    public interface IEngineParams
    {
        void SetAllParams();
        Dictionary<string, string> GetAllParams();
    }
}
