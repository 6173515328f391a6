/*
 * Holds the game's names and pop-up texts as two-column tables, Korean then English, read as [row,
 * (int)LanguageType]. The tables are public static, so they can be read without the instance. Init
 * applies the saved PlayerData.Language by having the main menus and the per-cry and per-second
 * HUD texts redraw themselves.
 */
using UnityEngine;

/// <summary>
/// 게임 안의 글들을 언어별로: 표는 [i, (int)LanguageType] (한국어, 영어)
/// </summary>
public class LanguageManager : MonoBehaviour
{
    public static LanguageManager instance;

    /// <summary>
    /// 30 rows: row 0 is the tear heart and rows 1 to 29 are heart tiers 1 to 29. A heart's tier
    /// can be used directly as the row index.
    /// </summary>
    public static readonly string[,] heartName = new string[,]
    {
        { "눈물하트", "Tear Heart" },
        { "하트 1", "Heart 1" },
        { "하트 2", "Heart 2" },
        { "하트 3", "Heart 3" },
        { "하트 4", "Heart 4" },
        { "하트 5", "Heart 5" },
        { "하트 6", "Heart 6" },
        { "하트 7", "Heart 7" },
        { "하트 8", "Heart 8" },
        { "하트 9", "Heart 9" },
        { "하트 10", "Heart 10" },
        { "하트 11", "Heart 11" },
        { "하트 12", "Heart 12" },
        { "하트 13", "Heart 13" },
        { "하트 14", "Heart 14" },
        { "하트 15", "Heart 15" },
        { "하트 16", "Heart 16" },
        { "하트 17", "Heart 17" },
        { "하트 18", "Heart 18" },
        { "하트 19", "Heart 19" },
        { "하트 20", "Heart 20" },
        { "하트 21", "Heart 21" },
        { "하트 22", "Heart 22" },
        { "하트 23", "Heart 23" },
        { "하트 24", "Heart 24" },
        { "하트 25", "Heart 25" },
        { "하트 26", "Heart 26" },
        { "하트 27", "Heart 27" },
        { "하트 28", "Heart 28" },
        { "하트 29", "Heart 29" },
    };

    /// <summary>
    /// 10 fairy rows, indexed from 0. The skin table below has 12 rows, so an index past those
    /// counts throws.
    /// </summary>
    public static readonly string[,] fairyName = new string[,]
    {
        { "요정 1", "Fairy 1" },
        { "요정 2", "Fairy 2" },
        { "요정 3", "Fairy 3" },
        { "요정 4", "Fairy 4" },
        { "요정 5", "Fairy 5" },
        { "요정 6", "Fairy 6" },
        { "요정 7", "Fairy 7" },
        { "요정 8", "Fairy 8" },
        { "요정 9", "Fairy 9" },
        { "요정 10", "Fairy 10" },
    };

    public static readonly string[,] skinNames = new string[,]
    {
        { "스킨 1", "Skin 1" },
        { "스킨 2", "Skin 2" },
        { "스킨 3", "Skin 3" },
        { "스킨 4", "Skin 4" },
        { "스킨 5", "Skin 5" },
        { "스킨 6", "Skin 6" },
        { "스킨 7", "Skin 7" },
        { "스킨 8", "Skin 8" },
        { "스킨 9", "Skin 9" },
        { "스킨 10", "Skin 10" },
        { "스킨 11", "Skin 11" },
        { "스킨 12", "Skin 12" },
    };

    // PopUpTextType 순서
    public static readonly string[,] popUpText = new string[,]
    {
        { "튜토리얼이 끝났습니다.\n눈물로 치유력을 모으고\n하트를 진화시켜 보세요!", "The tutorial is over.\nGather healing power with tears\nand evolve your hearts!" },
        { "눈물 Lv.500 달성!\n더 넓은 세상이 열렸습니다.", "Tear Lv.500 reached!\nA wider world has opened." },
    };

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Reads PlayerData.Language, so the saved language must be loaded first.
    /// CryingUISystem.instance must also be set, because SetLanguage works through it.
    /// </summary>
    public void Init()
    {
        SetLanguage(PlayerData.Language);
    }

    // 메뉴의 원소들과 HUD의 글을 새 언어로 다시 세팅
    public void SetLanguage(LanguageType type)
    {
        // Re-runs OnSelected on every main menu so each one rebuilds its texts. The two refresh
        // calls after the loop then redraw the HUD values.
        for (int i = 0; i < CryingUISystem.instance.mainMenus.Length; i++)
            CryingUISystem.instance.mainMenus[i].OnSelected();

        CryingUISystem.instance.RefreshPerCry();
        CryingUISystem.instance.RefreshPerSecond();
    }
}
