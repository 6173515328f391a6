/*
 * References to one upgrade row's UI; it adds fields to Element but no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 업그레이드 메뉴의 한 줄
/// </summary>
public class Element_Upgrade : Element
{
    public Image img_Icon;
    public Text txt_Name;
    public Text txt_Explain;
    public Text txt_Level;
    public Text txt_Amount;
    public Text txt_LevelUp;
    public Text txt_Cost;
    public GameObject go_Locker;
    public Text txt_Condition;
}
