/// <summary>
/// Callback type given one float, elapsed; returns nothing.
/// </summary>
public delegate void TimeChangeHandler(float elapsed);
