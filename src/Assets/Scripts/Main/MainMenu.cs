using UnityEngine;

/// <summary>
/// 메인 메뉴들 (눈물, 하트, 요정, 업그레이드, 상점)의 바탕
/// </summary>
public abstract class MainMenu : MonoBehaviour
{
    // 메뉴의 모든 원소를 세팅
    public abstract void Init();

    // 메뉴가 보여질 때
    public virtual void OnSelected()
    {
    }
}
