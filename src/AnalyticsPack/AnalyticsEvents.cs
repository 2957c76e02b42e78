/*
 * Turns game actions into analytics log lines. Each public method formats its own arguments and
 * passes them with an event name to Report. Report appends the params of the scene active now,
 * read through EventsAngryAnimals, and writes the line with Debug.Log. No state is kept between
 * calls.
 */
using System.Text;
using UnityEngine;

namespace AnalyticsPack
{
    /// <summary>
    /// Each method reports one event as one log line: its name, its own arguments, then the
    /// game's params for the scene active now, e.g.
    /// "analytics: tap_restart menu=LoseWindow character=1 attack=0.00 ...".
    /// </summary>
    public class AnalyticsEvents
    {
        /// <summary>
        /// An enum appended to a string gives its name, so Reward(Menu.LoseWindow, 2) yields
        /// "menu=LoseWindow type=2".
        /// </summary>
        public void Reward(Menu menu, int type)
        {
            Report("reward", "menu=" + menu + " type=" + type);
        }

        public void TapRestart(Menu menu)
        {
            Report("tap_restart", "menu=" + menu);
        }

        public void TapMainMenu(Menu menu)
        {
            Report("tap_main_menu", "menu=" + menu);
        }

        public void Loselevel(int level)
        {
            Report("lose_level", "level=" + level);
        }

        public void CompleteReward(Menu menu, int type)
        {
            Report("complete_reward", "menu=" + menu + " type=" + type);
        }

        public void TapResume(Menu menu)
        {
            Report("tap_resume", "menu=" + menu);
        }

        public void CompleteTutorial(int step)
        {
            Report("complete_tutorial", "step=" + step);
        }

        public void AngryAnimalsKill(int type)
        {
            Report("angry_animals_kill", "type=" + type);
        }

        public void Impression(Menu menu)
        {
            Report("impression", "menu=" + menu);
        }

        public void NoMoney(Menu menu)
        {
            Report("no_money", "menu=" + menu);
        }

        public void TapShop(Menu menu)
        {
            Report("tap_shop", "menu=" + menu);
        }

        public void BuyUpgrade(int type, int upgrade, float level)
        {
            // The level is written with two decimals in the current culture, so 1.5 shows as
            // "1.50" (or "1,50" where the decimal separator is a comma).
            Report("buy_upgrade", "type=" + type + " upgrade=" + upgrade + " level=" + level.ToString("0.00"));
        }

        public void BuyItem(int item, int count)
        {
            Report("buy_item", "item=" + item + " count=" + count);
        }

        void Report(string eventName, string arguments)
        {
            // Name and arguments are joined by one space, giving e.g. "analytics: tap_shop
            // menu=ShopWindow" before any params.
            var line = new StringBuilder("analytics: ").Append(eventName).Append(' ').Append(arguments);
            // A fresh object reads the params for the scene active at this moment.
            foreach (var param in new EventsAngryAnimals().GetAllParams())
            {
                // Params come after the event's own arguments, in the order the returned
                // dictionary enumerates them.
                line.Append(' ').Append(param.Key).Append('=').Append(param.Value);
            }
            Debug.Log(line.ToString());
        }
    }
}
