/*
 * Drives the heart upgrade menu. Init and OnSelected rebuild rows from PlayerData, and
 * OnClickLevelUp spends HP, raises one heart's level and rebuilds that row. A heart whose start
 * level is -1 is shown locked and greyed. Any other heart shows its level, next-level gain, cost
 * and its periodic HP yield.
 */
using UnityEngine;
using System.Collections;

public class Menu_Heart : MainMenu
{
    public UnityEngine.UI.Image iconEffect;
    public Element_Heart[] elements = new Element_Heart[Config.heartVariarity];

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
        // The loop starts at index 1, so it sets rows 1 through heartVariarity - 1 and leaves row
        // 0 as it is.
        for (int i = 1; i < Config.heartVariarity; ++i)
        {
            EachElementSet(i);
        }
    }

    public void EachElementSet(int index)
    {
        if (PlayerData.GetStartHeartLevel(index) == -1)
        {
            elements[index].img_Icon.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            elements[index].txt_Level.text = string.Empty;
            elements[index].ConditionSetActive(true);
            elements[index].txt_Value.text = string.Empty;
        }
        else
        {
            elements[index].img_Icon.color = Color.white;
            elements[index].txt_Level.text = "Lv." + PlayerData.GetHeartLevel(index);
            elements[index].ConditionSetActive(false);
            // Next-level gain adds the heart's start level to its level. A start level of 10 and
            // level 4 pass 15 to GetIncreaseHpPerCry.
            elements[index].txt_Increase.text = "+" + FormulaDerivator.GetIncreaseHpPerCry(PlayerData.GetHeartLevel(index) + PlayerData.GetStartHeartLevel(index) + 1);
            elements[index].txt_Cost.text = PlayerData.heart_Cost[index].ToString();

            SimpleHP increaseAmount = PlayerData.heart_Power[index].Clone();
            // Each heart yields over an interval of index × 30. For index 2 the shown value is
            // heart_Power × 60, written as that amount per 60 seconds.
            int intervalValue = index * 30;
            increaseAmount.Mult(intervalValue);

            if (PlayerData.Language == LanguageType.Korean)
            {
                elements[index].txt_Value.text = increaseAmount + " / " + intervalValue + "초";
            }
            else
            {
                elements[index].txt_Value.text = increaseAmount + " / " + intervalValue + "sec";
            }
        }
        // The name is set after the branch, so locked and unlocked rows both receive it.
        elements[index].txt_Name.text = LanguageManager.heartName[index, (int)PlayerData.Language];
    }

    public void OnClickLevelUp(int index)
    {
        // The level rises only when ConsumeHP succeeds. The row, the HP total and the icon flash
        // then refresh in that order.
        if (PlayerData.ConsumeHP(PlayerData.heart_Cost[index]))
        {
            PlayerData.HeartLevelUp(index);
            EachElementSet(index);
            CryingUISystem.instance.RefreshTotal();
            IconEffecting(index);
        }
        else
        {
            GlobalMessageSystem.instance.ShowMessage(GlobalMessageType.NotEnoughHp);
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

        float timer = 0.5f;
        while (true)
        {
            timer -= Time.deltaTime;
            iconEffect.color = new Color(1f, 1f, 1f, timer * 1.5f);
            if (timer < 0f) break;
            yield return null;
        }
    }
}
