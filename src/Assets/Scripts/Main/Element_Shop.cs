using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 상점 메뉴의 한 줄
/// </summary>
public class Element_Shop : MonoBehaviour
{
    public Image img_Icon;
    public Text txt_Name;
    public Text txt_Cost;

    public GameObject go_Condition;    // 조건 가림막, txt_Condition을 담는다
    public Text txt_Condition;

    public void ConditionSetActive(bool isActive)
    {
        go_Condition.SetActive(isActive);
    }
}
