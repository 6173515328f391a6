/*
 * A panel shown and hidden by moving its anchored position between the one recorded in Awake and a
 * point far off-screen. Start hides it, and the static Show and Hide call the virtual versions so
 * subclasses can extend them. On application quit it runs the OnGameQuit hook and then saves
 * PlayerPrefs.
 */
using UnityEngine;

/// <summary>
/// 화면 밖으로 숨겼다가 원래 자리로 보여주는 패널
/// </summary>
public class HidablePanel : MonoBehaviour
{
    /// <summary>
    /// Hiding moves the panel out of view rather than deactivating it, so it keeps running.
    /// </summary>
    private static readonly Vector2 hidePos = new Vector2(-10000f, 0f);

    protected RectTransform rect;
    protected Vector2 originPos;    // 보여줄 때의 자리
    protected bool isShowed;

    protected virtual void Awake()
    {
        rect = GetComponent<RectTransform>();
        originPos = rect.anchoredPosition;
        isShowed = false;
    }

    private void Start()
    {
        Init();
    }

    public virtual void Init()
    {
        rect.anchoredPosition = hidePos;
        isShowed = false;
    }

    protected virtual void Show()
    {
        rect.anchoredPosition = originPos;
        isShowed = true;
    }

    protected virtual void Hide()
    {
        rect.anchoredPosition = hidePos;
        isShowed = false;
    }

    public static void Show(HidablePanel panel)
    {
        panel.Show();
    }

    public static void Hide(HidablePanel panel)
    {
        panel.Hide();
    }

    public bool IsShow()
    {
        return isShowed;
    }

    // 닫기 버튼
    public void OnClickClose()
    {
        Hide();
    }

    public virtual void OnGameQuit()
    {
    }

    private void OnApplicationQuit()
    {
        // The hook runs before the save, so anything subclasses write to PlayerPrefs in it is
        // saved too.
        OnGameQuit();
        PlayerPrefs.Save();
    }
}
