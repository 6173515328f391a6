/// <summary>
/// The two mini-game kinds, with no trailing Count member.
/// </summary>
public enum MiniGameType
{
    Flappy, Heart2048
}
