// Stand-in for the Unity engine: the device (input, screen, vibration), saved prefs, quality,
// resources and scene loading. The host sets what the device reports.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        A,
        D,
        W
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Ended
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public class Gyroscope
    {
        public bool enabled;
        public Quaternion attitude;
    }

    public static class Input
    {
        // The key that is down this frame and the fingers on the screen, set by the host.
        public static KeyCode key;
        public static Touch[] touches = new Touch[0];
        public static Gyroscope gyro = new Gyroscope();
        public static Vector3 acceleration;

        public static bool GetKeyDown(KeyCode k)
        {
            return k == key;
        }

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }
    }

    public static class Screen
    {
        public static int width, height;
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope;
    }

    public static class Handheld
    {
        public static int vibrations;

        public static void Vibrate()
        {
            vibrations++;
        }
    }

    /// <summary>
    /// Keeps the ints in memory for the program's run.
    /// </summary>
    public static class PlayerPrefs
    {
        public static Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }
    }

    public static class QualitySettings
    {
        static int level;

        public static void SetQualityLevel(int index)
        {
            level = index;
        }

        public static int GetQualityLevel()
        {
            return level;
        }
    }

    public static class Resources
    {
        // The Resources folders by name, filled by the host.
        public static Dictionary<string, Object[]> folders = new Dictionary<string, Object[]>();

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return folders.TryGetValue(path, out var found) ? found.OfType<T>().ToArray() : new T[0];
        }
    }

    public static class StaticBatchingUtility
    {
        // Batching only speeds up drawing, which the stand-in does not do.
        public static void Combine(GameObject root)
        {
        }
    }

    public static class Application
    {
        public static void LoadLevel(int index)
        {
            SceneManagement.SceneManager.LoadScene(index);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is loaded at the end of the frame; an index with no scene is reported at once.
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Engine.scenes.Count)
            {
                System.Console.WriteLine("Scene with build index " + sceneBuildIndex + " couldn't be loaded: it is not in the build settings");
                return;
            }
            Engine.sceneToLoad = sceneBuildIndex;
        }
    }
}
