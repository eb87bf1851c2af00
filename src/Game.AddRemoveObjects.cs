/*
 * Loads game images by name, and builds, checks, registers and removes the game's planets and
 * foreground objects. The image helpers expand one name into several LoadImage calls for companion
 * images such as borders, numbered frames and color masks, and tag each with a desired size.
 * AddFgObject runs a long chain of placement and purchase checks, and any of them can return null,
 * often with a buzz sound for the local player. If every check passes, it builds the object, links
 * it to a parent ship if it is a module, and hands it to the registering overload, which records
 * it in globalFgObjectsInternal, GlobalShipCount and the owning player. RemoveFgObject undoes that
 * registration, and ClearEntireGame wipes this shared state along with planets, counters and
 * timers between games.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
    public partial class Game
    {
        /// <summary>
        /// Passes expansion number 0 to the three-argument overload.
        /// </summary>
        private void LoadImageWithBorder(string ImageName, int SizeWidthHeight)
        {
            this.LoadImageWithBorder(ImageName, SizeWidthHeight, 0);
        }
        /// <summary>
        /// Loads ImageName and a companion image named with "Border" appended, both at the same
        /// size and expansion number; for example "Foo" also loads "FooBorder".
        /// </summary>
        private void LoadImageWithBorder(string ImageName, int SizeWidthHeight, int ExpansionNumber)
        {
            this.LoadImage(ImageName, SizeWidthHeight, ExpansionNumber);
            this.LoadImage(ImageName + "Border", SizeWidthHeight, ExpansionNumber);
        }
        /// <summary>
        /// Passes expansion number 0 to the overload below.
        /// </summary>
        private void LoadShipIcon(string ImageName, int SizeWidthHeight)
        {
            this.LoadShipIcon(ImageName, SizeWidthHeight, 0);
        }
        /// <summary>
        /// Ship icons use ImageName as a folder-style prefix, so "/Icon" and "/Border" are always
        /// loaded at the requested size.
        /// </summary>
        private void LoadShipIcon(string ImageName, int SizeWidthHeight, int ExpansionNumber)
        {
            this.LoadImage(ImageName + "/Icon", SizeWidthHeight, ExpansionNumber);
            this.LoadImage(ImageName + "/Border", SizeWidthHeight, ExpansionNumber);
            // The separate "Icon32" and "Border32" images are loaded only when the requested size
            // is above Game.MAX_ONSCREEN_ALERTS, and they are sized to that constant. At or below
            // it, no extra images are loaded.
            if (SizeWidthHeight > Game.MAX_ONSCREEN_ALERTS)
            {
                this.LoadImage(ImageName + "/Icon32", Game.MAX_ONSCREEN_ALERTS, ExpansionNumber);
                this.LoadImage(ImageName + "/Border32", Game.MAX_ONSCREEN_ALERTS, ExpansionNumber);
            }
        }
        /// <summary>
        /// Passes expansion number 0 to the overload below.
        /// </summary>
        private void LoadImageList(string ImageName, int MinCount, int MaxCount, int SizeWidthHeight, bool LoadColorMask)
        {
            this.LoadImageList(ImageName, MinCount, MaxCount, SizeWidthHeight, LoadColorMask, 0);
        }
        /// <summary>
        /// Loads a numbered series with both ends included: ImageName "Foo" with MinCount 1 and
        /// MaxCount 3 loads "Foo1", "Foo2" and "Foo3". If MinCount is greater than MaxCount, the
        /// loop runs zero times and only the optional color mask can be loaded.
        /// </summary>
        private void LoadImageList(string ImageName, int MinCount, int MaxCount, int SizeWidthHeight, bool LoadColorMask, int ExpansionNumber)
        {
            int first = MinCount;
            int last = MaxCount;
            // The checked increment throws on overflow instead of wrapping, which can only happen
            // when MaxCount is int.MaxValue.
            for (int i = first; i <= last; i = checked(i + 1))
            {
                this.LoadImage(ImageName + i, SizeWidthHeight, ExpansionNumber);
            }
            // The color mask is a single unnumbered image named with "ColorMask" appended.
            if (LoadColorMask)
            {
                this.LoadImage(ImageName + "ColorMask", SizeWidthHeight, ExpansionNumber);
            }
        }
        /// <summary>
        /// Same as the three-argument overload with expansion number 0.
        /// </summary>
        public GameImage LoadImage(string ImageName, int SizeWidthHeight)
        {
            return this.LoadImage(ImageName, SizeWidthHeight, 0);
        }
        /// <summary>
        /// Loads through the LoadImage(string, bool) overload with false, then stores
        /// SizeWidthHeight on the returned GameImage as its DesiredImageSize.
        /// </summary>
        public GameImage LoadImage(string ImageName, int SizeWidthHeight, int ExpansionNumber)
        {
            GameImage image = this.LoadImage(ImageName, false);
            image.DesiredImageSize = SizeWidthHeight;
            return image;
        }
        public GameImage TryLoadImageFromBase(string ImageName, int SizeWidthHeight)
        {
            return null;
        }
        /// <summary>
        /// Loads an image from a file path outside the game's image set. When the file does not
        /// exist it returns a new 1x1 Bitmap, so callers get a non-null Image either way.
        /// Image.FromFile can still throw if the file exists but is not a valid image.
        /// </summary>
        public static Image LoadNonGameImage(string Location)
        {
            if (System.IO.File.Exists(Location))
            {
                return Image.FromFile(Location);
            }
            return new Bitmap(1, 1);
        }
        /// <summary>
        /// Builds a Planet from the given values, passing true as the constructor's last argument,
        /// and registers it through AddPlanet(Planet), so the same numbering rule applies.
        /// </summary>
        public Planet AddPlanet(int PlanetNumber, int GalaxyX, int GalaxyY, PlanetType Type, int ImageTypeAddendum)
        {
            Planet planet = new Planet(PlanetNumber, GalaxyX, GalaxyY, Type, ImageTypeAddendum, true);
            return this.AddPlanet(planet);
        }
        /// <summary>
        /// Planets must be added in order, so that each planet's PlanetNumber equals its index in
        /// the planets list.
        /// </summary>
        public Planet AddPlanet(Planet p)
        {
            // Example: with three planets already added, only PlanetNumber 3 is accepted. Passing
            // 2 or 4 throws with the localized errPlanetCount text followed by the given number
            // and the current count. After ClearEntireGame empties the list, numbering restarts at
            // 0.
            if (p.PlanetNumber != this.planets.Count)
            {
                throw new System.Exception(Language.Current.GetValue("errPlanetCount") + p.PlanetNumber.ToString() + "," + this.planets.Count.ToString());
            }
            this.planets.Add(p);
            return p;
        }
        /// <summary>
        /// Resets game-wide state so a new game can be set up. ResetPlayers also calls Reset on
        /// every player. ResetEverything does that too, and also replaces Options and restarts the
        /// turn and cycle counters. With neither flag, players only get ResetShips.
        /// </summary>
        public void ClearEntireGame(bool ResetPlayers, bool ResetEverything)
        {
            this.incomingWaveInfo.Clear();
            this.CurrentTutorial = null;
            this.GameSpeed = 1;
            this.ServerNextGameSpeedOffset = 0;
            this.AddedNetworkCycles = 0;
            this.WaitingOnNextTurn = false;
            this.DisconnectedFromServer = false;
            this.ConsecutiveTurnCount = 0;
            this.GlobalLastFGObjectNumber = 0;
            this.LastAICommand = 0;
            // Because planets are cleared here, the next AddPlanet must use PlanetNumber 0.
            this.planets.Clear();
            this.JournalEntries.Clear();
            // The object registry and GlobalShipCount are cleared together, so the count matches
            // the now empty registry. Each player's ResetShips is called further down.
            this.globalFgObjectsInternal.Clear();
            this.GlobalShipCount = 0;
            this.InboundWaves.Clear();
            this.ServerCommands.Clear();
            // The current planet is cleared after the planets are removed, so no discarded planet
            // stays selected.
            this.SetCurrentPlanet(null, false);
            this.NextTurns.Clear();
            this.CurrentAISyncCycle = 1;
            this.MaxProcessCycleMS = 0;
            this.MaxRenderMS = 0;
            this.MaxRenderTime = System.DateTime.Now;
            this.MaxProcessCycleTime = System.DateTime.Now;
            this.MaxTurnFullMS = 0;
            this.MaxTurnPartMS = 0;
            this.LastCommandMS = 0;
            this.MaxCommandMS = 0;
            // GameRandom is left null here. AddModulesForDefaultConfiguation calls
            // GameRandom.Next, so GameRandom must be assigned again before any object with default
            // module configurations is added.
            this.GameRandom = null;
            this.lastPlanetPaths = null;
            this.LastPlanetPathsGameSecond = 0;
            this.LastBarracksGameSecondSim = 0;
            this.LastBarracksPlanetIndexSim = -1;
            this.LastResourceGameSecondSim = 0;
            this.LastWaveInfoGameSecond = 0;
            this.LastLocalPlayerHomeHit = -1;
            this.OverallShipCap = 100;
            // Options are replaced only on a full reset. Any other clear keeps the current
            // settings, such as enabled expansions and UseShipCap, which AddFgObject reads.
            if (ResetEverything)
            {
                this.Options = new CurrentOptions();
            }
            this.LastCurrentPlanetShipTypesGameSecond = 0;
            this.LastScoreGameSecond = -1;
            this.HasToggledCombatStyle = false;
            this.missingTurnCount = 0;
            // The popup listbox exists only when the game has a UI, so this step is skipped in
            // UI-less runs.
            if (!IsUILess)
            {
                this.PopupListbox.ClearItems();
            }
            this.MiniMapDisplay = MiniMapDisplayMode.Normal;
            Circle.UseAltColorForBuilding = false;
            this.removingFG.Clear();
            this.NumberOtherMovingObjects = 0;
            this.HasCheckedForTagTeamerAI = false;
            this.NumberOtherMovingObjects = 0;
            this.NumberAIGuardingShips = 0;
            this.NumberAISpecialForcesShips = 0;
            this.NumberAIColdStorageShips = 0;
            this.NumberOutstandingCollisions = 0;
            this.NumberAIFreeShips = 0;
            this.NumberAIAstroTrains = 0;
            this.NumberAIAstroTrainsMoving = 0;
            this.PlayerTotalPlanetCountSim = 0;
            this.EnemyAttackingPlanetCountSim = 0;
            this.EnemyAttackingCountSim = 0;
            this.EnemyThreateningCountSim = 0;
            this.EnemyWaveCountSim = 0;
            this.PutIntoColdStorageCycle = 0;
            // While a unit relative chart is being exported, the game clock, next server second,
            // cycle count, command counters and queued turns are kept. Otherwise they restart at
            // zero. This check reads Game.Instance rather than this.
            if (!Game.Instance.IsExportingUnitRelativeChart)
            {
                this.GameSecond = 0;
                this.NextServerGameSecond = 0;
                this.GameSecondCycleCount = 0;
                CommandSentCount = 0;
                AICommandSentCount = 0;
                RedundantCommandCount = 0;
                this.NextTurns.Clear();
            }
            // Every player's ships are reset regardless of the flags; only the heavier Reset call
            // below depends on them.
            foreach (Player player in this.players)
            {
                player.ResetShips();
            }
            if (ResetPlayers || ResetEverything)
            {
                foreach (Player player in this.players)
                {
                    player.Reset(ResetEverything);
                }
            }
            // Turn numbering restarts at 1, with ProcessCycle 0 and four cycles per turn. The
            // first turn is marked for a full statistics and cold storage pass and for a full run.
            if (ResetEverything)
            {
                this.Turn = 1;
                this.ProcessingTurn = 0;
                this.IsFullStatisticsAndColdStorageTurn = true;
                this.ProcessCycle = 0;
                this.CurrentCyclesPerTurn = 4;
                this.DoFullRunOnCurrentTurn = true;
            }
            this.NumberOfHumanControlledExtractors = 0;
            this.LastNumberOfHumanControlledExtractors = 0;
            // The remaining steps reinitialize singletons and static helpers that hold per-game
            // data: the GUI manager, exploration, throttling and raw indices. The AI loop is left
            // stopped.
            ZenmevelGUIManager.Instance.ReinitializeForNewGame();
            AutoExploration.ReinitializeForNewGame();
            PerformanceThrottling.Initialize();
            ReinitializeRawIndicesPostFullSync();
            AILoop.Instance.IsAIRunning = false;
            // The reusable object pool and its counters are emptied before DatabaseContent.Update
            // runs. A full garbage collection then reclaims the objects dropped by the clear.
            DatabaseContent.ReusableObjects.Clear();
            DatabaseContent.NewReusableObjects = 0;
            DatabaseContent.ReusedObjects = 0;
            DatabaseContent.Update();
            System.GC.Collect();
        }
        /// <summary>
        /// Creates one foreground object, or returns null when any rule refuses it. The checks run
        /// in this order: duplicate number, disabled expansion, command station and gate limits,
        /// harvester snapping for human purchases, module attachment, purchase rules for human
        /// buyers, then caps and disabled types for human owners. A refusal for the local player
        /// plays "Buzz" when PlaySound is set. X, Y and SkipCollisionDetection are rewritten along
        /// the way when the object is snapped to a resource or an attachment point.
        /// </summary>
        public ForegroundObject AddFgObject(int FGObjectNumber, int X, int Y, Planet Planet, ForegroundObjectType Type, int PlayerNumber, bool OffsetFromPlanetAreaCenter, bool IsPlayerBuying, bool PlaySound, bool ScheduleCollisionDetection, bool SkipCollisionDetection, bool IgnoreCaps, bool IgnoreDisabled, AIWar.ActionStatus AStatus, ForegroundObject OverrideParentShipForModule, int OverrideSlotIndexForModule, bool CancelIfCollides)
        {
            ForegroundObject collidingObject = null;
            ForegroundObject parentShip = null;
            int slotIndex = -1;
            // Only non-negative numbers are looked up, so an existing number is refused. Negative
            // numbers are never stored by the registering overload, so they can repeat.
            if (FGObjectNumber >= 0 && this.globalFgObjectsInternal.ContainsKey(FGObjectNumber))
            {
                return null;
            }
            int associatedExpansion;
            // Expansion gating is skipped while exporting the unit relative chart, and for types
            // without a DatabaseContent entry. An AssociatedExpansion of 0 needs no expansion; any
            // positive value must be a key in Options.EnabledExpansions.
            if (!this.IsExportingUnitRelativeChart && DatabaseContent.UnitTypes.ContainsKey(Type))
            {
                associatedExpansion = DatabaseContent.UnitTypes[Type].AssociatedExpansion;
                if (associatedExpansion > 0 && !this.Options.EnabledExpansions.ContainsKey(associatedExpansion))
                {
                    if (PlayerNumber == this.LocalPlayerNumber)
                    {
                        if (PlaySound)
                        {
                            this.PlaySound("Buzz", SoundType.Interface);
                        }
                    }
                    return null;
                }
            }
            // A negative PlayerNumber gives no player, and such objects skip every per-player
            // check below. isHumanBuying is true only for a purchase by a non-AI player.
            Player player = (PlayerNumber >= 0) ? this.players[PlayerNumber] : null;
            bool isHumanBuying = IsPlayerBuying && player != null && player.Type != PlayerType.AI;
            // These limits apply to every caller, not just purchases. A planet that already has an
            // OrbitalCommandStation gets no second command station. A gate is refused once
            // GameSecond is past 0 if the planet's FgWarpGatesWave list is not empty; at
            // GameSecond 0, gates can still be added.
            if (player != null && player.UnitTypes.ContainsKey(Type))
            {
                ForegroundUnitType unitType = player.UnitTypes[Type];
                if (unitType.ShipType == ShipType.Command_Station)
                {
                    if (Planet.OrbitalCommandStation != null)
                    {
                        return null;
                    }
                }
                else if (unitType.ShipType == ShipType.Gate && Game.Instance.GameSecond > 0 && Planet.FgWarpGatesWave.Count != 0)
                {
                    return null;
                }
            }
            // For a human purchase of any metal harvester tier, the requested point is only a
            // hint. The planet must be controlled by exactly this player, and the harvester is
            // moved onto the nearest energy capsule that has no metal harvester centered on it.
            if (Type == ForegroundObjectType.MetalHarvester || Type == ForegroundObjectType.MetalHarvesterII || Type == ForegroundObjectType.MetalHarvesterIII)
            {
                if (!this.IsExportingUnitRelativeChart && isHumanBuying)
                {
                    if (Planet.ControllingPlayer != PlayerNumber)
                    {
                        return null;
                    }
                    ZenmevelPoint metalPoint = ZenmevelPoint.Create(X, Y);
                    OtherObject closestCapsule = null;
                    // Each capsule's WorkingDistance is overwritten with its distance to the hint.
                    // A capsule replaces the current pick when it is at least as close and free,
                    // so ties go to the later capsule. Example: free capsule A at 300, then
                    // occupied B at 200, then free C at 400 ends with A.
                    foreach (OtherObject capsule in Planet.FgEnergyCapsules)
                    {
                        capsule.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast(capsule.LocationCenter, metalPoint, -1);
                        if (closestCapsule == null || closestCapsule.WorkingDistance >= capsule.WorkingDistance)
                        {
                            if (!Configuration.ObjectInListHasCenterAtLocation(capsule.LocationCenter, Planet.FgMetalHarvesters))
                            {
                                closestCapsule = capsule;
                            }
                        }
                    }
                    // If every capsule is taken, or the planet has none, the purchase is refused
                    // without a sound.
                    if (closestCapsule == null)
                    {
                        return null;
                    }
                    // The snapped position is exact, so collision detection is turned off. This
                    // also skips the checks inside the !SkipCollisionDetection block below, though
                    // the resource checks after that block still run.
                    SkipCollisionDetection = true;
                    X = closestCapsule.LocationCenter.X;
                    Y = closestCapsule.LocationCenter.Y;
                }
            }
            // Crystal harvesters follow the same snapping rule, using crystal deposits and the
            // planet's crystal harvesters in place of energy capsules and metal harvesters.
            if (Type == ForegroundObjectType.CrystalHarvester || Type == ForegroundObjectType.CrystalHarvesterII || Type == ForegroundObjectType.CrystalHarvesterIII)
            {
                if (!this.IsExportingUnitRelativeChart && isHumanBuying)
                {
                    if (Planet.ControllingPlayer != PlayerNumber)
                    {
                        return null;
                    }
                    ZenmevelPoint crystalPoint = ZenmevelPoint.Create(X, Y);
                    OtherObject closestDeposit = null;
                    foreach (OtherObject deposit in Planet.FgCrystalDeposits)
                    {
                        deposit.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast(deposit.LocationCenter, crystalPoint, -1);
                        if (closestDeposit == null || closestDeposit.WorkingDistance >= deposit.WorkingDistance)
                        {
                            if (!Configuration.ObjectInListHasCenterAtLocation(deposit.LocationCenter, Planet.FgCrystalHarvesters))
                            {
                                closestDeposit = deposit;
                            }
                        }
                    }
                    if (closestDeposit == null)
                    {
                        return null;
                    }
                    SkipCollisionDetection = true;
                    X = closestDeposit.LocationCenter.X;
                    Y = closestDeposit.LocationCenter.Y;
                }
            }
            // A ship module must go into an empty attachment slot of a ship. Its final position is
            // the given point shifted by that slot's offsets, and collision detection is skipped.
            if (player != null && player.UnitTypes.ContainsKey(Type) && player.UnitTypes[Type].ShipType == ShipType.ShipModule)
            {
                // An explicit parent and slot bypass the search, and the slot's module type is
                // recorded on the parent. A slot index of 0 is not accepted as an override, so
                // that case falls through to the nearest-ship search.
                if (OverrideParentShipForModule != null && OverrideSlotIndexForModule > 0)
                {
                    SkipCollisionDetection = true;
                    X = checked(X + OverrideParentShipForModule.UnitData.ShipAttachmentPoints[OverrideSlotIndexForModule].XOffset);
                    Y = checked(Y + OverrideParentShipForModule.UnitData.ShipAttachmentPoints[OverrideSlotIndexForModule].YOffset);
                    OverrideParentShipForModule.LastModuleTypeToAttachmentPointMappings[OverrideSlotIndexForModule] = Type;
                    parentShip = OverrideParentShipForModule;
                    slotIndex = OverrideSlotIndexForModule;
                }
                else
                {
                    // Searches the planet's FgPlayerUnits, of any owner, for ships with a slot
                    // whose AllowedObjectTypes contains this type and whose Modules entry is
                    // empty.
                    ZenmevelPoint modulePoint = ZenmevelPoint.Create(X, Y);
                    int closestDistance = -1;
                    ForegroundObject closestShip = null;
                    int closestSlot = -1;
                    List<int> matchingSlots = new List<int>();
                    foreach (ForegroundObject candidateShip in Planet.FgPlayerUnits)
                    {
                        if (candidateShip.UnitData.ShipAttachmentPoints != null)
                        {
                            matchingSlots.Clear();
                            for (int i = 0; i < candidateShip.UnitData.ShipAttachmentPoints.Length; i = checked(i + 1))
                            {
                                foreach (ForegroundObjectType allowedType in candidateShip.UnitData.ShipAttachmentPoints[i].AllowedObjectTypes)
                                {
                                    if (allowedType == Type)
                                    {
                                        matchingSlots.Add(i);
                                    }
                                }
                            }
                            // Distance is measured to the ship's center, so every slot on one ship
                            // has the same distance. The break keeps the first empty matching slot
                            // of that ship, and a later ship replaces it only when strictly
                            // closer.
                            foreach (int slot in matchingSlots)
                            {
                                if (candidateShip.Modules[slot] == null)
                                {
                                    int distance = Mat.ApproxDistanceBetweenPointsFast(modulePoint, candidateShip.LocationCenter, -1);
                                    if (closestDistance == -1 || distance < closestDistance)
                                    {
                                        closestShip = candidateShip;
                                        closestDistance = distance;
                                        closestSlot = slot;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // The module is placed only when the nearest ship is under 50 away. Example: a
                    // ship at distance 30 with empty slot 2 takes the module at the point plus
                    // slot 2's offsets. A distance of 50 or more, or no candidate at all, refuses
                    // it.
                    if (closestDistance != -1 && closestDistance < 50)
                    {
                        SkipCollisionDetection = true;
                        X = checked(X + closestShip.UnitData.ShipAttachmentPoints[closestSlot].XOffset);
                        Y = checked(Y + closestShip.UnitData.ShipAttachmentPoints[closestSlot].YOffset);
                        closestShip.LastModuleTypeToAttachmentPointMappings[closestSlot] = Type;
                        parentShip = closestShip;
                        slotIndex = closestSlot;
                    }
                    else
                    {
                        if (PlayerNumber == this.LocalPlayerNumber)
                        {
                            if (PlaySound)
                            {
                                this.PlaySound("Buzz", SoundType.Interface);
                            }
                        }
                        return null;
                    }
                }
            }
            // Purchase rules for human players. The type must be in the player's UnitTypes, and a
            // command station needs a planet that has none.
            if (isHumanBuying)
            {
                if (!player.UnitTypes.ContainsKey(Type))
                {
                    return null;
                }
                ForegroundUnitType buyingUnitType = player.UnitTypes[Type];
                if (buyingUnitType.ShipType == ShipType.Command_Station)
                {
                    if (Planet == null)
                    {
                        return null;
                    }
                    if (Planet.OrbitalCommandStation != null)
                    {
                        if (PlayerNumber == this.LocalPlayerNumber)
                        {
                            if (PlaySound)
                            {
                                this.PlaySound("Buzz", SoundType.Interface);
                            }
                        }
                        return null;
                    }
                }
                // Refused when the type uses more energy than the player's NetEnergy, or when ship
                // caps are on and none remain. A type with EnergyUse of 0 or less never fails the
                // energy test. Example: EnergyUse 5000 with NetEnergy 3000 is refused; with
                // NetEnergy 6000 it passes.
                if ((buyingUnitType.EnergyUse > player.NetEnergy && buyingUnitType.EnergyUse > 0) || (buyingUnitType.ShipCapRemaining <= 0 && Game.Instance.Options.UseShipCap))
                {
                    if (PlayerNumber == this.LocalPlayerNumber)
                    {
                        if (PlaySound)
                        {
                            this.PlaySound("Buzz", SoundType.Interface);
                        }
                    }
                    return null;
                }
                // Types the player places directly have their spot checked. The checks inside
                // !SkipCollisionDetection apply only to free placement; snapped harvesters and
                // modules skip them.
                if (buyingUnitType.BuiltViaDirectPlacement)
                {
                    ZenmevelPoint center = ZenmevelPoint.Create(X, Y);
                    if (!SkipCollisionDetection)
                    {
                        // With CancelIfCollides, overlapping another player unit within
                        // LoneUnitRadius refuses the purchase. If nothing overlaps,
                        // collidingObject stays null after this.
                        if (CancelIfCollides)
                        {
                            collidingObject = Configuration.ObjectCollidesWithList(center, buyingUnitType.LoneUnitRadius, Planet.FgPlayerUnits, true, PlayerNumber, buyingUnitType.Type, buyingUnitType.CollisionPriority, false);
                            if (collidingObject != null)
                            {
                                if (PlayerNumber == this.LocalPlayerNumber)
                                {
                                    if (PlaySound)
                                    {
                                        this.PlaySound("Buzz", SoundType.Interface);
                                    }
                                }
                                return null;
                            }
                        }
                        // A freely placed harvester needs a planet controlled by the buyer's team.
                        // A planet also can't hold more harvesters of a resource than it has
                        // sources: two metal harvesters on a planet with two energy capsules block
                        // a third.
                        if (buyingUnitType.Type == ForegroundObjectType.MetalHarvester || buyingUnitType.Type == ForegroundObjectType.MetalHarvesterII || buyingUnitType.Type == ForegroundObjectType.MetalHarvesterIII || buyingUnitType.Type == ForegroundObjectType.CrystalHarvester || buyingUnitType.Type == ForegroundObjectType.CrystalHarvesterII || buyingUnitType.Type == ForegroundObjectType.CrystalHarvesterIII)
                        {
                            if (!Player.AreSameTeam(Planet.ControllingPlayer, PlayerNumber))
                            {
                                if (PlayerNumber == this.LocalPlayerNumber)
                                {
                                    if (PlaySound)
                                    {
                                        this.PlaySound("Buzz", SoundType.Interface);
                                    }
                                }
                                return null;
                            }
                            if (buyingUnitType.Type == ForegroundObjectType.MetalHarvester || buyingUnitType.Type == ForegroundObjectType.MetalHarvesterII || buyingUnitType.Type == ForegroundObjectType.MetalHarvesterIII)
                            {
                                if (Planet.FgMetalHarvesters.Count >= Planet.FgEnergyCapsules.Count)
                                {
                                    if (PlayerNumber == this.LocalPlayerNumber)
                                    {
                                        if (PlaySound)
                                        {
                                            this.PlaySound("Buzz", SoundType.Interface);
                                        }
                                    }
                                    return null;
                                }
                            }
                            else if (buyingUnitType.Type == ForegroundObjectType.CrystalHarvester || buyingUnitType.Type == ForegroundObjectType.CrystalHarvesterII || buyingUnitType.Type == ForegroundObjectType.CrystalHarvesterIII)
                            {
                                if (Planet.FgCrystalHarvesters.Count >= Planet.FgCrystalDeposits.Count)
                                {
                                    if (PlayerNumber == this.LocalPlayerNumber)
                                    {
                                        if (PlaySound)
                                        {
                                            this.PlaySound("Buzz", SoundType.Interface);
                                        }
                                    }
                                    return null;
                                }
                            }
                        }
                        // The center must lie within 59000 minus the type's LoneUnitRadius2X of
                        // the origin. Example: LoneUnitRadius2X 400 allows a distance of up to
                        // 58600.
                        int maxCenterPointX = checked(59000 - buyingUnitType.LoneUnitRadius2X);
                        if (Mat.ApproxDistanceBetweenPointsFast(center, ZenmevelPoint.Create(0, 0), maxCenterPointX) > maxCenterPointX)
                        {
                            if (PlayerNumber == this.LocalPlayerNumber)
                            {
                                if (PlaySound)
                                {
                                    this.PlaySound("Buzz", SoundType.Interface);
                                }
                            }
                            return null;
                        }
                        // Types with exo shields must be placed over an existing player unit,
                        // which becomes the object they guard further down. Placement is refused
                        // if nothing is under them, or if that unit already has guarding objects.
                        if (buyingUnitType.ExoShieldTypes.Count > 0)
                        {
                            collidingObject = Configuration.ObjectCollidesWithList(center, buyingUnitType.LoneUnitRadius, Planet.FgPlayerUnits, true, PlayerNumber, buyingUnitType.Type, buyingUnitType.CollisionPriority, false);
                            if (collidingObject == null)
                            {
                                if (PlayerNumber == this.LocalPlayerNumber)
                                {
                                    if (PlaySound)
                                    {
                                        this.PlaySound("Buzz", SoundType.Interface);
                                    }
                                }
                                return null;
                            }
                            if (collidingObject.GuardingObjects != null && collidingObject.GuardingObjects.Count > 0)
                            {
                                if (PlayerNumber == this.LocalPlayerNumber)
                                {
                                    if (PlaySound)
                                    {
                                        this.PlaySound("Buzz", SoundType.Interface);
                                    }
                                }
                                return null;
                            }
                        }
                        // No freely placed unit may overlap a wormhole, checked with the value
                        // 120.
                        if (Configuration.ObjectCollidesWithList(center, buyingUnitType.LoneUnitRadius, Planet.FgWormholes, 120, false) != null)
                        {
                            if (PlayerNumber == this.LocalPlayerNumber)
                            {
                                if (PlaySound)
                                {
                                    this.PlaySound("Buzz", SoundType.Interface);
                                }
                            }
                            return null;
                        }
                    }
                    // Resource checks for every directly placed type except HarvesterExoShield. A
                    // metal harvester must overlap an energy capsule (checked with 600), must not
                    // overlap a command post, and that capsule must not already have a metal
                    // harvester centered on it. Every other type is refused if it overlaps an
                    // energy capsule under the check with 60.
                    if (buyingUnitType.Type != ForegroundObjectType.HarvesterExoShield)
                    {
                        OtherObject resourceObject = null;
                        if (buyingUnitType.Type == ForegroundObjectType.MetalHarvester || buyingUnitType.Type == ForegroundObjectType.MetalHarvesterII || buyingUnitType.Type == ForegroundObjectType.MetalHarvesterIII)
                        {
                            resourceObject = Configuration.ObjectCollidesWithList(center, buyingUnitType.LoneUnitRadius, Planet.FgEnergyCapsules, 600, false);
                            if (resourceObject == null)
                            {
                                if (PlayerNumber == this.LocalPlayerNumber)
                                {
                                    if (PlaySound)
                                    {
                                        this.PlaySound("Buzz", SoundType.Interface);
                                    }
                                }
                                return null;
                            }
                            if (Configuration.ObjectCollidesWithList(center, buyingUnitType.LoneUnitRadius, Planet.CommandPosts, 600, false) != null)
                            {
                                if (PlayerNumber == this.LocalPlayerNumber)
                                {
                                    if (PlaySound)
                                    {
                                        this.PlaySound("Buzz", SoundType.Interface);
                                    }
                                }
                                return null;
                            }
                            if (Configuration.ObjectInListHasCenterAtLocation(resourceObject.LocationCenter, Planet.FgMetalHarvesters))
                            {
                                if (PlayerNumber == this.LocalPlayerNumber)
                                {
                                    if (PlaySound)
                                    {
                                        this.PlaySound("Buzz", SoundType.Interface);
                                    }
                                }
                                return null;
                            }
                        }
                        else if (Configuration.ObjectCollidesWithList(center, buyingUnitType.LoneUnitRadius, Planet.FgEnergyCapsules, 60, false) != null)
                        {
                            if (PlayerNumber == this.LocalPlayerNumber)
                            {
                                if (PlaySound)
                                {
                                    this.PlaySound("Buzz", SoundType.Interface);
                                }
                            }
                            return null;
                        }
                        // The same three rules apply to crystal harvesters and crystal deposits,
                        // and every other type must not overlap a crystal deposit.
                        if (buyingUnitType.Type == ForegroundObjectType.CrystalHarvester || buyingUnitType.Type == ForegroundObjectType.CrystalHarvesterII || buyingUnitType.Type == ForegroundObjectType.CrystalHarvesterIII)
                        {
                            resourceObject = Configuration.ObjectCollidesWithList(center, buyingUnitType.LoneUnitRadius, Planet.FgCrystalDeposits, 600, false);
                            if (resourceObject == null)
                            {
                                if (PlayerNumber == this.LocalPlayerNumber)
                                {
                                    if (PlaySound)
                                    {
                                        this.PlaySound("Buzz", SoundType.Interface);
                                    }
                                }
                                return null;
                            }
                            if (Configuration.ObjectCollidesWithList(center, buyingUnitType.LoneUnitRadius, Planet.CommandPosts, 600, false) != null)
                            {
                                if (PlayerNumber == this.LocalPlayerNumber)
                                {
                                    if (PlaySound)
                                    {
                                        this.PlaySound("Buzz", SoundType.Interface);
                                    }
                                }
                                return null;
                            }
                            if (Configuration.ObjectInListHasCenterAtLocation(resourceObject.LocationCenter, Planet.FgCrystalHarvesters))
                            {
                                if (PlayerNumber == this.LocalPlayerNumber)
                                {
                                    if (PlaySound)
                                    {
                                        this.PlaySound("Buzz", SoundType.Interface);
                                    }
                                }
                                return null;
                            }
                        }
                        else if (Configuration.ObjectCollidesWithList(center, buyingUnitType.LoneUnitRadius, Planet.FgCrystalDeposits, 60, false) != null)
                        {
                            if (PlayerNumber == this.LocalPlayerNumber)
                            {
                                if (PlaySound)
                                {
                                    this.PlaySound("Buzz", SoundType.Interface);
                                }
                            }
                            return null;
                        }
                    }
                }
                // A human purchase that got this far adds the type's BuildScore and logs the build
                // in the player's stats. Other objects of a type the player holds add BuildScore
                // without a stats entry.
                player.Score = checked(player.Score + buyingUnitType.BuildScore);
                player.Stats.LogBuiltShip(Type);
            }
            else if (player != null && player.UnitTypes.ContainsKey(Type))
            {
                ForegroundUnitType builtUnitType = player.UnitTypes[Type];
                player.Score = checked(player.Score + builtUnitType.BuildScore);
            }
            // For non-AI owners outside chart export, whether buying or not, ship caps apply
            // unless IgnoreCaps is set. Below ShipLevel 5, disabled ship types are refused, and so
            // are bonus types the player has not unlocked unless the type is a mercenary ship.
            // IgnoreDisabled skips both of these checks.
            if (player != null && player.Type != PlayerType.AI && !this.IsExportingUnitRelativeChart && player.UnitTypes.ContainsKey(Type))
            {
                ForegroundUnitType humanUnitType = this.players[PlayerNumber].UnitTypes[Type];
                if (!IgnoreCaps && humanUnitType.ShipCapRemaining <= 0 && this.Options.UseShipCap)
                {
                    return null;
                }
                if (!IgnoreDisabled && humanUnitType.ShipLevel < 5)
                {
                    if (DatabaseContent.IsShipTypeDisabled(humanUnitType.ShipType, false, false))
                    {
                        return null;
                    }
                    if (DatabaseContent.BonusShipTypeDictionary.ContainsKey(humanUnitType.ShipType) && !player.UnlockedBonusShipTypes.ContainsKey(humanUnitType.ShipType) && !humanUnitType.IsMercenaryShip)
                    {
                        return null;
                    }
                }
            }
            // A type the player holds no data for can't become a unit (its setup throws on it), so
            // it is refused like a purchase of a type the player lacks.
            if (player != null && !player.UnitTypes.ContainsKey(Type))
            {
                return null;
            }
            // X and Y here may already have been moved to a resource or an attachment point.
            ForegroundObject newObject = new ForegroundObject(FGObjectNumber, X, Y, PlayerNumber, Type, AStatus, true, null);
            // A module found above is linked both ways: the parent's slot points to it, and it
            // points back to the parent.
            if (parentShip != null && slotIndex != -1)
            {
                parentShip.Modules[slotIndex] = newObject;
                newObject.ParentShip = parentShip;
            }
            // This uses IsPlayerBuying, so AI purchases get these effects too. Directly placed
            // units start self-building and play the placement sound for the local player. Other
            // units start fully faded out unless all their processing is skipped.
            if (IsPlayerBuying)
            {
                if (newObject.UnitData.BuiltViaDirectPlacement)
                {
                    newObject.IsSelfBuilding = true;
                    if (newObject.PlayerNumber == this.LocalPlayerNumber)
                    {
                        if (PlaySound)
                        {
                            this.PlaySound("ShipPlacement", SoundType.Interface);
                        }
                    }
                }
                else if (!newObject.UnitData.IsAllProcessingSkipped)
                {
                    newObject.FadeInAmount = 0;
                }
            }
            // The planet is set before LocationCenter is assigned. A point that Mat.IsPointEmpty
            // reports as empty is replaced with Mat.DefaultNonEmptyPoint, so the object never
            // keeps such a location.
            newObject.SetCurrentPlanet(Planet, true, true);
            newObject.LocationCenter = ZenmevelPoint.Create(X, Y);
            if (Mat.IsPointEmpty(newObject.LocationCenter))
            {
                newObject.LocationCenter = Mat.DefaultNonEmptyPoint;
            }
            // Remains never collide, and objects with all processing skipped are checked at once
            // instead of being scheduled. Exo shields are attached to the unit found during
            // placement, or to null if those checks were skipped, and always go through collision
            // detection.
            if (newObject.UnitData.ShipType == ShipType.Remains)
            {
                SkipCollisionDetection = true;
            }
            else if (newObject.UnitData.IsAllProcessingSkipped)
            {
                ScheduleCollisionDetection = false;
            }
            if (newObject.UnitData.ExoShieldTypes.Count > 0)
            {
                newObject.SetGuardingObject(collidingObject, false);
                SkipCollisionDetection = false;
            }
            // When detection is skipped, the object is marked as already settled. Otherwise an
            // unscheduled object runs collision detection now, passing isHumanBuying and whether
            // its owner is non-AI. When detection is scheduled, neither step runs here.
            if (SkipCollisionDetection)
            {
                newObject.IsSettledAtLocation = true;
            }
            else if (!ScheduleCollisionDetection)
            {
                newObject.RunCollisionDetection(isHumanBuying, true, newObject.Player != null && newObject.Player.Type != PlayerType.AI);
            }
            // Objects that are AI-owned, or given a non-default ActionStatus, get their modules
            // requested through AddModulesForDefaultConfiguation if they have a player, a planet
            // and default module configurations.
            newObject.IsAIRefreshNeeded = true;
            if (newObject != null && newObject.Player != null && newObject.CurrentPlanet != null)
            {
                if (newObject.Player.Type == PlayerType.AI || newObject.ActionStatus != default(AIWar.ActionStatus))
                {
                    if (newObject.UnitData.DifficultyLevelToDefaultConfigurationListMappings != null)
                    {
                        this.AddModulesForDefaultConfiguation(newObject);
                    }
                }
            }
            // Registration happens last, so any refusal above leaves the registry and counts
            // unchanged.
            return this.AddFgObject(newObject);
        }
        /// <summary>
        /// Registers an object with a non-negative FGObjectNumber: it is stored in the registry
        /// (replacing any entry with the same number), counted in GlobalShipCount and added to its
        /// owner. Objects with negative numbers are returned without being registered.
        /// </summary>
        public ForegroundObject AddFgObject(ForegroundObject obj)
        {
            if (obj.FGObjectNumber >= 0)
            {
                this.globalFgObjectsInternal[obj.FGObjectNumber] = obj;
                this.GlobalShipCount = checked(this.GlobalShipCount + 1);
                this.players[obj.PlayerNumber].AddShip(obj);
            }
            return obj;
        }
        /// <summary>
        /// Requests the modules of one randomly chosen template for the highest configured
        /// difficulty that does not exceed the owner's AIDifficulty. Example: keys 2, 5 and 7 with
        /// AIDifficulty 6 pick 5. If no key is above zero and within range, bestDifficulty stays
        /// Mat.Zero, and templates are used only when the mapping has a zero key.
        /// </summary>
        public void AddModulesForDefaultConfiguation(ForegroundObject obj)
        {
            FInt bestDifficulty = Mat.Zero;
            foreach (FInt difficulty in obj.UnitData.DifficultyLevelToDefaultConfigurationListMappings.Keys)
            {
                if (difficulty > bestDifficulty && difficulty <= obj.Player.AIDifficulty)
                {
                    bestDifficulty = difficulty;
                }
            }
            GameCommand gameCommand;
            if (obj.UnitData.DifficultyLevelToDefaultConfigurationListMappings.ContainsKey(bestDifficulty))
            {
                int[] templateIndices = obj.UnitData.DifficultyLevelToDefaultConfigurationListMappings[bestDifficulty];
                // Picks one entry from the listed template indices with Game.Instance.GameRandom,
                // which must be non-null at this point.
                int templateIndex = templateIndices[Game.Instance.GameRandom.Next(0, templateIndices.Length)];
                ModularShipTemplate modularShipTemplate = obj.UnitData.ModularShipTemplates[templateIndex];
                foreach (ForegroundObjectType moduleType in modularShipTemplate.ModuleTypes)
                {
                    // ForegroundObjectType.None marks an empty slot in the template and is
                    // skipped. Every other module becomes an AIBuyShip command request rather than
                    // a direct AddFgObject call. The filled values are, in order: -1, the module
                    // type as an int, the owner, the planet number, the ship's center X and Y, and
                    // -1.
                    if (moduleType != ForegroundObjectType.None)
                    {
                        gameCommand = GameCommand.Create(GameCommandType.AIBuyShip, false);
                        gameCommand.Fill(new object[]
                        {
                            -1, 
                            (int)moduleType, 
                            obj.PlayerNumber, 
                            obj.CurrentPlanet.PlanetNumber, 
                            obj.LocationCenter.X, 
                            obj.LocationCenter.Y, 
                            -1
                        });
                        Game.Instance.RequestGameCommand(gameCommand);
                    }
                }
            }
        }
        /// <summary>
        /// Unregisters and destroys a foreground object. Null or already removed objects are
        /// ignored, so repeated calls do nothing more.
        /// </summary>
        public void RemoveFgObject(ForegroundObject obj, bool TriggerEvents)
        {
            if (obj == null || obj.HasBeenRemoved)
            {
                return;
            }
            if (obj.FGObjectNumber >= 0)
            {
                // A numbered object missing from the registry is left untouched, including its
                // health and cleanup. A registered one is removed, reported to the AI loop as a
                // RemoveUnit command, subtracted from GlobalShipCount and taken off its player.
                if (!this.globalFgObjectsInternal.ContainsKey(obj.FGObjectNumber))
                {
                    return;
                }
                this.globalFgObjectsInternal.Remove(obj.FGObjectNumber);
                AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.RemoveUnit, obj.FGObjectNumber));
                this.GlobalShipCount = checked(this.GlobalShipCount - 1);
                this.players[obj.PlayerNumber].RemoveShip(obj);
            }
            // Health is set to 0 before RemovalEventCleanup runs with TriggerEvents. Objects with
            // negative numbers reach this point without any registry change.
            obj.SetHealth(0, false, false, null);
            obj.RemovalEventCleanup(TriggerEvents);
        }
        /// <summary>
        /// Only constructs the OtherObject; this method records it in no list.
        /// </summary>
        public OtherObject AddOtherObject(int CenterX, int CenterY, Planet Planet, ForegroundObjectType Type)
        {
            return new OtherObject(CenterX, CenterY, Planet, Type);
        }
        /// <summary>
        /// Runs removal cleanup, then passes the object to DatabaseContent.ReplaceReusableObject.
        /// Null or already removed objects are ignored.
        /// </summary>
        public void RemoveOtherObject(OtherObject obj)
        {
            if (obj == null || obj.HasBeenRemoved)
            {
                return;
            }
            obj.RemovalEventCleanup();
            DatabaseContent.ReplaceReusableObject(obj);
        }
    }
