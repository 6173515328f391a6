/*
 * The main-screen HUD singleton. Awake stores the instance and the rest position, and Init fills
 * every text from PlayerData, initializes the main menus and records the shop cooldowns. The menu
 * handlers keep at most one main menu open and clear notice dots. Coroutines count down
 * Menu_Shop's cooldowns once a second and mirror them into PlayerPrefs, slide the HUD on and off
 * screen, and flash the per-second text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 메인 화면의 HUD: 총 치유력, 보석, 게이지, 메인 메뉴와 서브 메뉴
/// </summary>
public class CryingUISystem : MonoBehaviour
{
    public static CryingUISystem instance;

    public Text txt_TotalHp;
    public Text txt_Jewel;
    public Text txt_HpPerCry;
    public Text txt_HpPerSecond;

    public Image img_CryGauge;      // 다음 눈물하트까지의 탭
    public Image img_HeartGauge;    // 모인 눈물하트 / 최대치

    public MainMenu[] mainMenus = new MainMenu[(int)MainMenuType.Count];
    public GameObject[] mainNotices = new GameObject[(int)MainMenuType.Count];

    public HidablePanel[] subMenus = new HidablePanel[5];  // 스킨, 선물, 퀘스트, 설정, 수집
    public GameObject[] subNotices = new GameObject[3];    // 스킨, 선물, 퀘스트

    private static readonly string[] storeCoolKeys = { "cool_cg", "cool_jw", "cool_hp" };

    private RectTransform rect;
    private Vector2 showPos;
    private readonly Vector2 hideOffset = new Vector2(0f, 300f);
    private Coroutine slideRoutine;

    private float blinkTimer;
    private bool blinkAlive;

    private void Awake()
    {
        instance = this;
        rect = GetComponent<RectTransform>();
        // The position at Awake is the shown position that both slide directions use.
        showPos = rect.anchoredPosition;
    }

    public void Init()
    {
        RefreshTotal();
        RefreshJewel();
        RefreshPerCry();
        RefreshPerSecond();

        for (int i = 0; i < mainMenus.Length; i++)
            mainMenus[i].Init();
        // Passing 0 to StoreCoolTime reads a cooldown without changing it. It must run after the
        // menus' Init, because it reads Menu_Shop's counters.
        for (int i = 0; i < storeCoolKeys.Length; i++)
            PlayerPrefs.SetInt(storeCoolKeys[i], StoreCoolTime(i, 0));
    }

    public void RefreshTotal()
    {
        txt_TotalHp.text = PlayerData.GetTotalHpStr();
    }

    public void RefreshJewel()
    {
        txt_Jewel.text = PlayerData.Jewel.ToString();
    }

    public void RefreshPerCry()
    {
        if (PlayerData.Language == LanguageType.Korean)
            txt_HpPerCry.text = PlayerData.hpPerCry_Processed + " / 탭";
        else
            txt_HpPerCry.text = PlayerData.hpPerCry_Processed + " / Tap";
    }

    public void RefreshPerSecond()
    {
        if (PlayerData.Language == LanguageType.Korean)
            txt_HpPerSecond.text = PlayerData.fairy_TotalHpPerSecond + " / 초";
        else
            txt_HpPerSecond.text = PlayerData.fairy_TotalHpPerSecond + " / sec";
    }

    public void SetCryGauge(float amount)
    {
        img_CryGauge.fillAmount = amount;
    }

    public void SetHeartGauge(float amount)
    {
        img_HeartGauge.fillAmount = amount;
    }

    #region Menu
    // 메인 메뉴 버튼 (MainMenuType 순서)
    public void OnClickMainMenu(int index)
    {
        SoundManager.instance.PlayFx(SoundManager.instance.sfx_UITap);

        // Only the chosen menu stays active. An index outside the array throws before OnSelected.
        for (int i = 0; i < mainMenus.Length; i++)
            mainMenus[i].gameObject.SetActive(i == index);

        mainMenus[index].OnSelected();
        mainNotices[index].SetActive(false);
    }

    public void OnClickCloseMainMenu()
    {
        SoundManager.instance.PlayFx(SoundManager.instance.sfx_UITap);

        for (int i = 0; i < mainMenus.Length; i++)
            mainMenus[i].gameObject.SetActive(false);
    }

    // 서브 메뉴 버튼: 0 스킨, 1 선물, 2 퀘스트, 3 설정, 4 수집
    public void OnClickSubMenu(int index)
    {
        SoundManager.instance.PlayFx(SoundManager.instance.sfx_UITap);

        HidablePanel.Show(subMenus[index]);
        // Only the first three sub-menus have notice dots, so setting and collection skip this.
        if (index < subNotices.Length)
            subNotices[index].SetActive(false);
    }

    public void MainNoticeOn(MainMenuType type)
    {
        mainNotices[(int)type].SetActive(true);
    }

    // 0 스킨, 1 선물, 2 퀘스트
    public void SubNoticeOn(int index)
    {
        subNotices[index].SetActive(true);
    }
    #endregion

    #region Store
    public void StartStoreChangeRoutine(Element_Shop element)
    {
        StartCoroutine(StoreCoolTimeRoutine(0, element));
    }

    public void StartStoreJewelRoutine(Element_Shop element)
    {
        StartCoroutine(StoreCoolTimeRoutine(1, element));
    }

    public void StartStoreHeartRoutine(Element_Shop element)
    {
        StartCoroutine(StoreCoolTimeRoutine(2, element));
    }

    // 0 교환, 1 보석, 2 치유력: 상점의 남은 시간을 amount만큼 줄이고 돌려준다
    private int StoreCoolTime(int index, int amount)
    {
        // This expects a Menu_Shop at the MainMenuType.Shop slot; anything else throws
        // InvalidCastException. Any index other than 0 or 1 uses the healing-power counter.
        Menu_Shop shop = (Menu_Shop)mainMenus[(int)MainMenuType.Shop];
        switch (index)
        {
            case 0: return shop.remainCoolTimeChange -= amount;
            case 1: return shop.remainCoolTimeJewel -= amount;
            default: return shop.remainCoolTimeHp -= amount;
        }
    }

    private IEnumerator StoreCoolTimeRoutine(int index, Element_Shop element)
    {
        element.ConditionSetActive(true);

        int remain = StoreCoolTime(index, 0);
        while (remain > 0)
        {
            // The time shows as mm:ss, e.g. 125 seconds shows as "02:05". The value is saved every
            // tick so a quit keeps the remaining time.
            element.txt_Condition.text = (remain / 60).ToString("00") + ":" + (remain % 60).ToString("00");
            PlayerPrefs.SetInt(storeCoolKeys[index], remain);

            yield return new WaitForSeconds(1f);

            remain = StoreCoolTime(index, 1);
        }

        // When the countdown ends, the saved value is cleared to 0 and the condition overlay is
        // hidden.
        PlayerPrefs.SetInt(storeCoolKeys[index], 0);
        element.ConditionSetActive(false);
    }
    #endregion

    public void OnLevel500()
    {
        SimplePopUp.instance.SetText("Lv.500", LanguageManager.popUpText[(int)PopUpTextType.Level500, (int)PlayerData.Language]);
        HidablePanel.Show(SimplePopUp.instance);
    }

    #region Effect
    public void HideAnimation()
    {
        // A running slide is stopped first, so two slides never fight over the position.
        if (slideRoutine != null) StopCoroutine(slideRoutine);
        slideRoutine = StartCoroutine(SlideRoutine(showPos, showPos + hideOffset));
    }

    public void ShowAnimation()
    {
        if (slideRoutine != null) StopCoroutine(slideRoutine);
        slideRoutine = StartCoroutine(SlideRoutine(showPos + hideOffset, showPos));
    }

    private IEnumerator SlideRoutine(Vector2 from, Vector2 to)
    {
        float timer = 0f;
        while (true)
        {
            timer += Time.deltaTime;
            if (timer > 1f)
            {
                rect.anchoredPosition = to;
                break;
            }
            // The elapsed time is the lerp factor itself, so a slide takes about one second and
            // then snaps to its end.
            rect.anchoredPosition = Vector2.Lerp(from, to, timer);
            yield return null;
        }
    }

    public void HpPerSecondBlink()
    {
        txt_HpPerSecond.color = new Color(1f, 0.9f, 0.3f, 1f);

        // Resetting the timer makes a running blink last longer. blinkAlive keeps a second blink
        // routine from starting.
        blinkTimer = 0f;
        if (!blinkAlive)
            StartCoroutine(HpPerSecondBlinkRoutine());
    }

    private IEnumerator HpPerSecondBlinkRoutine()
    {
        blinkAlive = true;
        while (true)
        {
            blinkTimer += Time.deltaTime;
            // Each frame eases the color 10% toward white. After 0.8 seconds it is forced to
            // white.
            txt_HpPerSecond.color = Color.Lerp(txt_HpPerSecond.color, Color.white, 0.1f);

            if (blinkTimer > 0.8f)
            {
                txt_HpPerSecond.color = Color.white;
                break;
            }

            yield return null;
        }
        blinkAlive = false;
    }
    #endregion
}
