#if NETCODE
using System;
using UnityEngine;

public class DirectConnectWindow : AbstractZenmevelWindow
{
    private ZenmevelTextbox serverAddressTextbox;

    private DirectConnectWindow()
        : base(WindowOrderTier.Bottom)
    {
        AllowsDragging = false;
    }

    #region public static instance
    public static DirectConnectWindow Instance = new DirectConnectWindow();
    #endregion

    #region reinitialization
    protected override void SubclassReinitializeForNewGame()
    {
    }
    #endregion

    #region logic
    protected override void SubclassInit()
    {
        ZenmevelLabel label;
        label = AddLabel(400, 150, "");
        label.SetTexture(Game.gameLogo.Texture);

        label = AddLabel(400, 20, Language.Current.GetValue("EnterServerAddress"));

        serverAddressTextbox = AddTextbox(400, 26, "");

        BeginRow();
        label = AddLabel(200, 20, "");
        AddButton(98, 26, Language.Current.GetValue("Back"),
            () =>
            {
                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                this.ShouldBeDrawnNextGUIFrame = false;
                FindLANGameWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
            }
        );
        AddButton(98, 26, Language.Current.GetValue("Connect"),
            () =>
            {
                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                string serverAddress = serverAddressTextbox.GetText();
                ServerAddressResolutionResult result = NetworkClientWrapper.Instance.ResolveServerAddress(serverAddress);
                if (!result.SuccessfulResolution)
                {
                    switch (result.Type)
                    {
                        case ServerAddressResolutionResultType.HOST_NOT_FOUND:
                            Popup.Instance.Show(Language.Current.GetValue("DNSResolutionFailureT") + "\n" + Language.Current.GetValue("DNSResolutionFailure1"));
                            break;
                        case ServerAddressResolutionResultType.MALFORMED_SERVER_ADDRESS:
                            Popup.Instance.Show(Language.Current.GetValue("InvalidIPT") + "\n" + Language.Current.GetValue("InvalidIP1"));
                            break;
                    }
                    return;
                }

                Game.Instance.GameSettings.LastManualServerIP = serverAddress;
                Game.Instance.GameSettings.SaveToDisk();
                ShouldBeDrawnNextGUIFrame = false;
                ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
                NetworkClientWrapper.Instance.ConnectClient(result.IPAddress.ToString());
            }
        );
        EndRow();

        SetFromControls();
    }

    protected override void SubclassPreShow()
    {
        serverAddressTextbox.SetText(Game.Instance.GameSettings.LastManualServerIP);
    }

    protected override bool SubclassPreRender()
    {
        CenterWindow();
        return true;
    }
    #endregion
}
#endif
