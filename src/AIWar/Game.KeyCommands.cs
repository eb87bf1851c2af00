/*
 * Turns one key press in the game window into view changes, selection changes or game commands for
 * the local player. The loading window swallows every key, the message and notes windows take only
 * Escape and Return, other modal windows or lost focus drop the key, and an open yes/no prompt may
 * consume it. Surviving keys update a per-key press history, then pass through a general switch,
 * the digit control-group block, and either the galaxy-map or planet-view switch, so one key can
 * act in several stages. Changes that affect the simulation go out as GameCommand objects through
 * RequestGameCommand.
 */
#region Using Statements
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.Collections.Generic;
#endregion

namespace AIWar
{
    public partial class Game : System.Windows.Forms.Form
    {
        #region Mouse/keyboard handling

        /// <summary>
        /// Handles a key press in the game window.  While one of our other Forms is visible, only the keys that
        /// Form cares about are handled here and all others are ignored.
        /// </summary>
        public void ButtonDownFirst(System.Windows.Forms.Keys Key)
        {
            // The loading window outranks everything else, so while it is visible no key reaches
            // the message window, the notes window or the game.
            if (Windows.LoadingWindow.Instance.Visible)
                return;

            // Escape and Return are offered to the in-game message window first; any other key, or
            // these keys with the window hidden, leave this switch without effect.
            switch (Key)
            {
                case System.Windows.Forms.Keys.Escape:
                    if (Windows.SendInGameMessage.Instance.Visible)//Cancel out of the message window
                    {
                        // The cancel handler is called directly with a null sender and empty event
                        // arguments, as a click would call it. The return keeps Escape from also
                        // reaching the game handling below, where it would open or close the
                        // in-game menu.
                        Windows.SendInGameMessage.Instance.btnCancel_Click(null, EventArgs.Empty);
                        return;
                    }
                    break;
                case System.Windows.Forms.Keys.Return:
                    if (Windows.SendInGameMessage.Instance.Visible)
                    {
                        // Return sends the typed message the same way a click on the send button
                        // would, and the return stops it from also reaching the tutorial or
                        // message handling further down.
                        Windows.SendInGameMessage.Instance.btnSend_Click(null, EventArgs.Empty);
                        return;
                    }
                    break;
            }
            // With the message window open, every other key is left for that window's text entry,
            // so nothing below runs.
            if (Windows.SendInGameMessage.Instance.Visible)
                return;

            // While the planet notes window is open, only Escape is acted on; every other key
            // returns at the end of this block and never reaches game handling.
            if (Windows.EditPlanetNotes.Instance.Visible)
            {
                switch (Key)
                {
                    case System.Windows.Forms.Keys.Escape:
                        if (Windows.EditPlanetNotes.Instance.Visible)//Cancel out of the notes window
                        {
                            // Cancelling goes through the window's own button handler so it closes
                            // the same way a mouse click would close it.
                            Windows.EditPlanetNotes.Instance.btnCancel_Click(null, EventArgs.Empty);
                            return;
                        }
                        break;
                }

                return;
            }

            {
                // These windows block all game keys outright; unlike the message and notes
                // windows, none of their keys is forwarded from here.
                if (Windows.Settings.Instance.Visible || Windows.SaveGame.Instance.Visible || Windows.GameEditPlayers.Instance.Visible)
                    return;

                // Keys arriving while the game form itself does not hold focus are dropped, so
                // typing in another control does not trigger game shortcuts.
                if (!this.Focused)
                    return;

                #region Handle yes/no prompts
                // A yes/no prompt is active while YesNoText is non-empty. Y or Return runs the
                // callback, if one is set, and marks the prompt for closing. The prompt is then
                // cleared and the key consumed if YesNoNOnlyExits is false, if the prompt was
                // accepted, or if N was pressed. So when YesNoNOnlyExits is false any key
                // dismisses the prompt, and only Y or Return confirm it; when it is true, keys
                // other than Y, Return and N fall through to normal handling with the prompt still
                // shown.
                if ( this.YesNoText != "" )
                {
                    bool ExitNow = false;
                    if ( Key == System.Windows.Forms.Keys.Y || Key == System.Windows.Forms.Keys.Return )
                    {
                        if ( this.YesNoCallback != null )
                            this.YesNoCallback( null, EventArgs.Empty );
                        ExitNow = true;
                    }
                    if ( !YesNoNOnlyExits || ExitNow || Key == System.Windows.Forms.Keys.N )
                    {
                        this.YesNoText = "";
                        this.YesNoNOnlyExits = false;
                        // The cached text size is reset together with the text, callback and flag,
                        // so all four fields always describe the same prompt.
                        this.YesNoTextSize = ZenmevelSize.Create( 0, 0 );
                        this.YesNoCallback = null;
                        return;
                    }
                }
                #endregion
                #region Detect rapidly repeated key presses
                // Two dictionaries keep, per key, the time of the last and the next-to-last press;
                // they persist across calls. The first press of a key only records its time. Later
                // presses set WasPressedRapidly when the gap to the previous press is at most 350
                // ms. Once three presses are on record, DoubleHandleButton is set when both of the
                // last two gaps are within 350 ms.
                bool WasPressedRapidly = false;
                bool DoubleHandleButton = false;
                if ( !lastButtonDownFirst.ContainsKey( Key ) )
                    lastButtonDownFirst[ Key ] = DateTime.Now;
                else
                {
                    // The previous press time is read before being overwritten with now, so the
                    // gap measured below is between this press and the one before it.
                    DateTime LastPress = lastButtonDownFirst[ Key ];
                    lastButtonDownFirst[ Key ] = DateTime.Now;
                    // Wall-clock time is used, so the 350 ms window is measured in real time,
                    // independent of game speed or frame skip.
                    WasPressedRapidly = ( DateTime.Now - LastPress ).TotalMilliseconds <= 350;
                    // The next-to-last time is filled only from the second press on, so
                    // DoubleHandleButton can first become true on the third press of a key.
                    if ( !nextToLastButtonDownFirst.ContainsKey( Key ) )
                        nextToLastButtonDownFirst[ Key ] = LastPress;
                    else
                    {
                        DateTime NextToLastPress = nextToLastButtonDownFirst[ Key ];
                        nextToLastButtonDownFirst[ Key ] = LastPress;
                        // Example: presses at 0, 200 and 400 ms. At 200 ms the gap is 200, so
                        // WasPressedRapidly is true and 0 is stored as next-to-last. At 400 ms
                        // both gaps are 200, so DoubleHandleButton becomes true and
                        // WasPressedRapidly is cleared. The third quick press then counts as a
                        // double handling rather than a second quick press. Both flags are read
                        // only by the control-group code below.
                        DoubleHandleButton = WasPressedRapidly &&
                            ( LastPress - NextToLastPress ).TotalMilliseconds <= 350;
                        if ( DoubleHandleButton )
                            WasPressedRapidly = false;//Click it twice instead
                    }
                }
                #endregion
                // General keys that work in both views. Apart from the flare and idle-unit cases,
                // nothing here returns, so the same key then goes on to the control-group block
                // and the view-specific switch below.
                switch ( Key )
                {
                    #region General stuff
                #region Escape
                        case System.Windows.Forms.Keys.Escape:
                            // In galaxy view, Escape first leaves any special input mode. Only
                            // when the mode is already Normal does it also leave galaxy view and
                            // hide context menus, so backing out of a targeting mode never drops
                            // the player out of the map. The tab sound plays either way.
                            if ( this.ShowGalaxyView )
                            {
                                if (InputMode != InputMode.Normal)
                                {
                                    InputMode = InputMode.Normal;
                                }
                                else
                                {
                                    InputMode = InputMode.Normal;
                                    this.ShowGalaxyView = false; FloatingInGameDisplay.HideAllContextMenus();
                                }
                                Instance.PlaySound( "TabChange", SoundType.Interface );
                            }
                            else
                            {
                                // In planet view, Escape closes every window when the in-game menu
                                // is open. Otherwise, only while the game is running or paused, it
                                // closes windows if the view controls are showing and opens the
                                // in-game menu if not. The sound plays even when neither applies.
                                if ( Windows.InGameMenu.Instance.Visible )
                                {
                                    HideAllWindows();
                                }
                                else if ( this.RunStatus == RunStatus.Running ||
                                          this.RunStatus == RunStatus.Paused    )
                                {
                                    //Main menu
                                    if ( Windows.ViewControls.Instance.Visible )
                                        HideAllWindows();
                                    else
                                        Windows.InGameMenu.Instance.Show();
                                }
                                Instance.PlaySound( "TabChange", SoundType.Interface );
                            }
                            break;
                #endregion
                #region Enter
                        case System.Windows.Forms.Keys.Return:
                            // Return can only get here with no yes/no prompt open, because the
                            // prompt handling above consumes Return. An active tutorial takes it
                            // first; otherwise the current message, if any, is activated as though
                            // clicked.
                            if ( this.CurrentTutorial != null )
                            {
                                this.CurrentTutorial.OnEnterKeyPressed();
                            }
                            else if ( this.message != null )
                            {
                                this.message.DoTypeClicked( true, false );
                            }
                            break;
                #endregion
                #region Tab
                        case System.Windows.Forms.Keys.Tab:
                            // Alt+Tab is excluded, so switching away from the game window with the
                            // system shortcut does not also flip the view. A toggle always resets
                            // the input mode to Normal and hides context menus, in both
                            // directions.
                            if (!DirectInputWrapper.KeyDownAlt)
                            {
                                this.ShowGalaxyView = !this.ShowGalaxyView;
                                FloatingInGameDisplay.HideAllContextMenus();
                                InputMode = InputMode.Normal;
                                Instance.PlaySound("TabChange", SoundType.Interface);
                            }
                            break;
                #endregion
                #region F3
                case System.Windows.Forms.Keys.F3:
                    // When debug text is showing, F3 only clears it. Otherwise Shift+F3 toggles
                    // network output and plain F3 toggles debug output, and each turns the other
                    // off, so at most one of the two outputs is on at a time.
                    if (DebugText != "")
                    {
                        DebugText = "";
                    }
                    else
                    {
                        if (DirectInputWrapper.KeyDownShift)
                        {
                            DebugOutputOn = false;
                            NetworkOutputOn = !NetworkOutputOn;
                        }
                        else
                        {
                            NetworkOutputOn = false;
                            DebugOutputOn = !DebugOutputOn;
                        }
                    }
                    break;
                #endregion
                #region F12
                case System.Windows.Forms.Keys.F12:
                    // The Screenshots folder under the local application data folder is created on
                    // first use. Each file name carries a formatted time stamp of the moment of
                    // the press.
                    string screenshotPath = Configuration.GetLocalApplicationDataFolder() + @"Screenshots\"; 
                    if (!System.IO.Directory.Exists(screenshotPath))
                        System.IO.Directory.CreateDirectory(screenshotPath);
                    
                    string filePath = screenshotPath + "Screenshot_" + Configuration.GetFormattedDateTimeStamp(System.DateTime.Now) + ".png";

                    // The screenshot is written by the Direct3D wrapper with the .png name built
                    // above; this handler does nothing with the image itself.
                    Direct3DWrapper.SaveScreenshot(filePath);
                    break;
                #endregion
                #region Frame skip keys
                        // The bracket keys step FrameSkip down and up by one, kept within 0 to 10;
                        // at 10 the closing bracket does nothing, and at 0 the opening bracket
                        // does nothing.
                        case System.Windows.Forms.Keys.OemOpenBrackets:
                            if ( this.FrameSkip > 0 )
                                this.FrameSkip--;
                            break;
                        case System.Windows.Forms.Keys.OemCloseBrackets:
                            if ( this.FrameSkip < 10 )
                                this.FrameSkip++;
                            break;
                #endregion
                    #region unitless
                        default:
                            #region Jump to latest allied flare

                            // Tilde jumps to the allied flare with the most TurnsRemaining across
                            // all planets, counting flares from any player on the local player's
                            // team. On a tie, the first one found in planet order is kept because
                            // the comparison is strict. The break ends the general switch here, so
                            // the key still reaches the later stages.
                            if ( Key == System.Windows.Forms.Keys.Oemtilde )
                            {
                                Flare bestFlare = null;
                                foreach ( Planet P in this.planets )
                                #region find
                                {
                                    foreach ( Flare F in P.Flares )
                                    {
                                        if ( !Player.AreSameTeam( F.FromPlayer, this.LocalPlayerNumber ) )
                                            continue;
                                        if ( bestFlare == null || bestFlare.TurnsRemaining < F.TurnsRemaining )
                                            bestFlare = F;
                                    }
                                }
                                #endregion
                                if ( bestFlare != null )
                                {
                                    // The flare's planet becomes current before the view is moved,
                                    // so the viewport center set below applies to that planet.
                                    this.SetPlanet( bestFlare.CurrentPlanet, false, false );

                                    // A flare whose X coordinate is above 60000 opens the galaxy
                                    // view instead of centering the viewport on it; galaxy view is
                                    // only switched on, never off, here.
                                    if ( bestFlare.LocationCenter.X > 60000 )
                                    {
                                        if ( !this.ShowGalaxyView )
                                        {
                                            this.ShowGalaxyView = true;
                                            FloatingInGameDisplay.HideAllContextMenus();
                                        }
                                    }
                                    else
                                        Direct3DWrapper.SetViewportCenter( bestFlare.LocationCenter.X, bestFlare.LocationCenter.Y );
                                }
                                else
                                {
                                    // With no allied flare anywhere, the key only plays the buzz
                                    // sound.
                                    this.PlaySound( "Buzz", SoundType.Interface );
                                }
                                break;
                            }
                            #endregion
                            #region Select first idle unit
                            // Narrows the current selection to the first selected object that is
                            // alive, not pending removal, has no destination, has no player-chosen
                            // kill target and has no queued commands. Order follows selectedObjs,
                            // so repeated presses keep finding the same unit until it gets orders.
                            if (Key == System.Windows.Forms.Keys.OemPipe ||
                                Key == System.Windows.Forms.Keys.OemBackslash)
                            {
                                ForegroundObject objectToSkipTo = null;
                                foreach (ForegroundObject ssfo in this.selectedObjs)
                                { 
                                    if (ssfo.Health <= 0)
                                        continue;
                                    if (ssfo.ToBeRemoved)
                                        continue;
                                    if (!Mat.IsPointEmpty(ssfo.DestinationPoint))
                                        continue;
                                    // A kill target that was not set by the player does not
                                    // disqualify a unit, so a unit fighting on its own still
                                    // counts as idle.
                                    if (ssfo.ObjectToKill != null && ssfo.ObjectToKillSetByPlayer)
                                        continue;
                                    if (ssfo.CurrentCommands != null && ssfo.CurrentCommands.Count > 0)
                                        continue;

                                    objectToSkipTo = ssfo;
                                    break;
                                }

                                if (objectToSkipTo != null)
                                {
                                    // Every other object's IsSelected flag is cleared before the
                                    // list is rebuilt, keeping the flags and selectedObjs in
                                    // agreement; SelectedChanged flags the change for whatever
                                    // reads it.
                                    foreach (ForegroundObject ssfo in this.selectedObjs)
                                        if (ssfo != objectToSkipTo)
                                            ssfo.IsSelected = false;
                                    this.selectedObjs.Clear();
                                    this.selectedObjs.Add(objectToSkipTo);
                                    this.SelectedChanged = true;
                                }
                                // If no selected object qualifies, the selection is left exactly
                                // as it was.
                                break;
                            }
                        #endregion
                            // Keys not matched above pass through this switch with no effect and
                            // go on to the stages below.
                            break;
                    #endregion
                #endregion
                }

                #region Control Groups
                // The whole control-group block is skipped while N was held in the previous input
                // state, so N plus a digit never touches control groups.
                if ( !DirectInputWrapper.keysDownPrior.ContainsKey( Keys.N ) )
                switch ( Key )
                {
                    case System.Windows.Forms.Keys.D0:
                    case System.Windows.Forms.Keys.D1:
                    case System.Windows.Forms.Keys.D2:
                    case System.Windows.Forms.Keys.D3:
                    case System.Windows.Forms.Keys.D4:
                    case System.Windows.Forms.Keys.D5:
                    case System.Windows.Forms.Keys.D6:
                    case System.Windows.Forms.Keys.D7:
                    case System.Windows.Forms.Keys.D8:
                    case System.Windows.Forms.Keys.D9:
                        // Control groups need a current planet and a game that exists; otherwise
                        // digits do nothing in this block.
                        if ( this.CurrentPlanet != null && 
                             this.RunStatus != RunStatus.NonExistant )
                    #region Handle control groups
                        {
                            // The index comes from the key name: Keys.D3 prints as "D3", removing
                            // "D" leaves "3", giving group 3. Only the ten digit cases reach this
                            // line, so the index is always 0 to 9.
                            int index = Convert.ToInt32( Key.ToString().Replace( "D", "" ) );
                            // The local player's list for this group is read but never changed in
                            // this block; membership changes are requested as commands and applied
                            // elsewhere.
                            List<ForegroundObject> group = this.players[ this.LocalPlayerNumber ].ControlGroups[ index ];
                            // Ctrl edits the group. The selected, living, non-removed units of the
                            // current planet are gathered first, keyed by object number, so the
                            // removals and additions below can be computed against them.
                            if ( DirectInputWrapper.KeyDownControl )
                            {
                                #region Crtl makes control group
                                Dictionary<int, ForegroundObject> selectedMap = new Dictionary<int, ForegroundObject>();
                                List<ForegroundObject> objects = this.CurrentPlanet.FgPlayerUnits;
                                foreach ( ForegroundObject fo in objects )
                                {
                                    if ( fo.IsSelected && fo.Health > 0 && !fo.ToBeRemoved )
                                    {
                                        // Dictionary.Add throws when two units share an object
                                        // number. The catch appends the number, the list size and
                                        // details of every matching unit to DebugText, keeps the
                                        // first unit already stored and carries on with the rest.
                                        try
                                        {
                                            selectedMap.Add( fo.FGObjectNumber, fo );
                                        }
                                        catch
                                        {
                                            this.DebugText += fo.FGObjectNumber + "," + objects.Count + "|";
                                            foreach ( ForegroundObject fo2 in objects )
                                                if ( fo.FGObjectNumber == fo2.FGObjectNumber )
                                                    this.DebugText += ( fo == fo2 ) + "," + fo.Type + "," + fo2.Type + ","
                                                        + fo.ExistedSinceGameSecond + "," + fo2.ExistedSinceGameSecond;
                                        }
                                    }
                                }
                                // Ctrl alone replaces the group with the selection; Ctrl+Shift
                                // only adds to it. Example: the group holds units 4 and 7 and
                                // units 7 and 9 are selected. Ctrl removes 4 and adds 9, because 7
                                // already has this group's flag; Ctrl+Shift only adds 9.
                                if ( !DirectInputWrapper.KeyDownAlt )
                                {
                                    if ( !DirectInputWrapper.KeyDownShift )
                                    {//Have to take some out first
                                        // The members to drop are sent as one comma-separated list
                                        // of object numbers in a single UnsetControlGroup command;
                                        // no command is sent if the list is empty.
                                        StringBuilder removals = new StringBuilder();
                                        foreach ( ForegroundObject fo in group )
                                            if ( !selectedMap.ContainsKey( fo.FGObjectNumber ) )
                                            {
                                                if ( removals.Length > 0 )
                                                    removals.Append( "," );
                                                removals.Append( fo.FGObjectNumber );
                                            }
                                        if ( removals.Length > 0 )
                                        {
                                            GameCommand remove = GameCommand.Create( GameCommandType.UnsetControlGroup, false );
                                            remove.Fill( index, removals.ToString() );
                                            this.RequestGameCommand( remove );
                                        }
                                    }
                                    #region Else add some
                                    StringBuilder additions = new StringBuilder();

                                    // Holding X forces every selected unit into the additions,
                                    // even those already flagged for this group, and the flag is
                                    // passed on with the command.
                                    bool forceInclusion = DirectInputWrapper.KeyDownX;
                                    
                                    foreach ( ForegroundObject fo in selectedMap.Values )
                                        if ( fo.ControlGroup == null || !fo.ControlGroup[ index ] || forceInclusion )
                                        {
                                            if ( additions.Length > 0 )
                                                additions.Append( "," );
                                            additions.Append( fo.FGObjectNumber );
                                        }
                                    if ( additions.Length > 0 )
                                    {
                                        GameCommand add = GameCommand.Create( GameCommandType.SetControlGroup, false );
                                        add.Fill( index, additions.ToString(), forceInclusion );
                                        this.RequestGameCommand( add );
                                    }
                                    #endregion
                                }
                                else
                                {
                                    // Ctrl+Alt removes the group members that are currently
                                    // selected. Membership is checked through the group list, not
                                    // the current planet, so selected members on any planet are
                                    // included.
                                    StringBuilder removals = new StringBuilder();
                                    foreach ( ForegroundObject fo in group )
                                    {
                                        if ( fo.IsSelected )
                                        {
                                            if ( removals.Length > 0 )
                                                removals.Append( "," );
                                            removals.Append( fo.FGObjectNumber );
                                        }
                                    }
                                    if ( removals.Length > 0 )
                                    {
                                        GameCommand remove = GameCommand.Create( GameCommandType.UnsetControlGroup, false );
                                        remove.Fill( index, removals.ToString() );
                                        this.RequestGameCommand( remove );
                                    }
                                }
                                #endregion
                            }
                            else if (group.Count > 0)
                            {
                                // A digit without Ctrl selects the group when it has members; an
                                // empty group does nothing. Alt without Ctrl or Shift does nothing
                                // here, which leaves Alt+digit free for the galaxy priority keys
                                // below.
                                if (!DirectInputWrapper.KeyDownAlt)
                                {
                                    #region Normal control group select
                                    //select only groups that are on this planet and not otherwise dead or nonexistent
                                    bool doOmittedGroups = DirectInputWrapper.keysDownPrior.ContainsKey(Keys.X);
                                    // Without Shift, selected units on this planet are cleared
                                    // unless they belong to this group and match the chosen
                                    // omitted-or-normal set. Group members that are already
                                    // selected stay selected, which the planet-hopping logic below
                                    // relies on.
                                    if (!DirectInputWrapper.KeyDownShift)
                                    {//We need to clear only if shift is not down, otherwise you can't make multiple selections normally
                                        List<ForegroundObject> objects = this.CurrentPlanet.FgPlayerUnits;
                                        foreach (ForegroundObject fo in objects)
                                            if (fo.IsSelected)
                                            {//Clear everything that is not part of this control group, or not in the set being selected
                                                // X held in the previous input state selects the
                                                // units marked as omitted from group selection
                                                // instead of the normal ones. The two sets never
                                                // mix, because each test compares the unit's flag to
                                                // doOmittedGroups.
                                                if (fo.ControlGroup == null ||
                                                    !fo.ControlGroup[index] ||
                                                    fo.UnitData.IsOmittedFromControlGroupSelection != doOmittedGroups)
                                                    fo.IsSelected = false;
                                            }
                                    }
                                    //First see if we are pressing for the second time
                                    if (WasPressedRapidly)
                                    {
                                        // A second quick press with at least one living matching
                                        // member on this planet only centers the viewport on the
                                        // selection and returns; the deselection above has already
                                        // run.
                                        bool foundOnThisPlanet = false;
                                        foreach (ForegroundObject fo in group)
                                            if (fo.CurrentPlanet == this.CurrentPlanet &&
                                                fo.Health > 0 &&
                                                !fo.ToBeRemoved &&
                                                fo.UnitData.IsOmittedFromControlGroupSelection == doOmittedGroups)
                                            {
                                                foundOnThisPlanet = true;
                                                break;
                                            }
                                        if (foundOnThisPlanet)
                                        {
                                            this.SetViewportCenteredOnSelectedUnits();
                                            return;
                                        }
                                    }
                                    #region Else handle normal footwork
                                    // Collects the planets holding living matching members.
                                    // Members already selected on the current planet stay
                                    // selected, set foundOnCurrentPlanet and do not add this
                                    // planet. Selected members elsewhere are deselected. The
                                    // current planet is added only when it has unselected members.
                                    List<Planet> planetsFound = new List<Planet>();
                                    bool foundOnCurrentPlanet = false;
                                    foreach (ForegroundObject fo in group)
                                        if (fo.CurrentPlanet != null &&
                                            fo.Health > 0 &&
                                            !fo.ToBeRemoved &&
                                            fo.UnitData.IsOmittedFromControlGroupSelection == doOmittedGroups)
                                        {
                                            if (fo.IsSelected)
                                            {
                                                if (fo.CurrentPlanet == this.CurrentPlanet)
                                                {//already selected on the current planet, so leave it selected
                                                    foundOnCurrentPlanet = true;
                                                    continue;
                                                }
                                                fo.IsSelected = false;
                                            }
                                            if (!planetsFound.Contains(fo.CurrentPlanet))
                                                planetsFound.Add(fo.CurrentPlanet);
                                        }

                                    //sort by planet number so that the planets are always cycled in the same order
                                    planetsFound.Sort(delegate(Planet s1, Planet s2)
                                    {
                                        // Sorting by planet number gives a stable cycling order no
                                        // matter how the group list is ordered.
                                        return s1.PlanetNumber.CompareTo(s2.PlanetNumber);
                                    });
                                    {
                                        Planet bestPlanet = null;
                                        if (planetsFound.Count > 0)
                                        {
                                            // The first planet numbered at or above the current
                                            // one wins, wrapping to the lowest. With planets 2, 5
                                            // and 9: current 6 gives 9 and current 10 wraps to 2.
                                            // When the current planet is in the list, it is
                                            // chosen, because no other planet fits between it and
                                            // itself.
                                            foreach (Planet p in planetsFound)
                                                if (p.PlanetNumber >= CurrentPlanet.PlanetNumber)
                                                {
                                                    bestPlanet = p;
                                                    break;
                                                }

                                            if (bestPlanet == null)
                                                bestPlanet = planetsFound[0];
                                        }

                                        // No living matching member anywhere means nothing more to
                                        // do.
                                        if (bestPlanet == null)
                                            return;
                                        bool showFarAway = (CurrentPlanet != bestPlanet);
                                        if (showFarAway)
                                        {
                                            // Traced flow: the first press selects members here. A
                                            // slow second press finds them already selected, so
                                            // the current planet drops out and the next planet
                                            // wins, but this return keeps the view put. A third
                                            // press within the double-press window sets
                                            // DoubleHandleButton and hops to that planet.
                                            if (foundOnCurrentPlanet && !DoubleHandleButton)
                                                return;
                                        }

                                        if (showFarAway)
                                        {
                                            // Before the hop, everything selected here is cleared.
                                            // The planet switch follows the zoom-restore setting.
                                            // Without Shift, anything already selected on the
                                            // arrival planet is cleared as well.
                                            List<ForegroundObject> objects = Instance.CurrentPlanet.FgPlayerUnits;
                                            foreach (ForegroundObject fo in objects)
                                                if (fo.IsSelected)
                                                    fo.IsSelected = false;
                                            //and go to the other planet
                                            SetCurrentPlanet(bestPlanet, GameSettings.RestoreZoomWhenActivatingControlGroup );
                                            if (!DirectInputWrapper.KeyDownShift)
                                            {//Don't keep the selection if you weren't trying to multiselect while snapping to new planet
                                                objects = Instance.CurrentPlanet.FgPlayerUnits;
                                                foreach (ForegroundObject fo in objects)
                                                    if (fo.IsSelected)
                                                        fo.IsSelected = false;
                                            }
                                        }
                                        // Members on the now-current planet that match the chosen
                                        // set are selected; with Shift held, earlier selections
                                        // there remain.
                                        foreach (ForegroundObject fo in group)
                                            if (fo.CurrentPlanet == CurrentPlanet &&
                                                fo.UnitData.IsOmittedFromControlGroupSelection == doOmittedGroups)
                                                fo.IsSelected = true;
                                        // The viewport is centered only after a planet change; on
                                        // the same planet the camera stays where it is.
                                        if (showFarAway)
                                            SetViewportCenteredOnSelectedUnits();
                                    }
                                    #endregion
                                    #endregion
                                }
                                else if( DirectInputWrapper.KeyDownShift )
                                {
                                    // Alt+Shift+digit deselects units on the current planet that
                                    // belong to the group, without changing membership.
                                    List<ForegroundObject> objects = Instance.CurrentPlanet.FgPlayerUnits;
                                    foreach ( ForegroundObject fo in objects )
                                        if (fo.ControlGroup != null && fo.ControlGroup[index])
                                            fo.IsSelected = false;
                                }
                            }
                        }
                    #endregion
                        break;
                }
                #endregion
                #region Galaxy Map Filters
                // Galaxy-view keys. Digits get here after the control-group block; with Alt alone
                // that block does nothing, so Alt+digit acts only as a priority key.
                if (this.ShowGalaxyView)
                {
                    switch (Key)
                    {
                        #region Priority keys
                        // Alt+digit activates the matching priority control as if clicked. Adding
                        // Shift or Ctrl disables this, and a null control is skipped.
                        case Keys.D0:
                            if (priority0 != null)
                            {
                                if (DirectInputWrapper.KeyDownAlt && !DirectInputWrapper.KeyDownShift && !DirectInputWrapper.KeyDownControl)
                                    priority0.DoTypeClicked(true, false);
                            }
                            break;
                        case Keys.D1:
                            if (priority1 != null)
                            {
                                if (DirectInputWrapper.KeyDownAlt && !DirectInputWrapper.KeyDownShift && !DirectInputWrapper.KeyDownControl)
                                    priority1.DoTypeClicked(true, false);
                            }
                            break;
                        case Keys.D2:
                            if (priority2 != null)
                            {
                                if (DirectInputWrapper.KeyDownAlt && !DirectInputWrapper.KeyDownShift && !DirectInputWrapper.KeyDownControl)
                                    priority2.DoTypeClicked(true, false);
                            }
                            break;
                        case Keys.D3:
                            if (priority3 != null)
                            {
                                if (DirectInputWrapper.KeyDownAlt && !DirectInputWrapper.KeyDownShift && !DirectInputWrapper.KeyDownControl)
                                    priority3.DoTypeClicked(true, false);
                            }
                            break;
                        case Keys.D4:
                            if (priority4 != null)
                            {
                                if (DirectInputWrapper.KeyDownAlt && !DirectInputWrapper.KeyDownShift && !DirectInputWrapper.KeyDownControl)
                                    priority4.DoTypeClicked(true, false);
                            }
                            break;
                        case Keys.D5:
                            if (priority5 != null)
                            {
                                if (DirectInputWrapper.KeyDownAlt && !DirectInputWrapper.KeyDownShift && !DirectInputWrapper.KeyDownControl)
                                    priority5.DoTypeClicked(true, false);
                            }
                            break;
                        case Keys.D6:
                            if (priority6 != null)
                            {
                                if (DirectInputWrapper.KeyDownAlt && !DirectInputWrapper.KeyDownShift && !DirectInputWrapper.KeyDownControl)
                                    priority6.DoTypeClicked(true, false);
                            }
                            break;
                        case Keys.D7:
                            if (priority7 != null)
                            {
                                if (DirectInputWrapper.KeyDownAlt && !DirectInputWrapper.KeyDownShift && !DirectInputWrapper.KeyDownControl)
                                    priority7.DoTypeClicked(true, false);
                            }
                            break;
                        case Keys.D8:
                            if (priority8 != null)
                            {
                                if (DirectInputWrapper.KeyDownAlt && !DirectInputWrapper.KeyDownShift && !DirectInputWrapper.KeyDownControl)
                                    priority8.DoTypeClicked(true, false);
                            }
                            break;
                        case Keys.D9:
                            if (priority9 != null)
                            {
                                if (DirectInputWrapper.KeyDownAlt && !DirectInputWrapper.KeyDownShift && !DirectInputWrapper.KeyDownControl)
                                    priority9.DoTypeClicked(true, false);
                            }
                            break;
                        #endregion
                        #region Notes
                        // The slash and question key opens the notes control when it exists.
                        case Keys.OemQuestion:
                            if (notes != null)
                                notes.DoTypeClicked(true, false);
                            break;
                        #endregion
                        #region Latest flare
                        // F acts on the galaxy flare control in this view; in planet view the same
                        // key acts on the planetary flare control.
                        case Keys.F:
                            if (flareGalaxy != null)
                                flareGalaxy.DoTypeClicked(true, false);
                            break;
                        #endregion
                        #region Layers
                        #region Map view modes
                        // N, A, E and Q set the galaxy filter with Shift and the display mode
                        // without. Every change is copied into GameSettings and saved to disk
                        // immediately, so each such press writes the settings file.
                        case Keys.N:
                            if (DirectInputWrapper.KeyDownShift)
                            {
                                this.GalaxyFilter = GalaxyDisplayFilter.All;
                                Instance.GameSettings.LastGalaxyFilter = GalaxyFilter;
                                Instance.GameSettings.SaveToDisk();
                            }
                            else
                            {
                                this.GalaxyDisplay = GalaxyDisplayMode.Normal;
                                Instance.GameSettings.LastGalaxyDisplay = GalaxyDisplay;
                                Instance.GameSettings.SaveToDisk();
                            }
                            break;
                        case Keys.A:
                            if (DirectInputWrapper.KeyDownShift)
                            {
                                this.GalaxyFilter = GalaxyDisplayFilter.Allied;
                                Instance.GameSettings.LastGalaxyFilter = GalaxyFilter;
                                Instance.GameSettings.SaveToDisk();
                            }
                            else
                            {
                                this.GalaxyDisplay = GalaxyDisplayMode.Allied_Ships;
                                Instance.GameSettings.LastGalaxyDisplay = GalaxyDisplay;
                                Instance.GameSettings.SaveToDisk();
                            }
                            break;
                        // Keys with no Shift variant set the display mode whether Shift is held or
                        // not.
                        case Keys.K:
                            this.GalaxyDisplay = GalaxyDisplayMode.Knowledge_Found;
                            Instance.GameSettings.LastGalaxyDisplay = GalaxyDisplay;
                            Instance.GameSettings.SaveToDisk();
                            break;
                        case Keys.E:
                            if (DirectInputWrapper.KeyDownShift)
                            {
                                this.GalaxyFilter = GalaxyDisplayFilter.MyAndAllied;
                                Instance.GameSettings.LastGalaxyFilter = GalaxyFilter;
                                Instance.GameSettings.SaveToDisk();
                            }
                            else
                            {
                                this.GalaxyDisplay = GalaxyDisplayMode.My_And_Allied_Ships;
                                Instance.GameSettings.LastGalaxyDisplay = GalaxyDisplay;
                                Instance.GameSettings.SaveToDisk();
                            }
                            break;
                        // Comma changes the galaxy filter only with Shift; plain comma does
                        // nothing in galaxy view.
                        case Keys.Oemcomma:
                            if (DirectInputWrapper.KeyDownShift)
                            {
                                this.GalaxyFilter = GalaxyDisplayFilter.MobileMilitary;
                                Instance.GameSettings.LastGalaxyFilter = GalaxyFilter;
                                Instance.GameSettings.SaveToDisk();
                            }
                            break;
                        case Keys.Q:
                            if (DirectInputWrapper.KeyDownShift)
                            {
                                this.GalaxyFilter = GalaxyDisplayFilter.My;
                                Instance.GameSettings.LastGalaxyFilter = GalaxyFilter;
                                Instance.GameSettings.SaveToDisk();
                            }
                            else
                            {
                                this.GalaxyDisplay = GalaxyDisplayMode.My_Ships;
                                Instance.GameSettings.LastGalaxyDisplay = GalaxyDisplay;
                                Instance.GameSettings.SaveToDisk();
                            }
                            break;
                        case Keys.R:
                            this.GalaxyDisplay = GalaxyDisplayMode.Resources_Used;
                            Instance.GameSettings.LastGalaxyDisplay = GalaxyDisplay;
                            Instance.GameSettings.SaveToDisk();
                            break;
                        case Keys.M:
                            this.GalaxyDisplay = GalaxyDisplayMode.Metal_Used;
                            Instance.GameSettings.LastGalaxyDisplay = GalaxyDisplay;
                            Instance.GameSettings.SaveToDisk();
                            break;
                        case Keys.C:
                            this.GalaxyDisplay = GalaxyDisplayMode.Crystal_Used;
                            Instance.GameSettings.LastGalaxyDisplay = GalaxyDisplay;
                            Instance.GameSettings.SaveToDisk();
                            break;
                        case Keys.S:
                            this.GalaxyDisplay = GalaxyDisplayMode.My_Science_Labs;
                            Instance.GameSettings.LastGalaxyDisplay = GalaxyDisplay;
                            Instance.GameSettings.SaveToDisk();
                            break;
                        case Keys.O:
                            this.GalaxyDisplay = GalaxyDisplayMode.Scouts_And_Missiles;
                            Instance.GameSettings.LastGalaxyDisplay = GalaxyDisplay;
                            Instance.GameSettings.SaveToDisk();
                            break;
                        case Keys.L:
                            this.GalaxyDisplay = GalaxyDisplayMode.Last_Scouted;
                            Instance.GameSettings.LastGalaxyDisplay = GalaxyDisplay;
                            Instance.GameSettings.SaveToDisk();
                            break;
                        case Keys.T:
                            this.GalaxyDisplay = GalaxyDisplayMode.Starship_Constructors;
                            Instance.GameSettings.LastGalaxyDisplay = GalaxyDisplay;
                            Instance.GameSettings.SaveToDisk();
                            break;
                        case Keys.U:
                            this.GalaxyDisplay = GalaxyDisplayMode.Starships;
                            Instance.GameSettings.LastGalaxyDisplay = GalaxyDisplay;
                            Instance.GameSettings.SaveToDisk();
                            break;
                        case Keys.I:
                            this.GalaxyDisplay = GalaxyDisplayMode.Incoming_Waves;
                            Instance.GameSettings.LastGalaxyDisplay = GalaxyDisplay;
                            Instance.GameSettings.SaveToDisk();
                            break;
                        case Keys.W:
                            this.GalaxyDisplay = GalaxyDisplayMode.Hostile_Wormholes;
                            Instance.GameSettings.LastGalaxyDisplay = GalaxyDisplay;
                            Instance.GameSettings.SaveToDisk();
                            break;
                        case Keys.X:
                            this.GalaxyDisplay = GalaxyDisplayMode.Unexplored_Wormholes;
                            Instance.GameSettings.LastGalaxyDisplay = GalaxyDisplay;
                            Instance.GameSettings.SaveToDisk();
                            break;
                        case Keys.D:
                            this.GalaxyDisplay = GalaxyDisplayMode.All_Constructors;
                            Instance.GameSettings.LastGalaxyDisplay = GalaxyDisplay;
                            Instance.GameSettings.SaveToDisk();
                            break;
                        #endregion
                        #endregion
                    }
                    // The map-mode popup text is rebuilt after every key in galaxy view, even keys
                    // that changed nothing, so it always names the current display mode.
                    if (dispGalaxy != null)
                        dispGalaxy.PopupText = Language.DMapModes + Language.CurrentGalaxyDisplay.GetValue(this.GalaxyDisplay.ToString());
                }
                #endregion
                else
                {
                    // Planet-view keys. Several letters reuse galaxy-view keys with different
                    // meanings here, because only one of the two switches runs for any press.
                    switch (Key)
                    {
                        #region Planetary summary
                        case Keys.F:
                            if (flare != null)
                                flare.DoTypeClicked(true, false);
                            break;
                        // H centers the viewport on friendly units.
                        case Keys.H:
                            this.SetViewportCenteredOnFriendlyUnits();
                            break;
                        #endregion
                        #region Jump to ...
                        case System.Windows.Forms.Keys.B:
                            #region Next builder or colony ship
                            // B gathers the local player's mobile builders and command stations on
                            // this planet. If there are none, colony ships are used instead, so
                            // colony ships are reached only when no builder exists.
                            if (this.CurrentPlanet != null)
                            {
                                List<ForegroundObject> builders = new List<ForegroundObject>();
                                List<ForegroundObject> colonyShips = new List<ForegroundObject>();
                                List<ForegroundObject> objects = this.CurrentPlanet.FgPlayerUnits;
                                foreach (ForegroundObject fo in objects)
                                    if (fo.PlayerNumber == this.LocalPlayerNumber)
                                    {
                                        if (fo.Type == ForegroundObjectType.MobileBuilder ||
                                            fo.UnitData.ShipType == ShipType.Command_Station ||
                                            fo.UnitData.ShipType == ShipType.Command_Station_Core)
                                            builders.Add(fo);
                                        if (fo.Type == ForegroundObjectType.ColonyShip)
                                            colonyShips.Add(fo);
                                    }
                                if (builders.Count == 0)
                                    builders = colonyShips;
                                // The candidate list, the planet's full unit list, Ctrl and Shift
                                // are handed to GotoNextSelectedFromGroup, which does the
                                // stepping; the same call shape repeats for the other unit kinds
                                // below.
                                GotoNextSelectedFromGroup(builders, objects,
                                    DirectInputWrapper.KeyDownControl, false, DirectInputWrapper.KeyDownShift, false );
                            }
                            #endregion
                            break;
                        case System.Windows.Forms.Keys.S:
                            #region Science Lab
                            // S steps through the local player's science labs of every listed
                            // grade and advanced research stations on this planet.
                            if (this.CurrentPlanet != null)
                            {
                                List<ForegroundObject> buildings = new List<ForegroundObject>();
                                List<ForegroundObject> objects = this.CurrentPlanet.FgPlayerUnits;
                                foreach (ForegroundObject fo in objects)
                                {
                                    if (fo.Type == ForegroundObjectType.ScienceLab ||
                                        fo.Type == ForegroundObjectType.ScienceLabII ||
                                        fo.Type == ForegroundObjectType.ScienceLabIII ||
                                        fo.Type == ForegroundObjectType.AdvancedResearchStation)
                                        if (fo.PlayerNumber == this.LocalPlayerNumber)
                                            buildings.Add(fo);
                                }
                                GotoNextSelectedFromGroup( buildings, objects,
                                    DirectInputWrapper.KeyDownControl, false, DirectInputWrapper.KeyDownShift, false );
                            }
                            #endregion
                            break;
                        case System.Windows.Forms.Keys.D:
                            #region Planetary Factory
                            // D steps through the local player's space docks and advanced
                            // factories on this planet.
                            if (this.CurrentPlanet != null)
                            {
                                List<ForegroundObject> buildings = new List<ForegroundObject>();
                                List<ForegroundObject> objects = this.CurrentPlanet.FgPlayerUnits;
                                foreach ( ForegroundObject fo in objects )
                                {
                                    if (fo.Type == ForegroundObjectType.SpaceDock ||
                                        fo.Type == ForegroundObjectType.AdvancedFactory )
                                        if (fo.PlayerNumber == this.LocalPlayerNumber)
                                            buildings.Add(fo);
                                }
                                GotoNextSelectedFromGroup(buildings, objects, 
                                    DirectInputWrapper.KeyDownControl, false, DirectInputWrapper.KeyDownShift, false );
                            }
                            #endregion
                            break;
                        case System.Windows.Forms.Keys.T:
                            #region Starship Factory
                            // T steps through the local player's starship constructors on this
                            // planet.
                            if (this.CurrentPlanet != null)
                            {
                                List<ForegroundObject> ships = new List<ForegroundObject>();
                                List<ForegroundObject> objects = this.CurrentPlanet.FgPlayerUnits;
                                foreach ( ForegroundObject fo in objects )
                                {
                                    if ( fo.Type == ForegroundObjectType.StarshipConstructor )
                                        if ( fo.PlayerNumber == this.LocalPlayerNumber )
                                            ships.Add( fo );
                                }
                                GotoNextSelectedFromGroup(ships, objects, 
                                    DirectInputWrapper.KeyDownControl, false, DirectInputWrapper.KeyDownShift, false );
                            }
                            #endregion
                            break;
                        case System.Windows.Forms.Keys.U:
                            #region Starship
                            // U steps through every local starship on this planet, judged by the
                            // unit data flag rather than by object type.
                            if (this.CurrentPlanet != null)
                            {
                                List<ForegroundObject> ships = new List<ForegroundObject>();
                                List<ForegroundObject> objects = this.CurrentPlanet.FgPlayerUnits;
                                foreach ( ForegroundObject fo in objects )
                                {
                                    if ( fo.UnitData.IsStarship )
                                        if ( fo.PlayerNumber == this.LocalPlayerNumber )
                                            ships.Add( fo );
                                }
                                GotoNextSelectedFromGroup(ships, objects, 
                                    DirectInputWrapper.KeyDownControl, false, DirectInputWrapper.KeyDownShift, false );
                            }
                            #endregion
                            break;
                        case System.Windows.Forms.Keys.O:
                            #region Scout
                            // O steps through the local player's units flagged as scouts for
                            // listings on this planet.
                            if (this.CurrentPlanet != null)
                            {
                                List<ForegroundObject> ships = new List<ForegroundObject>();
                                List<ForegroundObject> objects = this.CurrentPlanet.FgPlayerUnits;
                                foreach ( ForegroundObject fo in objects )
                                {
                                    if ( fo.UnitData.IsScoutForListings && fo.PlayerNumber == this.LocalPlayerNumber )
                                        ships.Add( fo );
                                }
                                GotoNextSelectedFromGroup(ships, objects, 
                                    DirectInputWrapper.KeyDownControl, false, DirectInputWrapper.KeyDownShift, false );
                            }
                            #endregion
                            break;
                        case System.Windows.Forms.Keys.OemPeriod:
                            #region Engineer
                            // Period steps through the local player's engineers on this planet.
                            if (this.CurrentPlanet != null)
                            {
                                List<ForegroundObject> ships = new List<ForegroundObject>();
                                List<ForegroundObject> objects = this.CurrentPlanet.FgPlayerUnits;
                                foreach ( ForegroundObject fo in objects )
                                {
                                    if ( fo.UnitData.ShipType == ShipType.Engineer && fo.PlayerNumber == this.LocalPlayerNumber )
                                        ships.Add( fo );
                                }
                                GotoNextSelectedFromGroup(ships, objects, 
                                    DirectInputWrapper.KeyDownControl, false, DirectInputWrapper.KeyDownShift, false );
                            }
                            #endregion
                            break;
                        case System.Windows.Forms.Keys.OemQuestion:
                            #region Wormhole
                            // Slash and question steps through this planet's wormholes by a
                            // separate helper that takes only the list.
                            if ( this.CurrentPlanet != null )
                                GotoNextOnScreenFromGroup( this.CurrentPlanet.FgWormholes );
                            #endregion
                            break;
                        #endregion
                        #region Resources/thin out selection
                        case System.Windows.Forms.Keys.C:
                        case System.Windows.Forms.Keys.M:
                            #region resources
                            if (this.CurrentPlanet != null)
                            {
                                // C steps through crystal deposits and M through energy capsules,
                                // through the same helper used for wormholes.
                                GotoNextOnScreenFromGroup(Key == System.Windows.Forms.Keys.C ? 
                                    this.CurrentPlanet.FgCrystalDeposits :
                                    this.CurrentPlanet.FgEnergyCapsules );
                            }
                            #endregion
                            break;
                        case System.Windows.Forms.Keys.L:
                            #region halve the selection of each type (SHIFT keeps a third)
                            if (this.CurrentPlanet != null)
                            {
                                // Shift+L deselects floor(2n/3) of each selected type and keeps
                                // the rest. Example: 5 selected fighters lose 3 and keep 2; 1
                                // selected unit of a type loses none. The break skips the plain
                                // halving code below.
                                if (DirectInputWrapper.KeyDownShift)
                                {//deselect two thirds of each type
                                    List<ForegroundObject> selectedForegroundObjects = new List<ForegroundObject>();
                                    List<ForegroundObject> foregroundObjectsHere = this.CurrentPlanet.FgPlayerUnits;
                                    Dictionary<ForegroundObjectType, int> aggregateProfile = new Dictionary<ForegroundObjectType, int>();
                                    foreach (ForegroundObject fo in foregroundObjectsHere )
                                        if (fo.IsSelected)
                                        {
                                            selectedForegroundObjects.Add( fo );
                                            if (aggregateProfile.ContainsKey( fo.Type ))
                                                aggregateProfile[ fo.Type ]++;
                                            else
                                                aggregateProfile[ fo.Type ] = 1;
                                        }

                                    Dictionary<ForegroundObjectType, int> subtractions = new Dictionary<ForegroundObjectType, int>();
                                    foreach (KeyValuePair<ForegroundObjectType, int> kvp in aggregateProfile)
                                        subtractions[ kvp.Key ] = (int)Math.Floor( kvp.Value * 2.0 / 3.0 );

                                    // Deselection takes units in their order in FgPlayerUnits, so
                                    // the earliest units of each type are the ones dropped.
                                    foreach (ForegroundObject fo in selectedForegroundObjects)
                                        if (subtractions.ContainsKey( fo.Type ) && subtractions[ fo.Type ] > 0)
                                        {
                                            fo.IsSelected = false;
                                            subtractions[ fo.Type ]--;
                                        }
                                    break;
                                }

                                // Plain L deselects floor(n/2) of each selected type. Example: 5
                                // selected of a type lose 2 and keep 3; 1 keeps 1. Types are
                                // counted separately, so a mixed selection keeps its mix.
                                List<ForegroundObject> greaterSelectedForegroundObjects = new List<ForegroundObject>();
                                List<ForegroundObject> greaterForegroundObjectsHere = this.CurrentPlanet.FgPlayerUnits;
                                Dictionary<ForegroundObjectType, int> greaterAggregateProfile = new Dictionary<ForegroundObjectType, int>();
                                foreach (ForegroundObject fo in greaterForegroundObjectsHere)
                                    if (fo.IsSelected)
                                    {
                                        greaterSelectedForegroundObjects.Add(fo);
                                        if (greaterAggregateProfile.ContainsKey(fo.Type))
                                            greaterAggregateProfile[fo.Type]++;
                                        else
                                            greaterAggregateProfile[fo.Type] = 1;
                                    }

                                Dictionary<ForegroundObjectType, int> greaterSubtractions = new Dictionary<ForegroundObjectType, int>();
                                foreach (KeyValuePair<ForegroundObjectType, int> kvp in greaterAggregateProfile)
                                    greaterSubtractions[kvp.Key] = (int)Math.Floor(kvp.Value / 2.0);

                                foreach (ForegroundObject fo in greaterSelectedForegroundObjects)
                                    if (greaterSubtractions.ContainsKey(fo.Type) && greaterSubtractions[fo.Type] > 0)
                                    {
                                        fo.IsSelected = false;
                                        greaterSubtractions[fo.Type]--;
                                    }
                            }
                            #endregion
                            break;
                        #endregion
                        #region Stop and scrap
                        case System.Windows.Forms.Keys.End:
                            #region stop the selected units
                            {
                                // End stops every selected object together with its modules in one
                                // StopUnit command. Each unit's number is followed by its module
                                // numbers, with -1 for an empty module slot; unit 12 with modules
                                // 30 and an empty slot gives "12,30,-1". An empty selection sends
                                // nothing.
                                StringBuilder idList = new StringBuilder();
                                foreach (ForegroundObject fo in this.selectedObjs)
                                {
                                    if (idList.Length > 0)
                                        idList.Append(",");
                                    idList.Append(fo.FGObjectNumber);
                                    if (fo.Modules != null)
                                        foreach (ForegroundObject child in fo.Modules)
                                            idList.Append(",").Append(child == null ? -1 : child.FGObjectNumber);
                                }
                                if (idList.Length > 0)
                                {
                                    GameCommand command = GameCommand.Create(GameCommandType.StopUnit, false);
                                    command.Fill(idList.ToString() );
                                    this.RequestGameCommand(command);
                                }
                            }
                            break;
                            #endregion
                        case System.Windows.Forms.Keys.Back:
                        case System.Windows.Forms.Keys.Delete:
                            // Backspace and Delete only raise a yes/no prompt; the scrap runs
                            // through DeleteUnitsCallback when the prompt handling at the top
                            // accepts it with Y or Return.
                            SetYesNoText(Language.Input_ScrapUnits, new EventHandler(DeleteUnitsCallback), false);
                            break;
                        #endregion
                        #region Toggle useBuyQueue for all selected objects
                        // K toggles the buy queue of every selected unit that can pause production
                        // or is self-building, as a group. If any such unit has its queue off, all
                        // are turned on; only when all are on are they turned off.
                        case System.Windows.Forms.Keys.K:
                            if (this.CurrentPlanet == null)
                                break;
                            List<ForegroundObject> objectsK = this.CurrentPlanet.FgPlayerUnits;

                            bool turnBuyQueuesOff = true;
                            foreach (ForegroundObject objectA in objectsK)
                            if (objectA.IsSelected && objectA.CanBeSelected)
                            if (objectA.UnitData.CanPauseProduction || objectA.IsSelfBuilding)
                            if (!objectA.IsBuyQueueEnabled)
                            {
                                turnBuyQueuesOff = false;
                                break;
                            }

                            // Commands go only to units whose state differs from the target, one
                            // SetBuyQueueEnabled per unit with 0 for off and 1 for on. With no
                            // eligible units, nothing is sent, but SelectedChanged is still set.
                            foreach (ForegroundObject objectA in objectsK)
                                if (objectA.IsSelected && objectA.CanBeSelected)
                                    if (objectA.UnitData.CanPauseProduction || objectA.IsSelfBuilding)
                                        if (turnBuyQueuesOff == objectA.IsBuyQueueEnabled)
                                        {
                                            GameCommand command = GameCommand.Create(GameCommandType.SetBuyQueueEnabled, false);
                                            command.Fill(objectA.FGObjectNumber, turnBuyQueuesOff ? 0 : 1);
                                            this.RequestGameCommand(command);
                                        }
                            this.SelectedChanged = true;
                            break;
                        #endregion
                        #region selection skipping
                        // Comma cycles through the local player's armed, mobile, wormhole-capable
                        // units that are neither scouts nor launched missiles. Plain comma selects
                        // the next idle one and centers on it. Shift selects every idle one at
                        // once without moving the camera. Ctrl selects every such unit, busy or
                        // not.
                        case System.Windows.Forms.Keys.Oemcomma:
                            if (this.CurrentPlanet != null)
                            {
                                bool alwaysFinishGroups = true;
                                bool farAway = DirectInputWrapper.KeyDownShift;
                                if (DirectInputWrapper.KeyDownControl)
                                {
                                    farAway = true;
                                    alwaysFinishGroups = false;
                                }
                                List<ForegroundObject> objects = this.CurrentPlanet.FgPlayerUnits;
                                ForegroundObject highestSelected = null;

                                // This pass deselects every unit on the planet, qualifying or not.
                                // It remembers the last one that was selected, idle and
                                // qualifying, as the point to resume after; with Shift or Ctrl
                                // that point stays empty, so the next pass starts at the top.
                                foreach (ForegroundObject fo in objects)
                                {
                                    if (fo.PlayerNumber == this.LocalPlayerNumber &&
                                        //idle, armed and mobile, and not a scout or missile
                                        fo.ActionStatus == ForegroundObjectActionStatus.AtIdle &&
                                        fo.UnitData.AttackPower > 0 &&
                                        fo.UnitData.MoveSpeed > 0 &&
                                        fo.UnitData.IsScoutForListings == false &&
                                        fo.UnitData.ShipType != ShipType.Launched_Missile &&
                                        fo.UnitData.CanGoThroughWormholes &&
                                        !farAway && fo.IsSelected )
                                        highestSelected = fo;
                                    fo.IsSelected = false;
                                }

                                ForegroundObject nextSelected = null;
                                foreach (ForegroundObject fo in objects)
                                {
                                    // Units up to and including the remembered one are skipped;
                                    // the scan picks up with the unit after it.
                                    if (highestSelected != null)
                                    {//skip up to the unit that was selected before
                                        if (fo == highestSelected)
                                            highestSelected = null;
                                    }
                                    else if (fo.PlayerNumber == this.LocalPlayerNumber &&
                                        fo.UnitData.AttackPower > 0 &&
                                        fo.UnitData.MoveSpeed > 0 &&
                                        fo.UnitData.IsScoutForListings == false &&
                                        fo.UnitData.ShipType != ShipType.Launched_Missile &&
                                        fo.UnitData.CanGoThroughWormholes)
                                    {
                                        // Unless Ctrl is down, a unit with a destination or a kill
                                        // target is passed over, so busy units are not pulled off
                                        // their orders.
                                        if (!alwaysFinishGroups || (Mat.IsPointEmpty(fo.DestinationPoint) && fo.ObjectToKill == null))
                                        {
                                            nextSelected = fo;
                                            fo.IsSelected = true;
                                            if (!farAway)
                                            {
                                                Direct3DWrapper.SetViewportCenter(fo.LocationCenter.X, fo.LocationCenter.Y);
                                                break;
                                            }
                                        }
                                    }
                                }

                                // When nothing qualified after the remembered unit, the search
                                // wraps to the start of the list; with a single qualifying unit,
                                // that same unit is selected again.
                                if (nextSelected != null)
                                    break;

                                //wrap around to the start of the list
                                foreach (ForegroundObject fo in objects)
                                {
                                    if (fo.PlayerNumber == this.LocalPlayerNumber &&
                                        fo.UnitData.AttackPower > 0 &&
                                        fo.UnitData.MoveSpeed > 0 &&
                                        fo.UnitData.IsScoutForListings == false &&
                                        fo.UnitData.ShipType != ShipType.Launched_Missile &&
                                        fo.UnitData.CanGoThroughWormholes)
                                        if (!alwaysFinishGroups || (Mat.IsPointEmpty(fo.DestinationPoint) && fo.ObjectToKill == null))
                                        {
                                            nextSelected = fo;
                                            fo.IsSelected = true;
                                            if (!farAway)
                                            {
                                                Direct3DWrapper.SetViewportCenter(fo.LocationCenter.X, fo.LocationCenter.Y);
                                                break;
                                            }
                                        }
                                }
                            }
                            break;
                        #endregion
                        #region zooms
                        // R, E, W and Q activate zoom controls 3 down to 0 as if clicked. Shift+Q
                        // is excluded.
                        case Keys.R:
                            if (this.zoom3 != null)
                                this.zoom3.DoTypeClicked(true, false);
                            break;
                        case Keys.E:
                            if (this.zoom2 != null)
                                this.zoom2.DoTypeClicked(true, false);
                            break;
                        case Keys.W:
                            if (this.zoom1 != null)
                                this.zoom1.DoTypeClicked(true, false);
                            break;
                        case Keys.Q:
                            if (!DirectInputWrapper.KeyDownShift && this.zoom0 != null)
                                this.zoom0.DoTypeClicked(true, false);
                            break;
                        #endregion
                        #region F1
                        // F1 steps ShowGuideForMark through 0 to 5, and a press at 5 wraps it to
                        // -1, the next press giving 0 again; Shift+F1 jumps straight to -1. The
                        // planetary summary is reset so it reflects the new value.
                        case Keys.F1:
                            if (DirectInputWrapper.KeyDownShift)
                                ShowGuideForMark = -1;
                            else
                            {
                                ShowGuideForMark++;
                                if (ShowGuideForMark > 5)
                                    ShowGuideForMark = -1;
                            }
                            if (this.planetarySummary != null)
                                this.planetarySummary.Reset(true);
                            break;
                        #endregion
                        #region F2
                        // F2 toggles the score display.
                        case Keys.F2:
                            this.ShowScore = !ShowScore;
                            break;
                        #endregion
                        #region F5
                        // Ctrl+Shift+F5 in test mode or with debug output on starts the unit chart
                        // export with false; Ctrl+Shift+F6 starts it with true.
                        case Keys.F5:
                            if ((TestMode || DebugOutputOn) && DirectInputWrapper.KeyDownShift && DirectInputWrapper.KeyDownControl)
                                this.StartExportUnitRelativeChart(false);
                            break;
                        #endregion
                        #region F6
                        case Keys.F6:
                            if ( DirectInputWrapper.KeyDownShift && DirectInputWrapper.KeyDownControl && ( TestMode || DebugOutputOn ) )
                            {
                                this.StartExportUnitRelativeChart( true );
                            }
                            else if ( TestMode )
                            {
                                // Otherwise, in test mode, F6 appends the network logs to text
                                // files in the local application data folder. The host writes the
                                // server receiving and client-server logs, and a client writes its
                                // receiving log and the messages it sent. All four buffers are
                                // emptied either way, so the next dump holds only newer data.
                                if ( this.IsGameHost )
                                {
                                    string dump = "";
                                    foreach ( string s in this.ServerReceivingDataLog )
                                        dump += s;
                                    File.AppendAllText( Configuration.GetLocalApplicationDataFolder() + "ServerReceivingDataLog.txt", dump );
                                }
                                this.ServerReceivingDataLog.Clear();
                                if ( !this.IsGameHost )
                                    File.AppendAllText( Configuration.GetLocalApplicationDataFolder() + "ClientReceivingDataLog.txt", this.ClientReceivingDataLog.ToString() );
                                this.ClientReceivingDataLog = new StringBuilder();
                                if ( this.IsGameHost )
                                    File.AppendAllText( Configuration.GetLocalApplicationDataFolder() + "ClientServerReceivingDataLog.txt", this.ClientServerReceivingDataLog.ToString() );
                                this.ClientServerReceivingDataLog = new StringBuilder();
                                if ( !this.IsGameHost )
                                    File.AppendAllText( Configuration.GetLocalApplicationDataFolder() + "ClientMessagesSentToServer.txt", this.ClientMessagesSentToServer.ToString() );
                                this.ClientMessagesSentToServer = new StringBuilder();
                            }
                            break;
                        #endregion
                        #region F7
                        case Keys.F7:
                            // Ctrl+Shift+F7 in test mode toggles FreezeGameLoop.
                            if ( this.TestMode && DirectInputWrapper.KeyDownShift && DirectInputWrapper.KeyDownControl )
                            {
                                this.FreezeGameLoop = !this.FreezeGameLoop;
                            }
                            break;
                        #endregion
                        #region F8
                        case Keys.F8:
                            // Ctrl+Shift+F8 in test mode or with debug output on exports the
                            // secondary data tables.
                            if ( ( this.TestMode || DebugOutputOn ) && DirectInputWrapper.KeyDownShift && DirectInputWrapper.KeyDownControl )
                                DatabaseContent.ExportExcelSecondaries( true );
                            break;
                        #endregion
                        #region F9
                        // F9 in test mode adds 100000 metal, crystal and knowledge straight to the
                        // local player, with no game command. For each selected local unit on this
                        // planet, a self-building unit is set near completion and a unit with a
                        // buy queue gets its queue bought.
                        case Keys.F9:
                            if ( this.TestMode )
                            {//give yourself resources and bump buildings
                                Player player = this.players[ this.LocalPlayerNumber ];
                                player.StoredMetal += 100000;
                                player.StoredCrystal += 100000;
                                player.StoredKnowledge += 100000;
                                List<ForegroundObject> localFGOs = CurrentPlanet.FgPlayerUnits;
                                foreach ( ForegroundObject fgo in localFGOs )
                                {
                                    if ( fgo.PlayerNumber != this.LocalPlayerNumber || !fgo.IsSelected )
                                        continue;
                                    if ( fgo.IsSelfBuilding )
                                    {
                                        // Build points and health are both set to ten below
                                        // maximum health; a unit with 5000 maximum health ends at
                                        // 4990.
                                        fgo.BuildPointsGathered = (FInt)( fgo.UnitData.MaxHealth - 10 ) ;
                                        fgo.Health = fgo.BuildPointsGathered.IntValue;
                                    }
                                    else if ( fgo.BuyQueue != null && fgo.BuyQueue.Count > 0 )
                                    {
                                        foreach ( BuyQueueItem bqi in fgo.BuyQueue )
                                        {
                                            // One BuyUnits command is sent per scheduled unit, so
                                            // an item with 3 scheduled sends 3 commands for its
                                            // parent and type.
                                            for ( int i = 0; i < bqi.NumberScheduled; i++ )
                                            {
                                                GameCommand command = GameCommand.Create( GameCommandType.BuyUnits, false );
                                                command.Fill( -1, bqi.Parent.FGObjectNumber, (int)bqi.TypeToBuild );
                                                this.RequestGameCommand( command );
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        #endregion
                        #region F10
                        case System.Windows.Forms.Keys.F10:
                            if ( this.TestMode )
                            {
                                // F10 in test mode moves the local and server game clocks forward
                                // by 10 seconds and runs ten resource events for every player, one
                                // for each added second.
                                this.GameSecond += 10;
                                this.NextServerGameSecond += 10;
                                foreach ( Player player in this.players )
                                    for ( int i = 0; i < 10; i++ )
                                        player.DoResourceEvent();
                            }
                            break;
                        #endregion
                    }
                }
            }
        }

        #endregion

    }
}
