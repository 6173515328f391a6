/*
 * Covers daily attendance, rewarded videos, paid gem packs and the shop cooldown across quits.
 * Time away is faked by StartLater, which moves the saved day and quit time back in PlayerPrefs
 * and reloads scene 1. Advertisement.ReportNext and AppStore.PayDuring set what the fake ad
 * service and store report. Tests then read the quest counters, jewel totals and cooldown fields.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// Dates are written and parsed with the invariant culture so the stored strings read the same
    /// on any locale.
    /// </summary>
    private static readonly CultureInfo inv = CultureInfo.InvariantCulture;

    /// <summary>After a quit: moves the saved day and quit time back as if days and seconds had passed, and starts again.</summary>
    private static void StartLater(int days, int seconds)
    {
        // The day is stored as yyyy-MM-dd and the quit time in round-trip "o" form. Both move back
        // by the given days, and the quit time also by the seconds. For example, (1, 0) puts both
        // a day earlier.
        var day = DateTime.ParseExact(PlayerPrefs.GetString("att_day"), "yyyy-MM-dd", inv).AddDays(-days);
        PlayerPrefs.SetString("att_day", day.ToString("yyyy-MM-dd", inv));
        var quit = DateTime.Parse(PlayerPrefs.GetString("att_quit"), inv, DateTimeStyles.RoundtripKind);
        PlayerPrefs.SetString("att_quit", quit.AddDays(-days).AddSeconds(-seconds).ToString("o", inv));
        // Reloading scene 1 and running one frame lets the start-up read the moved values.
        Engine.LoadScene(1);
        Engine.Frame();
    }

    private static void RestartDaysLater(int days)
    {
        // Quitting first stores the day and quit time that StartLater then moves.
        Application.Quit();
        StartLater(days, 0);
    }

    private static (int, int, int) Attendance()
        => (PlayerData.Quest_TodayFirstAttendance, PlayerData.Quest_ContinuousAttendance, PlayerData.Quest_AccumulateAttendance);

    private static string Message(GlobalMessageType type)
    {
        // Shows the message directly and reads its text, giving the wording that a failing action
        // should have displayed.
        GlobalMessageSystem.instance.ShowMessage(type);
        return TestGame.Text("GlobalMessageSystem/txt_Message");
    }

    [Fact]
    public void ADaysFirstStartLightsTheDailyQuestAndDaysInARowArePaid()
    {
        TestGame.New();
        Assert.Equal((1, 1, 1), Attendance());
        int jewel = PlayerData.Jewel;
        // Quest reward 5 pays 10 jewels on the first day.
        TestGame.Get<PopUp_Quest>().OnClickGetReward(5);
        Assert.Equal(jewel + 10, PlayerData.Jewel);

        RestartDaysLater(1);
        RestartDaysLater(1);
        // Two next-day restarts make three days in a row. Reward 6 then pays 20 jewels and resets
        // the continuous count to 0.
        Assert.Equal((1, 3, 3), Attendance());
        TestGame.Get<PopUp_Quest>().OnClickGetReward(6);
        Assert.Equal(jewel + 30, PlayerData.Jewel);
        Assert.Equal(0, PlayerData.Quest_ContinuousAttendance);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ASameDayRestartCountsOnceAndAMissedDayStartsTheRowAgain()
    {
        TestGame.New();
        TestGame.Get<PopUp_Quest>().OnClickGetReward(5);
        TestGame.Restart();
        // A same-day restart after claiming leaves today's first at 0 and counts nothing again.
        Assert.Equal((0, 1, 1), Attendance());
        RestartDaysLater(1);
        Assert.Equal((1, 2, 2), Attendance());
        // Skipping a day resets the row to 1, while the accumulated count still rises to 3.
        RestartDaysLater(2);
        Assert.Equal((1, 1, 3), Attendance());
    }

    [Fact]
    public void VideosFromShopGiftsAndBottomBarGiveTheirRewardsAndCountForTheQuest()
    {
        TestGame.New();
        var shop = TestGame.Get<Menu_Shop>();
        int jewel = PlayerData.Jewel;
        string hp = PlayerData.GetTotalHpStr();
        shop.OnClickPurchase(1);
        shop.OnClickPurchase(2);
        Assert.Equal(jewel + 20, PlayerData.Jewel);
        Assert.NotEqual(hp, PlayerData.GetTotalHpStr());
        // Videos 1 and 2 pay 20 jewels and some HP, and each starts a 180-second cooldown.
        Assert.Equal((180, 180), (shop.remainCoolTimeJewel, shop.remainCoolTimeHp));

        var gift = TestGame.Get<PopUp_Gift>();
        // Gift video 1 pays another 20 jewels and starts a 600-second cooldown.
        gift.OnClickReward(1);
        Assert.Equal(jewel + 40, PlayerData.Jewel);
        Assert.Equal(600, gift.remainCoolTimes[1]);

        var bottom = TestGame.Get<BottomUIManager>();
        bottom.OnClickBottomUI((int)BottomUIType.SpinTear);
        Engine.Run(31f);
        bottom.CoolFlappy();
        bottom.Cool2048();
        Assert.True(bottom.coolTimeImage[2].gameObject.activeSelf);
        // With the first three bottom buttons cooling, their ad buttons end each cooldown and zero
        // its saved "bu_ic" value. Six videos were watched in all.
        bottom.OnClickBottomUI((int)BottomUIType.Ad);
        bottom.OnClickFlappyAd();
        bottom.OnClick2048Ad();
        for (int i = 0; i < 3; i++)
        {
            Assert.False(bottom.coolTimeImage[i].gameObject.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("bu_ic" + i));
        }
        Assert.Equal(6, PlayerData.Quest_VideoShowCount);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ASkippedOrFailedVideoGivesNothingAndSaysWhy()
    {
        TestGame.New();
        var shop = TestGame.Get<Menu_Shop>();
        int jewel = PlayerData.Jewel;
        // The fake ad service reports Skipped for the next video and Failed for the one after.
        // Neither pays, counts for the quest, or starts a cooldown.
        Advertisement.ReportNext(ShowResult.Skipped);
        shop.OnClickPurchase(1);
        string skipped = TestGame.Text("GlobalMessageSystem/txt_Message");
        Advertisement.ReportNext(ShowResult.Failed);
        TestGame.Get<PopUp_Gift>().OnClickReward(1);
        string failed = TestGame.Text("GlobalMessageSystem/txt_Message");

        Assert.Equal(Message(GlobalMessageType.AdNotFinished), skipped);
        Assert.Equal(Message(GlobalMessageType.AdFailed), failed);
        Assert.Equal(jewel, PlayerData.Jewel);
        Assert.Equal(0, PlayerData.Quest_VideoShowCount);
        Assert.Equal(0, shop.remainCoolTimeJewel);
        Assert.Equal(0, TestGame.Get<PopUp_Gift>().remainCoolTimes[1]);
    }

    [Fact]
    public void GemsAreAddedOnlyWhenTheStoreSaysPaid()
    {
        TestGame.New();
        var shop = TestGame.Get<Menu_Shop>();
        int jewel = PlayerData.Jewel;
        // Without a payment, pack 3 adds nothing.
        shop.OnClickPurchase(3);
        Assert.Equal(jewel, PlayerData.Jewel);

        AppStore.PayDuring(() =>
        {
            // Packs 3 to storeElementCount − 1 are bought while the store reports paid. They sum
            // to 87700 jewels, and buying pack 9 again afterwards adds nothing.
            for (int i = 3; i < Menu_Shop.storeElementCount; i++) shop.OnClickPurchase(i);
        });
        Assert.Equal(jewel + 200 + 500 + 1500 + 3500 + 8000 + 24000 + 50000, PlayerData.Jewel);
        shop.OnClickPurchase(9);
        Assert.Equal(jewel + 87700, PlayerData.Jewel);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AShopCooldownShrinksByTheTimeAwayButNotBelowZero()
    {
        TestGame.New();
        TestGame.Get<Menu_Shop>().OnClickPurchase(1);
        Engine.Run(10f);
        Application.Quit();
        int left = PlayerPrefs.GetInt("cool_jw");
        // About 10 seconds into the 180-second cooldown, the saved remainder is 169 to 171.
        Assert.InRange(left, 169, 171);

        // 100 seconds away take exactly 100 off, and the item stays locked.
        StartLater(0, 100);
        var shop = TestGame.Get<Menu_Shop>();
        Assert.Equal(left - 100, shop.remainCoolTimeJewel);
        Assert.True(shop.elements[1].go_Condition.activeSelf);

        Application.Quit();
        // 1000 seconds away go past zero. The remainder stays at 0 after the next second away, and
        // the item unlocks.
        StartLater(0, 1000);
        Application.Quit();
        StartLater(0, 1);
        shop = TestGame.Get<Menu_Shop>();
        Assert.Equal(0, shop.remainCoolTimeJewel);
        Assert.False(shop.elements[1].go_Condition.activeSelf);
        Assert.Empty(Engine.Errors);
    }
}
