/*
 * Plays the default microphone through a looping AudioSource on this object and, every 1.5
 * seconds, copies the recording buffer into a new clip passed to the sibling SoundMemory. It also
 * pulses the playback volume over time.
 */
using UnityEngine;

public class EchoEffect : MonoBehaviour
{
    private AudioSource audioSource;
    private SoundMemory soundMemory;
    private float recordTimer = 0f;
    private float clipLength = 1.5f;
    private AudioClip echoClip;

    void Start()
    {
        if (Microphone.devices.Length > 0)
        {
            echoClip = Microphone.Start(null, true, 10, 44100);
        }
        else
        {
            Debug.LogError("No hay micrófonos disponibles.");
        }

        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.loop = true;
        soundMemory = GetComponent<SoundMemory>();

        if (Microphone.devices.Length > 0)
        {
            audioSource.clip = Microphone.Start(null, true, 10, 44100);
            audioSource.Play();
        }
    }

    void Update()
    {
        recordTimer += Time.deltaTime;
        // A snapshot is taken every 1.5 seconds of frame time, and the null check skips it when no
        // microphone supplied a clip.
        if (recordTimer >= clipLength && audioSource.clip != null)
        {
            recordTimer = 0f;
            CaptureAndStoreAudioClip();

        }
        // Volume moves back and forth between 0 and 1.3; for example, at Time.time 8 the input 1.6
        // folds back to 1.0.
        audioSource.volume = Mathf.PingPong(Time.time * 0.2f, 1.3f);

    }

    void CaptureAndStoreAudioClip()
    {
        AudioClip clipCopy = AudioClip.Create("EchoClip", audioSource.clip.samples, audioSource.clip.channels, audioSource.clip.frequency, false);
        float[] data = new float[audioSource.clip.samples];
        audioSource.clip.GetData(data, 0);
        clipCopy.SetData(data, 0);

        soundMemory.AddToMemory(clipCopy);
    }

   
}
