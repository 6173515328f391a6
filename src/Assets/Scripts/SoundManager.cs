/*
 * Plays music and effects through three AudioSources. The music source's clip follows the current
 * ViewType. The two effect sources let a frequent sound play without cutting off the other.
 * PlayerData.BgmOn and FxOn gate every start. Each music change first stops any running fade-out,
 * so the old fade cannot keep lowering the restored volume.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 배경음과 효과음
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioClip sfx_2048Combine;
    public AudioClip sfx_2048Drag;
    public AudioClip sfx_CreateSpecial;
    public AudioClip sfx_EvolCreate;
    public AudioClip sfx_FairyBirth;
    public AudioClip sfx_FlappyGetHeart;
    public AudioClip sfx_FlappyJump;
    public AudioClip sfx_FlappyStart;
    public AudioClip sfx_FlowerCreate;
    public AudioClip sfx_FlowerGet;
    public AudioClip sfx_GetHp;
    public AudioClip sfx_GetJewel;
    public AudioClip sfx_GoldenHeartCreate;
    public AudioClip sfx_GoldenHeartGet;
    public AudioClip sfx_PrimeHeartGaugeUp;
    public AudioClip sfx_StageClear;
    public AudioClip sfx_StageFail;
    public AudioClip sfx_StageSuccess;
    public AudioClip sfx_TearTap;
    public AudioClip sfx_UITap;
    public AudioClip sfx_Upgrade;
    public AudioClip sfx_UseSkill;

    /// <summary>
    /// Five slots, one for each ViewType value. PlayBgm indexes this array by the current view, so
    /// each slot must be filled.
    /// </summary>
    public AudioClip[] bgm = new AudioClip[5];    // ViewType 순서

    public AudioSource bgmSource;
    public AudioSource fxSource;
    public AudioSource lowFrequencyFxSource;

    private const float bgmVolume = 1f;
    private Coroutine fadeRoutine;

    private void Awake()
    {
        instance = this;
    }

    public void PlayBgm()
    {
        StopFade();
        bgmSource.volume = bgmVolume;
        bgmSource.clip = bgm[(int)GameManager.instance.CurrentViewType];
        if (PlayerData.BgmOn)
            bgmSource.Play();
    }

    public void BgmFadeOut()
    {
        StopFade();
        fadeRoutine = StartCoroutine(FadeOutRoutine());
    }

    private IEnumerator FadeOutRoutine()
    {
        // Volume drops by 2 per second, so from 1 it reaches 0 in about 0.5 s. The volume may end
        // slightly below 0 until PlayBgm sets it back to 1.
        while (bgmSource.volume > 0f)
        {
            bgmSource.volume -= Time.deltaTime * 2f;
            yield return null;
        }
        bgmSource.Stop();
    }

    private void StopFade()
    {
        if (fadeRoutine != null) StopCoroutine(fadeRoutine);
        fadeRoutine = null;
    }

    public void StopBgm()
    {
        StopFade();
        bgmSource.Stop();
    }

    public void PlayFx(AudioClip clip)
    {
        if (!PlayerData.FxOn) return;
        fxSource.clip = clip;
        fxSource.Play();
    }

    // 자주 울리는 소리에 끊기지 않도록 따로 재생
    public void PlayLowFrequencyFx(AudioClip clip)
    {
        if (!PlayerData.FxOn) return;
        lowFrequencyFxSource.clip = clip;
        lowFrequencyFxSource.Play();
    }

    public void BgmOptionSet(bool isOn)
    {
        if (isOn)
            PlayBgm();
        else
            StopBgm();
    }

    public void FxOptionSet(bool isOn)
    {
        // Switching effects on starts nothing. Each later PlayFx or PlayLowFrequencyFx call reads
        // FxOn itself.
        if (!isOn)
        {
            fxSource.Stop();
            lowFrequencyFxSource.Stop();
        }
    }
}
