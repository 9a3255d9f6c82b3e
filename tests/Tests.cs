/*
 * Tests the sound-to-light, echo, memory and pointer-trail scripts by stepping the stub engine at
 * 60 frames a second and then looking up scene objects by name. The scene and clock are static, so
 * the constructor empties them before each test. Mic writes a WAV file and points the MICROPHONE
 * variable at it, so the stub's Microphone.Start reads that file. Clones carry the "(Clone)"
 * suffix, and replays show up as "One shot audio" objects.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One class: the engine is static, so the tests run in turn.
public class Tests
{
    public Tests()
    {
        Engine.scene.Clear();
        Time.time = 0;
    }

    // The microphone: one second of +amp and -amp in turn.
    static void Mic(float amp)
    {
        var file = Path.GetTempPath() + "Tests.mic.wav";
        // The 44 zero bytes fill the header that the stub skips. Sample i is (1 - i % 2 * 2) *
        // amp, so amp 0.5 gives 16384, -16384, and so on, which read back as 0.5 and -0.5.
        File.WriteAllBytes(file, [.. new byte[44], .. Enumerable.Range(0, 44100).SelectMany(i => BitConverter.GetBytes((short)((1 - i % 2 * 2) * amp * 32768)))]);
        Environment.SetEnvironmentVariable("MICROPHONE", file);
    }

    static void Run(float seconds)
    {
        // Rounding sets the frame count: 1.52 s gives 91 frames, and 1/60 s gives one.
        for (int i = 0; i < MathF.Round(seconds * 60); i++)
        {
            Engine.Frame(1 / 60f);
        }
    }

    /// <summary>
    /// Scene order is creation order, so the last match is the newest object.
    /// </summary>
    static GameObject[] Named(string name) => Engine.scene.Where(g => g.name == name).ToArray();

    static void Lights()
    {
        var g = new GameObject("Lights");
        g.AddComponent<SoundMemory>();
        g.AddComponent<SoundToLight>().lightTrailPrefab = new GameObject("Light").AddComponent<ParticleSystem>().gameObject;
    }

    [Fact]
    public void LoudSoundSpawnsLightsAndStoresCopies()
    {
        Mic(0.5f);
        Lights();
        Run(1);
        var lights = Named("Light(Clone)");
        Assert.InRange(lights.Length, 55, 60);
        foreach (var light in lights)
        {
            // An integer x in -2..2 and y in -5..4, z 0.
            var p = light.transform.position;
            // Truncating, clamping and comparing back passes only for an integer in range: x 1.5
            // becomes 1 and x 3 becomes 2, and both fail.
            Assert.Equal(new Vector3(Math.Clamp((int)p.x, -2, 2), Math.Clamp((int)p.y, -5, 4), 0), p);
            Assert.InRange(light.GetComponent<ParticleSystem>().main.startSize, 0.5f, 2);
        }
        Run(1.52f);
        Assert.DoesNotContain(lights[^1], Engine.scene);
        Run(2.6f);
        Assert.NotEmpty(Named("One shot audio"));
    }

    [Fact]
    public void QuietOrNoMicrophoneSpawnsNoLight()
    {
        var error = new StringWriter();
        Console.SetError(error);
        Mic(0.05f);
        Lights();
        Run(1);
        // With the variable unset, File.Exists(null) is false, so the stub lists no devices.
        Environment.SetEnvironmentVariable("MICROPHONE", null);
        Lights();
        Run(1);
        Assert.Empty(Named("Light(Clone)"));
        Assert.Contains("No hay micrófonos disponibles.", error.ToString());
    }

    [Fact]
    public void EchoSwellsAndIsReplayed()
    {
        Mic(0.5f);
        var g = new GameObject("Echo");
        g.AddComponent<SoundMemory>();
        g.AddComponent<EchoEffect>();
        Run(2.5f);
        var source = g.GetComponent<AudioSource>();
        Assert.True(source.loop);
        Assert.Equal(0.5f, source.volume, 2);
        Run(3.5f);
        // The stub setter clamps volume to 0..1, so a swell past 1 still reads 1.
        Assert.Equal(1, source.volume);
        var clip = Named("One shot audio").Single().GetComponent<AudioSource>().clip;
        var data = new float[2];
        clip.GetData(data, 0);
        Assert.Equal(("EchoClip", 0.5f, -0.5f), (clip.name, data[0], data[1]));
    }

    [Fact]
    public void MemoryReplaysStoredClips()
    {
        var g = new GameObject("Memory");
        g.transform.position = new Vector3(1, 2, 3);
        var memory = g.AddComponent<SoundMemory>();
        Run(6);
        Assert.Empty(Named("One shot audio"));
        var clip = AudioClip.Create("Stored", 44100, 1, 44100, false);
        memory.AddToMemory(clip);
        Run(1 / 60f);
        var shot = Named("One shot audio").Single().GetComponent<AudioSource>();
        Assert.Equal((g.transform.position, clip), (shot.transform.position, shot.clip));
        // The stored clip lasts one second, so the first shot is gone by now, and the next replay
        // must come between 4.9 and 5.1 s after it.
        Run(4.9f);
        Assert.Empty(Named("One shot audio"));
        Run(0.2f);
        Assert.Single(Named("One shot audio"));
        memory.maxClips = 1;
        memory.AddToMemory(clip);
        Assert.NotNull(clip.dieAt);
    }

    [Fact]
    public void TrailFollowsPointer()
    {
        new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
        new GameObject("Pointer").AddComponent<LightTrail>().lightTrailPrefab = new GameObject("Trail");
        Input.mousePosition = new Vector3(960, 540, 0);
        Run(1);
        Assert.Equal(new Vector3(), Named("Trail(Clone)")[^1].transform.position);
        Input.mousePosition = new Vector3(1920, 1080, 0);
        Run(2);
        var trails = Named("Trail(Clone)");
        // The screen corner 1920, 1080 maps to x (1920 - 960) / 108 ≈ 8.89 and y (1080 - 540) /
        // 108 = 5.
        Assert.Equal(new Vector3(960 / 108f, 5, 0), trails[^1].transform.position);
        Assert.InRange(trails.Length, 119, 121);
    }
}
