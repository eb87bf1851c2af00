/*
 * Lists the .sav files in the Save folder under Configuration.CurrentDirectory and saves the game
 * under the name typed in the textbox. Clicking a file copies its name into the textbox, and
 * double-clicking saves over it at once. Delete and Sort By Date both rebuild the list by calling
 * SubclassPreShow again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SaveGameMenu : AbstractZenmevelWindow
{
	private ZenmevelButtonFileDataSet saveGameToggleSet;
	private ZenmevelButton dumpButton;
	private ZenmevelTextbox saveNameTextbox;

	private SaveGameMenu()
		: base( WindowOrderTier.Bottom )
	{
		AllowsDragging = false;
		SuppressesGameHUD = true;
	}
	public static SaveGameMenu Instance = new SaveGameMenu();
	protected override void SubclassReinitializeForNewGame()
	{
	}
	/// <summary>
	/// Static buffer shared by the Delete handler and SubclassPreShow; each clears it before use.
	/// </summary>
	private static readonly List<ZenmevelButtonFileDataSet.FileData> tempFileDataList = new List<ZenmevelButtonFileDataSet.FileData>();
	protected override void SubclassInit()
    {
		this.ToolbarText = Language.Current.GetValue( "WindowHeader_SaveGame" );

		saveGameToggleSet = AddButtonFileDataSet( 800, 600, ZenmevelSize.Create( 400, 20 ), null,
			delegate( ZenmevelButtonFileDataSet.FileData Item, bool IsDoubleClick )
			{
				// Multiple selection is kept only while Ctrl or Shift is held; a plain click
				// resets the selection to the clicked file.
				if ( saveGameToggleSet.SelectedItemCount > 1
					&& !Game.Instance.ActiveKeyBinds[(int)KeyBind.Ctrl]
					&& !Game.Instance.ActiveKeyBinds[(int)KeyBind.Shift])
				{
					saveGameToggleSet.ClearSelection();
					saveGameToggleSet.AddSelectedItem( Item );
				}

				saveNameTextbox.SetText( Item.Filename );
				if ( IsDoubleClick )
					DoSave();
			} );

		saveNameTextbox = AddTextbox( 700, 26, String.Empty );
		
		BeginRow();
		// Spacer that pushes the buttons right: the widths and gaps that follow add up to 700, so
		// with the set's requested 800 width the spacer is 100 wide.
		AddLabel((int)saveGameToggleSet.childBounds.width - 120 - 20 - 100 - 20 - 100 - 20 - 140 - 20 - 20 - 140, 20, string.Empty);
		dumpButton = AddButton( 120, 26, Language.Current.GetValue( "Dump" ), delegate
		{
		} );
        AddLabel(20, 20, string.Empty);
		AddButton( 100, 26, Language.Current.GetValue( "Cancel" ), delegate
		{
            ShouldBeDrawnNextGUIFrame = false;
		} );
		AddLabel( 20, 20, string.Empty );
		AddButton( 100, 26, Language.Current.GetValue( "Delete" ), delegate
		{
			Game.Instance.PlaySound("TabChange", SoundType.Interface);
			tempFileDataList.Clear();
			tempFileDataList.AddRange( saveGameToggleSet.GetSelectedItems() );
			// Delete needs exactly one selected file; with none or several, a popup explains and
			// nothing is deleted.
			if ( tempFileDataList.Count != 1 )
			{
				Game.Instance.ShowModelessPopup( Language.Current.GetValue( "NoSave" ), Language.Current.GetValue( "DeleteNoSaveSelected" ) );
				return;
			}

			string fileToDelete = tempFileDataList[0].Filename;

			ConfirmPopup.Instance.Show( "DeleteSave '" + fileToDelete + "'?",
				delegate()
				{
					File.Delete( Configuration.CurrentDirectory + "Save/" + fileToDelete + ".sav" );
					// Rebuilds the file list so the deleted save disappears.
					SubclassPreShow(); //refresh
				},
				null );
		} );
		AddLabel( 20, 20, string.Empty );
        AddButton(140, 26, Language.Current.GetValue("SortByDate"), delegate
        {
            // Flips between date order and the order Directory.GetFiles returns, then rebuilds the
            // list.
            Game.Instance.GameSettings.LastShowSaveLoadByDate = !Game.Instance.GameSettings.LastShowSaveLoadByDate;
            SubclassPreShow(); //refresh
        });
		AddLabel( 20, 20, string.Empty );
		AddButton( 140, 26, Language.Current.GetValue( "Save" ), delegate
		{
			DoSave();
		} );
		EndRow();



		SetFromControls();
	}
	private void DoSave()
	{
		string fullPathAndFile = Configuration.CurrentDirectory + "Save/" + saveNameTextbox.GetText() + ".sav";
		// No save is made while RunStatus is GameStart, and the window then stays open.
		if ( Game.Instance.RunStatus != RunStatus.GameStart )
		{
			ShouldBeDrawnNextGUIFrame = false;
			Game.Instance.DoSaveGame( fullPathAndFile, true );
		}
	}

	protected override void SubclassPreShow()
	{
		try
		{
			string folder = Configuration.CurrentDirectory + "Save/";
			if ( !Directory.Exists( folder ) )
				Directory.CreateDirectory( folder );
			string[] files = Directory.GetFiles( folder, "*.sav", SearchOption.TopDirectoryOnly );
			tempFileDataList.Clear();
			foreach ( string item in files )
			{
				// Entries hold the file name without its extension, matching how DoSave and Delete
				// add "Save/" and ".sav" back.
				tempFileDataList.Add( new ZenmevelButtonFileDataSet.FileData( Path.GetFileNameWithoutExtension( item ), File.GetLastWriteTime( item ) ) );
			}
			if ( Game.Instance.GameSettings.LastShowSaveLoadByDate )
			{
				tempFileDataList.Sort( delegate( ZenmevelButtonFileDataSet.FileData s1, ZenmevelButtonFileDataSet.FileData s2 )
				{
					// Arguments are compared in reverse so the newest files come first; files with
					// equal times fall back to name order.
					int result = s2.LastUpdated.CompareTo( s1.LastUpdated );
					if ( result != 0 )
						return result;
					else
						return s1.Filename.CompareTo( s2.Filename ); //if they're equal, use the normal filename comparison
				} );
			}
			saveGameToggleSet.SetItems( tempFileDataList );
		}
		catch ( Exception )
		{
		}
	}

	protected override bool SubclassPreRender()
	{
		CenterWindow();
		// The Dump button is shown only while debug output is on.
		dumpButton.IsVisible = Game.Instance.DebugOutputOn;
		return true;
	}
}
