/*
 * Drives the fairy upgrade menu. Init and OnSelected rebuild every fairy row from PlayerData, and
 * OnClickLevelUp changes one fairy's level and then rebuilds only that row. Each row takes one of
 * two looks based on the fairy's level. An owned fairy shows its level, HP per second, next-level
 * gain and cost. An unborn fairy is greyed out and offers birth. Korean or English text is picked
 * from PlayerData.Language on each rebuild.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Menu_Fairy : MainMenu
{
    public Image iconEffect;
    /// <summary>
    /// Sized by Config.fairyVariarity, and AllElementSet indexes it from 0 up to that count, so
    /// every slot must hold an element before Init runs.
    /// </summary>
    public Element_Fairy[] elements = new Element_Fairy[Config.fairyVariarity];

    /// <summary>
    /// Handle of the running icon fade, kept so a new fade can stop the previous one before it
    /// starts.
    /// </summary>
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

    public void AllElementSet()
    {
        for (int i = 0; i < Config.fairyVariarity; ++i)
        {
            EachElementSet(i);
        }
    }

    /// <summary>
    /// Rebuilds one row from current PlayerData. A level above zero means the fairy exists, and
    /// zero means it has not been born yet.
    /// </summary>
    public void EachElementSet(int index)
    {
        elements[index].txt_Name.text = LanguageManager.fairyName[index, (int)PlayerData.Language];

        int realLevel = PlayerData.GetFairyLevel(index);
            
        if (realLevel > 0)
        {
            elements[index].img_Icon.color = new Color(1f, 1f, 1f, 1f);
            
            elements[index].txt_Level.text = "Lv." + realLevel;

            if (PlayerData.Language == LanguageType.Korean)
            {
                elements[index].txt_Explain.text = PlayerData.fairy_HpPerSecond[index] + " / 초";
            }
            else
            {
                elements[index].txt_Explain.text = PlayerData.fairy_HpPerSecond[index] + " / sec";
            }

            elements[index].ConditionSetActive(false);

            // Next-level gain is offset by the fairy's unlock level. With an unlock level of 50
            // and level 3, GetIncreaseHpPerCry receives 54.
            SimpleHP increaseAmount = FormulaDerivator.GetIncreaseHpPerCry(Config.fairy_UnlockLevel[index] + realLevel + 1);
            elements[index].txt_LevelUp.text = "+" + increaseAmount + "\n";
            elements[index].txt_Cost.text = PlayerData.fairy_Cost[index].ToString();
            elements[index].heart.SetActive(true);
        }
        else
        {
            elements[index].img_Icon.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            elements[index].txt_Level.text = string.Empty;
            elements[index].txt_Explain.text = string.Empty;

            // The unlock requirement is shown only while the tear level is below this fairy's
            // unlock level. Once that level is reached, the row shows just the Birth button.
            if (PlayerData.Tear_Level < Config.fairy_UnlockLevel[index])
            {
                if (PlayerData.Language == LanguageType.Korean)
                {
                    elements[index].txt_Condition.text = "눈물 Lv" + Config.fairy_UnlockLevel[index];
                }
                else
                {
                    elements[index].txt_Condition.text = "Tear Lv" + Config.fairy_UnlockLevel[index];
                }
                elements[index].ConditionSetActive(true);
            }
            else
            {
                elements[index].ConditionSetActive(false);
            }
            elements[index].heart.SetActive(false);

            if (PlayerData.Language == LanguageType.Korean)
            {
                elements[index].txt_LevelUp.text = "탄생";
            }
            else
            {
                elements[index].txt_LevelUp.text = "Birth";
            }
            elements[index].txt_Cost.text = string.Empty;
        }
    }

    public void OnClickLevelUp(int index)
    {
        // Birth costs no HP. A level-0 fairy goes straight up a level, plays its spawn effect and
        // sound, and asks CryingSystem to refresh the plant.
        if (PlayerData.GetFairyLevel(index) == 0)
        {
            PlayerData.FairyLevelUp(index);
            FairyManager.instance.NewFairyEffect(index);
            EachElementSet(index);
            SoundManager.instance.PlayLowFrequencyFx(SoundManager.instance.sfx_FairyBirth);
            CryingSystem.instance.RefreshPlant();
        }
        else
        {
            // Later levels are paid in HP. The level rises and totals refresh only when ConsumeHP
            // reports success; otherwise the not-enough-HP message is shown.
            if (PlayerData.ConsumeHP(PlayerData.fairy_Cost[index]))
            {
                PlayerData.FairyLevelUp(index);
                EachElementSet(index);
                CryingUISystem.instance.RefreshTotal();
            }
            else
            {
                GlobalMessageSystem.instance.ShowMessage(GlobalMessageType.NotEnoughHp);
            }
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
        iconEffect.transform.SetParent(elements[index].img_Icon.transform);
        iconEffect.transform.localPosition = Vector3.zero;

        // Alpha starts at 0.75 (0.5 × 1.5) and falls each frame by the elapsed time times 1.5, so
        // the effect fades over roughly half a second.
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
