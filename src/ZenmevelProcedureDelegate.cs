/// <summary>
/// Callback with no parameters and no return value.
/// </summary>
public delegate void ZenmevelProcedureDelegate();
