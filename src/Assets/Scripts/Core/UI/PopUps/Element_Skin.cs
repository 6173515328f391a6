using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 스킨 팝업의 한 칸
/// </summary>
public class Element_Skin : Element
{
    public Image img_Character;
    public Text txt_Name;
    public Image img_Button;
    public Text txt_Purchase;
    public Text txt_Cost;
    public GameObject go_Jewel;
    public GameObject go_Bonus;
    public Text txt_Bonus;

    public Text txt_Condition;

    // 보유하지 않은 스킨의 캐릭터는 어둡게
    public void SetCharacterDark(bool isDark)
    {
        img_Character.color = isDark ? new Color(0.5f, 0.5f, 0.5f, 1f) : Color.white;
    }
}
