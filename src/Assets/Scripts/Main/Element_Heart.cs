using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 하트 메뉴의 한 줄
/// </summary>
public class Element_Heart : MonoBehaviour
{
    public Image img_Icon;
    public Text txt_Name;
    public Text txt_Level;
    public Text txt_Value;
    public Text txt_Increase;
    public Text txt_Cost;

    public GameObject go_Condition;    // 조건 가림막

    public void ConditionSetActive(bool isActive)
    {
        go_Condition.SetActive(isActive);
    }
}
