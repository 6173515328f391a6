/// <summary>
/// 메인 메뉴의 종류들을 표현
/// </summary>
public enum MainMenuType
{
    /// <summary>
    /// Count is last, so its value, 5, equals the number of menus.
    /// </summary>
    Tear, Heart, Fairy, Upgrade, Shop, Count
}
