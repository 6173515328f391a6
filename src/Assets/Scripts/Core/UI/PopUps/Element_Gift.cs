using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 선물 팝업의 한 줄
/// </summary>
public class Element_Gift : MonoBehaviour
{
    public Text txt_Name;
    public Text txt_Reward;
    public GameObject go_Lock;

    public GameObject go_Condition;    // 조건 가림막, txt_Time을 담는다
    public Text txt_Time;

    public void ConditionSetActive(bool isActive)
    {
        go_Condition.SetActive(isActive);
    }
}
