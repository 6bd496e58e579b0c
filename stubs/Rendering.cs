// Stand-in for the Unity engine: sprites, sound, animation, UI images, 2D lights and scene loading,
// written from the callers in src/. Nothing is drawn or heard: a sound started writes a line.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// A blank placeholder with a name.
    /// </summary>
    public class Sprite : Object
    {
    }

    /// <summary>
    /// A blank placeholder with a name and a length in seconds.
    /// </summary>
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool flipX;
    }

    /// <summary>
    /// Keeps the parameters it is given.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public void SetFloat(string name, float value) => _floats[name] = value;
        public void SetBool(string name, bool value) => _bools[name] = value;
        public float GetFloat(string name) => _floats.GetValueOrDefault(name);
        public bool GetBool(string name) => _bools.GetValueOrDefault(name);
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float spatialBlend;
        public bool playOnAwake = true;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null)
                Console.WriteLine("[sound] " + clip.name);
        }

        public void Play()
        {
            PlayOneShot(clip);
        }

        public void Stop()
        {
            if (clip != null)
                Console.WriteLine("[sound] stopped " + clip.name);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            if (clip != null)
                Console.WriteLine("[sound] " + clip.name);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Behaviour
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        /// <summary>
        /// A new one for every load, the same scene name included.
        /// </summary>
        public int handle { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string pendingScene;
        internal static string activeScene;
        internal static int activeHandle;

        /// <summary>
        /// Takes effect at the end of the frame. A name with no builder is an error, as a scene
        /// missing from the build would be.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            if (!EngineHost.sceneBuilders.ContainsKey(sceneName))
                throw new ArgumentException("Scene '" + sceneName + "' is not in the build.");

            pendingScene = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = activeScene, handle = activeHandle };
        }
    }
}
