/// <summary>
/// Receives a toggle's new value and returns a bool to its invoker.
/// </summary>
public delegate bool ZenmevelToggleChangedDelegate( bool NewValue );
