// Stand-in for Unity: time, input, screen, application, logging and resources, served by StandIn.Host. Not the Unity engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return Host.time; } }
        public static float deltaTime { get { return Host.FrameTime; } }
        public static float timeSinceLevelLoad { get { return Host.time - Host.levelLoadTime; } }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, Mouse0, Mouse1, Mouse2
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Host.mouse; } }
        public static int touchCount { get { return Host.TouchCount; } }
        public static bool GetKey(KeyCode key) { return Host.held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return Host.down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return Host.up.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        /// <summary>
        /// fullscreen and preferredRefreshRate are ignored in this stub, whereas Unity applies
        /// them.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(Host.DataPath); return Host.DataPath; }
        }
        /// <summary>
        /// OpenURL and CaptureScreenshot only print a line here, whereas Unity opens the address
        /// and writes an image file.
        /// </summary>
        public static void OpenURL(string url) { Host.Print("opens " + url); }
        public static void CaptureScreenshot(string filename) { Host.Print("screenshot " + filename); }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Print("log " + message); }
    }

    public class WWW
    {
        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object { }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        /// <summary>
        /// Only .xml, .txt and .wav files are found, so any other asset type gives null here, where
        /// Unity would load it.
        /// </summary>
        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out var asset)) return asset;
            string file = Path.Combine(Host.ResourcesPath, path);
            string name = Path.GetFileName(path);
            if (File.Exists(file + ".xml")) asset = new TextAsset { name = name, text = File.ReadAllText(file + ".xml") };
            else if (File.Exists(file + ".txt")) asset = new TextAsset { name = name, text = File.ReadAllText(file + ".txt") };
            else if (File.Exists(file + ".wav")) asset = AudioClip.FromWav(name, File.ReadAllBytes(file + ".wav"));
            if (asset != null) loaded[path] = asset;
            return asset;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get { return GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>(); }
        }

        /// <summary>
        /// Maps points as if the camera were orthographic and unrotated, whereas Unity applies the
        /// camera's projection and rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float aspect = (float)Screen.width / Screen.height;
            Vector3 at = transform.position;
            return new Vector3(at.x + (position.x / Screen.width * 2 - 1) * orthographicSize * aspect,
                at.y + (position.y / Screen.height * 2 - 1) * orthographicSize, at.z + position.z);
        }
    }

    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = true; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            Host.QueueLoad(sceneName, mode == LoadSceneMode.Additive, op);
            return op;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}
