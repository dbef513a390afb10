using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// 声音管理
/// Sits on the persistent GameManager object. Plays the background music, one looping
/// ambience (rain, beeping) and the sound effects, each on its own AudioSource routed to the
/// mixer. Clips are found by name: the AudioClip field of that name, else the Resources clip of
/// that name. "NON" names no sound.
/// Volumes are mixer decibels (-80 is silence) on the exposed parameters MainVolume, BgmVolume
/// and SeVolume. OptionPanel sets them live and saves the last ones to PlayerPrefs; they are
/// read back and applied at start.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    public AudioMixer audioMixer;
    [Header("背景音乐")]
    public AudioSource bgmSource;
    [Header("环境音")]
    public AudioSource eaSource;
    [Header("音效")]
    public AudioSource seSource;

    [Header("音效片段")]
    public AudioClip s_MouseClick_01;
    public AudioClip s_error;
    public AudioClip s_char;
    public AudioClip s_show;
    public AudioClip s_sifi;
    public AudioClip s_Effect01;
    public AudioClip s_heart;
    public AudioClip s_bomb2;
    public AudioClip s_bulletHurt0;
    public AudioClip s_bulletHurt1;
    public AudioClip s_elevatorStart;
    public AudioClip s_elevatorEnd1;
    public AudioClip s_elevatorEnd2;
    public AudioClip hit_0;
    public AudioClip hit_1;
    public AudioClip hit_2;
    public AudioClip hit_5;
    public AudioClip hit_6;
    public AudioClip hit_defence;
    public AudioClip hit_prefactDefence;
    public AudioClip atk_punch_0;
    public AudioClip atk_punch_1;
    public AudioClip atk_punch_2;
    public AudioClip hero_atk2;
    public AudioClip hero_damage1;
    public AudioClip e_hurt0;
    public AudioClip e_hurt1;
    public AudioClip e_die0;
    public AudioClip fox_die;
    public AudioClip Aid_Shell_1;

    /// <summary>
    /// 静音
    /// While muted the main bus is at -80 and lastMainVolume keeps the level to return to.
    /// </summary>
    [HideInInspector]
    public bool isMute;
    [HideInInspector]
    public float lastMainVolume;
    [HideInInspector]
    public float lastBgmVolume;
    [HideInInspector]
    public float lastSeVolume;

    private const float minVol = -80f;
    private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // The levels OptionPanel saved; 0 dB (the mixer's own level) before any was saved.
        lastMainVolume = PlayerPrefs.GetFloat("MainVolume", 0f);
        lastBgmVolume = PlayerPrefs.GetFloat("BgmVolume", 0f);
        lastSeVolume = PlayerPrefs.GetFloat("SeVolume", 0f);
        isMute = PlayerPrefs.GetString("isMute", "False") == "True";
    }

    void Start()
    {
        // The mixer takes SetFloat from Start on, not in Awake.
        audioMixer.SetFloat("MainVolume", isMute ? minVol : lastMainVolume);
        audioMixer.SetFloat("BgmVolume", lastBgmVolume);
        audioMixer.SetFloat("SeVolume", lastSeVolume);
    }

    #region 音量
    /// <summary>
    /// 记录的音量 of "Main", "Bgm" or "Se".
    /// </summary>
    public float GetLastVolume(string group)
    {
        switch (group)
        {
            case "Main":
                return lastMainVolume;
            case "Bgm":
                return lastBgmVolume;
            case "Se":
                return lastSeVolume;
        }
        return 0f;
    }

    public void SetLastVolume(string group, float vol)
    {
        switch (group)
        {
            case "Main":
                lastMainVolume = vol;
                break;
            case "Bgm":
                lastBgmVolume = vol;
                break;
            case "Se":
                lastSeVolume = vol;
                break;
        }
    }
    #endregion

    #region 播放
    /// <summary>
    /// 播放背景音乐, replacing the one playing.
    /// </summary>
    public void PlayBGM(string name, bool loop = true)
    {
        playOn(bgmSource, name, loop);
    }

    public void StopBGM()
    {
        bgmSource.Stop();
    }

    /// <summary>
    /// 播放环境音 (rain, beeping) beside the music.
    /// </summary>
    public void PlayEA(string name, bool loop = true)
    {
        playOn(eaSource, name, loop);
    }

    public void StopEA()
    {
        eaSource.Stop();
    }

    /// <summary>
    /// 播放音效 by name, on source when given (the fighter's own), else on the manager's.
    /// randomPitch varies the pitch a little, for sounds that repeat often.
    /// </summary>
    public void PlaySE(string name, AudioSource source = null, bool randomPitch = false)
    {
        if (name == "NON") return;
        PlaySE2(getClip(name), source, randomPitch);
    }

    /// <summary>
    /// 播放音效片段, on source when given, else on the manager's.
    /// </summary>
    public void PlaySE2(AudioClip clip, AudioSource source = null, bool randomPitch = false)
    {
        AudioSource src = source != null ? source : seSource;
        src.pitch = randomPitch ? Random.Range(0.9f, 1.1f) : 1f;
        src.PlayOneShot(clip);
    }

    void playOn(AudioSource src, string name, bool loop)
    {
        if (name == "NON") return;
        src.Stop();
        src.clip = getClip(name);
        src.loop = loop;
        src.Play();
    }

    /// <summary>
    /// 按名称取声音: the AudioClip field of that name, else Resources/name.
    /// </summary>
    AudioClip getClip(string name)
    {
        AudioClip clip;
        if (clips.TryGetValue(name, out clip)) return clip;

        FieldInfo field = typeof(AudioManager).GetField(name);
        if (field != null && field.FieldType == typeof(AudioClip))
        {
            clip = (AudioClip)field.GetValue(this);
        }
        if (clip == null)
        {
            clip = Resources.Load<AudioClip>(name);
        }
        clips[name] = clip;
        return clip;
    }
    #endregion
}
