using UnityEngine;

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

    private void Awake()
    {
        instance = this;
    }

    public void PlayBgm()
    {
    }

    public void BgmFadeOut()
    {
    }

    public void StopBgm()
    {
    }

    public void PlayFx(AudioClip clip)
    {
    }

    // 자주 울리는 소리에 끊기지 않도록 따로 재생
    public void PlayLowFrequencyFx(AudioClip clip)
    {
    }

    public void BgmOptionSet(bool isOn)
    {
    }

    public void FxOptionSet(bool isOn)
    {
    }
}
