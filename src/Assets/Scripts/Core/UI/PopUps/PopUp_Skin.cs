/*
 * Lists skins that can be bought with jewels and then selected. EachElementSet draws one entry in
 * one of four states: owned and selected, owned but not selected, unowned below its
 * Config.skin_UnlockLevel Tear level, or unowned and purchasable with cost and bonus HP shown.
 * OnClickButton either moves the selection to an owned skin or, when jewels suffice, buys the skin
 * and grants its bonus HP, then redraws the entry. CalcBonusHp supplies one value for both the
 * +bonus label and the grant.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUp_Skin : HidablePanel
{
    public Sprite img_buttonNormal;
    public Sprite img_buttonSelect;
    public Text txt_Jewel;

    /// <summary>
    /// Sized by Config.skinVariarity; the index also selects the row of LanguageManager.skinNames
    /// and the entry in each Config skin array.
    /// </summary>
    public Element_Skin[] elements = new Element_Skin[Config.skinVariarity];

    /// <summary>
    /// Sets up the RectTransform and its resting anchored position without calling base.Awake.
    /// </summary>
    protected override void Awake()
    {
        rect = GetComponent<RectTransform>();
        originPos = rect.anchoredPosition;
    }

    #region UI
    public override void Init()
    {
        base.Init();

        AllElementSet();
    }

    protected override void Show()
    {
        base.Show();

        AllElementSet();

        // The jewel count is refreshed only here and after each click.
        txt_Jewel.text = PlayerData.Jewel.ToString();
    }
    #endregion

    #region Set Element
    public void AllElementSet()
    {
        for (int i = 0; i < elements.Length; ++i)
        {
            EachElementSet(i);
        }
    }

    public void EachElementSet(int index)
    {
        //이름은 보유 여부와 상관없이 세팅
        elements[index].txt_Name.text = LanguageManager.skinNames[index, (int)PlayerData.Language];

        //이미 보유중이라면
        if (PlayerData.HasSkin(index))
        {
            elements[index].SetCharacterDark(false);
            elements[index].go_Bonus.SetActive(false);
            elements[index].txt_Cost.text = string.Empty;

            elements[index].ConditionSetActive(false);

            //선택 되었는지 확인
            if (PlayerData.CurrentSelectedSkin == index)
            {
                elements[index].img_Button.sprite = img_buttonSelect;

                if (PlayerData.Language == LanguageType.Korean)
                    elements[index].txt_Purchase.text = "선택됨";
                else
                    elements[index].txt_Purchase.text = "Selected";
                elements[index].txt_Cost.text = string.Empty;
                elements[index].go_Jewel.SetActive(false);
            }
            else
            {
                elements[index].img_Button.sprite = img_buttonNormal;
                if (PlayerData.Language == LanguageType.Korean)
                    elements[index].txt_Purchase.text = "선택하기";
                else
                    elements[index].txt_Purchase.text = "Select";
                elements[index].txt_Cost.text = string.Empty;
                elements[index].go_Jewel.SetActive(false);
            }
        }

        //보유중이지 않다면
        else
        {
            elements[index].SetCharacterDark(true);
            int needLevel = Config.skin_UnlockLevel[index];
            // A skin stays locked only while its required level exceeds Tear_Level, so reaching
            // the level exactly allows purchase.
            if (needLevel > PlayerData.Tear_Level)
            {
                elements[index].ConditionSetActive(true);
                if(PlayerData.Language==LanguageType.Korean)
                    elements[index].txt_Condition.text = "눈물 Lv." + needLevel;
                else
                    elements[index].txt_Condition.text = "Tear Lv." + needLevel;
                elements[index].go_Bonus.SetActive(false);
            }

            //아직 레벨이 따라주지 않은 경우: 잠금 활성화 및 조건 제시
            //레벨 달성된 경우: 가격 및 가격 세팅
            else
            {
                elements[index].ConditionSetActive(false);
                elements[index].txt_Purchase.text = string.Empty;
                elements[index].txt_Cost.text = Config.skin_Cost[index].ToString();
                elements[index].go_Jewel.SetActive(true);
                elements[index].go_Bonus.SetActive(true);
                elements[index].txt_Bonus.text = "+" + CalcBonusHp(index).ToString();
            }
        }
    }
    #endregion

    #region Click Event
    public void OnClickButton(int index)
    {
        //이미 보유 중인 스킨이라면: 해당 스킨 선택
        if (PlayerData.HasSkin(index))
        {
            //기존에 선택되어 있던 스킨 다시 선택하기로 표시
            //기존에 선택된 스킨 판넬의 버튼을 다시 선택하라는 버튼으로 변경
            if (PlayerData.Language == LanguageType.Korean)
                elements[PlayerData.CurrentSelectedSkin].txt_Purchase.text = "선택하기";
            else
                elements[PlayerData.CurrentSelectedSkin].txt_Purchase.text = "Select";
            elements[PlayerData.CurrentSelectedSkin].img_Button.sprite = img_buttonNormal;

            // The previously selected entry must be reset before this assignment, because it is
            // located through CurrentSelectedSkin.
            PlayerData.CurrentSelectedSkin = index;

            //새로운 스킨 선택 표시
            //새로 선택된 스킨 판넬의 버튼을 그렇데 선택되었다는 버튼으로 변경
            if (PlayerData.Language == LanguageType.Korean)
                elements[PlayerData.CurrentSelectedSkin].txt_Purchase.text = "선택됨";
            else
                elements[PlayerData.CurrentSelectedSkin].txt_Purchase.text = "Selected";
            elements[PlayerData.CurrentSelectedSkin].img_Button.sprite = img_buttonSelect;
        }

        //구매하지 않았다면: 돈 차감 및 스킨 해금
        else
        {
            //돈이 충분하다면
            if (PlayerData.Jewel >= Config.skin_Cost[index])
            {
                // Buys only when Jewel is at least the cost; with too few jewels only the redraw
                // below happens.
                PlayerData.Jewel -= Config.skin_Cost[index];
                PlayerData.GainSkin(index);
                PlayerData.GainHp(CalcBonusHp(index));
            }
        }

        txt_Jewel.text = PlayerData.Jewel.ToString();

        // Redraws only the clicked entry; the previously selected entry was updated directly
        // above.
        EachElementSet(index);
    }
    #endregion

    /// <summary>
    /// Multiplies a clone of hpPerCry_Original by this skin's factor from Config.skin_Bonus, so the
    /// shown +bonus and the HP granted on purchase come from one calculation.
    /// </summary>
    private SimpleHP CalcBonusHp(int index)
    {
        SimpleHP hp = PlayerData.hpPerCry_Original.Clone();
        hp.Mult(Config.skin_Bonus[index]);
        return hp;
    }
}
