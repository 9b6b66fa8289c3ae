using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's sounds, by TypeClip (clips holds one clip per TypeClip, in its order): one-shot clips
/// on the fx source, each looping clip on a source of its own, and one music track on the music
/// source. A muted sound plays nothing; muted music keeps playing on a muted source. The first
/// instance survives scene loads; a later copy destroys itself.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Ins;
    /// <summary>
    /// Settings toggled by SettingUI and Pause, kept across starts in PlayerPrefs.
    /// </summary>
    public static bool isMuteSound
    {
        get { return PlayerPrefs.GetInt("isMuteSound") == 1; }
        set { PlayerPrefs.SetInt("isMuteSound", value ? 1 : 0); }
    }
    public static bool isMuteMusic
    {
        get { return PlayerPrefs.GetInt("isMuteMusic") == 1; }
        set { PlayerPrefs.SetInt("isMuteMusic", value ? 1 : 0); }
    }

    public AudioClip[] clips;
    public AudioSource fx;
    public AudioSource music;
    readonly Dictionary<TypeClip, AudioSource> loops = new Dictionary<TypeClip, AudioSource>();
    Coroutine fade;

    void Awake()
    {
        if (Ins == null)
        {
            Ins = this;
            DontDestroyOnLoad(this);
        }
        else if (Ins != this)
        {
            Destroy(gameObject);
        }
    }

    public void PlayClipSingle(TypeClip type, float volume = 1f)
    {
        if (isMuteSound)
        {
            return;
        }
        fx.clip = clips[(int)type];
        fx.volume = volume;
        fx.Play();
    }

    public void StopClip(TypeClip type)
    {
        if (fx.clip == clips[(int)type])
        {
            fx.Stop();
        }
        AudioSource loop;
        if (loops.TryGetValue(type, out loop))
        {
            loop.Stop();
        }
    }

    public void PlayClipLoop(TypeClip type, float volume = 1f)
    {
        if (isMuteSound)
        {
            return;
        }
        AudioSource loop;
        if (!loops.TryGetValue(type, out loop))
        {
            loop = gameObject.AddComponent<AudioSource>();
            loop.clip = clips[(int)type];
            loop.loop = true;
            loops.Add(type, loop);
        }
        loop.volume = volume;
        loop.Play();
    }

    public void PauseClipLoop(TypeClip type)
    {
        AudioSource loop;
        if (loops.TryGetValue(type, out loop))
        {
            loop.Pause();
        }
    }

    /// <summary>
    /// Replaces the music; a fade still running is dropped with its callback.
    /// </summary>
    public void PlayMusic(TypeClip type, float volume = 1f)
    {
        StopFade();
        music.clip = clips[(int)type];
        music.volume = volume;
        music.loop = true;
        music.mute = isMuteMusic;
        music.Play();
    }

    public void MuteMusic(bool mute)
    {
        music.mute = mute;
    }

    /// <summary>
    /// Lowers the music to silence over duration unscaled seconds (so it runs while the game is
    /// paused), stops it, then calls onFaded.
    /// </summary>
    public void FadeMusic(Action onFaded, float duration)
    {
        StopFade();
        fade = StartCoroutine(Fade(onFaded, duration));
    }

    IEnumerator Fade(Action onFaded, float duration)
    {
        float volume = music.volume;
        for (float t = 0f; t < duration; t += Time.unscaledDeltaTime)
        {
            music.volume = volume * (1f - t / duration);
            yield return null;
        }
        music.volume = 0f;
        music.Stop();
        fade = null;
        if (onFaded != null)
        {
            onFaded();
        }
    }

    void StopFade()
    {
        if (fade != null)
        {
            StopCoroutine(fade);
            fade = null;
        }
    }

    public void Stop(TypeAudioGroup group)
    {
        if (group == TypeAudioGroup.music)
        {
            StopFade();
            music.Stop();
            return;
        }
        fx.Stop();
        foreach (AudioSource loop in loops.Values)
        {
            loop.Stop();
        }
    }
}

public enum TypeAudioGroup
{
    fx, music
}

/// <summary>
/// The game's sound clips.
/// </summary>
public enum TypeClip
{
    None, click, musicMenu, musicGamePlay, itemPick, pickItem, win, gameOver, finalwave, upgradeSuccess, dash,
    enemyDie, enemyDapdat, enemyHit, enemyCao, enemyBop, enemyVutlua, eSpiderDie, enemy1, enemy2, enemy3, enemy5,
    enemy7, enemy8, enemy9, enemy10, boss4Atk1, boss4Atk2, boss4Skill1, boss4Skill3, boss4Die, boss5atk1, boss5atk21,
    boss5atk22, boss5Skill2Die, boss5Skill3, player1Atk4, player1atk5, player1Skill1, player1Skill2, player1Skill3,
    player1Skill4, player2Atk2, player2Atk3, player2Atk4, player2Atk5, player2Skill1, player2Skill2, player2Skill3,
    player2Skill4, player2Skill5, player3Atk, player3Skill11, player3Skill12, player3Skill2, player3Skill3,
    player3Skill4, player3Skill51, player3Skill52, player4Skill21, player4Skill52, player5Atk12, player5Atk3,
    player5Atk4, player5Atk5Skill1, player5Skill2, player5Skill3, player5Skill4, player5Skill5
}
