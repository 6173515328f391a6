/// <summary>
/// Callback type with no parameters and no return value, for reward handlers.
/// </summary>
public delegate void GiveReward();
