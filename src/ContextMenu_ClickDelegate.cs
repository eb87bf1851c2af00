/// <summary>
/// Callback that takes the ContextMenuClickData for a context menu click.
/// </summary>
public delegate void ContextMenuClickDelegate( ContextMenuClickData ClickData );
