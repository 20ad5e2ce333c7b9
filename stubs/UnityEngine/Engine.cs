// Stand-in for the Unity engine: the live objects, messages, coroutines, destroys and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal const float FrameTime = 1f / 30f, FixedTime = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int frame;
        internal static double time, fixedAccumulator;
        internal static readonly List<string> log = new List<string>();

        internal static void Reset()
        {
            foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear(); components.Clear(); cameras.Clear(); coroutines.Clear(); pendingDestroy.Clear(); log.Clear();
            frame = 0; time = 0; fixedAccumulator = 0;
            Time.deltaTime = FrameTime;
        }

        // ---- registry and state ----

        internal static void Register(GameObject go)
        {
            go.live = true;
            objects.Add(go);
            foreach (var c in go.components) RegisterComponent(c);
        }

        internal static void RegisterComponent(Component c)
        {
            components.Add(c);
            if (c is Camera camera) cameras.Add(camera);
        }

        // Makes built trees live: registers it, then Awake/OnEnable per component.
        internal static void MakeLive(params GameObject[] roots)
        {
            var all = roots.SelectMany(Tree).ToList();
            foreach (var go in all) Register(go);
            foreach (var go in all) foreach (var c in go.components.ToArray()) UpdateState(c);
        }

        internal static List<GameObject> Tree(GameObject root)
        {
            var list = new List<GameObject> { root };
            for (int i = 0; i < list.Count; i++) list.AddRange(list[i].transform.children.Select(t => t.go));
            return list;
        }

        // Sends Awake, OnEnable or OnDisable where the component's state has changed.
        internal static void UpdateState(Component c)
        {
            var go = c.go;
            if (go == null || !go.live || c.destroyed) return;
            if (!c.awoken && go.activeInHierarchy)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            bool want = c.awoken && !c.destroyed && go.activeInHierarchy && c.IsEnabled;
            if (want == c.enableSent) return;
            c.enableSent = want;
            c.EnableChanged(want);
            Send(c, want ? "OnEnable" : "OnDisable");
        }

        internal static void RefreshTree(GameObject root)
        {
            if (root == null || !root.live) return;
            foreach (var go in Tree(root))
            {
                foreach (var c in go.components.ToArray()) UpdateState(c);
                if (!go.activeInHierarchy) StopCoroutines(go);
            }
        }

        internal static GameObject Find(string path, bool activeOnly)
        {
            var parts = path.Split('/');
            bool rooted = path.StartsWith("/");
            foreach (var go in objects)
            {
                if (activeOnly && !go.activeInHierarchy) continue;
                var t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && parts[i] != "" && t.name == parts[i]) { t = t.parentT; i--; }
                if (i < 0 || (i == 0 && parts[0] == "" && rooted && t == null)) return go;
            }
            return null;
        }

        // ---- messages ----

        static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition);
                if (found != null) break;
            }
            return methods[(type, name)] = found;
        }

        internal static void Send(Component c, string name, object arg = null)
        {
            if (c is not MonoBehaviour mb) return;
            var m = FindMethod(c.GetType(), name);
            if (m == null) return;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            // No exception is caught here. One thrown by any message leaves Send and ends the
            // whole Frame call, skipping the remaining behaviours and steps. Unity logs such an
            // exception and goes on with the other scripts and the rest of the frame.
            object result = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
            if (result is IEnumerator routine) StartCoroutine(mb, routine);
        }

        // To every behaviour on the object that has woken (enabled or not, as Unity does for these messages).
        internal static void SendToObject(GameObject go, string name, object arg = null)
        {
            foreach (var c in go.components.ToArray())
                if (c.awoken && !c.destroyed) Send(c, name, arg);
        }

        static void Broadcast(string name)
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && mb.started && mb.enableSent && !mb.destroyed) Send(mb, name);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.go != null && owner.go.live && !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            try
            {
                while (true)
                {
                    var top = co.stack.Peek();
                    if (!top.MoveNext())
                    {
                        co.stack.Pop();
                        if (co.stack.Count == 0) { co.done = true; return; }
                        continue;
                    }
                    // Any yielded value other than a nested enumerator, WaitForSeconds or a
                    // Coroutine resumes on the next frame. That includes null, WaitForFixedUpdate
                    // and WaitForEndOfFrame. Unity resumes WaitForFixedUpdate after the next fixed
                    // step and WaitForEndOfFrame at the end of the current frame.
                    co.waitFrame = frame + 1;
                    co.waitTime = -1;
                    co.waitFor = null;
                    switch (top.Current)
                    {
                        case IEnumerator nested: co.stack.Push(nested); continue;
                        case WaitForSeconds w: co.waitTime = time + w.seconds; break;
                        case Coroutine other: co.waitFor = other; break;
                    }
                    return;
                }
            }
            catch
            {
                co.done = true;
                throw;
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (frame < co.waitFrame || (co.waitTime >= 0 && time < co.waitTime - 1e-6)) continue;
                if (co.waitFor != null && !co.waitFor.done) continue;
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void StopCoroutines(GameObject go)
        {
            foreach (var co in coroutines) if (co.owner.go == go) co.done = true;
        }

        internal static void StopCoroutines(Component owner)
        {
            foreach (var co in coroutines) if (co.owner == owner) co.done = true;
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj)
        {
            if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (obj.destroyed) continue;
                if (obj is GameObject go) DestroyObject(go);
                else if (obj is Component c && c is not Transform) DestroyComponent(c);
                else obj.destroyed = true;
            }
        }

        static void DestroyObject(GameObject root)
        {
            var all = Tree(root);
            foreach (var go in all)
                foreach (var c in go.components.ToArray())
                    if (c.enableSent) { c.enableSent = false; c.EnableChanged(false); Send(c, "OnDisable"); }
            foreach (var go in all)
                foreach (var c in go.components.ToArray())
                    if (c.awoken && !c.destroyed) { c.destroyed = true; Send(c, "OnDestroy"); }
            root.transform.SetParentRaw(null);
            foreach (var go in all)
            {
                StopCoroutines(go);
                go.destroyed = true;
                objects.Remove(go);
                foreach (var c in go.components) { c.destroyed = true; components.Remove(c); }
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.enableSent) { c.enableSent = false; c.EnableChanged(false); Send(c, "OnDisable"); }
            if (c.awoken) Send(c, "OnDestroy");
            c.destroyed = true;
            c.go.components.Remove(c);
            components.Remove(c);
            StopCoroutines(c);
        }

        // ---- the frame ----

        internal static void Frame()
        {
            frame++;
            // Time advances by exactly FrameTime per frame, and deltaTime is a constant. Unity's
            // deltaTime follows the real time each frame took.
            time = frame * (double)FrameTime;
            Time.deltaTime = FrameTime;

            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.started && mb.enableSent && !mb.destroyed)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }

            // Coroutines resume here, before FixedUpdate and Update. In Unity, coroutines waiting
            // on null or WaitForSeconds resume after Update and before LateUpdate.
            RunCoroutines();

            fixedAccumulator += FrameTime;
            while (fixedAccumulator >= FixedTime - 1e-9)
            {
                fixedAccumulator -= FixedTime;
                Time.deltaTime = FixedTime;
                Broadcast("FixedUpdate");
                Physics.Step(FixedTime);
                Time.deltaTime = FrameTime;
            }

            Broadcast("Update");
            Broadcast("LateUpdate");
            // OnGUI is sent once per frame here, while Unity may call it several times a frame,
            // once per GUI event.
            Broadcast("OnGUI");
            ProcessDestroys();
        }
    }
}
