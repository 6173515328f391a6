/// <summary>
/// 부딪힐 수 있는 대상들을 구분하기 위한 Enum
/// </summary>
public enum HittableType
{
    /// <summary>
    /// Wall is first, so the default HittableType value is Wall.
    /// </summary>
    Wall, Heart, LastHeart
}
