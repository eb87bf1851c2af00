/// <summary>
/// Callback that receives a context menu's captured text input as a string.
/// </summary>
public delegate void ContextMenuCaptureTextInputDelegate( string Input );
