/// <summary>
/// Timer kinds: only Shop, with Count after it equal to one.
/// </summary>
public enum TimerType
{
    Shop, Count
}
