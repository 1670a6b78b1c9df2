// Stand-in for the Unity engine, not Unity's code: Resources reads the files of src/Resources,
// copied beside the build. A path names a file without its extension: .txt is a TextAsset, .png
// a Texture2D (a Sprite when one is asked for), .wav an AudioClip, and .prefab a GameObject whose
// lines name its components. AudioSource prints what would be heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class ResourceRequest
    {
        public Object asset { get; internal set; }
        /// <summary>
        /// isDone is fixed at true in this stub because LoadAsync has already loaded the asset; in
        /// Unity it stays false until the asynchronous load finishes.
        /// </summary>
        public bool isDone { get { return true; } }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        private static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path)
        {
            return Load<Object>(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            bool sprite = typeof(T) == typeof(Sprite);
            string key = sprite ? path + "#sprite" : path;
            if (!cache.TryGetValue(key, out var asset))
            {
                asset = Read(path, sprite);
                if (asset != null)
                {
                    cache[key] = asset;
                }
            }
            return asset as T;
        }

        /// <summary>
        /// The asset arrives at once; a coroutine yielding the request resumes the next frame.
        /// </summary>
        public static ResourceRequest LoadAsync(string path)
        {
            return new ResourceRequest { asset = Load(path) };
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var key in cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList())
            {
                cache.Remove(key);
            }
        }

        private static Object Read(string path, bool sprite)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path));
            string name = Path.GetFileName(path);
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
            Object asset = null;
            switch (file == null ? null : Path.GetExtension(file))
            {
                case ".txt":
                    asset = new TextAsset(File.ReadAllText(file));
                    break;
                case ".png":
                    // The size is read from the PNG header.
                    var head = File.ReadAllBytes(file);
                    asset = sprite ? (Object)new Sprite() : new Texture2D(BigEndian(head, 16), BigEndian(head, 20));
                    break;
                case ".wav":
                    asset = new AudioClip();
                    break;
                case ".prefab":
                    var go = new GameObject(name);
                    Engine.objects.Remove(go);
                    go.isAsset = true;
                    foreach (var line in File.ReadAllLines(file).Where(l => l.Trim().Length > 0))
                    {
                        go.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(line.Trim())).First(t => t != null));
                    }
                    asset = go;
                    break;
            }
            if (asset != null)
            {
                asset.name = name;
            }
            return asset;
        }

        private static int BigEndian(byte[] bytes, int at)
        {
            return bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];
        }
    }

    /// <summary>
    /// Reads a local file; a coroutine yielding it resumes the next frame.
    /// </summary>
    public class WWW
    {
        public WWW(string url)
        {
            // The whole file is read right here in the constructor, and a missing file throws at
            // once. Unity's WWW downloads in the background instead: its bytes are ready only once
            // isDone holds, and errors are reported through its error property.
            bytes = File.ReadAllBytes(url);
        }

        public byte[] bytes { get; private set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        public void Play()
        {
            if (clip)
            {
                Print("Play " + clip.name + (loop ? " (loop)" : string.Empty));
            }
        }

        public void Stop()
        {
            if (clip)
            {
                Print("Stop " + clip.name);
            }
        }

        public void PlayOneShot(AudioClip clip)
        {
            Print("PlayOneShot " + clip.name);
        }

        private void Print(string what)
        {
            int channel = Array.IndexOf(gameObject.GetComponents<AudioSource>(), this);
            Console.WriteLine(string.Format("Audio {0}#{1}: {2}", gameObject.name, channel, what));
        }
    }
}
