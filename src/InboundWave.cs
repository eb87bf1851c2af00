/*
 * Holds one pending AI attack wave aimed at a planet and acts on it when its emergence second
 * arrives. CheckWave returns false while the wave is still counting down and true once it has been
 * removed, so it can be called repeatedly. While counting down, it names the wave, expands Units
 * into TypesToAdd (one entry per ship, scaled by wave size, unit multipliers and AI difficulty),
 * clamps the wait and sends a scout just before arrival. On arrival it either issues AIBuyShip
 * commands at the point chosen by FindOptimalStartingPosition, or returns existing guarding or
 * non-normal units to normal behaviour. GetCommaString and ReadCommaString save and restore the
 * wave, and IncomingWaveInfo holds the text, width, images and colours of an on-screen notice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InboundWave
{
    /// <summary>
    /// Indexes into Game.Instance.planets; the planets themselves are resolved lazily by FromPlanet
    /// and ToPlanet.
    /// </summary>
    public int FromPlanetNumber, ToPlanetNumber;
    /// <summary>
    /// Game second at which the wave arrives; CheckWave may pull it earlier but never pushes it
    /// later.
    /// </summary>
    public int GameSecondToEmerge = 0;
    /// <summary>
    /// Index into Game.Instance.players and into each planet's per-player Units rollups.
    /// </summary>
    public int PlayerNumber = -1;
    /// <summary>
    /// Empty means unnamed; CheckWave and ReadCommaString fill it through SetWaveName.
    /// </summary>
    public String WaveName = String.Empty;
    /// <summary>
    /// Planned ship count per type before any scaling; this is what gets saved and what SetWaveName
    /// describes.
    /// </summary>
    public Dictionary<ForegroundObjectType, int> Units = new Dictionary<ForegroundObjectType, int>();
    /// <summary>
    /// One entry per ship to spawn, filled from Units by CheckWave while empty; GetCommaString does
    /// not write it, so a reloaded wave rebuilds it.
    /// </summary>
    public List<ForegroundObjectType> TypesToAdd = new List<ForegroundObjectType>();
    public bool IsCloaked;
    public bool IsCrossPlanetAttack;
    /// <summary>
    /// Set once the scout ships have been requested so they go out only once; saved in the comma
    /// string.
    /// </summary>
    public bool HasSentOutScout;
    /// <summary>
    /// Multiplies each count in Units when TypesToAdd is built; for a cross-planet attack its whole
    /// part is the number of units to release.
    /// </summary>
    public FInt WaveSize = Mat.One;
    /// <summary>
    /// Makes CheckWave copy Units into TypesToAdd one for one, skipping every multiplier and cap.
    /// </summary>
    public bool IsScrapWave;

    public InboundWave(int FromPlanetNumber, int ToPlanetNumber, int GameSecondToEmerge, int PlayerNumber)
    {
        this.FromPlanetNumber = FromPlanetNumber;
        this.ToPlanetNumber = ToPlanetNumber;
        this.GameSecondToEmerge = GameSecondToEmerge;
        this.PlayerNumber = PlayerNumber;
    }

    private Planet toPlanet;
    public Planet ToPlanet
    {
        get
        {
            // The first access also registers the wave in the destination's incoming-wave count;
            // RemoveThis reads this property before decrementing, so the count stays balanced even
            // if nothing touched it earlier.
            if (this.toPlanet == null)
            {
                this.toPlanet = Game.Instance.planets[this.ToPlanetNumber];
                this.toPlanet.IncrementPlayerIncomingWaveCount(this.PlayerNumber, true);
            }

            return this.toPlanet;
        }
    }

    private Planet fromPlanet;
    public Planet FromPlanet
    {
        get
        {
            if (this.fromPlanet == null)
            {
                this.fromPlanet = Game.Instance.planets[this.FromPlanetNumber];
            }

            return this.fromPlanet;
        }
    }

    public bool CheckWave()
    {
        if (this.Units.Count == 0)
        {
            // A cross-planet attack needs no Units because it works from WaveSize, so only an
            // empty normal wave is removed here.
            if (this.TypesToAdd.Count == 0 && !this.IsCrossPlanetAttack)
            {
                RemoveThis(false);
                return true;
            }
        }

        if ( this.WaveName == string.Empty )
            this.SetWaveName();

        if (this.IsCrossPlanetAttack == false)
        {
            // The list is built only while empty, so later calls keep the first expansion.
            if (this.TypesToAdd.Count == 0)
            {
                if (this.IsScrapWave)
                {
                    PlanetUnitRollup Units = this.ToPlanet.Units[PlayerNumber];
                    Player Player = Game.Instance.players[PlayerNumber];

                    foreach (KeyValuePair<ForegroundObjectType, int> Type in this.Units)
                    {
                        for (int i = 0; i < Type.Value; ++i)
                            this.TypesToAdd.Add(Type.Key);
                    }
                }
                else
                {
                    PlanetUnitRollup Units = this.ToPlanet.Units[PlayerNumber];
                    Player Player = Game.Instance.players[PlayerNumber];

                    UnitCapScaleData cap = Game.Instance.Options.UnitCapScale;
                    int starshipCap = cap.WaveStarhipCap;
                    // StarfleetCommander AIs get twice the configured starship cap.
                    if (Player.AIType == AIType.StarfleetCommander)
                        starshipCap += starshipCap;
                    int wavesStarships = 0;
                    int wavesRemainders = 0;
                    int wavesFleets = 0;
                    int wavesFleetRemainder = 0;
                    int shipLevel = 1;

                    foreach (KeyValuePair<ForegroundObjectType, int> Type in this.Units)
                    {
                        // Each count is scaled in turn; for example 10 level-1 ships at WaveSize
                        // one, with no cap multiplier, regenerator or enemy bonus, stay at 10,
                        // then AI difficulty 7 triples them to 30 entries if the fleet cap allows.
                        FInt rawCount = Type.Value * this.WaveSize;
                        ForegroundUnitType unitType = DatabaseContent.FgPrototypes[Type.Key].UnitData;
                        if (unitType.UsesShipCap == true && unitType.ShipCapMultiplier != Mat.One)
                        {
                            FInt multiplierUse = unitType.ShipCapMultiplier;
                            // A ship-cap multiplier below FInt.FromParts(0, 300) is raised to that
                            // floor before it scales the count.
                            if (multiplierUse < FInt.FromParts(0, 300) )
                                multiplierUse = FInt.FromParts(0, 300);
                            rawCount *= multiplierUse;
                        }
                        if( unitType.CanUseNeinzulRegenerator )
                            rawCount *= 2;
                        switch (unitType.ShipLevel)
                        {
                            case 2: rawCount *= ForegroundUnitType.MarkIIShipCapWaveMultiplier; break;
                            case 3: rawCount *= ForegroundUnitType.MarkIIIShipCapWaveMultiplier; break;
                            case 4: rawCount *= ForegroundUnitType.MarkIVShipCapWaveMultiplier; break;
                            case 5: rawCount *= ForegroundUnitType.MarkVShipCapWaveMultiplier; break;
                            default: break;
                        }
                        // Each unit in the destination's EnemyWaveMultipliers owned by a non-AI
                        // player multiplies the count by its AIWaveBonus, so several such units
                        // compound.
                        if (Units.EnemyWaveMultipliers.Count > 0)
                        {
                            foreach (ForegroundObject Enemy in Units.EnemyWaveMultipliers)
                            {
                                if (Enemy.Player == null || Enemy.Player.Type == PlayerType.AI) continue;
                                rawCount *= Enemy.UnitData.AIWaveBonus;
                            }
                        }
                        // Floor of one, so every listed type yields at least one ship before the
                        // difficulty multiplier.
                        if (rawCount < Mat.One)
                            rawCount = Mat.One;
                        if (Player.AIDifficulty >= 8)
                            rawCount *= 4;
                        else if (Player.AIDifficulty >= 7)
                            rawCount *= 3;
                        else if (Player.AIDifficulty >= 6)
                            rawCount *= 2;
                        int totalCount = rawCount.IntValue;
                        // A starship type adds a single ship whatever its scaled count, and is
                        // skipped once wavesStarships exceeds starshipCap.
                        if (unitType.IsStarship)
                        {
                            if (wavesStarships > starshipCap)
                            {
                                ++wavesRemainders;
                                continue;
                            }
                            ++wavesStarships;
                            this.TypesToAdd.Add(Type.Key);
                            continue;
                        }
                        if (Player.AIDifficulty >= 5 && unitType.UsesShipCap == true && rawCount < unitType.EffectiveShipCap)
                            rawCount = (FInt)unitType.EffectiveShipCap;
                        if (unitType.ShipLevel > shipLevel)
                            shipLevel = unitType.ShipLevel;
                        // The fleet cap is shared across all types, so types enumerated later in
                        // Units are cut short or dropped once earlier ones reach WaveFleetShipCap.
                        for (int i = 0; i < totalCount; ++i)
                        {
                            if (wavesFleets >= cap.WaveFleetShipCap)
                            {
                                wavesFleetRemainder += totalCount - i;
                                break;
                            }
                            ++wavesFleets;
                            this.TypesToAdd.Add(Type.Key);
                        }
                    }
                }
            }
        }

        if (this.GameSecondToEmerge > Game.Instance.GameSecond)
        {
            Player Player = Game.Instance.players[PlayerNumber];
            // The wait is re-clamped on every call relative to the current second; at AI
            // difficulty 7 a normal wave emerges within 90 + 3 × 30 = 180 seconds and a
            // cross-planet attack within (300 + 90) × 2 = 780.
            int MaxTime = Game.Instance.GameSecond + 90 + ((10 - Player.AIDifficulty) * 30).IntValue;
            if( this.IsCrossPlanetAttack == true )
                MaxTime = Game.Instance.GameSecond + ((300 + ((10 - Player.AIDifficulty) * 30)) * 2).IntValue;
            if (this.GameSecondToEmerge > MaxTime)
                this.GameSecondToEmerge = MaxTime;
            // Within two seconds of emergence a normal wave sends a scout; the flag is set on
            // every machine, but only the host issues the three AIBuyShip requests at the wave's
            // starting point.
            if (this.HasSentOutScout == false && Game.Instance.GameSecond >= this.GameSecondToEmerge - 2 &&
                    this.IsCrossPlanetAttack == false)
            {
                this.HasSentOutScout = true;
                if (Game.Instance.IsGameHost)
                {
                    ZenmevelPoint RandomStartingPoint = this.FindOptimalStartingPosition();
                    for (int i = 0; i < 3; ++i)
                    {
                        GameCommand await = GameCommand.Create(GameCommandType.AIBuyShip, false);
                        await.Fill(-1, 1,
                                PlayerNumber, this.ToPlanet.PlanetNumber, RandomStartingPoint.X,
                                RandomStartingPoint.Y, -48);
                        Game.Instance.RequestGameCommand(await);
                    }
                }
            }

            return false;
        }
        else
        {
            // A cross-planet attack spawns nothing; on every machine, not only the host, it
            // returns existing units to normal behaviour until the whole part of WaveSize is
            // reached.
            if (this.IsCrossPlanetAttack == true)
            {
                List<Planet> SortedPlanets = new List<Planet>();
                foreach (Planet pl in Game.Instance.planets)
                {
                    if (!pl.IsObstacle)
                        SortedPlanets.Add(pl);
                }
                // Sorted by descending count of Units[0].EnemyExtendedMobileMilitary, so the most
                // crowded planets are searched first.
                SortedPlanets.Sort((Planet p1, Planet p2) => p2.Units[0].EnemyExtendedMobileMilitary.Count.CompareTo(p1.Units[0].EnemyExtendedMobileMilitary.Count));
                int OwnAttacksGenerated = 0;
                int AttacksRequested = (int)this.WaveSize;
                PlanetUnitRollup Units;
                ForegroundObject CombatUnit;
                int techRequestLevel = Game.Instance.players[this.PlayerNumber].AITechLevel;
                int InitialTRL = techRequestLevel;
                int MaxTechLevel = Game.Instance.players[this.PlayerNumber].AIMaxCrossPlanetTechLevel;
                int MinTechLevel = 1;
                int numberOfCapShipsFound = 0;
                if (techRequestLevel > MaxTechLevel)
                    techRequestLevel = MaxTechLevel;

                // Each pass over the planets looks only at units of one ship level, and the loop
                // ends when enough units are released or the level leaves 1 to MaxTechLevel.
                while (OwnAttacksGenerated < AttacksRequested && techRequestLevel <= MaxTechLevel && techRequestLevel > 0)
                {
                    foreach (Planet Plt in SortedPlanets)
                    {
                        Units = Plt.Units[0];
                        // Only planets that are not a player's home planet, and where those units
                        // outnumber the allied military more than three to one, are searched.
                        if (Plt.PlayerHomePlanet < 0)
                        {
                            if (OwnAttacksGenerated >= AttacksRequested)
                                break;
                            if ((Units.AlliedMilitary.Count * 3) < Units.EnemyExtendedMobileMilitary.Count)
                            {
                                for (int i = 0; i < Units.EnemyExtendedMobileMilitary.Count; i++)
                                {
                                    CombatUnit = Units.EnemyExtendedMobileMilitary[i];
                                    // Dead, departing, force-field-protected, wrong-level,
                                    // starship and guardian units are never released.
                                    if (CombatUnit.Health <= 0 || CombatUnit.ToBeRemoved || CombatUnit.ProtectingStrongForceField != null)
                                        continue;
                                    if (techRequestLevel != CombatUnit.UnitData.ShipLevel)
                                        continue;
                                    if (CombatUnit.UnitData.IsStarship || CombatUnit.UnitData.ShipType == ShipType.Guardian)
                                        continue;
                                    numberOfCapShipsFound += 1;
                                    // Only units that guard something or are not in normal
                                    // behaviour, and have no coordinating ship, are released; each
                                    // release counts as one attack.
                                    if (CombatUnit.GuardingObject != null || CombatUnit.AIBehaviorType != AIBehaviorType.Normal)
                                    {
                                        if (CombatUnit.CoordinatingShip == null)
                                        {
                                            if (CombatUnit.ColdStoragePlanet != null)
                                                CombatUnit.RemoveFromColdStorage();
                                            CombatUnit.SetGuardingObject(null, false);
                                            CombatUnit.AIBehaviorType = AIBehaviorType.Normal;
                                            CombatUnit.ClearCommands(true, false, false);
                                            OwnAttacksGenerated += 1;
                                            // This break leaves only the unit loop; the check at
                                            // the top of the planet loop stops the rest.
                                            if (OwnAttacksGenerated >= AttacksRequested)
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The level walks up from the starting level to the maximum, then down from
                    // one below the start to 1: start 3 with maximum 5 visits 3, 4, 5, 2, 1 and
                    // stops. If AITechLevel exceeds the maximum, the clamped start is already
                    // below InitialTRL and only the downward walk runs.
                    if (techRequestLevel >= InitialTRL)
                    {
                        if (techRequestLevel < MaxTechLevel)
                            techRequestLevel += 1;
                        else
                            techRequestLevel = InitialTRL - 1;
                    }
                    else if (techRequestLevel > MinTechLevel)
                        techRequestLevel -= 1;
                    else
                        break;
                }
            }
            else if (Game.Instance.IsGameHost)
            {
                // Every ship comes in at the same point, one AIBuyShip command per TypesToAdd
                // entry; other machines only remove the wave.
                ZenmevelPoint RandomStartingPoint = this.FindOptimalStartingPosition();
                GameCommand await;
                foreach (ForegroundObjectType Type in this.TypesToAdd)
                {
                    await = GameCommand.Create(GameCommandType.AIBuyShip, false);
                    await.Fill(-1, (int)Type, PlayerNumber, this.ToPlanet.PlanetNumber, RandomStartingPoint.X, RandomStartingPoint.Y, -48);
                    Game.Instance.RequestGameCommand(await);
                }
            }
            // Removal follows either branch, so an emerged wave is acted on only once.
            RemoveThis(true);
            return true;
        }
    }

    /// <summary>
    /// Reverses the registration made by the ToPlanet getter, drops the wave from the planet and
    /// game lists, plays the warp-in sound when the destination belongs to the local player or is
    /// the current planet, and closes any active wormhole on the destination that leads to the
    /// source planet.
    /// </summary>
    public void RemoveThis(bool PlaySound)
    {
        Planet ToPlanet = this.ToPlanet;
        ToPlanet.IncrementPlayerIncomingWaveCount(PlayerNumber, false);
        ToPlanet.InboundWaves.Remove(this);
        Game.Instance.InboundWaves.Remove(this);
        if (ToPlanet.ControllingPlayer == Game.Instance.LocalPlayerNumber || ToPlanet == Game.Instance.CurrentPlanet)
            Game.Instance.PlaySound("WarpEnemyIn", SoundType.ShipSounds);
        foreach (var wormhole in ToPlanet.FgWormholes)
        {
            if (wormhole.IsWormholeActive == true && wormhole.WormholeEndpoint == this.FromPlanet)
            {
                wormhole.IsWormholeActive = false;
            }
        }
    }

    /// <summary>
    /// Picks a spawn point on the destination by priority: the wormhole leading from the source
    /// planet, then the first AI wormhole, then a warp gate of this player or a teammate, then a
    /// random point; the result is clamped to ±200000 on each axis.
    /// </summary>
    public ZenmevelPoint FindOptimalStartingPosition()
    {
        ZenmevelPoint ToReturn = ZenmevelPoint.Create(4000, 4000);
        bool FoundSpecificPlace = false;
        foreach (var x in this.ToPlanet.FgWormholes)
        {
            if (x.WormholeEndpoint == this.FromPlanet)
            {
                ToReturn = x.LocationCenter;
                FoundSpecificPlace = true;
                break;
            }
        }
        if (FoundSpecificPlace == false)
        {
            foreach (var x in this.ToPlanet.FgAIWormholes)
            {
                ToReturn = x.LocationCenter;
                FoundSpecificPlace = true;
                break;
            }
        }
        if (FoundSpecificPlace == false)
        {
            foreach (var x in this.ToPlanet.FgWarpGates)
            {
                // A gate owned by the wave's player ends the search; a teammate's gate is taken
                // but the scan goes on, so a later owned or teammate gate replaces it.
                if (x.PlayerNumber == this.PlayerNumber)
                {
                    ToReturn = x.LocationCenter;
                    FoundSpecificPlace = true;
                    break;
                }
                else if (Player.AreSameTeam(x.PlayerNumber, this.PlayerNumber))
                {
                    ToReturn = x.LocationCenter;
                    FoundSpecificPlace = true;
                }
            }
        }
        if (FoundSpecificPlace == false)
        {
            ToReturn.X = Configuration.PermanentRandom.Next(50000, 70000);
            ToReturn.Y = Configuration.PermanentRandom.Next(50000, 70000);
        }
        if (ToReturn.X > 200000)
            ToReturn.X = 200000;
        if (ToReturn.X < -200000)
            ToReturn.X = -200000;
        if (ToReturn.Y > 200000)
            ToReturn.Y = 200000;
        if (ToReturn.Y < -200000)
            ToReturn.Y = -200000;
        return ToReturn;
    }

    /// <summary>
    /// Builds prefix, ship description, starship count and level; for example 20 level-2 ships of a
    /// named type, 5 level-1 ships and one starship type from AI 1 give Language.AI1, that type's
    /// WaveName, ", 1 " with Language.Starships, and ShipLevelStrings[2] in brackets.
    /// </summary>
    public void SetWaveName()
    {
        if (this.Units.Count == 0)
            return;
        // Try to give some basic wave info
        Player Player = Game.Instance.players[PlayerNumber];
        int AINum = Player.GetAINumber();
        int starshipCount = 0;
        ForegroundObjectType largestType = ForegroundObjectType.None;
        int largestTypeCount = 0;
        int totalCount = 0;
        ForegroundUnitType enemyType = null;

        foreach (KeyValuePair<ForegroundObjectType, int> Pair in this.Units)
        {
            if (!DatabaseContent.FgPrototypes.ContainsKey(Pair.Key))
                continue;
            ForegroundUnitType UnitType = DatabaseContent.FgPrototypes[Pair.Key].UnitData;
            if (UnitType != null && UnitType.IsStarship)
            {
                // Counts starship types, not starships.
                ++starshipCount;
                continue;
            }
            totalCount += Pair.Value;
            // Strict comparison keeps the first type met on ties, and types without a WaveName are
            // never chosen.
            if (Pair.Value > largestTypeCount && UnitType != null && UnitType.WaveName != string.Empty)
            {
                largestType = Pair.Key;
                largestTypeCount = Pair.Value;
                enemyType = UnitType;
            }
        }
        // Totals non-starship mobile military per ship level; the level holding the most ships
        // becomes the bracketed suffix.
        Dictionary<int, int> Levels = new Dictionary<int, int>();
        foreach (KeyValuePair<ForegroundObjectType, int> Pair in this.Units)
        {
            if (!DatabaseContent.FgPrototypes.ContainsKey(Pair.Key))
                continue;
            ForegroundUnitType UnitType = DatabaseContent.FgPrototypes[Pair.Key].UnitData;
            if (UnitType == null || !UnitType.IsExtendedMobileMilitary || UnitType.IsStarship)
                continue;
            if (Levels.ContainsKey(UnitType.ShipLevel))
                Levels[UnitType.ShipLevel] += Pair.Value;
            else
                Levels[UnitType.ShipLevel] = Pair.Value;
        }
        int CappedLevel = 0;
        int CappedCount = 0;
        foreach (KeyValuePair<int, int> Pair in Levels)
        {
            if (Pair.Value > CappedCount)
            {
                CappedLevel = Pair.Key;
                CappedCount = Pair.Value;
            }
        }
        // Assigning the prefix resets WaveName, so calling this again rebuilds the name instead of
        // appending to it.
        if (AINum == 1)
            this.WaveName = Language.AI1;
        else if (AINum == 2)
            this.WaveName = Language.AI2;
        else
            this.WaveName = Language.Enemy;
        string Wave = String.Empty;
        if (enemyType != null)
        {
            // A cloaked leading type hides its name and marks the whole wave IsCloaked.
            if (enemyType.HasCloaking)
            {
                Wave = Language.CloakedShips;
                this.IsCloaked = true;
            }
            else
                Wave = enemyType.WaveName;
        }
        // Generic text is used when no named type led, and always under the Schizophrenic modifier
        // or for a NeinzulYoungster AI.
        if (Wave == String.Empty || Game.Instance.Options.AIMods.ContainsKey(AIModifier.Schizophrenic) || Player.AIType == AIType.NeinzulYoungster)
            Wave = Language.EnemyShips;
        WaveName = WaveName + " " + Wave;
        if (starshipCount > 0)
            this.WaveName += ", " + starshipCount + " " + Language.Starships;
        // Level 0 or a level past the end of ShipLevelStrings adds no suffix.
        if (CappedLevel > 0 && CappedLevel < ForegroundObject.ShipLevelStrings.Length)
            this.WaveName += " (" + ForegroundObject.ShipLevelStrings[CappedLevel] + ")";
    }

    /// <summary>
    /// Writes eleven comma-separated fields: from, to, emerge second, player, units as type^count
    /// pairs joined by '@', an empty field, IsCloaked, a literal 0, WaveSize's raw value,
    /// IsCrossPlanetAttack and HasSentOutScout; WaveName, TypesToAdd and IsScrapWave are not
    /// written.
    /// </summary>
    public string GetCommaString()
    {
        String TypesString = String.Empty;
        foreach (KeyValuePair<ForegroundObjectType, int> pair in this.Units)
        {
            if (TypesString != String.Empty) TypesString += "@";
            TypesString += (int)pair.Key + "^" + pair.Value;
        }
        return this.FromPlanetNumber + "," + this.ToPlanetNumber + "," + this.GameSecondToEmerge
            + "," + PlayerNumber + "," + TypesString + ",," + this.IsCloaked + "," + 0 + "," + this.WaveSize.RawValue + ","
            + this.IsCrossPlanetAttack + "," + this.HasSentOutScout;
    }

    /// <summary>
    /// Reverses GetCommaString; fields 5 and 7 are ignored and fields from 6 on are read only when
    /// present, so shorter strings keep the defaults. At least five fields are required, Convert
    /// throws on non-numeric text, and the closing SetWaveName call rebuilds the name and can set
    /// IsCloaked.
    /// </summary>
    public static InboundWave ReadCommaString(String CommaString)
    {
        if (CommaString == String.Empty)
            return null;
        string[] Parts = CommaString.Split(',');

        InboundWave Wave = new InboundWave(Convert.ToInt32(Parts[0]), Convert.ToInt32(Parts[1]),
                Convert.ToInt32(Parts[2]), Convert.ToInt32(Parts[3]));
        if (Parts[4] != String.Empty)
        {
            string[] Pairs = Parts[4].Split('@');
            // A unit field containing '*' is left unparsed, so Units stays empty.
            if (Pairs.Length > 0 && Parts[4].IndexOf('*') < 0)
            {
                foreach (string pair in Pairs)
                {
                    string[] split = pair.Split('^');
                    Wave.Units[(ForegroundObjectType)Convert.ToInt32(split[0])] = Convert.ToInt32(split[1]);
                }
            }
        }
        if (Parts.Length > 6)
            Wave.IsCloaked = Convert.ToBoolean(Parts[6]);
        if (Parts.Length > 8)
            Wave.WaveSize = FInt.Create(Convert.ToInt64(Parts[8]), false);
        if (Parts.Length > 9)
            Wave.IsCrossPlanetAttack = Convert.ToBoolean(Parts[9]);
        if (Parts.Length > 10)
            Wave.HasSentOutScout = Convert.ToBoolean(Parts[10]);
        Wave.SetWaveName();
        return Wave;
    }
}

/// <summary>
/// Display data for one incoming-wave notice: the message and its measured width, up to two images
/// with borders and player colours, whether it flashes, and the planet it concerns.
/// </summary>
public class IncomingWaveInfo
{
    public String Message;
    public int MessageWidth;
    public GameImage Image1, Image1Border, Image2, Image2Border;
    public Color PlayerColor1, PlayerColor2;
    public bool FlashesMessage;
    public FontType MessageFont = FontType.SmallInfo;
    public Planet Planet;

    public IncomingWaveInfo(String Message, GameImage Image1,
            GameImage Image1Border, Color PlayerColor1, GameImage Image2,
            GameImage Image2Border, Color PlayerColor2, Planet Planet)
    {
        this.Message = Message;
        // Width is measured once with MessageFont, whose initialiser runs before this body;
        // changing Message afterwards leaves it stale.
        this.MessageWidth = Game.Instance.renderer.MeasureGUIText(this.Message, MessageFont).Width;
        this.Image1 = Image1;
        this.Image1Border = Image1Border;
        this.PlayerColor1 = PlayerColor1;
        this.Image2 = Image2;
        this.Image2Border = Image2Border;
        this.PlayerColor2 = PlayerColor2;
        this.Planet = Planet;
    }

    public IncomingWaveInfo(String Message, bool FlashesMessage, Planet Planet)
    {
        // Text-only form: images stay null and colours keep their default value.
        this.Message = Message;
        this.MessageWidth = Game.Instance.renderer.MeasureGUIText(this.Message, MessageFont).Width;
        this.FlashesMessage = FlashesMessage;
        this.Planet = Planet;
    }
}
