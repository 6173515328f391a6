/*
 * Runs the costume collection popup, where Jewel buys hats, staffs and wings and bought pieces are
 * equipped on the selected unlocked fairy. Show sets the blocker, picks a starting fairy and calls
 * AllElementSet, which fills every costume row, then the localized labels, then the fairy preview
 * through RefreshFairy. currentSelectedFairy is the shared state: the arrow buttons move it
 * between unlocked fairies, and the Equip and Refresh methods read it. Each purchase spends Jewel,
 * records the piece, grants an HP bonus from CalcBonus, blinks the bonus label and redraws that
 * row, up to 10 purchases per piece.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PopUp_Collection : HidablePanel
{
    /// <summary>
    /// Active while no fairy is unlocked (unlockFairyCount below 1); set again on every Show.
    /// </summary>
    public GameObject blocker;

    public Element_Collection[] hatElements;
    public Element_Collection[] staffElements;
    public Element_Collection[] wingElements;

    public Text txt_Hat;
    public Text txt_Staff;
    public Text txt_Wings;

    public Text[] txt_Default;

    public Text txt_FairyName;
    public Image img_Fairy;


    public Image img_Hat;
    public Image img_Staff;
    public Image img_WingL;
    public Image img_WingR;

    /// <summary>
    /// Index into the fairy arrays; 0 also doubles as the value that makes Show search for the
    /// first unlocked fairy.
    /// </summary>
    private int currentSelectedFairy = 0;

    /// <summary>
    /// Label currently blinking, remembered so it can be restored to white when another blink
    /// interrupts it.
    /// </summary>
    private Text recentBlinkText;
    private Coroutine textBlinkRoutine;

    public Image btnimg_Hat;
    public Image btnimg_Staff;
    public Image btnimg_Wing;

    public Sprite sprite_btnNormal;
    public Sprite sprite_btnSelected;

    public GameObject hatScroll;
    public GameObject staffScroll;
    public GameObject wingScroll;

    protected override void Show()
    {
        base.Show();
        if (PlayerData.unlockFairyCount < 1)
        {
            blocker.SetActive(true);
        }
        else
        {
            blocker.SetActive(false);
        }
        // Runs whenever index 0 is selected. If fairy 0 is unlocked, the scan stops there at once;
        // otherwise it moves to the first fairy with level above 0. With none unlocked, the index
        // stays 0.
        if (currentSelectedFairy == 0)
        {
            for (int i = 0; i < Config.fairyVariarity; i++)
            {
                if (PlayerData.GetFairyLevel(i) > 0)
                {
                    currentSelectedFairy = i;
                    break;
                }
            }
        }
        AllElementSet();
    }

    /// <summary>
    /// All costume rows are filled before RefreshFairy, which touches only the fairy name and
    /// preview images.
    /// </summary>
    public void AllElementSet()
    {
        for (int i = 0; i < hatElements.Length; i++)
        {
            SetElement_Hat(i);
        }
        for (int i = 0; i < staffElements.Length; i++)
        {
            SetElement_Staff(i);
        }
        for (int i = 0; i < wingElements.Length; i++)
        {
            SetElement_Wing(i);
        }

        if (PlayerData.Language == LanguageType.Korean)
        {
            this.txt_Hat.text = "모자";
            this.txt_Staff.text = "지팡이";
            this.txt_Wings.text = "날개";
            for (int i = 0; i < txt_Default.Length; i++)
            {
                this.txt_Default[i].text = "기본";
            }
        }
        else
        {
            this.txt_Hat.text = "Hat";
            this.txt_Staff.text = "Wand";
            this.txt_Wings.text = "Wings";
            for (int i = 0; i < txt_Default.Length; i++)
            {
                this.txt_Default[i].text = "Basic";
            }
        }
        RefreshFairy();
    }

    public void SetElement_Hat(int index)
    {
        // Ten total purchases is the cap. At the cap the row shows its condition overlay and hides
        // the bonus label; below it, the label shows the HP the next purchase would grant. The
        // count text shows GetCostumeRemainCount over 10, not the total.
        if (PlayerData.GetCostumeTotalCount(CostumeType.Hat, index) >= 10)
        {
            hatElements[index].go_Condition.SetActive(true);
            hatElements[index].txt_Bonus.gameObject.SetActive(false);
        }
        else
        {
            hatElements[index].go_Condition.SetActive(false);
            hatElements[index].txt_Bonus.text = "+" + CalcBonus(Config.hat_Cost[index]);
        }
        hatElements[index].img_Icon.sprite = FairyManager.instance.hats[index];
        hatElements[index].txt_Cost.text = Config.hat_Cost[index].ToString();
        hatElements[index].txt_Count.text = PlayerData.GetCostumeRemainCount(CostumeType.Hat, index) + " / " + 10;
    }
    public void SetElement_Staff(int index)
    {
        if (PlayerData.GetCostumeTotalCount(CostumeType.Staff, index) >= 10)
        {
            staffElements[index].go_Condition.SetActive(true);
            staffElements[index].txt_Bonus.gameObject.SetActive(false);
        }
        else
        {
            staffElements[index].go_Condition.SetActive(false);
            staffElements[index].txt_Bonus.text = "+" + CalcBonus(Config.staff_Cost[index]);
        }
        staffElements[index].img_Icon.sprite = FairyManager.instance.staffs[index];
        staffElements[index].txt_Cost.text = Config.staff_Cost[index].ToString();
        staffElements[index].txt_Count.text = PlayerData.GetCostumeRemainCount(CostumeType.Staff, index) + " / " + 10;
    }
    public void SetElement_Wing(int index)
    {
        if (PlayerData.GetCostumeTotalCount(CostumeType.Wing, index) >= 10)
        {
            wingElements[index].go_Condition.SetActive(true);
            wingElements[index].txt_Bonus.gameObject.SetActive(false);
        }
        else
        {
            wingElements[index].go_Condition.SetActive(false);
            wingElements[index].txt_Bonus.text = "+" + CalcBonus(Config.wing_Cost[index]);
        }
        // Wing rows carry two icons, the left and right wing sprites for the same index.
        wingElements[index].img_Icon.sprite = FairyManager.instance.wingsL[index];
        wingElements[index].img_Icon2.sprite = FairyManager.instance.wingsR[index];
        wingElements[index].txt_Cost.text = Config.wing_Cost[index].ToString();
        wingElements[index].txt_Count.text = PlayerData.GetCostumeRemainCount(CostumeType.Wing, index) + " / " + 10;
    }

    /// <summary>
    /// Needs at least two unlocked fairies to move. The search steps forward and wraps past the
    /// end: with fairyVariarity 5 and fairy 4 selected, i goes to 5 and wraps to 0. The loop ends
    /// only on a fairy whose level is above 0, so unlockFairyCount must agree with GetFairyLevel.
    /// </summary>
    public void OnClickRight()
    {
        SoundManager.instance.PlayFx(SoundManager.instance.sfx_UITap);
        if (PlayerData.unlockFairyCount < 2)
        {
            return;
        }

        int i = currentSelectedFairy;
        while (true)
        {
            i++;
            if (i >= Config.fairyVariarity)
            {
                i -= Config.fairyVariarity;
            }
            if (PlayerData.GetFairyLevel(i) > 0)
            {
                break;
            }
        }
        currentSelectedFairy = i;

        RefreshFairy();
    }

    /// <summary>
    /// Mirror of OnClickRight stepping backward: from fairy 0, i becomes -1 and wraps to
    /// fairyVariarity minus 1.
    /// </summary>
    public void OnClickLeft()
    {
        SoundManager.instance.PlayFx(SoundManager.instance.sfx_UITap);
        if (PlayerData.unlockFairyCount < 2)
        {
            return;
        }

        int i = currentSelectedFairy;
        while (true)
        {
            i--;
            if (i < 0)
            {
                i += Config.fairyVariarity;
            }
            if (PlayerData.GetFairyLevel(i) > 0)
            {
                break;
            }
        }
        currentSelectedFairy = i;

        RefreshFairy();
    }

    void RefreshFairy()
    {
        // Names are looked up by fairy index and the numeric value of the current language.
        txt_FairyName.text = LanguageManager.fairyName[currentSelectedFairy, (int)PlayerData.Language];
        img_Fairy.sprite = FairyManager.instance.fairySprite[currentSelectedFairy];

        RefreshHat();
        RefreshStaff();
        RefreshWing();
    }

    void RefreshHat()
    {
        int hatIndex = PlayerData.Collection_GetEquip(currentSelectedFairy, CostumeType.Hat);
        // -1 means no hat is equipped. There is no default hat sprite, so the image is made fully
        // transparent and the old sprite stays in place. A later equip sets the colour back to
        // white.
        if (hatIndex == -1)
        {
            img_Hat.color = new Color(0, 0, 0, 0);
        }
        else
        {
            img_Hat.color = Color.white;
            img_Hat.sprite = FairyManager.instance.hats[hatIndex];
        }
    }
    void RefreshStaff()
    {
        int staffIndex = PlayerData.Collection_GetEquip(currentSelectedFairy, CostumeType.Staff);
        if (staffIndex == -1)
        {
            // Unlike the hat, staff and wings fall back to default sprites when nothing is
            // equipped.
            img_Staff.sprite = FairyManager.instance.defaultStaff;
        }
        else
        {
            img_Staff.sprite = FairyManager.instance.staffs[staffIndex];
        }
    }
    void RefreshWing()
    {
        int wingIndex = PlayerData.Collection_GetEquip(currentSelectedFairy, CostumeType.Wing);
        if (wingIndex == -1)
        {
            img_WingL.sprite = FairyManager.instance.defaultWingL;
            img_WingR.sprite = FairyManager.instance.defaultWingR;
        }
        else
        {
            img_WingL.sprite = FairyManager.instance.wingsL[wingIndex];
            img_WingR.sprite = FairyManager.instance.wingsR[wingIndex];
        }
    }

    /// <summary>
    /// Restoring the previous label to white first matters, because stopping its routine mid-fade
    /// would leave it partly transparent.
    /// </summary>
    void TextBlink(Text targetText)
    {
        if (recentBlinkText != null)
        {
            recentBlinkText.color = Color.white;
        }
        recentBlinkText = targetText;
        if (textBlinkRoutine != null) StopCoroutine(textBlinkRoutine);
        textBlinkRoutine = StartCoroutine(TextBlinkRoutine(targetText));
    }

    /// <summary>
    /// Starts fully transparent, then each frame closes 10 percent of the remaining gap to white:
    /// alpha goes 0, 0.1, 0.19, 0.271. After one second the colour snaps to white, so a completed
    /// run ends at exact white.
    /// </summary>
    IEnumerator TextBlinkRoutine(Text targetText)
    {
        targetText.color = new Color(1, 1, 1, 0);
        float timer = 0;
        while (true)
        {
            timer += Time.deltaTime;
            if (timer > 1)
            {
                targetText.color = Color.white;
                break;
            }
            targetText.color = Color.Lerp(targetText.color, Color.white, 0.1f);
            yield return null;
        }
    }

    /// <summary>
    /// Returns without any message when the piece has 10 purchases or Jewel is short. The steps run
    /// in order: spend, record, grant the bonus, show it, blink the label and redraw the row. On
    /// the tenth purchase, SetElement_Hat hides the label that has just started blinking.
    /// </summary>
    public void OnClickPurchaseHat(int index)
    {
        if (PlayerData.GetCostumeTotalCount(CostumeType.Hat, index) >= 10) return;
        if (PlayerData.Jewel >= Config.hat_Cost[index])
        {
            PlayerData.Jewel -= Config.hat_Cost[index];
            PlayerData.AddCollection(CostumeType.Hat, index);

            SimpleHP bonusHP = CalcBonus(Config.hat_Cost[index]);

            PlayerData.GainHp(bonusHP);
            TotalHpEffect.instance.Emit(bonusHP.ToString());

            TextBlink(hatElements[index].txt_Bonus);

            SoundManager.instance.PlayFx(SoundManager.instance.sfx_Upgrade);
            SetElement_Hat(index);
        }
    }
    /// <summary>
    /// Same steps as OnClickPurchaseHat, using staff costs and rows.
    /// </summary>
    public void OnClickPurchaseStaff(int index)
    {
        if (PlayerData.GetCostumeTotalCount(CostumeType.Staff, index) >= 10) return;
        if (PlayerData.Jewel >= Config.staff_Cost[index])
        {
            PlayerData.Jewel -= Config.staff_Cost[index];
            PlayerData.AddCollection(CostumeType.Staff, index);

            SimpleHP bonusHP = CalcBonus(Config.staff_Cost[index]);

            PlayerData.GainHp(bonusHP);
            TotalHpEffect.instance.Emit(bonusHP.ToString());

            TextBlink(staffElements[index].txt_Bonus);

            SoundManager.instance.PlayFx(SoundManager.instance.sfx_Upgrade);
            SetElement_Staff(index);
        }
    }
    public void OnClickPurchaseWing(int index)
    {
        if (PlayerData.GetCostumeTotalCount(CostumeType.Wing, index) >= 10) return;
        if (PlayerData.Jewel >= Config.wing_Cost[index])
        {
            PlayerData.Jewel -= Config.wing_Cost[index];
            PlayerData.AddCollection(CostumeType.Wing, index);

            SimpleHP bonusHP = CalcBonus(Config.wing_Cost[index]);

            PlayerData.GainHp(bonusHP);
            TotalHpEffect.instance.Emit(bonusHP.ToString());

            TextBlink(wingElements[index].txt_Bonus);

            SoundManager.instance.PlayFx(SoundManager.instance.sfx_Upgrade);
            SetElement_Wing(index);
        }
    }

    /// <summary>
    /// The previous index is read before equipping so that both rows whose counts can change get
    /// their count text redrawn: the piece given up and the piece taken. A -1 on either side skips
    /// that row.
    /// </summary>
    public void EquipHat(int costumeIndex)
    {
        SoundManager.instance.PlayFx(SoundManager.instance.sfx_Upgrade);

        int prevEquipIndex = PlayerData.Collection_GetEquip(currentSelectedFairy, CostumeType.Hat);

        PlayerData.Collection_Equip(currentSelectedFairy, CostumeType.Hat, costumeIndex);

        RefreshHat();

        if (prevEquipIndex != -1) hatElements[prevEquipIndex].txt_Count.text = PlayerData.GetCostumeRemainCount(CostumeType.Hat, prevEquipIndex) + " / " + 10;
        if (costumeIndex != -1) hatElements[costumeIndex].txt_Count.text = PlayerData.GetCostumeRemainCount(CostumeType.Hat, costumeIndex) + " / " + 10;
    }
    public void EquipStaff(int costumeIndex)
    {
        SoundManager.instance.PlayFx(SoundManager.instance.sfx_Upgrade);

        int prevEquipIndex = PlayerData.Collection_GetEquip(currentSelectedFairy, CostumeType.Staff);

        PlayerData.Collection_Equip(currentSelectedFairy, CostumeType.Staff, costumeIndex);

        RefreshStaff();

        if (prevEquipIndex != -1) staffElements[prevEquipIndex].txt_Count.text = PlayerData.GetCostumeRemainCount(CostumeType.Staff, prevEquipIndex) + " / " + 10;
        if (costumeIndex != -1) staffElements[costumeIndex].txt_Count.text = PlayerData.GetCostumeRemainCount(CostumeType.Staff, costumeIndex) + " / " + 10;
    }
    public void EquipWing(int costumeIndex)
    {
        SoundManager.instance.PlayFx(SoundManager.instance.sfx_Upgrade);

        int prevEquipIndex = PlayerData.Collection_GetEquip(currentSelectedFairy, CostumeType.Wing);

        PlayerData.Collection_Equip(currentSelectedFairy, CostumeType.Wing, costumeIndex);

        RefreshWing();

        if (prevEquipIndex != -1) wingElements[prevEquipIndex].txt_Count.text = PlayerData.GetCostumeRemainCount(CostumeType.Wing, prevEquipIndex) + " / " + 10;
        if (costumeIndex != -1) wingElements[costumeIndex].txt_Count.text = PlayerData.GetCostumeRemainCount(CostumeType.Wing, costumeIndex) + " / " + 10;
    }

    /// <summary>
    /// index is cast to CostumeType; each case shows one scroll list and marks its button as
    /// selected. Any other value changes nothing.
    /// </summary>
    public void OnClickCategory(int index)
    {
        switch ((CostumeType)index)
        {
            case CostumeType.Hat:
                hatScroll.SetActive(true);
                staffScroll.SetActive(false);
                wingScroll.SetActive(false);
                btnimg_Hat.sprite = sprite_btnSelected;
                btnimg_Staff.sprite = sprite_btnNormal;
                btnimg_Wing.sprite = sprite_btnNormal;
                break;
            case CostumeType.Staff:
                hatScroll.SetActive(false);
                staffScroll.SetActive(true);
                wingScroll.SetActive(false);
                btnimg_Hat.sprite = sprite_btnNormal;
                btnimg_Staff.sprite = sprite_btnSelected;
                btnimg_Wing.sprite = sprite_btnNormal;
                break;
            case CostumeType.Wing:
                hatScroll.SetActive(false);
                staffScroll.SetActive(false);
                wingScroll.SetActive(true);
                btnimg_Hat.sprite = sprite_btnNormal;
                btnimg_Staff.sprite = sprite_btnNormal;
                btnimg_Wing.sprite = sprite_btnSelected;
                break;
        }
    }

    /// <summary>
    /// The HP bonus is hpPerCry_Original times ten times the cost, so a cost of 30 gives 300 times
    /// the base. The same value fills the row's bonus label and is granted on purchase, so the
    /// label matches the grant while the base stays unchanged.
    /// </summary>
    SimpleHP CalcBonus(int cost)
    {
        return PlayerData.hpPerCry_Original.Clone().Mult(cost * 10);
    }
}
