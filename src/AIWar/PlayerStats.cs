/*
 * Accumulates one player's economy and ship statistics during a game, records periodic snapshots,
 * and converts both to a flat text form and back. Log methods bump totals and per-type
 * dictionaries as events happen, and LogPlayerSnapshot copies live player values into a
 * PlayerSnapshot on each call. CalculateMilitaryDefensiveEconomicTotals and
 * PrepareSnapshotsForGraph derive category totals and per-interval deltas from that raw data, so
 * they must run before those derived fields are read. GetCommaString and ReadCommaString share a
 * fixed field order with nested separators: ',' between fields, '@' between list entries, '^'
 * between key and value, and '%' inside each snapshot.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AIWar
{
    public class PlayerStats
    {
        /// <summary>
        /// Kills per loss as a whole percentage: 30 kills and 20 losses give 30/20*100 = 150,
        /// truncated by IntValue. With no losses it reports 100 instead of dividing by zero.
        /// </summary>
        public int KillToLossRatio
        {
            get
            {
                if ( this.TotalShipsLost == 0 )
                    return 100;
                else
                    return (int)( ( ( FInt )this.TotalShipsKilled / ( FInt )this.TotalShipsLost ) * 100 ).IntValue;
            }
        }
        /// <summary>
        /// Share of built ships not lost, as a whole percentage: 50 built and 10 lost give
        /// 40/50*100 = 80. With nothing built it reports 100 instead of dividing by zero.
        /// </summary>
        public int PercentSurvivingShips
        {
            get
            {
                if ( this.TotalShipsBuilt == 0 )
                    return 100;
                else
                    return (int)( ( ( FInt )( this.TotalShipsBuilt - this.TotalShipsLost ) / ( FInt )this.TotalShipsBuilt ) * 100 ).IntValue;
            }
        }
        /// <summary>
        /// The whole-number totals are written by GetCommaString; the paired running fractional raw
        /// value fields are not part of that string and are not read back by ReadCommaString.
        /// </summary>
        public long MetalGatheredTotal;
        public long MetalGatheredRunningFractionalRawValue;
        public long CrystalGatheredTotal;
        public long CrystalGatheredRunningFractionalRawValue;
        public long MetalSpentTotal;
        public long MetalSpentRunningFractionalRawValue;
        public long CrystalSpentTotal;
        public long CrystalSpentRunningFractionalRawValue;
        public long KnowledgeGathered;
        public long KnowledgeSpent;

        public int BestMetalRate;
        public int BestCrystalRate;
        public int BestKnowledgeRate;

        /// <summary>
        /// The Built, Killed and Lost totals rise together with the per-type dictionaries below.
        /// Sold, Given, Received and Reclaimed are plain counters with no per-type breakdown.
        /// </summary>
        public int TotalShipsBuilt;
        public int TotalShipsKilled;
        public int TotalShipsLost;
        public int TotalShipsSold;
        public int TotalShipsGiven;
        public int TotalShipsReceived;
        public int TotalShipsReclaimed;

        /// <summary>
        /// These category counts stay zero until CalculateMilitaryDefensiveEconomicTotals fills
        /// them from the per-type dictionaries, and they are not part of the comma string.
        /// </summary>
        public int MilitaryShipsBuilt;
        public int DefensiveShipsBuilt;
        public int EconomicShipsBuilt;

        public int MilitaryShipsKilled;
        public int DefensiveShipsKilled;
        public int EconomicShipsKilled;

        public int MilitaryShipsLost;
        public int DefensiveShipsLost;
        public int EconomicShipsLost;

        /// <summary>
        /// Per-type counts keyed by unit type. Entries are created on first use, so a missing key
        /// means zero.
        /// </summary>
        public Dictionary<ForegroundObjectType, int> ShipsBuilt =
            new Dictionary<ForegroundObjectType, int>();
        public Dictionary<ForegroundObjectType, int> ShipsKilled =
            new Dictionary<ForegroundObjectType, int>();
        /// <summary>
        /// Keyed by the killer's type rather than the victim's; filled alongside ShipsKilled.
        /// </summary>
        public Dictionary<ForegroundObjectType, int> ShipsKilledBy =
            new Dictionary<ForegroundObjectType, int>();
        public Dictionary<ForegroundObjectType, int> ShipsLost =
            new Dictionary<ForegroundObjectType, int>();

        /// <summary>
        /// Game second at which each tech was first logged; later logs of the same tech leave the
        /// first value in place.
        /// </summary>
        public Dictionary<TechType, int> TechTimes = new Dictionary<TechType, int>();

        /// <summary>
        /// Snapshots in the order they were taken, which PrepareSnapshotsForGraph relies on to
        /// compute deltas between neighbours.
        /// </summary>
        public List<PlayerSnapshot> snapShots = new List<PlayerSnapshot>();

        /// <summary>
        /// Make sure to call this code before exporting the data as csv
        /// </summary>
        public void CalculateMilitaryDefensiveEconomicTotals( Player p )
        {
            // Each of the three passes zeroes its totals first, so repeated calls recompute the
            // values instead of adding to them.
            this.MilitaryShipsBuilt = 0;
            this.DefensiveShipsBuilt = 0;
            this.EconomicShipsBuilt = 0;
            ForegroundUnitType FUT;
            // A unit type counts only if p's own UnitTypes contains it. Mines and remains are left
            // out of all three categories.
            foreach ( KeyValuePair<ForegroundObjectType, int> kvp in this.ShipsBuilt )
            {
                if ( p.UnitTypes.ContainsKey( kvp.Key ) )
                {
                    FUT = p.UnitTypes[ kvp.Key ];
                    if ( FUT.ShipType != ShipType.Mine && FUT.ShipType != ShipType.Remains )
                    {
                        // Zero attack power means economic, and positive attack power with zero
                        // move speed means defensive; anything else is military. For example, a
                        // type with attack 5 and speed 0 counts as defensive.
                        if ( FUT.AttackPower == 0 )
                            this.EconomicShipsBuilt += kvp.Value;
                        else if ( FUT.AttackPower > 0 && FUT.MoveSpeed == 0 )
                            this.DefensiveShipsBuilt += kvp.Value;
                        else
                            this.MilitaryShipsBuilt += kvp.Value;
                    }
                }
            }
            this.MilitaryShipsKilled = 0;
            this.DefensiveShipsKilled = 0;
            this.EconomicShipsKilled = 0;
            // Killed types are also looked up in p's UnitTypes, so a killed type that p has no
            // entry for is skipped.
            foreach ( KeyValuePair<ForegroundObjectType, int> kvp in this.ShipsKilled )
            {
                if ( p.UnitTypes.ContainsKey( kvp.Key ) )
                {
                    FUT = p.UnitTypes[ kvp.Key ];
                    if ( FUT.ShipType != ShipType.Mine && FUT.ShipType != ShipType.Remains )
                    {
                        if ( FUT.AttackPower == 0 )
                            this.EconomicShipsKilled += kvp.Value;
                        else if ( FUT.AttackPower > 0 && FUT.MoveSpeed == 0 )
                            this.DefensiveShipsKilled += kvp.Value;
                        else
                            this.MilitaryShipsKilled += kvp.Value;
                    }
                }
            }
            this.MilitaryShipsLost = 0;
            this.DefensiveShipsLost = 0;
            this.EconomicShipsLost = 0;
            foreach ( KeyValuePair<ForegroundObjectType, int> kvp in this.ShipsLost )
            {
                if ( p.UnitTypes.ContainsKey( kvp.Key ) )
                {
                    FUT = p.UnitTypes[ kvp.Key ];
                    if ( FUT.ShipType != ShipType.Mine && FUT.ShipType != ShipType.Remains )
                    {
                        if ( FUT.AttackPower == 0 )
                            this.EconomicShipsLost += kvp.Value;
                        else if ( FUT.AttackPower > 0 && FUT.MoveSpeed == 0 )
                            this.DefensiveShipsLost += kvp.Value;
                        else
                            this.MilitaryShipsLost += kvp.Value;
                    }
                }
            }
        }

        public void LogBuiltShip( ForegroundObjectType ShipType )
        {
            // While the unit relative chart export runs, this returns at once and leaves every
            // counter unchanged. The sold, given, received and reclaimed loggers have no such
            // check.
            if ( Game.Instance.IsExportingUnitRelativeChart )
                return;

            if ( !this.ShipsBuilt.ContainsKey( ShipType ) )
                this.ShipsBuilt[ ShipType ] = 0;

            this.ShipsBuilt[ ShipType ]++;
            this.TotalShipsBuilt++;
        }

        /// <summary>
        /// Works like the single-ship overload but adds Quantity to both the per-type entry and the
        /// total.
        /// </summary>
        public void LogBuiltShip( ForegroundObjectType ShipType, int Quantity )
        {
            if ( Game.Instance.IsExportingUnitRelativeChart )
                return;

            if ( !this.ShipsBuilt.ContainsKey( ShipType ) )
                this.ShipsBuilt[ ShipType ] = 0;

            this.ShipsBuilt[ ShipType ] += Quantity;
            this.TotalShipsBuilt += Quantity;
        }

        /// <summary>
        /// One kill bumps three counters: the victim's type entry, TotalShipsKilled once, and the
        /// killer's type entry in ShipsKilledBy.
        /// </summary>
        public void LogKilledShip( ForegroundObjectType KilledType, ForegroundObjectType KillerType )
        {
            if ( Game.Instance.IsExportingUnitRelativeChart )
                return;

            if ( !this.ShipsKilled.ContainsKey( KilledType ) )
                this.ShipsKilled[ KilledType ] = 0;

            this.ShipsKilled[ KilledType ]++;
            this.TotalShipsKilled++;

            if ( !this.ShipsKilledBy.ContainsKey( KillerType ) )
                this.ShipsKilledBy[ KillerType ] = 0;

            this.ShipsKilledBy[ KillerType ]++;
        }

        public void LogLostShip( ForegroundObjectType ShipType )
        {
            if ( Game.Instance.IsExportingUnitRelativeChart )
                return;

            if ( !this.ShipsLost.ContainsKey( ShipType ) )
                this.ShipsLost[ ShipType ] = 0;

            this.ShipsLost[ ShipType ]++;
            this.TotalShipsLost++;
        }

        public void LogSoldShip()
        {
            this.TotalShipsSold++;
        }

        public void LogGivenShip()
        {
            this.TotalShipsGiven++;
        }

        public void LogReceivedShip()
        {
            this.TotalShipsReceived++;
        }

        public void LogReclaimedShip()
        {
            this.TotalShipsReclaimed++;
        }

        public void LogTechTime( TechType Tech )
        {
            // Only the first time is kept; a repeat call returns before overwriting it.
            if ( this.TechTimes.ContainsKey( Tech ) )
                return;

            this.TechTimes[ Tech ] = Game.Instance.GameSecond;
        }

        public void LogPlayerSnapshot( Player p )
        {
            // Per-event income and stored resources are truncated to whole numbers through
            // IntValue.
            PlayerSnapshot NewSnapShot = new PlayerSnapshot();
            NewSnapShot.GameSecond = Game.Instance.GameSecond;
            NewSnapShot.MetalPerSecond = p.MetalInPerEvent.IntValue;
            NewSnapShot.CrystalPerSecond = p.CrystalInPerEvent.IntValue;
            NewSnapShot.KnowledgePerSecond = p.LastKnowledgePerEvent;
            NewSnapShot.StoredMetal = p.StoredMetal.IntValue;
            NewSnapShot.StoredCrystal = p.StoredCrystal.IntValue;
            NewSnapShot.StoredKnowledge = p.StoredKnowledge;
            NewSnapShot.NetEnergy = p.NetEnergy;
            NewSnapShot.TotalShips = p.AllMyShips.Count;
            NewSnapShot.MarkIShips = p.MarkIShips.Count;
            NewSnapShot.MarkIIShips = p.MarkIIShips.Count;
            NewSnapShot.MarkIIIShips = p.MarkIIIShips.Count;
            NewSnapShot.MarkIVShips = p.MarkIVShips.Count;
            NewSnapShot.MarkVShips = p.MarkVShips.Count;
            NewSnapShot.TotalShipsBuilt = this.TotalShipsBuilt;
            NewSnapShot.TotalShipsKilled = this.TotalShipsKilled;
            NewSnapShot.TotalShipsLost = this.TotalShipsLost;
            NewSnapShot.NumberTechnologies = p.UnlockedTechTypes.Count;
            NewSnapShot.Score = p.Score;
            NewSnapShot.AIProgress = p.AIProgressionLevelEffective;
            // Planet counts restart from zero on every snapshot and are rebuilt by scanning all
            // planets.
            NewSnapShot.PlanetsHeld = 0;
            NewSnapShot.TotalExploredPlanets = 0;
            foreach ( Planet pl in Game.Instance.planets )
            {
                if ( pl.ControllingPlayer == p.Number )
                    NewSnapShot.PlanetsHeld++;
                // Exploration is judged from the local player's side, not p's. A planet counts
                // once if it has ever been scouted or is held by the local player's team, even
                // when both are true.
                if ( pl.LastScoutedGameSecond >= 0 || 
                    Player.AreSameTeam( pl.ControllingPlayer, Game.Instance.LocalPlayerNumber ) )
                    NewSnapShot.TotalExploredPlanets++;
            }
            // Appending keeps snapShots in call order.
            this.snapShots.Add( NewSnapShot );
        }

        public void PrepareSnapshotsForGraph()
        {
            // A fresh snapshot with zero totals acts as the baseline, so the first snapshot's New
            // fields equal its totals.
            PlayerSnapshot PreviousSnapShot = new PlayerSnapshot();
            foreach ( PlayerSnapshot p in this.snapShots )
            {
                // Deltas between consecutive snapshots: built totals of 10 then 25 give
                // NewShipsBuilt of 10 then 15. These fields are not serialized, so this must run
                // again after ReadCommaString.
                p.NewShipsBuilt = p.TotalShipsBuilt - PreviousSnapShot.TotalShipsBuilt;
                p.NewShipsKilled = p.TotalShipsKilled - PreviousSnapShot.TotalShipsKilled;
                p.NewShipsLost = p.TotalShipsLost - PreviousSnapShot.TotalShipsLost;
                PreviousSnapShot = p;
            }
        }

        public static PlayerStats ReadCommaString( string CommaString )
        {
            // An empty string yields null instead of an empty stats object.
            if ( CommaString == "" )
                return null;

            string[] Nugs = CommaString.Split( ',' );
            PlayerStats NewStats = new PlayerStats();
            // Indices 0 to 18 must all be present. Index 18 holds TotalShipsReclaimed because
            // GetCommaString writes it after the three ship lists.
            NewStats.MetalGatheredTotal = Convert.ToInt64( Nugs[0] );
            NewStats.CrystalGatheredTotal = Convert.ToInt64( Nugs[1] );
            NewStats.KnowledgeGathered = Convert.ToInt64( Nugs[2] );
            NewStats.BestMetalRate = Convert.ToInt32( Nugs[3] );
            NewStats.BestCrystalRate = Convert.ToInt32( Nugs[4] );
            NewStats.BestKnowledgeRate = Convert.ToInt32( Nugs[5] );
            NewStats.MetalSpentTotal = Convert.ToInt64( Nugs[6] );
            NewStats.CrystalSpentTotal = Convert.ToInt64( Nugs[7] );
            NewStats.KnowledgeSpent = Convert.ToInt64( Nugs[8] );
            NewStats.TotalShipsBuilt = Convert.ToInt32( Nugs[9] );
            NewStats.TotalShipsKilled = Convert.ToInt32( Nugs[10] );
            NewStats.TotalShipsLost = Convert.ToInt32( Nugs[11] );
            NewStats.TotalShipsSold = Convert.ToInt32( Nugs[12] );
            NewStats.TotalShipsGiven = Convert.ToInt32( Nugs[13] );
            NewStats.TotalShipsReceived = Convert.ToInt32( Nugs[14] );
            NewStats.TotalShipsReclaimed = Convert.ToInt32( Nugs[18] );
            // Each list holds '@'-separated "type^count" pairs, so "3^2@7^1" sets type 3 to 2 and
            // type 7 to 1. An empty field leaves the dictionary empty.
            if ( Nugs[15] != "" )
            {
                string[] SubNugs = Nugs[15].Split( '@' );
                if ( SubNugs.Length > 0 )
                {
                    foreach ( string s in SubNugs )
                    {
                        string[] Items = s.Split( '^' );
                        NewStats.ShipsBuilt[ ( ForegroundObjectType )Convert.ToInt32( Items[ 0 ] ) ] = Convert.ToInt32( Items[ 1 ] );
                    }
                }
            }
            if ( Nugs[16] != "" )
            {
                string[] SubNugs = Nugs[16].Split( '@' );
                if ( SubNugs.Length > 0 )
                {
                    foreach ( string s in SubNugs )
                    {
                        string[] Items = s.Split( '^' );
                        NewStats.ShipsKilled[ ( ForegroundObjectType )Convert.ToInt32( Items[ 0 ] ) ] = Convert.ToInt32( Items[ 1 ] );
                    }
                }
            }
            if ( Nugs[17] != "" )
            {
                string[] SubNugs = Nugs[17].Split( '@' );
                if ( SubNugs.Length > 0 )
                {
                    foreach ( string s in SubNugs )
                    {
                        string[] Items = s.Split( '^' );
                        NewStats.ShipsLost[ ( ForegroundObjectType )Convert.ToInt32( Items[ 0 ] ) ] = Convert.ToInt32( Items[ 1 ] );
                    }
                }
            }
            // Fields 19 to 21 are checked against the length, so a string that ends after field 18
            // still parses, with empty tech times, killer counts and snapshots.
            if ( Nugs.Length > 19 && Nugs[19] != "" )
            {
                string[] SubNugs = Nugs[19].Split( '@' );
                if ( SubNugs.Length > 0 )
                {
                    foreach ( string s in SubNugs )
                    {
                        string[] Items = s.Split( '^' );
                        NewStats.TechTimes[ ( TechType )Convert.ToInt32( Items[ 0 ] ) ] = Convert.ToInt32( Items[ 1 ] );
                    }
                }
            }
            if ( Nugs.Length > 20 && Nugs[20] != "" )
            {
                string[] SubNugs = Nugs[20].Split( '@' );
                if ( SubNugs.Length > 0 )
                {
                    foreach ( string s in SubNugs )
                    {
                        string[] Items = s.Split( '^' );
                        NewStats.ShipsKilledBy[ ( ForegroundObjectType )Convert.ToInt32( Items[ 0 ] ) ] = Convert.ToInt32( Items[ 1 ] );
                    }
                }
            }
            if ( Nugs.Length > 21 && Nugs[21] != "" )
            {
                string[] SubNugs = Nugs[21].Split( '@' );
                if ( SubNugs.Length > 0 )
                {
                    foreach ( string s in SubNugs )
                    {
                        // Each '@'-separated piece is one snapshot in PercentString form, and its
                        // position in the string becomes its position in the list.
                        NewStats.snapShots.Add( PlayerSnapshot.ReadPercentString( s ) );
                    }
                }
            }
            return NewStats;
        }

        public string GetCommaString()
        {
            // Each list is built as '@'-joined "key^value" pairs, with the separator added only
            // before entries after the first. Enum keys are written as their int values.
            string ShipsBuilt = "";
            foreach ( KeyValuePair<ForegroundObjectType, int> kvp in this.ShipsBuilt )
            {
                if ( ShipsBuilt != "" ) ShipsBuilt += "@";
                ShipsBuilt += ( int )kvp.Key + "^" + kvp.Value;
            }
            string ShipsKilled = "";
            foreach ( KeyValuePair<ForegroundObjectType, int> kvp in this.ShipsKilled )
            {
                if ( ShipsKilled != "" ) ShipsKilled += "@";
                ShipsKilled += ( int )kvp.Key + "^" + kvp.Value;
            }
            string ShipsLost = "";
            foreach ( KeyValuePair<ForegroundObjectType, int> kvp in this.ShipsLost )
            {
                if ( ShipsLost != "" ) ShipsLost += "@";
                ShipsLost += ( int )kvp.Key + "^" + kvp.Value;
            }
            string TechTimes = "";
            foreach ( KeyValuePair<TechType, int> kvp in this.TechTimes )
            {
                if ( TechTimes != "" ) TechTimes += "@";
                TechTimes += ( int )kvp.Key + "^" + kvp.Value;
            }
            string KilledBy = "";
            foreach ( KeyValuePair<ForegroundObjectType, int> kvp in this.ShipsKilledBy )
            {
                if ( KilledBy != "" ) KilledBy += "@";
                KilledBy += ( int )kvp.Key + "^" + kvp.Value;
            }
            // Snapshots are joined with '@' and use '%' inside, so neither separator collides with
            // the ',' between top-level fields.
            string PercentStrings = "";
            foreach ( PlayerSnapshot p in this.snapShots )
            {
                if ( PercentStrings != "" ) PercentStrings += "@";
                PercentStrings += p.PercentString();
            }
            // This order sets the indices ReadCommaString uses: 0 to 14 are scalars, 15 to 17 the
            // ship lists, 18 reclaimed ships, 19 tech times, 20 killed-by counts and 21 snapshots.
            return this.MetalGatheredTotal + "," + 
                this.CrystalGatheredTotal + "," + 
                this.KnowledgeGathered + "," + 
                this.BestMetalRate + "," + 
                this.BestCrystalRate + "," + 
                this.BestKnowledgeRate + "," + 
                this.MetalSpentTotal + "," + 
                this.CrystalSpentTotal + "," + 
                this.KnowledgeSpent + "," + 
                this.TotalShipsBuilt + "," + 
                this.TotalShipsKilled + "," + 
                this.TotalShipsLost + "," + 
                this.TotalShipsSold + "," + 
                this.TotalShipsGiven + "," + 
                this.TotalShipsReceived + "," + 
                ShipsBuilt + "," + 
                ShipsKilled + "," + 
                ShipsLost + "," + 
                this.TotalShipsReclaimed + "," + 
                TechTimes + "," + 
                KilledBy + "," + 
                PercentStrings;
        }
    }

    /// <summary>
    /// One sampled point of a player's state, serialized as a '%'-separated string in a fixed index
    /// order.
    /// </summary>
    public class PlayerSnapshot
    {
        public int GameSecond;
        public int MetalPerSecond;
        public int CrystalPerSecond;
        public int KnowledgePerSecond;
        public int StoredMetal;
        public int StoredCrystal;
        public int StoredKnowledge;
        public int NetEnergy;
        public int NumberTechnologies;
        public int Score;
        public int PlanetsHeld;
        public int TotalShips;
        public int MarkIShips;
        public int MarkIIShips;
        public int MarkIIIShips;
        public int MarkIVShips;
        public int MarkVShips;
        public int TotalShipsBuilt;
        public int TotalShipsKilled;
        public int TotalShipsLost;
        public int AIProgress;
        public int TotalExploredPlanets;

        /// <summary>
        /// Per-interval deltas filled by PrepareSnapshotsForGraph; PercentString does not write
        /// them and ReadPercentString does not read them.
        /// </summary>
        public int NewShipsBuilt;
        public int NewShipsKilled;
        public int NewShipsLost;

        public double PartialHour
        {
            get
            {
                // Game time in hours for graphing: 5400 seconds gives 1.5.
                return ( ( double )this.GameSecond / 3600d );
            }
        }

        //Don't add or remove values from this string without updating the read function below it
        public string PercentString()
        {
            /* 0 */ return this.MetalPerSecond + "%" +
            /* 1 */ this.CrystalPerSecond + "%" +
            /* 2 */ this.KnowledgePerSecond + "%" +
            /* 3 */ this.StoredMetal + "%" +
            /* 4 */ this.StoredCrystal + "%" +
            /* 5 */ this.StoredKnowledge + "%" +
            /* 6 */ this.NetEnergy + "%" +
            /* 7 */ this.TotalShips + "%" +
            /* 8 */ this.MarkIShips + "%" +
            /* 9 */ this.MarkIIShips + "%" +
            /*10 */ this.MarkIIIShips + "%" +
            /*11 */ this.MarkIVShips + "%" +
            /*12 */ this.TotalShipsBuilt + "%" +
            /*13 */ this.TotalShipsKilled + "%" +
            /*14 */ this.TotalShipsLost + "%" +
            /*15 */ this.GameSecond + "%" +
            /*16 */ this.NumberTechnologies + "%" +
            /*17 */ this.Score + "%" +
            /*18 */ this.PlanetsHeld + "%" +
            /*19 */ this.MarkVShips + "%" +
            /*20 */ this.AIProgress + "%" +
            /*21 */ this.TotalExploredPlanets;
        }

        /// <summary>
        /// Empty input returns null. Every field is guarded by a length check, so a string with
        /// fewer parts leaves the later fields at zero. Positions follow PercentString, where
        /// MarkVShips sits at 19 rather than next to MarkIVShips.
        /// </summary>
        public static PlayerSnapshot ReadPercentString( string PercentString )
        {
            if ( PercentString == "" )
                return null;

            string[] Nugs = PercentString.Split( '%' );
            PlayerSnapshot NewSnapShot = new PlayerSnapshot();
            if ( Nugs.Length > 0 )
                NewSnapShot.MetalPerSecond = Convert.ToInt32( Nugs[ 0 ] );
            if ( Nugs.Length > 1 )
                NewSnapShot.CrystalPerSecond = Convert.ToInt32( Nugs[ 1 ] );
            if ( Nugs.Length > 2 )
                NewSnapShot.KnowledgePerSecond = Convert.ToInt32( Nugs[ 2 ] );
            if ( Nugs.Length > 3 )
                NewSnapShot.StoredMetal = Convert.ToInt32( Nugs[ 3 ] );
            if ( Nugs.Length > 4 )
                NewSnapShot.StoredCrystal = Convert.ToInt32( Nugs[ 4 ] );
            if ( Nugs.Length > 5 )
                NewSnapShot.StoredKnowledge = Convert.ToInt32( Nugs[ 5 ] );
            if ( Nugs.Length > 6 )
                NewSnapShot.NetEnergy = Convert.ToInt32( Nugs[ 6 ] );
            if ( Nugs.Length > 7 )
                NewSnapShot.TotalShips = Convert.ToInt32( Nugs[ 7 ] );
            if ( Nugs.Length > 8 )
                NewSnapShot.MarkIShips = Convert.ToInt32( Nugs[ 8 ] );
            if ( Nugs.Length > 9 )
                NewSnapShot.MarkIIShips = Convert.ToInt32( Nugs[ 9 ] );
            if ( Nugs.Length > 10 )
                NewSnapShot.MarkIIIShips = Convert.ToInt32( Nugs[ 10 ] );
            if ( Nugs.Length > 11 )
                NewSnapShot.MarkIVShips = Convert.ToInt32( Nugs[ 11 ] );
            if ( Nugs.Length > 12 )
                NewSnapShot.TotalShipsBuilt = Convert.ToInt32( Nugs[ 12 ] );
            if ( Nugs.Length > 13 )
                NewSnapShot.TotalShipsKilled = Convert.ToInt32( Nugs[ 13 ] );
            if ( Nugs.Length > 14 )
                NewSnapShot.TotalShipsLost = Convert.ToInt32( Nugs[ 14 ] );
            if ( Nugs.Length > 15 )
                NewSnapShot.GameSecond = Convert.ToInt32( Nugs[ 15 ] );
            if ( Nugs.Length > 16 )
                NewSnapShot.NumberTechnologies = Convert.ToInt32( Nugs[ 16 ] );
            if ( Nugs.Length > 17 )
                NewSnapShot.Score = Convert.ToInt32( Nugs[ 17 ] );
            if ( Nugs.Length > 18 )
                NewSnapShot.PlanetsHeld = Convert.ToInt32( Nugs[ 18 ] );
            if ( Nugs.Length > 19 )
                NewSnapShot.MarkVShips = Convert.ToInt32( Nugs[ 19 ] );
            if ( Nugs.Length > 20 )
                NewSnapShot.AIProgress = Convert.ToInt32( Nugs[ 20 ] );
            if ( Nugs.Length > 21 )
                NewSnapShot.TotalExploredPlanets = Convert.ToInt32( Nugs[ 21 ] );
            return NewSnapShot;
        }
    }
}
