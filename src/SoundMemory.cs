using UnityEngine;
using System.Collections.Generic;

public class SoundMemory : MonoBehaviour
{
    private List<AudioClip> soundMemory = new List<AudioClip>();
    public float playbackInterval = 5.0f;

    private float timer = 0f;

    public void AddToMemory(AudioClip clip)
    {
        soundMemory.Add(clip);
    }

    void Update()
    {
        timer += Time.deltaTime;
        // Needs at least one stored clip; with an empty list nothing plays and the timer keeps
        // growing.
        if (timer >= playbackInterval && soundMemory.Count > 0)
        {
            int randomIndex = Random.Range(0, soundMemory.Count);
            AudioSource.PlayClipAtPoint(soundMemory[randomIndex], transform.position);
            // Restarting at 1 shortens every later interval to playbackInterval minus 1, e.g. 4 s
            // with the default.
            timer = 1f;
        }
    }
}
