/// <summary>
/// Returns an int for the ZenmevelTextbox passed in as the requestor.
/// </summary>
public delegate int ZenmevelIntegerForTextboxDelegate( ZenmevelTextbox Requestor );
