// The host's side of the engine stand-in (no engine has this class): it keeps the live objects,
// registers scene builders, loads scenes and runs frames. A frame: Start for new scripts, Update,
// NavMeshAgent moves, coroutines, LateUpdate, trigger/collision messages, pending destroys, then a
// pending scene load. While a scene's builder runs, Awake/OnEnable wait until it returns, as the
// engine wakes a loaded scene's objects only once all of them exist with their inspector data.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Component> s_Components = new List<Component>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> s_Destroys = new List<(Object, double)>();
        static readonly Dictionary<int, (string name, Action build)> s_Scenes = new Dictionary<int, (string, Action)>();
        internal static Scene s_ActiveScene = new Scene(-1, "");
        static int s_PendingLoad = -1;
        static bool s_Building;

        /// <summary>
        /// Fresh engine state: OnDisable/OnDestroy to every script as at quit, then every object is
        /// dropped; scenes unregistered, time 0, timeScale 1, frame counters 0, PlayerPrefs empty,
        /// Input/Screen/Application back to defaults.
        /// </summary>
        public static void Reset()
        {
            s_Building = false;
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent == null)
                    DestroyNow(go);
            s_Objects.Clear();
            s_Components.Clear();
            s_Coroutines.Clear();
            s_Destroys.Clear();
            s_Scenes.Clear();
            s_ActiveScene = new Scene(-1, "");
            s_PendingLoad = -1;
            Physics.Clear();
            Time.Reset();
            PlayerPrefs.Reset();
            Input.Reset();
            Screen.Reset();
            Application.Reset();
            AndroidJavaObject.Reset();
        }

        /// <summary>A scene builder per build index (and its name); the builder creates the scene's objects in code.</summary>
        public static void RegisterScene(int buildIndex, string name, Action build) => s_Scenes[buildIndex] = (name, build);

        /// <summary>Loads that scene now (as SceneManager.LoadScene does, but immediately).</summary>
        public static void Start(int buildIndex)
        {
            s_PendingLoad = -1;
            Load(buildIndex);
        }

        /// <summary>One frame of deltaSeconds unscaled time.</summary>
        public static void Frame(float deltaSeconds)
        {
            Time.Advance(deltaSeconds);
            foreach (MonoBehaviour b in Scripts())
                if (!b.m_Started && b.m_Awoken && b.isActiveAndEnabled)
                {
                    b.m_Started = true;
                    Messages.Send(b, "Start");
                }
            foreach (MonoBehaviour b in Scripts())
                if (Runs(b))
                    Messages.Send(b, "Update");
            foreach (NavMeshAgent agent in s_Components.OfType<NavMeshAgent>().ToArray())
                if (agent.isActiveAndEnabled)
                    agent.Step(Time.deltaTime);
            foreach (Coroutine c in s_Coroutines.ToArray())
                if (c.Ready())
                    c.Advance();
            s_Coroutines.RemoveAll(c => c.m_Done);
            foreach (MonoBehaviour b in Scripts())
                if (Runs(b))
                    Messages.Send(b, "LateUpdate");
            Physics.Step();
            for (int i = 0; i < s_Destroys.Count; i++)
            {
                (Object obj, double due) = s_Destroys[i];
                if (due <= Time.s_Time + 1e-5)
                {
                    s_Destroys.RemoveAt(i--);
                    DestroyNow(obj);
                }
            }
            s_Objects.RemoveAll(go => go.m_Destroyed);
            s_Components.RemoveAll(c => c.m_Destroyed);
            Input.EndFrame();
            if (s_PendingLoad >= 0)
            {
                int index = s_PendingLoad;
                s_PendingLoad = -1;
                Load(index);
            }
        }

        /// <summary>Frames at framesPerSecond until `seconds` of unscaled time have passed.</summary>
        public static void Step(float seconds, float framesPerSecond = 30f)
        {
            float dt = 1f / framesPerSecond;
            for (double done = 0; done < seconds - 1e-5; done += dt)
                Frame((float)Math.Min(dt, seconds - done));
        }

        public static void SetPlatform(RuntimePlatform platform) => Application.SetPlatform(platform);

        public static void SetScreen(int width, int height) => Screen.Set(width, height);

        /// <summary>Mouse button 0; down and up last this frame only.</summary>
        public static void SetMouse(Vector3 position, bool down, bool held, bool up) => Input.SetMouse(position, down, held, up);

        /// <summary>Ended or cancelled touches drop after the next frame.</summary>
        public static void SetTouch(int fingerId, Vector2 position, TouchPhase phase) => Input.SetTouch(fingerId, position, phase);

        // ---- the engine's side ----

        internal static void Register(GameObject go) => s_Objects.Add(go);
        internal static void Register(Component c) => s_Components.Add(c);

        internal static GameObject[] Objects() => s_Objects.Where(go => !go.m_Destroyed).ToArray();
        internal static Component[] Components() => s_Components.Where(c => !c.m_Destroyed).ToArray();
        static MonoBehaviour[] Scripts() => s_Components.OfType<MonoBehaviour>().ToArray();
        static bool Runs(MonoBehaviour b) => b.m_Started && b.isActiveAndEnabled;

        /// <summary>Awake (once) and OnEnable for a script on an active object.</summary>
        internal static void Enable(MonoBehaviour b)
        {
            if (s_Building || b.m_Destroyed || !b.gameObject.activeInHierarchy)
                return;
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Messages.Send(b, "Awake");
            }
            if (b.isActiveAndEnabled)
                Messages.Send(b, "OnEnable");
        }

        /// <summary>The object has become active in the hierarchy: its active subtree wakes.</summary>
        internal static void Activated(GameObject go)
        {
            if (go.activeInHierarchy)
                Walk(go, b => Enable(b));
        }

        /// <summary>The object has become inactive: coroutines stop, OnDisable down its subtree.</summary>
        internal static void Deactivated(GameObject go)
        {
            Walk(go, b =>
            {
                StopCoroutines(b);
                if (b.m_Awoken && b.m_Enabled && !b.m_Destroyed)
                    Messages.Send(b, "OnDisable");
            });
        }

        /// <summary>Scripts of go and of its self-active descendants.</summary>
        static void Walk(GameObject go, Action<MonoBehaviour> action)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour b)
                    action(b);
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.gameObject.m_Active)
                    Walk(child.gameObject, action);
        }

        internal static void StopCoroutines(MonoBehaviour b)
        {
            foreach (Coroutine c in s_Coroutines)
                if (c.m_Owner == (object)b)
                    c.m_Done = true;
        }

        internal static void QueueDestroy(Object obj, float t) => s_Destroys.Add((obj, Time.s_Time + t));

        /// <summary>OnDisable and OnDestroy to its scripts, then it (a GameObject with its subtree) is gone.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (!obj)
                return;
            var objects = new List<GameObject>();
            var parts = new List<Component>();
            if (obj is GameObject go)
                Subtree(go, objects);
            foreach (GameObject g in objects)
                parts.AddRange(g.m_Components);
            if (obj is Component part)
                parts.Add(part);
            var awake = new List<MonoBehaviour>();
            foreach (Component c in parts)
                if (c is MonoBehaviour b)
                {
                    StopCoroutines(b);
                    if (b.m_Awoken)
                        awake.Add(b);
                }
            foreach (MonoBehaviour b in awake)
                if (b.m_Enabled && b.gameObject.activeInHierarchy)
                    Messages.Send(b, "OnDisable");
            foreach (MonoBehaviour b in awake)
                Messages.Send(b, "OnDestroy");
            if (obj is GameObject root)
                root.transform.m_Parent?.m_Children.Remove(root.transform);
            else if (obj is Component c)
                c.gameObject.m_Components.Remove(c);
            foreach (GameObject g in objects)
                g.m_Destroyed = true;
            foreach (Component c in parts)
                c.m_Destroyed = true;
            obj.m_Destroyed = true;
        }

        static void Subtree(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.m_Children)
                Subtree(child.gameObject, all);
        }

        internal static void RequestLoad(int buildIndex)
        {
            if (Known(buildIndex))
                s_PendingLoad = buildIndex;
        }

        static bool Known(int buildIndex)
        {
            if (s_Scenes.ContainsKey(buildIndex))
                return true;
            Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it has not been added to the build settings.");
            return false;
        }

        /// <summary>Destroys all but DontDestroyOnLoad roots, builds the scene, then wakes its objects.</summary>
        static void Load(int buildIndex)
        {
            if (!Known(buildIndex))
                return;
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroy)
                    DestroyNow(go);
            s_Objects.RemoveAll(go => go.m_Destroyed);
            s_Components.RemoveAll(c => c.m_Destroyed);
            s_ActiveScene = new Scene(buildIndex, s_Scenes[buildIndex].name);
            s_Building = true;
            try
            {
                s_Scenes[buildIndex].build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_Building = false;
            }
            foreach (Component c in s_Components.ToArray())
                if (c is MonoBehaviour b && !b.m_Awoken)
                    Enable(b);
        }
    }
}
