using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 퀘스트 팝업의 한 줄
/// </summary>
public class Element_Quest : Element
{
    public Text txt_Explain;
    public Text txt_Reward;
    public Text txt_Progress;
    public Image img_ProgressBar;
    public GameObject go_Block;
    public Text txt_Block;
}
