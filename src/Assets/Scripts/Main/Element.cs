using UnityEngine;

/// <summary>
/// 메뉴와 팝업의 한 줄: 조건 가림막을 가진다
/// </summary>
public class Element : MonoBehaviour
{
    public GameObject go_Condition;    // 조건 가림막 (txt_Condition이 있으면 그것을 담는다)

    public void ConditionSetActive(bool isActive)
    {
        go_Condition.SetActive(isActive);
    }
}
