using UnityEngine;

#if NETCODE
public class ConnectionStatusWindow : AbstractZenmevelWindow
{
    ZenmevelLabel statusLabel;
    string statusText = string.Empty;

    private ConnectionStatusWindow()
        : base(WindowOrderTier.Bottom)
    {
        IsPopupAndShouldPreventOtherInput = true;
        IsPaletteStyleWindow = true;
        CountsAsMainMenuWindow = false;
        IsInterruptWindow = true;
        IsCenteredDarkness = true;
    }

    public static ConnectionStatusWindow Instance = new ConnectionStatusWindow();

    #region reinitializtion
    protected override void SubclassReinitializeForNewGame()
    {
    }
    #endregion

    #region logic
    public void SetStatus(string StatusText)
    {
        if (LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame)
            return;

        if (!ShouldBeDrawnNextGUIFrame)
            ShouldBeDrawnNextGUIFrame = true;

        statusText = StatusText;
    }

    protected override void SubclassInit()
    {
        statusLabel = AddLabel(400, 120, Language.Current.GetValue("Connecting"));

        AddButton(400, 52, Language.Current.GetValue("Cancel"), new ZenmevelButtonClickDelegate(() =>
        {
            Close();
        }));

        SetFromControls();
    }

    protected override bool SubclassPreRender()
    {
        if (statusLabel != null && statusText != string.Empty)
        {
            statusLabel.SetText(statusText);
            statusText = string.Empty;
        }

        CenterWindow();

        return true;
    }

    public void Close()
    {
        Game.Instance.PlaySound("TabChange", SoundType.Interface);
        ShouldBeDrawnNextGUIFrame = false;
        if (Game.Instance.RunStatus == RunStatus.GameStart) //Break out of joining
        {
            NetworkClientWrapper.Instance.ShutDown(false);
            AILoop.Instance.IsAIRunning = false;

            //show the FindLANGameWindow
            FindLANGameWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
        }
    }
    #endregion
}
#endif
