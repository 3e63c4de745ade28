/*
 * Plays the game's background music and sound effects through two AudioSources that Init adds to
 * this object: index 0 for music and index 1 for effects. Each effect method passes one assigned
 * clip, optionally delayed, to PlaySE. PlayBGM starts a track directly when nothing is playing.
 * Otherwise it cross-fades to the new track in the ChangeBGM coroutine. baseBGMVol and bgmFading
 * let a new change interrupt a fade and still return to the volume that was set before it. A
 * separate coroutine repeats the walking clip until StopWalk is called.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


// BGMやSEを管理するクラス
public class SoundMgr : SingletonMonoBehaviour<SoundMgr>
{
    public static class BGM { public const int STAY = 0, LAST = 1; } // bgms indexes of the home music

    // audioSourcesのインデックス決め
    const int BGM_SOURCE = 0;
    const int SE_SOURCE = 1;

    // BGM,SEの音源格納
    List<AudioSource> audioSources;

    // 音源
    public List<AudioClip> bgms;
    public List<AudioClip> attacks;
    public AudioClip button;
    public AudioClip heal;
    public AudioClip dead;
    public AudioClip crit;
    public AudioClip guard;
    public AudioClip evade;
    public AudioClip openTreasure;
    public AudioClip rareGet, uniqueGet;
    public AudioClip warp;
    public AudioClip walking;
    public AudioClip dropSkill;
    /// <summary>
    /// Each handle is kept so that a running loop or fade can be stopped before a new one replaces
    /// it.
    /// </summary>
    Coroutine walkc, bgmc;
    // The volume a fade returns to, taken when no fade is running.
    float baseBGMVol;
    /// <summary>
    /// This is true from the start of ChangeBGM until its fade-in finishes, so PlayBGM knows
    /// whether baseBGMVol already holds the level to return to.
    /// </summary>
    bool bgmFading;

    /// <summary>
    /// During a fade this returns the current faded level, not baseBGMVol.
    /// </summary>
    public float BGMVolume { get { return audioSources[BGM_SOURCE].volume; } }
    public float SEVolume { get { return audioSources[SE_SOURCE].volume; } }

    // Use this for initialization
    override protected void Init()
    {
        base.Init();
        // BGMとSEのAudioSourceを生成
        audioSources = new List<AudioSource>();
        // Two sources let music and effects keep separate volumes, since PlayOneShot scales by the
        // volume of the source it is played on.
        audioSources.Add(gameObject.AddComponent<AudioSource>());
        audioSources.Add(gameObject.AddComponent<AudioSource>());

        // 各プロパティを初期化
        foreach (AudioSource source in audioSources)
        {
            source.playOnAwake = false;
            // Looping matters only for the music clip; clips sent through PlayOneShot on the
            // effects source still play once.
            source.loop = true;
        }
    }

    System.Collections.IEnumerator Delay(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);
        action();
    }

    // BGM音量を設定
    public void SetBGMVolume(float value)
    {
        audioSources[BGM_SOURCE].volume = value;
    }

    // SE音量を設定
    public void SetSEVolume(float value)
    {
        audioSources[SE_SOURCE].volume = value;
    }

    // BGM,SEの雨両を初期化
    public void InitVolume(float bgmVol = 1.0f, float seVol = 1.0f)
    {
        // 各ボリュームを設定
        audioSources[BGM_SOURCE].volume = bgmVol;
        audioSources[SE_SOURCE].volume = seVol;
    }

    // SE再生用メソッド
    public void PlaySE(AudioClip ac, float delay = 0)
    {
        // A null clip only logs and returns, so an unassigned clip field is silent rather than an
        // error.
        if (ac == null) { print("Missing Audio"); return; }
        // Every effect goes through the Delay coroutine, even with a delay of zero.
        StartCoroutine(Delay(delay, () =>
        {
            audioSources[SE_SOURCE].PlayOneShot(ac);
        }));

    }

    // BGM再生用メソッド
    public void PlayBGM(int id)
    {
        // 同じBGMが流れている場合は何もしない
        if (!audioSources[BGM_SOURCE].isPlaying)
        {
            // An id outside bgms throws here and falls back to bgms[0]. For example, PlayBGM(5)
            // with two clips plays bgms[0] and logs the id.
            try { audioSources[BGM_SOURCE].clip = bgms[id]; }
            catch
            {
                audioSources[BGM_SOURCE].clip = bgms[0];
                print("Not found Audio:" + id);
            }
            audioSources[BGM_SOURCE].Play();
        }
        else if (audioSources[BGM_SOURCE].clip.name != bgms[id].name)
        {
            // The base volume is taken only when no fade is running; otherwise the half-faded
            // level would become the new target.
            if (bgmFading) StopCoroutine(bgmc); else baseBGMVol = audioSources[BGM_SOURCE].volume;
            bgmc = StartCoroutine(ChangeBGM(id));
        }
    }

    // BGM変更用メソッド
    System.Collections.IEnumerator ChangeBGM(int id)
    {

        float startTime = Time.time;
        // The volume before the first of overlapping changes is restored at the end; PlayBGM
        // stops a fade still running before starting the next.
        bgmFading = true;
        while (true)
        {
            float spentTime = Time.time - startTime;
            // Mathf.Lerp clamps its third argument to 0..1, so the elapsed seconds act directly as
            // the fraction and the fade-out lasts one second. With a base of 0.8, after 0.25 s the
            // volume is 0.6.
            audioSources[BGM_SOURCE].volume = Mathf.Lerp(baseBGMVol, 0f, spentTime);
            if (audioSources[BGM_SOURCE].volume <= 0) break;
            yield return null;
        }
        // 次に流す曲を指定
        audioSources[BGM_SOURCE].clip = bgms[id];
        // 次に流す曲を再生
        audioSources[BGM_SOURCE].Play();
        startTime = Time.time;
        while (true)
        {
            float spentTime = Time.time - startTime;
            // The fade-in mirrors the fade-out and stops once the base is reached. Any
            // SetBGMVolume call made during either loop is overwritten on the next frame.
            audioSources[BGM_SOURCE].volume = Mathf.Lerp(0f, baseBGMVol, spentTime);
            if (audioSources[BGM_SOURCE].volume >= baseBGMVol) break;
            yield return null;
        }
        bgmFading = false;
    }

    // BGM停止用メソッド
    public void StopBGM()
    {
        audioSources[BGM_SOURCE].Stop();
    }

    //==以下、SEメソッド==
    public void PlayButtonSE()
    {
        PlaySE(button);
    }

    public void PlayWalk()
    {
        // The previous walking coroutine is stopped first, so StopWalk always reaches the one loop.
        StopWalk();
        walkc = StartCoroutine(WalkingSound());
    }

    public void StopWalk()
    {
        if (walkc != null) StopCoroutine(walkc);
    }

    System.Collections.IEnumerator WalkingSound()
    {

        while (true)
        {
            // The walking clip repeats every half second on the effects source until StopWalk
            // stops this coroutine.
            audioSources[SE_SOURCE].PlayOneShot(walking);
            yield return new WaitForSeconds(0.5f);
        }
    }

    public void PlayAttackSE()
    {
        PlaySE(attacks.PickRandom());
    }

    public void PlayWarpSE()
    {
        PlaySE(warp);
    }

    public void PlayRareGetSE(float delay = 0)
    {
        PlaySE(rareGet, delay);
    }

    public void PlayUniqueGetSE(float delay = 0)
    {
        PlaySE(uniqueGet, delay);
    }

    public void PlayStatusEffectSE()
    {
        // This plays the same clip as PlayHealSE.
        PlaySE(heal);
    }

    public void PlayDropSkillSE()
    {
        PlaySE(dropSkill);
    }

    public void PlayTreasureOpenSE()
    {
        PlaySE(openTreasure);
    }

    public void PlayHealSE()
    {
        PlaySE(heal);
    }

    public void PlayDeadSE()
    {
        // The death sound is held back by one second.
        PlaySE(dead, 1.0f);
    }

    public void PlayLevelupSE()
    {

    }

    public void PlayCliticalAttackSE()
    {
        PlaySE(crit);
    }

    public void PlayGuardSE()
    {
        PlaySE(guard);
    }

    public void PlayEvadeSE()
    {
        PlaySE(evade);
    }

}
