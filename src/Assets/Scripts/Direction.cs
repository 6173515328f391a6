/// <summary>
/// 이동 가능한 방향들을 위한 Enum 타입
/// </summary>
public enum Direction
{
    /// <summary>
    /// None is first, so the default Direction value is None.
    /// </summary>
    None, Left, Right, Up, Down
}
