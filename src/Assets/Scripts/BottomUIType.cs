/// <summary>
/// Bottom UI kinds, with Count last giving their number, seven.
/// </summary>
public enum BottomUIType
{
    Game2048, GameFlappy, SpinTear, FeverTear, SnowTear, StormTear, Ad, Count
}
