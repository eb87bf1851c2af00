/// <summary>
/// Callback with no arguments and no result, for mouseover on a control.
/// </summary>
public delegate void ZenmevelControlMouseoverDelegate();
