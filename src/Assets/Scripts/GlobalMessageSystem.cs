using UnityEngine;

/// <summary>
/// 화면 중앙에 잠시 띄우는 메시지
/// </summary>
public class GlobalMessageSystem : MonoBehaviour
{
    public static GlobalMessageSystem instance;

    private void Awake()
    {
        instance = this;
    }

    public void ShowMessage(GlobalMessageType type)
    {
    }
}
