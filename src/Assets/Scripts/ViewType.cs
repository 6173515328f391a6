/// <summary>
/// 현재 보고 있는 화면의 종류
/// </summary>
public enum ViewType
{
    Main, Evolution, Game2048, GameFlappy, Golden
}
