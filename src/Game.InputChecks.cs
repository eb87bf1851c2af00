/*
 * Runs per-turn work for the game: moving shots, explosions and resources, setting supply and AI
 * warp gate flags on each planet's unit rollups, and turning keyboard and mouse state into active
 * input contexts, key binds and mouse calls. CheckInput first resets the nine input-context flags
 * and turns on those the current view allows, and only then has the bindings check keys, so binds
 * are matched against this frame's contexts. ActiveKeyBinds and ActiveKeyboardKeyCodes are shared
 * arrays that CheckInput reads and the clear methods reset. Mouse handling reads Unity's
 * Event.current and must be called while a GUI event is being handled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Lidgren.Network;

public partial class Game
{
    /// <summary>
    /// Objects flagged ToBeRemoved are only added to removingOther here, not taken out of the list.
    /// </summary>
    public void RunOther(Planet planet, bool isFullMoveTurnOther)
    {
        List<OtherObject> list = planet.FgOtherMoving;
        // Pass 0 runs FgOtherMoving and pass 1 runs FgOtherShotsExplosions; resources join at the
        // end of pass 1.
        for (int listType = 0; listType < 2; listType++)
        {
            if (listType == 0) 
                list = planet.FgOtherMoving;
            else if (listType == 1)
                list = planet.FgOtherShotsExplosions;
            else return;

            // The count covers both lists even on turns without a full run, but FgResources is
            // never counted.
            if ( IsFullStatisticsAndColdStorageTurn )
                NumberOtherMovingObjects += list.Count;

            if (DoFullRunOnCurrentTurn)
                for (int i = 0; i < list.Count; i++)
                {
                    OtherObject giw = list[i];

                    giw.MoveOther(false);

                    if (giw.ToBeRemoved)
                        removingOther.Add(giw);
                }
            // Resources are run inside the listType loop, but only on the last pass, so on a full
            // turn every resource moves once, after the shots list.
            list = planet.FgResources;
            if (DoFullRunOnCurrentTurn && listType == 1)
                for (int i = 0; i < list.Count; i++)
                {
                    OtherObject giw = list[i];

                    giw.MoveOther(false);

                    if (giw.ToBeRemoved)
                        removingOther.Add(giw);
                }
        }
    }
    /// <summary>
    /// Proximity is true if the planet or any linked planet holds a warp gate owned by an AI
    /// player. For example, a planet with no gates linked to one with an AI gate gets true on every
    /// rollup.
    /// </summary>
    public void CalculatePlanetsSupply()
    {
        bool aiWarpGateProximity = false;
        for (int planetIndex = 0; planetIndex < planets.Count; planetIndex++)
        {
            Planet planet = planets[planetIndex];

            // With fog of war off, every planet counts as scouted in the current game second.
            if (Options.FowType == FogOfWarType.None)
                planet.LastScoutedGameSecond = Instance.GameSecond;

            // Exporting the unit chart forces proximity and supply to true for every rollup.
            if (IsExportingUnitRelativeChart) aiWarpGateProximity = true;
            else
            {
                aiWarpGateProximity = false;
                for (int wgi = 0; wgi < planet.FgWarpGatesWave.Count; wgi++)
                {
                    ForegroundObject fgo = planet.FgWarpGatesWave[wgi];
                    if (fgo.Player != null && fgo.Player.Type == PlayerType.AI)
                    {
                        aiWarpGateProximity = true;
                        break;
                    }
                }
                if (!aiWarpGateProximity)
                    for (int linkIndex = 0; linkIndex < planet.LinkedPlanets.Count; linkIndex++)
                    {
                        Planet linkPlanet = planet.LinkedPlanets[linkIndex];
                        // Stops the outer link loop once the inner loop has found an AI gate.
                        if (aiWarpGateProximity)
                            break;
                        for (int wgi = 0; wgi < linkPlanet.FgWarpGatesWave.Count; wgi++)
                        {
                            ForegroundObject fgo = linkPlanet.FgWarpGatesWave[wgi];
                            if (fgo.Player != null && fgo.Player.Type == PlayerType.AI)
                            {
                                aiWarpGateProximity = true;
                                break;
                            }
                        }
                    }
            }
            for (int unitIndex = 0; unitIndex < planet.Units.Length; unitIndex++)
            {
                PlanetUnitRollup rollup = planet.Units[unitIndex];
                // Unit slots can be null and are skipped.
                if (rollup == null) continue;
                rollup.PlanetHasProximityToAIWarpGate = aiWarpGateProximity;
                if (IsExportingUnitRelativeChart)
                {
                    rollup.PlanetHasSupply = true;
                    rollup.PlanetHasProximityToAIWarpGate = true;
                }
                else if (planet.IsDestroyed || rollup.EnemySupplyInterferers.Count > 0)
                {
                    rollup.PlanetHasSupply = false;
                }
                else
                {
                    // Supply comes from the team controlling this planet, or else from any linked
                    // planet that is not destroyed and is controlled by the same team. A destroyed
                    // planet or any enemy interferer has already ruled supply out above, whatever
                    // the links.
                    rollup.PlanetHasSupply = Player.AreSameTeam(rollup.BasicPlayerNumber, planet.ControllingPlayer);
                    if (!rollup.PlanetHasSupply)
                    {
                        for (int i = 0; i < planet.LinkedPlanets.Count; i++)
                        {
                            Planet linked = planet.LinkedPlanets[i];
                            if (linked.IsDestroyed) continue;
                            if (Player.AreSameTeam(rollup.BasicPlayerNumber, linked.ControllingPlayer))
                            {
                                rollup.PlanetHasSupply = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
    
    public void CheckInput()
    {
        // With the Steam overlay open nothing is updated, including the three display flags below.
        if (Steamworks.IsOverlayActive) return;

        if (Instance.GameSettings != null && Instance.GameSettings.Bindings != null)
        {
            // Nine input contexts are cleared by index, then only the valid ones are turned back
            // on.
            for (int i = 0; i < 9; i++)
            {
                InputBindings.ActiveInputContexts[i] = false;
            }
            //always on, for the window context
            InputBindings.ActiveInputContexts[(int)InputContext.AnyTime] = true;

            // During GameStart only the AnyTime context stays active.
            if (Instance.RunStatus != RunStatus.GameStart)
            {
                InputBindings.ActiveInputContexts[(int)InputContext.InGame] = true;
                InputBindings.ActiveInputContexts[(int)InputContext.GalaxyView] = ShowGalaxyView;
                InputBindings.ActiveInputContexts[(int)InputContext.PlanetView] = !ShowGalaxyView && CurrentPlanet != null;
                InputBindings.ActiveInputContexts[(int)InputContext.WithSelection] = selectedObjs.Count > 0;
                // An open context menu adds its own input context on top of the view contexts.
                if (ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame)
                    if (ContextMenuWindow.Instance.Menu != null)
                        InputBindings.ActiveInputContexts[(int)ContextMenuWindow.Instance.Menu.InputContext] = true;
            }

            Instance.GameSettings.Bindings.CheckKeys();
        }
        // These are read even when settings or bindings are null, so they then keep whatever
        // ActiveKeyBinds last held.
        ShowAllSelectionCircles = ActiveKeyBinds[(int)KeyBind.ShowAllSelectionCircles];
        ShowEnergyDisplay = ActiveKeyBinds[(int)KeyBind.ShowEnergyDisplay];
        ShowShipTargetingInfoDisplay = ActiveKeyBinds[(int)KeyBind.ShowShipTargetingInfoDisplay];
    }

    /// <summary>
    /// Clears contexts, binds, GUI alias binds and raw key codes, so nothing pressed before focus
    /// came back is still read as held.
    /// </summary>
    public void ClearAllInputDueToHavingRecentlyRegainedFocus()
    {
        //clear out the input contexts
        for (int i = 0; i < 9; i++)
            InputBindings.ActiveInputContexts[i] = false;

        //clear out the binds
        for (int j = 0; j < ActiveKeyBinds.Length; j++)
            ActiveKeyBinds[j] = false;
        KeyBindsActivatedByGUIAliasLastFrame.Clear();

        //clear out the direct key codes
        for (int k = 0; k < ActiveKeyboardKeyCodes.Length; k++)
            ActiveKeyboardKeyCodes[k] = false;
    }
    public void CheckMouseInputFromGUI()
    {
        ZenmevelMouseInput mouse = ZenmevelMouseInput.NonGUIInstance;
        // Update returning true makes MouseMove run before any button or wheel handling.
        if (mouse.Update()) MouseMove();

        //mouse wheel
        if (Event.current.type == EventType.ScrollWheel)
        {
            // Unity gives a negative delta.y for scrolling up, so the sign is flipped and
            // scrolling up gives a positive value.
            float fromY = -Event.current.delta.y;
            if (fromY != 0)
                Instance.MouseWheel(fromY);
        }

        if (!Event.current.isMouse) return;

        //mouse down
        if (Event.current.type == EventType.MouseDown)
        {
            // A click outside an expanded dropdown's window closes that dropdown before the click
            // goes anywhere else.
            if (ZenmevelGUIManager.Instance.ExpandedDropdown != null && 
                ZenmevelGUIManager.Instance.ExpandedDropdownWindowID != -1 &&
                !ZenmevelGUIManager.Instance.ExpandedDropdownWindowBounds.Contains( mouse.ScreenPoint.ToVector2() ))
                ZenmevelGUIManager.Instance.CloseExpandedDropdown();

            // The click reaches the game only if the cursor was outside GUI windows on this update
            // and the one before. Only buttons 0 to 2 are handled, and they map directly onto
            // ClickType; clickCount above 1 marks a double click.
            if (!mouse.InsideGUIWindow && !mouse.PreviousUpdateWasInsideGUIWindow)
            {
                if (Event.current.button <= 2)
                {
                    switch (Event.current.button)
                    {
                        case 0: mouse.LeftBeingHeldDown = true; break;
                        case 1: mouse.RightBeingHeldDown = true; break;
                        case 2: mouse.MiddleBeingHeldDown = true; break;
                    }

                    MouseDown( (ClickType)Event.current.button, Event.current.clickCount > 1 );
                }
            }
        }

        //mouse up
        if (Event.current.type == EventType.MouseUp)
        {
            // Release is not checked against GUI windows, so a held flag clears even when the
            // button comes up over a window.
            if (Event.current.button <= 2)
            {
                switch (Event.current.button)
                {
                    case 0: mouse.LeftBeingHeldDown = false; break;
                    case 1: mouse.RightBeingHeldDown = false; break;
                    case 2: mouse.MiddleBeingHeldDown = false; break;
                }

                MouseUp( (ClickType)Event.current.button, Event.current.clickCount > 1 );
            }
        }
    }

    /// <summary>
    /// This clears out all keybinding downs and direct key codes
    /// </summary>
    public void ClearKeyDowns()
    {
        // Unlike the focus clear, this leaves input contexts and the GUI alias list untouched.
        for (int i = 0; i < (int)KeyBind.Length; i++)
        {
            ActiveKeyBinds[i] = false;
        }
        //Direct key codes..
        for (int j = 0; j < ActiveKeyboardKeyCodes.Length; j ++)
            ActiveKeyboardKeyCodes[j] = false;
    }

    public void OnAnyKeyDown()
    {

    }
}
