using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 코스튬 수집 팝업의 한 칸 (모자, 지팡이, 날개)
/// </summary>
public class Element_Collection : Element
{
    public Image img_Icon;
    public Image img_Icon2;    // 날개의 오른쪽
    public Text txt_Cost;
    public Text txt_Count;
    public Text txt_Bonus;
}
