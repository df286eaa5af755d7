// Stand-in for the Unity engine (assets and services): Texture, AudioClip, ParticleSystem, Resources, PlayerPrefs, Application, SystemInfo, Screen, Time, Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public sealed class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are ignored here; Unity makes a texture of that size.
        /// </summary>
        public Texture2D(int width, int height)
        {
        }
    }

    public sealed class AudioClip : Object
    {
    }

    /// <summary>No particles are drawn; the calls do nothing.</summary>
    public sealed class ParticleSystem : Component
    {
        public void Simulate(float t, bool withChildren)
        {
        }

        public void Play(bool withChildren)
        {
        }
    }

    /// <summary>Textures from `ResourcesFolder/path.png`, audio clips from `.wav` or `.ogg`; null when the file is absent.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            var audio = typeof(T) == typeof(AudioClip);
            if (!audio && !typeof(T).IsAssignableFrom(typeof(Texture2D)))
            {
                return null;
            }
            var key = (audio ? "audio:" : "texture:") + path;
            if (!Loaded.TryGetValue(key, out var asset))
            {
                var file = Path.Combine(EngineHost.ResourcesFolder, path);
                var found = audio ? File.Exists(file + ".wav") || File.Exists(file + ".ogg") : File.Exists(file + ".png");
                // Any found image becomes a 1 by 1 texture in this stub, not one of the file's
                // size as in Unity.
                asset = !found ? null : audio ? new AudioClip() : (Object)new Texture2D(1, 1);
                if (asset != null)
                {
                    asset.name = Path.GetFileName(path);
                }
                Loaded[key] = asset;
            }
            return asset as T;
        }

        internal static void Reset()
        {
            Loaded.Clear();
        }
    }

    /// <summary>Strings kept in memory, and in EngineHost.PrefsFile (JSON) when that is set.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values = new Dictionary<string, string>();
        private static string _loadedFrom;

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // Each set writes the file at once here, whereas Unity holds changes until Save or
            // quitting.
            Save();
        }

        public static void Save()
        {
            if (EngineHost.PrefsFile != null)
            {
                File.WriteAllText(EngineHost.PrefsFile, JsonSerializer.Serialize(Values));
            }
        }

        internal static void Reset()
        {
            _values = new Dictionary<string, string>();
            _loadedFrom = null;
        }

        /// <summary>Reloads from the file whenever EngineHost.PrefsFile points somewhere new.</summary>
        private static Dictionary<string, string> Values
        {
            get
            {
                var file = EngineHost.PrefsFile;
                if (file != null && file != _loadedFrom)
                {
                    _loadedFrom = file;
                    _values = File.Exists(file)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                        : new Dictionary<string, string>();
                }
                return _values;
            }
        }
    }

    public static class Application
    {
        public static string loadedLevelName
        {
            get { return EngineHost.LevelName; }
        }

        public static string absoluteURL
        {
            get { return EngineHost.StartUrl; }
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return EngineHost.DeviceId; }
        }
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; }
        /// <summary>
        /// Fixed at 1280 by 720 in this stub; Unity reports the real screen or window size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    /// <summary>Real time, taken at the start of each frame.</summary>
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }
}
