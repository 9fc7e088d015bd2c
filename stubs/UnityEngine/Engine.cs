// Stand-in for the Unity engine's services and player loop: Time, Input (a device stand-in the
// host sets), PlayerPrefs (in memory), Application, Debug (to a log file, as the player log),
// Resources, Random, SceneManager and XR; EngineHost is the host's part, which runs frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>The host's part: runs the player loop frame by frame, as Unity's player does.</summary>
    public static class EngineHost
    {
        /// <summary>Start for new behaviours, FixedUpdate, the rigid-body step, Update, LateUpdate.</summary>
        public static void Frame()
        {
            Time.deltaTime = Time.fixedDeltaTime;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> all = Engine.Behaviours();
            foreach (MonoBehaviour b in all.Where(b => Live(b) && !b.started))
            {
                b.started = true;
                Engine.Call(b, "Start");
            }
            Run(all, "FixedUpdate");
            foreach (Rigidbody rb in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody>()).ToList())
                rb.Step(Time.fixedDeltaTime);
            Run(all, "Update");
            Run(all, "LateUpdate");
            Input.EndFrame();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        public static void Seconds(float seconds) => Frames((int)Math.Round(seconds / Time.fixedDeltaTime));

        /// <summary>A fresh player: no objects, the clock at 0, no input held.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Engine.objects.Where(o => o.transform.parent == null).ToList()) Object.Destroy(go);
            Time.time = 0f;
            Input.Reset();
            SceneManagement.SceneManager.active = new SceneManagement.Scene("");
        }

        static bool Live(MonoBehaviour b) => !b.destroyed && b.isEnabled && b.gameObject.activeInHierarchy;

        static void Run(List<MonoBehaviour> all, string method)
        {
            foreach (MonoBehaviour b in all)
                if (b.started && Live(b)) Engine.Call(b, method);
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float time;
    }

    public enum KeyCode { None, Escape }

    /// <summary>The input devices: what the host has set is what the scripts read.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> buttonsUp = new HashSet<string>();
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static readonly bool[] mouseDown = new bool[3], mouseUp = new bool[3];
        static string[] joystickNames = new string[0];
        public static Vector3 mousePosition { get; set; }

        public static float GetAxis(string axisName) => axisName != null && axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static bool GetButtonUp(string buttonName) => buttonName != null && buttonsUp.Contains(buttonName);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
        public static bool GetMouseButtonDown(int button) => mouseDown[button];
        public static bool GetMouseButtonUp(int button) => mouseUp[button];
        public static string[] GetJoystickNames() => joystickNames.ToArray();

        // The host's part: a stick held, a button or key released in the next frame, a click.
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void ReleaseButton(string buttonName) => buttonsUp.Add(buttonName);
        public static void ReleaseKey(KeyCode key) => keysUp.Add(key);
        public static void PressMouse(int button) => mouseDown[button] = true;
        public static void ReleaseMouse(int button) => mouseUp[button] = true;
        public static void SetJoystickNames(params string[] names) => joystickNames = names;

        internal static void EndFrame()
        {
            buttonsUp.Clear();
            keysUp.Clear();
            Array.Clear(mouseDown, 0, 3);
            Array.Clear(mouseUp, 0, 3);
        }

        internal static void Reset()
        {
            EndFrame();
            axes.Clear();
            joystickNames = new string[0];
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>Settings in memory; a missing key, or one of another type, gives Unity's default.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();
    }

    public static class Application
    {
        static string dataPath;

        /// <summary>A real folder on this machine; the host may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get => dataPath ?? (persistentDataPath = Path.Combine(Path.GetTempPath(), "RC_Simulator"));
            set { dataPath = value; Directory.CreateDirectory(value); }
        }
    }

    /// <summary>Writes to Player.log in the temp folder, as Unity's player log.</summary>
    public static class Debug
    {
        static StreamWriter log;
        public static string logPath => Path.Combine(Path.GetTempPath(), "RC_Simulator_Player.log");

        public static void Log(object message)
        {
            log ??= new StreamWriter(logPath, false) { AutoFlush = true };
            log.WriteLine(message);
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

        /// <summary>Prefabs come from the scene and prefab stand-in, built once, outside any scene.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!loaded.TryGetValue(path, out GameObject prefab))
            {
                Engine.buildingAsset = true;
                try { prefab = loaded[path] = SceneFiles.BuildPrefab(path); }
                finally { Engine.buildingAsset = false; }
            }
            return prefab;
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random(1);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public Scene(string name) { this.name = name; }
        public string name { get; }
    }

    /// <summary>
    /// Loads at once: the open scene's objects go (DontDestroyOnLoad ones stay), the named scene
    /// is built by the scene stand-in, then sceneLoaded is raised.
    /// </summary>
    public static class SceneManager
    {
        internal static Scene active = new Scene("");
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName)
        {
            foreach (GameObject go in Engine.objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList())
                Object.Destroy(go);
            active = new Scene(sceneName);
            SceneFiles.BuildScene(sceneName);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine.XR
{
    public enum XRNode { LeftEye, RightEye, CenterEye, Head }

    public static class XRSettings
    {
        public static bool enabled;
        public static string loadedDeviceName { get; private set; } = "";
        public static void LoadDeviceByName(string deviceName) => loadedDeviceName = deviceName;
    }

    public static class InputTracking
    {
        /// <summary>The host's part: where the headset looks.</summary>
        public static Quaternion headRotation = Quaternion.identity;
        public static Quaternion GetLocalRotation(XRNode node) => headRotation;
    }
}
