/// <summary>
/// Callback that takes a web service's result as one string.
/// </summary>
public delegate void ZenmevelHandleWebServiceResultDelegate( string ResultData );
