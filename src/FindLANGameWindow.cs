/*
 * Lists LAN game hosts found by NetworkClientWrapper's server discovery and connects to a chosen
 * one. Showing the window starts discovery. While discovery runs, the public methods
 * DiscoveryProgress, UpdateMessageColor and ShowFoundServer update the status text and the host
 * list. Back, Try Again and connecting all call StopDiscovery, which sets the final status text
 * and color and clears IsDiscovering. Connecting hides this window, shows ConnectionStatusWindow
 * and passes the selected host address to the client.
 */
using System.Net;
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;

public class FindLANGameWindow : AbstractZenmevelWindow
{
    private ZenmevelLabel statusLabel;

    /// <summary>
    /// Items are IP addresses parsed from discovery reports and shown as their string form.
    /// </summary>
    public ZenmevelButtonToggleSet<System.Net.IPAddress> FoundHostsButtonSet;

    private FindLANGameWindow() : base(WindowOrderTier.Bottom)
    {
        AllowsDragging = false;
    }

    public static FindLANGameWindow Instance = new FindLANGameWindow();

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        Texture2D logo = Game.gameLogo.Texture;
        AddLabel(400, 150, string.Empty).SetTexture(logo);

        statusLabel = AddLabel(400, 20, string.Empty);
        FoundHostsButtonSet = AddButtonToggleSet<IPAddress>(400, 182, ZenmevelSize.Create(400, 26), null,
            delegate(IPAddress Item, bool IsDoubleClick ) {
                // When a click leaves more than one host selected, the selection is cut back to
                // the clicked host. A double-click then connects, first selecting the clicked host
                // if nothing is selected.
                if (FoundHostsButtonSet.SelectedItemCount > 1)
                {
                    FoundHostsButtonSet.ClearSelection();
                    FoundHostsButtonSet.AddSelectedItem(Item);
                }
                if (IsDoubleClick)
                {
                    if(FoundHostsButtonSet.SelectedItemCount == 0)
                        FoundHostsButtonSet.AddSelectedItem(Item);
                    HandleActualRequestToConnect();
                }
            },
            delegate(IPAddress Item) {
                ZenmevelGUIContent output = ZenmevelGUIContent.GetNextFree();
                output.Text = Item.ToString();
                return output;
            });
        AddLabel(20, 20, string.Empty);


        AddLabel(400,20,Language.Current.GetValue("MeetPlayers1"));
        AddButton(400, 20, Language.Current.GetValue("MeetPlayers2"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            // Process.Start with a URL opens it in the system's default browser.
            Process.Start("http://www.forums.example/forums/index.php?board=4.0");
        });
        AddButton(400, 20, Language.Current.GetValue("MeetPlayers3"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            Process.Start("http://chat.example/irc/aiwar_irc.php");
        });

        BeginRow();
        AddButton(98, 26, Language.Current.GetValue("Back"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            StopDiscovery();
            ShouldBeDrawnNextGUIFrame = false;
        });
        AddButton(98, 26, Language.Current.GetValue("DirectIP"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            DirectConnectWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
        });
        // StopDiscovery sets a final status first, then StartDiscovery clears the list and resets
        // the status text.
        AddButton(98, 26, Language.Current.GetValue("TryAgain"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            StopDiscovery();
            StartDiscovery();
        });
        AddButton(98, 26, Language.Current.GetValue("Connect"), delegate
        {
            HandleActualRequestToConnect();
        });
        EndRow();

        SetFromControls();
    }

    protected override void SubclassPreShow()
    {
        StartDiscovery();
    }

    protected override bool SubclassPreRender()
    {
        CenterWindow();
        return true;
    }

    public void StartDiscovery()
    {
        // Clearing the list keeps hosts from an earlier search from mixing with the new results.
        FoundHostsButtonSet.ClearItems();
        statusLabel.SetText(Language.Current.GetValue("FindingLANServers"));

        NetworkClientWrapper.Instance.StartServerDiscovery();
        // Flips between white and yellow. A restart after servers were found (white) shows yellow,
        // and a restart after "no servers" (red) shows white.
        UpdateMessageColor();
    }

    public void StopDiscovery()
    {
        if (FoundHostsButtonSet.GetItems().Count == 0)
        {
            statusLabel.SetText(Language.Current.GetValue("NoServersFound"));
            statusLabel.InnerColor = ColorMath.Red;
        }
        else
        {
            statusLabel.SetText(Language.Current.GetValue("SearchComplete"));
            statusLabel.InnerColor = ColorMath.White;
        }

        // Discovery is stopped only by clearing the wrapper's IsDiscovering flag.
        NetworkClientWrapper.Instance.IsDiscovering = false;
    }

    public void UpdateMessageColor()
    {
        if (statusLabel.InnerColor == ColorMath.White)
            statusLabel.InnerColor = ColorMath.Yellow;
        else
            statusLabel.InnerColor = ColorMath.White;
    }

    public void DiscoveryProgress(int ElapsedSeconds)
    {
        // An ElapsedSeconds of 7 appends " (7)" to the searching text.
        statusLabel.SetText(Language.Current.GetValue("FindingLANServers") + " (" + ElapsedSeconds + ")");
    }

    public void ClearServers()
    {
        FoundHostsButtonSet.ClearItems();
       
    }

    public void ShowFoundServer(string Server, string ServerMessage)
    {
        // Repeat reports are dropped by comparing the string with each listed address's text form,
        // so the sound plays and the host is added only once per address.
        foreach(var i in FoundHostsButtonSet.GetItems())
        {
            if (Server == i.ToString())
                return;
        }
        
        Game.Instance.PlaySound("NewPlanetIntel", SoundType.Interface);
        // IPAddress.Parse throws a FormatException if the string is not a valid address.
        IPAddress testAddy = IPAddress.Parse(Server);
        FoundHostsButtonSet.AddItem(testAddy);
        // The first host found is selected automatically, so Connect works without a click when
        // only one server answers.
        if(FoundHostsButtonSet.GetItems().Count == 1)
        {
            FoundHostsButtonSet.ClearSelection();
            FoundHostsButtonSet.AddSelectedItem(testAddy);
        }
    }

    private void HandleActualRequestToConnect()
    {
        Game.Instance.PlaySound("TabChange", SoundType.Interface);
        // With nothing selected, a popup is shown and no connection is attempted.
        if (FoundHostsButtonSet.SelectedItemCount == 0)
        {
            Game.Instance.ShowModelessPopup(Language.Current.GetValue("NoServerSelected"), Language.Current.GetValue("MustSelectServer"));
            return;
        }

        List<IPAddress> hostsCurrentlySelected = new List<IPAddress>();
        hostsCurrentlySelected.AddRange(FoundHostsButtonSet.GetSelectedItems());
        // Only the first selected host is used; the click handler normally leaves just one
        // selected.
        IPAddress addressOfHost = hostsCurrentlySelected[0];
        if (addressOfHost == null)
            return;

        // Discovery is stopped before connecting, which also sets a final status text.
        StopDiscovery();
        ShouldBeDrawnNextGUIFrame = false;
        ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
        NetworkClientWrapper.Instance.ConnectClient(addressOfHost.ToString());

    }
}
