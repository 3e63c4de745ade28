// Stands in for Unity's assets, scene components and scene loading as the game uses them (blank art and sound).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Material : Object { }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
        public Vector3 WorldToViewportPoint(Vector3 p) => p;
        public Vector3 ViewportToWorldPoint(Vector3 p) => p;
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 p) => p;
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screen, Camera cam, out Vector2 local)
        {
            local = screen - (Vector2)rect.position;
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop, playOnAwake = true;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; Host.Played.Add(clip?.name); }
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip c) => Host.Played.Add(c?.name);
    }

    public class ParticleSystem : Component
    {
        public MainModule main => new MainModule();

        // particles are not drawn, so their colour is dropped
        public struct MainModule
        {
            public Color startColor { set { } }
        }
    }

    public class Light : Behaviour
    {
        public float range = 10;
    }

    public class Animator : Behaviour
    {
        public void Play(string stateName) { }
    }

    public class Animation : Behaviour
    {
        public bool Play() => true;
    }

    public class Skybox : Behaviour
    {
        public Material material;
    }

    public static class ScreenCapture
    {
        // a blank 1x1 PNG under persistentDataPath
        public static void CaptureScreenshot(string filename) => File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename),
            Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="));
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        public List<Sprite> sprites = new List<Sprite>();
        public Sprite GetSprite(string name) => sprites.FirstOrDefault(s => s.name == name);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // takes effect at the end of the frame
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static Scene GetActiveScene() => new Scene { name = Engine.sceneName };
    }
}
