/*
 * Plays the default microphone through a looping AudioSource and measures the loudness of its
 * output each frame. When the loudness passes soundThreshold, it spawns a short-lived, randomly
 * coloured particle light at a random spot. It also pushes a copy of the recording buffer into a
 * sibling SoundMemory when one is present.
 */
using UnityEngine;

public class SoundToLight : MonoBehaviour
{
    public float soundThreshold = 0.1f; // Threshold for generating a light trail
    public GameObject lightTrailPrefab; // Prefab with ParticleSystem
    public float minLightSize = 0.5f;
    public float maxLightSize = 2.0f;

    private AudioSource audioSource;
    private AudioClip microphoneInput;
    private float[] audioSamples = new float[256];

    private void Start()
    {
        if (Microphone.devices.Length > 0)
        {
            microphoneInput = Microphone.Start(null, true, 10, 44100);
        }
        else
        {
            Debug.LogError("No hay micrófonos disponibles.");
        }

        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.loop = true;
        audioSource.clip = microphoneInput;
        if (microphoneInput != null)
        {
            audioSource.Play();
        }
    }

    void Update()
    {
        // Fills the reused 256-sample buffer with the latest output of channel 0.
        audioSource.GetOutputData(audioSamples, 0);
        float rmsVolume = GetRMSVolume(audioSamples);

        if (rmsVolume > soundThreshold)
        {
            GenerateLightTrail();
        }
    }

    /// <summary>
    /// Root mean square of the samples: for example, 256 samples of 0.2 give sqrt(256*0.04/256) =
    /// 0.2, which is above the default threshold of 0.1.
    /// </summary>
    private float GetRMSVolume(float[] samples)
    {
        float sum = 0f;
        foreach (float sample in samples)
        {
            sum += sample * sample;
        }
        return Mathf.Sqrt(sum / samples.Length);
    }

    private void GenerateLightTrail()
    {
        // With integer arguments the maximum is excluded, so x is a whole number from -2 to 2 and
        // y from -5 to 4.
        Vector3 spawnPosition = new Vector3(Random.Range(-2, 3), Random.Range(-5, 5), 0);
        GameObject lightTrail = Instantiate(lightTrailPrefab, spawnPosition, Quaternion.identity);
        ParticleSystem particleSystem = lightTrail.GetComponent<ParticleSystem>();

        if (particleSystem != null)
        {
            var main = particleSystem.main;
            main.startColor = Random.ColorHSV();
            main.startSize = Random.Range(minLightSize, maxLightSize);
        }

        Destroy(lightTrail, 1.5f);

        // Copies the current microphone buffer into a new clip, so every frame above the threshold
        // stores its own copy.
        AudioClip clipCopy = AudioClip.Create("EchoClip", audioSource.clip.samples, audioSource.clip.channels, audioSource.clip.frequency, false);
        float[] data = new float[audioSource.clip.samples];
        audioSource.clip.GetData(data, 0);
        clipCopy.SetData(data, 0);

        SoundMemory soundMemory = GetComponent<SoundMemory>();
        if (soundMemory != null)
        {
            soundMemory.AddToMemory(clipCopy);
        }
    }
}
