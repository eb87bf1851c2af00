/// <summary>
/// Called when a button is clicked; it takes no arguments, so one handler per button.
/// </summary>
public delegate void ZenmevelButtonClickDelegate();
