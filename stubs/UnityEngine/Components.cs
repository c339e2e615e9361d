// Stand-in for Unity's built-in components and assets: renderers, 2D colliders, Camera, Animator, AudioSource, Sprite, TextAsset, AudioClip.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        /// <summary>World size of the box, centred on the object's position.</summary>
        public Vector2 size { get; set; } = new Vector2(1, 1);
    }

    public class Rigidbody2D : Component
    {
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 30f;
    }

    /// <summary>
    /// Holds parameters and plays only animation events: "events" lists "time Method" pairs, each called by
    /// name on the object's scripts that many seconds after the object becomes active.
    /// </summary>
    public class Animator : Behaviour
    {
        public string events;
        [NonSerialized] internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] internal double activatedAt;
        [NonSerialized] internal int fired;

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetBool(string name, bool value)
        {
            floats[name] = value ? 1f : 0f;
        }

        internal List<KeyValuePair<float, string>> EventList()
        {
            List<KeyValuePair<float, string>> list = new List<KeyValuePair<float, string>>();
            if (string.IsNullOrWhiteSpace(events))
            {
                return list;
            }
            string[] parts = events.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i + 1 < parts.Length; i += 2)
            {
                list.Add(new KeyValuePair<float, string>(float.Parse(parts[i], CultureInfo.InvariantCulture), parts[i + 1]));
            }
            list.Sort((a, b) => a.Key.CompareTo(b.Key));
            return list;
        }
    }

    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args)
        {
        }
    }

    /// <summary>Missing art: every sprite is a blank placeholder.</summary>
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Plays nothing (there is no sound device): keeps the clip and volume.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;

        public void Play()
        {
        }

        public void Stop()
        {
        }

        public void PlayOneShot(AudioClip oneShot)
        {
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }
}
