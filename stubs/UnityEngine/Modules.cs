// Stand-in for the Unity engine's modules, not Unity's code: renderers, materials, audio, camera,
// input, time and the application. What a player would see or hear and no renderer shows is
// printed to standard output, one line each.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>The StreamingAssets folder beside the built program, unless pointed elsewhere.</summary>
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);

        public static void Quit()
        {
            Console.WriteLine("Quit");
            Engine.quit = true;
        }
    }

    public static class Time
    {
        static double clock;
        public static float timeScale = 1f;
        public static float time => (float)clock;
        internal static void Advance(float deltaTime) => clock += deltaTime * timeScale;

        internal static void Reset()
        {
            clock = 0;
            timeScale = 1f;
        }
    }

    /// <summary>The stand-in's screen is measured in world units; the start moves the mouse.</summary>
    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
    }

    public class Camera : Behaviour
    {
        public static Camera main { get; } = new Camera();
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material(string name = "Default-Material") { this.name = name; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.white;
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class Renderer : Component
    {
        Material ownMaterial;
        /// <summary>This renderer's own material.</summary>
        public Material material { get => ownMaterial ??= new Material(); set => ownMaterial = value; }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public Color startColor, endColor;
        public float startWidth, endWidth;
        public bool useWorldSpace = true;
        public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("Sound: " + clip.name);
    }

    public class Canvas : Behaviour { }
}
