// Stand-in for the Unity engine: the host and test side. Runtime loads scenes and runs frames;
// HostInput feeds the player's input for the coming frames.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.StandIn
{
    public static class Runtime
    {
        // Drops all live objects silently and starts afresh.
        public static void Reset()
        {
            Engine.Reset();
            Input.Reset();
            Resources.Reset();
            Shader.cache.Clear();
            Social.Reset();
            Physics.Reset();
            PlayerPrefs.Reload();
            Random.Reseed();
            GUI.enabled = true;
            AudioSource.lastSound = null;
        }

        public static IList<GameObject> LoadScene(string path) => Loader.LoadScene(path);
        public static GameObject LoadObject(string jsonPath) => Loader.LoadObject(jsonPath);

        public static void Frame() => Engine.Frame();
        public static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }

        public static float GameTime => (float)Engine.time;

        public static IEnumerable<GameObject> Objects => Engine.objects.ToList();

        public static GameObject Find(string nameOrPath, bool activeOnly = true) => Engine.Find(nameOrPath, activeOnly);

        public static bool IsActive(GameObject go) => go && go.activeInHierarchy;

        // Taps the object as a finger would: OnMouseDown then OnMouseUp if its collider is enabled, then one frame.
        public static bool Click(GameObject go)
        {
            // Both messages go straight to the object within this call and one frame follows, with
            // no pointer or ray cast involved; Unity sends OnMouseDown and OnMouseUp from its own
            // mouse input over the collider, on the frames the button goes down and up.
            var collider = go ? go.GetComponent<Collider>() : null;
            bool tapped = collider != null && collider.IsEnabled && go.live && go.activeInHierarchy;
            if (tapped)
            {
                Engine.SendToObject(go, "OnMouseDown");
                Engine.SendToObject(go, "OnMouseUp");
            }
            Engine.Frame();
            return tapped;
        }

        public static void Log(string line) => Engine.log.Add(line);

        public static List<string> TakeLog()
        {
            var lines = Engine.log.ToList();
            Engine.log.Clear();
            return lines;
        }

        public static IList<string> PlayingLoopClips() =>
            Engine.components.OfType<AudioSource>()
                .Where(a => a.playing && a.loop && a.clip != null && a.enableSent && !a.destroyed)
                .Select(a => a.clip.name).ToList();

        public static string LastSound => AudioSource.lastSound;
    }

    public static class HostInput
    {
        public static void SetTouch(Vector2 screenPos, TouchPhase phase)
        {
            Input.touches.Clear();
            Input.touches.Add(new Touch(screenPos, phase));
        }

        public static void ClearTouches() => Input.touches.Clear();
        public static void PressMouse(Vector3 screenPos) => Input.PressMouse(screenPos);
        public static void PressKey(KeyCode key) => Input.keyFrames[key] = Engine.frame + 1;
    }
}
