/*
 * Keeps one music player alive across scenes and alternates between the first two clips in
 * audioList.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SoundList : MonoBehaviour
{

    public static SoundList Instance;

    public List<AudioClip> audioList;

    public AudioSource audioSource;

    int aux;

    void Start()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this);
    }


    void Update()
    {
        // Restarting whenever playback stops makes the current clip loop.
        if (!audioSource.isPlaying)
        {
            audioSource.Play();
        }
    }
    public void Switch()
    {
        // aux starts at 0, so the first Switch plays audioList[1].
        aux = (aux+1) %2;

        audioSource.clip = audioList[aux];
        audioSource.Play();
    }
}
