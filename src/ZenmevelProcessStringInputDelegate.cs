/// <summary>
/// Takes an input string and returns a bool to its invoker.
/// </summary>
public delegate bool ZenmevelProcessStringInputDelegate( string Input );
