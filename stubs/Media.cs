// Stand-in for the Unity engine and SmartDLL: animator, sound, textures, particles, UI and the file
// dialog, with only the members that the game's scripts and the start call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StbImageSharp;

namespace UnityEngine
{
    /// <summary>Keeps the parameters it is given; a trigger may call a method of the object after a
    /// delay, as an animation clip's event does.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1;
        public Dictionary<string, bool> bools = new();
        public List<string> triggers = new();
        public Dictionary<string, (string method, float delay)> events = new();

        public void SetBool(string name, bool value) => bools[name] = value;

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            if (events.TryGetValue(name, out var e))
            {
                gameObject.components.OfType<MonoBehaviour>()
                    .FirstOrDefault(b => b.GetType().GetMethod(e.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)
                    ?.Invoke(e.method, e.delay);
            }
        }

        internal override Component Clone()
        {
            var copy = (Animator)base.Clone();
            copy.bools = new(bools);
            copy.triggers = new(triggers);
            return copy;
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>The sound device: a clip played is printed by name.</summary>
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"sound {clip.name}");

        /// <summary>Stops the source's own clip; the stand-in plays none but one-shots.</summary>
        public void Stop() { }
    }

    public class ParticleSystem : Component
    {
        public float startLifetime;
    }

    public class Texture : Object
    {
    }

    public enum TextureFormat { RGB24 }

    public enum FilterMode { Point }

    public class Texture2D : Texture
    {
        byte[] pixels;
        public int width { get; private set; }
        public int height { get; private set; }
        public FilterMode filterMode;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
        }

        /// <summary>Decodes a PNG and takes its size; alpha is kept.</summary>
        public bool LoadImage(byte[] data)
        {
            ImageResult image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
            (width, height, pixels) = (image.Width, image.Height, image.Data);
            return true;
        }

        /// <summary>y = 0 is the bottom row.</summary>
        public Color GetPixel(int x, int y)
        {
            int i = ((height - 1 - y) * width + x) * 4;
            return new Color(pixels[i] / 255f, pixels[i + 1] / 255f, pixels[i + 2] / 255f, pixels[i + 3] / 255f);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture;
    }
}

namespace SmartDLL
{
    /// <summary>Stands in for the native file dialog: prints the title and filter, and reads the
    /// chosen path, one line of standard input.</summary>
    public class SmartFileExplorer
    {
        public string fileName;

        public void OpenExplorer(string initialDir, bool restoreDirectory, string title, string defaultExt, string filter)
        {
            Console.WriteLine($"{title} [{filter}]");
            fileName = Console.ReadLine();
        }
    }
}
