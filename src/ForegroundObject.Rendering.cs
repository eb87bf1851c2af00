/*
 * Drives the movement of a minor-faction unit from its main-thread logic, decides whether the
 * mouse cursor is over the unit, and draws the unit at far zoom and close zoom. The movement logic
 * chooses target planets into one static list that every unit shares, then turns the shortest path
 * to the chosen planet into a queue of wormhole commands. Render needs some state that is filled
 * in lazily: FarZoomCircle comes from CheckFarZoomCircle, and CurrentFarZoomIcon comes from
 * SetFarZoomIcon, which builds each icon once and stores it in static caches keyed by colour and
 * object type. Hover testing records the last turn it ran on, so it is skipped for the rest of a
 * running turn. Border colours come from CalculateBorderColor, and tints and cloaking state decide
 * what each render phase draws.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class ForegroundObject
{
    /// <summary>
    /// Does nothing unless the unit sits on a planet. Preservation wardens move back and forth
    /// between planets whose controller is numbered 0 to 7 and planets whose PlayerHomePlanet is 8
    /// or above. Other units either head back to an orbital command station or roam along a
    /// randomly chosen wormhole path, depending on stance, health and stored build points.
    /// </summary>
    public void ProcessMinorFactionNeinzulEnclaveMainThreadLogic()
    {
        if (this.CurrentPlanet != null)
        {
            if (this.UnitData.IsPreservationWarden)
            {
                // A queued route is only checked here; a fresh route is planned further down if
                // the queue ends up empty.
                if (this.CurrentCommands != null && this.CurrentCommands.Count > 0)
                {
                    if (this.CurrentCommands[0].Type == UnitCommandType.Wormhole)
                    {
                        // The route check applies only on a planet controlled by 0 to 7. On any
                        // other planet a route that starts with a wormhole command is kept
                        // unchanged.
                        if (this.CurrentPlanet.ControllingPlayer >= 0 && this.CurrentPlanet.ControllingPlayer < 8)
                        {
                            bool headingToAIHome = false;
                            // Looks only at the leading run of wormhole commands. For example,
                            // [wormhole A, wormhole B with home number 9] keeps the route, while
                            // [wormhole A, move, wormhole B] stops at the move and drops the
                            // route.
                            for (int i = 0; i < this.CurrentCommands.Count; i++)
                            {
                                UnitCommand unitCommand = this.CurrentCommands[i];
                                if (unitCommand.Type != UnitCommandType.Wormhole)
                                {
                                    break;
                                }
                                Planet targetPlanet = unitCommand.TargetPlanet;
                                if (targetPlanet.PlayerHomePlanet >= 8)
                                {
                                    headingToAIHome = true;
                                    break;
                                }
                            }
                            if (!headingToAIHome)
                            {
                                this.ClearCommands(true, false, false);
                            }
                        }
                    }
                    else
                    {
                        // A first order that is not a wormhole command is dropped on any planet,
                        // so a warden only ever follows wormhole routes.
                        this.ClearCommands(true, false, false);
                    }
                }
                // The count is read again because the unit may have just been cleared, and a
                // cleared unit plans its new route in this same call.
                if (this.CurrentCommands == null || this.CurrentCommands.Count == 0)
                {
                    bool seekPlayerPlanets = this.CurrentPlanet.ControllingPlayer < 0 || this.CurrentPlanet.ControllingPlayer >= 8;
                    // This list is static and shared by all units, so its contents are only
                    // meaningful within one call and must be cleared before each use.
                    ForegroundObject.ProcessMinorFactionNeinzulEnclaveMainThreadLogic_PossibleDestinations.Clear();
                    for (int j = 0; j < Game.Instance.planets.Count; j++)
                    {
                        Planet planet = Game.Instance.planets[j];
                        if (!planet.IsObstacle)
                        {
                            // The direction flips with the current planet's controller: from a
                            // planet outside 0 to 7 the warden heads for planets controlled by 0
                            // to 7, otherwise for home planets numbered 8 or above.
                            if (seekPlayerPlanets)
                            {
                                if (planet.ControllingPlayer >= 0 && planet.ControllingPlayer < 8)
                                {
                                    ForegroundObject.ProcessMinorFactionNeinzulEnclaveMainThreadLogic_PossibleDestinations.Add(planet);
                                }
                            }
                            else if (planet.PlayerHomePlanet >= 8)
                            {
                                ForegroundObject.ProcessMinorFactionNeinzulEnclaveMainThreadLogic_PossibleDestinations.Add(planet);
                            }
                        }
                    }
                    if (ForegroundObject.ProcessMinorFactionNeinzulEnclaveMainThreadLogic_PossibleDestinations.Count > 0)
                    {
                        Planet destinationPlanet;
                        // With a single candidate, that planet is taken directly and no number is
                        // drawn from GameRandom.
                        if (ForegroundObject.ProcessMinorFactionNeinzulEnclaveMainThreadLogic_PossibleDestinations.Count == 1)
                        {
                            destinationPlanet = ForegroundObject.ProcessMinorFactionNeinzulEnclaveMainThreadLogic_PossibleDestinations[0];
                        }
                        else
                        {
                            destinationPlanet = ForegroundObject.ProcessMinorFactionNeinzulEnclaveMainThreadLogic_PossibleDestinations[Game.Instance.GameRandom.Next(0, ForegroundObject.ProcessMinorFactionNeinzulEnclaveMainThreadLogic_PossibleDestinations.Count)];
                        }
                        // Each planet on the shortest path becomes one wormhole command, queued in
                        // path order. An empty path queues nothing, and the destination is picked
                        // again on a later call.
                        List<Planet> path = Game.Instance.FindShortestPathBetweenPlanetsSim(this.CurrentPlanet, destinationPlanet, this.playerNumber, false, false, false);
                        for (int k = 0; k < path.Count; k++)
                        {
                            Planet pathPlanet = path[k];
                            UnitCommand wormholeCommand = UnitCommand.Create(UnitCommandType.Wormhole);
                            wormholeCommand.Fill(new object[] { pathPlanet.PlanetNumber, 0, -1 });
                            this.AddCommand(wormholeCommand, false, false);
                        }
                    }
                }
            }
            else
            {
                bool shouldRoam;
                // Only the two ally stances can return to an orbital command station. Each counts
                // a station as allied when the station's owner number falls in that stance's own
                // range.
                if (this.UnitData.MinorFactionStance == MinorFactionStance.AIAlly || this.UnitData.MinorFactionStance == MinorFactionStance.PlayerAlly)
                {
                    ForegroundObject orbitalCommandStation = this.CurrentPlanet.OrbitalCommandStation;
                    bool stationIsAllied;
                    if (this.UnitData.MinorFactionStance == MinorFactionStance.AIAlly)
                    {
                        stationIsAllied = (orbitalCommandStation != null && orbitalCommandStation.PlayerNumber >= 8);
                    }
                    else
                    {
                        stationIsAllied = (orbitalCommandStation != null && orbitalCommandStation.PlayerNumber >= 0 && orbitalCommandStation.PlayerNumber < 8);
                    }
                    // The unit has surplus build points when it stores more than it needs to fill
                    // from the spawn minimum up to the stored maximum. For example, 100 points per
                    // ship, a maximum of 10 and a minimum of 4 give a threshold of 600, so 650
                    // stored points count as surplus.
                    bool hasSurplusBuildPoints = this.InternalBuildPoints > this.UnitData.AbstractedAutoFactoryBuildPointsPerShip * (this.UnitData.AbstractedAutoFactoryMaxShipsQuasiStored - this.UnitData.AbstractedAutoFactoryMinimumShipsForSpawn);
                    // The comparison is <=, so health exactly at the threshold counts as damaged.
                    bool isDamaged = this.HealthPercentAsInteger <= ForegroundObject.ProcessMinorFactionNeinzulEnclaveMainThreadLogic_RetreatThresholdPercent;
                    // An allied station pulls the unit back when the unit has no surplus or is
                    // damaged. Every other case, including the two branches below, sets shouldRoam
                    // to true.
                    if (stationIsAllied && (!hasSurplusBuildPoints || isDamaged))
                    {
                        // With no destination point set, the unit is sent to the station only if
                        // it is more than 6000 away by VeryBasicWrongRange.
                        if (Mat.IsPointEmpty(this.DestinationPoint))
                        {
                            if (Mat.VeryBasicWrongRange(this.LocationCenter, orbitalCommandStation.LocationCenter) > 6000)
                            {
                                this.ClearCommands(true, false, false);
                                this.SetDestination(orbitalCommandStation.LocationCenter, false, true);
                            }
                        }
                        else if (Mat.VeryBasicWrongRange(this.LocationCenter, orbitalCommandStation.LocationCenter) > 6000 && Mat.VeryBasicWrongRange(this.DestinationPoint, orbitalCommandStation.LocationCenter) > 6000)
                        {
                            this.ClearCommands(true, false, false);
                            this.SetDestination(orbitalCommandStation.LocationCenter, false, true);
                        }
                        shouldRoam = false;
                    }
                    else if (!stationIsAllied && isDamaged)
                    {
                        shouldRoam = true;
                    }
                    else
                    {
                        shouldRoam = true;
                    }
                }
                else if (this.HealthPercentAsInteger > ForegroundObject.ProcessMinorFactionNeinzulEnclaveMainThreadLogic_RetreatThresholdPercent)
                {
                    shouldRoam = true;
                }
                else
                {
                    shouldRoam = false;
                }
                // A roaming unit drops any first order that is not a wormhole command, such as a
                // leftover move to the station, before a route is chosen.
                if (shouldRoam && this.CurrentCommands != null && this.CurrentCommands.Count > 0 && this.CurrentCommands[0].Type != UnitCommandType.Wormhole)
                {
                    this.ClearCommands(true, false, false);
                }
                // A null command list starts route selection whatever shouldRoam says. An empty
                // list only does so when there is also no destination point and the unit should
                // roam.
                if (this.CurrentCommands == null || (this.CurrentCommands.Count == 0 && Mat.IsPointEmpty(this.DestinationPoint) && shouldRoam))
                {
                    bool targetPlayerPlanets;
                    // Choosing the target group: a healthy AIAlly unit heads for planets
                    // controlled by 0 to 7 and a damaged one for planets controlled by 8 or above.
                    // PlayerAlly is the reverse. Every other stance always targets planets
                    // controlled by 0 to 7.
                    if (this.UnitData.MinorFactionStance == MinorFactionStance.AIAlly)
                    {
                        if (this.HealthPercentAsInteger <= ForegroundObject.ProcessMinorFactionNeinzulEnclaveMainThreadLogic_RetreatThresholdPercent)
                        {
                            targetPlayerPlanets = false;
                        }
                        else
                        {
                            targetPlayerPlanets = true;
                        }
                    }
                    else if (this.UnitData.MinorFactionStance == MinorFactionStance.PlayerAlly)
                    {
                        if (this.HealthPercentAsInteger <= ForegroundObject.ProcessMinorFactionNeinzulEnclaveMainThreadLogic_RetreatThresholdPercent)
                        {
                            targetPlayerPlanets = true;
                        }
                        else
                        {
                            targetPlayerPlanets = false;
                        }
                    }
                    else
                    {
                        targetPlayerPlanets = true;
                    }
                    ForegroundObject.ProcessMinorFactionNeinzulEnclaveMainThreadLogic_PossibleDestinations.Clear();
                    for (int l = 0; l < Game.Instance.planets.Count; l++)
                    {
                        Planet candidatePlanet = Game.Instance.planets[l];
                        if (!candidatePlanet.IsObstacle)
                        {
                            if (targetPlayerPlanets)
                            {
                                if (candidatePlanet.ControllingPlayer >= 0 && candidatePlanet.ControllingPlayer < 8)
                                {
                                    ForegroundObject.ProcessMinorFactionNeinzulEnclaveMainThreadLogic_PossibleDestinations.Add(candidatePlanet);
                                }
                            }
                            else if (candidatePlanet.ControllingPlayer >= 8)
                            {
                                ForegroundObject.ProcessMinorFactionNeinzulEnclaveMainThreadLogic_PossibleDestinations.Add(candidatePlanet);
                                // When the target is planets controlled by 8 or above, the search
                                // stops after two matches, so the random pick is only ever between
                                // the first two such planets in list order.
                                if (ForegroundObject.ProcessMinorFactionNeinzulEnclaveMainThreadLogic_PossibleDestinations.Count >= 2)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    if (ForegroundObject.ProcessMinorFactionNeinzulEnclaveMainThreadLogic_PossibleDestinations.Count > 0)
                    {
                        Planet roamDestination;
                        if (ForegroundObject.ProcessMinorFactionNeinzulEnclaveMainThreadLogic_PossibleDestinations.Count == 1)
                        {
                            roamDestination = ForegroundObject.ProcessMinorFactionNeinzulEnclaveMainThreadLogic_PossibleDestinations[0];
                        }
                        else
                        {
                            roamDestination = ForegroundObject.ProcessMinorFactionNeinzulEnclaveMainThreadLogic_PossibleDestinations[Game.Instance.GameRandom.Next(0, ForegroundObject.ProcessMinorFactionNeinzulEnclaveMainThreadLogic_PossibleDestinations.Count)];
                        }
                        // The route is built the same way as the warden's: one wormhole command
                        // for each planet on the shortest path.
                        List<Planet> roamPath = Game.Instance.FindShortestPathBetweenPlanetsSim(this.CurrentPlanet, roamDestination, this.playerNumber, false, false, false);
                        for (int m = 0; m < roamPath.Count; m++)
                        {
                            Planet roamPathPlanet = roamPath[m];
                            UnitCommand roamCommand = UnitCommand.Create(UnitCommandType.Wormhole);
                            roamCommand.Fill(new object[] { roamPathPlanet.PlanetNumber, 0, -1 });
                            this.AddCommand(roamCommand, false, false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resetting the recorded turn to 0 means the next SetCursorIsOver call on any turn above zero
    /// is not skipped by the once-per-turn check.
    /// </summary>
    public void ClearCursorIsOver()
    {
        this.CursorIsOver = false;
        this.lastCursorIsOverTurn = 0;
    }

    public void SetCursorIsOver(bool IsFarZoom, bool OverrideLastTurn)
    {
        // While the game is waiting on the next turn, the throttle is bypassed and no turn is
        // recorded.
        if (!Game.Instance.WaitingOnNextTurn)
        {
            // While the game is running, the hover test runs once per turn unless OverrideLastTurn
            // is set. In any other run status it runs on every call.
            if (this.lastCursorIsOverTurn >= Game.Instance.Turn && Game.Instance.RunStatus == RunStatus.Running && !OverrideLastTurn && Game.Instance.RunStatus != RunStatus.Paused)
            {
                return;
            }
            this.lastCursorIsOverTurn = Game.Instance.Turn;
        }
        // Ship modules can never be hovered at far zoom.
        if (IsFarZoom && this.UnitData.ShipType == ShipType.ShipModule)
        {
            this.CursorIsOver = false;
            return;
        }
        // Units on another team cannot be hovered while fully cloaked.
        if (!Player.AreSameTeam(this.PlayerNumber, Game.Instance.LocalPlayerNumber))
        {
            if (this.CloakingLevel == CloakingLevel.Full)
            {
                this.CursorIsOver = false;
                return;
            }
            // Under a visibility mode other than Normal, an enemy stays hoverable only if it
            // cannot move, is not a module, and was scouted at or after it came into existence on
            // its current planet or its cold-storage planet. A null planet gives no such sighting.
            if (Game.Instance.currentVis != FoWVisibilityType.Normal && (this.UnitData.MoveSpeed > 0 || this.UnitData.ShipType == ShipType.ShipModule || ((this.CurrentPlanet == null || this.ExistedSinceGameSecond > this.CurrentPlanet.LastScoutedGameSecond) && (this.ColdStoragePlanet == null || this.ExistedSinceGameSecond > this.ColdStoragePlanet.LastScoutedGameSecond))))
            {
                this.CursorIsOver = false;
                return;
            }
        }
        // At far zoom the test is done in screen space against half the icon size. Otherwise it is
        // done in world space against LoneUnitRadius. The comparison is <=, so a distance of 16
        // with a half size of 16 counts as over.
        if (IsFarZoom)
        {
            ZenmevelPoint screenPoint = Game.Instance.PointToCursor(this.LocationCenter);
            int halfSize = this.Animator.FarZoomImage.ImageHalfSize;
            int screenDistance = Mat.ApproxDistanceBetweenPointsFast(ZenmevelMouseInput.NonGUIInstance.ScreenPoint, screenPoint, halfSize);
            this.CursorIsOver = (screenDistance <= halfSize);
        }
        else
        {
            int worldDistance = Mat.ApproxDistanceBetweenPointsFast(ZenmevelMouseInput.NonGUIInstance.WorldPoint, this.LocationCenter, this.UnitData.LoneUnitRadius);
            this.CursorIsOver = (worldDistance <= this.UnitData.LoneUnitRadius);
        }
    }

    /// <summary>
    /// Leaves FarZoomCircle unset while the far-zoom texture is still loading and has not failed.
    /// Render's phase 0 calls this again on later frames until a circle is assigned.
    /// </summary>
    public void CheckFarZoomCircle()
    {
        if (this.Animator != null && this.Animator.FarZoomImage != null && this.Animator.FarZoomImage.Texture == null && !this.Animator.FarZoomImage.FailedToLoad)
        {
            return;
        }
        // Images larger than 32 get the largest circle. Without an Animator or far-zoom image, the
        // choice falls through to the unit-data flag below.
        if (this.Animator != null && this.Animator.FarZoomImage != null && this.Animator.FarZoomImage.ImageSize > 32)
        {
            this.FarZoomCircle = Circle.Sizes[30];
            return;
        }
        if (this.UnitData.IsHalfHeightFarZoom)
        {
            this.FarZoomCircle = Circle.Sizes[10];
            return;
        }
        this.FarZoomCircle = Circle.Sizes[20];
    }

    /// <summary>
    /// RenderPhase decides what is drawn: phase 0 draws circles and the build preview, phase 1 the
    /// main image or far-zoom icon, phase 2 the colour mask and force-field ring. Cloaked units on
    /// other teams draw only their stealth circle.
    /// </summary>
    public void Render(UnityRenderer R, int RenderPhase)
    {
        CloakingLevel cloakingLevel = this.CloakingLevel;
        bool isFriendly = Player.AreSameTeam(this.PlayerNumber, Game.Instance.LocalPlayerNumber);
        // In test mode, holding Ctrl makes every unit count as friendly, which shows fully cloaked
        // enemies as well.
        if (Game.Instance.TestMode && Game.Instance.ActiveKeyBinds[(int)KeyBind.Ctrl])
        {
            isFriendly = true;
        }
        if (cloakingLevel == CloakingLevel.Full && !isFriendly)
        {
            return;
        }
        // A partly cloaked unit on the local team is drawn as uncloaked. This uses the real team
        // test, so the Ctrl override still leaves the stealth effect on enemies.
        if (cloakingLevel == CloakingLevel.Partial && Player.AreSameTeam(this.PlayerNumber, Game.Instance.LocalPlayerNumber))
        {
            cloakingLevel = CloakingLevel.None;
        }
        if (R.IsFarZoom)
        {
            // Dead or removed units are not drawn at far zoom.
            if (this.Health <= 0 || this.ToBeRemoved)
            {
                return;
            }
            ZenmevelPoint screenPoint = Game.Instance.PointToCursor(this.LocationCenter);
            if (RenderPhase == 0)
            {
                // On the first phase-0 frame with no circle, the circle is only computed and
                // nothing is drawn for that frame.
                if (this.FarZoomCircle == null)
                {
                    this.CheckFarZoomCircle();
                }
                else
                {
                    if (cloakingLevel != CloakingLevel.None)
                    {
                        this.FarZoomCircle.RenderStealth(R, screenPoint, ColorMath.White, DrawFrom.CenterScreen);
                    }
                    if (this.isSelected && Game.Instance.IsHUDEnabled)
                    {
                        this.FarZoomCircle.Render(R, screenPoint, ColorMath.White, true, DrawFrom.CenterScreen);
                    }
                }
            }
            else if (RenderPhase >= 1 && (cloakingLevel == CloakingLevel.None || isFriendly))
            {
                if (RenderPhase == 1)
                {
                    if (this.CurrentFarZoomIcon == null)
                    {
                        this.SetFarZoomIcon();
                    }
                    if (this.CurrentFarZoomIcon != null)
                    {
                        // The icon is tinted with the border colour, faded by FadeInAmount,
                        // rotated only when the far-zoom image rotates, and greyed while the buy
                        // queue is disabled.
                        this.CurrentFarZoomIcon.Render(R, screenPoint.X, screenPoint.Y, this.CalculateBorderColor(), this.FadeInAmount, this.Animator.FarZoomImageRotates ? (this.RotationRadians - this.Animator.FarZoomImageRotationOffsetRadians).ToFloatNonSimRadiansToDegrees() : 0f, this.IsBuyQueueEnabled ? ColorMath.White : ColorMath.A100Gray);
                    }
                    // FarZoomCircle can still be null while the texture loads, so the force-field
                    // ring waits for it.
                    if (this.ProtectingForceField != null && this.FarZoomCircle != null)
                    {
                        this.FarZoomCircle.RenderForce(R, screenPoint, ColorMath.White, DrawFrom.CenterScreen);
                    }
                }
            }
            return;
        }
        if (RenderPhase == 0)
        {
            if ((this.IsSelected || Game.Instance.ShowAllSelectionCircles) && Game.Instance.IsHUDEnabled)
            {
                // Full player colour is used only when the unit is selected and
                // ShowAllSelectionCircles is on. A unit that is selected while that setting is off
                // gets the partly transparent colour.
                this.LoneUnitRadiusCircle.Render(R, this.locationCenter, (this.IsSelected && Game.Instance.ShowAllSelectionCircles) ? this.playerColor : this.playerColorPartTrans, true, DrawFrom.CenterGameUnits);
            }
            if (cloakingLevel != CloakingLevel.None)
            {
                this.LoneUnitRadiusCircle.RenderStealth(R, this.locationCenter, ColorMath.White, DrawFrom.CenterGameUnits);
            }
            // The preview of the next build fades in with build progress. The percentage is scaled
            // to 0–255 and clamped, so 0.5 gives about 127 and any value over 1 is capped at 255.
            if ((cloakingLevel == CloakingLevel.None || isFriendly) && this.UnitData.HasBuildQueue && this.BuildImage != null && (this.StoredBuildMetal > 0 || this.StoredBuildCrystal > 0) && this.NextBuildUnitData != null)
            {
                int alpha = ((FInt)255 * this.UnitData.GetBuildPercent(this.StoredBuildMetal, this.StoredBuildCrystal)).IntValue;
                if (alpha > 255)
                {
                    alpha = 255;
                }
                else if (alpha < 0)
                {
                    alpha = 0;
                }
                R.DrawImage(this.BuildImage, this.locationCenter.X, this.locationCenter.Y, ColorMath.FromARGB(alpha, ColorMath.White), ShaderType.Normal, this.rotationDegreesNonSim, DrawFrom.CenterGameUnits);
            }
        }
        if (RenderPhase >= 1 && (cloakingLevel == CloakingLevel.None || isFriendly))
        {
            // The impaired state only affects colour when Circle.UseAltColorForBuilding is set.
            bool isImpaired = (this.ParalysisSeconds > 0 || (this.EffectiveMoveSpeed == 0 && this.MoveSpeed > 0) || ((this.IsSelfBuilding || this.NextBuildUnitData != null) && this.IsFailingToAssist) || !this.HasSupply) && Circle.UseAltColorForBuilding;
            bool isPaused = !this.IsBuyQueueEnabled;
            bool isZombie = this.ActionStatus == ActionStatus.Zombie || (this.ColdStoragePlanet != null && Game.Instance.DebugOutputOn);
            bool isMunitionsBoosted = this.InternalMunitionsBoostedAmount > Mat.Zero;
            bool isArmorBoosted = this.InternalArmorBoostedCount > 0;
            if (RenderPhase == 1)
            {
                if (this.Animator.Image != null)
                {
                    // When the image, scaled by zoom, is smaller than SkipIfSmallerThan, the
                    // return skips the rest of Render for this phase.
                    if (this.Animator.SkipIfSmallerThan > 0)
                    {
                        int intValue = (this.Animator.Image.ImageSize * Game.Instance.Zoom).IntValue;
                        if (intValue < this.Animator.SkipIfSmallerThan)
                        {
                            return;
                        }
                    }
                    // Tint priority: impaired red, then zombie black, then paused grey, then
                    // munitions pink, then armor green, otherwise white.
                    Color color = isImpaired ? ColorMath.Red : (isZombie ? ColorMath.Black : (isPaused ? ColorMath.A100Gray : (isMunitionsBoosted ? ColorMath.HotPink : (isArmorBoosted ? ColorMath.LightGreen : ColorMath.White))));
                    // Fading keeps the chosen tint and only lowers its alpha.
                    if (this.FadeInAmount < 255)
                    {
                        color = ColorMath.FromARGB(this.FadeInAmount, color);
                    }
                    R.DrawImage(this.Animator.Image, this.locationCenter.X, this.locationCenter.Y, color, ShaderType.Normal, this.rotationDegreesNonSim, DrawFrom.CenterGameUnits);
                    return;
                }
            }
            else if (RenderPhase == 2)
            {
                if (this.Animator.ColorMaskImage != null)
                {
                    // The colour mask carries the player colour with the same fade-in alpha as the
                    // base image.
                    R.DrawImage(this.Animator.ColorMaskImage, this.locationCenter.X, this.locationCenter.Y, (this.FadeInAmount < 255) ? ColorMath.FromARGB(this.FadeInAmount, this.PlayerColor) : this.PlayerColor, ShaderType.Normal, this.rotationDegreesNonSim, DrawFrom.CenterGameUnits);
                }
                if (this.ProtectingForceField != null && this.LoneUnitRadiusCircle != null)
                {
                    this.LoneUnitRadiusCircle.RenderForce(R, this.locationCenter, ColorMath.White, DrawFrom.CenterGameUnits);
                }
            }
        }
    }

    /// <summary>
    /// Builds the far-zoom border colour. Zombie units, or units in cold storage while debug output
    /// is on, are black. Minor-faction units are coloured by stance, and local-team units in normal
    /// status by their movement mode. The building, paused and impaired cases are checked last and
    /// replace any colour chosen before them.
    /// </summary>
    public int CalculateBorderColor()
    {
        int borderColor = ColorMath.BorderSerialized;
        if (this.ActionStatus == ActionStatus.Zombie || (this.ColdStoragePlanet != null && Game.Instance.DebugOutputOn))
        {
            borderColor = ColorMath.BlackSerialized;
        }
        else
        {
            if (this.ActionStatus == ActionStatus.MinorFaction)
            {
                // A stance not listed here keeps the default border colour.
                switch (this.UnitData.MinorFactionStance)
                {
                    case MinorFactionStance.PlayerAlly:
                        borderColor = ColorMath.YellowGreenSerialized;
                        break;

                    case MinorFactionStance.AllyToAll:
                        borderColor = ColorMath.PowderBlueSerialized;
                        break;

                    case MinorFactionStance.EnemyToAll:
                        borderColor = ColorMath.DarkVioletSerialized;
                        break;

                    case MinorFactionStance.AIAlly:
                        borderColor = ColorMath.DarkRedSerialized;
                        break;
                }
            }
            else if (Player.AreSameTeam(this.PlayerNumber, Game.Instance.LocalPlayerNumber) && this.ActionStatus == ActionStatus.Normal)
            {
                // The first matching movement state wins. For example, a unit that is
                // attack-moving in formation shows yellow, not light blue.
                if (!this.IsSettledAtLocation && Game.Instance.DebugOutputOn)
                {
                    borderColor = ColorMath.RedSerialized;
                }
                else if (this.IsFreeRoaming)
                {
                    borderColor = ColorMath.HotPinkSerialized;
                }
                else if (this.IsAttackMoving)
                {
                    borderColor = ColorMath.YellowFullSerialized;
                }
                else if (this.OverridingSpeed > 0)
                {
                    borderColor = ColorMath.TurquoiseSerialized;
                }
                else if (this.FormationOffsetX != 0 || this.FormationOffsetY != 0)
                {
                    borderColor = ColorMath.LightBlueSerialized;
                }
            }
            if (this.IsSelfBuilding)
            {
                borderColor = ColorMath.BorderBuildingInnerSerialized;
            }
            else if (!this.IsBuyQueueEnabled && (this.UnitData.CanPauseProduction || this.UnitData.BuyCategories.Length > 0))
            {
                borderColor = ColorMath.SemiBlackSerialized;
            }
            else if (this.ParalysisSeconds > 0 || (this.EffectiveMoveSpeed == 0 && this.MoveSpeed > 0) || ((this.IsSelfBuilding || this.NextBuildUnitData != null) && this.IsFailingToAssist) || !this.HasSupply)
            {
                // Without the alternate building colour, an impaired unit keeps whatever colour
                // was chosen earlier.
                borderColor = (Circle.UseAltColorForBuilding ? ColorMath.RedSerialized : borderColor);
            }
        }
        return borderColor;
    }

    /// <summary>
    /// Icons are cached first by colour and then by object type, so all units with the same key
    /// share one icon. Each icon is created once and also recorded in AllFarZoomIcons. Units that
    /// skip colourization use white as the cache key.
    /// </summary>
    public void SetFarZoomIcon()
    {
        Color color = this.UnitData.SkipFarZoomColorization ? ColorMath.White : this.PlayerColor;
        if (!ForegroundObject.ColorTypeFarZoomIcons.ContainsKey(color))
        {
            ForegroundObject.ColorTypeFarZoomIcons[color] = new Dictionary<ForegroundObjectType, FarZoomIcon>();
        }
        Dictionary<ForegroundObjectType, FarZoomIcon> iconsByType = ForegroundObject.ColorTypeFarZoomIcons[color];
        if (!iconsByType.ContainsKey(this.Type))
        {
            GameImage innerImage = null;
            int innerImageYOffset = 0;
            // A niche image, with its offset, takes priority over the ship-level numeral.
            if (this.UnitData.NicheImage != null)
            {
                innerImage = this.UnitData.NicheImage;
                innerImageYOffset = this.UnitData.NicheImageYOffsetOnFullsize;
            }
            else if (this.UnitData.ShipLevel > 0 && !this.UnitData.OmitMarkNumerals && (this.UnitData.ShipLevel > 1 || !Game.Instance.GameSettings.OmitMarkINumerals))
            {
                innerImage = ForegroundObject.ShipLevelImages[this.UnitData.ShipLevel];
            }
            FarZoomIcon farZoomIcon = FarZoomIcon.GetFarZoomIcon(this.PlayerColor, this.Animator.FarZoomBorderImage, this.Animator.FarZoomImage, innerImage, innerImageYOffset);
            iconsByType[this.Type] = farZoomIcon;
            ForegroundObject.AllFarZoomIcons.Add(farZoomIcon);
        }
        this.CurrentFarZoomIcon = iconsByType[this.Type];
    }
}
