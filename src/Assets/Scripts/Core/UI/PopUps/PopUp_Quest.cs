/// <summary>
/// Shows nine quest rows and pays jewels when a row's goal is met. ElementSet builds each row's
/// text, progress label, fill bar and block overlay from PlayerData counters. OnClickGetReward
/// re-checks the same condition, pays, updates the counter and redraws that row. Rows 0, 3 and 4
/// raise their target through a cleared count after each claim. Rows 1, 2 and 6 to 8 subtract the
/// required amount so any surplus carries over, and row 5 clears its daily flag. Init and Show both
/// redraw every row.
/// </summary>
public class PopUp_Quest : HidablePanel
{
   /// <summary>
   /// Rows assigned in the scene; ElementSet and OnClickGetReward handle indices 0 to 8, one per
   /// slot.
   /// </summary>
   public Element_Quest[] quests = new Element_Quest[9];
    public override void Init()
    {
        base.Init();

        AllElementSet();
    }

    protected override void Show()
    {
        base.Show();

        AllElementSet();
    }

    public void AllElementSet()
    {
        for (int i = 0; i < quests.Length; ++i)
            ElementSet(i);
    }

    /// <summary>
    /// Sets the explanation, reward and progress for one row and keeps go_Block shown while the
    /// goal is unmet, hiding it once the reward can be claimed. Unity clamps Image.fillAmount to 0
    /// to 1, so a counter past its target shows a full bar.
    /// </summary>
    public void ElementSet(int index)
    {
        int count = 0;
        switch (index)
        {
            case 0:
                // The target is the next multiple of ten past the cleared count: with
                // Quest_ClearTearLevel 2 the goal is Tear Lv30, and a claim raises it to 40.
                count = ((PlayerData.Quest_ClearTearLevel + 1) * 10);
                if (PlayerData.Language == LanguageType.Korean)
                    quests[index].txt_Explain.text = "눈물 Lv" + count + " 달성";
                else
                    quests[index].txt_Explain.text = "Achieve Tear Lv" + count;
                quests[index].txt_Reward.text = "20";
                quests[index].txt_Progress.text = PlayerData.Tear_Level + "/" + count;
                quests[index].img_ProgressBar.fillAmount = (float)PlayerData.Tear_Level / count;

                if (PlayerData.Tear_Level >= count)
                    quests[index].go_Block.SetActive(false);
                else
                    quests[index].go_Block.SetActive(true);
                break;
            case 1:
                // Fixed target from Config; a claim subtracts it from Quest_HeartCreateCount
                // instead of zeroing the counter. Row 2 works the same way with its evolution
                // count.
                count = Config.quest_demandHeartCreate;
                if (PlayerData.Language == LanguageType.Korean)
                    quests[index].txt_Explain.text = "눈물하트 창조 " + count + "개";
                else
                    quests[index].txt_Explain.text = "Create " + count + " Tear Hearts";
                quests[index].txt_Reward.text = "20";
                quests[index].txt_Progress.text = PlayerData.Quest_HeartCreateCount + "/" + count;
                quests[index].img_ProgressBar.fillAmount = (float)PlayerData.Quest_HeartCreateCount / count;

                if (PlayerData.Quest_HeartCreateCount >= count)
                    quests[index].go_Block.SetActive(false);
                else
                    quests[index].go_Block.SetActive(true);
                break;
            case 2:
                count = Config.quest_demandHeartEvolution;
                if (PlayerData.Language == LanguageType.Korean)
                    quests[index].txt_Explain.text = "하트 진화 " + count + "개";
                else
                    quests[index].txt_Explain.text = "Heart evolution " + count + "times";
                quests[index].txt_Reward.text = "30";
                quests[index].txt_Progress.text = PlayerData.Quest_HeartEvolutionCount + "/" + count;
                quests[index].img_ProgressBar.fillAmount = (float)PlayerData.Quest_HeartEvolutionCount / count;

                if (PlayerData.Quest_HeartEvolutionCount >= count)
                    quests[index].go_Block.SetActive(false);
                else
                    quests[index].go_Block.SetActive(true);
                break;
            case 3:
                // Needs one more fairy than the number of claims so far and pays 20 plus 10 per
                // earlier claim: with Quest_ClearFairyCollect 2, the goal is 3 fairies and the
                // reward 40.
                count = PlayerData.Quest_ClearFairyCollect + 1;
                if (PlayerData.Language == LanguageType.Korean)
                    quests[index].txt_Explain.text = "요정 " + count + "종 수집";
                else
                    quests[index].txt_Explain.text = "Collect " + count + " Fairies";
                quests[index].txt_Reward.text = (20 + (PlayerData.Quest_ClearFairyCollect * 10)).ToString();
                quests[index].txt_Progress.text = PlayerData.unlockFairyCount + "/" + count;
                quests[index].img_ProgressBar.fillAmount = (float)PlayerData.unlockFairyCount / count;

                if (PlayerData.unlockFairyCount >= count)
                    quests[index].go_Block.SetActive(false);
                else
                    quests[index].go_Block.SetActive(true);
                break;
            case 4:
                // The target is five heart kinds plus one per earlier claim, and progress is
                // HeartHighestTier + 1, so with no claims a highest tier of 4 meets the goal of 5.
                // The reward grows by 10 per claim, as in row 3.
                count = PlayerData.Quest_ClearHeartCollect + 5;
                if (PlayerData.Language == LanguageType.Korean)
                    quests[index].txt_Explain.text = "하트 " + count + "종 수집";
                else
                    quests[index].txt_Explain.text = "Collect " + count + " Hearts";
                quests[index].txt_Reward.text = (20 + (PlayerData.Quest_ClearHeartCollect * 10)).ToString();
                quests[index].txt_Progress.text = (PlayerData.HeartHighestTier + 1) + "/" + count;
                quests[index].img_ProgressBar.fillAmount = (float)(PlayerData.HeartHighestTier + 1) / count;

                if (PlayerData.HeartHighestTier + 1 >= count)
                    quests[index].go_Block.SetActive(false);
                else
                    quests[index].go_Block.SetActive(true);
                break;
            case 5:
                if (PlayerData.Language == LanguageType.Korean)
                    quests[index].txt_Explain.text = "하루에 한번 접속하기";
                else
                    quests[index].txt_Explain.text = "Visit once a day";
                quests[index].txt_Reward.text = "10";
                quests[index].txt_Progress.text = PlayerData.Quest_TodayFirstAttendance + "/1";
                // The daily flag is read as 0 or 1, and that number is used directly as the bar
                // fill.
                quests[index].img_ProgressBar.fillAmount = (float)PlayerData.Quest_TodayFirstAttendance;

                if (PlayerData.Quest_TodayFirstAttendance >= 1)
                    quests[index].go_Block.SetActive(false);
                else
                    quests[index].go_Block.SetActive(true);
                break;
            case 6:
                if (PlayerData.Language == LanguageType.Korean)
                    quests[index].txt_Explain.text = "출석 연속 3일 하기";
                else
                    quests[index].txt_Explain.text = "Visit for 3 consecutive days";
                quests[index].txt_Reward.text = "20";
                quests[index].txt_Progress.text = PlayerData.Quest_ContinuousAttendance + "/3";
                // Rows 6 to 8 divide by float literals so the fill is fractional; for example, 2
                // consecutive days gives 2/3, about 0.67.
                quests[index].img_ProgressBar.fillAmount = (float)PlayerData.Quest_ContinuousAttendance / 3f;

                if (PlayerData.Quest_ContinuousAttendance >= 3)
                    quests[index].go_Block.SetActive(false);
                else
                    quests[index].go_Block.SetActive(true);
                break;
            case 7:
                if (PlayerData.Language == LanguageType.Korean)
                    quests[index].txt_Explain.text = "출석 5일 하기";
                else
                    quests[index].txt_Explain.text = "Visit for 5 days";
                quests[index].txt_Reward.text = "20";
                quests[index].txt_Progress.text = PlayerData.Quest_AccumulateAttendance + "/5";
                quests[index].img_ProgressBar.fillAmount = (float)PlayerData.Quest_AccumulateAttendance / 5f;

                if (PlayerData.Quest_AccumulateAttendance >= 5)
                    quests[index].go_Block.SetActive(false);
                else
                    quests[index].go_Block.SetActive(true);
                break;
            case 8:
                if (PlayerData.Language == LanguageType.Korean)
                    quests[index].txt_Explain.text = "동영상 10회 보기";
                else
                    quests[index].txt_Explain.text = "Watch video 10 times";
                quests[index].txt_Reward.text = "20";
                quests[index].txt_Progress.text = PlayerData.Quest_VideoShowCount + "/10";
                quests[index].img_ProgressBar.fillAmount = (float)PlayerData.Quest_VideoShowCount / 10f;

                if (PlayerData.Quest_VideoShowCount >= 10)
                    quests[index].go_Block.SetActive(false);
                else
                    quests[index].go_Block.SetActive(true);
                break;
            default:
                UnityEngine.Debug.LogError("Something wrong");
                break;
        }

        // The block label copies the reward text set above, so the overlay shows the same jewel
        // amount as the row.
        quests[index].txt_Block.text = quests[index].txt_Reward.text;
    }

    #region Click Event
    /// <summary>
    /// A click on a row whose goal is unmet does nothing, because each case repeats ElementSet's
    /// condition. On success it pays jewels, updates the counter, redraws only that row and plays
    /// the jewel sound.
    /// </summary>
    public void OnClickGetReward(int index)
    {
        switch (index)
        {
            case 0:
                if (PlayerData.Tear_Level >= (PlayerData.Quest_ClearTearLevel + 1) * 10)
                {
                    // Incrementing the cleared count moves the target up by ten, for example from
                    // Lv30 to Lv40.
                    PlayerData.Quest_ClearTearLevel++;
                    PlayerData.Jewel += 20;
                    ElementSet(index);
                    SoundManager.instance.PlayFx(SoundManager.instance.sfx_GetJewel);
                }
                break;
            case 1:
                if (PlayerData.Quest_HeartCreateCount >= Config.quest_demandHeartCreate)
                {
                    // Subtracting keeps any surplus: with a demand of 5, a count of 7 leaves 2
                    // toward the next claim.
                    PlayerData.Quest_HeartCreateCount -= Config.quest_demandHeartCreate;
                    PlayerData.Jewel += 20;
                    ElementSet(index);
                    SoundManager.instance.PlayFx(SoundManager.instance.sfx_GetJewel);
                }
                break;
            case 2:
                if (PlayerData.Quest_HeartEvolutionCount >= Config.quest_demandHeartEvolution)
                {
                    PlayerData.Quest_HeartEvolutionCount -= Config.quest_demandHeartEvolution;
                    PlayerData.Jewel += 30;
                    ElementSet(index);
                    SoundManager.instance.PlayFx(SoundManager.instance.sfx_GetJewel);
                }
                break;
            case 3:
                if (PlayerData.unlockFairyCount >= PlayerData.Quest_ClearFairyCollect + 1)
                {
                    // The reward is computed before Quest_ClearFairyCollect is incremented, so it
                    // equals the amount ElementSet displayed; row 4 keeps the same order.
                    PlayerData.Jewel += 20 + (PlayerData.Quest_ClearFairyCollect * 10);
                    PlayerData.Quest_ClearFairyCollect++;
                    ElementSet(index);
                    SoundManager.instance.PlayFx(SoundManager.instance.sfx_GetJewel);
                }
                break;
            case 4:
                if (PlayerData.HeartHighestTier + 1 >= PlayerData.Quest_ClearHeartCollect + 5)
                {
                    PlayerData.Jewel += 20 + (PlayerData.Quest_ClearHeartCollect * 10);
                    PlayerData.Quest_ClearHeartCollect++;
                    ElementSet(index);
                    SoundManager.instance.PlayFx(SoundManager.instance.sfx_GetJewel);
                }
                break;
            case 5:
                if (PlayerData.Quest_TodayFirstAttendance == 1)
                {
                    // Clearing the flag means this row cannot pay again until the flag is 1 again.
                    PlayerData.Quest_TodayFirstAttendance = 0;
                    PlayerData.Jewel += 10;
                    ElementSet(index);
                    SoundManager.instance.PlayFx(SoundManager.instance.sfx_GetJewel);
                }
                break;
            case 6:
                if (PlayerData.Quest_ContinuousAttendance >= 3)
                {
                    // Subtracting 3 rather than zeroing keeps extra days: 4 consecutive days leave
                    // 1 toward the next claim.
                    PlayerData.Quest_ContinuousAttendance -= 3;
                    PlayerData.Jewel += 20;
                    ElementSet(index);
                    SoundManager.instance.PlayFx(SoundManager.instance.sfx_GetJewel);
                }
                break;
            case 7:
                if (PlayerData.Quest_AccumulateAttendance >= 5)
                {
                    PlayerData.Quest_AccumulateAttendance -= 5;
                    PlayerData.Jewel += 20;
                    ElementSet(index);
                    SoundManager.instance.PlayFx(SoundManager.instance.sfx_GetJewel);
                }
                break;
            case 8:
                if (PlayerData.Quest_VideoShowCount >= 10)
                {
                    PlayerData.Quest_VideoShowCount -= 10;
                    PlayerData.Jewel += 20;
                    ElementSet(index);
                    SoundManager.instance.PlayFx(SoundManager.instance.sfx_GetJewel);
                }
                break;
            default:
                UnityEngine.Debug.LogError("Something wrong");
                break;
        }
    }
    #endregion
}
