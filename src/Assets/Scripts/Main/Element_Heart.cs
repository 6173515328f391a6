using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 하트 메뉴의 한 줄
/// </summary>
public class Element_Heart : Element
{
    public Image img_Icon;
    public Text txt_Name;
    public Text txt_Level;
    public Text txt_Value;
    public Text txt_Increase;
    public Text txt_Cost;
}
