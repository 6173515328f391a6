using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 눈물 메뉴의 한 줄 (눈물 레벨, 스킬)
/// </summary>
public class Element_Tear : Element
{
    public Image img_Icon;
    public Text txt_Name;
    public Text txt_Level;
    public Text txt_Explain;
    public Text txt_LevelUp;
    public Text txt_Cost;
    public GameObject heart;
    public GameObject locker;
    public Text txt_Condition;
}
