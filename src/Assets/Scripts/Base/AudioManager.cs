/*
 * Keeps one sound player for the whole game, made on first use of instance or before the first
 * scene loads, and kept across scene loads. Awake sets shortClipKey and bgmKey to 1 in PlayerPrefs
 * when they are absent. It takes soundOn from shortClipKey and adds one source for short clips and
 * one looping source for background music. Each long clip gets its own source, made on its first
 * play and kept by clip name, so each can be stopped or paused alone. Turning soundOn off stops
 * every long clip, while PlayBGM never checks soundOn.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    static AudioManager _instance;
    public static AudioManager instance
    {
        get
        {
            // A destroyed instance compares equal to null, so a fresh AudioManager object is made
            // in that case too.
            if (_instance == null)
            {
                GameObject obj = new GameObject("AudioManager");
                DontDestroyOnLoad(obj);
                _instance = obj.AddComponent<AudioManager>();
            }
            return _instance;
        }
    }

    // 遊戲一開始就建立，讓第一個場景讀到已存的音效設定
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void CreateOnStart()
    {
        // Reading the property is enough: the getter creates the object, and its Awake loads the
        // saved settings.
        _ = instance;
    }

    AudioSource shortClipSource;
    AudioSource bgmSource;
    Dictionary<string, AudioSource> longClipSources = new Dictionary<string, AudioSource>();

    bool _soundOn;
    public bool soundOn
    {
        get
        {
            return _soundOn;
        }
        set
        {
            _soundOn = value;
            if (!_soundOn)
            {
                StopAllLongClip();
            }
        }
    }

    void Awake()
    {
        // 第一次啟動時音效和音樂都是開的
        if (!PlayerPrefs.HasKey("shortClipKey"))
            PlayerPrefs.SetInt("shortClipKey", 1);
        if (!PlayerPrefs.HasKey("bgmKey"))
            PlayerPrefs.SetInt("bgmKey", 1);
        soundOn = PlayerPrefs.GetInt("shortClipKey") == 1;
        shortClipSource = gameObject.AddComponent<AudioSource>();
        bgmSource = gameObject.AddComponent<AudioSource>();
        bgmSource.loop = true;
    }

    AudioClip LoadClip(string clipName)
    {
        return Resources.Load<AudioClip>("Audio/" + clipName);
    }

    public void PlayShortClip(string clipName)
    {
        if (soundOn)
            shortClipSource.PlayOneShot(LoadClip(clipName));
    }

    public void PlayLongClip(string clipName, bool loop)
    {
        if (!soundOn)
            return;
        // If a second call for a clip finds it still playing, it returns early and keeps the old
        // loop setting.
        if (!longClipSources.ContainsKey(clipName))
        {
            longClipSources[clipName] = gameObject.AddComponent<AudioSource>();
            longClipSources[clipName].clip = LoadClip(clipName);
        }
        AudioSource source = longClipSources[clipName];
        if (source.isPlaying)
            return;
        source.loop = loop;
        source.Play();
    }

    public void StopLongClip(string clipName)
    {
        if (longClipSources.ContainsKey(clipName))
            longClipSources[clipName].Stop();
    }

    public void PauseLongClip(string clipName)
    {
        if (longClipSources.ContainsKey(clipName))
            longClipSources[clipName].Pause();
    }

    public void PauseAllLongClip()
    {
        foreach (AudioSource source in longClipSources.Values)
            source.Pause();
    }

    public void StopAllLongClip()
    {
        foreach (AudioSource source in longClipSources.Values)
            source.Stop();
    }

    public void PlayBGM(string clipName)
    {
        // If the same clip is already playing, it is left running rather than restarted. Any other
        // name loads and starts that clip from the beginning.
        if (bgmSource.isPlaying && bgmSource.clip.name == clipName)
            return;
        bgmSource.clip = LoadClip(clipName);
        bgmSource.Play();
    }

    public void StopBGM()
    {
        bgmSource.Stop();
    }
}
