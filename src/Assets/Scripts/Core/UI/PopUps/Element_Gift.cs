using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 선물 팝업의 한 줄
/// </summary>
public class Element_Gift : Element
{
    public Text txt_Name;
    public Text txt_Reward;
    public GameObject go_Lock;
    public Text txt_Time;
}
