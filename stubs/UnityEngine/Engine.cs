// Stand-in for the engine's own frame loop (no Unity counterpart): drives the engine stand-in for the start program and the tests:
// frames, messages, coroutines, Invoke, destroys, input, pause and reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float at)> s_Invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Object> s_Destroys = new List<Object>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> s_Methods = new Dictionary<(Type, string, bool), MethodInfo>();

        public static event Action Resetting;
        public static bool QuitRequested { get; internal set; }
        public static string SocialUserName { get; set; }
        public static List<string> SocialLog { get; } = new List<string>();
        public static Vector3 GyroRotationRate { get; set; }

        // One frame.
        public static void Tick(float seconds = 1f / 60f)
        {
            // No FixedUpdate or physics step runs in a frame here, unlike Unity's player loop.
            Time.Advance(seconds);
            Input.NextFrame();
            SceneManager.FinishLoad();
            foreach (var m in Behaviours())
                if (!m.m_Started && m.isActiveAndEnabled)
                {
                    m.m_Started = true;
                    Send(m, "Start");
                }
            foreach (var m in Behaviours()) if (m.m_Started && m.isActiveAndEnabled) Send(m, "Update");
            var due = s_Invokes.FindAll(i => i.at <= Time.time);
            due.Sort((a, b) => a.at.CompareTo(b.at));
            foreach (var i in due) if (s_Invokes.Remove(i) && !i.owner.m_Destroyed) Send(i.owner, i.method);
            foreach (var c in s_Coroutines.ToArray()) if (!c.m_Done && c.Ready()) c.Step();
            s_Coroutines.RemoveAll(c => c.m_Done);
            DG.Tweening.TweenManager.Update(Time.deltaTime);
            foreach (var m in Behaviours()) if (m.m_Started && m.isActiveAndEnabled) Send(m, "LateUpdate");
            var dead = s_Destroys.ToArray();
            s_Destroys.Clear();
            foreach (var d in dead) DestroyNow(d);
        }

        // Frames at 60 per second for that long.
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds * 60f - 0.001f); i > 0; i--) Tick();
        }

        public static void Pause(bool paused)
        {
            foreach (var m in Behaviours())
                if (m.m_Awoken && !m.m_Destroyed && m.m_GameObject.activeInHierarchy) Send(m, "OnApplicationPause", paused);
        }
        public static void SetMouse(Vector3 screenPosition, bool pressed) => Input.SetMouse(screenPosition, pressed);
        public static void PressKey(KeyCode key) => Input.PressKey(key);

        // Destroys every object and clears all engine state; then the other stand-ins clear theirs (Resetting).
        public static void Reset()
        {
            foreach (var go in s_Objects.ToArray()) if (go.transform.m_Parent is null) DestroyNow(go);
            foreach (var go in s_Objects.ToArray()) Dead(go);   // made by OnDestroy
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            SceneManager.Reset();
            Resources.UnloadUnusedAssets();
            Time.Reset();
            Input.Reset();
            Screen.width = 1080;
            Screen.height = 1920;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Social.Reset();
            QuitRequested = false;
            SocialLog.Clear();
            SocialUserName = null;
            GyroRotationRate = Vector3.zero;
            Resetting?.Invoke();
        }

        static List<MonoBehaviour> Behaviours()
        {
            var all = new List<MonoBehaviour>();
            foreach (var go in s_Objects)
                foreach (var c in go.m_Components) if (c is MonoBehaviour m) all.Add(m);
            return all;
        }

        internal static void StopCoroutines(MonoBehaviour m)
        {
            foreach (var c in s_Coroutines) if (ReferenceEquals(c.m_Owner, m)) c.m_Done = true;
        }

        // Messages by name: the most derived method (private too) without parameters, or with one when an argument is sent.
        internal static void Send(MonoBehaviour m, string message) => Call(m, message, false, null);
        internal static void Send(MonoBehaviour m, string message, object arg) => Call(m, message, true, arg);

        static void Call(MonoBehaviour m, string message, bool withArg, object arg)
        {
            var key = (m.GetType(), message, withArg);
            if (!s_Methods.TryGetValue(key, out var method))
                s_Methods[key] = method = Find(m.GetType(), message, withArg ? 1 : 0) ?? (withArg ? Find(m.GetType(), message, 0) : null);
            if (method is null) return;
            var args = method.GetParameters().Length == 1 ? new[] { arg } : null;
            // Any message whose method returns IEnumerator is started as a coroutine here, Awake
            // and Update included; Unity runs Start and the collision and trigger messages this
            // way, but not Awake or Update.
            if (method.Invoke(m, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator routine && !m.m_Destroyed) m.StartCoroutine(routine);
        }

        static MethodInfo Find(Type t, string name, int parameters)
        {
            for (; t != null; t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == parameters && !mi.ContainsGenericParameters) return mi;
            return null;
        }

        // Awake once (when active), then OnEnable when enabled.
        internal static void Wake(Behaviour b)
        {
            if (b.m_Destroyed || !b.m_GameObject.activeInHierarchy) return;
            if (b is MonoBehaviour m && !m.m_Awoken)
            {
                m.m_Awoken = true;
                Send(m, "Awake");
            }
            if (!b.m_Enabled || b.m_OnEnabled || b.m_Destroyed || !b.m_GameObject.activeInHierarchy) return;
            b.m_OnEnabled = true;
            if (b is MonoBehaviour mb) Send(mb, "OnEnable");
            else b.EnabledChanged(true);
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.m_OnEnabled) return;
            b.m_OnEnabled = false;
            if (b is MonoBehaviour m) Send(m, "OnDisable");
            else b.EnabledChanged(false);
        }

        // The object (and its children that are active themselves) became active or inactive in the hierarchy.
        internal static void ActivationChanged(GameObject go, bool on)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (!(c is Behaviour b)) continue;
                if (on) Wake(b);
                else Disable(b);
                if (!on && b is MonoBehaviour m) StopCoroutines(m);
            }
            foreach (var child in go.transform.m_Children.ToArray())
                if (child.m_GameObject.m_Active) ActivationChanged(child.m_GameObject, on);
        }

        internal static void Destroy(Object obj)
        {
            if (!(obj is null) && !obj.m_Destroyed) s_Destroys.Add(obj);
        }

        // OnDisable, then OnDestroy (children too), then the objects read as null.
        internal static void DestroyNow(Object obj)
        {
            // A Transform is skipped without a word here; Unity also refuses to destroy it, but
            // logs an error telling you to destroy the GameObject instead.
            if (obj is null || obj.m_Destroyed || obj is Transform) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) ActivationChanged(go, false);
                Ending(go);
                go.transform.SetParentRaw(null);
                Dead(go);
            }
            else if (obj is Component c)
            {
                End(c);
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        static void Ending(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray()) End(c);
            foreach (var child in go.transform.m_Children.ToArray()) Ending(child.m_GameObject);
        }

        static void End(Component c)
        {
            if (c is Behaviour b) Disable(b);
            if (!(c is MonoBehaviour m)) return;
            StopCoroutines(m);
            s_Invokes.RemoveAll(i => ReferenceEquals(i.owner, m));
            if (m.m_Awoken && !m.m_Destroyed) Send(m, "OnDestroy");
        }

        static void Dead(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (var c in go.m_Components) c.m_Destroyed = true;
            s_Objects.Remove(go);
            foreach (var child in go.transform.m_Children) Dead(child.m_GameObject);
        }
    }
}
