/*
 * Drives the tear menu: one row for the tear level and one row per SkillCategory. Init and
 * OnSelected rebuild all of them from PlayerData. Raising the tear level spends HP and rebuilds
 * every row, and it signals CryingUISystem and GameManager when level 500 is reached. Each skill
 * row asks FormulaDerivator.CheckCondition_Skill about its next level. The answer sets the row's
 * overlay text and decides whether OnClickLevelUpSkill may go ahead. Unlocking a skill at level 1
 * is free, while later levels cost gems.
 */
using UnityEngine;
using System.Collections;

public class Menu_Tear : MainMenu
{
    public UnityEngine.UI.Image iconEffect;

    public Element_Tear step;
    /// <summary>
    /// Indexed by (int)SkillCategory and sized by SkillCategory.Count, which AllElementSet also
    /// loops up to.
    /// </summary>
    public Element_Tear[] skills = new Element_Tear[(int)SkillCategory.Count];

    private Coroutine effectRoutine;

    public override void Init()
    {
        AllElementSet();
    }

    public override void OnSelected()
    {
        base.OnSelected();

        AllElementSet();
    }

    private void AllElementSet()
    {
        TearElementSet();

        for (int i = 0; i < (int)SkillCategory.Count; ++i)
        {
            SkillElementSet((SkillCategory)i);
        }
    }

    /// <summary>
    /// Fills the tear row. The next-level gain is GetIncreaseHpPerCry at the level after the
    /// current one, so level 42 shows the gain for 43. This row never shows a condition overlay.
    /// </summary>
    private void TearElementSet()
    {
        // Name
        if (PlayerData.Language == LanguageType.Korean)
            step.txt_Name.text = "눈물 치유력\n";
        else
            step.txt_Name.text = "Healing Power of Tears";

        // Level
        step.txt_Level.text = "Lv." + PlayerData.Tear_Level;

        // Explain
        if (PlayerData.Language == LanguageType.Korean)
            step.txt_Explain.text = PlayerData.hpPerCry_Original + " / 탭";
        else
            step.txt_Explain.text = PlayerData.hpPerCry_Original + " / Tap";

        // Level UP
        SimpleHP increaseAmount = FormulaDerivator.GetIncreaseHpPerCry(PlayerData.Tear_Level + 1);
        step.txt_LevelUp.text = "+" + increaseAmount + "\n";

        // Cost
        step.txt_Cost.text = PlayerData.tear_Cost.ToString();

        step.ConditionSetActive(false);
    }

    /// <summary>
    /// Rebuilds one skill row in three passes. A per-skill switch sets the name, level and
    /// description and finds LevelAfter. Then the button text and cost are set. Last, the overlay
    /// is set from the condition for LevelAfter.
    /// </summary>
    private void SkillElementSet(SkillCategory type)
    {
        LevelUpCondition condition;
        int LevelAfter = 0;

        // Name 
        switch (type)
        {
            case SkillCategory.Spin:
                if (PlayerData.Language == LanguageType.Korean)
                {
                    skills[(int)type].txt_Name.text = "스핀 눈물";
                }
                else
                {
                    skills[(int)type].txt_Name.text = "Spin Tears";
                }

                // Level 0 means the skill is still locked, so its level and description stay
                // blank.
                if (PlayerData.Skill_Spin_Level == 0)
                {
                    // Explain
                    skills[(int)type].txt_Explain.text = string.Empty;

                    // Level
                    skills[(int)type].txt_Level.text = string.Empty;
                }
                else
                {
                    // Explain
                    if (PlayerData.Language == LanguageType.Korean)
                    {
                        // Spin's duration and cooldown are in seconds. Star and Storm use minutes,
                        // and Fever's cooldown is a tap count while its duration is in minutes.
                        skills[(int)type].txt_Explain.text = PlayerData.skill_Spin_Duration + "초간 스핀당 탭 치유력의 " + PlayerData.skill_Spin_Ratio + "배\n(재사용 시간 " + PlayerData.skill_Spin_Cool + "초)";
                    }
                    else
                    {
                        skills[(int)type].txt_Explain.text = PlayerData.skill_Spin_Ratio + " times power per spin for " + PlayerData.skill_Spin_Duration + " sec (" + PlayerData.skill_Spin_Cool + " sec cooldown)";
                    }

                    // Level
                    skills[(int)type].txt_Level.text = "Lv." + PlayerData.Skill_Spin_Level;
                }

                LevelAfter = PlayerData.Skill_Spin_Level + 1;

                break;
            case SkillCategory.Fever:
                if (PlayerData.Language == LanguageType.Korean)
                {
                    skills[(int)type].txt_Name.text = "피버 눈물";
                }
                else
                {
                    skills[(int)type].txt_Name.text = "Fever Tears";
                }

                if (PlayerData.Skill_Fever_Level == 0)
                {
                    // Explain
                    skills[(int)type].txt_Explain.text = string.Empty;

                    // Level
                    skills[(int)type].txt_Level.text = string.Empty;
                }
                else
                {
                    // Explain
                    if (PlayerData.Language == LanguageType.Korean)
                    {
                        skills[(int)type].txt_Explain.text = PlayerData.skill_Fever_Cool + "탭 달성시\n" + PlayerData.skill_Fever_Duration + "분간 탭 치유력 " + PlayerData.skill_Fever_Ratio + "배";
                    }
                    else
                    {
                        skills[(int)type].txt_Explain.text = PlayerData.skill_Fever_Cool + " taps\n" + PlayerData.skill_Fever_Ratio + " times power for " + PlayerData.skill_Fever_Duration + " min";
                    }

                    // Level
                    skills[(int)type].txt_Level.text = "Lv." + PlayerData.Skill_Fever_Level;
                }

                LevelAfter = PlayerData.Skill_Fever_Level + 1;

                break;
            case SkillCategory.Star:
                if (PlayerData.Language == LanguageType.Korean)
                {
                    skills[(int)type].txt_Name.text = "눈꽃 눈물";
                }
                else
                {
                    skills[(int)type].txt_Name.text = "Snowflake Tears";
                }

                if (PlayerData.Skill_Star_Level == 0)
                {
                    // Explain
                    skills[(int)type].txt_Explain.text = string.Empty;

                    // Level
                    skills[(int)type].txt_Level.text = string.Empty;
                }
                else
                {
                    // Explain
                    if (PlayerData.Language == LanguageType.Korean)
                    {
                        skills[(int)type].txt_Explain.text = PlayerData.skill_Star_Duration + "분간 초당 " + PlayerData.skill_Star_Ratio + "회 자동 탭\n(재사용 시간 " + PlayerData.skill_Star_Cool + "분)";
                    }
                    else
                    {
                        skills[(int)type].txt_Explain.text = PlayerData.skill_Star_Ratio + " auto taps per sec for " + PlayerData.skill_Star_Duration + " min (" + PlayerData.skill_Star_Cool + " min cooldown)";
                    }

                    // Level
                    skills[(int)type].txt_Level.text = "Lv." + PlayerData.Skill_Star_Level;
                }

                LevelAfter = PlayerData.Skill_Star_Level + 1;

                break;
            case SkillCategory.Storm:
                if (PlayerData.Language == LanguageType.Korean)
                {
                    skills[(int)type].txt_Name.text = "폭풍 눈물";
                }
                else
                {
                    skills[(int)type].txt_Name.text = "Waterfall Tears";
                }

                if (PlayerData.Skill_Storm_Level == 0)
                {
                    // Explain
                    skills[(int)type].txt_Explain.text = string.Empty;

                    // Level
                    skills[(int)type].txt_Level.text = string.Empty;
                }
                else
                {
                    // Explain
                    if (PlayerData.Language == LanguageType.Korean)
                    {
                        skills[(int)type].txt_Explain.text = PlayerData.skill_Storm_Duration + "분간 탭 치유력 " + PlayerData.skill_Storm_Ratio + "배\n(재사용 시간 " + PlayerData.skill_Storm_Cool + "분)";
                    }
                    else
                    {
                        skills[(int)type].txt_Explain.text = PlayerData.skill_Storm_Ratio + " times power for " + PlayerData.skill_Storm_Duration + " min (" + PlayerData.skill_Storm_Cool + " min cooldown)";
                    }

                    // Level
                    skills[(int)type].txt_Level.text = "Lv." + PlayerData.Skill_Storm_Level;
                }

                LevelAfter = PlayerData.Skill_Storm_Level + 1;

                break;
            // An unknown type only logs an error. LevelAfter stays 0 and the rest of the method
            // still runs with it.
            default:
                Debug.LogError("Error - Unknown Type : " + type.ToString());
                break;
        }

        // The condition is checked for the level after the current one, not for the current level.
        condition = FormulaDerivator.CheckCondition_Skill(type, LevelAfter);

        // A LevelAfter of 1 means the next step is the unlock, which shows no cost and hides the
        // heart icon. Higher levels show skill_Cost.
        if (LevelAfter == 1)    // unlock
        {
            if (PlayerData.Language == LanguageType.Korean)
            {
                skills[(int)type].txt_LevelUp.text = "사용하기";
            }
            else
            {
                skills[(int)type].txt_LevelUp.text = "Unlock";
            }
            skills[(int)type].txt_Cost.text = string.Empty;
            skills[(int)type].heart.SetActive(false);
        }
        else
        {
            if (PlayerData.Language == LanguageType.Korean)
            {
                skills[(int)type].txt_LevelUp.text = "레벨 업\n";
            }
            else
            {
                skills[(int)type].txt_LevelUp.text = "Level Up\n";
            }
            skills[(int)type].txt_Cost.text = PlayerData.skill_Cost[(int)type].ToString();
            skills[(int)type].heart.SetActive(true);
        }

        // Runs after the level text is set, so a maxed skill's level is overwritten with MAX and
        // its locker is hidden.
        switch (condition)
        {
            case LevelUpCondition.AlreadyMaxLvl:
                skills[(int)type].txt_Level.text = "MAX";

                skills[(int)type].txt_Condition.text = "MAX";
                skills[(int)type].ConditionSetActive(true);

                skills[(int)type].locker.SetActive(false);
                break;
            case LevelUpCondition.ConditionNotSatisfied:
                // For Spin, an unmet condition is shown as a heart count equal to its current
                // level. Other skills show the tear level they need, taken from skill_NeedLevel.
                if (type == SkillCategory.Spin)
                {
                    if (PlayerData.Language == LanguageType.Korean)
                    {
                        skills[(int)type].txt_Condition.text = "\n" + PlayerData.Skill_Spin_Level + "개 하트";
                    }
                    else
                    {
                        skills[(int)type].txt_Condition.text = "\n" + PlayerData.Skill_Spin_Level + " Heart";
                    }
                    skills[(int)type].ConditionSetActive(true);
                }
                else
                {
                    if (PlayerData.Language == LanguageType.Korean)
                    {
                        skills[(int)type].txt_Condition.text = "\n눈물 Lv." + PlayerData.skill_NeedLevel[(int)type];
                    }
                    else
                    {
                        skills[(int)type].txt_Condition.text = "\nTear Lv." + PlayerData.skill_NeedLevel[(int)type];
                    }
                    skills[(int)type].ConditionSetActive(true);
                }
                break;
            // A shortfall in cost shows no overlay; it is reported only when the button is
            // pressed.
            case LevelUpCondition.NotEnoughCost:
                skills[(int)type].ConditionSetActive(false);
                break;
            case LevelUpCondition.CanLvlUp:
                skills[(int)type].ConditionSetActive(false);
                break;
            default:
                Debug.LogError("Error - Unknown Condition : " + condition.ToString());
                break;
        }
    }

    public void OnClickLevelUpTear()
    {
        // tear_Cost is charged before the level rises. If the charge fails, the level stays the
        // same and the not-enough-HP message is shown.
        if (PlayerData.ConsumeHP(PlayerData.tear_Cost))
        {
            PlayerData.Tear_Level++;
            // Because this checks for equality, the level-500 hooks fire only on the step from 499
            // to 500, not on later levels.
            if (PlayerData.Tear_Level == 500)
            {
                CryingUISystem.instance.OnLevel500();
                GameManager.instance.OnLevel500();
            }
            CryingUISystem.instance.RefreshTotal();
            // Every row is rebuilt because skill rows show tear-level requirements. The -1 aims
            // the icon flash at the tear row.
            AllElementSet();
            IconEffecting(-1);
        }
        else
        {
            GlobalMessageSystem.instance.ShowMessage(GlobalMessageType.NotEnoughHp);
        }
    }

    /// <summary>
    /// skillType is the int value of a SkillCategory. It selects the level to raise and indexes
    /// skill_Cost and skills.
    /// </summary>
    public void OnClickLevelUpSkill(int skillType)
    {
        int LevelAfter = 0;

        switch ((SkillCategory)skillType)
        {
            case SkillCategory.Spin:
                // Uses the same LevelAfter rule as SkillElementSet, so the button acts on the
                // state the row displays.
                LevelAfter = PlayerData.Skill_Spin_Level + 1;
                break;
            case SkillCategory.Fever:
                LevelAfter = PlayerData.Skill_Fever_Level + 1;
                break;
            case SkillCategory.Star:
                LevelAfter = PlayerData.Skill_Star_Level + 1;
                break;
            case SkillCategory.Storm:
                LevelAfter = PlayerData.Skill_Storm_Level + 1;
                break;
        }

        LevelUpCondition condition = FormulaDerivator.CheckCondition_Skill((SkillCategory)skillType, LevelAfter);
        // Goes ahead on CanLvlUp, or for an unlock (LevelAfter 1) unless the condition is unmet,
        // so NotEnoughCost does not block an unlock.
        if (condition == LevelUpCondition.CanLvlUp || (LevelAfter == 1 && condition != LevelUpCondition.ConditionNotSatisfied)) //set lvlup or unlock cost
        {
            // Gems are deducted only for levels above 1; the unlock itself costs nothing.
            if (LevelAfter > 1)
            {
                PlayerData.Jewel -= PlayerData.skill_Cost[skillType];
            }

            switch ((SkillCategory)skillType)
            {
                case SkillCategory.Spin:
                    ++PlayerData.Skill_Spin_Level;
                    break;
                case SkillCategory.Fever:
                    ++PlayerData.Skill_Fever_Level;
                    break;
                case SkillCategory.Star:
                    ++PlayerData.Skill_Star_Level;
                    break;
                case SkillCategory.Storm:
                    ++PlayerData.Skill_Storm_Level;
                    break;
            }
            
            SkillElementSet((SkillCategory)skillType);
            // Only this skill's row is rebuilt; the tear row and the other skills keep their text.
            IconEffecting(skillType);
        }
        else if (condition == LevelUpCondition.AlreadyMaxLvl)
        {
            // A maxed skill shows a message. An unmet condition reaches none of these branches and
            // shows nothing.
            GlobalMessageSystem.instance.ShowMessage(GlobalMessageType.AlreadyMaxLevel);
        }
        else if (condition == LevelUpCondition.NotEnoughCost)
        {
            GlobalMessageSystem.instance.ShowMessage(GlobalMessageType.NotEnoughJewel);
        }
    }

    private void IconEffecting(int index)
    {
        if (effectRoutine != null) StopCoroutine(effectRoutine);
        effectRoutine = StartCoroutine(IconEffectRoutine(index));
    }

    private IEnumerator IconEffectRoutine(int index)
    {
        iconEffect.gameObject.SetActive(true);
        // -1 stands for the tear row; any other value indexes skills.
        if (index == -1)
        {
            iconEffect.transform.SetParent(step.img_Icon.transform);
        }
        else
        {
            iconEffect.transform.SetParent(skills[index].img_Icon.transform);
        }
        iconEffect.transform.localPosition = Vector3.zero;

        // Alpha starts at 0.75 and fades with elapsed time. The loop ends once the timer drops
        // below zero, after about half a second.
        float timer = 0.5f;
        while (true)
        {
            timer -= Time.deltaTime;
            iconEffect.color = new Color(1f, 1f, 1f, timer * 1.5f);
            if (timer < 0f) break;
            yield return null;
        }

        yield break;
    }
}
