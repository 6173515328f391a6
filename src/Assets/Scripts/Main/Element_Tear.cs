using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 눈물 메뉴의 한 줄 (눈물 레벨, 스킬)
/// </summary>
public class Element_Tear : MonoBehaviour
{
    public Image img_Icon;
    public Text txt_Name;
    public Text txt_Level;
    public Text txt_Explain;
    public Text txt_LevelUp;
    public Text txt_Cost;
    public GameObject heart;
    public GameObject locker;

    public GameObject go_Condition;    // 조건 가림막, txt_Condition을 담는다
    public Text txt_Condition;

    public void ConditionSetActive(bool isActive)
    {
        go_Condition.SetActive(isActive);
    }
}
