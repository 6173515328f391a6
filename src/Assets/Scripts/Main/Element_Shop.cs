using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 상점 메뉴의 한 줄
/// </summary>
public class Element_Shop : Element
{
    public Image img_Icon;
    public Text txt_Name;
    public Text txt_Cost;
    public Text txt_Condition;
}
