/*
 * Runs a panel of five gift slots that each pay jewels and then stay unavailable for a cooldown.
 * Init loads each slot's remaining seconds from the PlayerPrefs keys gift0 to gift4. It starts a
 * one-second countdown coroutine for every slot still cooling, and ElementSet redraws a slot from
 * Tear level, remaining time and language. OnClickReward pays slot 0 at once and the other slots
 * through AdSystem.ShowAd callbacks. Every payout ends in MakeCoolTime, which resets that slot's
 * timer, saves all five and restarts the countdown. remainCoolTimes is the shared state:
 * coroutines decrement it, ElementSet and OnClickReward read it, and OnGameQuit and MakeCoolTime
 * persist it.
 */
using System.Collections;
using UnityEngine;

public class PopUp_Gift : HidablePanel
{
    /// <summary>
    /// 선물 시간 관련
    /// 0부터 차근차근 해금
    /// Tear Lv 50
    /// Tear Lv 100
    /// Tear Lv 200
    /// Tear Lv 300
    /// Tear Lv 500
    /// </summary>
    private static readonly int[] coolTimes = new int[] { 5 * 60, 10 * 60, 20 * 60, 30 * 60, 60 * 60 };
    /// <summary>
    /// Slot views assigned in the scene, indexed like remainCoolTimes and coolTimes; ElementSet
    /// handles indices 0 to 4 and logs an error for any other.
    /// </summary>
    public Element_Gift[] elements = new Element_Gift[5];

    /// <summary>
    /// 0부터 차근차근, 선물 인덱스별 타이머 저장. 0이 되면 선물 받을 수 있게
    /// </summary>   
    public int[] remainCoolTimes = new int[5];

    /// <summary>
    /// Sets up the RectTransform, its resting anchored position and the hidden flag directly
    /// instead of calling base.Awake.
    /// </summary>
    protected override void Awake()
    {
        rect = GetComponent<RectTransform>();
        originPos = rect.anchoredPosition;
        isShowed = false;
    }

    #region UI
    /// <summary>
    /// A saved value of zero or below, including a key never written (default 0), becomes 0 and is
    /// claimable. A positive value resumes counting down from that number, so time spent with the
    /// game closed is not subtracted.
    /// </summary>
    public override void Init()
    {
        base.Init();

        for (int i = 0; i < 5; ++i)
        {
            remainCoolTimes[i] = PlayerPrefs.GetInt("gift" + i, 0);

            if(remainCoolTimes[i] <= 0)
            {
                remainCoolTimes[i] = 0;
            }
            else
            {
                StartCoroutine(CoolTimeRoutine(i)); //실시간으로 줄어드는 타이머
            }
        }

        // StartCoroutine runs each routine up to its first yield, so cooling slots already show
        // their mm:ss text before all slots are redrawn here.
        AllElementSet();
    }

    /// <summary>
    /// Redraws on every opening so unlock state and language changes made while the panel was
    /// hidden appear.
    /// </summary>
    protected override void Show()
    {
        base.Show();

        AllElementSet();
    }

    /// <summary>
    /// Persists the five countdowns under the same gift keys Init reads, so they resume from these
    /// values on the next launch.
    /// </summary>
    public override void OnGameQuit()
    {
        base.OnGameQuit();

        for (int i = 0; i < 5; ++i)
        {
            PlayerPrefs.SetInt("gift" + i, remainCoolTimes[i]);
        }
    }
    #endregion

    #region Set Element
    public void AllElementSet()
    {
        for (int i = 0; i < elements.Length; ++i)
        {
            ElementSet(i);
        }
    }

    /// <summary>
    /// Every case follows one pattern. At or above Config.gift_UnlockLevel[index], the lock is
    /// hidden and the condition overlay shows only while the slot is cooling. Below that level,
    /// both lock and overlay show, with the required Tear level written into txt_Time. Then reward
    /// and name labels are set by language. The jewel amounts shown, 10 to 50 in steps of ten,
    /// match the RewardCallback payouts.
    /// </summary>
    public void ElementSet(int index)
    {
        switch (index)
        {
            case 0:
                if (PlayerData.Tear_Level >= Config.gift_UnlockLevel[index])
                {
                    elements[index].go_Lock.SetActive(false);
                    if (remainCoolTimes[index] > 0)
                    {
                        elements[index].ConditionSetActive(true);
                    }
                    else
                    {
                        elements[index].ConditionSetActive(false);
                    }
                }
                else
                {
                    elements[index].ConditionSetActive(true);
                    elements[index].go_Lock.SetActive(true);
                    if (PlayerData.Language == LanguageType.Korean)
                        elements[index].txt_Time.text =  "\n눈물 Lv50";
                    else
                        elements[index].txt_Time.text =  "\nTear Lv50";
                }
                // Slot 0 pays without an ad, so its button reads Free in both languages, while
                // slots 1 to 4 ask for a video.
                elements[index].txt_Reward.text = "Free";
                if (PlayerData.Language == LanguageType.Korean)
                    elements[index].txt_Name.text = "보석 10개";
                else
                    elements[index].txt_Name.text = "10 Gems";
                break;
            case 1:
                if (PlayerData.Tear_Level >= Config.gift_UnlockLevel[index])
                {
                    elements[index].go_Lock.SetActive(false);
                    if (remainCoolTimes[index] > 0)
                    {
                        elements[index].ConditionSetActive(true);
                    }
                    else
                    {
                        elements[index].ConditionSetActive(false);
                    }
                }
                else
                {
                    elements[index].ConditionSetActive(true);
                    elements[index].go_Lock.SetActive(true);
                    if (PlayerData.Language == LanguageType.Korean)
                        elements[index].txt_Time.text =  "\n눈물 Lv100";
                    else
                        elements[index].txt_Time.text =  "\nTear Lv100";
                }
                if (PlayerData.Language == LanguageType.Korean)
                {
                    elements[index].txt_Reward.text = "광고보고\n선물받기";
                    elements[index].txt_Name.text = "보석 20개";
                }
                else
                {
                    elements[index].txt_Reward.text = "Watch\nVideo";
                    elements[index].txt_Name.text = "20 Gems";
                }
                break;
            case 2:
                if (PlayerData.Tear_Level >= Config.gift_UnlockLevel[index])
                {
                    elements[index].go_Lock.SetActive(false);
                    if (remainCoolTimes[index] > 0)
                    {
                        elements[index].ConditionSetActive(true);
                    }
                    else
                    {
                        elements[index].ConditionSetActive(false);
                    }
                }
                else
                {
                    elements[index].ConditionSetActive(true);
                    elements[index].go_Lock.SetActive(true);
                    if (PlayerData.Language == LanguageType.Korean)
                        elements[index].txt_Time.text = "\n눈물 Lv200";
                    else
                        elements[index].txt_Time.text = "\nTear Lv200";
                }
                if (PlayerData.Language == LanguageType.Korean)
                {
                    elements[index].txt_Reward.text = "광고보고\n선물받기";
                    elements[index].txt_Name.text = "보석 30개";
                }
                else
                {
                    elements[index].txt_Reward.text = "Watch\nVideo";
                    elements[index].txt_Name.text = "30 Gems";
                }
                break;
            case 3:
                if (PlayerData.Tear_Level >= Config.gift_UnlockLevel[index])
                {
                    elements[index].go_Lock.SetActive(false);
                    if (remainCoolTimes[index] > 0)
                    {
                        elements[index].ConditionSetActive(true);
                    }
                    else
                    {
                        elements[index].ConditionSetActive(false);
                    }
                }
                else
                {
                    elements[index].ConditionSetActive(true);
                    elements[index].go_Lock.SetActive(true);
                    if (PlayerData.Language == LanguageType.Korean)
                        elements[index].txt_Time.text = "\n눈물 Lv300";
                    else
                        elements[index].txt_Time.text = "\nTear Lv300";
                }
                if (PlayerData.Language == LanguageType.Korean)
                {
                    elements[index].txt_Reward.text = "광고보고\n선물받기";
                    elements[index].txt_Name.text = "보석 40개";
                }
                else
                {
                    elements[index].txt_Reward.text = "Watch\nVideo";
                    elements[index].txt_Name.text = "40 Gems";
                }
                break;
            case 4:
                if (PlayerData.Tear_Level >= Config.gift_UnlockLevel[index])
                {
                    elements[index].go_Lock.SetActive(false);
                    if (remainCoolTimes[index] > 0)
                    {
                        elements[index].ConditionSetActive(true);
                    }
                    else
                    {
                        elements[index].ConditionSetActive(false);
                    }
                }
                else
                {
                    elements[index].ConditionSetActive(true);
                    elements[index].go_Lock.SetActive(true);
                    if (PlayerData.Language == LanguageType.Korean)
                        elements[index].txt_Time.text = "\n눈물 Lv500";
                    else
                        elements[index].txt_Time.text = "\nTear Lv500";
                }
                if (PlayerData.Language == LanguageType.Korean)
                {
                    elements[index].txt_Reward.text = "광고보고\n선물받기";
                    elements[index].txt_Name.text = "보석 50개";
                }
                else
                {
                    elements[index].txt_Reward.text = "Watch\nVideo";
                    elements[index].txt_Name.text = "50 Gems";
                }
                break;
            // Any index outside 0 to 4 only logs an error and changes no element.
            default:
                Debug.LogError("Something wrong");
                break;
        }
    }
    #endregion

    #region functions
    /// <summary>
    /// Shows the slot's condition overlay, then once per second renders the remaining seconds as
    /// mm:ss and decrements them, hiding the overlay when the count reaches 0. Example: 605 seconds
    /// gives min 10 and sec 5, shown as 10:05, and 300 gives 05:00. Minutes are not capped at 59,
    /// so 3600 shows as 60:00.
    /// </summary>
    IEnumerator CoolTimeRoutine(int index)
    {
        elements[index].ConditionSetActive(true);

        int min = 0;
        int sec = 0;
        string timeStr = string.Empty;

        while(true)
        {
            min = remainCoolTimes[index] / 60;
            sec = remainCoolTimes[index] % 60;

            timeStr = string.Empty;

            if (min < 10)
                timeStr += "0";
            timeStr += min + ":";

            if (sec < 10)
                timeStr += "0";
            timeStr += sec;

            elements[index].txt_Time.text = timeStr;

            // The text is set before waiting, so the first tick shows the full value and the last
            // value shown is 00:01; 00:00 never appears because the loop ends right after the
            // decrement.
            yield return new WaitForSeconds(1f);

            remainCoolTimes[index]--;

            // The loop ends on exact equality with 0; Init and MakeCoolTime only start it with a
            // positive count.
            if (remainCoolTimes[index] == 0)
                break;
        }

        elements[index].ConditionSetActive(false);
    }
    #endregion

    #region Click Event
    /// <summary>
    /// Acts only when the slot's countdown is 0. Slot 0 pays directly, while slots 1 to 4 hand
    /// their payout to AdSystem.ShowAd as the callback. The click sound plays even when nothing is
    /// granted.
    /// </summary>
    public void OnClickReward(int index)
    {
        SoundManager.instance.PlayFx(SoundManager.instance.sfx_Upgrade);

        if (remainCoolTimes[index] == 0)
        {
            switch (index)
            {
                case 0:
                    RewardCallback_10();
                    break;
                case 1:
                    AdSystem.ShowAd(RewardCallback_20);
                    break;
                case 2:
                    AdSystem.ShowAd(RewardCallback_30);
                    break;
                case 3:
                    AdSystem.ShowAd(RewardCallback_40);
                    break;
                case 4:
                    AdSystem.ShowAd(RewardCallback_50);
                    break;
                default:
                    Debug.LogError("Something wrong");
                    break;
            }
        }
    }
    /// <summary>
    /// Slot 0 payout: 10 jewels, then a 300-second cooldown from coolTimes[0].
    /// </summary>
    private void RewardCallback_10()
    {
        PlayerData.Jewel += 10;

        MakeCoolTime(0);
    }
    /// <summary>
    /// Each ad callback adds its jewels and then starts its own slot's cooldown; for example, slot
    /// 1 adds 20 jewels and locks for 10 * 60 = 600 seconds.
    /// </summary>
    private void RewardCallback_20()
    {
        PlayerData.Jewel += 20;

        MakeCoolTime(1);
    }
    private void RewardCallback_30()
    {
        PlayerData.Jewel += 30;

        MakeCoolTime(2);
    }
    private void RewardCallback_40()
    {
        PlayerData.Jewel += 40;

        MakeCoolTime(3);
    }
    private void RewardCallback_50()
    {
        PlayerData.Jewel += 50;

        MakeCoolTime(4);
    }
    #endregion

    /// <summary>
    /// Sets the slot to its full cooldown from coolTimes, writes all five countdowns and calls
    /// PlayerPrefs.Save so the new timer is stored on disk at once, not only at quit. Then it
    /// starts the countdown coroutine for that slot.
    /// </summary>
    private void MakeCoolTime(int index)
    {
        remainCoolTimes[index] = coolTimes[index];

        for (int i = 0; i < 5; ++i)
        {
            PlayerPrefs.SetInt("gift" + i, remainCoolTimes[i]);
        }

        PlayerPrefs.Save();

        StartCoroutine(CoolTimeRoutine(index));
    }
}
