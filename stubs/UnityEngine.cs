// Stand-in for the Unity engine: only the members that src/ and example/ call, plus the host's
// part (scene builders, the frame step, keys and mouse). Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;
        static List<GameObject> doomed = new List<GameObject>();

        // A destroyed object equals null, as in Unity.
        static bool dead(Object o) { return o is null || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return dead(a) && dead(b) || ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !dead(o); }

        // Copies the object with its components' fields and children, and runs the copy's Awakes at once.
        public static T Instantiate<T>(T original) where T : Object {
            var c = original as Component;
            var go = copy(c ? c.gameObject : (GameObject)(Object)original, "(Clone)");
            GameObject.awake(go);
            return c ? (T)(Object)go.comps[c.gameObject.comps.IndexOf(c)] : (T)(Object)go;
        }

        static GameObject copy(GameObject o, string suffix) {
            var go = new GameObject(o.name + suffix);
            go.activeSelf = o.activeSelf;
            go.transform.localPosition = o.transform.localPosition;
            go.transform.localScale = o.transform.localScale;
            foreach (var c in o.comps.Skip(1)) {
                // The copy is shallow: a field that points to a component of the original still
                // points there. Unity instead remaps references inside the copied hierarchy to the
                // copies.
                var k = (Component)c.MemberwiseClone();
                k.gameObject = go;
                go.comps.Add(k);
            }
            foreach (var t in o.transform.children) copy(t.gameObject, "").transform.parent = go.transform;
            return go;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(GameObject obj) {
            doomed.Add(obj);
        }

        internal static void destroyNow(GameObject go) {
            foreach (var g in go.tree(true)) {
                g.destroyed = true;
                foreach (var c in g.comps) c.destroyed = true;
            }
            go.transform.siblings.Remove(go.transform);
        }

        internal static void endFrame() {
            foreach (var go in doomed.ToArray()) destroyNow(go);
            doomed.Clear();
        }

        // Components of the objects active in the scene.
        public static T[] FindObjectsOfType<T>() where T : Object {
            return Transform.roots.ToArray().Where(t => t.gameObject.activeSelf)
                .SelectMany(t => t.gameObject.tree(false)).SelectMany(g => g.comps).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object {
        public string name;
        public bool activeSelf = true;
        internal List<Component> comps = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            var t = new Transform();
            t.gameObject = this;
            comps.Add(t);
            Transform.roots.Add(t);
        }

        public Transform transform { get { return (Transform)comps[0]; } }
        public GameObject gameObject { get { return this; } }

        public void SetActive(bool value) {
            // Only the flag changes here, while Unity also runs OnEnable or OnDisable on the
            // object's scripts.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new() {
            var c = new T();
            c.gameObject = this;
            comps.Add(c);
            return c;
        }

        public T GetComponent<T>() {
            return comps.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>() {
            return tree(false).SelectMany(g => g.comps).OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) {
            return tree(includeInactive).SelectMany(g => g.comps).OfType<T>().ToArray();
        }

        // Calls the method, private too, on every component: how a 2D Toolkit button calls a script.
        public void SendMessage(string methodName) {
            // A name that no component has is ignored here, whereas Unity by default logs an error
            // when a message finds no receiver.
            foreach (var c in comps.ToArray()) c.call(methodName);
        }

        // The object and its children, inactive ones only when all is set.
        internal IEnumerable<GameObject> tree(bool all) {
            yield return this;
            foreach (var t in transform.children.ToArray()) {
                if (all || t.gameObject.activeSelf) {
                    foreach (var g in t.gameObject.tree(all)) yield return g;
                }
            }
        }

        internal static void awake(GameObject go) {
            // Awake runs here on inactive objects too. Unity puts off the Awake of an inactive
            // object until it is first activated.
            foreach (var c in go.GetComponentsInChildren<MonoBehaviour>(true)) c.call("Awake");
        }
    }

    public class Component : Object {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponentInChildren<T>() {
            return gameObject.GetComponentInChildren<T>();
        }

        internal void call(string methodName) {
            var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null) m.Invoke(this, null);
        }
    }

    // Parents are neither rotated nor scaled here.
    public class Transform : Component {
        internal static List<Transform> roots = new List<Transform>();
        internal List<Transform> children = new List<Transform>();
        Transform _parent;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        internal List<Transform> siblings { get { return _parent is null ? roots : _parent.children; } }

        public Transform parent {
            get { return _parent; }
            set {
                siblings.Remove(this);
                _parent = value;
                siblings.Add(this);
            }
        }

        public Vector3 position {
            get { return _parent is null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent is null ? value : value - _parent.position; }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) {
            return children[index];
        }

        // Nothing is drawn, so no rotation is kept.
        public void LookAt(Vector3 worldPosition) {
        }

        /// <summary>
        /// Rotate does nothing here, while Unity turns the transform.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) {
        }
    }

    public class MonoBehaviour : Component {
        internal static List<(MonoBehaviour b, IEnumerator r)> routines = new List<(MonoBehaviour, IEnumerator)>();
        internal bool started;

        // Runs at once up to the first yield.
        public void StartCoroutine(IEnumerator routine) {
            if (routine.MoveNext()) routines.Add((this, routine));
        }
    }

    public class Animator : Component {
    }

    public class WaitForSeconds {
        internal float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public class WaitForFixedUpdate {
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }

        public float sqrMagnitude { get { return x * x + y * y + z * z; } }

        public static float SqrMagnitude(Vector3 v) {
            return v.sqrMagnitude;
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
            Vector3 d = target - current;
            float sq = d.sqrMagnitude;
            if (sq == 0 || sq <= maxDistanceDelta * maxDistanceDelta) return target;
            return current + d * (maxDistanceDelta / (float)Math.Sqrt(sq));
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        // Equal when nearly the same, as in Unity.
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
    }

    public static class Mathf {
        // Halves go to the even number, as in Unity.
        public static float Round(float f) {
            return (float)Math.Round(f);
        }
    }

    public static class Random {
        static System.Random rnd = new System.Random();

        // max is excluded; min when max <= min.
        public static int Range(int min, int max) {
            return max <= min ? min : rnd.Next(min, max);
        }
    }

    public static class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }

        public static void LogError(object message) {
            Console.WriteLine("Error: " + message);
        }
    }

    // A plain key=value file in the working folder.
    public static class PlayerPrefs {
        const string file = "PlayerPrefs.txt";
        internal static Dictionary<string, int> prefs;

        static Dictionary<string, int> all {
            get {
                if (prefs == null) {
                    prefs = !File.Exists(file) ? new Dictionary<string, int>() :
                        File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
                }
                return prefs;
            }
        }

        public static bool HasKey(string key) {
            return all.ContainsKey(key);
        }

        public static int GetInt(string key) {
            int v;
            all.TryGetValue(key, out v);
            return v;
        }

        public static void SetInt(string key, int value) {
            all[key] = value;
        }

        public static void Save() {
            File.WriteAllLines(file, all.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Time {
        // The host's fixed frame step.
        public static float deltaTime = 0.02f;
    }

    public enum KeyCode { A, D, S, LeftArrow, RightArrow, DownArrow, Space, End }

    // The host sets the keys and the mouse for each frame.
    public static class Input {
        public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static bool mouse;
        public static Vector3 mousePosition;
        static HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();
        static bool lastMouse;

        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }
        /// <summary>
        /// The button number is ignored and every button reads the one mouse flag, whereas Unity
        /// tells the buttons apart.
        /// </summary>
        public static bool GetMouseButton(int button) { return mouse; }
        public static bool GetMouseButtonDown(int button) { return mouse && !lastMouse; }
        public static bool GetMouseButtonUp(int button) { return !mouse && lastMouse; }

        internal static void endFrame() {
            lastKeys = new HashSet<KeyCode>(keys);
            lastMouse = mouse;
        }
    }

    public static class Application {
        // The host's scene builders, by name.
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string nextLevel;

        // Takes effect at the end of the frame.
        public static void LoadLevel(string name) {
            nextLevel = name;
        }

        public static void OpenURL(string url) {
            // Only prints the address here; Unity opens it in the browser.
            Debug.Log("OpenURL " + url);
        }

        // Unloads the scene and saves the prefs; the next read takes them from the file again.
        public static void Quit() {
            unload();
            PlayerPrefs.Save();
            PlayerPrefs.prefs = null;
        }

        static void unload() {
            foreach (var t in Transform.roots.ToArray()) Object.destroyNow(t.gameObject);
            MonoBehaviour.routines.Clear();
        }

        // One frame: Start, Update, coroutines, then destroys and the scene load.
        public static void frame() {
            var now = MonoBehaviour.routines.ToArray();
            var list = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (var b in list.Where(b => !b.started)) {
                b.started = true;
                b.call("Start");
            }
            foreach (var b in list) b.call("Update");
            foreach (var c in now) {
                var w = c.r.Current as WaitForSeconds;
                if (!c.b || w != null && (w.seconds -= Time.deltaTime) > 0) continue;
                if (!c.r.MoveNext()) MonoBehaviour.routines.Remove(c);
            }
            MonoBehaviour.routines.RemoveAll(c => !c.b);
            Object.endFrame();
            Input.endFrame();
            if (nextLevel != null) {
                unload();
                scenes[nextLevel]();
                nextLevel = null;
                foreach (var t in Transform.roots.ToArray()) GameObject.awake(t.gameObject);
            }
        }
    }
}
