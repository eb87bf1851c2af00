/*
 * Lists the .sav files in the Save folder, lets the player delete one, sort the list, or load one.
 * SubclassPreShow reads the folder into a static scratch list and hands it to the file list
 * control. The Delete, Load and double-click paths reuse that same list to hold the current
 * selection, clearing it first each time. Deleting or changing the sort calls SubclassPreShow
 * again, so the list is rebuilt from disk. A game loads only when exactly one save is selected and
 * the game is at its start state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LoadGameMenu : AbstractZenmevelWindow
{

    private LoadGameMenu() : base( WindowOrderTier.Bottom )
    {
        this.AllowsDragging = false;
    }

    #region Fields
    public static LoadGameMenu Instance = new LoadGameMenu();

    private ZenmevelButtonFileDataSet saveGameToggleSet;
    private ZenmevelButton dumpButton;
    /// <summary>
    /// Shared scratch list; every use clears it first, so no result from one call carries into the
    /// next.
    /// </summary>
    private static readonly List<ZenmevelButtonFileDataSet.FileData> tempFileDataList = new List<ZenmevelButtonFileDataSet.FileData>();
    #endregion Fields


    #region Methods
    protected override void SubclassReinitializeForNewGame()
    {
    }
    protected override void SubclassInit()
    {
        ToolbarText = Language.Current.GetValue("WindowHeader_LoadGame");

        this.saveGameToggleSet = this.AddButtonFileDataSet(800, 600, ZenmevelSize.Create(400, 20), null, (ZenmevelButtonFileDataSet.FileData Item, bool IsDoubleClick) =>
            {
                // A left-button double click with at most one item selected selects that save and
                // loads it at once.
                if ( Event.current.button == 0 && IsDoubleClick && saveGameToggleSet.SelectedItemCount <= 1 )
                {
                    this.saveGameToggleSet.AddSelectedItem(Item);
                    this.HandleRequestToActuallyLoadGame();
                }
                //Can only multiselect if CTRL or Shift is pressed
                else if (this.saveGameToggleSet.SelectedItemCount > 1 && !Game.Instance.ActiveKeyBinds[(int)KeyBind.Ctrl] && !Game.Instance.ActiveKeyBinds[(int)KeyBind.Shift])
                {
                    this.saveGameToggleSet.ClearSelection();
                    this.saveGameToggleSet.AddSelectedItem(Item);
                }
        });

        this.BeginRow();
        // Spacer width is the list width minus every button and gap after it, pushing the buttons
        // to the right edge. If the list is 800 wide: 800 − 700 = 100.
        this.AddLabel((int)this.saveGameToggleSet.childBounds.width - 120 - 20 - 100 - 20 - 100 - 20 - 140 - 20 - 20 - 140, 20, string.Empty);
        this.dumpButton = this.AddButton(120, 26, Language.Current.GetValue("Dump"), () =>
           {
           } );
        this.AddLabel(20, 20, string.Empty);
        this.AddButton(100, 26, Language.Current.GetValue("Cancel"), () =>
        {
                this.ShouldBeDrawnNextGUIFrame = false;
        } );
        this.AddLabel(20, 20, string.Empty);
        this.AddButton(100, 26, Language.Current.GetValue("Delete"), () =>
           {
               Game.Instance.PlaySound( "TabChange", SoundType.Interface );
                LoadGameMenu.tempFileDataList.Clear();
                LoadGameMenu.tempFileDataList.AddRange( this.saveGameToggleSet.GetSelectedItems() );
                // Delete needs exactly one selected save; none or several shows a popup and stops.
                if (LoadGameMenu.tempFileDataList.Count != 1)
                {
                    Game.Instance.ShowModelessPopup(Language.Current.GetValue("NoSave"), Language.Current.GetValue("DeleteNoSaveSelected"));
                    return;
                }
               string fileToDelete = LoadGameMenu.tempFileDataList[0].Filename;
               ConfirmPopup.Instance.Show("DeleteSave '" + fileToDelete + "'?", () =>
                {
                    // After confirmation, the file is removed and the list is rebuilt from disk so
                    // the deleted save disappears.
                    File.Delete(Configuration.CurrentDirectory + "Save/" + fileToDelete + ".sav");
                    this.SubclassPreShow();
                }, null);
           } );
        this.AddLabel(20, 20, string.Empty);
        this.AddButton(140, 26, Language.Current.GetValue("SortByDate"), () =>
        {
            // Flips between date order and directory order, then rebuilds the list at once.
            Game.Instance.GameSettings.LastShowSaveLoadByDate = !Game.Instance.GameSettings.LastShowSaveLoadByDate;
            this.SubclassPreShow();
        } );
        this.AddLabel(20, 20, string.Empty);
        this.AddButton(140, 26, Language.Current.GetValue("Load"), () =>
           {
               this.HandleRequestToActuallyLoadGame();
           } );
        this.EndRow();

        this.SetFromControls();
    }

    protected override void SubclassPreShow()
    {
        try
        {
            string filePath = Configuration.CurrentDirectory + "Save/";
            //was crashing here if nothing was present
            if (!Directory.Exists(filePath))
                Directory.CreateDirectory(filePath);
            string[] fileNames = Directory.GetFiles(filePath, "*.sav", SearchOption.TopDirectoryOnly );
            LoadGameMenu.tempFileDataList.Clear();
            foreach (string fileName in fileNames)
                LoadGameMenu.tempFileDataList.Add(new ZenmevelButtonFileDataSet.FileData( Path.GetFileNameWithoutExtension( fileName ), File.GetLastWriteTime( fileName ) ) );

            //sort by date, newest first, if requested
            if (Game.Instance.GameSettings.LastShowSaveLoadByDate)
            {
                // Newest first; saves with equal write times fall back to name order. For example,
                // two saves written at the same moment, "b" and "a", list as "a" then "b".
                LoadGameMenu.tempFileDataList.Sort( (ZenmevelButtonFileDataSet.FileData s1, ZenmevelButtonFileDataSet.FileData s2 ) =>
                    {
                        int result = s2.LastUpdated.CompareTo( s1.LastUpdated );
                        if ( result != 0 )
                            return result;

                        return s1.Filename.CompareTo( s2.Filename );
                    } );
            }

            this.saveGameToggleSet.SetItems( LoadGameMenu.tempFileDataList );
        }
        catch (Exception)
        {
        }
    }

    protected override bool SubclassPreRender()
    {
        this.CenterWindow();

        // The debug button's visibility follows DebugOutputOn on every frame.
        this.dumpButton.IsVisible = Game.Instance.DebugOutputOn;

        // Returns true directly and does not call the base SubclassPreRender.
        return true;
    }


    private void HandleRequestToActuallyLoadGame()
    {
        LoadGameMenu.tempFileDataList.Clear();
        LoadGameMenu.tempFileDataList.AddRange( this.saveGameToggleSet.GetSelectedItems() );
        // Loads nothing unless exactly one save is selected and RunStatus is GameStart; the window
        // is hidden before the load begins.
        if( LoadGameMenu.tempFileDataList.Count == 1 && Game.Instance.RunStatus == RunStatus.GameStart )
        {
            this.ShouldBeDrawnNextGUIFrame = false;
            Game.Instance.DoLoadGame( Configuration.CurrentDirectory + "Save/" + LoadGameMenu.tempFileDataList[0].Filename + ".sav");
        }
    }
    #endregion Methods
}
