/*
 * Builds one Achievement per AchievementType value except None, deriving expansion number,
 * localized name, medal level and in-game flag from the enum name's text. The game calls the
 * static checks at set moments: the in-game ones test only the in-game subset and save settings
 * when something completed, while CheckAllEndGameCompletion runs both checks on every achievement
 * and always saves. Each check reads shared Game.Instance state (players, planets, options) and
 * the current profile. A passing condition calls MarkComplete, which records the type in the
 * profile, reports it to Steamworks and shows a message with a sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An innocuous little class to handle achievements. I am sorry it is so large :P
/// </summary>
public class Achievement {
    #region Static Members
    /// <summary>
    /// One instance per registered type, filled by Initialize. A direct index with None, or with
    /// any type before Initialize has run, throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<AchievementType, Achievement> Achievements = new Dictionary<AchievementType, Achievement>();
    /// <summary>
    /// Holds the same instances as the dictionary, but only those whose enum name contains
    /// "_Ingame". CheckAllIngameCompletion walks this list, so a type without that text in its name
    /// is never tested mid-game.
    /// </summary>
    public static List<Achievement> IngameAchievements = new List<Achievement>();

    /// <summary>
    /// Also, set up the achievements themselves, based on their damn enum. Yes, ugly. But I'm doing it to make the texture stuff easier. And to
    /// make it easier to add language stuff. Whatever.
    /// </summary>
    public static void Initialize() {
        // Clearing both collections lets Initialize run again. The dictionary would simply
        // overwrite its entries, but the list would otherwise gain a duplicate of every in-game
        // achievement.
        Achievements.Clear();
        IngameAchievements.Clear();

        //set up all the Achievement instances
        Achievement achievement;
        // Steps through the enum's underlying integers from None up to, but not including, the
        // Length sentinel. This relies on the values being contiguous. A gap would still create an
        // Achievement for an unnamed number, and ToString on such a value gives digits rather than
        // a name.
        for ( AchievementType type = AchievementType.None; type < AchievementType.Length; type++ ) {
            // None is skipped, so neither collection ever holds an entry for it.
            if ( type == AchievementType.None ) continue;
            achievement = new Achievement( type );
            Achievements[type] = achievement;
            // The constructor sets IsCheckedIngame from the enum name, so the list membership is
            // decided by naming alone.
            if ( achievement.IsCheckedIngame ) IngameAchievements.Add( achievement );
        }
    }

    /// <summary>
    /// Called to check for achievement stuff after existing big stat operations, such as loading a map.
    /// </summary>
    public static void CheckAllIngameCompletion() {
        // Collects whether at least one achievement completed in this pass. Settings are then
        // written to disk at most once, instead of once per completion.
        bool CompletedAny = false;
        // Achievements already in the profile return false at once from CheckIngameCompletion.
        // Repeated passes therefore cost only a dictionary lookup for each finished one.
        foreach ( Achievement achievement in IngameAchievements ) {
            if ( achievement.CheckIngameCompletion() ) CompletedAny = true;
        }
        // Disk is touched only when at least one check reported a met threshold.
        if ( CompletedAny ) Game.Instance.GameSettings.SaveToDisk();
    }

    /// <summary>
    /// Called to check for any single achievements being completed, such as it being the end of a specific wave
    /// </summary>
    public static void CheckSpecificIngameCompletion( AchievementType Type ) {
        // The dictionary is indexed directly, so Type must not be None and Initialize must have
        // run. Settings are saved only on a true result.
        if ( Achievements[Type].CheckIngameCompletion() ) Game.Instance.GameSettings.SaveToDisk();
    }

    /// <summary>
    /// Only intended to be called once, at the end of a game. Responsible also for checking ingame achievements, just in case they're tied into this, like being in a particular system.
    /// </summary>
    public static void CheckAllEndGameCompletion() {
        // Walks all achievements, not only the in-game list. Each check's switch ignores types it
        // has no case for, so each achievement is acted on only by the method that names it. The
        // in-game check runs first, which picks up thresholds reached since the last in-game pass.
        foreach ( Achievement achievement in Achievements.Values ) {
            // Its return value is ignored here because the save below happens regardless.
            achievement.CheckIngameCompletion();
            achievement.CheckEndGameCompletion();
        }
        // Saves even when nothing completed in this call.
        Game.Instance.GameSettings.SaveToDisk();
    }
    #endregion

    #region Non-Static Class Members
    /// <summary>
    /// The enum value's ToString text drives the other fields. It is also the key in the profile
    /// dictionaries and the identifier passed to Steamworks.
    /// </summary>
    public AchievementType Type;
    /// <summary>
    /// Set only for names ending in "_Silver" or "_Gold". Every other name keeps AchievementLevel's
    /// default value.
    /// </summary>
    public AchievementLevel Level;
    /// <summary>
    /// True when the enum name contains "_Ingame". This puts the achievement into
    /// IngameAchievements.
    /// </summary>
    public bool IsCheckedIngame;
    /// <summary>
    /// Parsed from an "EXPn_" name prefix. It stays 0 for base-game achievements, and 0 is the
    /// value the expansion status checks test against.
    /// </summary>
    public int AssociatedExpansion;
    /// <summary>
    /// Either the localized text or, for a missing expansion, the raw enum name with "*" appended.
    /// </summary>
    public string Name = string.Empty;
    /// <summary>
    /// Used as an alternative ordering key. It equals Name unless the language data has an
    /// "_AltOrder" entry.
    /// </summary>
    public string OrderName = string.Empty;
    /// <summary>
    /// Stays empty when the achievement's expansion is Missing, because no language lookup is made
    /// in that case.
    /// </summary>
    public string Description = string.Empty;

    /// <summary>
    /// Do not ever call this somewhere else to create a new achievement. They need to be based on the achievement type, and
    /// have an entry in a language file or they'll error eventually (when they need the description). Also, only note the
    /// first instance of a given achievement, and then clone that instead of calling new. Just to keep things fast.
    /// </summary>
    public Achievement( AchievementType Type ) {
        // Constructed only by Initialize, once per type. All fields below come from the type's
        // name, the language tables and the expansion statuses, so these must be loaded before
        // Initialize runs.
        this.Type = Type;
        string sType = this.Type.ToString();

        // Example: EXP2_BeatWarpJumper_Bronze gives "EXP2" before the first underscore, "2" after
        // removing "EXP", and so 2. The text before the first underscore must be EXP followed only
        // by digits, or Convert.ToInt32 throws FormatException.
        if ( sType.StartsWith( "EXP" ) ) AssociatedExpansion = Convert.ToInt32( sType.Split('_')[0].Replace("EXP", string.Empty) );
        ExpansionsStatus Status = ExpansionsStatus.Available;
        // Base-game achievements skip the lookup and count as Available. For an expansion number,
        // Game.ExpansionStatuses must hold that key.
        if ( AssociatedExpansion != 0 ) Status = Game.ExpansionStatuses[AssociatedExpansion];

        // Any status other than Missing, TrialOnly included, reads localized name and description.
        if ( Status != ExpansionsStatus.Missing ) {
            Name = Language.CurrentAchievements.GetValue( sType );
            Description = Language.CurrentAchievements.GetValue( sType + "_Desc" );
            OrderName = Name;
            // When the language data has a "<type>_AltOrder" key, its value replaces OrderName.
            // Otherwise OrderName stays equal to Name.
            if ( Language.CurrentAchievements.Contains( sType + "_AltOrder" ) ) OrderName = Language.CurrentAchievements.GetValue( sType + "_AltOrder" );
        } else {
            // No language entries are read for a missing expansion. For example,
            // EXP1_SlowDown_Bronze gets Name and OrderName "EXP1_SlowDown_Bronze*".
            Name = sType + "*";
            OrderName = Name;
        }
        // Checked as suffixes, so "_Silver" elsewhere in the name does not count.
        // Win40Planets_Ingame_Silver becomes Silver, and the "_Ingame" test below also marks it
        // in-game.
        if ( sType.EndsWith( "_Silver" ) ) Level = AchievementLevel.Silver;
        else if ( sType.EndsWith( "_Gold" ) ) Level = AchievementLevel.Gold;
        if ( sType.Contains( "_Ingame" ) ) IsCheckedIngame = true;
    }

    /// <summary>
    /// Base-game achievements are always shown. Expansion ones are shown only for Available or
    /// TrialOnly, so Missing or any other status hides them. The status is read on each access,
    /// while Name was fixed when the object was built.
    /// </summary>
    public bool IsToBeDisplayed {
        get {
            if ( AssociatedExpansion != 0 ) {
                ExpansionsStatus Status = Game.ExpansionStatuses[AssociatedExpansion];
                if ( Status == ExpansionsStatus.Available || Status == ExpansionsStatus.TrialOnly ) return true;
                return false;
            } else return true;
        }
    }

    /// <summary>
    /// Should only be called once, at the very end of the game.
    /// </summary>
    public void CheckEndGameCompletion() {        
        // LocalPlayer is read up front for the cases below that test HasWon or compare player
        // numbers.
        Player LocalPlayer = Game.Instance.players[Game.Instance.LocalPlayerNumber];
        PlayerProfile profile = Game.Instance.GameSettings.CurrentProfile;

        // IsFullyComplete also reports true when there is no profile or completion dictionary. In
        // that case nothing below is evaluated.
        if ( this.IsFullyComplete( profile ) ) return; //don't need to check if we have it all

        // Games where cheats were used never grant end-of-game achievements. The same applies to
        // games not yet over and to tutorials; these guards run before any case.
        if ( Game.Instance.Options.HasUsedCheats ) return;
        if ( !Game.Instance.IsGameOver ) return;
        if ( Game.Instance.CurrentTutorial != null ) return;

        // Most cases pass an AI type and a difficulty floor: Mat.Zero for Bronze, 7 for Silver and
        // 9 for Gold. A type with no case here, including the score and time thresholds, does
        // nothing.
        switch ( this.Type ) {
            case AchievementType.Detrencher_Bronze: this.CheckVictoryAgainstAIType( AIType.Entrenched_Homeworlder, Mat.Zero ); break;
            case AchievementType.Detrencher_Silver: this.CheckVictoryAgainstAIType( AIType.Entrenched_Homeworlder, (FInt)7 ); break;
            case AchievementType.Detrencher_Gold: this.CheckVictoryAgainstAIType( AIType.Entrenched_Homeworlder, (FInt)9 ); break;

            case AchievementType.FortBuster_Bronze: this.CheckVictoryAgainstAIType( AIType.Fortress_Baron, Mat.Zero ); break;
            case AchievementType.FortBuster_Silver: this.CheckVictoryAgainstAIType( AIType.Fortress_Baron, (FInt)7 ); break;
            case AchievementType.FortBuster_Gold: this.CheckVictoryAgainstAIType( AIType.Fortress_Baron, (FInt)9 ); break;

            case AchievementType.BrokenSledge_Bronze: this.CheckVictoryAgainstAIType( AIType.Sledge_Hammer, Mat.Zero ); break;
            case AchievementType.BrokenSledge_Silver: this.CheckVictoryAgainstAIType( AIType.Sledge_Hammer, (FInt)7 ); break;
            case AchievementType.BrokenSledge_Gold: this.CheckVictoryAgainstAIType( AIType.Sledge_Hammer, (FInt)9 ); break;

            case AchievementType.TurtleSoup_Bronze: this.CheckVictoryAgainstAIType( AIType.Turtle, Mat.Zero ); break;
            case AchievementType.TurtleSoup_Silver: this.CheckVictoryAgainstAIType( AIType.Turtle, (FInt)7 ); break;
            case AchievementType.TurtleSoup_Gold: this.CheckVictoryAgainstAIType( AIType.Turtle, (FInt)9 ); break;

            case AchievementType.TrainWreck_Bronze: this.CheckVictoryAgainstAIType( AIType.Train_Master, Mat.Zero ); break;
            case AchievementType.TrainWreck_Silver: this.CheckVictoryAgainstAIType( AIType.Train_Master, (FInt)7 ); break;
            case AchievementType.TrainWreck_Gold: this.CheckVictoryAgainstAIType( AIType.Train_Master, (FInt)9 ); break;

            case AchievementType.WhatADud_Bronze: this.CheckVictoryAgainstAIType( AIType.Mine_Enthusiast, Mat.Zero ); break;
            case AchievementType.WhatADud_Silver: this.CheckVictoryAgainstAIType( AIType.Mine_Enthusiast, (FInt)7 ); break;
            case AchievementType.WhatADud_Gold: this.CheckVictoryAgainstAIType( AIType.Mine_Enthusiast, (FInt)9 ); break;

            case AchievementType.TankBuster_Bronze: this.CheckVictoryAgainstAIType( AIType.The_Tank, Mat.Zero ); break;
            case AchievementType.TankBuster_Silver: this.CheckVictoryAgainstAIType( AIType.The_Tank, (FInt)7 ); break;
            case AchievementType.TankBuster_Gold: this.CheckVictoryAgainstAIType( AIType.The_Tank, (FInt)9 ); break;

            case AchievementType.RaidFail_Bronze: this.CheckVictoryAgainstAIType( AIType.Vicious_Raider, Mat.Zero ); break;
            case AchievementType.RaidFail_Silver: this.CheckVictoryAgainstAIType( AIType.Vicious_Raider, (FInt)7 ); break;
            case AchievementType.RaidFail_Gold: this.CheckVictoryAgainstAIType( AIType.Vicious_Raider, (FInt)9 ); break;

            case AchievementType.TrulyMad_Bronze: this.CheckVictoryAgainstAIType( AIType.Mad_Bomber, Mat.Zero ); break;
            case AchievementType.TrulyMad_Silver: this.CheckVictoryAgainstAIType( AIType.Mad_Bomber, (FInt)7 ); break;
            case AchievementType.TrulyMad_Gold: this.CheckVictoryAgainstAIType( AIType.Mad_Bomber, (FInt)9 ); break;

            case AchievementType.NotHungry_Bronze: this.CheckVictoryAgainstAIType( AIType.Feeding_Parasite, Mat.Zero ); break;
            case AchievementType.NotHungry_Silver: this.CheckVictoryAgainstAIType( AIType.Feeding_Parasite, (FInt)7 ); break;
            case AchievementType.NotHungry_Gold: this.CheckVictoryAgainstAIType( AIType.Feeding_Parasite, (FInt)9 ); break;

            case AchievementType.ISawThat_Bronze: this.CheckVictoryAgainstAIType( AIType.Stealth_Master, Mat.Zero ); break;
            case AchievementType.ISawThat_Silver: this.CheckVictoryAgainstAIType( AIType.Stealth_Master, (FInt)7 ); break;
            case AchievementType.ISawThat_Gold: this.CheckVictoryAgainstAIType( AIType.Stealth_Master, (FInt)9 ); break;

            case AchievementType.CounterThis_Bronze: this.CheckVictoryAgainstAIType( AIType.Counter_Spy, Mat.Zero ); break;
            case AchievementType.CounterThis_Silver: this.CheckVictoryAgainstAIType( AIType.Counter_Spy, (FInt)7 ); break;
            case AchievementType.CounterThis_Gold: this.CheckVictoryAgainstAIType( AIType.Counter_Spy, (FInt)9 ); break;

            case AchievementType.ElectricTurtleSoup_Bronze: this.CheckVictoryAgainstAIType( AIType.Teleporter_Turtle, Mat.Zero ); break;
            case AchievementType.ElectricTurtleSoup_Silver: this.CheckVictoryAgainstAIType( AIType.Teleporter_Turtle, (FInt)7 ); break;
            case AchievementType.ElectricTurtleSoup_Gold: this.CheckVictoryAgainstAIType( AIType.Teleporter_Turtle, (FInt)9 ); break;

            case AchievementType.CaughtInTheAct_Bronze: this.CheckVictoryAgainstAIType( AIType.Backdoor_Hacker, Mat.Zero ); break;
            case AchievementType.CaughtInTheAct_Silver: this.CheckVictoryAgainstAIType( AIType.Backdoor_Hacker, (FInt)7 ); break;
            case AchievementType.CaughtInTheAct_Gold: this.CheckVictoryAgainstAIType( AIType.Backdoor_Hacker, (FInt)9 ); break;

            case AchievementType.BrokenLegs_Bronze: this.CheckVictoryAgainstAIType( AIType.Assassin, Mat.Zero ); break;
            case AchievementType.BrokenLegs_Silver: this.CheckVictoryAgainstAIType( AIType.Assassin, (FInt)7 ); break;
            case AchievementType.BrokenLegs_Gold: this.CheckVictoryAgainstAIType( AIType.Assassin, (FInt)9 ); break;

            case AchievementType.PickOnSomeoneElse_Bronze: this.CheckVictoryAgainstAIType( AIType.Bully, Mat.Zero ); break;
            case AchievementType.PickOnSomeoneElse_Silver: this.CheckVictoryAgainstAIType( AIType.Bully, (FInt)7 ); break;
            case AchievementType.PickOnSomeoneElse_Gold: this.CheckVictoryAgainstAIType( AIType.Bully, (FInt)9 ); break;

            case AchievementType.TheGlowSlowlyDies_Bronze: this.CheckVictoryAgainstAIType( AIType.Attritioner, Mat.Zero ); break;
            case AchievementType.TheGlowSlowlyDies_Silver: this.CheckVictoryAgainstAIType( AIType.Attritioner, (FInt)7 ); break;
            case AchievementType.TheGlowSlowlyDies_Gold: this.CheckVictoryAgainstAIType( AIType.Attritioner, (FInt)9 ); break;

            case AchievementType.IAmBadlyBurned_Bronze: this.CheckVictoryAgainstAIType( AIType.Scorched_Earth, Mat.Zero ); break;
            case AchievementType.IAmBadlyBurned_Silver: this.CheckVictoryAgainstAIType( AIType.Scorched_Earth, (FInt)7 ); break;
            case AchievementType.IAmBadlyBurned_Gold: this.CheckVictoryAgainstAIType( AIType.Scorched_Earth, (FInt)9 ); break;

            case AchievementType.TurnOnTheLights_Bronze: this.CheckVictoryAgainstAIType( AIType.Shadow_Master, Mat.Zero ); break;
            case AchievementType.TurnOnTheLights_Silver: this.CheckVictoryAgainstAIType( AIType.Shadow_Master, (FInt)7 ); break;
            case AchievementType.TurnOnTheLights_Gold: this.CheckVictoryAgainstAIType( AIType.Shadow_Master, (FInt)9 ); break;

            case AchievementType.ManDown_Bronze: this.CheckVictoryAgainstAIType( AIType.Special_Forces_Captain, Mat.Zero ); break;
            case AchievementType.ManDown_Silver: this.CheckVictoryAgainstAIType( AIType.Special_Forces_Captain, (FInt)7 ); break;
            case AchievementType.ManDown_Gold: this.CheckVictoryAgainstAIType( AIType.Special_Forces_Captain, (FInt)9 ); break;

            case AchievementType.TechnoHouse_Bronze: this.CheckVictoryAgainstAIType( AIType.Technologist_Homeworlder, Mat.Zero ); break;
            case AchievementType.TechnoHouse_Silver: this.CheckVictoryAgainstAIType( AIType.Technologist_Homeworlder, (FInt)7 ); break;
            case AchievementType.TechnoHouse_Gold: this.CheckVictoryAgainstAIType( AIType.Technologist_Homeworlder, (FInt)9 ); break;

            case AchievementType.TechnoDancer_Bronze: this.CheckVictoryAgainstAIType( AIType.Technologist_Raider, Mat.Zero ); break;
            case AchievementType.TechnoDancer_Silver: this.CheckVictoryAgainstAIType( AIType.Technologist_Raider, (FInt)7 ); break;
            case AchievementType.TechnoDancer_Gold: this.CheckVictoryAgainstAIType( AIType.Technologist_Raider, (FInt)9 ); break;

            case AchievementType.FancyHammer_Bronze: this.CheckVictoryAgainstAIType( AIType.Technologist_Sledge_Hammer, Mat.Zero ); break;
            case AchievementType.FancyHammer_Silver: this.CheckVictoryAgainstAIType( AIType.Technologist_Sledge_Hammer, (FInt)7 ); break;
            case AchievementType.FancyHammer_Gold: this.CheckVictoryAgainstAIType( AIType.Technologist_Sledge_Hammer, (FInt)9 ); break;

            case AchievementType.IvoryTower_Bronze: this.CheckVictoryAgainstAIType( AIType.Technologist_Turtle, Mat.Zero ); break;
            case AchievementType.IvoryTower_Silver: this.CheckVictoryAgainstAIType( AIType.Technologist_Turtle, (FInt)7 ); break;
            case AchievementType.IvoryTower_Gold: this.CheckVictoryAgainstAIType( AIType.Technologist_Turtle, (FInt)9 ); break;

            case AchievementType.UltimateLeech_Bronze: this.CheckVictoryAgainstAIType( AIType.Technologist_Parasite, Mat.Zero ); break;
            case AchievementType.UltimateLeech_Silver: this.CheckVictoryAgainstAIType( AIType.Technologist_Parasite, (FInt)7 ); break;
            case AchievementType.UltimateLeech_Gold: this.CheckVictoryAgainstAIType( AIType.Technologist_Parasite, (FInt)9 ); break;

            case AchievementType.PeeledAndRoasted_Bronze: this.CheckVictoryAgainstAIType( AIType.The_Core, Mat.Zero ); break;
            case AchievementType.PeeledAndRoasted_Silver: this.CheckVictoryAgainstAIType( AIType.The_Core, (FInt)7 ); break;
            case AchievementType.PeeledAndRoasted_Gold: this.CheckVictoryAgainstAIType( AIType.The_Core, (FInt)9 ); break;


            // These require a win with the named minor faction present in the game options; the
            // faction's AI type and difficulty are not considered.
            case AchievementType.AreWeNotOnTheSameSide_Silver: this.CheckVictoryWithMinorFaction( AIMinorFaction.HumanMarauders ); break;
            case AchievementType.LookAtMyFriends_Bronze: this.CheckVictoryWithMinorFaction( AIMinorFaction.HumanResistanceFighters ); break;
            case AchievementType.TemperTantrums_Silver: this.CheckVictoryWithMinorFaction( AIMinorFaction.HumanColonyRebellions ); break;


            // Granted on any lost game that passed the guards above, whatever the opponents were.
            case AchievementType.FirstLoss:
                if ( !LocalPlayer.HasWon ) MarkComplete(); //we lost. Hooray!
                break;
            case AchievementType.First10Loss:
                // The foreach is the body of this if. A loss counts only when at least one AI
                // player has difficulty 10 or above, and the first match is enough.
                if ( !LocalPlayer.HasWon ) //we lost. Triple hooray!
                    foreach ( Player player in Game.Instance.players ) {
                        // Non-AI players and AIs below difficulty 10 are skipped, so a game
                        // against a single difficulty 9 AI does not qualify.
                        if ( player.Type != PlayerType.AI || player.AIDifficulty < (FInt)10 ) continue;
                        MarkComplete();
                        break;
                    }
                break;
            case AchievementType.FirstVictory_Silver:
                if ( LocalPlayer.HasWon ) MarkComplete(); //we won, ok
                break;
            case AchievementType.First10Victory_Gold:
                // Same scan as the loss case, but it requires the local player to have won.
                if ( LocalPlayer.HasWon ) //we won
                    foreach ( Player player in Game.Instance.players ) {
                        if ( player.Type != PlayerType.AI || player.AIDifficulty < (FInt)10 ) continue;
                        MarkComplete();
                        break;
                    }
                break;
            case AchievementType.FirstDouble10Victory_Gold:
                if ( LocalPlayer.HasWon ) { //we won
                    // Counts AI players at difficulty 10 or above; two are needed. AIs at 10 and 9
                    // give a count of 1, so nothing is granted.
                    int count = 0;
                    foreach ( Player player in Game.Instance.players ) {
                        if ( player.Type != PlayerType.AI || player.AIDifficulty < (FInt)10 ) continue;
                        count++;
                    }
                    if ( count >= 2 ) MarkComplete();
                }
                break;
            case AchievementType.Full10Victory_Gold:
                // Any AI with negative handicap, or any non-AI player with positive handicap,
                // returns from the whole method. No other code follows the switch, so this only
                // ends this case's check.
                foreach ( Player player in Game.Instance.players )
                    if ( player.Type == PlayerType.AI ) { if ( player.Handicap < 0 ) return; }
                    else if ( player.Handicap > 0 ) return;
                if ( LocalPlayer.HasWon ) { //we won        
                    int count = 0;
                    foreach ( Player player in Game.Instance.players ) {
                        if ( player.Type != PlayerType.AI || player.AIDifficulty < (FInt)10 ) continue;
                        count++;
                    }
                    // With the handicap gate passed, a win against one AI at difficulty 10 or more
                    // is enough.
                    if ( count >= 1 ) MarkComplete();
                }
                break;
            case AchievementType.Full10DoubleVictory_Gold:
                // Uses the same handicap gate as above, but the win needs two AIs at difficulty 10
                // or more.
                foreach ( Player player in Game.Instance.players )
                    if ( player.Type == PlayerType.AI ) { if ( player.Handicap < 0 ) return; }
                    else if ( player.Handicap > 0 ) return;
                if ( LocalPlayer.HasWon ) { //we won        
                    int count = 0;
                    foreach ( Player player in Game.Instance.players ) {
                        if ( player.Type != PlayerType.AI || player.AIDifficulty < (FInt)10 ) continue;
                        count++;
                    }
                    if ( count >= 2 ) MarkComplete();
                }
                break;
            case AchievementType.FirstCoOpGameComplete:
                // Passes when any player of type Player has a number other than the local
                // player's. Winning is not required, only the game-over guard above.
                foreach ( Player player in Game.Instance.players )
                    if ( player.Type == PlayerType.Player && player.Number != LocalPlayer.Number ) {
                        MarkComplete(); //there was another human player, who was not us
                        break;
                    }
                break;

            // These names contain "_Ingame", so they sit in IngameAchievements, yet
            // CheckIngameCompletion has no case for them. They complete only here, on a win, and
            // only when the map's planet count matches exactly.
            case AchievementType.Win10Planets_Ingame_Bronze:
                if ( LocalPlayer.HasWon ) CheckPlanetCount( 10 );
                break;
            case AchievementType.Win40Planets_Ingame_Silver:
                if ( LocalPlayer.HasWon ) CheckPlanetCount( 40 );
                break;
            case AchievementType.Win80Planets_Ingame_Silver:
                if ( LocalPlayer.HasWon ) CheckPlanetCount( 80 );
                break;
            case AchievementType.Win100Planets_Ingame_Gold:
                if ( LocalPlayer.HasWon ) CheckPlanetCount( 100 );
                break;
            case AchievementType.Win120Planets_Ingame_Gold:
                if ( LocalPlayer.HasWon ) CheckPlanetCount( 120 );
                break;


            // Requires a win with the Avenger plot switched on for either AI player slot in the
            // options.
            case AchievementType.WonWithAvenger_Gold:
                this.CheckVictoryWithAIPlot( AIPlot.Avenger );
                break;


            // Expansion achievements follow the same floor pattern as the base ones. This switch
            // does not look at AssociatedExpansion or expansion status.
            case AchievementType.EXP1_GoBackWhereYouCameFrom_Bronze: this.CheckVictoryAgainstAIType( AIType.ZenithDescendant, Mat.Zero ); break;
            case AchievementType.EXP1_GoBackWhereYouCameFrom_Silver: this.CheckVictoryAgainstAIType( AIType.ZenithDescendant, (FInt)7 ); break;
            case AchievementType.EXP1_GoBackWhereYouCameFrom_Gold: this.CheckVictoryAgainstAIType( AIType.ZenithDescendant, (FInt)9 ); break;

            case AchievementType.EXP1_WhatANinny_Bronze: this.CheckVictoryAgainstAIType( AIType.ShieldNinny, Mat.Zero ); break;
            case AchievementType.EXP1_WhatANinny_Silver: this.CheckVictoryAgainstAIType( AIType.ShieldNinny, (FInt)7 ); break;
            case AchievementType.EXP1_WhatANinny_Gold: this.CheckVictoryAgainstAIType( AIType.ShieldNinny, (FInt)9 ); break;

            case AchievementType.EXP1_DoISeemHeavierToYou_Bronze: this.CheckVictoryAgainstAIType( AIType.GravDriller, Mat.Zero ); break;
            case AchievementType.EXP1_DoISeemHeavierToYou_Silver: this.CheckVictoryAgainstAIType( AIType.GravDriller, (FInt)7 ); break;
            case AchievementType.EXP1_DoISeemHeavierToYou_Gold: this.CheckVictoryAgainstAIType( AIType.GravDriller, (FInt)9 ); break;

            case AchievementType.EXP1_DoNotOpenThatDoor_Bronze: this.CheckVictoryAgainstAIType( AIType.OneWayDoormaster, Mat.Zero ); break;
            case AchievementType.EXP1_DoNotOpenThatDoor_Silver: this.CheckVictoryAgainstAIType( AIType.OneWayDoormaster, (FInt)7 ); break;
            case AchievementType.EXP1_DoNotOpenThatDoor_Gold: this.CheckVictoryAgainstAIType( AIType.OneWayDoormaster, (FInt)9 ); break;

            case AchievementType.EXP1_SkeweredLizard_Bronze: this.CheckVictoryAgainstAIType( AIType.Camouflager, Mat.Zero ); break;
            case AchievementType.EXP1_SkeweredLizard_Silver: this.CheckVictoryAgainstAIType( AIType.Camouflager, (FInt)7 ); break;
            case AchievementType.EXP1_SkeweredLizard_Gold: this.CheckVictoryAgainstAIType( AIType.Camouflager, (FInt)9 ); break;

            case AchievementType.EXP1_ILikeTryingNewThings_Bronze: this.CheckVictoryAgainstAIType( AIType.Experimentalist, Mat.Zero ); break;
            case AchievementType.EXP1_ILikeTryingNewThings_Silver: this.CheckVictoryAgainstAIType( AIType.Experimentalist, (FInt)7 ); break;
            case AchievementType.EXP1_ILikeTryingNewThings_Gold: this.CheckVictoryAgainstAIType( AIType.Experimentalist, (FInt)9 ); break;

            case AchievementType.EXP1_CaptainWeAreTakingDamage_Bronze: this.CheckVictoryAgainstAIType( AIType.StarfleetCommander, Mat.Zero ); break;
            case AchievementType.EXP1_CaptainWeAreTakingDamage_Silver: this.CheckVictoryAgainstAIType( AIType.StarfleetCommander, (FInt)7 ); break;
            case AchievementType.EXP1_CaptainWeAreTakingDamage_Gold: this.CheckVictoryAgainstAIType( AIType.StarfleetCommander, (FInt)9 ); break;

            case AchievementType.EXP1_SlowDown_Bronze: this.CheckVictoryAgainstAIType( AIType.SpeedRacer, Mat.Zero ); break;
            case AchievementType.EXP1_SlowDown_Silver: this.CheckVictoryAgainstAIType( AIType.SpeedRacer, (FInt)7 ); break;
            case AchievementType.EXP1_SlowDown_Gold: this.CheckVictoryAgainstAIType( AIType.SpeedRacer, (FInt)9 ); break;

            case AchievementType.EXP1_Kumbaya_Bronze: this.CheckVictoryAgainstAIType( AIType.Peacemaker, Mat.Zero ); break;
            case AchievementType.EXP1_Kumbaya_Silver: this.CheckVictoryAgainstAIType( AIType.Peacemaker, (FInt)7 ); break;
            case AchievementType.EXP1_Kumbaya_Gold: this.CheckVictoryAgainstAIType( AIType.Peacemaker, (FInt)9 ); break;

            case AchievementType.EXP1_YouGuysAreMean_Bronze: this.CheckVictoryAgainstAIType( AIType.TagTeamer, Mat.Zero ); break;
            case AchievementType.EXP1_YouGuysAreMean_Silver: this.CheckVictoryAgainstAIType( AIType.TagTeamer, (FInt)7 ); break;
            case AchievementType.EXP1_YouGuysAreMean_Gold: this.CheckVictoryAgainstAIType( AIType.TagTeamer, (FInt)9 ); break;

            case AchievementType.EXP1_PipeDown_Bronze: this.CheckVictoryAgainstAIType( AIType.Alarmist, Mat.Zero ); break;
            case AchievementType.EXP1_PipeDown_Silver: this.CheckVictoryAgainstAIType( AIType.Alarmist, (FInt)7 ); break;
            case AchievementType.EXP1_PipeDown_Gold: this.CheckVictoryAgainstAIType( AIType.Alarmist, (FInt)9 ); break;

            case AchievementType.EXP1_BulletproofVest_Bronze: this.CheckVictoryAgainstAIType( AIType.Raid_Engine, Mat.Zero ); break;
            case AchievementType.EXP1_BulletproofVest_Silver: this.CheckVictoryAgainstAIType( AIType.Raid_Engine, (FInt)7 ); break;
            case AchievementType.EXP1_BulletproofVest_Gold: this.CheckVictoryAgainstAIType( AIType.Raid_Engine, (FInt)9 ); break;

            case AchievementType.EXP1_TheBiggerTheyAre_Bronze: this.CheckVictoryAgainstAIType( AIType.Golemite, Mat.Zero ); break;
            case AchievementType.EXP1_TheBiggerTheyAre_Silver: this.CheckVictoryAgainstAIType( AIType.Golemite, (FInt)7 ); break;
            case AchievementType.EXP1_TheBiggerTheyAre_Gold: this.CheckVictoryAgainstAIType( AIType.Golemite, (FInt)9 ); break;

            case AchievementType.EXP1_IHateRaspberry_Bronze: this.CheckVictoryAgainstAIType( AIType.RadarJammer, Mat.Zero ); break;
            case AchievementType.EXP1_IHateRaspberry_Silver: this.CheckVictoryAgainstAIType( AIType.RadarJammer, (FInt)7 ); break;
            case AchievementType.EXP1_IHateRaspberry_Gold: this.CheckVictoryAgainstAIType( AIType.RadarJammer, (FInt)9 ); break;


            // These Silver achievements need a win with the given faction key present in the
            // options.
            case AchievementType.EXP1_DiscountsNotAccepted_Silver: this.CheckVictoryWithMinorFaction( AIMinorFaction.ZenithTraders ); break;
            case AchievementType.EXP1_ForgetTheIndigenous_Silver: this.CheckVictoryWithMinorFaction( AIMinorFaction.ZenithMiners ); break;
            case AchievementType.EXP1_PowerOfTheSunInMyHand_Silver: this.CheckVictoryWithMinorFaction( AIMinorFaction.ZenithDysonSphere ); break;
            case AchievementType.EXP1_Insatiable_Silver: this.CheckVictoryWithMinorFaction( AIMinorFaction.ZenithDevourer ); break;




            // Second-expansion AI types use the same Bronze, Silver and Gold floors as every other
            // AI-type case.
            case AchievementType.EXP2_BeatNeinzulViralEnthusiast_Bronze: this.CheckVictoryAgainstAIType( AIType.NeinzulViralEnthusiast, Mat.Zero ); break;
            case AchievementType.EXP2_BeatNeinzulViralEnthusiast_Silver: this.CheckVictoryAgainstAIType( AIType.NeinzulViralEnthusiast, (FInt)7 ); break;
            case AchievementType.EXP2_BeatNeinzulViralEnthusiast_Gold: this.CheckVictoryAgainstAIType( AIType.NeinzulViralEnthusiast, (FInt)9 ); break;

            case AchievementType.EXP2_BeatSupportCorps_Bronze: this.CheckVictoryAgainstAIType( AIType.SupportCorps, Mat.Zero ); break;
            case AchievementType.EXP2_BeatSupportCorps_Silver: this.CheckVictoryAgainstAIType( AIType.SupportCorps, (FInt)7 ); break;
            case AchievementType.EXP2_BeatSupportCorps_Gold: this.CheckVictoryAgainstAIType( AIType.SupportCorps, (FInt)9 ); break;

            case AchievementType.EXP2_BeatNeinzulClusterBomber_Bronze: this.CheckVictoryAgainstAIType( AIType.NeinzulClusterBomber, Mat.Zero ); break;
            case AchievementType.EXP2_BeatNeinzulClusterBomber_Silver: this.CheckVictoryAgainstAIType( AIType.NeinzulClusterBomber, (FInt)7 ); break;
            case AchievementType.EXP2_BeatNeinzulClusterBomber_Gold: this.CheckVictoryAgainstAIType( AIType.NeinzulClusterBomber, (FInt)9 ); break;

            case AchievementType.EXP2_BeatNeinzulYoungster_Bronze: this.CheckVictoryAgainstAIType( AIType.NeinzulYoungster, Mat.Zero ); break;
            case AchievementType.EXP2_BeatNeinzulYoungster_Silver: this.CheckVictoryAgainstAIType( AIType.NeinzulYoungster, (FInt)7 ); break;
            case AchievementType.EXP2_BeatNeinzulYoungster_Gold: this.CheckVictoryAgainstAIType( AIType.NeinzulYoungster, (FInt)9 ); break;

            case AchievementType.EXP2_BeatNeinzulNester_Bronze: this.CheckVictoryAgainstAIType( AIType.NeinzulNester, Mat.Zero ); break;
            case AchievementType.EXP2_BeatNeinzulNester_Silver: this.CheckVictoryAgainstAIType( AIType.NeinzulNester, (FInt)7 ); break;
            case AchievementType.EXP2_BeatNeinzulNester_Gold: this.CheckVictoryAgainstAIType( AIType.NeinzulNester, (FInt)9 ); break;

            case AchievementType.EXP2_BeatWarpJumper_Bronze: this.CheckVictoryAgainstAIType( AIType.WarpJumper, Mat.Zero ); break;
            case AchievementType.EXP2_BeatWarpJumper_Silver: this.CheckVictoryAgainstAIType( AIType.WarpJumper, (FInt)7 ); break;
            case AchievementType.EXP2_BeatWarpJumper_Gold: this.CheckVictoryAgainstAIType( AIType.WarpJumper, (FInt)9 ); break;

            // These check for a win with the named faction in the options, like the other faction
            // cases.
            case AchievementType.EXP2_WonWithNeinzulPreservationWarden_Silver: this.CheckVictoryWithMinorFaction( AIMinorFaction.NeinzulPreservationWardens ); break;
            case AchievementType.EXP2_WonWithNeinzulRoamingEnclaves_Silver: this.CheckVictoryWithMinorFaction( AIMinorFaction.NeinzulRoamingEnclaves ); break;
            case AchievementType.EXP2_WonWithNeinzulRocketryCorps_Silver: this.CheckVictoryWithMinorFaction( AIMinorFaction.NeinzulRocketryCorps ); break;

            // Both plot cases look in the plot dictionaries of the first and second AI players;
            // enabling it on either one suffices.
            case AchievementType.EXP2_WonWithHybridHives_Gold:
                this.CheckVictoryWithAIPlot( AIPlot.EXP2_Subroutines );
                break;
            case AchievementType.EXP2_WonWithAdvancedHybridHives_Gold:
                this.CheckVictoryWithAIPlot( AIPlot.EXP2_AdvancedSubroutines );
                break;
        }
    }

    /// <summary>
    /// Can be, and generally will be, called multiple times. Should only return true once.
    /// </summary>
    public bool CheckIngameCompletion() {
        // Unlike the end-game check, there is no game-over or tutorial guard. This makes it usable
        // mid-game, after loading a map or at a specific wave.
        Player LocalPlayer = Game.Instance.players[Game.Instance.LocalPlayerNumber];
        PlayerProfile profile = Game.Instance.GameSettings.CurrentProfile;

        // A false result here lets the static callers skip saving when everything is already
        // recorded.
        if ( this.IsFullyComplete( profile ) ) return false; //don't need to check if we have it all

        if ( Game.Instance.Options.HasUsedCheats ) return false;

        // Each case returns true right after a met threshold, and every other path breaks to the
        // final false. True means the threshold was met; MarkComplete can still record nothing
        // when the profile's name differs from the local player's.
        switch ( this.Type ) {
            case AchievementType.PointsFiveHundredK_Ingame_Bronze:
                // Score thresholds are inclusive, so exactly 500000 points is enough.
                if ( LocalPlayer.Score >= 500000 ) {
                    MarkComplete(); return true;
                }
                break;
            case AchievementType.PointsOneMillion_Ingame_Silver:
                if ( LocalPlayer.Score >= 1000000 ) {
                    MarkComplete(); return true;
                }
                break;
            case AchievementType.PointsFiveMillion_Ingame_Silver:
                if ( LocalPlayer.Score >= 5000000 ) {
                    MarkComplete(); return true;
                }
                break;
            case AchievementType.PointsTenMillion_Ingame_Gold:
                if ( LocalPlayer.Score >= 10000000 ) {
                    MarkComplete(); return true;
                }
                break;

            case AchievementType.TimeOneHour_Ingame_Bronze:
                // Time thresholds are strict and measured in game seconds. 3600 (one hour) does
                // not pass while 3601 does, and 129600 is thirty-six hours.
                if ( Game.Instance.GameSecond > 3600 ) {
                    MarkComplete(); return true;
                }
                break;
            case AchievementType.TimeFiveHours_Ingame_Bronze:
                if ( Game.Instance.GameSecond > 18000 ) {
                    MarkComplete(); return true;
                }
                break;
            case AchievementType.TimeTenHours_Ingame_Bronze:
                if ( Game.Instance.GameSecond > 36000 ) {
                    MarkComplete(); return true;
                }
                break;
            case AchievementType.TimeFifteenHours_Ingame_Silver:
                if ( Game.Instance.GameSecond > 54000 ) {
                    MarkComplete(); return true;
                }
                break;
            case AchievementType.TimeTwentyFourHours_Ingame_Gold:
                if ( Game.Instance.GameSecond > 86400 ) {
                    MarkComplete(); return true;
                }
                break;
            case AchievementType.TimeThirtySixHours_Ingame_Gold:
                if ( Game.Instance.GameSecond > 129600 ) {
                    MarkComplete(); return true;
                }
                break;

            case AchievementType.ExtremeKSaver_Ingame_Gold:
                // Stored knowledge must reach 50000, inclusive.
                if ( LocalPlayer.StoredKnowledge >= 50000 ) {
                    MarkComplete(); return true;
                }
                break;
            case AchievementType.MaxedOutResources_Ingame_Gold:
                // Both stored metal and stored crystal must reach 999999; one of them alone is not
                // enough.
                if ( LocalPlayer.StoredMetal >= 999999 && LocalPlayer.StoredCrystal >= 999999 ) {
                    MarkComplete(); return true;
                }
                break;
            case AchievementType.Energy50kExcess_Ingame_Bronze:
                // Net energy thresholds are inclusive, from 50000 up to 2000000.
                if ( LocalPlayer.NetEnergy >= 50000 ) {
                    MarkComplete(); return true;
                }
                break;
            case AchievementType.Energy150kExcess_Ingame_Silver:
                if ( LocalPlayer.NetEnergy >= 150000 ) {
                    MarkComplete(); return true;
                }
                break;
            case AchievementType.Energy300kExcess_Ingame_Silver:
                if ( LocalPlayer.NetEnergy >= 300000 ) {
                    MarkComplete(); return true;
                }
                break;
            case AchievementType.Energy2mExcess_Ingame_Gold:
                if ( LocalPlayer.NetEnergy >= 2000000 ) {
                    MarkComplete(); return true;
                }
                break;

            case AchievementType.Kill30K_Ingame_Bronze:
                // Kill counts are strict, so exactly 30000 kills does not pass and 30001 does.
                if ( LocalPlayer.Stats.TotalShipsKilled > 30000 ) {
                    MarkComplete(); return true;
                }
                break;
            case AchievementType.Kill75K_Ingame_Silver:
                if ( LocalPlayer.Stats.TotalShipsKilled > 75000 ) {
                    MarkComplete(); return true;
                }
                break;
            case AchievementType.Kill200K_Ingame_Gold:
                if ( LocalPlayer.Stats.TotalShipsKilled > 200000 ) {
                    MarkComplete(); return true;
                }
                break;

            case AchievementType.Lose30K_Ingame_Bronze:
                // Ship-loss counts are strict in the same way as kills.
                if ( LocalPlayer.Stats.TotalShipsLost > 30000 ) {
                    MarkComplete(); return true;
                }
                break;
            case AchievementType.Lose75K_Ingame_Silver:
                if ( LocalPlayer.Stats.TotalShipsLost > 75000 ) {
                    MarkComplete(); return true;
                }
                break;
            case AchievementType.Lose200K_Ingame_Gold:
                if ( LocalPlayer.Stats.TotalShipsLost > 200000 ) {
                    MarkComplete(); return true;
                }
                break;

            case AchievementType.Reclaim1K_Ingame_Bronze:
                // Reclaim counts are strict, so exactly 1000 reclaimed ships does not pass.
                if ( LocalPlayer.Stats.TotalShipsReclaimed > 1000 ) {
                    MarkComplete(); return true;
                }
                break;
            case AchievementType.Reclaim5K_Ingame_Silver:
                if ( LocalPlayer.Stats.TotalShipsReclaimed > 5000 ) {
                    MarkComplete(); return true;
                }
                break;
            case AchievementType.Reclaim15K_Ingame_Gold:
                if ( LocalPlayer.Stats.TotalShipsReclaimed > 15000 ) {
                    MarkComplete(); return true;
                }
                break;
            case AchievementType.Reclaim30K_Ingame_Gold:
                if ( LocalPlayer.Stats.TotalShipsReclaimed > 30000 ) {
                    MarkComplete(); return true;
                }
                break;

            case AchievementType.Scrap100_Ingame_Bronze:
                // Counts use TotalShipsSold and are strict, so 101 ships sold passes the 100
                // threshold.
                if ( LocalPlayer.Stats.TotalShipsSold > 100 ) {
                    MarkComplete(); return true;
                }
                break;
            case AchievementType.Scrap1000_Ingame_Bronze:
                if ( LocalPlayer.Stats.TotalShipsSold > 1000 ) {
                    MarkComplete(); return true;
                }
                break;
            case AchievementType.Scrap10000_Ingame_Silver:
                if ( LocalPlayer.Stats.TotalShipsSold > 10000 ) {
                    MarkComplete(); return true;
                }
                break;
            case AchievementType.Scrap20000_Ingame_Gold:
                if ( LocalPlayer.Stats.TotalShipsSold > 20000 ) {
                    MarkComplete(); return true;
                }
                break;

            case AchievementType.Control2Planets_Ingame_Bronze:
                // CheckPlanetControl calls MarkComplete itself, so these cases only pass its
                // result on.
                if ( CheckPlanetControl( 2 ) ) return true;
                break;
            case AchievementType.Control5Planets_Ingame_Bronze:
                if ( CheckPlanetControl( 5 ) ) return true;
                break;
            case AchievementType.Control15Planets_Ingame_Bronze:
                if ( CheckPlanetControl( 15 ) ) return true;
                break;
            case AchievementType.Control25Planets_Ingame_Silver:
                if ( CheckPlanetControl( 25 ) ) return true;
                break;
            case AchievementType.Control35Planets_Ingame_Silver:
                if ( CheckPlanetControl( 35 ) ) return true;
                break;
            case AchievementType.Control50Planets_Ingame_Gold:
                if ( CheckPlanetControl( 50 ) ) return true;
                break;
            case AchievementType.Control80Planets_Ingame_Gold:
                if ( CheckPlanetControl( 80 ) ) return true;
                break;
            case AchievementType.Control110Planets_Ingame_Gold:
                if ( CheckPlanetControl( 110 ) ) return true;
                break;
        }
        return false;
    }

    /// <summary>
    /// Counts planets held by the local player's side, stopping as soon as the count reaches the
    /// target. Example: a target of 2 with a home planet and two captured planets completes on the
    /// second captured one. A target of 0 still needs one qualifying planet, since the test runs
    /// only after an increment.
    /// </summary>
    public bool CheckPlanetControl( int NeededPlanetCount ) {
        int count = 0;
        foreach ( Planet planet in Game.Instance.planets ) {
            if ( planet.WasOriginallyHomePlanet ) continue; //dont give them achievement points just for starting with more planets than normal
            // A planet counts only when Player.AreSameTeam accepts its controller against the
            // local player number.
            if ( !Player.AreSameTeam( planet.ControllingPlayer, Game.Instance.LocalPlayerNumber ) ) continue;
            count++;
            if ( count >= NeededPlanetCount ) {                
                MarkComplete();
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Measures the map, not ownership: it counts non-obstacle planets and marks completion only on
    /// an exact match. With a target of 40, a map of 39 or 41 such planets gives nothing.
    /// </summary>
    public void CheckPlanetCount( int ExactPlanetCount ) {
        int count = 0;
        foreach ( Planet planet in Game.Instance.planets ) {
            if ( planet.IsObstacle ) continue; //asteroids and warp wells dont count
            count++;
            // Leaves early once the count passes the target, since an exact match is no longer
            // possible.
            if ( count > ExactPlanetCount ) return; //if too many planets, then definitely not the exact amount
        }
        //when they match, complete the achievement
        if ( count == ExactPlanetCount ) MarkComplete();
    }

    /// <summary>
    /// Requires a win, then any AI player of the given type whose difficulty is not below the
    /// floor. For a Silver floor of 7, an AI at 7 passes and one at 6 does not. One such AI is
    /// enough, so the loop breaks.
    /// </summary>
    public void CheckVictoryAgainstAIType( AIType AI, FInt Difficulty ) {
        Player LocalPlayer = Game.Instance.players[Game.Instance.LocalPlayerNumber];
        if ( !LocalPlayer.HasWon ) return; //if we lost, then skip this
        foreach ( Player player in Game.Instance.players ) {
            if ( player.Type != PlayerType.AI ) continue;
            if ( player.AIType != AI || player.AIDifficulty < Difficulty ) continue;
            MarkComplete();
            break;
        }
    }

    /// <summary>
    /// Only the presence of the faction key in Options.AIMinorFactions matters; the value stored
    /// with it is not read.
    /// </summary>
    public void CheckVictoryWithMinorFaction( AIMinorFaction MinorFaction ) {
        Player LocalPlayer = Game.Instance.players[Game.Instance.LocalPlayerNumber];
        if ( !LocalPlayer.HasWon ) return; //if we lost, then skip this
        if ( Game.Instance.Options.AIMinorFactions.ContainsKey( MinorFaction ) ) {
            MarkComplete();
        }
    }

    /// <summary>
    /// The plot must be present and set to true in either AI player's plot dictionary. The
    /// ContainsKey checks keep the indexer from being used on an absent key.
    /// </summary>
    public void CheckVictoryWithAIPlot( AIPlot Plot ) {
        Player LocalPlayer = Game.Instance.players[Game.Instance.LocalPlayerNumber];
        if ( !LocalPlayer.HasWon ) return; //if we lost, then skip this

        if ( Game.Instance.Options.FirstAIPlayerPlots.ContainsKey( Plot ) &&
             Game.Instance.Options.FirstAIPlayerPlots[Plot] == true
           ) {
            // Returning after the first match keeps MarkComplete from running twice when both
            // players have the plot.
            MarkComplete();
            return;
        }
        if ( Game.Instance.Options.SecondAIPlayerPlots.ContainsKey( Plot ) &&
             Game.Instance.Options.SecondAIPlayerPlots[Plot] == true
           ) {
            MarkComplete();
            return;
        }
    }

    /// <summary>
    /// Treats a missing profile or missing dictionary as complete, which makes every check skip its
    /// work. Otherwise the presence of the type's key, whatever its timestamp, marks it done.
    /// </summary>
    private bool IsFullyComplete( PlayerProfile profile ) {
        if ( profile == null || profile.CompletedAchievements == null ) return true;
        if ( !profile.CompletedAchievements.ContainsKey( Type ) ) return false;
        return true;
    }

    /// <summary>
    /// Records completion in the profile and on Steamworks, then notifies the player. It records
    /// only when the profile's player name equals the local player's name.
    /// </summary>
    private void MarkComplete() {
        PlayerProfile profile = Game.Instance.GameSettings.CurrentProfile;
        Player LocalPlayer = Game.Instance.players[Game.Instance.LocalPlayerNumber];
        if ( !profile.PlayerName.Equals( LocalPlayer.Name ) ) return; //this is being done in a multiplayer game and this player did not earn the achievement yet

        // The timestamp is set only on the first completion. Later calls leave the original time
        // in place.
        if ( profile != null && profile.CompletedAchievements != null &&
             !profile.CompletedAchievements.ContainsKey( Type ) ) profile.CompletedAchievements[Type] = System.DateTime.Now;

        // Steam state is tracked in its own dictionary, so SetAchievement and
        // FinishSetAchievements run only the first time a type is recorded there. This happens
        // only while Steamworks reports it is running achievements.
        if ( Steamworks.IsRunningAchievements && profile != null && profile.CompletedAchievementsSteam != null &&
             !profile.CompletedAchievementsSteam.ContainsKey( Type ) ) { profile.CompletedAchievementsSteam[Type] = true; Steamworks.SetAchievement( Type.ToString() ); Steamworks.FinishSetAchievements(); }


        // The message and sound follow each call that gets past the name check, even if nothing
        // new was recorded. The callers' IsFullyComplete checks normally keep such repeats away.
        // The localized "AchievementUnlocked" text is joined directly to Name.
        ZenmevelGUIManager.Instance.AddLocalMessage( new TextLine( string.Empty, Language.Current.GetValue( "AchievementUnlocked" ) + Name, FontType.ChatText, ColorMath.Gold ) );
        Game.Instance.PlaySoundIfNotPlaying( "Achievement", SoundType.Interface );
    }
    #endregion
}
