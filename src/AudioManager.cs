using System.Collections.Generic;
using AutoLocalization;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    public AudioSource SoundEffectSource;
    /// <summary>Clips recorded per language, each named key + "_" + language.</summary>
    public List<AudioClip> LocalizedAudioClips;

    private void Awake()
    {
        Instance = this;
    }

    public AudioClip GetLocalizedAudioClip(string key)
    {
        return LocalizedAudioClips.Find(clip => clip.name == key + "_" + LocalizationData.Entity.CurrentLanguage);
    }

    public void PlaySoundEffect(AudioClip clip, float volume)
    {
        SoundEffectSource.PlayOneShot(clip, volume);
    }
}
