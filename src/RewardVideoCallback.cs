/// <summary>
/// Callback type given one bool, result; returns nothing.
/// </summary>
public delegate void RewardVideoCallback(bool result);
