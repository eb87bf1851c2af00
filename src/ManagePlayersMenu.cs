/*
 * Lets the game host rename, recolor and open or close each player seat. SubclassInit builds a
 * fixed eight rows, and row i always stands for Game.Instance.players[i]. SubclassPreShow copies
 * the live players into the rows each time the window opens, and edits stay in the controls until
 * Save. Save checks the active rows, autosaves, writes every row back to its player and then runs
 * a full sync. PerformPreGUILogic closes the window for anyone who is not the host, or while a
 * tutorial is running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is the window where you can adjust players in the game. It reads the game's own player list, and the
/// changes are only written back to the players when the player hits save.
/// </summary>
public class ManagePlayersMenu: AbstractZenmevelWindow
{
	/// <summary>
	/// One row per player seat, filled in order by SubclassInit; the position in this list is the
	/// index into Game.Instance.players.
	/// </summary>
	private readonly List<ManagePlayersLineItem> lineItems = new List<ManagePlayersLineItem>();
	private ManagePlayersMenu()
		: base( WindowOrderTier.Bottom )
	{
		AllowsDragging = false;
		SuppressesGameHUD = true;
	}
	public static ManagePlayersMenu Instance = new ManagePlayersMenu();
	protected override void SubclassReinitializeForNewGame()
	{
	}
	protected override void SubclassInit()
	{
		AddLabel( 300, 20, Language.Current.GetValue( "ManagePlayers" ) );
		// Fixed seat count: the save and show loops index players[i] up to lineItems.Count, so the
		// game's player list must hold at least eight entries.
		for ( int i = 0; i < 8; i++ )
		{
			BeginRow();
			lineItems.Add( new ManagePlayersLineItem( this ) );
			EndRow();
		}

		BeginRow();
		// Empty label used only as a spacer that pushes the buttons to the right.
		AddLabel( 76, 20, string.Empty );
		AddButton( 100, 40, Language.Current.GetValue( "Cancel" ), delegate
		{
			Game.Instance.PlaySound( "TabChange", SoundType.Interface );
			Game.Instance.InputMode = InputMode.Normal;
			this.ShouldBeDrawnNextGUIFrame = false;
		} );
		AddButton( 100, 40, Language.Current.GetValue( "Save" ), delegate
		{
			Game.Instance.PlaySound( "TabChange", SoundType.Interface );

			//sanity check
			int numberWithState = 0;
			bool foundDuplicateName = false;
			bool foundDuplicateColor = false;
			bool foundMissedColor = false;
			Dictionary<string, bool> usedNames = new Dictionary<string, bool>();
			Dictionary<Color, bool> usedColors = new Dictionary<Color, bool>();
			for ( int i = 0; i < lineItems.Count; i++ )
			{
				Player player = Game.Instance.players[i];
				ManagePlayersLineItem lineItem = lineItems[i];
				if ( lineItem.StateSelect.GetSelectedItem() == ManagePlayersLineItem.LineItemState.Active )
				{
					numberWithState++;
					// Names are dictionary keys with the default string comparer, so "Bob" and
					// "bob" count as different names.
					if ( usedNames.ContainsKey( lineItem.NameTextbox.GetText() ) )
						foundDuplicateName = true;
					else
						usedNames[lineItem.NameTextbox.GetText()] = true;

					if ( usedColors.ContainsKey( lineItem.ColorSelect.GetSelectedItem() ) )
						foundDuplicateColor = true;
					else
						usedColors[lineItem.ColorSelect.GetSelectedItem()] = true;
				}
			}
			// Only the first failing check is reported, in this order: no active row, then a
			// duplicate name, then a duplicate color; nothing is written back while any check
			// fails.
			if ( numberWithState < 1 )
			{
				Game.Instance.ShowModelessPopup( Language.Current.GetValue( "ManagePlayers_OnePlayerHeader" ), Language.Current.GetValue( "ManagePlayers_OnePlayerText" ) );
				return;
			}
			else if ( foundDuplicateName )
			{
				Game.Instance.ShowModelessPopup( Language.Current.GetValue( "ManagePlayers_DupeNamesHeader" ), Language.Current.GetValue( "ManagePlayers_DupeNamesText" ) );
				return;
			}
			else if ( foundDuplicateColor )
			{
				Game.Instance.ShowModelessPopup( Language.Current.GetValue( "ManagePlayers_DupeColorsHeader" ), Language.Current.GetValue( "ManagePlayers_DupeColorsText" ) );
				return;
			}
			else if ( foundMissedColor )
			{
				Game.Instance.ShowModelessPopup( Language.Current.GetValue( "ManagePlayers_MissColorsHeader" ), Language.Current.GetValue( "ManagePlayers_MissColorsText" ) );
				return;
			}
			
			// Saves the game as it stands before the edits are applied, into the Save folder under
			// local application data, with a file name built from two localized strings.
			Game.Instance.DoSaveGame(Configuration.GetLocalApplicationDataFolder() + "\\Save\\" + Language.Current.GetValue("Autosave") + "_" + Language.Current.GetValue("Autosave_PrePlayerEdit") + ".sav", false);
			for ( int i = 0; i < lineItems.Count; i++ )
			{
				Player player = Game.Instance.players[i];
				ManagePlayersLineItem lineItem = lineItems[i];
				// Name and color are written for every row, including disabled ones; only the seat
				// type depends on the state dropdown, with Disabled becoming PlayerType.Closed.
				player.Name = lineItem.NameTextbox.GetText();
				player.Color = lineItem.ColorSelect.GetSelectedItem();
				if ( lineItem.StateSelect.GetSelectedItem() == ManagePlayersLineItem.LineItemState.Active )
					player.Type = PlayerType.Player;
				else
					player.Type = PlayerType.Closed;
			}
			ShouldBeDrawnNextGUIFrame = false;
			// Pushes the changed players out through a full sync after the window is hidden.
			Game.Instance.DoFullSync( false, false, true, false, -1 );
		} );
		EndRow();

		SetFromControls();
	}

	public override void PerformPreGUILogic()
	{
		// Closes the window whenever this machine is not the host or a tutorial is active.
		if ( Game.Instance.IsGameHost == false
			|| Game.Instance.CurrentTutorial != null )
		{
			ShouldBeDrawnNextGUIFrame = false;
		}
	}

    /// <summary>
    /// Called each time we're shown, to reset things.
    /// </summary>
    protected override void SubclassPreShow()
    {
		// Reloads the rows from the live players, so anything edited and then cancelled is
		// discarded the next time the window opens.
		for ( int i = 0; i < lineItems.Count; i++ )
		{
			Player player = Game.Instance.players[i];
			ManagePlayersLineItem lineItem = lineItems[i];
			lineItem.NameTextbox.SetText( player.Name );
			lineItem.ColorSelect.SetSelectedItem( player.Color );
			// If SetSelectedItem left no color selected, the row starts on the first color in the
			// list.
			lineItem.ColorSelect.SetSelectionToFirstItemIfCurrentlyNull();
			// Any type other than PlayerType.Player is shown as Disabled.
			if ( player.Type == PlayerType.Player )
				lineItem.StateSelect.SetSelectedItem( ManagePlayersLineItem.LineItemState.Active );
			else
				lineItem.StateSelect.SetSelectedItem( ManagePlayersLineItem.LineItemState.Disabled );
		}
    }

    protected override bool SubclassPreRender()
    {
        CenterWindow();
        return base.SubclassPreRender();
    }
}

/// <summary>
/// One row of controls, added to the parent window's current row in this order: name textbox, state
/// dropdown, color dropdown.
/// </summary>
public class ManagePlayersLineItem
{
	public readonly ZenmevelSingleSelectDropdown<LineItemState> StateSelect;
	public readonly ZenmevelTextbox NameTextbox;
	public readonly ZenmevelSingleSelectDropdown<Color> ColorSelect;

	/// <summary>
	/// Built once by the static constructor and shared by every row as the choices of the state
	/// dropdown.
	/// </summary>
	private static readonly List<LineItemState> StateList;
	static ManagePlayersLineItem()
	{
		StateList = new List<LineItemState>();
		StateList.Add( LineItemState.Active );
		StateList.Add( LineItemState.Disabled );
	}

	public enum LineItemState
	{
		Active,
		Disabled
	}

	public ManagePlayersLineItem( AbstractZenmevelWindow ParentWindow )
	{
		NameTextbox = ParentWindow.AddTextbox( 150, 26, string.Empty );
		StateSelect = ParentWindow.AddSingleSelect<LineItemState>( 100, 26, StateList, null,
			delegate( LineItemState Item )
			{
				// The label key is the enum name with a prefix, for example
				// "ManagePlayers_StatusActive".
				return Language.Current.GetValue( "ManagePlayers_Status" + Item.ToString() );
			} );
		// Color choices come from Player.AvailableColors, and each choice is drawn as a solid
		// swatch rather than as text.
		ColorSelect = ParentWindow.AddSingleSelect<Color>( 25, 26, Player.AvailableColors, null,
			delegate( Color Item )
			{
				return ColorMath.GetSolidColorTexture_SideLength16_Alpha1( Item );
			} );
		ColorSelect.InternalContentDrawingOffsetX = 3;
		ColorSelect.InternalContentDrawingOffsetY = 3;
	}
}
