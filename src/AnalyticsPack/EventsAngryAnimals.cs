/*
 * Collects player stats and run stats from AnalyticsManager into public fields, then formats them
 * as string pairs for an analytics event. The constructor fills the fields once, reading the
 * active scene to decide which stats apply. Menu scenes get -1 for every per-run stat.
 */
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AnalyticsPack
{
    public class EventsAngryAnimals : IEngineParams
    {

        #region Category: Scene_initialized

        //game specific params
        public int character;
        public float attack;
        public float speed;
        public float eggs_growing_speed;
        public float descendance_attack;
        public float descendance_speed;
        public float health;
        public float attack_speed;
        public int money;
        public int metres;
        public int destroyed_objects;
        public int time;
        public int gained;
        public int swarm_size;
        public float health_current;

        public EventsAngryAnimals()
        {
            SetAllParams();
        }

        public void SetAllParams()
        {
            var scene = SceneManager.GetActiveScene();
            int sceneIndex = scene.buildIndex;
            string sceneName = scene.name.ToLower();

            descendance_attack = AnalyticsManager.GetDescendanceAttack();
            descendance_speed = AnalyticsManager.GetDescendanceSpeed();
            attack = AnalyticsManager.GetAttack();
            speed = AnalyticsManager.GetSpeed();
            eggs_growing_speed = AnalyticsManager.GetEggsGrowingSpeed();
            // attack_speed and health are always -1 here, so they report "-1.00" in every event.
            attack_speed = -1f;
            health = -1f;
            money = AnalyticsManager.GetMoney();

            // A scene counts as gameplay when its build index is above 1 or its lowercased name
            // contains "game"; for example, index 2, or index 0 named "MiniGame", takes this
            // branch.
            if (sceneIndex > 1 || sceneName.Contains("game"))
            {
                //game level params
                character = AnalyticsManager.GetCharacter();
                metres = AnalyticsManager.GetMetres();
                destroyed_objects = AnalyticsManager.GetDestroyed();
                time = AnalyticsManager.GetTime();
                gained = AnalyticsManager.GetGained();
                swarm_size = AnalyticsManager.GetSwarmSize();
                health_current = AnalyticsManager.GetCharacterHealth();
            }
            else
            {
                //menu level params
                character = !shopManager.Instance ? 1 : shopManager.Instance.idModelSelected + 1;
                // -1 marks the per-run stats as not applicable outside gameplay.
                metres = -1;
                destroyed_objects = -1;
                time = -1;
                gained = -1;
                swarm_size = -1;
                health_current = -1f;
            }
        }

        public Dictionary<string, string> GetAllParams()
        {
            // This refresh step runs before formatting but is empty, so the returned values are
            // those set by the last SetAllParams call.
            UpdateAllParams();
            // Add throws on a duplicate key, so each key may be added only once.
            var parameters = new Dictionary<string, string>();
            parameters.Add("character", character.ToString());
            // Floats use the "0.00" format, so 1.5 becomes "1.50"; the decimal separator follows
            // the current culture.
            parameters.Add("attack", attack.ToString("0.00"));
            parameters.Add("speed", speed.ToString("0.00"));
            parameters.Add("eggs_growing_speed", eggs_growing_speed.ToString("0.00"));
            parameters.Add("descendance_attack", descendance_attack.ToString("0.00"));
            parameters.Add("descendance_speed", descendance_speed.ToString("0.00"));
            parameters.Add("health", health.ToString("0.00"));
            parameters.Add("attack_speed", attack_speed.ToString("0.00"));
            parameters.Add("money", money.ToString());
            parameters.Add("metres", metres.ToString());
            parameters.Add("destroyed_objects", destroyed_objects.ToString());
            parameters.Add("time", time.ToString());
            parameters.Add("gained", gained.ToString());
            parameters.Add("swarm_size", swarm_size.ToString());
            parameters.Add("health_current", health_current.ToString("0.00"));
            return parameters;
        }

        void UpdateAllParams()
        {
            
        }
    }

    #endregion
}
