/*
 * Exercises the HUD, its menus and its pop-ups through their click handlers, checking PlayerData
 * values, element texts and timers. Open and OpenPopUp click a menu or sub-menu button and return
 * the panel at that index, cast to the expected type. HudText reads a HUD text by its object path.
 * Costs are covered with GainHp or by setting Jewel to exactly the price, so a total of "0" or
 * Jewel 0 afterwards shows the full price was taken.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HudTests
{
    static CryingUISystem Hud => CryingUISystem.instance;

    static T Open<T>(MainMenuType type) where T : MainMenu
    {
        Hud.OnClickMainMenu((int)type);
        return (T)Hud.mainMenus[(int)type];
    }

    static T OpenPopUp<T>(int index) where T : HidablePanel
    {
        Hud.OnClickSubMenu(index);
        return (T)Hud.subMenus[index];
    }

    static string HudText(string field) => TestGame.Text("CryingUISystem/" + field);

    /// <summary>
    /// Null while the message object is hidden, so an expired message can be told apart from an
    /// empty one.
    /// </summary>
    static string Message => GlobalMessageSystem.instance.txt_Message.gameObject.activeSelf ? GlobalMessageSystem.instance.txt_Message.text : null;

    [Fact]
    public void TapsShowTheirHealingPowerAndFillTheGaugesUntilATearHeartIsMade()
    {
        TestGame.New();
        var crying = TestGame.Get<CryingSystem>();
        // 149 taps at 10 each read 1.49A and fill 149/150 of the cry gauge. The 150th tap makes a
        // tear heart, empties that gauge and adds one step to the heart gauge.
        for (int i = 0; i < 149; i++) crying.OnClickBg();

        Assert.Equal("1.49A", HudText("txt_TotalHp"));
        Assert.Equal(149f / 150f, Hud.img_CryGauge.fillAmount, 4);

        crying.OnClickBg();
        Engine.Frame();

        Assert.Equal(1, PlayerData.CurrentHeartInMain);
        Assert.Equal(0f, Hud.img_CryGauge.fillAmount);
        Assert.Equal(1f / PlayerData.upgrade_MaxHeartInMain, Hud.img_HeartGauge.fillAmount, 4);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MenuTearLevelsTearsForHealingPowerAndSkillsForGems()
    {
        TestGame.New();
        var tear = Open<Menu_Tear>(MainMenuType.Tear);

        // With no healing power the level-up is refused with the not-enough-healing-power message.
        // After gaining exactly tear_Cost it goes through and leaves the total at 0.
        tear.OnClickLevelUpTear();
        Assert.Equal(1, PlayerData.Tear_Level);
        Assert.Equal("치유력이 부족합니다.", Message);

        PlayerData.GainHp(PlayerData.tear_Cost);
        tear.OnClickLevelUpTear();
        Assert.Equal(2, PlayerData.Tear_Level);
        Assert.Equal("0", HudText("txt_TotalHp"));
        Assert.Equal(PlayerData.hpPerCry_Processed + " / 탭", HudText("txt_HpPerCry"));

        // At tear level 1, Fever stays at level 0. At tear level 50 the first level is bought, but
        // the second is refused for lack of gems until Jewel is set to 50.
        tear.OnClickLevelUpSkill((int)SkillCategory.Fever);
        Assert.Equal(0, PlayerData.Skill_Fever_Level);

        PlayerData.Tear_Level = 50;
        tear.OnClickLevelUpSkill((int)SkillCategory.Fever);
        Assert.Equal(1, PlayerData.Skill_Fever_Level);
        tear.OnClickLevelUpSkill((int)SkillCategory.Fever);
        Assert.Equal("보석이 부족합니다.", Message);

        PlayerData.Jewel = 50;
        tear.OnClickLevelUpSkill((int)SkillCategory.Fever);
        Assert.Equal(2, PlayerData.Skill_Fever_Level);
        Assert.Equal("Lv.2", tear.skills[(int)SkillCategory.Fever].txt_Level.text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void HeartFairyAndUpgradeLevelUpsTakeTheirCostAndUpdateTheirElement()
    {
        TestGame.New();
        PlayerData.HeartHighestTier = 1;
        var heart = Open<Menu_Heart>(MainMenuType.Heart);
        PlayerData.GainHp(PlayerData.heart_Cost[1]);
        heart.OnClickLevelUp(1);
        Assert.Equal("Lv.2", heart.elements[1].txt_Level.text);
        Assert.Equal("0", PlayerData.GetTotalHpStr());

        PlayerData.Tear_Level = 30;
        var fairy = Open<Menu_Fairy>(MainMenuType.Fairy);
        // The first fairy level-up runs with no healing power. After gaining fairy_Cost[0], the
        // next one raises the row to Lv.2.
        fairy.OnClickLevelUp(0);
        PlayerData.GainHp(PlayerData.fairy_Cost[0]);
        fairy.OnClickLevelUp(0);
        Assert.Equal("Lv.2", fairy.elements[0].txt_Level.text);
        Assert.Equal("0", HudText("txt_TotalHp"));
        // About a second later the HUD sits at y 300, and by 12 s it is back at 0.
        Engine.Run(1.1f);
        Assert.Equal(300f, Hud.GetComponent<RectTransform>().anchoredPosition.y);
        Engine.Run(11f);
        Assert.Equal(0f, Hud.GetComponent<RectTransform>().anchoredPosition.y);

        var upgrade = Open<Menu_Upgrade>(MainMenuType.Upgrade);
        PlayerData.Jewel = PlayerData.upgrade_Cost[0];
        upgrade.OnClickLevelUp(0);
        Assert.Equal(0, PlayerData.Jewel);
        Assert.Equal("Lv.2", upgrade.elements[0].txt_Level.text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ShopExchangeCoolsDownOnTheOverlayAndKeepsItsTimeOverARestart()
    {
        TestGame.New();
        var shop = Open<Menu_Shop>(MainMenuType.Shop);
        // 24 times tear_Cost buys one exchange of 20 gems. Its 03:00 cooldown shows on the row's
        // condition text and counts down with engine time.
        PlayerData.GainHp(PlayerData.tear_Cost.Clone().Mult(24));
        shop.OnClickPurchase(0);
        Assert.Equal(20, PlayerData.Jewel);
        Assert.Equal("03:00", shop.elements[0].txt_Condition.text);
        Engine.Run(10f);
        Assert.Equal("02:50", shop.elements[0].txt_Condition.text);

        TestGame.Restart();
        shop = (Menu_Shop)Hud.mainMenus[(int)MainMenuType.Shop];
        // After the restart the remaining cooldown is 169 to 170 s and a purchase is refused.
        // After 171 s more the overlay is gone, saved cool_cg is 0 and a purchase brings Jewel to
        // 40.
        Assert.InRange(shop.remainCoolTimeChange, 169, 170);
        Assert.True(shop.elements[0].go_Condition.activeSelf);
        shop.OnClickPurchase(0);
        Assert.Equal(20, PlayerData.Jewel);

        Engine.Run(171f);
        Assert.False(shop.elements[0].go_Condition.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("cool_cg", -1));
        shop.OnClickPurchase(0);
        Assert.Equal(40, PlayerData.Jewel);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GiftAndQuestPopUpsGiveGemsOnceTheirConditionIsMet()
    {
        TestGame.New();
        PlayerData.Tear_Level = 50;
        // Tear level 50 turns on the gift notice, and opening the pop-up turns it off.
        Assert.True(Hud.subNotices[1].activeSelf);
        var gift = OpenPopUp<PopUp_Gift>(1);
        Assert.False(Hud.subNotices[1].activeSelf);

        // Claiming gift 0 starts a 05:00 timer that counts down by seconds; after the two claims,
        // one second apart, Jewel is 10.
        gift.OnClickReward(0);
        Assert.Equal("05:00", gift.elements[0].txt_Time.text);
        Engine.Run(1f);
        Assert.Equal("04:59", gift.elements[0].txt_Time.text);
        gift.OnClickReward(0);
        Assert.Equal(10, PlayerData.Jewel);

        var quest = OpenPopUp<PopUp_Quest>(2);
        // Quest 0 adds 20 gems, to 30, and the row's text then reads the tear level 20 goal.
        quest.OnClickGetReward(0);
        Assert.Equal(30, PlayerData.Jewel);
        Assert.Equal("눈물 Lv20 달성", quest.quests[0].txt_Explain.text);
        Assert.Empty(Engine.Errors);
    }

    static string HeartName() => ((Menu_Heart)Hud.mainMenus[(int)MainMenuType.Heart]).elements[1].txt_Name.text;

    [Fact]
    public void SettingTogglesSoundAndSwitchesEveryNameToEnglishAndBack()
    {
        TestGame.New();
        var setting = OpenPopUp<PopUp_Setting>(3);
        setting.OnClickBgm();
        setting.OnClickFx();
        // Both toggles switch off together with their off icons, and the music stops.
        Assert.True(!PlayerData.BgmOn && !PlayerData.FxOn && setting.bgmOff.activeSelf && setting.fxOff.activeSelf);
        Assert.False(SoundManager.instance.bgmSource.isPlaying);

        setting.languageDropdown.value = (int)LanguageType.English;
        setting.OnChangeLanguage();
        Assert.Equal("Heart 1", HeartName());
        Assert.Equal("Fairy 1", ((Menu_Fairy)Hud.mainMenus[(int)MainMenuType.Fairy]).elements[0].txt_Name.text);
        Assert.Equal("10 / Tap", HudText("txt_HpPerCry"));

        // The English choice and the music being off both survive a restart. Turning music on
        // restarts it, and switching back to Korean restores the Korean names.
        TestGame.Restart();
        Assert.Equal("Heart 1", HeartName());
        Assert.False(SoundManager.instance.bgmSource.isPlaying);
        setting = OpenPopUp<PopUp_Setting>(3);
        setting.OnClickBgm();
        Assert.True(SoundManager.instance.bgmSource.isPlaying);
        setting.languageDropdown.value = (int)LanguageType.Korean;
        setting.OnChangeLanguage();
        Assert.Equal("하트 1", HeartName());
        Assert.Equal("0 / 초", HudText("txt_HpPerSecond"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SkinAndCostumeAreBoughtForGemsThenSelectedAndEquipped()
    {
        TestGame.New();
        PlayerData.Tear_Level = 50;
        PlayerData.FairyLevelUp(0);
        // Jewel covers exactly one skin plus one hat. The first click on skin 1 buys it without
        // selecting it, the second selects it, and the next frame spawns that character's clone.
        PlayerData.Jewel = Config.skin_Cost[1] + Config.hat_Cost[0];
        var skin = OpenPopUp<PopUp_Skin>(0);
        skin.OnClickButton(1);
        Assert.Equal(0, PlayerData.CurrentSelectedSkin);
        skin.OnClickButton(1);
        Assert.Equal(1, PlayerData.CurrentSelectedSkin);
        Assert.Equal("선택됨", skin.elements[1].txt_Purchase.text);
        Engine.Frame();
        Assert.Contains(Engine.Objects, go => go.name == "Character 1(Clone)");

        var collection = OpenPopUp<PopUp_Collection>(4);
        collection.OnClickPurchaseHat(0);
        Assert.Equal(0, PlayerData.Jewel);
        Assert.Equal("1 / 10", collection.hatElements[0].txt_Count.text);
        // Equipping takes the bought hat out of the count, from 1 / 10 to 0 / 10, and puts its
        // sprite on fairy 0.
        collection.EquipHat(0);
        Assert.Equal("0 / 10", collection.hatElements[0].txt_Count.text);
        Assert.Same(FairyManager.instance.hats[0], FairyManager.instance.fairies[0].hat.sprite);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EffectsOffSilenceTapsAndMusicFollowsTheView()
    {
        TestGame.New();
        var sound = SoundManager.instance;
        Assert.Same(sound.bgm[(int)ViewType.Main], sound.bgmSource.clip);
        TestGame.Get<CryingSystem>().OnClickBg();
        Assert.Same(sound.sfx_TearTap, sound.fxSource.lastPlayed);

        // With effects off, a tap does not start the effects source.
        PlayerData.FxOn = false;
        Assert.False(sound.fxSource.isPlaying);
        TestGame.Get<CryingSystem>().OnClickBg();
        Assert.False(sound.fxSource.isPlaying);

        GameManager.instance.OnClickGotoEvolution();
        // Halfway through the view swap the music volume is below 1. After the swap the evolution
        // track plays at full volume.
        Engine.Run(0.3f);
        Assert.True(sound.bgmSource.volume < 1f);
        Engine.Run(0.3f);
        Assert.Same(sound.bgm[(int)ViewType.Evolution], sound.bgmSource.clip);
        Assert.True(sound.bgmSource.isPlaying);
        Assert.Equal(1f, sound.bgmSource.volume);

        // Turning music off stops it at once, and a later view change does not start it again.
        PlayerData.BgmOn = false;
        Assert.False(sound.bgmSource.isPlaying);
        GameManager.instance.OnClickGotoMain();
        Engine.Run(0.6f);
        Assert.False(sound.bgmSource.isPlaying);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TearLevel500ShowsItsMessageAndZoomsOut()
    {
        TestGame.New();
        // From level 499 one paid level-up reaches 500 and opens the level-500 pop-up. About a
        // second later the zoom value is 1.
        PlayerData.Tear_Level = 499;
        PlayerData.GainHp(PlayerData.tear_Cost);
        Open<Menu_Tear>(MainMenuType.Tear).OnClickLevelUpTear();

        Assert.Equal(500, PlayerData.Tear_Level);
        Assert.True(SimplePopUp.instance.IsShow());
        Assert.StartsWith("눈물 Lv.500", SimplePopUp.instance.txt_message.text);
        Engine.Run(1.1f);
        Assert.Equal(1f, GameManager.instance.ZoomValue);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MainMenusShowOneAtATimeAndNoticesGoOffWhenOpened()
    {
        TestGame.New();
        Hud.MainNoticeOn(MainMenuType.Fairy);
        Hud.SubNoticeOn(2);
        Assert.True(Hud.mainNotices[(int)MainMenuType.Fairy].activeSelf && Hud.subNotices[2].activeSelf);
        Open<Menu_Fairy>(MainMenuType.Fairy);
        // Only the fairy menu, at index 2, is active, and its notice goes off when it opens.
        Assert.Equal(new[] { false, false, true, false, false }, Hud.mainMenus.Select(m => m.gameObject.activeSelf));
        Assert.False(Hud.mainNotices[(int)MainMenuType.Fairy].activeSelf);
        Hud.OnClickCloseMainMenu();
        Assert.DoesNotContain(Hud.mainMenus, m => m.gameObject.activeSelf);

        Assert.True(OpenPopUp<PopUp_Quest>(2).IsShow());
        Assert.False(Hud.subNotices[2].activeSelf);

        // The second message replaces the first. It is still shown 1 s later and gone 0.6 s after
        // that.
        GlobalMessageSystem.instance.ShowMessage(GlobalMessageType.NeedStorage);
        Engine.Run(1f);
        GlobalMessageSystem.instance.ShowMessage(GlobalMessageType.AlreadyMaxLevel);
        Engine.Run(1f);
        Assert.Equal("이미 최고 레벨입니다.", Message);
        Engine.Run(0.6f);
        Assert.Null(Message);
        Assert.Empty(Engine.Errors);
    }
}
