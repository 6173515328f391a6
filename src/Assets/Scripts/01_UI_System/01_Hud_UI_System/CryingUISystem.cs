using UnityEngine;

/// <summary>
/// 메인 화면의 HUD: 총 치유력, 보석, 게이지, 메인 메뉴와 서브 메뉴
/// </summary>
public class CryingUISystem : MonoBehaviour
{
    public static CryingUISystem instance;

    public MainMenu[] mainMenus = new MainMenu[(int)MainMenuType.Count];

    private void Awake()
    {
        instance = this;
    }

    public void Init()
    {
    }

    public void RefreshTotal()
    {
    }

    public void RefreshJewel()
    {
    }

    public void RefreshPerCry()
    {
    }

    public void RefreshPerSecond()
    {
    }

    public void SetCryGauge(float amount)
    {
    }

    public void SetHeartGauge(float amount)
    {
    }

    public void MainNoticeOn(MainMenuType type)
    {
    }

    // 0 스킨, 1 선물, 2 퀘스트
    public void SubNoticeOn(int index)
    {
    }

    public void StartStoreChangeRoutine(Element_Shop element)
    {
    }

    public void StartStoreJewelRoutine(Element_Shop element)
    {
    }

    public void StartStoreHeartRoutine(Element_Shop element)
    {
    }

    public void OnLevel500()
    {
    }

    public void HideAnimation()
    {
    }

    public void ShowAnimation()
    {
    }

    public void HpPerSecondBlink()
    {
    }
}
