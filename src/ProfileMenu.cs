/*
 * Lists the saved player profiles and lets the user pick the current one, open the profile editor
 * for a new or selected profile, or delete one after confirming. Every action needs exactly one
 * selected profile and does nothing otherwise. Actions that change the current profile or the list
 * write the settings to disk right away. Opening the editor hides this menu, and SubclassPreShow
 * rebuilds the list each time the menu is shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// This is the menu for profiles, which is to say per-player information.
/// </summary>
public class ProfileMenu: AbstractZenmevelWindow
{
	private ZenmevelButtonToggleSet<PlayerProfile> profileButtonSet;

	private ProfileMenu()
		: base( WindowOrderTier.Bottom )
	{
		AllowsDragging = false;
	}
	public static ProfileMenu Instance = new ProfileMenu();
	protected override void SubclassReinitializeForNewGame()
	{
	}
	protected override void SubclassInit()
    {
		this.ToolbarText = Language.Current.GetValue( "Profiles" );

		profileButtonSet = this.AddButtonToggleSet<PlayerProfile>( 350, 208, ZenmevelSize.Create( 350, 26 ), null,
			delegate( PlayerProfile Item, bool IsDoubleClick )
			{
				// Only one profile stays selected: if a click leaves more than one selected, the
				// selection is reset to just the clicked profile.
				if ( profileButtonSet.SelectedItemCount > 1 )
				{
					profileButtonSet.ClearSelection();
					profileButtonSet.AddSelectedItem( Item );
				}
				if ( IsDoubleClick )
				{
					ShouldBeDrawnNextGUIFrame = false;
					EditProfileWindow.Instance.Show( Item );
				}
			},
			delegate( PlayerProfile Item )
			{
				// The current profile's label ends with the localized "Current" text.
				return ZenmevelGUIContent.GetNextFree( Item.PlayerName + ( Game.Instance.GameSettings.CurrentProfile == Item ? " " + Language.Current.GetValue( "Current" ) : string.Empty ) );
			} );

		BeginRow();
		AddButton( 100, 26, Language.Current.GetValue( "Close" ), delegate
		{
			ShouldBeDrawnNextGUIFrame = false;
			MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
		} );
		AddLabel( 20, 20, string.Empty );
		AddButton( 200, 26, Language.Current.GetValue( "SetSelected" ), delegate
		{
			List<PlayerProfile> selected = new List<PlayerProfile>( profileButtonSet.GetSelectedItems() );
			if ( selected.Count != 1 )
				return;

			Game.Instance.GameSettings.CurrentProfile = selected[0];
			Game.Instance.GameSettings.SaveToDisk();
			ShouldBeDrawnNextGUIFrame = false;
			MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
		} );
		EndRow();

		EndLayoutColumnAndStartAnother();

		AddButton( 110, 26, Language.Current.GetValue( "AddNew" ), delegate
		{
			ShouldBeDrawnNextGUIFrame = false;
			// The new profile's index is the current profile count, for example 3 when three
			// profiles exist, and it starts with an empty name and the first available color.
			EditProfileWindow.Instance.Show( new PlayerProfile( Game.Instance.GameSettings.PlayerProfiles.Count, string.Empty, Player.AvailableColors[0] ) );
		} );
		AddButton( 110, 26, Language.Current.GetValue( "EditSelected" ), delegate
		{
			List<PlayerProfile> selected = new List<PlayerProfile>( profileButtonSet.GetSelectedItems() );
			if ( selected.Count != 1 )
				return;

			ShouldBeDrawnNextGUIFrame = false;
			EditProfileWindow.Instance.Show( selected[0] );
		} );
		AddButton( 110, 26, Language.Current.GetValue( "DeleteSelected" ), delegate
		{
			List<PlayerProfile> selected = new List<PlayerProfile>( profileButtonSet.GetSelectedItems() );
			if ( selected.Count != 1 )
				return;
			
			// The chosen profile is kept in a local variable, so the confirm callback removes this
			// profile even if the selection changes while the popup is open.
			PlayerProfile profileForDelegate = selected[0];
			ConfirmPopup.Instance.Show( Language.Current.GetValue( "AreYouSure" ) + Language.Current.GetValue( "DeleteThisProfile" ) + profileForDelegate.PlayerName + "'?",
				delegate()
			{
				Game.Instance.GameSettings.PlayerProfiles.Remove( profileForDelegate );
				Game.Instance.GameSettings.SaveToDisk();
				// The list is reloaded from settings and the selection cleared, so the deleted
				// profile can no longer be acted on.
				profileButtonSet.SetItems( Game.Instance.GameSettings.PlayerProfiles );
				profileButtonSet.ClearSelection();
			},
			delegate()
			{
				//nothing, we don't change
			} );
		} );

		SetFromControls();
	}

	protected override void SubclassPreShow()
	{
		profileButtonSet.SetItems( Game.Instance.GameSettings.PlayerProfiles );
		profileButtonSet.ClearSelection();
		// Preselects the current profile, so Set Selected and Edit Selected work without a click.
		profileButtonSet.AddSelectedItem( Game.Instance.GameSettings.CurrentProfile );
	}

	protected override bool SubclassPreRender()
	{
		CenterWindow();
		return base.SubclassPreRender();
	}
}
