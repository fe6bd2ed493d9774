/// <summary>
/// Callback type with no arguments and no result.
/// </summary>
public delegate void FullScreenExitHandler();
