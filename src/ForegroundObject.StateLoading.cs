/*
 * Rebuilds a ForegroundObject from a saved state string made of '|'-separated segments. Each
 * segment starts with a two-digit numeric prefix that says which field the rest of the segment
 * fills. ReadStateString reads the segments in order. Segment 00 assigns identity, type, owner and
 * planet, runs the AI type upgrade and the unused-type removal checks, and initializes position.
 * Later segments such as 04, 42 and 43 rely on what 00 set. FgVersion selects older encodings for
 * some values, and versions below 1 go to ReadStateStringOld. After the last segment, derived
 * flags are set (settledness, force field, colour, home-planet marks). The method returns false
 * when the string is empty or the object should be dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using Ionic.Zlib;
using UnityEngine;
using System.Xml.Serialization;

public partial class ForegroundObject
{
    #region Reading StateString
    /// <summary>
    /// Returns true when the object was loaded, and false when there is nothing to load or a
    /// removal check says to discard it. Example string "0012:100:200:3:7:1:50|04250|06" works like
    /// this. Segment 00 sets object 12 at (100,200) on planet 3, with type 7, player 1 and
    /// existed-since second 50. Segment 04 sets health 250. Segment 06 marks the object as
    /// self-building. Any parse failure is thrown, not returned.
    /// </summary>
    public bool ReadStateString(string StateString, int FgVersion)
    {
        // An empty string is treated as "nothing to load" and returns false before any field is
        // assigned.
        if (StateString == string.Empty)
        {
            return false;
        }

        // Saves below version 1 use a different layout, so none of the prefix parsing below
        // applies to them.
        if (FgVersion < 1)
        {
            return ReadStateStringOld(StateString);
        }

        // Set in segment 00 and read in segment 04. Health is replaced by the upgraded type's max
        // health only when 00 comes before 04 in the string.
        bool isUpgraded = false;
        // A trailing '|' produces an empty last element, which the length check below skips.
        string[] lineArray = StateString.Split('|');
        string prefix;
        // Declared outside the loop so the catch block can include the current segment's data in
        // its message.
        string data = string.Empty;
        string[] dataArray = null;
        foreach (string line in lineArray)
        {
            try
            {
                // Any segment shorter than two characters has no full prefix and is ignored. A
                // flag segment such as "06" is exactly two characters long and passes with empty
                // data.
                if (line.Length < 2)
                {
                    continue;//can happen at end
                }
                else
                {
                    // Example: "04250" splits into prefix "04" and data "250". "06" splits into
                    // prefix "06" and an empty data string.
                    prefix = line.Substring(0, 2);
                    data = line.Substring(2);
                    dataArray = null;
                    int numberPrefix;
                    // The prefix must parse as an integer; otherwise this throws, and the catch
                    // below wraps the error with the segment text.
                    if (!int.TryParse(prefix, out numberPrefix))
                    {
                        throw new Exception("Non-numeric prefix '" + prefix + "'");
                    }
                    // Most cases parse their data into one field. Presence-only cases (06, 12, 21,
                    // 23, 24, 25, 30, 37, 44, 46) ignore the data and set a flag to true, while 09
                    // instead sets IsBuyQueueEnabled to false.
                    switch (numberPrefix)
                    {
                        case 00: //00 --> FGNumber:X:Y:PlanetNumber:Type:PlayerNumber Existed since game second
                            // Seven colon-separated fields are read by index: object number, X, Y,
                            // planet number, type, player number, existed-since second. A missing
                            // field throws and aborts the load.
                            dataArray = data.Split(':');
                            FGObjectNumber = Convert.ToInt32(dataArray[0]);
                            int X = Convert.ToInt32(dataArray[1]);
                            int Y = Convert.ToInt32(dataArray[2]);
                            int PlanetNumber = Convert.ToInt32(dataArray[3]);
                            // A negative planet number means no planet. Any other value indexes
                            // Game.Instance.planets directly.
                            LoadedPlanet = PlanetNumber < 0 ? null : Game.Instance.planets[PlanetNumber];
                            Type = (ForegroundObjectType)Convert.ToInt32(dataArray[4]);
                            PlayerNumber = Convert.ToInt32(dataArray[5]);
                            ExistedSinceGameSecond = Convert.ToInt32(dataArray[6]);
                            // The upgrade check runs first, once Type and PlayerNumber are
                            // assigned. When it changes the type, both removal checks are skipped,
                            // so an upgraded AI object is always kept. Each removal check returns
                            // false at once for the other kind of player, so at most one of them
                            // can discard the object.
                            isUpgraded = CheckAIUpgradeOnLoad(LoadedPlanet);
                            if (!isUpgraded)
                            {
                                if (CheckAIRemoveUnusedFGTypeOnLoad())
                                {
                                    // Returning here ends the load with false. Fields already
                                    // assigned from this segment stay as they are.
                                    return false;
                                }

                                if (CheckNonAIRemoveUnusedFGTypeOnLoad(LoadedPlanet))
                                {
                                    return false;
                                }
                            }
                            // Called only after any type upgrade, so it receives the final Type.
                            InitializeDependentVariables(X, Y);
                            // For saves below version 2, the centre is shifted by the image half
                            // size on both axes. With a half size of 32, a centre at (100,200)
                            // becomes (132,232).
                            if (FgVersion < 2)
                            {
                                locationCenter.X += Animator.Image.ImageHalfSize;
                                locationCenter.Y += Animator.Image.ImageHalfSize;
                            }
                            // For saves below version 5, units whose data begins as a planetary
                            // roamer get that behavior. A later 20 segment in the same string
                            // still overrides it.
                            if (FgVersion < 5 && UnitData != null && UnitData.BeginsAsPlanetaryRoamer)
                            {
                                AIBehaviorType = AIBehaviorType.PlantaryRoamer;
                            }

                            // On a planet, a centre that Mat reports as empty is replaced with
                            // Mat.DefaultNonEmptyPoint.
                            if (LoadedPlanet != null && Mat.IsPointEmpty( LocationCenter ) )
                            {
                                LocationCenter = Mat.DefaultNonEmptyPoint;
                            }
                            break;
                        // Only the number is stored here. This method does no lookup for it; the
                        // same holds for segments 14, 15, 16, 31, 32 and 34.
                        case 01: //01 --> Loaded Guarding FGObjectNumber
                            LoadedGuardingObjectNumber = Convert.ToInt32(data);
                            break;
                        case 02: //02 --> Cloaking
                            dataArray = data.Split(':');
                            // From version 4 the two values are used as stored. Older saves are
                            // divided by 20 with integer truncation, so 130 becomes 6.
                            if (FgVersion >= 4)
                            {
                                CloakingPartialSeconds = Convert.ToInt32(dataArray[0]);
                                CloakingRechargeSeconds = Convert.ToInt32(dataArray[1]);
                            }
                            else
                            {
                                CloakingPartialSeconds = Convert.ToInt32(dataArray[0]) / 20;
                                CloakingRechargeSeconds = Convert.ToInt32(dataArray[1]) / 20;
                            }
                            break;
                        case 03: //03 --> RotationRadians
                            RotationRadians = FInt.Create(Convert.ToInt64(data), false);
                            break;
                        case 04: //04 --> CurrentHealth
                            // When 00 remapped the type, the saved health is discarded and the
                            // object starts at the new type's UnitData.MaxHealth.
                            if (isUpgraded)
                            {//throw out the old health, used updated max health
                                SetHealth(UnitData.MaxHealth, false, false, null);
                            }
                            else
                            {
                                SetHealth(Convert.ToInt32(data), false, false, null);
                            }
                            break;
                        case 05: //05 -->  Recharge Seconds
                            // Uses the same version rule as cloaking: below version 4 the value is
                            // divided by 20 and truncated.
                            if (FgVersion >= 4)
                            {
                                RechargeSeconds = Convert.ToInt32(data);
                            }
                            else
                            {
                                RechargeSeconds = Convert.ToInt32(data) / 20;
                            }
                            // Both recharge values start equal after loading, whichever encoding
                            // was used.
                            FullRechargeSeconds = RechargeSeconds;
                            break;
                        case 06: //06 --> Is Self Building                            
                            IsSelfBuilding = true;
                            break;
                        case 07: //07 --> Stored Build Resources
                            // Before version 6 a single value is passed as both resource arguments
                            // and build points are reset to 0. From version 6 the data is
                            // "points:resourceA:resourceB".
                            if (FgVersion < 6)
                            {
                                FInt mineral = FInt.Create(Convert.ToInt64(data), false);
                                SetStoredBuildResources(mineral, mineral, false);
                                InternalBuildPoints = 0;
                            }
                            else
                            {
                                dataArray = data.Split(':');
                                InternalBuildPoints = Convert.ToInt32(dataArray[0]);
                                SetStoredBuildResources(FInt.Create(Convert.ToInt64(dataArray[1]), false), FInt.Create(Convert.ToInt64(dataArray[2]), false), false);
                            }
                            break;
                        case 08: //08 --> Next Build Type;
                            NextBuildType = (ForegroundObjectType)Convert.ToInt32(data);                            
                            break;
                        case 09: //09 --> IsBuyQueueEnabled False
                            IsBuyQueueEnabled = false;
                            break;
                        case 10: //10 --> Buy Queue Loaded state
                            dataArray = data.Split(':');
                            // Any existing queue is replaced. Entries for which ReadCommaString
                            // returns null are dropped, so the loaded queue can be shorter than
                            // the number of fields.
                            BuyQueue = new List<BuyQueueItem>();
                            foreach (string buyLine in dataArray)
                            {
                                BuyQueueItem item = BuyQueueItem.ReadCommaString(this, buyLine);
                                if (item != null)
                                {
                                    BuyQueue.Add(item);
                                }
                            }
                            break;
                        case 11: //11 --> My Control Groups
                            dataArray = data.Split(':');
                            if (dataArray.Length > 0)
                            {
                                // The tracker is created only when missing. Each listed index is
                                // set to true, and indices already set are not cleared.
                                if (ControlGroup == null)
                                {
                                    ControlGroup = new ControlGroupTracker(this);
                                }
                                for (int j = 0; j < dataArray.Length; j++)
                                {
                                    ControlGroup[Convert.ToInt32(dataArray[j])] = true;
                                }
                            }
                            break;
                        case 12: //12 --> Buy Queue Is Looping
                            IsBuyQueueLooping = true;
                            break;
                        case 13: //13 --> Gather Point
                            dataArray = data.Split(':');
                            // Data is "x:y".
                            GatherPoint = ZenmevelPoint.Create(Convert.ToInt32(dataArray[0]), Convert.ToInt32(dataArray[1]));
                            break;
                        case 14: //14 --> Loaded object to kill (for guards for instance)
                            LoadedObjectToKillNumber = Convert.ToInt32(data);
                            break;
                        case 15://15 --> Loaded object to assist (for guard protectors for instance)
                            LoadedObjectToAssistNumber = Convert.ToInt32(data);
                            break;
                        case 16: //16 --> Loaded object to keep in tractor beam
                            dataArray = data.Split(':');
                            // The array gets one slot per colon field. Empty data yields one empty
                            // field, and Convert.ToInt32 throws on it, which aborts the load.
                            LoadedTractorBeamObjects = new int[dataArray.Length];
                            for (int j = 0; j < dataArray.Length; j++)
                            {
                                LoadedTractorBeamObjects[j] = Convert.ToInt32(dataArray[j]);
                            }
                            break;
                        case 17: //17 --> LastShotFiredGameSecond
                            LastShotFiredGameSecond = Convert.ToInt32(data);
                            break;
                        case 18: //18 --> LastAngeredGameSecond
                            LastAngeredGameSecond = Convert.ToInt32(data);
                            break;
                        case 19: //19 --> MoveDestination and Move Destination Vector
                            dataArray = data.Split(':');
                            // Only the first two fields, x and y, are read from this segment.
                            ZenmevelPoint Destination = ZenmevelPoint.Create( Convert.ToInt32( dataArray[0] ), Convert.ToInt32( dataArray[1] ) );
                            SetDestinationInner(Destination, false);
                            // Set after SetDestinationInner, so the loaded destination is marked
                            // as already checked.
                            HasCheckedDestination = true;
                            break;
                        case 20: //20 --> AIBehaviorType
                            // Empty data selects SpecialForces instead of a numbered behavior.
                            if (data.Length > 0)
                            {
                                this.AIBehaviorType = (AIBehaviorType)Convert.ToInt32(data);
                            }
                            else
                            {
                                AIBehaviorType = AIBehaviorType.SpecialForces;
                            }
                            break;
                        case 21://21 --> IsDestinationAIBlocking
                            IsDestinationAIBlocking = true;
                            break;
                        case 22://22 --> EngineDamage
                            EngineDamage = Convert.ToInt32(data);
                            break;
                        case 23://23 --> SettledLocation
                            IsSettledAtLocation = true;
                            break;
                        case 24://24 --> Attack Moving
                            IsAttackMoving = true;
                            break;
                        case 25://25 --> Destination set by player
                            IsDestinationSetByPlayer = true;
                            break;
                        case 26: //26 --> AttackMovePoint
                            dataArray = data.Split(':');
                            AttackMovePoint = ZenmevelPoint.Create(Convert.ToInt32(dataArray[0]), Convert.ToInt32(dataArray[1]));
                            break;
                        case 27: //27 --> LoadedUnitCommands
                            dataArray = data.Split(':');
                            if (dataArray.Length > 0)
                            {
                                // Each colon field is decoded on its own by
                                // UnitCommand.CreateFromStateString, in saved order.
                                LoadedUnitCommands = new UnitCommand[dataArray.Length];
                                for (int j = 0; j < dataArray.Length; j++)
                                {
                                    LoadedUnitCommands[j] = UnitCommand.CreateFromStateString(dataArray[j]);
                                }
                            }
                            break;
                        case 28://28 --> ParalysisSeconds
                            // Uses the same version-4 rule as cloaking and recharge: older values
                            // are divided by 20.
                            if (FgVersion >= 4)
                            {
                                ParalysisSeconds = Convert.ToInt32(data);
                            }
                            else
                            {
                                ParalysisSeconds = Convert.ToInt32(data) / 20;
                            }
                            break;
                        case 29: //29 --> OverridingSpeed
                            OverridingSpeed = Convert.ToInt32(data);
                            break;
                        case 30:
                            IsFreeRoaming = true;
                            break;
                        case 31: //31 --> LoadedTransportObjects
                            dataArray = data.Split(':');
                            LoadedTransportObjects = new int[dataArray.Length];
                            for (int j = 0; j < dataArray.Length; j++)
                            {
                                LoadedTransportObjects[j] = Convert.ToInt32(dataArray[j]);
                            }
                            break;
                        case 32: //32 --> Transport - Loaded object to unload (for guards for instance)
                            LoadedObjectToTransportNumber = Convert.ToInt32(data);
                            break;
                        case 33:
                            dataArray = data.Split(':');
                            WaitPoint = ZenmevelPoint.Create( Convert.ToInt32( dataArray[0] ), Convert.ToInt32( dataArray[1] ) );
                            break;
                        case 34://34 --> NextBuildFGObjectNumber
                            NextBuildFGObjectNumber = Convert.ToInt32(data);
                            break;
                        case 35://35 --> PreferredTargetType
                            // Goes through SetPreferredTargetType rather than assigning a field
                            // directly.
                            SetPreferredTargetType((ForegroundObjectType)Convert.ToInt32(data));
                            break;
                        case 36://36 --> ActionStatus
                            ActionStatus = (ActionStatus)Convert.ToInt32(data);
                            break;
                        case 37:
                            ToBeRegeneratedOnAnotherPlanet = true;
                            break;
                        case 38:
                            LastPerPlanetTimerStarted = Convert.ToInt32(data);
                            break;
                        case 39:
                            InvisibilityCloakFailCount = Convert.ToInt32(data);
                            break;
                        case 40:
                            dataArray = data.Split(':');
                            FormationOffsetX = Convert.ToInt32(dataArray[0]);
                            FormationOffsetY = Convert.ToInt32(dataArray[1]);
                            break;
                        case 41://no longer used!
                            break;
                        case 42: //42 --> ShipAttachmentPointToFGObjectMappings
                            // Reads UnitData, so it depends on Type already being set by segment
                            // 00. Units without attachment points ignore this segment entirely.
                            if (UnitData.ShipAttachmentPoints != null && UnitData.ShipAttachmentPoints.Length > 0)
                            {
                                dataArray = data.Split(':');
                                // The mapping array and Modules are allocated together, both sized
                                // to the attachment point count, and only when the mapping array
                                // is still null.
                                if (LoadingState_ShipAttachmentPointToFGObjectMappings == null)
                                {
                                    LoadingState_ShipAttachmentPointToFGObjectMappings = new int[UnitData.ShipAttachmentPoints.Length];
                                    Modules = new ForegroundObject[UnitData.ShipAttachmentPoints.Length];
                                }
                                // Every slot is reset to -1 before parsing, so slots with no data
                                // or a SERIALIZED_NULL field stay -1. With three points and data
                                // "17:" + SERIALIZED_NULL + ":22", the result is [17, -1, 22].
                                // More fields than points throws.
                                for (int j = 0; j < UnitData.ShipAttachmentPoints.Length; j++)
                                {
                                    LoadingState_ShipAttachmentPointToFGObjectMappings[j] = -1;
                                }
                                for (int j = 0; j < dataArray.Length; j++)
                                {
                                    if (dataArray[j] != SERIALIZED_NULL)
                                    {
                                        LoadingState_ShipAttachmentPointToFGObjectMappings[j] = Convert.ToInt32(dataArray[j]);
                                    }
                                }
                            }
                            break;
                        case 43://43 --> LastModuleTypeToAttachmentPointMappings
                            // Like 42, this depends on UnitData, but slots are not reset first.
                            // Slots beyond the parsed fields keep their earlier value, which is
                            // the enum's zero value on a new array.
                            if (UnitData.ShipAttachmentPoints != null && UnitData.ShipAttachmentPoints.Length > 0)
                            {
                                dataArray = data.Split(':');
                                if (LastModuleTypeToAttachmentPointMappings == null)
                                {
                                    LastModuleTypeToAttachmentPointMappings = new ForegroundObjectType[UnitData.ShipAttachmentPoints.Length];
                                }
                                for (int j = 0; j < dataArray.Length; j++)
                                {
                                    LastModuleTypeToAttachmentPointMappings[j] = (ForegroundObjectType)Convert.ToInt32(dataArray[j]);
                                }
                            }
                            break;
                        case 44:// --> Unloading
                            Unloading = true;
                            break;
                            
                        case 45:// --> LastTransportUnloadGameSecond
                            LastTransportUnloadGameSecond = Convert.ToInt32(data);
                            break;
                        case 46:// --> LoadedGuardingIsObjectCoordinator
                            LoadedGuardingIsObjectCoordinator = true;
                            break;
                        case 47:// --> SubroutineType
                            SubroutineType = (AISubroutineType)Convert.ToInt32(data);
                            break;
                        case 48:// --> SubroutineMissions
                            // Every colon field becomes a mission, including empty ones. This
                            // differs from 50 and 52, which skip empty fields.
                            SubroutineMissions = new List<AISubroutineMissionDescription>();
                            dataArray = data.Split(':');
                            foreach (string buyLine in dataArray)
                            {
                                SubroutineMissions.Add(new AISubroutineMissionDescription(buyLine));
                            }
                            break;
                        case 49:// SubroutineMaturityExperiencePoints
                            SubroutineMaturityExperiencePoints = Convert.ToInt32(data);
                            break;
                        case 50:// BarracksContainedUnits
                            dataArray = data.Split(':');
                            // The list is always replaced. Empty fields are skipped, so empty data
                            // gives an empty list.
                            BarracksContainedUnits = new List<ForegroundObjectType>();
                            foreach (string buyLine in dataArray)
                            {
                                if (buyLine == string.Empty)
                                {
                                    continue;
                                }
                                ForegroundObjectType type = (ForegroundObjectType)Convert.ToInt32(buyLine);
                                BarracksContainedUnits.Add(type);
                            }
                            break;
                        case 51:// LastDamagedByMineGameSecond
                            LastDamagedByMineGameSecond = Convert.ToInt32(data);
                            break;
                        case 52:// TransportUnloadQueue
                            dataArray = data.Split(':');
                            // Each non-empty field has the form "type,quantity". For example,
                            // "5,3:9,1" yields two items, type 5 with quantity 3 and type 9 with
                            // quantity 1.
                            TransportUnloadQueue = new List<TransportUnloadQueueItem>();
                            foreach (string buyLine in dataArray)
                            {
                                if (buyLine == string.Empty)
                                {
                                    continue;
                                }
                                string[] commaArray = buyLine.Split(',');
                                ForegroundObjectType type = (ForegroundObjectType)Convert.ToInt32(commaArray[0]);
                                int quantity = Convert.ToInt32(commaArray[1]);
                                TransportUnloadQueue.Add(new TransportUnloadQueueItem(type, quantity));
                            }
                            break;
                        default:
                            // An unrecognised number throws, which makes any unknown segment abort
                            // the whole load.
                            throw new Exception("Unknown prefix '" + prefix + "'");
                    }
                }
            }
            catch (Exception e)
            {
                // The new exception carries the segment, its data and the original error text in
                // its message, not as an inner exception. A failure in any one segment stops the
                // load.
                throw new Exception(line + "\n" + data + "\n" + e.ToString());
            }
        }


        #region Setup State from Prefix Variables

        // Units that cannot move start settled. For AI-owned units, the check below can still
        // clear this unless AbsolutelyShouldNotMoveOnLoad is set.
        if (UnitData.MoveSpeed <= 0)
        {
            IsSettledAtLocation = true;
        }

        // The force field starts on when the type creates one or has exo-shield types, provided
        // the object is not self-building and is not fully cloaked.
        if ((UnitData.CreatesForceField || UnitData.ExoShieldTypes.Count > 0) && !IsSelfBuilding && CloakingLevel != CloakingLevel.Full)
        {
            IsForceFieldOn = true;
        }

        if (ActionStatus == ActionStatus.MinorFaction)
        {
            PlayerColor = ColorMath.White;
        }

        // Home command stations mark their planet as this player's home and as originally a home
        // planet. CheckAIUpgradeOnLoad reads WasOriginallyHomePlanet and PlayerHomePlanet, so only
        // objects loaded after the station see these marks.
        if (LoadedPlanet != null)
        {
            switch (Type)
            {
                case ForegroundObjectType.OrbitalCommandStationHome:
                case ForegroundObjectType.AIHomeCommandStation:
                    LoadedPlanet.PlayerHomePlanet = PlayerNumber;
                    LoadedPlanet.WasOriginallyHomePlanet = true;
                    break;
                default:
                    break;
            }
        }

        // AI-owned units are unsettled after loading, even when segment 23 or the speed check
        // above settled them, unless UnitData says they should not move.
        if (this.Player != null && this.Player.Type == PlayerType.AI && !UnitData.AbsolutelyShouldNotMoveOnLoad )
        {
            IsSettledAtLocation = false;
        }

        #endregion Setup State from Prefix Variables

        return true;
    }


    /// <summary>
    /// For non-AI players, returns true when the object should be discarded. Control-node types are
    /// not kept as objects. They are converted into player settings: boolean settings are set to
    /// true, and counters grow by one per node, so two AutoBuildEngineerI nodes give a count of 2.
    /// Per-planet nodes update that planet's settings. Other types are discarded when they are not
    /// flagged as player units.
    /// </summary>
    private bool CheckNonAIRemoveUnusedFGTypeOnLoad( Planet PlanetToBe ) {
        if (this.Player.Type == PlayerType.AI) {
            return false;
        }
        PlayerPlanetSettings settingsPlanetToBe = null;
        // For any non-AI object on a planet, a settings entry for that planet is created when
        // missing, even when the object is not a per-planet control node.
        if (PlanetToBe != null) {
            if ( !this.Player.PerPlanetSettings.ContainsKey( PlanetToBe.PlanetNumber ) ) {
                this.Player.PerPlanetSettings[PlanetToBe.PlanetNumber] = new PlayerPlanetSettings();
            }
            settingsPlanetToBe = this.Player.PerPlanetSettings[PlanetToBe.PlanetNumber];
        }
        switch ( this.Type ) {
            case ForegroundObjectType.UnusedControlNodeAllowTeamControlOfShips:
                this.Player.GalaxySettings.AllowTeamControlOfShips = true;
                return true;
            case ForegroundObjectType.UnusedControlNodeAutoBuildEngineerI:
                this.Player.GalaxySettings.AutoBuildEngineerI += 1;
                return true;
            case ForegroundObjectType.UnusedControlNodeAutoBuildEngineerII:
                this.Player.GalaxySettings.AutoBuildEngineerII += 1;
                return true;
            case ForegroundObjectType.UnusedControlNodeAutoBuildEngineerIII:
                this.Player.GalaxySettings.AutoBuildEngineerIII += 1;
                return true;
            case ForegroundObjectType.UnusedControlNodeAutoBuildRebuilders:
                this.Player.GalaxySettings.AutoBuildRebuilder += 1;
                return true;
            case ForegroundObjectType.UnusedControlNodeAutoFRDMilitary:
                this.Player.GalaxySettings.AutoFRDMilitary = true;
                return true;
            case ForegroundObjectType.UnusedControlNodeAutoFRDEngineers:
                this.Player.GalaxySettings.AutoFRDEngineers = true;
                return true;
            case ForegroundObjectType.UnusedControlNodeFRDLimitedTo80000:
                this.Player.GalaxySettings.FRDLimitedTo80000 = true;
                return true;
            case ForegroundObjectType.UnusedControlNodeEngineersDoNotAutoAssistAllies:
                this.Player.GalaxySettings.EngineersDoNotAutoAssistAllies = true;
                return true;
            case ForegroundObjectType.UnusedControlNodeEngineersDoNotAutoAssistQueues:
                this.Player.GalaxySettings.EngineersDoNotAutoAssistQueues = true;
                return true;
            case ForegroundObjectType.UnusedControlNodeMakeFormationOffsetsSticky:
                this.Player.GalaxySettings.MakeFormationOffsetsSticky = true;
                return true;
            case ForegroundObjectType.UnusedControlNodeNoEvadeBehaviorOnFriendlyPlanets:
                this.Player.GalaxySettings.NoEvadeBehaviorOnFriendlyPlanets = true;
                return true;
            case ForegroundObjectType.UnusedControlNodeMRSRepairedShipsStayAtMRS:
                this.Player.GalaxySettings.MRSRepairedShipsStayAtMRS = true;
                return true;
            case ForegroundObjectType.UnusedControlNodeEngineersPreferNonMilitary:
                this.Player.GalaxySettings.EngineersPreferNonMilitary = true;
                return true;
            case ForegroundObjectType.UnusedControlNodeDisableAutoManufactoryManagement:
                this.Player.GalaxySettings.DisableAutoManufactoryManagement = true;
                return true;
            case ForegroundObjectType.UnusedControlNodeSniperFocusFire:
                this.Player.GalaxySettings.SniperFocusFire = true;
                return true;
            case ForegroundObjectType.UnusedControlNodeNonSniperFocusFire:
                this.Player.GalaxySettings.NonSniperFocusFire = true;
                return true;
            case ForegroundObjectType.UnusedControlNodeNoRallyingToAlliedRallyPost:
                this.Player.GalaxySettings.NoRallyingToAlliedRallyPost = true;
                return true;
            case ForegroundObjectType.UnusedControlNodeReclaimedShipsRallyToRallyPost:
                this.Player.GalaxySettings.ReclaimedShipsRallyToRallyPost = true;
                return true;
            case ForegroundObjectType.UnusedControlNodeEngineersDoNotAutoAssistLowPowerShips:
                this.Player.GalaxySettings.EngineersDoNotAutoAssistLowPowerShips = true;
                return true;

            // Per planet defaults
            case ForegroundObjectType.UnusedControlNode_SinglePlanet_AutoBuildEngineerI:
                // Without a planet the node has no effect but is still discarded.
                if ( settingsPlanetToBe != null ) {
                    settingsPlanetToBe.AutoBuildEngineerI += 1;
                }
                return true;
            case ForegroundObjectType.UnusedControlNode_SinglePlanet_AutoBuildEngineerII:
                if ( settingsPlanetToBe != null ) {
                    settingsPlanetToBe.AutoBuildEngineerII += 1;
                }
                return true;
            case ForegroundObjectType.UnusedControlNode_SinglePlanet_AutoBuildEngineerIII:
                if ( settingsPlanetToBe != null ) {
                    settingsPlanetToBe.AutoBuildEngineerIII += 1;
                }
                return true;
            case ForegroundObjectType.UnusedControlNode_SinglePlanet_AutoBuildRebuilders:
                if ( settingsPlanetToBe != null ) {
                    settingsPlanetToBe.AutoBuildRebuilder += 1;
                }
                return true;
            default:
                // FgObjectIsPlayerUnit is indexed by the numeric type value.
                if ( !DatabaseContent.FgObjectIsPlayerUnit[(int)this.Type] ) {
                    return true;
                }
                return false;
        }
    }
    /// <summary>
    /// For AI players, returns true when the object should be discarded. That covers the listed
    /// turret types and turret remains, plus any type not flagged as a player unit. For non-AI
    /// players it always returns false.
    /// </summary>
    private bool CheckAIRemoveUnusedFGTypeOnLoad()
    {
        if (this.Player.Type != PlayerType.AI)
        {
            return false;
        }
        switch (Type)
        {
            case ForegroundObjectType.TurretRemains:
            case ForegroundObjectType.TurretIIRemains:
            case ForegroundObjectType.TurretIIIRemains:
            case ForegroundObjectType.SniperTurretRemains:
            case ForegroundObjectType.SpiderTurretRemains:
            case ForegroundObjectType.MLRSTurretRemains:
            case ForegroundObjectType.MLRSTurretIIRemains:
            case ForegroundObjectType.MLRSTurretIIIRemains:
            case ForegroundObjectType.MissileTurretRemains:
            case ForegroundObjectType.MissileTurretIIRemains:
            case ForegroundObjectType.MissileTurretIIIRemains:
            case ForegroundObjectType.LazerTurretRemains:
            case ForegroundObjectType.LazerTurretIIRemains:
            case ForegroundObjectType.LazerTurretIIIRemains:
            case ForegroundObjectType.LightningTurretRemains:
            case ForegroundObjectType.LightningTurretIIRemains:
            case ForegroundObjectType.LightningTurretIIIRemains:
            case ForegroundObjectType.CounterSniperTurretRemains:
            case ForegroundObjectType.CounterNegativeEnergyTurretRemains:
            case ForegroundObjectType.CounterMissileTurretRemains:
            case ForegroundObjectType.TractorBeamTurretRemains:
            case ForegroundObjectType.TractorBeamTurretIIRemains:
            case ForegroundObjectType.TractorBeamTurretIIIRemains:
            case ForegroundObjectType.GravitationalTurretRemains:
            case ForegroundObjectType.GravitationalTurretIIRemains:
            case ForegroundObjectType.GravitationalTurretIIIRemains:
            case ForegroundObjectType.TachyonBeamEmitterRemains:
            case ForegroundObjectType.StealthTachyonBeamEmitterRemains:
            case ForegroundObjectType.CoreTurretRemains:
            case ForegroundObjectType.HeavyBeamTurret:
            case ForegroundObjectType.HeavyBeamTurretII:
            case ForegroundObjectType.HeavyBeamTurretIII:
            case ForegroundObjectType.HeavyBeamTurretRemains:
            case ForegroundObjectType.HeavyBeamTurretIIRemains:
            case ForegroundObjectType.HeavyBeamTurretIIIRemains:
            case ForegroundObjectType.FlakTurret:
            case ForegroundObjectType.FlakTurretII:
            case ForegroundObjectType.FlakTurretIII:
            case ForegroundObjectType.FlakTurretRemains:
            case ForegroundObjectType.FlakTurretIIRemains:
            case ForegroundObjectType.FlakTurretIIIRemains:

            case ForegroundObjectType.MLRSTurretIII:
            case ForegroundObjectType.SpiderTurret:
            case ForegroundObjectType.MissileTurretII:
            case ForegroundObjectType.MissileTurretIII:
            case ForegroundObjectType.LazerTurretII:
            case ForegroundObjectType.LazerTurretIII:
            case ForegroundObjectType.TractorBeamTurretIII:
            case ForegroundObjectType.LightningTurretII:
            case ForegroundObjectType.LightningTurretIII:
            case ForegroundObjectType.GravitationalTurret:
            case ForegroundObjectType.GravitationalTurretII:
            case ForegroundObjectType.GravitationalTurretIII:

            case ForegroundObjectType.MLRSTurret:
            case ForegroundObjectType.MLRSTurretII:
            case ForegroundObjectType.TractorBeamTurretII:
            case ForegroundObjectType.CounterSniperTurret:
            case ForegroundObjectType.MissileTurret:
            case ForegroundObjectType.TractorBeamTurret:
            case ForegroundObjectType.TachyonBeamEmitter:
            case ForegroundObjectType.StealthTachyonBeamEmitter:
            case ForegroundObjectType.LightningTurret:
            case ForegroundObjectType.LazerTurret:
            case ForegroundObjectType.TurretII:
            case ForegroundObjectType.TurretIII:
            case ForegroundObjectType.Turret:
            case ForegroundObjectType.SniperTurret:
            case ForegroundObjectType.CounterMissileTurret:
            case ForegroundObjectType.CoreTurret:
            case ForegroundObjectType.CounterNegativeEnergyTurret:

                return true;
            default:
                if (!DatabaseContent.FgObjectIsPlayerUnit[(int)Type])
                {
                    return true;
                }
                return false;
        }
    }

    /// <summary>
    /// For AI-owned objects, maps some types to replacement types and returns true when the final
    /// Type differs from the loaded one. Segment 00 then skips the removal checks, and segment 04
    /// resets health to the new type's maximum. For non-AI owners it returns false without touching
    /// Type.
    /// </summary>
    private bool CheckAIUpgradeOnLoad(Planet PlanetToBe)
    {
        if (this.Player.Type != PlayerType.AI)
        {
            return false;
        }
        ForegroundObjectType Original = Type; 
        switch (Type)
        {
            case ForegroundObjectType.LightForceFieldGenerator:
                    Type = ForegroundObjectType.AIForceField;
                break;
            case ForegroundObjectType.ForceFieldGenerator:
                    Type = ForegroundObjectType.AIForceFieldII;
                break;
            case ForegroundObjectType.MobileForceFieldGenerator:
                    Type = ForegroundObjectType.AIForceFieldIII;
                break;
            // The plain AI station is the starting choice. A core AI planet raises it to tier III.
            // Otherwise the planet's original tech level decides: 1 or 2 keep the plain station, 3
            // gives tier II, and any other value, including 0, gives tier III.
            case ForegroundObjectType.OrbitalCommandStation:
                Type = ForegroundObjectType.OrbitalCommandStationAI;
                if ( PlanetToBe != null ) {
                    if ( PlanetToBe.IsCoreAIPlanet ) {
                        Type = ForegroundObjectType.OrbitalCommandStationIIIAI;
                    } else {
                        switch ( PlanetToBe.AIOriginalTechLevel ) {
                            case 1:case 2:
                                //normal
                                break;
                            case 3:
                                Type = ForegroundObjectType.OrbitalCommandStationIIAI;
                                break;
                            default:
                                Type = ForegroundObjectType.OrbitalCommandStationIIIAI;
                                break;
                        }
                    }
                }
                break;
            case ForegroundObjectType.ArmoredGolem:
                Type = ForegroundObjectType.ArmoredGolemAI;
                break;
            case ForegroundObjectType.ArtilleryGolem:
                Type = ForegroundObjectType.ArtilleryGolemAI;
                break;
            case ForegroundObjectType.BlackWidowGolem:
                Type = ForegroundObjectType.BlackWidowGolemAI;
                break;
            case ForegroundObjectType.RegeneratorGolem:
                Type = ForegroundObjectType.RegeneratorGolemAI;
                break;
            case ForegroundObjectType.BotnetGolem:
                Type = ForegroundObjectType.BotnetGolemAI;
                break;
            case ForegroundObjectType.UnusedCoreCommandStationOld:
                Type = ForegroundObjectType.AIHomeCommandStation;
                break;
            case ForegroundObjectType.UnusedCoreCommandPostOld:
            case ForegroundObjectType.UnusedCoreCommandPostStealthOld:
                {
                    List<ForegroundObjectType> types = Player.AIBuyCategoriesBase[ BuyCategory.AICoreGuardPosts ].SubTypes;
                    // The random generator is seeded with the object number, so the same saved
                    // object picks the same subtype from the list each time it loads.
                    this.Type = types[new MersenneTwister( this.FGObjectNumber ).Next( 0, types.Count )];
                    break;
                }
            case ForegroundObjectType.UnusedCommandPostOld:
            case ForegroundObjectType.UnusedStealthCommandPostOld:
                {//decide which one to choose by the planet's tech level
                    // The list is chosen in this order: a planet with a home player
                    // (PlayerHomePlanet of 0 or more) uses core guard posts, and a core AI planet
                    // uses tier V. Otherwise tech levels 2 to 5 choose the matching tier, and any
                    // other level uses tier I.
                    List<ForegroundObjectType> types = null;
                    if ( PlanetToBe.PlayerHomePlanet >= 0 ) {
                        types = Player.AIBuyCategoriesBase[ BuyCategory.AICoreGuardPosts ].SubTypes;
                    } else if ( PlanetToBe.IsCoreAIPlanet ) {
                        types = Player.AIBuyCategoriesBase[ BuyCategory.AIGuardPostsV ].SubTypes;
                    } else {
                        switch ( PlanetToBe.AIOriginalTechLevel ) {
                            case 2:
                                types = Player.AIBuyCategoriesBase[ BuyCategory.AIGuardPostsII ].SubTypes;
                                break;
                            case 3:
                                types = Player.AIBuyCategoriesBase[ BuyCategory.AIGuardPostsIII ].SubTypes;
                                break;
                            case 4:
                                types = Player.AIBuyCategoriesBase[ BuyCategory.AIGuardPostsIV ].SubTypes;
                                break;
                            case 5:
                                types = Player.AIBuyCategoriesBase[ BuyCategory.AIGuardPostsV ].SubTypes;
                                break;
                            default:
                                types = Player.AIBuyCategoriesBase[ BuyCategory.AIGuardPostsI ].SubTypes;
                                break;
                        }
                    }
                    this.Type = types[new MersenneTwister( this.FGObjectNumber ).Next( 0, types.Count )];
                    break;
                }
            case ForegroundObjectType.UnusedPermaMineOld:
                this.Type = ForegroundObjectType.Mine;
                break;
            default:
                break;
        }
        // This runs after the mapping above. On a planet that was originally a home planet, any AI
        // force field tier becomes CoreAIForceField. An object saved as an AI force field tier is
        // therefore also counted as upgraded. A LightForceFieldGenerator there becomes
        // AIForceField and then CoreAIForceField.
        if ( PlanetToBe != null && PlanetToBe.WasOriginallyHomePlanet ) {
            switch ( Type ) {
                case ForegroundObjectType.AIForceField:
                case ForegroundObjectType.AIForceFieldII:
                case ForegroundObjectType.AIForceFieldIII:
                    Type = ForegroundObjectType.CoreAIForceField;
                    break;
                default:
                    break;
            }
        }
        // Compares against the type saved before the switch, so a chain of remaps is reported as a
        // single upgrade.
        return Original != Type;
    }
    #endregion
}
