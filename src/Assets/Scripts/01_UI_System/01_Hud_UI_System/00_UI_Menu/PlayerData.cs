/*
 * Holds the player's saved progress in static fields. LoadAll reads everything from PlayerPrefs
 * once, and property setters and level-up methods write each change back. Most setters follow one
 * order: write the key, call PlayerPrefs.Save, update the cached field, then recompute derived
 * values through FormulaDerivator and refresh UI singletons such as CryingUISystem,
 * BottomUIManager and SoundManager. The healing-point total is saved as a variable number of
 * "thp"+i keys, with "thp" holding the highest index. Heart creation, evolution and tear-level
 * changes feed the quest counters, which raise sub-notices when thresholds are reached. LoadAll
 * must run before any other member, because hpTotal stays null and the arrays hold only defaults
 * until then.
 */
using UnityEngine;

public class PlayerData
{
    // UI System
    public static void LoadAll()
    {
        // "thp" stores the highest part index (DegreeInt at save time), so the array needs highest
        // + 1 slots. With no save data, highest is 0 and a single part, 0, is read.
        int highest = PlayerPrefs.GetInt("thp", 0);

        int[] digits = new int[highest + 1];

        for (int i = 0; i <= highest; i++)
        {
            // Parts come from "thp0" up to "thpN". Any missing key reads as 0.
            digits[i] = PlayerPrefs.GetInt("thp" + i, 0);
        }

        // SaveTotal writes hpTotal.Values back under the same "thp"+i keys, so load and save must
        // keep this indexing in step.
        hpTotal = new HealingPoint(digits);


        jewel = PlayerPrefs.GetInt("jewel", 0);

        // Each region loader fills only its own cached fields. The tear, heart, fairy and upgrade
        // loaders also rebuild their derived costs and rates through FormulaDerivator, because
        // those values are never saved.
        LoadCryRegion();
        LoadEvolutionRegion();
        LoadOtherRegion();
        LoadTearRegion();
        LoadHeartRegion();
        LoadFairyRegion();
        LoadUpgradeRegion();
        LoadSkinRegion();
        LoadCollectionRegion();
        LoadSettingRegion();
        LoadQuestRegion();
    }

    /// <summary>
    /// Null until LoadAll builds it. ConsumeHP, GainHp, GetTotalHpStr and SaveTotal all dereference
    /// it.
    /// </summary>
    private static HealingPoint hpTotal;

    public static void OnGameQuit()
    {
        // Only the cry count is written here, with no explicit PlayerPrefs.Save call. Unity writes
        // PlayerPrefs to disk itself on a normal application quit.
        PlayerPrefs.SetInt("ccc", currentCryCount);
    }

    public static void SaveTotal()
    {
        // Stores the highest index first, then every part up to it. For example, DegreeInt 2
        // writes "thp"=2 followed by "thp0", "thp1" and "thp2". Keys above a smaller later degree
        // stay on disk but are never read, because loading stops at the stored "thp" value.
        PlayerPrefs.SetInt("thp", hpTotal.DegreeInt);
        for (int i = 0; i <= hpTotal.DegreeInt; i++)
            PlayerPrefs.SetInt("thp" + i, hpTotal.Values[i]);
        PlayerPrefs.Save();
    }

    public static bool ConsumeHP(SimpleHP cost)
    {
        // The UI total is refreshed whether or not the subtraction succeeded. Nothing is written
        // to PlayerPrefs here; the total persists only when SaveTotal is called.
        bool isConsumed = hpTotal.Subtract(cost);

        CryingUISystem.instance.RefreshTotal();

        return isConsumed;
    }

    public static void GainHp(SimpleHP amount)
    {
        // As with ConsumeHP, this changes only the in-memory total. SaveTotal must be called for
        // the gain to survive a restart.
        hpTotal.Add(amount);

        CryingUISystem.instance.RefreshTotal();
    }

    public static string GetTotalHpStr()
    {
        return hpTotal.ToString();
    }

    private static int jewel;

    public static int Jewel
    {
        get { return jewel; }
        set
        {
            // Saved before the cached field changes. The jewel display is refreshed last so it
            // reads the new value.
            PlayerPrefs.SetInt("jewel", value);
            PlayerPrefs.Save();
            jewel = value;
            CryingUISystem.instance.RefreshJewel();
        }
    }

    //
    // Game Setting
    //

    private static LanguageType language;

    private static void LoadOtherRegion()
    {
        // Stored as the enum's integer value. With no key, the default 0 maps to whichever
        // LanguageType member has value 0.
        language = (LanguageType)PlayerPrefs.GetInt("lang", 0);
    }

    public static LanguageType Language
    {
        get { return language; }
        set
        {
            // LanguageManager is told only after the value is saved and cached.
            PlayerPrefs.SetInt("lang", (int)value);
            PlayerPrefs.Save();
            language = value;
            LanguageManager.instance.SetLanguage(language);
        }
    }

    //
    // Cry Region
    //
    private static int currentCryCount = 0;
    private static int currentHeartInMain = 0;

    private static void LoadCryRegion()
    {
        // "ccc" is also written by OnGameQuit. "chc" is capped on write by the CurrentHeartInMain
        // setter.
        currentCryCount = PlayerPrefs.GetInt("ccc", 0);
        currentHeartInMain = PlayerPrefs.GetInt("chc", 0);
    }

    public static int CurrentCryCount
    {
        get { return currentCryCount; }
        set
        {
            // Saves on every assignment, so frequent changes each cost a PlayerPrefs.Save.
            PlayerPrefs.SetInt("ccc", value);
            PlayerPrefs.Save();
            currentCryCount = value;
        }
    }

    public static int CurrentHeartInMain
    {
        get { return currentHeartInMain; }
        set
        {
            // A value above upgrade_MaxHeartInMain is ignored entirely: nothing is saved, nothing
            // changes, and no error is raised.
            if (upgrade_MaxHeartInMain >= value)
            {
                PlayerPrefs.SetInt("chc", value);
                PlayerPrefs.Save();
                // Only increases count toward the creation quest. For example, going from 3 to 5
                // adds 2; dropping back to 2 adds nothing and does not subtract.
                if (value > currentHeartInMain)
                {
                    // Goes through the Quest_HeartCreateCount setter, so the counter is saved and
                    // may raise the quest notice.
                    Quest_HeartCreateCount += value - currentHeartInMain;
                }
                currentHeartInMain = value;
            }
        }
    }

    //
    // Evolution Region
    //
    private static int[] storedStars = new int[Config.heartVariarity];

    /// <summary>
    /// One star counter per heart tier, indexed 0 to Config.heartVariarity - 1.
    /// </summary>
    private static void LoadEvolutionRegion()
    {
        for (int i = 0; i < Config.heartVariarity; i++)
            storedStars[i] = PlayerPrefs.GetInt("ev_s" + i, 0);
    }

    public static int GetStoredStars(int index) { return storedStars[index]; }

    /// <summary>
    /// Takes Config.tierUpgrade_NeedCount stars from the given tier and adds one star at tier +
    /// tierUpgradeAmount. The caller must keep that target index below Config.heartVariarity.
    /// </summary>
    public static bool StarEvolutionProcess(int tier, int tierUpgradeAmount)
    {
        // Returns false without changing anything if the tier lacks enough stars.
        if (storedStars[tier] < Config.tierUpgrade_NeedCount)
        {
            Debug.LogError("Not enough star to evolution");
            return false;
        }

        storedStars[tier] -= Config.tierUpgrade_NeedCount;
        PlayerPrefs.SetInt("ev_s" + tier, storedStars[tier]);

        storedStars[tier + tierUpgradeAmount]++;
        PlayerPrefs.SetInt("ev_s" + (tier + tierUpgradeAmount), storedStars[tier + tierUpgradeAmount]);

        // This goes through the quest setter, whose PlayerPrefs.Save also flushes the two "ev_s"
        // keys written just above.
        Quest_HeartEvolutionCount++;

        return true;
    }

    /// <summary>
    /// Adds up to count stars to the tier, clamped to the remaining evolution capacity, and returns
    /// how many were actually added. For example, with a cap of 20, 18 stored and a request of 5,
    /// only 2 are added and 2 is returned.
    /// </summary>
    public static int StarCreatePermission(int tier, int count)
    {
        int storedCount = GetStoredStarCount();

        if (upgrade_MaxHeartInEvolution - storedCount < count)
            count = upgrade_MaxHeartInEvolution - storedCount;

        storedStars[tier] += count;
        PlayerPrefs.SetInt("ev_s" + tier, storedStars[tier]);
        PlayerPrefs.Save();

        return count;
    }

    /// <summary>
    /// Sums the stars across every tier. StarCreatePermission compares this sum against the
    /// capacity.
    /// </summary>
    public static int GetStoredStarCount()
    {
        int count = 0;

        for (int i = 0; i < storedStars.Length; i++)
            count += storedStars[i];

        return count;
    }

    /// <summary>
    /// Changes only the in-memory tier-0 count. The "ev_s0" key keeps its old value until some
    /// later write to tier 0 saves it.
    /// </summary>
    public static void ResetStarForTutorial()
    {
        storedStars[0] = 0;
    }

    //
    // Tear Region
    //

    private static void LoadTearRegion()
    {
        // Defaults: tear and spin start at level 1. Fever, star and storm start at 0, which their
        // setters treat as locked until the value becomes 1.
        tear_Level = PlayerPrefs.GetInt("tear_lv", 1);
        skill_Spin_Level = PlayerPrefs.GetInt("ssp_lv", 1);
        skill_Fever_Level = PlayerPrefs.GetInt("sfv_lv", 0);
        skill_Star_Level = PlayerPrefs.GetInt("str_lv", 0);
        skill_Storm_Level = PlayerPrefs.GetInt("stm_lv", 0);

        // This follows the same sequence as the Tear_Level setter, except CalcAll_Skill runs here
        // in place of the separate spin and star HP recalculations.
        hpPerCry_Original = FormulaDerivator.GetHpPerCry(tear_Level);
        FormulaDerivator.CalcHpPerCry_Processed();
        tear_Cost = FormulaDerivator.GetCost_Tear(tear_Level);

        FormulaDerivator.CalcAll_Skill();
    }

    /// <summary>
    /// These initial values are overwritten by LoadTearRegion.
    /// </summary>
    private static int tear_Level = 0;
    private static int skill_Spin_Level = 0;
    private static int skill_Fever_Level = 0;
    private static int skill_Star_Level = 0;
    private static int skill_Storm_Level = 0;

    public static SimpleHP hpPerCry_Original;
    public static SimpleHP hpPerCry_Processed;
    public static SimpleHP tear_Cost;

    /// <summary>
    /// Indexed by (int)SkillCategory. CheckNotice_TearLevel compares skill_NeedLevel against the
    /// tear level to flag the Tear menu.
    /// </summary>
    public static int[] skill_NeedLevel = new int[(int)SkillCategory.Count];   // Spin, Fever, Star, Storm
    public static int[] skill_Cost = new int[(int)SkillCategory.Count];        // Spin, Fever, Star, Storm

    public static int skill_Spin_Duration;
    public static int skill_Spin_Ratio;
    public static int skill_Spin_Cool;

    public static int skill_Fever_Duration;
    public static int skill_Fever_Ratio;
    public static int skill_Fever_Cool;

    public static int skill_Star_Duration;
    public static int skill_Star_Ratio;
    public static int skill_Star_Cool;

    public static int skill_Storm_Duration;
    public static int skill_Storm_Ratio;
    public static int skill_Storm_Cool;

    public static SimpleHP skill_StarHpPerSecond;
    public static SimpleHP skill_SpinHpPerSpin;     // Ratio and Duration count must calculate independently

    public static int Tear_Level
    {
        get { return tear_Level; }
        set
        {
            // Saves first, then updates the cached level, because every FormulaDerivator call
            // below is passed or may read tear_Level.
            PlayerPrefs.SetInt("tear_lv", value);
            PlayerPrefs.Save();
            tear_Level = value;

            hpPerCry_Original = FormulaDerivator.GetHpPerCry(tear_Level);
            FormulaDerivator.CalcHpPerCry_Processed();
            FormulaDerivator.Calc_SpinTearHpAmount();
            FormulaDerivator.Calc_StarFlowerHpAmount();
            tear_Cost = FormulaDerivator.GetCost_Tear(tear_Level);

            CryingUISystem.instance.RefreshPerCry();
            SoundManager.instance.PlayLowFrequencyFx(SoundManager.instance.sfx_Upgrade);

            // Runs after tear_Level has been updated, since every check inside compares against
            // the new level.
            CheckNotice_TearLevel();
        }
    }

    public static int Skill_Spin_Level
    {
        get { return skill_Spin_Level; }
        set
        {
            // Unlike the other skill setters, there is no Unlock call here; spin already starts at
            // level 1.
            PlayerPrefs.SetInt("ssp_lv", value);
            PlayerPrefs.Save();
            skill_Spin_Level = value;
            FormulaDerivator.Calc_Skill(SkillCategory.Spin);

            BottomUIManager.instance.RefreshText(BottomUIType.SpinTear);

            SoundManager.instance.PlayLowFrequencyFx(SoundManager.instance.sfx_Upgrade);
        }
    }

    public static int Skill_Fever_Level
    {
        get { return skill_Fever_Level; }
        set
        {
            PlayerPrefs.SetInt("sfv_lv", value);
            PlayerPrefs.Save();
            skill_Fever_Level = value;
            FormulaDerivator.Calc_Skill(SkillCategory.Fever);

            // Unlock fires only when the new value is exactly 1, which is the first purchase from
            // the default 0. Later level-ups only refresh the text.
            if (value == 1)
                BottomUIManager.instance.Unlock(BottomUIType.FeverTear);

            BottomUIManager.instance.RefreshText(BottomUIType.FeverTear);

            SoundManager.instance.PlayLowFrequencyFx(SoundManager.instance.sfx_Upgrade);
        }
    }

    public static int Skill_Star_Level
    {
        get { return skill_Star_Level; }
        set
        {
            PlayerPrefs.SetInt("str_lv", value);
            PlayerPrefs.Save();
            skill_Star_Level = value;
            FormulaDerivator.Calc_Skill(SkillCategory.Star);

            // Star skill levels drive the SnowTear bottom button.
            if (value == 1)
                BottomUIManager.instance.Unlock(BottomUIType.SnowTear);

            BottomUIManager.instance.RefreshText(BottomUIType.SnowTear);

            SoundManager.instance.PlayLowFrequencyFx(SoundManager.instance.sfx_Upgrade);
        }
    }

    public static int Skill_Storm_Level
    {
        get { return skill_Storm_Level; }
        set
        {
            PlayerPrefs.SetInt("stm_lv", value);
            PlayerPrefs.Save();
            skill_Storm_Level = value;
            FormulaDerivator.Calc_Skill(SkillCategory.Storm);

            if (value == 1)
                BottomUIManager.instance.Unlock(BottomUIType.StormTear);

            BottomUIManager.instance.RefreshText(BottomUIType.StormTear);

            SoundManager.instance.PlayLowFrequencyFx(SoundManager.instance.sfx_Upgrade);
        }
    }

    //
    // Heart Region
    //

    private static int heartHighestTier = 0;
    /// <summary>
    /// A start level of -1 marks a heart tier that has not been obtained yet. The Cost and Power
    /// arrays stay null for any tier whose level is 0.
    /// </summary>
    private static int[] heart_StartLevel = new int[Config.heartVariarity];
    private static int[] heart_Level = new int[Config.heartVariarity];
    public static SimpleHP[] heart_Cost = new SimpleHP[Config.heartVariarity];
    public static SimpleHP[] heart_Power = new SimpleHP[Config.heartVariarity];

    private static void LoadHeartRegion()
    {
        heartHighestTier = PlayerPrefs.GetInt("ht_ht", 0);
        for (int i = 0; i < Config.heartVariarity; i++)
        {
            heart_StartLevel[i] = PlayerPrefs.GetInt("ht_slv" + i, -1);
            heart_Level[i] = PlayerPrefs.GetInt("ht_lv" + i, 0);

            // Cost and power are not saved. They are rebuilt here only for tiers that have at
            // least one level.
            if (heart_Level[i] > 0)
            {
                heart_Cost[i] = FormulaDerivator.GetCost_Heart(i, heart_Level[i]);
                // Power uses the tear-level formula at start level plus heart level. For example,
                // start 12 and level 3 gives GetHpPerCry(15).
                heart_Power[i] = FormulaDerivator.GetHpPerCry(heart_StartLevel[i] + heart_Level[i]);
            }
        }
    }

    public static int HeartHighestTier
    {
        get { return heartHighestTier; }
        set
        {
            // The order matters here. The start level must be recorded before HeartLevelUp,
            // because HeartLevelUp reads it to compute power. For example, at tear level 20 the
            // new tier gets start 20, goes from level 0 to 1, and its power is GetHpPerCry(21).
            heartHighestTier = value;
            heart_StartLevel[heartHighestTier] = tear_Level;
            HeartLevelUp(heartHighestTier);

            // HeartLevelUp has already saved "ht_lv". This Save covers the tier and start-level
            // keys.
            PlayerPrefs.SetInt("ht_ht", value);
            PlayerPrefs.SetInt("ht_slv" + heartHighestTier, heart_StartLevel[heartHighestTier]);
            PlayerPrefs.Save();

            SpinnerManager.instance.SetOrbitScale();
            ((Menu_Heart)CryingUISystem.instance.mainMenus[(int)MainMenuType.Heart]).EachElementSet(heartHighestTier);

            // The next heart-collection quest becomes claimable every five tiers past the cleared
            // count. For example, with quest_ClearHeartCollect at 1, reaching tier 6 raises the
            // notice.
            if (heartHighestTier >= quest_ClearHeartCollect + 5) // Next Quest
                CryingUISystem.instance.SubNoticeOn(2);
            CryingUISystem.instance.MainNoticeOn(MainMenuType.Heart); // 신규 심장 획득시 Notice

            BottomUIManager.instance.NoticeOn2048(true);    // on 2048 button
        }
    }

    public static int GetHeartLevel(int index) { return heart_Level[index]; }

    /// <summary>
    /// Plays the sound, increments the level, saves it, then rebuilds cost and power from the new
    /// level.
    /// </summary>
    public static void HeartLevelUp(int index)
    {
        SoundManager.instance.PlayLowFrequencyFx(SoundManager.instance.sfx_Upgrade);

        heart_Level[index]++;
        PlayerPrefs.SetInt("ht_lv" + index, heart_Level[index]);
        PlayerPrefs.Save();

        heart_Cost[index] = FormulaDerivator.GetCost_Heart(index, heart_Level[index]);
        heart_Power[index] = FormulaDerivator.GetHpPerCry(heart_StartLevel[index] + heart_Level[index]);
    }

    public static int GetStartHeartLevel(int index) { return heart_StartLevel[index]; }

    //
    // Secretary Region
    //

    private static int[] fairy_Level = new int[Config.fairyVariarity];

    /// <summary>
    /// Both arrays are filled for every fairy, including locked ones at level 0.
    /// </summary>
    public static SimpleHP[] fairy_HpPerSecond = new SimpleHP[Config.fairyVariarity];
    public static SimpleHP[] fairy_Cost = new SimpleHP[Config.fairyVariarity];

    /// <summary>
    /// Counts fairies whose level is above 0. It is rebuilt from the level array, never saved.
    /// </summary>
    public static int unlockFairyCount;
    public static SimpleHP fairy_TotalHpPerSecond;

    private static void LoadFairyRegion()
    {
        // Reset before counting, so that a repeated LoadAll does not double the count.
        unlockFairyCount = 0;
        for (int i = 0; i < fairy_Level.Length; i++)
        {
            fairy_Level[i] = PlayerPrefs.GetInt("fy_lv" + i, 0);
            if (fairy_Level[i] > 0)
                unlockFairyCount++;

            fairy_Cost[i] = FormulaDerivator.GetCost_Fairy(i, fairy_Level[i]);
            // The HP formula is offset by the fairy's unlock level. For example, an unlock level
            // of 30 with fairy level 2 gives GetHpPerCry(32).
            fairy_HpPerSecond[i] = FormulaDerivator.GetHpPerCry(Config.fairy_UnlockLevel[i] + GetFairyLevel(i));
        }
        // Runs after every fairy entry has been filled, since it produces the combined per-second
        // value.
        FormulaDerivator.Calc_HpPerSecond();
    }

    public static int GetFairyLevel(int index) { return fairy_Level[index]; }

    public static void FairyLevelUp(int index)
    {
        SoundManager.instance.PlayLowFrequencyFx(SoundManager.instance.sfx_Upgrade);

        fairy_Level[index]++;
        // The unlocked count can only change on the step from 0 to 1, so the full recount and the
        // Flappy notice happen only then.
        if (fairy_Level[index] == 1)
        {
            unlockFairyCount = 0;
            for (int i = 0; i < fairy_Level.Length; i++)
            {
                if (fairy_Level[i] > 0)
                    unlockFairyCount++;
            }

            BottomUIManager.instance.NoticeOnFlappy(true);
        }

        PlayerPrefs.SetInt("fy_lv" + index, fairy_Level[index]);
        PlayerPrefs.Save();

        fairy_HpPerSecond[index] = FormulaDerivator.GetHpPerCry(Config.fairy_UnlockLevel[index] + GetFairyLevel(index));
        fairy_Cost[index] = FormulaDerivator.GetCost_Fairy(index, fairy_Level[index]);
        // Recomputes the total after this fairy's per-second value has been updated.
        FormulaDerivator.Calc_HpPerSecond();

        // Raises the quest notice whenever more fairies are unlocked than the quest has cleared.
        // For example, with 2 cleared, the third unlock triggers it.
        if (unlockFairyCount > quest_ClearFairyCollect)
            CryingUISystem.instance.SubNoticeOn(2);
    }

    //
    // Upgrade Region
    //
    // Speed, Stamina, Max, High speed, 2 evolution, 3 evolution, Special, Auto

    // Upgrade Default Level = Speed 1, Stamina 1, Max 1
    private static int[] upgrade_Level = new int[(int)UpgradeCategory.Count];

    // None, None, None, None, Hz400 Lv3, Hz800 Lv3, Lv5, Second 10
    public static int[] upgrade_NeedLevel = new int[(int)UpgradeCategory.Count];

    private static void LoadUpgradeRegion()
    {
        // UpgradeLevelUp saves under "upg_lv" plus the integer value of the category, so each key
        // number here must equal the integer value of the category it loads. The first three
        // default to level 1; the rest default to 0.
        upgrade_Level[(int)UpgradeCategory.TouchPerOneStar] = PlayerPrefs.GetInt("upg_lv0", 1);
        upgrade_Level[(int)UpgradeCategory.MaxHeartInMain] = PlayerPrefs.GetInt("upg_lv1", 1);
        upgrade_Level[(int)UpgradeCategory.MaxHeartInEvolution] = PlayerPrefs.GetInt("upg_lv2", 1);
        upgrade_Level[(int)UpgradeCategory.AutoCreate] = PlayerPrefs.GetInt("upg_lv3", 0);
        upgrade_Level[(int)UpgradeCategory.HighSpeedCreate] = PlayerPrefs.GetInt("upg_lv4", 0);
        upgrade_Level[(int)UpgradeCategory.DoubleEvolution] = PlayerPrefs.GetInt("upg_lv5", 0);
        upgrade_Level[(int)UpgradeCategory.TripleEvolution] = PlayerPrefs.GetInt("upg_lv6", 0);
        upgrade_Level[(int)UpgradeCategory.SpecialHeart] = PlayerPrefs.GetInt("upg_lv7", 0);

        // Rebuilds upgrade_Cost, upgrade_NeedLevel and the upgrade_ rate fields are the values
        // consumers read; none of them are saved.
        FormulaDerivator.CalcAll_Upgrade();
    }

    public static int[] upgrade_Cost = new int[(int)UpgradeCategory.Count];

    public static int upgrade_TouchPerOneHeart;
    public static int upgrade_MaxHeartInMain;
    public static int upgrade_MaxHeartInEvolution;
    public static int upgrade_AutoCreateCool;

    public static int upgrade_HighSpeedCreateRate;
    public static int upgrade_DoubleEvolutionRate;
    public static int upgrade_TripleEvolutionRate;
    public static int upgrade_SpecialRate;

    /// <summary>
    /// Two overloads: one takes the raw index used by UpgradeLevelUp, the other takes the enum
    /// directly.
    /// </summary>
    public static int GetUpgradeLevel(int index) { return upgrade_Level[index]; }
    public static int GetUpgradeLevel(UpgradeCategory type) { return upgrade_Level[(int)type]; }

    /// <summary>
    /// The index is treated as an UpgradeCategory value, both for the save key and for the
    /// recalculation.
    /// </summary>
    public static void UpgradeLevelUp(int index)
    {
        SoundManager.instance.PlayLowFrequencyFx(SoundManager.instance.sfx_Upgrade);

        upgrade_Level[index]++;
        PlayerPrefs.SetInt("upg_lv" + index, upgrade_Level[index]);
        PlayerPrefs.Save();
        FormulaDerivator.Calc_Upgrade((UpgradeCategory)index);
    }

    //
    // Character Region
    //

    private static int currentSelectedSkin = 0;
    /// <summary>
    /// One flag per skin. Each is stored as 0 or 1 under "skin_hs"+i.
    /// </summary>
    private static bool[] hasSkin = new bool[Config.skinVariarity];

    private static void LoadSkinRegion()
    {
        currentSelectedSkin = PlayerPrefs.GetInt("skin_c", 0);
        for (int i = 0; i < hasSkin.Length; i++)
            hasSkin[i] = PlayerPrefs.GetInt("skin_hs" + i, 0) == 1;

        // Skin 0 is always owned, whatever its saved key says.
        hasSkin[0] = true;
    }

    public static int CurrentSelectedSkin
    {
        get { return currentSelectedSkin; }
        set
        {
            PlayerPrefs.SetInt("skin_c", value);
            PlayerPrefs.Save();
            currentSelectedSkin = value;

            // The character is refreshed after the selection is saved and cached.
            CryingSystem.instance.RefreshCharacter();
        }
    }

    public static bool HasSkin(int index) { return hasSkin[index]; }

    /// <summary>
    /// Calling this again for a skin already owned just rewrites the same value.
    /// </summary>
    public static void GainSkin(int index)
    {
        hasSkin[index] = true;
        PlayerPrefs.SetInt("skin_hs" + index, 1);
        PlayerPrefs.Save();
    }

    //
    // Collection Region
    //

    private static int[] collection_HatCount = new int[Config.hatVariarity];
    /// <summary>
    /// The Count arrays hold how many of each costume are owned. The Equip arrays hold, per fairy,
    /// the equipped costume index, where -1 means nothing is equipped.
    /// </summary>
    private static int[] collection_HatEquip = new int[Config.fairyVariarity];
    private static int[] collection_StaffCount = new int[Config.staffVariarity];
    private static int[] collection_StaffEquip = new int[Config.fairyVariarity];
    private static int[] collection_WingCount = new int[Config.wingVariarity];
    private static int[] collection_WingEquip = new int[Config.fairyVariarity];

    private static void LoadCollectionRegion()
    {
        for (int i = 0; i < collection_HatCount.Length; i++)
            collection_HatCount[i] = PlayerPrefs.GetInt("cl_hc" + i, 0);
        for (int i = 0; i < collection_StaffCount.Length; i++)
            collection_StaffCount[i] = PlayerPrefs.GetInt("cl_sc" + i, 0);
        for (int i = 0; i < collection_WingCount.Length; i++)
            collection_WingCount[i] = PlayerPrefs.GetInt("cl_wc" + i, 0);

        for (int i = 0; i < Config.fairyVariarity; i++)
        {
            // A default of -1 leaves every fairy unequipped on first run.
            collection_HatEquip[i] = PlayerPrefs.GetInt("cl_he" + i, -1);
            collection_StaffEquip[i] = PlayerPrefs.GetInt("cl_se" + i, -1);
            collection_WingEquip[i] = PlayerPrefs.GetInt("cl_we" + i, -1);
        }
    }

    public static bool Collection_Equip(int fairyIndex, CostumeType costumeType, int costumeIndex)
    {
        // Unequipping with -1 is always allowed. Equipping needs at least one copy not already
        // worn by any fairy, including this one. For example, with one hat already on fairy 0,
        // equipping that same hat again on fairy 0 returns false.
        if (costumeIndex == -1 || GetCostumeRemainCount(costumeType, costumeIndex) > 0)
        {
            switch (costumeType)
            {
                case CostumeType.Hat:
                    collection_HatEquip[fairyIndex] = costumeIndex;
                    FairyManager.instance.RefreshHat(fairyIndex);
                    PlayerPrefs.SetInt("cl_he" + fairyIndex, collection_HatEquip[fairyIndex]);
                    break;

                case CostumeType.Staff:
                    collection_StaffEquip[fairyIndex] = costumeIndex;
                    FairyManager.instance.RefreshStaff(fairyIndex);
                    PlayerPrefs.SetInt("cl_se" + fairyIndex, collection_StaffEquip[fairyIndex]);
                    break;

                case CostumeType.Wing:
                    collection_WingEquip[fairyIndex] = costumeIndex;
                    FairyManager.instance.RefreshWing(fairyIndex);
                    PlayerPrefs.SetInt("cl_we" + fairyIndex, collection_WingEquip[fairyIndex]);
                    break;

                // An unknown type only logs an error; the method still saves and returns true.
                default:
                    Debug.LogError("Wrong");
                    break;
            }

            PlayerPrefs.Save();
            return true;
        }
        else return false;
    }

    /// <summary>
    /// Returns -1 both for an unequipped slot and for an unknown type.
    /// </summary>
    public static int Collection_GetEquip(int fairyIndex, CostumeType type)
    {
        int index = -1;

        switch (type)
        {
            case CostumeType.Hat:
                index = collection_HatEquip[fairyIndex];
                break;

            case CostumeType.Staff:
                index = collection_StaffEquip[fairyIndex];
                break;

            case CostumeType.Wing:
                index = collection_WingEquip[fairyIndex];
                break;

            default:
                Debug.LogError("Wrong");
                break;
        }

        return index;
    }

    /// <summary>
    /// Increments the owned count for one costume and saves it. Equip state is not touched.
    /// </summary>
    public static void AddCollection(CostumeType type, int index)
    {
        switch (type)
        {
            case CostumeType.Hat:
                collection_HatCount[index]++;
                PlayerPrefs.SetInt("cl_hc" + index, collection_HatCount[index]);
                break;

            case CostumeType.Staff:
                collection_StaffCount[index]++;
                PlayerPrefs.SetInt("cl_sc" + index, collection_StaffCount[index]);
                break;

            case CostumeType.Wing:
                collection_WingCount[index]++;
                PlayerPrefs.SetInt("cl_wc" + index, collection_WingCount[index]);
                break;

            default:
                Debug.LogError("Wrong");
                break;
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Owned copies, regardless of how many are worn. An unknown type returns 0.
    /// </summary>
    public static int GetCostumeTotalCount(CostumeType type, int index)
    {
        int count = 0;

        switch (type)
        {
            case CostumeType.Hat:
                count = collection_HatCount[index];
                break;

            case CostumeType.Staff:
                count = collection_StaffCount[index];
                break;

            case CostumeType.Wing:
                count = collection_WingCount[index];
                break;
        }
        return count;
    }

    /// <summary>
    /// Owned copies minus the number of fairies currently wearing that index. For example, 3 owned
    /// hats with 2 fairies wearing them leaves 1.
    /// </summary>
    public static int GetCostumeRemainCount(CostumeType type, int index)
    {
        int count = 0;

        switch (type)
        {
            case CostumeType.Hat:
                count = collection_HatCount[index];

                for (int i = 0; i < collection_HatEquip.Length; i++)
                {
                    if (collection_HatEquip[i] == index)
                        count--;
                }
                break;

            case CostumeType.Staff:
                count = collection_StaffCount[index];

                for (int i = 0; i < collection_StaffEquip.Length; i++)
                {
                    if (collection_StaffEquip[i] == index)
                        count--;
                }
                break;

            case CostumeType.Wing:
                count = collection_WingCount[index];

                for (int i = 0; i < collection_WingEquip.Length; i++)
                {
                    if (collection_WingEquip[i] == index)
                        count--;
                }
                break;
        }
        return count;
    }

    //
    // Setting
    //

    private static bool bgmOn;
    private static bool fxOn;
    private static bool dialogueOn;

    private static void LoadSettingRegion()
    {
        // Every option defaults to on (1) when no key exists.
        bgmOn = PlayerPrefs.GetInt("op_b", 1) == 1;
        fxOn = PlayerPrefs.GetInt("op_f", 1) == 1;
        dialogueOn = PlayerPrefs.GetInt("op_d", 1) == 1;
    }

    public static bool BgmOn
    {
        get { return bgmOn; }
        set
        {
            PlayerPrefs.SetInt("op_b", value ? 1 : 0);
            PlayerPrefs.Save();
            bgmOn = value;
            // SoundManager gets the new state after it is saved and cached.
            SoundManager.instance.BgmOptionSet(bgmOn);
        }
    }

    public static bool FxOn
    {
        get { return fxOn; }
        set
        {
            PlayerPrefs.SetInt("op_f", value ? 1 : 0);
            PlayerPrefs.Save();
            fxOn = value;
            SoundManager.instance.FxOptionSet(fxOn);
        }
    }

    public static bool DialogueOn
    {
        get { return dialogueOn; }
        set
        {
            PlayerPrefs.SetInt("op_d", value ? 1 : 0);
            PlayerPrefs.Save();
            // Unlike the sound options, no manager is notified; consumers must read DialogueOn
            // themselves.
            dialogueOn = value;
        }
    }

    private static int quest_ClearTearLevel;
    private static int quest_HeartCreateCount;
    private static int quest_HeartEvolutionCount;
    private static int quest_ClearFairyCollect;
    private static int quest_ClearHeartCollect;
    private static int quest_ContinuousAttendance;
    private static int quest_AccumulateAttendance;
    private static int quest_TodayFirstAttendance;
    private static int quest_VideoShowCount;

    private static void LoadQuestRegion()
    {
        // The Clear counters hold how many quest steps have been claimed. The other counters hold
        // raw progress that the setters compare against thresholds.
        quest_ClearTearLevel = PlayerPrefs.GetInt("q_tl", 0);
        quest_HeartCreateCount = PlayerPrefs.GetInt("q_hc", 0);
        quest_HeartEvolutionCount = PlayerPrefs.GetInt("q_hec", 0);
        quest_ClearFairyCollect = PlayerPrefs.GetInt("q_cfc", 0);
        quest_ClearHeartCollect = PlayerPrefs.GetInt("q_chc", 0);

        quest_ContinuousAttendance = PlayerPrefs.GetInt("q_ca", 0);
        quest_AccumulateAttendance = PlayerPrefs.GetInt("q_aa", 0);
        quest_TodayFirstAttendance = PlayerPrefs.GetInt("q_tfa", 0);
        quest_VideoShowCount = PlayerPrefs.GetInt("q_vs", 0);
    }

    public static int Quest_ClearTearLevel
    {
        get { return quest_ClearTearLevel; }
        set
        {
            PlayerPrefs.SetInt("q_tl", value);
            PlayerPrefs.Save();
            quest_ClearTearLevel = value;
        }
    }

    public static int Quest_HeartCreateCount
    {
        get { return quest_HeartCreateCount; }
        set
        {
            PlayerPrefs.SetInt("q_hc", value);
            PlayerPrefs.Save();
            quest_HeartCreateCount = value;

            // Raises the notice on every write at or above the demand, not only when the demand is
            // first reached.
            if (quest_HeartCreateCount >= Config.quest_demandHeartCreate)
                CryingUISystem.instance.SubNoticeOn(2);
        }
    }

    public static int Quest_HeartEvolutionCount
    {
        get { return quest_HeartEvolutionCount; }
        set
        {
            PlayerPrefs.SetInt("q_hec", value);
            PlayerPrefs.Save();
            quest_HeartEvolutionCount = value;

            if (quest_HeartEvolutionCount >= Config.quest_demandHeartEvolution)
                CryingUISystem.instance.SubNoticeOn(2);
        }
    }

    public static int Quest_ClearFairyCollect
    {
        get { return quest_ClearFairyCollect; }
        set
        {
            PlayerPrefs.SetInt("q_cfc", value);
            PlayerPrefs.Save();
            quest_ClearFairyCollect = value;
        }
    }

    public static int Quest_ClearHeartCollect
    {
        get { return quest_ClearHeartCollect; }
        set
        {
            PlayerPrefs.SetInt("q_chc", value);
            PlayerPrefs.Save();
            quest_ClearHeartCollect = value;
        }
    }

    public static int Quest_ContinuousAttendance
    {
        get { return quest_ContinuousAttendance; }
        set
        {
            PlayerPrefs.SetInt("q_ca", value);
            PlayerPrefs.Save();
            quest_ContinuousAttendance = value;

            // The threshold of 3 is fixed here, not read from Config.
            if (quest_ContinuousAttendance >= 3)
                CryingUISystem.instance.SubNoticeOn(2);
        }
    }

    public static int Quest_AccumulateAttendance
    {
        get { return quest_AccumulateAttendance; }
        set
        {
            PlayerPrefs.SetInt("q_aa", value);
            PlayerPrefs.Save();
            quest_AccumulateAttendance = value;

            // The accumulated attendance threshold, 5, is likewise fixed here.
            if (quest_AccumulateAttendance >= 5)
                CryingUISystem.instance.SubNoticeOn(2);
        }
    }

    public static int Quest_TodayFirstAttendance
    {
        get { return quest_TodayFirstAttendance; }
        set
        {
            PlayerPrefs.SetInt("q_tfa", value);
            PlayerPrefs.Save();
            quest_TodayFirstAttendance = value;

            // Any value of 1 or more raises the notice.
            if (quest_TodayFirstAttendance >= 1)
                CryingUISystem.instance.SubNoticeOn(2);
        }
    }

    public static int Quest_VideoShowCount
    {
        get { return quest_VideoShowCount; }
        set
        {
            PlayerPrefs.SetInt("q_vs", value);
            PlayerPrefs.Save();
            quest_VideoShowCount = value;

            // Raises the notice at every multiple of 10, for example at 10 and at 20. Writing 0
            // also raises it, since 0 % 10 is 0.
            if (quest_VideoShowCount % 10 == 0)
                CryingUISystem.instance.SubNoticeOn(2);
        }
    }

    // Called when tear level changed
    private static void CheckNotice_TearLevel()
    {
        // Every check in this method uses exact equality, so a notice fires only on the level at
        // which something unlocks.
        for (int i = 0; i < skill_NeedLevel.Length; i++)
        {
            if (skill_NeedLevel[i] == tear_Level)
            {
                CryingUISystem.instance.MainNoticeOn(MainMenuType.Tear);
                break;
            }
        }

        for (int i = 0; i < upgrade_NeedLevel.Length; i++)
        {
            if (upgrade_NeedLevel[i] == tear_Level)
            {
                CryingUISystem.instance.MainNoticeOn(MainMenuType.Upgrade);
                break;
            }
        }

        for (int i = 0; i < Config.fairy_UnlockLevel.Length; i++)
        {
            if (Config.fairy_UnlockLevel[i] == tear_Level)
            {
                CryingUISystem.instance.MainNoticeOn(MainMenuType.Fairy);
                break;
            }
        }

        // Starts at 1 because skin 0 is always owned and needs no unlock notice.
        for (int i = 1; i < Config.skin_UnlockLevel.Length; i++)
        {
            if (Config.skin_UnlockLevel[i] == tear_Level)
            {
                // 특별 요정/특별 조각 갯수만큼 확장시 Notice
                CryingUISystem.instance.SubNoticeOn(0);
                break;
            }
        }

        for (int i = 0; i < Config.gift_UnlockLevel.Length; i++)
        {
            if (Config.gift_UnlockLevel[i] == tear_Level)
            {
                CryingUISystem.instance.SubNoticeOn(1);
                break;
            }
        }

        // The tear-level quest step is every 10 levels. For example, with Quest_ClearTearLevel at
        // 2, the notice fires at tear level 30 or above.
        if (tear_Level >= (Quest_ClearTearLevel + 1) * 10)
            CryingUISystem.instance.SubNoticeOn(2);
    }
}
