/// <summary>
/// 플레이어 편의성을 위한 팝업 텍스트 창들의 종류는 이렇습니다.
/// </summary>
public enum PopUpTextType
{
    /// <summary>
    /// Count is last, so its value, 2, equals the number of popup types.
    /// </summary>
    Tutorial, Level500, Count
}
