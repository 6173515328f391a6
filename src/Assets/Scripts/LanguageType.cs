/// <summary>
/// 게임 내에서 조작할 언어 타입
/// </summary>
public enum LanguageType
{
    /// <summary>
    /// Order must match the settings dropdown and the second index of LanguageManager.skinNames.
    /// </summary>
    Korean, English, Count
}
