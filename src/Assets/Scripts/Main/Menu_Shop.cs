/*
 * Drives the shop menu's ten fixed rows. Row 0 trades HP for 20 gems, rows 1 and 2 grant gems or
 * HP after a video ad, and rows 3 to 9 start in-app purchases by product ID. Rows 0 to 2 each have
 * a remaining cooldown held in this class. Init loads those cooldowns from PlayerPrefs minus the
 * elapsed span from AttendanceSystem, and hands any still running to CryingUISystem's store
 * routines along with the matching row. The HP figure for rows 0 and 2 is the current tear cost
 * scaled by 12 below tear level 500, and by 8 from then on.
 */
using UnityEngine;
using System.Collections;

public class Menu_Shop : MainMenu
{
    public UnityEngine.UI.Image iconEffect;
    /// <summary>
    /// Row count. The elements array is sized by it, and AllElementSet covers indices 0 to 9.
    /// </summary>
    public const int storeElementCount = 10;
    /// <summary>
    /// Value written into the matching remaining cooldown when row 0, 1 or 2 is used.
    /// </summary>
    public const int coolTimeJewel = 180;
    public const int coolTimeHp = 180;
    public const int coolTimeChange = 180;
    
    /// <summary>
    /// Remaining cooldowns. A value above zero keeps the row's condition overlay on and makes
    /// OnClickPurchase ignore that row.
    /// </summary>
    public int remainCoolTimeJewel = 0;
    public int remainCoolTimeHp = 0;
    public int remainCoolTimeChange = 0;

    public Element_Shop[] elements = new Element_Shop[storeElementCount];
    private Coroutine effectRoutine;

    public override void Init()
    {
        int timeSpan = AttendanceSystem.GetTimeSpan();
        // Saved values are reduced by the span from GetTimeSpan. A saved 180 with a span of 50
        // leaves 130, which restarts the routine below. A span of 200 gives -20, which is clamped
        // to 0.
        remainCoolTimeJewel = PlayerPrefs.GetInt("cool_jw", 0) - timeSpan;
        remainCoolTimeHp = PlayerPrefs.GetInt("cool_hp", 0) - timeSpan;
        remainCoolTimeChange = PlayerPrefs.GetInt("cool_cg", 0) - timeSpan;
        if (remainCoolTimeChange <= 0)
        {
            remainCoolTimeChange = 0;
        }
        else
        {
            // Only a cooldown still running after the span restarts its routine. Each routine gets
            // its own row: row 0 for the exchange, row 1 for the gem ad and row 2 for the HP ad.
            CryingUISystem.instance.StartStoreChangeRoutine(elements[0]);
        }

        if (remainCoolTimeJewel <= 0)
        {
            remainCoolTimeJewel = 0;
        }
        else
        {
            CryingUISystem.instance.StartStoreJewelRoutine(elements[1]);
        }

        if (remainCoolTimeHp <= 0)
        {
            remainCoolTimeHp = 0;
        }
        else
        {
            CryingUISystem.instance.StartStoreHeartRoutine(elements[2]);
        }
                
        AllElementSet();
    }

    public override void OnSelected()
    {
        base.OnSelected();

        AllElementSet();
    }

    private void AllElementSet()
    {
        for (int i = 0; i < storeElementCount; ++i)
        {
            EachElementSet(i);
        }
    }

    /// <summary>
    /// Sets one row's name, cost text and condition overlay. Indices outside 0 to 9 match no case
    /// and leave the row unchanged.
    /// </summary>
    private void EachElementSet(int index)
    {
        switch (index)
        {
            case 0:
                SimpleHP Price = PlayerData.tear_Cost.Clone();
                // Tear cost is multiplied by 12 below tear level 500 and by 8 at 500 and above.
                // For example, a tear cost of 1000 gives 12000 at level 499 and 8000 at level 500.
                if (PlayerData.Tear_Level < 500)
                    Price.Mult(12);
                else
                    Price.Mult(8);
                
                if (PlayerData.Language == LanguageType.Korean)
                {
                    elements[index].txt_Name.text = "보석 20개 교환";
                }
                else
                {
                    elements[index].txt_Name.text = "20 Gems";
                }
                elements[index].txt_Cost.text = Price.ToString();

                // The overlay marks the exchange as still cooling down.
                if (remainCoolTimeChange > 0)
                {
                    elements[index].ConditionSetActive(true);
                }
                else
                {
                    elements[index].ConditionSetActive(false);
                }
                break;
            case 1:
                if (PlayerData.Language == LanguageType.Korean)
                {
                    elements[index].txt_Name.text = "보석 20개 받기";
                    elements[index].txt_Cost.text = "광고 시청";
                }
                else
                {
                    elements[index].txt_Name.text = "20 Gems";
                    elements[index].txt_Cost.text = "Watch Video";
                }

                if (remainCoolTimeJewel > 0)
                {
                    elements[index].ConditionSetActive(true);
                }
                else
                {
                    elements[index].ConditionSetActive(false);
                }
                break;
            case 2:
                // Uses the same scaling as the exchange price, so the HP reward shown here equals
                // what row 0 charges.
                SimpleHP rewardHp = PlayerData.tear_Cost.Clone();
                if (PlayerData.Tear_Level < 500)
                    rewardHp.Mult(12);
                else
                    rewardHp.Mult(8);

                if (PlayerData.Language == LanguageType.Korean)
                {
                    elements[index].txt_Name.text = "치유력 " + rewardHp + " 받기";
                    elements[index].txt_Cost.text = "광고 시청";
                }
                else
                {
                    elements[index].txt_Name.text = rewardHp + " Healing Power";
                    elements[index].txt_Cost.text = "Watch Video";
                }
                elements[index].ConditionSetActive(false);

                if (remainCoolTimeHp > 0)
                {
                    elements[index].ConditionSetActive(true);
                }
                else
                {
                    elements[index].ConditionSetActive(false);
                }
                break;
            case 3:
                if (PlayerData.Language == LanguageType.Korean)
                {
                    elements[index].txt_Name.text = "보석 200개 구매";
                }
                else
                {
                    elements[index].txt_Name.text = "Buy 200 Gems";
                }
                // Rows 3 to 9 show fixed dollar prices and never show the overlay. OnClickPurchase
                // maps each of them to a product ID in the same order.
                elements[index].txt_Cost.text = "$0.99";
                elements[index].ConditionSetActive(false);
                break;
            case 4:
                if (PlayerData.Language == LanguageType.Korean)
                {
                    elements[index].txt_Name.text = "보석 500개 구매";
                }
                else
                {
                    elements[index].txt_Name.text = "Buy 500 Gems";
                }
                elements[index].txt_Cost.text = "$1.99";
                elements[index].ConditionSetActive(false);
                break;
            case 5:
                if (PlayerData.Language == LanguageType.Korean)
                {
                    elements[index].txt_Name.text = "보석 1500개 구매";
                }
                else
                {
                    elements[index].txt_Name.text = "Buy 1500 Gems";
                }
                elements[index].txt_Cost.text = "$4.99";
                elements[index].ConditionSetActive(false);
                break;
            case 6:
                if (PlayerData.Language == LanguageType.Korean)
                {
                    elements[index].txt_Name.text = "보석 3500개 구매";
                }
                else
                {
                    elements[index].txt_Name.text = "Buy 3500 Gems";
                }
                elements[index].txt_Cost.text = "$9.99";
                elements[index].ConditionSetActive(false);
                break;
            case 7:
                if (PlayerData.Language == LanguageType.Korean)
                {
                    elements[index].txt_Name.text = "보석 8000개 구매";
                }
                else
                {
                    elements[index].txt_Name.text = "Buy 8000 Gems";
                }
                elements[index].txt_Cost.text = "$19.99";
                elements[index].ConditionSetActive(false);
                break;
            case 8:
                if (PlayerData.Language == LanguageType.Korean)
                {
                    elements[index].txt_Name.text = "보석 24000개 구매";
                }
                else
                {
                    elements[index].txt_Name.text = "Buy 24000 Gems";
                }
                elements[index].txt_Cost.text = "$49.99";
                elements[index].ConditionSetActive(false);
                break;
            case 9:
                if (PlayerData.Language == LanguageType.Korean)
                {
                    elements[index].txt_Name.text = "보석 50000개 구매";
                }
                else
                {
                    elements[index].txt_Name.text = "Buy 50000 Gems";
                }
                elements[index].txt_Cost.text = "$79.99";
                elements[index].ConditionSetActive(false);
                break;
        }
    }

    /// <summary>
    /// Ad reward callback for row 1. It adds 20 gems, then sets the gem cooldown and starts its
    /// routine on row 1.
    /// </summary>
    private void RewardCallback_Jewel()
    {
        PlayerData.Jewel += 20;
        remainCoolTimeJewel = coolTimeJewel;
        CryingUISystem.instance.StartStoreJewelRoutine(elements[1]);
    }

    private void RewardCallback_Heart()
    {
        // The reward is recomputed when the callback runs, so it follows the tear level at that
        // moment rather than the one shown when the row was drawn.
        SimpleHP rewardHp = PlayerData.tear_Cost.Clone();
        if (PlayerData.Tear_Level < 500)
            rewardHp.Mult(12);
        else
            rewardHp.Mult(8);

        PlayerData.GainHp(rewardHp);
        CryingUISystem.instance.RefreshTotal();
        remainCoolTimeHp = coolTimeHp;
        CryingUISystem.instance.StartStoreHeartRoutine(elements[2]);
    }

    /// <summary>
    /// Dispatches a row click. Rows 0 to 2 do nothing while their cooldown is above zero, and
    /// indices outside 0 to 9 do nothing.
    /// </summary>
    public void OnClickPurchase(int index)
    {
        switch (index)
        {
            case 0:
                if (remainCoolTimeChange <= 0)
                {
                    SimpleHP Price = PlayerData.tear_Cost.Clone();
                    if (PlayerData.Tear_Level < 500)
                        Price.Mult(12);
                    else
                        Price.Mult(8);

                    // Gems and the cooldown are granted only after ConsumeHP succeeds. A failed
                    // payment shows the not-enough-HP message and leaves the cooldown at zero.
                    if (PlayerData.ConsumeHP(Price))
                    {
                        IconEffecting(index);
                        PlayerData.Jewel += 20;
                        remainCoolTimeChange = coolTimeChange;
                        CryingUISystem.instance.StartStoreChangeRoutine(elements[0]);
                    }
                    else
                    {
                        GlobalMessageSystem.instance.ShowMessage(GlobalMessageType.NotEnoughHp);
                    }
                }
                
                break;
            case 1:
                if (remainCoolTimeJewel <= 0)
                {
                    // The gems are not given here. RewardCallback_Jewel is wrapped in a GiveReward
                    // delegate handed to AdSystem.ShowAd, and that callback grants them.
                    GiveReward reward = new GiveReward(this.RewardCallback_Jewel);
                    AdSystem.ShowAd(reward);
                }
                break;
            case 2:
                if (remainCoolTimeHp <= 0)
                {
                    GiveReward reward = new GiveReward(this.RewardCallback_Heart);
                    AdSystem.ShowAd(reward);
                }
                break;
            case 3:
                // Rows 3 to 9 pass their product ID to IAPManager; no gems are added in this
                // method.
                IAPManager.instance.BuyProductID("nk2gems_200");
                break;
            case 4:
                IAPManager.instance.BuyProductID("nk2gems_500");
                break;
            case 5:
                IAPManager.instance.BuyProductID("nk2gems_1500");
                break;
            case 6:
                IAPManager.instance.BuyProductID("nk2gems_3500");
                break;
            case 7:
                IAPManager.instance.BuyProductID("nk2gems_8000");
                break;
            case 8:
                IAPManager.instance.BuyProductID("nk2gems_24000");
                break;
            case 9:
                IAPManager.instance.BuyProductID("nk2gems_50000");
                break;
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

        // Alpha starts at 0.75 and falls with elapsed time until the timer drops below zero, which
        // takes about half a second.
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
