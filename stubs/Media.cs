// Stand-in for the Unity engine: cameras, sound, animation, materials, GUI and UI keep their state
// for the host to show; nothing is drawn or heard. Bloom stands in for the Standard Assets effect.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        // How long the clip lasts in seconds of real time; 0 for music that loops.
        public float length;
        bool playing;
        int playedAt;

        public bool isPlaying
        {
            get { return playing && (length == 0 || (Engine.frameCount - playedAt) * 0.02f < length); }
        }

        public void Play()
        {
            playing = true;
            playedAt = Engine.frameCount;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    /// <summary>
    /// Plays its clip once a bool parameter is set true, sending each event's message to its
    /// object when the clip reaches the event's time.
    /// </summary>
    public class Animator : Behaviour
    {
        public (float time, string function)[] clip;
        bool playing;
        float clipTime;
        int next;

        public void SetBool(string name, bool value)
        {
            playing = value;
        }

        void Update()
        {
            if (!playing)
            {
                return;
            }
            clipTime += Time.deltaTime;
            while (next < clip.Length && clip[next].time <= clipTime + 1e-4f)
            {
                gameObject.SendMessage(clip[next++].function);
            }
        }
    }

    public class Material : Object
    {
        public Dictionary<string, Vector3> vectors = new Dictionary<string, Vector3>();

        public void SetVector(string name, Vector3 value)
        {
            vectors[name] = value;
        }
    }

    public class ProceduralMaterial : Material
    {
        public Dictionary<string, float> floats = new Dictionary<string, float>();
        public int rebuilds;

        public void SetProceduralFloat(string inputName, float value)
        {
            floats[inputName] = value;
        }

        public void RebuildTextures()
        {
            rebuilds++;
        }
    }

    public enum TextAnchor
    {
        UpperLeft
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public static string lastLabel;

        public static void Label(Rect position, string text, GUIStyle style)
        {
            lastLabel = text;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        // The exposed parameters; SetFloat refuses any other name, as Unity does.
        public Dictionary<string, float> floats = new Dictionary<string, float>();
        public List<AudioMixerSnapshot> snapshots = new List<AudioMixerSnapshot>();
        public AudioMixerSnapshot current;

        public bool SetFloat(string name, float value)
        {
            if (!floats.ContainsKey(name))
            {
                return false;
            }
            floats[name] = value;
            return true;
        }

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            return snapshots.Find(s => s.name == name);
        }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer;

        public void TransitionTo(float timeToReach)
        {
            audioMixer.current = this;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }
}

namespace UnityEngine.Analytics
{
    // Only the namespace is used: a script names it in a using directive.
    public static class Analytics
    {
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class Bloom : UnityEngine.Behaviour
    {
    }
}
