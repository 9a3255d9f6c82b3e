// A plain stand-in for the Unity engine, which doesn't run here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector3(float x, float y, float z)
{
    public float x = x, y = y, z = z;
}

public struct Quaternion
{
    public static Quaternion identity;
}

public struct Color(float r, float g, float b, float a)
{
    public float r = r, g = g, b = b, a = a;
}

public class Object
{
    public string name;
    public float? dieAt;

    /// <summary>
    /// Only component types are copied, as fresh instances with default fields, and rotation is
    /// ignored, unlike Unity, which clones field values too.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var g = new GameObject(original.name + "(Clone)");
        g.transform.position = position;
        original.components.ForEach(c => g.Add(c.GetType()));
        return g;
    }

    /// <summary>
    /// Only dieAt is set, and the engine removes only game objects, so nothing more happens to a
    /// destroyed clip or component, unlike Unity, which destroys them.
    /// </summary>
    public static void Destroy(Object obj, float t = 0) => obj.dieAt = Time.time + t;
}

public class Transform
{
    public Vector3 position;
}

public class GameObject : Object
{
    internal List<Component> components = new();
    public Transform transform = new();

    public GameObject(string name)
    {
        this.name = name;
        Engine.scene.Add(this);
    }

    internal Component Add(Type type)
    {
        var c = (Component)Activator.CreateInstance(type);
        c.gameObject = this;
        components.Add(c);
        return c;
    }

    public T AddComponent<T>() where T : Component => (T)Add(typeof(T));
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    internal bool started;
}

public static class Time
{
    public static float time, deltaTime;
}

public static class Debug
{
    public static void LogError(object message) => Console.Error.WriteLine(message);
}

public static class Mathf
{
    public static float Sqrt(float f) => MathF.Sqrt(f);
    public static float PingPong(float t, float length) => length - MathF.Abs(t % (2 * length) - length);
}

public static class Random
{
    static System.Random random = new();
    public static int Range(int min, int max) => random.Next(min, max);
    public static float Range(float min, float max) => min + random.NextSingle() * (max - min);
    /// <summary>
    /// Red, green and blue are drawn directly, unlike Unity, which draws hue, saturation and value
    /// and converts them.
    /// </summary>
    public static Color ColorHSV() => new(Range(0f, 1f), Range(0f, 1f), Range(0f, 1f), 1);
}

public static class Input
{
    public static Vector3 mousePosition;
}

public class Camera : Component
{
    public static Camera main => Engine.scene.SelectMany(g => g.components).OfType<Camera>().FirstOrDefault();

    // Orthographic size 5 on 1920 x 1080.
    public Vector3 ScreenToWorldPoint(Vector3 p) =>
        new(transform.position.x + (p.x - 960) / 108, transform.position.y + (p.y - 540) / 108, transform.position.z + p.z);
}

public class ParticleSystem : Component
{
    public MainModule main = new();

    public class MainModule
    {
        public Color startColor;
        public float startSize;
    }
}

public class AudioClip : Object
{
    internal float[] data;
    public int samples, channels, frequency;

    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
        new() { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };

    public void GetData(float[] data, int offset) => Array.Copy(this.data, offset, data, 0, data.Length);
    public void SetData(float[] data, int offset) => Array.Copy(data, 0, this.data, offset, data.Length);
}

public static class Microphone
{
    static string path => Environment.GetEnvironmentVariable("MICROPHONE");
    public static string[] devices => File.Exists(path) ? [path] : [];

    /// <summary>
    /// The whole file is loaded at once as 16-bit mono after a 44-byte header, and the device and
    /// loop arguments are ignored, unlike Unity, which records live into the clip.
    /// </summary>
    public static AudioClip Start(string device, bool loop, int lengthSec, int frequency)
    {
        var wav = File.ReadAllBytes(path);
        var clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
        clip.SetData(Enumerable.Range(0, Math.Min(clip.samples, (wav.Length - 44) / 2)).Select(i => BitConverter.ToInt16(wav, 44 + 2 * i) / 32768f).ToArray(), 0);
        return clip;
    }
}

public class AudioSource : Component
{
    float? start;
    public AudioClip clip;
    public bool loop;
    public float volume { get; set => field = Math.Clamp(value, 0, 1); } = 1;

    public void Play() => start = Time.time;

    public void GetOutputData(float[] samples, int channel)
    {
        int n = samples.Length, p = clip == null ? 0 : (int)((Time.time - (start ?? Time.time)) * clip.frequency);
        for (int i = 0; i < n; i++)
        {
            int k = loop && p > n - i ? (p - n + i) % clip.samples : p - n + i;
            samples[i] = k >= 0 && k < clip?.samples ? clip.data[k] * volume : 0;
        }
    }

    public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
    {
        var s = new GameObject("One shot audio").AddComponent<AudioSource>();
        s.transform.position = position;
        s.clip = clip;
        s.Play();
        Destroy(s.gameObject, clip.samples / (float)clip.frequency);
    }
}

public static class Engine
{
    public static List<GameObject> scene = new();

    public static void Frame(float deltaTime)
    {
        Time.time += Time.deltaTime = deltaTime;
        var all = scene.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
        foreach (var b in all.Where(b => !b.started))
        {
            b.started = true;
            Call(b, "Start");
        }
        all.ForEach(b => Call(b, "Update"));
        scene.RemoveAll(g => g.dieAt <= Time.time);
    }

    static void Call(MonoBehaviour b, string method)
    {
        try
        {
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
        }
        catch (TargetInvocationException e)
        {
            Console.Error.WriteLine(e.InnerException);
        }
    }
}
