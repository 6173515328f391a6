/*
 * Fills and drives the upgrade menu, with one row per UpgradeCategory, each row an Element_Upgrade
 * whose labels are rebuilt from PlayerData. AllElementSet walks indices 0 to 7 and casts each one
 * to UpgradeCategory. EachElementSet then writes that row's name, description, level, amount,
 * button label, cost and lock or max state, so the enum values must match the array slots. Init
 * and OnSelected rebuild every row, while OnClickLevelUp spends Jewel, advances one level and
 * rebuilds only that row. A single shared iconEffect image is moved onto the clicked row's icon
 * and faded by one coroutine at a time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Menu_Upgrade : MainMenu
{
    /// <summary>
    /// Length of elements and the loop bound in AllElementSet; every category value from 0 up to 7
    /// needs a row here.
    /// </summary>
    public const int elementCount = 8;

    public Element_Upgrade[] elements; // TouchPerOneStar, MaxHeartInMain, MaxHeartInEvolution, AutoCreate, HighSpeedCreate, DoubleEvolution, TripleEvolution, SpecialHeart

    public Image iconEffect;
    /// <summary>
    /// Handle of the running fade, kept so a new click can stop the previous fade before starting
    /// another on the same iconEffect.
    /// </summary>
    private Coroutine effectRoutine;

    /// <summary>
    /// Allocates eight empty slots. Unity applies serialized inspector values after the constructor
    /// runs, so assigned rows replace this array.
    /// </summary>
    public Menu_Upgrade()
    {
        elements = new Element_Upgrade[elementCount];
    }

    /// <summary>
    /// Initial fill of every row; the same work as OnSelected but without the base behaviour.
    /// </summary>
    public override void Init()
    {
        AllElementSet();
    }

    /// <summary>
    /// Rebuilds all rows each time the menu is selected, so levels and costs changed elsewhere show
    /// up here.
    /// </summary>
    public override void OnSelected()
    {
        base.OnSelected();
        AllElementSet();
    }

    /// <summary>
    /// Each index is cast to UpgradeCategory; a value with no matching case only reaches the
    /// default error log in EachElementSet.
    /// </summary>
    void AllElementSet()
    {
        for (int i = 0; i < elementCount; i++)
        {
            EachElementSet((UpgradeCategory)i);
        }
    }

    /// <summary>
    /// Rebuilds one row in three steps: per-category texts, then the button label with cost, then
    /// the state overlay from FormulaDerivator. currentLevel is the stored level plus one, the
    /// level the next purchase would reach. A stored level of 3 gives "Lv.3" on the row and
    /// currentLevel 4 for the condition check. A stored level of 0 means not yet unlocked, so the
    /// level and amount texts stay blank. With no matching case, currentLevel stays 0 and the later
    /// steps still run.
    /// </summary>
    void EachElementSet(UpgradeCategory type)
    {
        int currentLevel = 0;
        #region INITIALIZE
        switch (type)
        {
            case UpgradeCategory.TouchPerOneStar:
                if (PlayerData.Language == LanguageType.Korean)
                {
                    elements[(int)type].txt_Name.text = "눈물하트 창조력";
                    elements[(int)type].txt_Explain.text = "눈물하트 1개 창조에 필요한 탭수";
                }
                else
                {
                    elements[(int)type].txt_Name.text = "Ability to create Tear Heart";
                    elements[(int)type].txt_Explain.text = "Taps required to create 1 Tear Heart";
                }
                // Every case follows this pattern; only the names and the amount format differ
                // between categories.
                currentLevel = PlayerData.GetUpgradeLevel(UpgradeCategory.TouchPerOneStar) + 1;
                if (PlayerData.GetUpgradeLevel(UpgradeCategory.TouchPerOneStar) == 0)
                {
                    elements[(int)type].txt_Level.text = string.Empty;
                    elements[(int)type].txt_Amount.text = string.Empty;
                }
                else
                {
                    elements[(int)type].txt_Level.text = "Lv." + PlayerData.GetUpgradeLevel(UpgradeCategory.TouchPerOneStar);
                    elements[(int)type].txt_Amount.text = PlayerData.upgrade_TouchPerOneHeart.ToString();
                }
                break;

            case UpgradeCategory.MaxHeartInMain:
                if (PlayerData.Language == LanguageType.Korean)
                {
                    elements[(int)type].txt_Name.text = "눈물하트 최대치";
                    elements[(int)type].txt_Explain.text = "최대수";
                }
                else
                {
                    elements[(int)type].txt_Name.text = "Max number of Tear Hearts";
                    elements[(int)type].txt_Explain.text = "Max number";
                }
                currentLevel = PlayerData.GetUpgradeLevel(UpgradeCategory.MaxHeartInMain) + 1;
                if (PlayerData.GetUpgradeLevel(UpgradeCategory.MaxHeartInMain) == 0)
                {
                    elements[(int)type].txt_Level.text = string.Empty;
                    elements[(int)type].txt_Amount.text = string.Empty;
                }
                else
                {
                    elements[(int)type].txt_Level.text = "Lv." + PlayerData.GetUpgradeLevel(UpgradeCategory.MaxHeartInMain);
                    elements[(int)type].txt_Amount.text = PlayerData.upgrade_MaxHeartInMain.ToString();
                }
                break;

            case UpgradeCategory.MaxHeartInEvolution:
                if (PlayerData.Language == LanguageType.Korean)
                {
                    elements[(int)type].txt_Name.text = "하트 최대치";
                    elements[(int)type].txt_Explain.text = "최대수";
                }
                else
                {
                    elements[(int)type].txt_Name.text = "Max number of Hearts";
                    elements[(int)type].txt_Explain.text = "Max number";
                }
                currentLevel = PlayerData.GetUpgradeLevel(UpgradeCategory.MaxHeartInEvolution) + 1;
                if (PlayerData.GetUpgradeLevel(UpgradeCategory.MaxHeartInEvolution) == 0)
                {
                    elements[(int)type].txt_Level.text = string.Empty;
                    elements[(int)type].txt_Amount.text = string.Empty;
                }
                else
                {
                    elements[(int)type].txt_Level.text = "Lv." + PlayerData.GetUpgradeLevel(UpgradeCategory.MaxHeartInEvolution);
                    elements[(int)type].txt_Amount.text = PlayerData.upgrade_MaxHeartInEvolution.ToString();
                }
                break;

            case UpgradeCategory.AutoCreate:
                if (PlayerData.Language == LanguageType.Korean)
                {
                    elements[(int)type].txt_Name.text = "자동 창조";
                    elements[(int)type].txt_Explain.text = "일정 시간마다 눈물하트를 자동으로 창조";
                }
                else
                {
                    elements[(int)type].txt_Name.text = "Auto creation";
                    elements[(int)type].txt_Explain.text = "Auto-creation of Tear Heart";
                }
                currentLevel = PlayerData.GetUpgradeLevel(UpgradeCategory.AutoCreate) + 1;
                if (PlayerData.GetUpgradeLevel(UpgradeCategory.AutoCreate) == 0)
                {
                    elements[(int)type].txt_Level.text = string.Empty;
                    elements[(int)type].txt_Amount.text = string.Empty;
                }
                else
                {
                    elements[(int)type].txt_Level.text = "Lv." + PlayerData.GetUpgradeLevel(UpgradeCategory.AutoCreate);
                    if (PlayerData.Language == LanguageType.Korean)
                    {
                        // Auto-creation shows its cooldown with a seconds suffix in either
                        // language instead of a bare number.
                        elements[(int)type].txt_Amount.text = PlayerData.upgrade_AutoCreateCool + "초";
                    }
                    else
                    {
                        elements[(int)type].txt_Amount.text = PlayerData.upgrade_AutoCreateCool + " sec";
                    }
                }
                break;

            case UpgradeCategory.HighSpeedCreate:
                if (PlayerData.Language == LanguageType.Korean)
                {
                    elements[(int)type].txt_Name.text = "고속 창조";
                    elements[(int)type].txt_Explain.text = "일정 확률로 해금된 하트중 하나를 창조";
                }
                else
                {
                    elements[(int)type].txt_Name.text = "High-speed creation";
                    elements[(int)type].txt_Explain.text = "Probability of creating random unlocked heart";
                }
                currentLevel = PlayerData.GetUpgradeLevel(UpgradeCategory.HighSpeedCreate) + 1;
                if (PlayerData.GetUpgradeLevel(UpgradeCategory.HighSpeedCreate) == 0)
                {
                    elements[(int)type].txt_Level.text = string.Empty;
                    elements[(int)type].txt_Amount.text = string.Empty;
                }
                else
                {
                    elements[(int)type].txt_Level.text = "Lv." + PlayerData.GetUpgradeLevel(UpgradeCategory.HighSpeedCreate);
                    // Rate categories display as a one-in-N chance, so a rate of 20 reads "1/20".
                    elements[(int)type].txt_Amount.text = "1/" + PlayerData.upgrade_HighSpeedCreateRate;
                }
                break;

            case UpgradeCategory.DoubleEvolution:
                if (PlayerData.Language == LanguageType.Korean)
                {
                    elements[(int)type].txt_Name.text = "2단계 진화";
                    elements[(int)type].txt_Explain.text = "확률";
                }
                else
                {
                    elements[(int)type].txt_Name.text = "Second-level evolution";
                    elements[(int)type].txt_Explain.text = "Probability";
                }
                currentLevel = PlayerData.GetUpgradeLevel(UpgradeCategory.DoubleEvolution) + 1;
                if (PlayerData.GetUpgradeLevel(UpgradeCategory.DoubleEvolution) == 0)
                {
                    elements[(int)type].txt_Level.text = string.Empty;
                    elements[(int)type].txt_Amount.text = string.Empty;
                }
                else
                {
                    elements[(int)type].txt_Level.text = "Lv." + PlayerData.GetUpgradeLevel(UpgradeCategory.DoubleEvolution);
                    elements[(int)type].txt_Amount.text = "1/" + PlayerData.upgrade_DoubleEvolutionRate;
                }
                break;

            case UpgradeCategory.TripleEvolution:
                if (PlayerData.Language == LanguageType.Korean)
                {
                    elements[(int)type].txt_Name.text = "3단계 진화";
                    elements[(int)type].txt_Explain.text = "확률";
                }
                else
                {
                    elements[(int)type].txt_Name.text = "Third-level evolution";
                    elements[(int)type].txt_Explain.text = "Probability";
                }
                currentLevel = PlayerData.GetUpgradeLevel(UpgradeCategory.TripleEvolution) + 1;
                if (PlayerData.GetUpgradeLevel(UpgradeCategory.TripleEvolution) == 0)
                {
                    elements[(int)type].txt_Level.text = string.Empty;
                    elements[(int)type].txt_Amount.text = string.Empty;
                }
                else
                {
                    elements[(int)type].txt_Level.text = "Lv." + PlayerData.GetUpgradeLevel(UpgradeCategory.TripleEvolution);
                    elements[(int)type].txt_Amount.text = "1/" + PlayerData.upgrade_TripleEvolutionRate;
                }
                break;

            case UpgradeCategory.SpecialHeart:
                if (PlayerData.Language == LanguageType.Korean)
                {
                    elements[(int)type].txt_Name.text = "스페셜 하트";
                    elements[(int)type].txt_Explain.text = "일정 확률로 보석을 가진 하트를 창조";
                }
                else
                {
                    elements[(int)type].txt_Name.text = "Special Heart";
                    elements[(int)type].txt_Explain.text = "Probability of creating Heart with a gem";
                }
                currentLevel = PlayerData.GetUpgradeLevel(UpgradeCategory.SpecialHeart) + 1;
                if (PlayerData.GetUpgradeLevel(UpgradeCategory.SpecialHeart) == 0)
                {
                    elements[(int)type].txt_Level.text = string.Empty;
                    elements[(int)type].txt_Amount.text = string.Empty;
                }
                else
                {
                    elements[(int)type].txt_Level.text = "Lv." + PlayerData.GetUpgradeLevel(UpgradeCategory.SpecialHeart);
                    elements[(int)type].txt_Amount.text = "1/" + PlayerData.upgrade_SpecialRate;
                }
                break;

            default:
                Debug.LogError("Error - Unknown Type : " + type.ToString());
                break;
        }
        #endregion

        // Asks for the state at the next level, not the current one; the result picks the overlay
        // in the switch below.
        LevelUpCondition condition = FormulaDerivator.CheckCondition_Upgrade(type, currentLevel);

        // currentLevel 1 means nothing is bought yet, so the button reads as unlocking. Both
        // branches show the same cost entry, read from upgrade_Cost by category index.
        if (currentLevel == 1)
        {
            if (PlayerData.Language == LanguageType.Korean)
            {
                elements[(int)type].txt_LevelUp.text = "사용하기";
            }
            else
            {
                elements[(int)type].txt_LevelUp.text = "Unlock";
            }
            elements[(int)type].txt_Cost.text = PlayerData.upgrade_Cost[(int)type].ToString();
        }
        else
        {
            if (PlayerData.Language == LanguageType.Korean)
            {
                elements[(int)type].txt_LevelUp.text = "레벨 업";
            }
            else
            {
                elements[(int)type].txt_LevelUp.text = "Level Up";
            }
            elements[(int)type].txt_Cost.text = PlayerData.upgrade_Cost[(int)type].ToString();
        }


        switch (condition)
        {
            case LevelUpCondition.AlreadyMaxLvl:
                // Overrides the "Lv.N" text set above, which is why this switch runs after the
                // per-category switch.
                elements[(int)type].txt_Level.text = "MAX";
                elements[(int)type].txt_Condition.text = "MAX";
                elements[(int)type].ConditionSetActive(true);
                elements[(int)type].go_Locker.SetActive(false);
                break;
            case LevelUpCondition.ConditionNotSatisfied:
                if (PlayerData.Language == LanguageType.Korean)
                {
                    // The leading newline puts the required Tear level on its own line; the
                    // requirement comes from upgrade_NeedLevel by category index.
                    elements[(int)type].txt_Condition.text = "\n눈물 Lv." + PlayerData.upgrade_NeedLevel[(int)type];
                }
                else
                {
                    elements[(int)type].txt_Condition.text = "\nTear Lv." + PlayerData.upgrade_NeedLevel[(int)type];
                }
                elements[(int)type].ConditionSetActive(true);
                break;
            // Lack of Jewel shows no overlay here; it is reported only when the button is pressed,
            // through the message in OnClickLevelUp.
            case LevelUpCondition.NotEnoughCost:
            case LevelUpCondition.CanLvlUp:
                elements[(int)type].ConditionSetActive(false);
                break;
            default:
                Debug.LogError("Error - Unknown Condition : " + condition.ToString());
                break;
        }
    }

    /// <summary>
    /// index is the category index of the pressed row. The cost is read and deducted before
    /// UpgradeLevelUp, so the charge is the price shown for the level being bought. The row is
    /// rebuilt in both branches, so after a purchase it shows the new level, cost and state from
    /// PlayerData.
    /// </summary>
    public void OnClickLevelUp(int index)
    {
        if (PlayerData.Jewel >= PlayerData.upgrade_Cost[index])
        {
            PlayerData.Jewel -= PlayerData.upgrade_Cost[index];
            IconEffecting(index);
            PlayerData.UpgradeLevelUp(index);
        }
        else
        {
            GlobalMessageSystem.instance.ShowMessage(GlobalMessageType.NotEnoughJewel);
        }
        EachElementSet((UpgradeCategory)index);
    }

    /// <summary>
    /// Stopping the earlier routine first keeps a single fade acting on the shared iconEffect when
    /// clicks come quickly.
    /// </summary>
    void IconEffecting(int index)
    {
        if (effectRoutine != null) StopCoroutine(effectRoutine);
        effectRoutine = StartCoroutine(IconEffectRoutine(index));
    }

    /// <summary>
    /// Reparents the shared image under the clicked row's icon, centres it, then fades it over
    /// about half a second. Alpha is timer times 1.5: after a 0.02 s frame the timer is 0.48 and
    /// alpha 0.72, falling toward 0. The loop ends on the first frame the timer drops below zero,
    /// after that frame's alpha is set. The image stays active under that icon until the next
    /// effect moves it.
    /// </summary>
    IEnumerator IconEffectRoutine(int index)
    {
        iconEffect.gameObject.SetActive(true);
        iconEffect.transform.SetParent(elements[index].img_Icon.transform);
        iconEffect.transform.localPosition = Vector3.zero;
        float timer = 0.5f;
        while (true)
        {
            timer -= Time.deltaTime;
            iconEffect.color = new Color(1, 1, 1, timer * 1.5f);
            if (timer < 0)
            {
                break;
            }
            yield return null;
        }
    }
}
