// Plays the engine's part for the scripts in src/.
using System;
using System.Linq;
using UnityEngine;

new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
var lights = new GameObject("Lights");
lights.AddComponent<SoundMemory>();
lights.AddComponent<SoundToLight>().lightTrailPrefab = new GameObject("Light").AddComponent<ParticleSystem>().gameObject;
var echo = new GameObject("Echo");
echo.AddComponent<SoundMemory>();
echo.AddComponent<EchoEffect>();
new GameObject("Pointer").AddComponent<LightTrail>().lightTrailPrefab = new GameObject("Trail");

GameObject[] Named(string name) => Engine.scene.Where(g => g.name == name).ToArray();

// Runs ten one-second steps of 60 frames each. Step s takes the pointer from argument s as "x,y"
// in screen pixels, and when the arguments run out the last one repeats, so with three arguments
// steps 3 to 10 all use the third.
for (int s = 1; s <= 10; s++)
{
    var xy = args[Math.Min(s, args.Length) - 1].Split(',');
    Input.mousePosition = new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0);
    for (int f = 0; f < 60; f++)
    {
        Engine.Frame(1 / 60f);
    }
    var l = Named("Light(Clone)");
    var t = Named("Trail(Clone)");
    // Scene order is creation order, so the last match is the newest clone.
    var p = t[^1].transform.position;
    Console.Write($"t={s}s lights={l.Length}");
    if (l.Length > 0)
    {
        var q = l[^1].transform.position;
        var m = l[^1].GetComponent<ParticleSystem>().main;
        Console.Write($" newest light ({q.x}, {q.y}, {q.z}) size {m.startSize:F2} colour ({m.startColor.r:F2}, {m.startColor.g:F2}, {m.startColor.b:F2})");
    }
    // Counts one-shot objects, which the stub removes once their clip's length has passed.
    Console.WriteLine($" | trails={t.Length} newest trail ({p.x:F2}, {p.y:F2}, {p.z:F2}) | echo volume {echo.GetComponent<AudioSource>().volume:F2} | memory playing {Named("One shot audio").Length}");
}
