/*
 * Builds and wires the lobby controls for one human seat: a slot-state dropdown, a ready toggle, a
 * color dropdown and a handicap dropdown, added to the parent window in that order. Each control's
 * handler writes into Game.Instance.players[PlayerNumber] and then sends an update over the
 * network, so the shared player array, not this class, holds the seat's data. The slot-state
 * handler acts only on the host, and it also shows or hides the other three controls. The display
 * delegates read the same player record to label each choice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LobbyHumanPlayerControlSet //intentionally not a MonoBehaviour
{
    /// <summary>
    /// Written as the player name whenever a seat is set to Open or Closed.
    /// </summary>
    public const string EMPTY_PLAYER_SLOT_NAME = "???";

    public readonly ZenmevelSingleSelectDropdown<LobbyHumanPlayerSlotState> SlotStateSelect;
    public readonly int PlayerNumber;
    public readonly ZenmevelToggle PlayerIsReadyToggle;
    public readonly ZenmevelSingleSelectDropdown<Color> PlayerColorSelect;
    public readonly ZenmevelSingleSelectDropdown<int> PlayerHandicapSelect;


    public LobbyHumanPlayerControlSet(AbstractZenmevelWindow ParentWindow, int PlayerNumber)
    {
        this.PlayerNumber = PlayerNumber;

        // The selection handler uses the color, handicap and ready controls that are assigned
        // further down, so it must not run before this constructor has finished.
        this.SlotStateSelect = ParentWindow.AddSingleSelect<LobbyHumanPlayerSlotState>(200, 26, SlotStateList,
            delegate(LobbyHumanPlayerSlotState Item)
        { //on selection
            // Clients ignore slot changes; only the host rewrites the player record and broadcasts
            // it.
            if (!Game.Instance.IsGameHost)
                return;

            Player localPlayer = Game.Instance.players[this.PlayerNumber];
            PlayerType oldType = localPlayer.Type;
            String oldName = localPlayer.Name;
            localPlayer.Type = PlayerType.Player; //want to do this to trigger any necessary updates in the event of a kick
        
            // Closing an occupied seat kicks that player and returns early, so the final update
            // send below is skipped on this path.
            if (oldType == PlayerType.Player && Item == LobbyHumanPlayerSlotState.Closed)
            { //kick this player
                Game.Instance.KickPlayer(this.PlayerNumber);
                return;
            }
            else if (oldType == PlayerType.Player && Item == LobbyHumanPlayerSlotState.Open)
                return; //stay using this player
            else if (Item == LobbyHumanPlayerSlotState.Closed || Item == LobbyHumanPlayerSlotState.Open)
            { //using Open or Closed
                if (Item == LobbyHumanPlayerSlotState.Open)
                    localPlayer.Type = PlayerType.Open;
                else
                    localPlayer.Type = PlayerType.Closed;
                localPlayer.Name = EMPTY_PLAYER_SLOT_NAME;
                //to hide the UI elements below
                this.PlayerColorSelect.IsVisible = false;
                this.PlayerHandicapSelect.IsVisible = false;
                this.PlayerIsReadyToggle.IsVisible = false;

                //And we need to clear any planets this was controlling...
                List<Planet> planets = Game.Instance.planets;
                // Every planet still held by this seat is released by sending a control change to
                // -1.
                foreach (Planet planet in planets)
                {
                    if (planet.ControllingPlayer == this.PlayerNumber)
                        Game.Instance.SendPlanetControlChangeNotice(planet.PlanetNumber, -1);
                }
            }
            if (localPlayer.Type == PlayerType.Player)
            {
                this.PlayerIsReadyToggle.IsVisible = true;
                this.PlayerColorSelect.IsVisible = true;
                this.PlayerHandicapSelect.IsVisible = true;

                this.PlayerIsReadyToggle.IsEnabled = this.PlayerNumber == Game.Instance.LocalPlayerNumber;
                this.PlayerHandicapSelect.IsEnabled = this.PlayerNumber == Game.Instance.LocalPlayerNumber;
                this.PlayerColorSelect.IsEnabled = this.PlayerNumber == Game.Instance.LocalPlayerNumber;
            }

            // An update is sent only when the type or name changed; for example, choosing Open
            // again on an Open seat already named "???" sends nothing.
            if (oldType != localPlayer.Type || oldName != localPlayer.Name)
                Game.Instance.SendPlayerUpdate(this.PlayerNumber, -1, false);
        },
        delegate(LobbyHumanPlayerSlotState Item)
        {
            // Builds the label for each dropdown choice from the seat's current player record.
            switch (Item)
            {
                case LobbyHumanPlayerSlotState.Closed:
                    Player player = Game.Instance.players[this.PlayerNumber];
                    // On the host, Closed on an occupied seat reads as a kick; otherwise it reads
                    // as a closed slot.
                    if (Game.Instance.IsGameHost && player.Type == PlayerType.Player)
                        return Language.Current.GetValue("KickPlayer");
                    else
                        return Language.Current.GetValue("SlotClosed");
                case LobbyHumanPlayerSlotState.Open:
                    Player player2 = Game.Instance.players[this.PlayerNumber];
                    // Open shows the occupant's name, with the trial suffix added when that player
                    // is a trial player or is the local player in trial mode; an empty seat shows
                    // the open-slot text.
                    return (player2.Type == PlayerType.Player?(player2.Name + (player2.IsTrialPlayer || (player2.Number == Game.Instance.LocalPlayerNumber && Game.IsTrialMode)?Language.Current.GetValue("TrialPlayer"):String.Empty)):Language.Current.GetValue("SlotOpen"));
                
            }
            // Reached only for a value outside the two enum members.
            return "Error: unexpected state";
        });


        this.PlayerIsReadyToggle = ParentWindow.AddToggle(90, 20, string.Empty, null);
        // Copies the toggle's state into IsReadyToStart and broadcasts readiness for this seat.
        this.PlayerIsReadyToggle.SetChangedDelegate(delegate(bool bChanged)
        {
            Player localPlayer = Game.Instance.players[this.PlayerNumber];

            localPlayer.IsReadyToStart = this.PlayerIsReadyToggle.GetIsOn();
            Game.Instance.SendReadinessUpdate(this.PlayerNumber, -1, false);
            return true;
        });

        // Color and handicap selections both go through the same helper, which re-reads both
        // dropdowns.
        this.PlayerColorSelect = ParentWindow.AddSingleSelect<Color>(25, 26, Player.AvailableColors, delegate(Color Item)
        { //on selection
            this.UseControlStateToUpdatePlayerStructureAndSendOverNetwork();
        },
        delegate(Color Item)
        {
            // Each color choice is drawn as a solid swatch instead of text.
            return ColorMath.GetSolidColorTexture_SideLength16_Alpha1(Item);
        });

        this.PlayerColorSelect.InternalContentDrawingOffsetX = 3;
        this.PlayerColorSelect.InternalContentDrawingOffsetY = 3;

        this.PlayerHandicapSelect = ParentWindow.AddSingleSelect<int>(60, 26, Configuration.ValidPlayerHandicaps, delegate(int Item)
        { //on selection
            this.UseControlStateToUpdatePlayerStructureAndSendOverNetwork();
        },
        delegate(int Item)
        {
            return Item.ToString() + "%";
        });
        // The handicap tooltip is added only when no dropdown is expanded or the expanded one is
        // this handicap list.
        this.PlayerHandicapSelect.SetItemMouseoverDelegate(delegate(int Item)
        {
            if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || (object)ZenmevelGUIManager.Instance.ExpandedDropdown == (object)PlayerHandicapSelect)
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("THandicap") + "\n" + Language.Current.GetValue("DHandicap"), TooltipLinePriorityType.DropdownItem,
                    ParentWindow.GetTooltipAnchorX(), ParentWindow.GetTooltipAnchorY());
        });
    }

    public enum LobbyHumanPlayerSlotState
    {
        Closed,
        Open,
    }
    /// <summary>
    /// The list order sets the dropdown order: Closed first, then Open.
    /// </summary>
    private static readonly List<LobbyHumanPlayerSlotState> SlotStateList;
    static LobbyHumanPlayerControlSet()
    {
        SlotStateList = new List<LobbyHumanPlayerSlotState>();
        SlotStateList.Add(LobbyHumanPlayerSlotState.Closed);
        SlotStateList.Add(LobbyHumanPlayerSlotState.Open);
    }

    /// <summary>
    /// Copies both dropdowns' current items into the player record whichever one changed, so a
    /// single network update carries color and handicap together.
    /// </summary>
    private void UseControlStateToUpdatePlayerStructureAndSendOverNetwork()
    {
        Player localPlayer = Game.Instance.players[this.PlayerNumber];

        localPlayer.Color = this.PlayerColorSelect.GetSelectedItem();
        localPlayer.Handicap = this.PlayerHandicapSelect.GetSelectedItem();

        // White is swapped for royal blue before sending, so this path never sends white as a seat
        // color.
        if (localPlayer.Color == ColorMath.White)
            localPlayer.Color = ColorMath.RoyalBlue;

        //And send over the network
        Game.Instance.SendPlayerUpdate(this.PlayerNumber, -1, false);
    }
}
