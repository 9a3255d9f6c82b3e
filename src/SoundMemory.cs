/*
 * Keeps a bounded list of recorded clips and, every playbackInterval seconds, plays one chosen at
 * random at this object's position.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundMemory : MonoBehaviour
{
    private List<AudioClip> soundMemory = new List<AudioClip>();
    public float playbackInterval = 5.0f;
    public int maxClips = 10;

    private float timer = 0f;

    public void AddToMemory(AudioClip clip)
    {
        soundMemory.Add(clip);
        // With maxClips 10, the eleventh add destroys and removes the oldest clip.
        if (soundMemory.Count > maxClips)
        {
            Destroy(soundMemory[0]);
            soundMemory.RemoveAt(0);
        }
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer >= playbackInterval && soundMemory.Count > 0)
        {
            // The integer maximum is exclusive, so the index is always a valid position in the
            // list.
            int randomIndex = Random.Range(0, soundMemory.Count);
            AudioSource.PlayClipAtPoint(soundMemory[randomIndex], transform.position);
            timer = 0f;
        }
    }
}
