/// <summary>
/// Callback that takes a mouse-move flag and returns a bool to its invoker.
/// </summary>
public delegate bool ContextMenuCaptureOtherClickDelegate( bool IsMouseMove );
