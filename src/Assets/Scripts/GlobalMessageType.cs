/// <summary>
/// 중앙에 띄우는 메시지 타입
/// </summary>
public enum GlobalMessageType
{
    /// <summary>
    /// End is last, so its value, 7, equals the number of message types.
    /// </summary>
    NotEnoughJewel, NotEnoughHp, AlreadyMaxLevel, NeedPlanet, AdNotFinished, AdFailed, NeedStorage, End
}
