/*
 * Loads localized display strings from XML files into dictionaries keyed by id and serves lookups
 * from them. Initialize builds one instance for each of a fixed list of file names, publishes them
 * through the static Current* fields, and then InitializeFromCurrent copies many entries of the
 * main instance into static string fields. Each instance reads the shared trans file for its name
 * first. Unless a transonly.txt marker exists, it then reads the file in the chosen language's
 * folder, and once a trans file has parsed, those later files only fill ids that are still absent.
 * Missing files, unreadable XML, rejected entries and lookups of unknown ids are appended as text
 * to the path in LanguageErrorsFile, so that path must be set first; Initialize does this before
 * it constructs anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Xml;

/// <summary>
/// Each instance holds the strings of one logical file name, such as "main" or "ships", for one
/// language. Instances built with the three-argument constructor also hold the expansion files
/// numbered 1 and 2. The static part of the class holds the active instances and the strings
/// already pulled out of the main one.
/// </summary>
public class Language
{
    /// <summary>
    /// Becomes true once any non-trans XML file for this instance parses, even if its root element
    /// turns out to be missing or every entry fails to add. It stays false when the language file
    /// is absent or unreadable, or when transonly.txt causes the language file to be skipped.
    /// </summary>
    public bool WasFileOpened = false;
    /// <summary>
    /// Instance for the "main" file, assigned by Initialize. InitializeFromCurrent reads the static
    /// strings out of it with GetValueOnce, which removes each entry it reads, so after that call
    /// those ids are no longer in this instance's dictionary.
    /// </summary>
    public static Language Current;
    /// <summary>
    /// Word total shared by every instance and never reset here; it grows only when
    /// Game.Instance.TestMode is true. Each added entry contributes the number of pieces its raw
    /// text splits into on space, period, comma and hyphen, so "Build 3 ships, now." adds 4 and
    /// "ship-to-ship" adds 3.
    /// </summary>
    public static int WordsLoaded;
    /// <summary>
    /// Set as soon as any trans file parses, before its entries are read, and never cleared. From
    /// then on, every non-trans file loaded into this instance runs in fill-only mode and skips ids
    /// that are already present instead of adding them.
    /// </summary>
    public bool HasLoadedTrans = false;
    /// <summary>
    /// These fields, down to CurrentTips, each hold the instance for one file name, and each is
    /// assigned by Initialize. They stay null until Initialize runs, and in a UI-less game most of
    /// them hold instances whose dictionaries are empty.
    /// </summary>
    public static Language CurrentShips = null;
    public static Language CurrentShipTypes = null;
    public static Language CurrentAITypes = null;
    public static Language CurrentMapStyles = null;
    public static Language CurrentGalaxyDisplay = null;
    public static Language CurrentTutorialSteps = null;
    public static Language CurrentTechs = null;
    public static Language CurrentAIMods = null;
    public static Language CurrentAIPlots = null;
    public static Language CurrentMinorFactions = null;
    public static Language CurrentMinimapDisplay = null;
    public static Language CurrentGalaxyDisplayFilter = null;
    public static Language CurrentAchievements = null;
    public static Language CurrentActionStatus = null;
    public static Language CurrentJournalStrings = null;
    public static Language CurrentTips = null;
    /// <summary>
    /// LanguageName selects the subfolder under Language/ for non-trans files. LanguageFile is the
    /// base file name without ".xml"; it is used by both the trans and the language paths, and
    /// expansion loads put the expansion number in front of it.
    /// </summary>
    public string LanguageName = string.Empty;
    public string LanguageFile = string.Empty;
    /// <summary>
    /// Maps an id to its formatted text. Entries go in through Add, so a second entry with the same
    /// id throws and is caught per entry, leaving the first value in place. GetValueOnce deletes
    /// entries, and the Dictionary property hands out this same object.
    /// </summary>
    private Dictionary<string, string> valuesDictionary = new Dictionary<string, string>();
    /// <summary>
    /// Ids already reported as missing by GetValue or GetValueOnce on this instance, so that each
    /// one is written to the error log at most once. Only the keys matter; every value stored is
    /// true.
    /// </summary>
    private Dictionary<string, bool> missingValues = new Dictionary<string, bool>();

    /// <summary>
    /// Reads only the base file pair: the trans file, then the language file. Unlike the
    /// three-argument constructor, it does not check Game.IsUILess and does not look for expansion
    /// files.
    /// </summary>
    public Language(string LanguageName, string LanguageFile)
    {
        this.LanguageName = LanguageName;
        this.LanguageFile = LanguageFile;
        // Only whether the marker file exists matters; its contents are never read. The check is
        // repeated on every construction, so creating or deleting the marker changes the behaviour
        // of later instances.
        bool transOnly = File.Exists(Configuration.CurrentDirectory + "/Language/trans/transonly.txt");
        // The trans file must be read first so that HasLoadedTrans is set before the language file
        // runs. In the reverse order, the language file would Add every id, and the trans file's
        // Add calls would then throw on every shared id and log each one as an error.
        OpenLanguageFile(true);
        if (!transOnly)
        {
            OpenLanguageFile(false);
        }
    }

    /// <summary>
    /// Used by Initialize. When Game.IsUILess is true and IncludeInUILess is false, only the two
    /// names are stored and nothing is read, so GetValue returns the missing marker for every id.
    /// Otherwise it loads the base pair and then expansions 1 and 2, each as a trans file followed
    /// by a language file.
    /// </summary>
    public Language(string LanguageName, string LanguageFile, bool IncludeInUILess)
    {
        this.LanguageName = LanguageName;
        this.LanguageFile = LanguageFile;
        if (Game.IsUILess && !IncludeInUILess)
        {
            // Both names are already set, so the path fields are filled in. The dictionary,
            // however, stays empty and both load flags stay false.
            return;
        }
        // Same marker check as the two-argument constructor, but this value gates the
        // language-folder files of all three passes: base, expansion 1 and expansion 2.
        bool transOnly = File.Exists(Configuration.CurrentDirectory + "/Language/trans/transonly.txt");
        // Passing 0 selects the unprefixed base file names. This makes the call equivalent to the
        // bool-only overload, except that a missing base language file also goes to the Unity
        // console.
        OpenLanguageFile(0, true);
        if (!transOnly)
        {
            OpenLanguageFile(0, false);
        }
        // Runs with i equal to 1 and then 2, so the files read are the ones whose names begin with
        // "1" or "2" before LanguageFile. Expansion files that are absent are skipped without any
        // log entry.
        for (int i = 1; i <= 2; i++)
        {
            // Trans entries are always added with Add. An expansion trans id that is already in
            // the dictionary, from the base trans or base language file, therefore throws, is
            // logged, and keeps the earlier value.
            OpenLanguageFile(i, true);
            if (!transOnly)
            {
                OpenLanguageFile(i, false);
            }
        }
    }
    /// <summary>
    /// Path of the append-only text log used by every error branch in this class. It stays empty
    /// until Initialize sets it to LocalizationMissingErrors.txt under the local application data
    /// folder. Initialize fills it only while it is still empty, so a path assigned beforehand is
    /// kept.
    /// </summary>
    public static string LanguageErrorsFile = string.Empty;
    /// <summary>
    /// From here down to Beta, each string holds the text of the main-file entry whose id equals
    /// the field name, copied by InitializeFromCurrent. Each one stays empty until then, and
    /// becomes "MISSING LOCALIZATION:" plus its id if main lacks that entry.
    /// </summary>
    public static string Win = string.Empty;
    public static string Paused = string.Empty;
    public static string Trial = string.Empty;
    public static string NoneSelected = string.Empty;
    public static string LoadingImage = string.Empty;
    public static string PerSecond = string.Empty;
    public static string Seconds = string.Empty;
    public static string NA = string.Empty;
    public static string Yes = string.Empty;
    public static string No = string.Empty;
    public static string Abbrev_metal = string.Empty;
    public static string Abbrev_crystal = string.Empty;
    public static string Unused = string.Empty;
    public static string Metal = string.Empty;
    public static string Crystal = string.Empty;
    public static string Knowledge = string.Empty;
    public static string Energy = string.Empty;
    public static string LowPowerEnergy = string.Empty;
    public static string NeededEnergyReenable = string.Empty;
    public static string NoSupply = string.Empty;
    public static string NoSupplyAI = string.Empty;
    public static string AIProgress = string.Empty;
    public static string Exhausted = string.Empty;
    public static string PoorEfficiency = string.Empty;
    public static string BP = string.Empty;
    public static string M = string.Empty;
    public static string C = string.Empty;
    public static string InsufficientHealthToReplicate = string.Empty;
    public static string BuildTimeRemain = string.Empty;
    public static string AttackBoosted = string.Empty;
    public static string ExternalInvincibilityProvided = string.Empty;
    public static string ArmorBoosted = string.Empty;
    public static string ArmorInhibited = string.Empty;
    public static string CloakingBoosted = string.Empty;
    public static string Start_version = string.Empty;
    public static string Start_server = string.Empty;
    public static string Start_client = string.Empty;
    public static string Start_host = string.Empty;
    public static string Start_trial = string.Empty;
    public static string Start_trial_expansion = string.Empty;
    public static string Start_Steam = string.Empty;
    public static string AI1 = string.Empty;
    public static string AI2 = string.Empty;
    public static string Enemy = string.Empty;
    public static string CloakedShips = string.Empty;
    public static string EnemyShips = string.Empty;
    public static string Starships = string.Empty;
    public static string Header_galaxy = string.Empty;
    public static string Header_findType = string.Empty;
    public static string Header_threat = string.Empty;
    public static string Header_attack = string.Empty;
    public static string Header_wave = string.Empty;
    public static string Header_find = string.Empty;
    public static string Header_notes = string.Empty;
    public static string NegativeEnergy = string.Empty;
    public static string NegativeEnergy_Hover = string.Empty;
    public static string LowEnergy = string.Empty;
    public static string LowEnergy_Hover = string.Empty;
    public static string InsufEnergy = string.Empty;
    public static string InsufEnergy_Hover = string.Empty;
    public static string Game_frameSk = string.Empty;
    public static string Score_NotConn = string.Empty;
    public static string Score_Wait = string.Empty;
    public static string Score_LastTurn = string.Empty;
    public static string Score_Desync = string.Empty;
    public static string Score_Dead = string.Empty;
    public static string Score_Trial = string.Empty;
    public static string Score_Disabled = string.Empty;
    public static string Score_List = string.Empty;
    public static string FindInstructions = string.Empty;
    public static string AlternateGalaxyLayout_Your = string.Empty;
    public static string AlternateGalaxyLayout = string.Empty;
    public static string StatPlayer = string.Empty;
    public static string Header_MetalExp = string.Empty;
    public static string Header_CrystalExp = string.Empty;
    public static string Header_KnowledgeExp = string.Empty;
    public static string Header_EnergyExp = string.Empty;
    public static string Header_AIProgressExp = string.Empty;
    public static string Header_AttackedPlanetsExp = string.Empty;
    public static string Header_EnemyAttackingExp = string.Empty;
    public static string Header_EnemyThreateningExp = string.Empty;
    public static string Header_EnemyWavesExp = string.Empty;
    public static string Selection_My = string.Empty;
    public static string Selection_Allied = string.Empty;
    public static string Selection_Enemy = string.Empty;
    public static string Fow_None = string.Empty;
    public static string Fow_Full = string.Empty;
    public static string Fow_PO = string.Empty;
    public static string Fow_Extra = string.Empty;
    public static string NoFocus = string.Empty;
    public static string TrialExpired = string.Empty;
    public static string Lost = string.Empty;
    public static string ConnectionLost = string.Empty;
    public static string Pausing = string.Empty;
    public static string Waiting = string.Empty;
    public static string TutorialEnd = string.Empty;
    public static string Warn_Home = string.Empty;
    public static string Warn_CmdLost = string.Empty;
    public static string Warn_CmdAttack = string.Empty;
    public static string Warn_Marauders = string.Empty;
    public static string Warn_MiningGolem1 = string.Empty;
    public static string Warn_MiningGolem2 = string.Empty;
    public static string Warn_RebelColony1 = string.Empty;
    public static string Warn_RebelColony2 = string.Empty;
    public static string Warn_Traders = string.Empty;
    public static string Warn_Devourer = string.Empty;
    public static string Warn_RebelColonyHealth2 = string.Empty;
    public static string Warn_Mines = string.Empty;
    public static string Warn_Insta = string.Empty;
    public static string Warn_EnemyShips = string.Empty;
    public static string Warn_WaveBonus = string.Empty;
    public static string Warn_ReinforceBonus = string.Empty;
    public static string Warn_Attack = string.Empty;
    public static string Wave_To = string.Empty;
    public static string Wave_In = string.Empty;
    public static string ShipPlacement = string.Empty;
    public static string ShowingMinimap = string.Empty;
    public static string Place_Harvester = string.Empty;
    public static string Place_Resources = string.Empty;
    public static string Place_Supply = string.Empty;
    public static string Place_Center = string.Empty;
    public static string Place_HarvesterMany = string.Empty;
    public static string Place_HarvesterOther = string.Empty;
    public static string Place_HarvesterBlocked = string.Empty;
    public static string Place_Coll = string.Empty;
    public static string Place_ExoNoColl = string.Empty;
    public static string Place_Worm = string.Empty;
    public static string Place_ResourceClose = string.Empty;
    public static string Ship_ResEffDown = string.Empty;
    public static string Ship_EnerEffDown = string.Empty;
    public static string Health = string.Empty;
    public static string Engine = string.Empty;
    public static string Paralysis = string.Empty;
    public static string GroupSpeed = string.Empty;
    public static string SpeedDown = string.Empty;
    public static string SpeedUp = string.Empty;
    public static string FreeRoaming = string.Empty;
    public static string AttackMove = string.Empty;
    public static string Transporting = string.Empty;
    public static string DamageToDo = string.Empty;
    public static string son = string.Empty;
    public static string Damage = string.Empty;
    public static string Hops = string.Empty;
    public static string PreferredTarget = string.Empty;
    public static string CloakedEnemyShip = string.Empty;
    public static string Input_ScrapUnits = string.Empty;
    public static string GiveShipsA = string.Empty;
    public static string GiveShipsB = string.Empty;
    public static string ShipColony = string.Empty;
    public static string ShipCommand = string.Empty;
    public static string ShipEngineer = string.Empty;
    public static string ShipMobileBuilder = string.Empty;
    public static string ShipScience = string.Empty;
    public static string ShipSpaceDock = string.Empty;
    public static string Reactors = string.Empty;
    public static string LowPower = string.Empty;
    public static string ShipManufactory = string.Empty;
    public static string ShipScouts = string.Empty;
    public static string AttackedCommandStation1 = string.Empty;
    public static string AttackedCommandStation2 = string.Empty;
    public static string Command_Station = string.Empty;
    public static string SelectedShips = string.Empty;
    public static string IsSelfBuilding = string.Empty;
    public static string TransportUnload1 = string.Empty;
    public static string TransportUnload2 = string.Empty;
    public static string LabExhausted = string.Empty;
    public static string EngRepairing = string.Empty;
    public static string EngAccelingQ = string.Empty;
    public static string EngMoving = string.Empty;
    public static string EngIdle = string.Empty;
    public static string ShipTransported = string.Empty;
    public static string EngFRD = string.Empty;
    public static string EngAMove = string.Empty;
    public static string ScoutDest = string.Empty;
    public static string BuildQEmpty = string.Empty;
    public static string BuildQLoop = string.Empty;
    public static string BuildQBuild = string.Empty;
    public static string PausedShips = string.Empty;
    public static string ButtonCountsZero = string.Empty;
    public static string GroupButton = string.Empty;
    public static string LoneButton = string.Empty;
    public static string GiveButton = string.Empty;
    public static string UnloadButton = string.Empty;
    public static string ResetButton = string.Empty;
    public static string NotEnoughEnergyButtons = string.Empty;
    public static string NotEnoughKnowledgeButtons = string.Empty;
    public static string PauseAllButton1 = string.Empty;
    public static string GameButton_OpenStatsWindow = string.Empty;
    public static string IsLooping = string.Empty;
    public static string IsNotLooping = string.Empty;
    public static string DockIsNotPaused = string.Empty;
    public static string DockIsPaused = string.Empty;
    public static string IsNotLowPower = string.Empty;
    public static string IsLowPower = string.Empty;
    public static string DockClear = string.Empty;
    public static string QIncDec = string.Empty;
    public static string QFrontBack = string.Empty;
    public static string AlreadyUnlocked = string.Empty;
    public static string Prereq = string.Empty;
    public static string Unlimited = string.Empty;
    public static string AvailPostLock = string.Empty;
    public static string AvailPreLock = string.Empty;
    public static string ShipDetails = string.Empty;
    public static string ReqKnowledge = string.Empty;
    public static string BuildTime = string.Empty;
    public static string NoSelectedShips = string.Empty;
    public static string EmptyQ = string.Empty;
    public static string DockBuildQ = string.Empty;
    public static string IsPauseAll = string.Empty;
    public static string IsNotPauseAll = string.Empty;
    public static string GroupMoveStyle = string.Empty;
    public static string LoneMoveStyle = string.Empty;
    public static string NoneYet = string.Empty;
    public static string CtrlClickBuild1 = string.Empty;
    public static string CtrlClickBuild2 = string.Empty;
    public static string CannotPlace = string.Empty;
    public static string LowEfficiencyA1 = string.Empty;
    public static string LowEfficiencyA2 = string.Empty;
    public static string ShipsInService1 = string.Empty;
    public static string ShipsInService2 = string.Empty;
    public static string Locked = string.Empty;
    public static string ModularShipTemplate = string.Empty;
    public static string ParentShipListLowPower = string.Empty;
    public static string ParentShipListNonLowPower = string.Empty;
    public static string GameButton_OpenStatsWindow_Tooltip = string.Empty;
    public static string DMapModes = string.Empty;
    /// <summary>
    /// The BPriority and DPriority fields each form a run of ten, with suffixes 0 through 9, filled
    /// from the ids BPriority0 through BPriority9 and DPriority0 through DPriority9.
    /// </summary>
    public static string BPriority0 = string.Empty;
    public static string BPriority1 = string.Empty;
    public static string BPriority2 = string.Empty;
    public static string BPriority3 = string.Empty;
    public static string BPriority4 = string.Empty;
    public static string BPriority5 = string.Empty;
    public static string BPriority6 = string.Empty;
    public static string BPriority7 = string.Empty;
    public static string BPriority8 = string.Empty;
    public static string BPriority9 = string.Empty;
    public static string DPriority0 = string.Empty;
    public static string DPriority1 = string.Empty;
    public static string DPriority2 = string.Empty;
    public static string DPriority3 = string.Empty;
    public static string DPriority4 = string.Empty;
    public static string DPriority5 = string.Empty;
    public static string DPriority6 = string.Empty;
    public static string DPriority7 = string.Empty;
    public static string DPriority8 = string.Empty;
    public static string DPriority9 = string.Empty;
    public static string DFlareGalMap = string.Empty;
    public static string DFlarePlanet = string.Empty;
    public static string DChatMessage = string.Empty;
    public static string DCombatDangerous = string.Empty;
    public static string DCombatNormal = string.Empty;
    public static string DMapFilters = string.Empty;
    public static string DMinimapModes = string.Empty;
    public static string DFind = string.Empty;
    public static string DNotes = string.Empty;
    public static string DGalMap = string.Empty;
    public static string DMinimapPlus = string.Empty;
    public static string DMinimapMinus = string.Empty;
    public static string ChangeCombatStyle = string.Empty;
    public static string MMapModes = string.Empty;
    public static string MMapFilters = string.Empty;
    public static string MMinimapModes = string.Empty;
    public static string MFind = string.Empty;
    public static string MFindMilitary = string.Empty;
    public static string BFilterAll = string.Empty;
    public static string BFilterMy = string.Empty;
    public static string BFilterAllied = string.Empty;
    public static string BFilterTeam = string.Empty;
    public static string BFilterMilitary = string.Empty;
    public static string BMinimapNormal = string.Empty;
    public static string BMinimapMilitary = string.Empty;
    public static string BMinimapResWorm = string.Empty;
    public static string BMinimapEnemy = string.Empty;
    public static string MSelected = string.Empty;
    public static string DTotals1 = string.Empty;
    public static string DTotals2 = string.Empty;
    public static string DTotals3 = string.Empty;
    public static string DTotals4 = string.Empty;
    public static string DTotals5 = string.Empty;
    public static string DTotals6 = string.Empty;
    public static string DTotals7 = string.Empty;
    public static string DTotals8 = string.Empty;
    public static string DTotals8a = string.Empty;
    public static string DTotals9 = string.Empty;
    public static string DTotalsMF = string.Empty;
    public static string DTotalsPlots1 = string.Empty;
    public static string DTotalsPlots2 = string.Empty;
    public static string DTotals10 = string.Empty;
    public static string DTotals10a = string.Empty;
    public static string DTotals11 = string.Empty;
    public static string ControlGroup = string.Empty;
    public static string CloakedEnemyShips = string.Empty;
    public static string GroupLocation1 = string.Empty;
    public static string GroupLocation2 = string.Empty;
    public static string GroupLocation3 = string.Empty;
    public static string ShipTotals1 = string.Empty;
    public static string ShipTotals2 = string.Empty;
    public static string ShipTotals3 = string.Empty;
    public static string ShipTotals4 = string.Empty;
    public static string ShipTotals5 = string.Empty;
    public static string ShipTotals6 = string.Empty;
    public static string ShotShell = string.Empty;
    public static string ShotIonBeam = string.Empty;
    public static string ShotMassDriver = string.Empty;
    public static string ShotEnergyWave = string.Empty;
    public static string ShotFlameWave = string.Empty;
    public static string ShotArtillery = string.Empty;
    public static string ShotAcid = string.Empty;
    public static string ShotImpulseReactive = string.Empty;
    public static string ShotMissile = string.Empty;
    public static string ShotLaser = string.Empty;
    public static string ShotMinElec = string.Empty;
    public static string ShotEnergyBurst = string.Empty;
    public static string ShotDarkMatter = string.Empty;
    public static string ShotFlare = string.Empty;
    public static string ShotEnergyBomb = string.Empty;
    public static string ShotBlades = string.Empty;
    public static string ShotBeamWeapon = string.Empty;
    public static string ShotRailgun = string.Empty;
    public static string ShotMajElec = string.Empty;
    public static string HoverDamage = string.Empty;
    public static string HoverPauseAll = string.Empty;
    public static string HoverPlanetPriority1 = string.Empty;
    public static string HoverPlanetPriority2 = string.Empty;
    public static string HoverWormhole = string.Empty;
    public static string HoverMetal = string.Empty;
    public static string HoverCrystal = string.Empty;
    public static string WindowHeader_Selection = string.Empty;
    public static string FoundUpdates = string.Empty;
    public static string Official = string.Empty;
    public static string Beta = string.Empty;

    #region Accessors
    /// <summary>
    /// Returns the live dictionary rather than a copy. Changes made by callers affect every later
    /// lookup on this instance, and removals done by GetValueOnce show through it.
    /// </summary>
    public Dictionary<string, string> Dictionary
    {
        get
        {
            return valuesDictionary;
        }
    }
    #endregion

    /// <summary>
    /// Loads a single file into this instance. It builds the path, checks that the file exists,
    /// parses it, updates the load flags, and then adds every ln entry. It behaves like the
    /// expansion overload called with 0, except that a missing language file is not echoed to the
    /// Unity console.
    /// </summary>
    private void OpenLanguageFile(bool Trans)
    {
        string filename;
        // With LanguageFile "main", the trans path is CurrentDirectory +
        // "/Language/trans/main.xml". The language path places the file in the LanguageName
        // subfolder instead, as CurrentDirectory + "/Language/" + LanguageName + "/main.xml".
        if (Trans)
        {
            filename = Configuration.CurrentDirectory + "/Language/trans/" + LanguageFile + ".xml";
        }
        else
        {
            filename = Configuration.CurrentDirectory + "/Language/" + LanguageName + "/" + LanguageFile + ".xml";
        }
        // An absent trans file is treated as normal and returns silently. Only an absent
        // language-folder file is logged, and in that case WasFileOpened keeps its earlier value.
        if (!File.Exists(filename))
        {
            if (!Trans)
            {
                // Every log entry begins with the current local time and a newline, followed by a
                // dashed separator line and the message, so entries from many files and lookups
                // accumulate one after another in the same file.
                File.AppendAllText(LanguageErrorsFile, System.DateTime.Now + "\n-----------------------------------Missing file: " + filename + "\n");
            }
            return;
        }
        XmlDocument xDoc = null;
        XmlElement xRoot = null;
        // XmlDocument.Load throws when the file cannot be read or is not well-formed XML. The
        // catch-all returns from this method only, so the constructor goes on to load its
        // remaining files.
        try
        {
            xDoc = new XmlDocument();
            xDoc.Load(filename);
            xRoot = xDoc.DocumentElement;
        }
        catch
        {
            // A trans file that fails to open is dropped without a log entry, and because the
            // method returns here, HasLoadedTrans stays false and a later language file adds all
            // of its ids.
            if (!Trans)
            {
                File.AppendAllText(LanguageErrorsFile, System.DateTime.Now + "\n-----------------------------------Error Opening file: " + filename + "\n");
            }
            return;
        }
        // The flag is set right after parsing succeeds, before the root check and before any entry
        // is added. As a result, a trans file with no usable entries still switches later language
        // files into fill-only mode.
        if (Trans)
        {
            this.HasLoadedTrans = true;
        }
        else
        {
            this.WasFileOpened = true;
        }
        // This check and its log line apply to trans and language files alike, unlike the
        // missing-file and open-failure branches above, which log only language files.
        if (xRoot == null)
        {
            File.AppendAllText(LanguageErrorsFile, System.DateTime.Now + "\n-----------------------------------Missing root xml element in file: " + filename + "\n");
            return;
        }
        // These separators serve only the TestMode word count. For example, "Metal, crystal -
        // energy." splits into "Metal", "crystal" and "energy", because empty pieces are dropped,
        // so 3 is added.
        char[] breakChars = { ' ', '.', ',', '-' };
        // GetElementsByTagName returns every ln element at any depth below the root, in document
        // order. Each one is expected to carry an id attribute, and its stored text is InnerText,
        // which joins the text of all its child nodes.
        foreach (XmlNode cNode in xRoot.GetElementsByTagName("ln"))
        {
            try
            {
                // Trans files, and language files read while no trans file has loaded yet, Add
                // every entry. A repeated id therefore throws and is logged, and the first value
                // is kept. In the else branch, an id already present, whether from the trans file
                // or earlier in the same file, is skipped without any log entry.
                if (Trans || !this.HasLoadedTrans)
                {
                    valuesDictionary.Add(cNode.Attributes["id"].Value, FormatInnerText(cNode.InnerText));
                    if (Game.Instance.TestMode)
                    {
                        // The count is taken from the raw InnerText, before FormatInnerText
                        // changes line breaks and tabs. Because spacing and newlines do not match
                        // the separators, a line break counts as part of a word rather than a
                        // split point.
                        WordsLoaded += cNode.InnerText.Split(breakChars, System.StringSplitOptions.RemoveEmptyEntries).Length;
                    }
                }
                else
                {
                    // This is fill-only mode. An id present in the trans file keeps the trans
                    // text, while an id only the language file defines is added. For example, if
                    // trans has Yes and No and the language file has Yes and Win, the result is
                    // trans Yes, trans No and language Win.
                    if (!valuesDictionary.ContainsKey(cNode.Attributes["id"].Value))
                    {
                        valuesDictionary.Add(cNode.Attributes["id"].Value, FormatInnerText(cNode.InnerText));
                        if (Game.Instance.TestMode)
                        {
                            WordsLoaded += cNode.InnerText.Split(breakChars, System.StringSplitOptions.RemoveEmptyEntries).Length;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Records the entry's id, the file path and the full exception text. Only that
                // entry is skipped, and the loop continues with the next ln element.
                File.AppendAllText(LanguageErrorsFile, System.DateTime.Now + "\n-----------------------------------Error adding " + cNode.Attributes["id"].Value + "(" + filename + "): " + e + "\n");
            }
        }
    }

    /// <summary>
    /// Returns text that contains no carriage return or line feed unchanged, tabs included.
    /// Otherwise, it turns every line-break style into a single "\n" and replaces each tab with
    /// five spaces. For example, "a\r\nb\tc" becomes "a\nb     c", while "a\tb" comes back exactly
    /// as given.
    /// </summary>
    public static string FormatInnerText(string InnerText)
    {
        if(!(InnerText.IndexOf('\r')>=0 || InnerText.IndexOf('\n')>=0))
        {
            return InnerText;
        }
        else
        {
            // The order of the replacements matters. "\r\n" is collapsed first, so "a\r\n\r\nb"
            // becomes "a\n\nb", with two breaks rather than four. Then "\n\r" is collapsed, and
            // any lone "\r" left is turned into "\n", so "a\rb" becomes "a\nb".
            return InnerText.Replace("\r\n","\n").Replace("\n\r","\n").Replace("\r","\n").Replace("\t","     ");
        }
    }

    /// <summary>
    /// Tests the current dictionary only. An id that GetValueOnce has already taken out reports
    /// false even though its file contained it, and this call neither logs nor records anything in
    /// missingValues.
    /// </summary>
    public bool Contains(string ID)
    {
        return valuesDictionary.ContainsKey(ID);
    }

    /// <summary>
    /// For a known id, returns the stored text and leaves the entry in place. For an unknown id, it
    /// logs the id the first time on this instance and returns "MISSING LOCALIZATION:" plus the id,
    /// so "Yes" gives "MISSING LOCALIZATION:Yes" on every call.
    /// </summary>
    public string GetValue(string ID)
    {
        if (valuesDictionary.ContainsKey(ID))
        {
            return valuesDictionary[ID];
        }
        else
        {
            // The indexer assignment records the id so that later calls skip this branch. As a
            // result, repeated lookups of the same missing id write only one log entry per
            // instance.
            if (!missingValues.ContainsKey(ID))
            {
                missingValues[ID] = true;
                File.AppendAllText(LanguageErrorsFile, System.DateTime.Now + "\n-----------------------------------MISSING LOCALIZATION:" + ID + "\n");
            }
            return "MISSING LOCALIZATION:" + ID;
        }
    }

    /// <summary>
    /// Same result as GetValue, but a found entry is removed before it is returned. A second call
    /// with the same id therefore takes the missing path, logs that id once and returns the marker
    /// text, and GetValue and Contains also stop seeing it.
    /// </summary>
    public string GetValueOnce(string ID)
    {
        if (valuesDictionary.ContainsKey(ID))
        {
            string fetch = valuesDictionary[ID];
            valuesDictionary.Remove(ID);
            return fetch;
        }
        else
        {
            // An id consumed earlier by this method has not been recorded in missingValues, so the
            // first repeat lookup logs it as missing exactly like an id that never existed.
            if (!missingValues.ContainsKey(ID))
            {
                missingValues[ID] = true;
                File.AppendAllText(LanguageErrorsFile, System.DateTime.Now + "\n-----------------------------------MISSING LOCALIZATION:" + ID + "\n");
            }
            return "MISSING LOCALIZATION:" + ID;
        }
    }

    /// <summary>
    /// Returns string.Empty for an unknown id without logging it or recording it in missingValues.
    /// Because of this, an absent id cannot be told apart from an id whose text is empty; use
    /// Contains when that difference matters.
    /// </summary>
    public string GetValueIfExists(string ID)
    {
        if (valuesDictionary.ContainsKey(ID))
        {
            return valuesDictionary[ID];
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Sets the error-log path, then builds one instance per file name for LanguageSet, reading
    /// each instance's files synchronously in its constructor. It stores each instance in its
    /// static field and finishes by copying the main strings. Only ships and journal pass true for
    /// IncludeInUILess, so in a UI-less game the rest hold empty dictionaries.
    /// </summary>
    public static void Initialize(string LanguageSet)
    {
        // The path is set only while the field is still empty. Calling Initialize again, for
        // instance to switch languages, keeps writing to the same log file.
        if (LanguageErrorsFile == string.Empty)
        {
            LanguageErrorsFile = Configuration.GetLocalApplicationDataFolder() + "LocalizationMissingErrors.txt";
        }
        // Each assignment replaces the previous instance in its static field with one that has
        // already finished loading. Code that kept a reference to an older instance keeps reading
        // that older instance's strings.
        Language nCurrent = new Language(LanguageSet, "main", false);
        Language.Current = nCurrent;
        nCurrent = new Language(LanguageSet, "ships", true);
        Language.CurrentShips = nCurrent;
        nCurrent = new Language(LanguageSet, "shiptypes", false);
        Language.CurrentShipTypes = nCurrent;
        nCurrent = new Language(LanguageSet, "aitypes", false);
        Language.CurrentAITypes = nCurrent;
        nCurrent = new Language(LanguageSet, "mapstyle", false);
        Language.CurrentMapStyles = nCurrent;
        nCurrent = new Language(LanguageSet, "galaxydisplay", false);
        Language.CurrentGalaxyDisplay = nCurrent;
        nCurrent = new Language(LanguageSet, "tutorialsteps", false);
        Language.CurrentTutorialSteps = nCurrent;
        nCurrent = new Language(LanguageSet, "techs", false);
        Language.CurrentTechs = nCurrent;
        nCurrent = new Language(LanguageSet, "aimods", false);
        Language.CurrentAIMods = nCurrent;
        nCurrent = new Language(LanguageSet, "aiplots", false);
        Language.CurrentAIPlots = nCurrent;
        nCurrent = new Language(LanguageSet, "minorfactions", false);
        Language.CurrentMinorFactions = nCurrent;
        nCurrent = new Language(LanguageSet, "minimapdisplay", false);
        Language.CurrentMinimapDisplay = nCurrent;
        nCurrent = new Language(LanguageSet, "galaxydisplayfilter", false);
        Language.CurrentGalaxyDisplayFilter = nCurrent;
        nCurrent = new Language(LanguageSet, "achievements", false);
        Language.CurrentAchievements = nCurrent;
        nCurrent = new Language(LanguageSet, "actionstatus", false);
        Language.CurrentActionStatus = nCurrent;
        nCurrent = new Language(LanguageSet, "ships", true);
        Language.CurrentShips = nCurrent;
        nCurrent = new Language(LanguageSet, "journal", true);
        Language.CurrentJournalStrings = nCurrent;
        nCurrent = new Language(LanguageSet, "tips", false);
        Language.CurrentTips = nCurrent;
        // This call has to come last: it reads from Language.Current and also looks up ids in
        // Language.CurrentGalaxyDisplay, and both are assigned above.
        Language.InitializeFromCurrent();
    }

    /// <summary>
    /// Copies many main-file entries into the static string fields through GetValueOnce, which
    /// removes each entry from Current as it is read. Calling this twice on the same Current turns
    /// those fields into "MISSING LOCALIZATION:" markers on the second pass. Current and
    /// CurrentGalaxyDisplay must both be non-null.
    /// </summary>
    public static void InitializeFromCurrent()
    {
        // Each line pairs a static field with the id of the same name. When main lacks an id, the
        // field receives the marker text rather than staying empty, and the id is logged once.
        Language.NoneSelected = Language.Current.GetValueOnce("NoneSelected");
        Language.LoadingImage = Language.Current.GetValueOnce("LoadingImage");
        Language.Trial = Language.Current.GetValueOnce("Trial");
        Language.PerSecond = Language.Current.GetValueOnce("PerSecond");
        Language.Seconds = Language.Current.GetValueOnce("Seconds");
        Language.NA = Language.Current.GetValueOnce("NA");
        Language.Yes = Language.Current.GetValueOnce("Yes");
        Language.No = Language.Current.GetValueOnce("No");
        Language.Abbrev_metal = Language.Current.GetValueOnce("Abbrev_metal");
        Language.Abbrev_crystal = Language.Current.GetValueOnce("Abbrev_crystal");
        Language.Unused = Language.Current.GetValueOnce("Unused");
        Language.Metal = Language.Current.GetValueOnce("Metal");
        Language.Crystal = Language.Current.GetValueOnce("Crystal");
        Language.Knowledge = Language.Current.GetValueOnce("Knowledge");
        Language.Energy = Language.Current.GetValueOnce("Energy");
        Language.LowPowerEnergy = Language.Current.GetValueOnce("LowPowerEnergy");
        Language.NeededEnergyReenable = Language.Current.GetValueOnce("NeededEnergyReenable");
        Language.NoSupply = Language.Current.GetValueOnce("NoSupply");
        Language.NoSupplyAI = Language.Current.GetValueOnce("NoSupplyAI");
        Language.AIProgress = Language.Current.GetValueOnce("AIProgress");
        Language.Exhausted = Language.Current.GetValueOnce("Exhausted");
        Language.PoorEfficiency = Language.Current.GetValueOnce("PoorEfficiency");
        Language.BP = Language.Current.GetValueOnce("BP");
        Language.M = Language.Current.GetValueOnce("M");
        Language.C = Language.Current.GetValueOnce("C");
        Language.InsufficientHealthToReplicate = Language.Current.GetValueOnce("InsufficientHealthToReplicate");
        Language.BuildTimeRemain = Language.Current.GetValueOnce("BuildTimeRemain");
        Language.AttackBoosted = Language.Current.GetValueOnce("AttackBoosted");
        Language.ExternalInvincibilityProvided = Language.Current.GetValueOnce("ExternalInvincibilityProvided");
        Language.ArmorBoosted = Language.Current.GetValueOnce("ArmorBoosted");
        Language.ArmorInhibited = Language.Current.GetValueOnce("ArmorInhibited");
        Language.CloakingBoosted = Language.Current.GetValueOnce("CloakingBoosted");
        Language.Start_version = Language.Current.GetValueOnce("Start_version");
        Language.Start_server = Language.Current.GetValueOnce("Start_server");
        Language.Start_client = Language.Current.GetValueOnce("Start_client");
        Language.Start_host = Language.Current.GetValueOnce("Start_host");
        Language.Start_trial = Language.Current.GetValueOnce("Start_trial");
        Language.Start_trial_expansion = Language.Current.GetValueOnce("Start_trial_expansion");
        Language.Start_Steam = Language.Current.GetValueOnce("Start_Steam");
        Language.AI1 = Language.Current.GetValueOnce("AI1");
        Language.AI2 = Language.Current.GetValueOnce("AI2");
        Language.Enemy = Language.Current.GetValueOnce("Enemy");
        Language.CloakedShips = Language.Current.GetValueOnce("CloakedShips");
        Language.EnemyShips = Language.Current.GetValueOnce("EnemyShips");
        Language.Starships = Language.Current.GetValueOnce("Starships");
        Language.Header_galaxy = Language.Current.GetValueOnce("Header_galaxy");
        Language.Header_findType = Language.Current.GetValueOnce("Header_findType");
        Language.Header_find = Language.Current.GetValueOnce("Header_find");
        Language.Header_threat = Language.Current.GetValueOnce("Header_threat");
        Language.Header_attack = Language.Current.GetValueOnce("Header_attack");
        Language.Header_wave = Language.Current.GetValueOnce("Header_wave");
        Language.Header_notes = Language.Current.GetValueOnce("Header_notes");
        Language.NegativeEnergy = Language.Current.GetValueOnce("NegativeEnergy");
        Language.NegativeEnergy_Hover = Language.Current.GetValueOnce("NegativeEnergy_Hover");
        Language.LowEnergy = Language.Current.GetValueOnce("LowEnergy");
        Language.LowEnergy_Hover = Language.Current.GetValueOnce("LowEnergy_Hover");
        Language.InsufEnergy = Language.Current.GetValueOnce("InsufEnergy");
        Language.InsufEnergy_Hover = Language.Current.GetValueOnce("InsufEnergy_Hover");
        Language.Game_frameSk = Language.Current.GetValueOnce("Game_frameSk");
        Language.Score_NotConn = Language.Current.GetValueOnce("Score_NotConn");
        Language.Score_Wait = Language.Current.GetValueOnce("Score_Wait");
        Language.Score_LastTurn = Language.Current.GetValueOnce("Score_LastTurn");
        Language.Score_Desync = Language.Current.GetValueOnce("Score_Desync");
        Language.Score_Dead = Language.Current.GetValueOnce("Score_Dead");
        Language.Score_Trial = Language.Current.GetValueOnce("Score_Trial");
        Language.Score_Disabled = Language.Current.GetValueOnce("Score_Disabled");
        Language.Score_List = Language.Current.GetValueOnce("Score_List");
        Language.FindInstructions = Language.Current.GetValueOnce("FindInstructions");
        Language.AlternateGalaxyLayout_Your = Language.Current.GetValueOnce("AlternateGalaxyLayout_Your");
        Language.AlternateGalaxyLayout = Language.Current.GetValueOnce("AlternateGalaxyLayout");
        Language.StatPlayer = Language.Current.GetValueOnce("StatPlayer");
        Language.Header_MetalExp = Language.Current.GetValueOnce("Header_MetalExp");
        Language.Header_CrystalExp = Language.Current.GetValueOnce("Header_CrystalExp");
        Language.Header_KnowledgeExp = Language.Current.GetValueOnce("Header_KnowledgeExp");
        Language.Header_EnergyExp = Language.Current.GetValueOnce("Header_EnergyExp");
        Language.Header_AIProgressExp = Language.Current.GetValueOnce("Header_AIProgressExp");
        Language.Header_AttackedPlanetsExp = Language.Current.GetValueOnce("Header_AttackedPlanetsExp");
        Language.Header_EnemyAttackingExp = Language.Current.GetValueOnce("Header_EnemyAttackingExp");
        Language.Header_EnemyThreateningExp = Language.Current.GetValueOnce("Header_EnemyThreateningExp");
        Language.Header_EnemyWavesExp = Language.Current.GetValueOnce("Header_EnemyWavesExp");
        Language.Selection_My = Language.Current.GetValueOnce("Selection_My");
        Language.Selection_Allied = Language.Current.GetValueOnce("Selection_Allied");
        Language.Selection_Enemy = Language.Current.GetValueOnce("Selection_Enemy");
        Language.Fow_None = Language.Current.GetValueOnce("Fow_None");
        Language.Fow_Full = Language.Current.GetValueOnce("Fow_Full");
        Language.Fow_PO = Language.Current.GetValueOnce("Fow_PO");
        Language.Fow_Extra = Language.Current.GetValueOnce("Fow_Extra");
        Language.NoFocus = Language.Current.GetValueOnce("NoFocus");
        Language.TrialExpired = Language.Current.GetValueOnce("TrialExpired");
        // The assignment order differs from the order in which the fields are declared. Each field
        // depends only on its own id, so lines can be moved or added anywhere in this run.
        Language.Win = Language.Current.GetValueOnce("Win");
        Language.Lost = Language.Current.GetValueOnce("Lost");
        Language.ConnectionLost = Language.Current.GetValueOnce("ConnectionLost");
        Language.Paused = Language.Current.GetValueOnce("Paused");
        Language.Pausing = Language.Current.GetValueOnce("Pausing");
        Language.Waiting = Language.Current.GetValueOnce("Waiting");
        Language.TutorialEnd = Language.Current.GetValueOnce("TutorialEnd");
        Language.Warn_Home = Language.Current.GetValueOnce("Warn_Home");
        Language.Warn_CmdLost = Language.Current.GetValueOnce("Warn_CmdLost");
        Language.Warn_CmdAttack = Language.Current.GetValueOnce("Warn_CmdAttack");
        Language.Warn_Marauders = Language.Current.GetValueOnce("Warn_Marauders");
        Language.Warn_RebelColony1 = Language.Current.GetValueOnce("Warn_RebelColony1");
        Language.Warn_RebelColony2 = Language.Current.GetValueOnce("Warn_RebelColony2");
        Language.Warn_Traders = Language.Current.GetValueOnce("Warn_Traders");
        Language.Warn_RebelColonyHealth2 = Language.Current.GetValueOnce("Warn_RebelColonyHealth2");
        Language.Warn_Mines = Language.Current.GetValueOnce("Warn_Mines");
        Language.Warn_Insta = Language.Current.GetValueOnce("Warn_Insta");
        Language.Warn_EnemyShips = Language.Current.GetValueOnce("Warn_EnemyShips");
        Language.Warn_WaveBonus = Language.Current.GetValueOnce("Warn_WaveBonus");
        Language.Warn_ReinforceBonus = Language.Current.GetValueOnce("Warn_ReinforceBonus");
        Language.Warn_Attack = Language.Current.GetValueOnce("Warn_Attack");
        Language.Wave_To = Language.Current.GetValueOnce("Wave_To");
        Language.Wave_In = Language.Current.GetValueOnce("Wave_In");
        Language.ShipPlacement = Language.Current.GetValueOnce("ShipPlacement");
        Language.ShowingMinimap = Language.Current.GetValueOnce("ShowingMinimap");
        Language.Warn_MiningGolem1 = Language.Current.GetValueOnce("Warn_MiningGolem1");
        Language.Warn_MiningGolem2 = Language.Current.GetValueOnce("Warn_MiningGolem2");
        Language.Warn_Devourer = Language.Current.GetValueOnce("Warn_Devourer");
        Language.Place_Harvester = Language.Current.GetValueOnce("Place_Harvester");
        Language.Place_Resources = Language.Current.GetValueOnce("Place_Resources");
        Language.Place_Supply = Language.Current.GetValueOnce("Place_Supply");
        Language.Place_Center = Language.Current.GetValueOnce("Place_Center");
        Language.Place_HarvesterMany = Language.Current.GetValueOnce("Place_HarvesterMany");
        Language.Place_HarvesterOther = Language.Current.GetValueOnce("Place_HarvesterOther");
        Language.Place_HarvesterBlocked = Language.Current.GetValueOnce("Place_HarvesterBlocked");
        Language.Place_Coll = Language.Current.GetValueOnce("Place_Coll");
        Language.Place_ExoNoColl = Language.Current.GetValueOnce("Place_ExoNoColl");
        Language.Place_Worm = Language.Current.GetValueOnce("Place_Worm");
        Language.Place_ResourceClose = Language.Current.GetValueOnce("Place_ResourceClose");
        Language.Ship_ResEffDown = Language.Current.GetValueOnce("Ship_ResEffDown");
        Language.Ship_EnerEffDown = Language.Current.GetValueOnce("Ship_EnerEffDown");
        Language.Health = Language.Current.GetValueOnce("Health");
        Language.Engine = Language.Current.GetValueOnce("Engine");
        Language.Paralysis = Language.Current.GetValueOnce("Paralysis");
        Language.GroupSpeed = Language.Current.GetValueOnce("GroupSpeed");
        Language.SpeedDown = Language.Current.GetValueOnce("SpeedDown");
        Language.SpeedUp = Language.Current.GetValueOnce("SpeedUp");
        Language.FreeRoaming = Language.Current.GetValueOnce("FreeRoaming");
        Language.AttackMove = Language.Current.GetValueOnce("AttackMove");
        Language.Transporting = Language.Current.GetValueOnce("Transporting");
        Language.DamageToDo = Language.Current.GetValueOnce("DamageToDo");
        Language.son = Language.Current.GetValueOnce("son");
        Language.Damage = Language.Current.GetValueOnce("Damage");
        Language.Hops = Language.Current.GetValueOnce("Hops");
        Language.PreferredTarget = Language.Current.GetValueOnce("PreferredTarget");
        Language.CloakedEnemyShip = Language.Current.GetValueOnce("CloakedEnemyShip");
        Language.Input_ScrapUnits = Language.Current.GetValueOnce("Input_ScrapUnits");
        Language.GiveShipsA = Language.Current.GetValueOnce("GiveShipsA");
        Language.GiveShipsB = Language.Current.GetValueOnce("GiveShipsB");
        Language.ShipColony = Language.Current.GetValueOnce("ShipColony");
        Language.ShipCommand = Language.Current.GetValueOnce("ShipCommand");
        Language.ShipEngineer = Language.Current.GetValueOnce("ShipEngineer");
        Language.ShipMobileBuilder = Language.Current.GetValueOnce("ShipMobileBuilder");
        Language.ShipScience = Language.Current.GetValueOnce("ShipScience");
        Language.ShipSpaceDock = Language.Current.GetValueOnce("ShipSpaceDock");
        Language.Reactors = Language.Current.GetValueOnce("Reactors");
        Language.LowPower = Language.Current.GetValueOnce("LowPower");
        Language.ShipManufactory = Language.Current.GetValueOnce("ShipManufactory");
        Language.ShipScouts = Language.Current.GetValueOnce("ShipScouts");
        Language.AttackedCommandStation1 = Language.Current.GetValueOnce("AttackedCommandStation1");
        Language.AttackedCommandStation2 = Language.Current.GetValueOnce("AttackedCommandStation2");
        Language.Command_Station = Language.Current.GetValueOnce("Command_Station");
        Language.SelectedShips = Language.Current.GetValueOnce("SelectedShips");
        Language.IsSelfBuilding = Language.Current.GetValueOnce("IsSelfBuilding");
        Language.TransportUnload1 = Language.Current.GetValueOnce("TransportUnload1");
        Language.TransportUnload2 = Language.Current.GetValueOnce("TransportUnload2");
        Language.LabExhausted = Language.Current.GetValueOnce("LabExhausted");
        Language.EngRepairing = Language.Current.GetValueOnce("EngRepairing");
        Language.EngAccelingQ = Language.Current.GetValueOnce("EngAccelingQ");
        Language.EngMoving = Language.Current.GetValueOnce("EngMoving");
        Language.EngIdle = Language.Current.GetValueOnce("EngIdle");
        Language.ShipTransported = Language.Current.GetValueOnce("ShipTransported");
        Language.EngFRD = Language.Current.GetValueOnce("EngFRD");
        Language.EngAMove = Language.Current.GetValueOnce("EngAMove");
        Language.ScoutDest = Language.Current.GetValueOnce("ScoutDest");
        Language.BuildQEmpty = Language.Current.GetValueOnce("BuildQEmpty");
        Language.BuildQLoop = Language.Current.GetValueOnce("BuildQLoop");
        Language.BuildQBuild = Language.Current.GetValueOnce("BuildQBuild");
        Language.PausedShips = Language.Current.GetValueOnce("PausedShips");
        Language.ButtonCountsZero = Language.Current.GetValueOnce("ButtonCountsZero");
        Language.GroupButton = Language.Current.GetValueOnce("GroupButton");
        Language.LoneButton = Language.Current.GetValueOnce("LoneButton");
        Language.GiveButton = Language.Current.GetValueOnce("GiveButton");
        Language.UnloadButton = Language.Current.GetValueOnce("UnloadButton");
        Language.ResetButton = Language.Current.GetValueOnce("ResetButton");
        Language.NotEnoughEnergyButtons = Language.Current.GetValueOnce("NotEnoughEnergyButtons");
        Language.NotEnoughKnowledgeButtons = Language.Current.GetValueOnce("NotEnoughKnowledgeButtons");
        Language.PauseAllButton1 = Language.Current.GetValueOnce("PauseAllButton1");
        Language.GameButton_OpenStatsWindow = Language.Current.GetValueOnce("GameButton_OpenStatsWindow");
        Language.IsLooping = Language.Current.GetValueOnce("IsLooping");
        Language.IsNotLooping = Language.Current.GetValueOnce("IsNotLooping");
        Language.DockIsNotPaused = Language.Current.GetValueOnce("DockIsNotPaused");
        Language.DockIsPaused = Language.Current.GetValueOnce("DockIsPaused");
        Language.IsNotLowPower = Language.Current.GetValueOnce("IsNotLowPower");
        Language.IsLowPower = Language.Current.GetValueOnce("IsLowPower");
        Language.DockClear = Language.Current.GetValueOnce("DockClear");
        Language.QIncDec = Language.Current.GetValueOnce("QIncDec");
        Language.QFrontBack = Language.Current.GetValueOnce("QFrontBack");
        Language.AlreadyUnlocked = Language.Current.GetValueOnce("AlreadyUnlocked");
        Language.Prereq = Language.Current.GetValueOnce("Prereq");
        Language.Unlimited = Language.Current.GetValueOnce("Unlimited");
        Language.AvailPostLock = Language.Current.GetValueOnce("AvailPostLock");
        Language.AvailPreLock = Language.Current.GetValueOnce("AvailPreLock");
        Language.ShipDetails = Language.Current.GetValueOnce("ShipDetails");
        Language.ReqKnowledge = Language.Current.GetValueOnce("ReqKnowledge");
        Language.BuildTime = Language.Current.GetValueOnce("BuildTime");
        Language.NoSelectedShips = Language.Current.GetValueOnce("NoSelectedShips");
        Language.EmptyQ = Language.Current.GetValueOnce("EmptyQ");
        Language.DockBuildQ = Language.Current.GetValueOnce("DockBuildQ");
        Language.IsPauseAll = Language.Current.GetValueOnce("IsPauseAll");
        Language.IsNotPauseAll = Language.Current.GetValueOnce("IsNotPauseAll");
        Language.GroupMoveStyle = Language.Current.GetValueOnce("GroupMoveStyle");
        Language.LoneMoveStyle = Language.Current.GetValueOnce("LoneMoveStyle");
        Language.NoneYet = Language.Current.GetValueOnce("NoneYet");
        Language.CtrlClickBuild1 = Language.Current.GetValueOnce("CtrlClickBuild1");
        Language.CtrlClickBuild2 = Language.Current.GetValueOnce("CtrlClickBuild2");
        Language.CannotPlace = Language.Current.GetValueOnce("CannotPlace");
        Language.LowEfficiencyA1 = Language.Current.GetValueOnce("LowEfficiencyA1");
        Language.LowEfficiencyA2 = Language.Current.GetValueOnce("LowEfficiencyA2");
        Language.ShipsInService1 = Language.Current.GetValueOnce("ShipsInService1");
        Language.ShipsInService2 = Language.Current.GetValueOnce("ShipsInService2");
        Language.Locked = Language.Current.GetValueOnce("Locked");
        Language.ModularShipTemplate = Language.Current.GetValueOnce("ModularShipTemplate");
        Language.ParentShipListLowPower = Language.Current.GetValueOnce("ParentShipListLowPower");
        Language.ParentShipListNonLowPower = Language.Current.GetValueOnce("ParentShipListNonLowPower");
        Language.GameButton_OpenStatsWindow_Tooltip = Language.Current.GetValueOnce("GameButton_OpenStatsWindow_Tooltip");
        Language.DMapModes = Language.Current.GetValueOnce("DMapModes");
        Language.BPriority0 = Language.Current.GetValueOnce("BPriority0");
        Language.BPriority1 = Language.Current.GetValueOnce("BPriority1");
        Language.BPriority2 = Language.Current.GetValueOnce("BPriority2");
        Language.BPriority3 = Language.Current.GetValueOnce("BPriority3");
        Language.BPriority4 = Language.Current.GetValueOnce("BPriority4");
        Language.BPriority5 = Language.Current.GetValueOnce("BPriority5");
        Language.BPriority6 = Language.Current.GetValueOnce("BPriority6");
        Language.BPriority7 = Language.Current.GetValueOnce("BPriority7");
        Language.BPriority8 = Language.Current.GetValueOnce("BPriority8");
        Language.BPriority9 = Language.Current.GetValueOnce("BPriority9");
        Language.DPriority0 = Language.Current.GetValueOnce("DPriority0");
        Language.DPriority1 = Language.Current.GetValueOnce("DPriority1");
        Language.DPriority2 = Language.Current.GetValueOnce("DPriority2");
        Language.DPriority3 = Language.Current.GetValueOnce("DPriority3");
        Language.DPriority4 = Language.Current.GetValueOnce("DPriority4");
        Language.DPriority5 = Language.Current.GetValueOnce("DPriority5");
        Language.DPriority6 = Language.Current.GetValueOnce("DPriority6");
        Language.DPriority7 = Language.Current.GetValueOnce("DPriority7");
        Language.DPriority8 = Language.Current.GetValueOnce("DPriority8");
        Language.DPriority9 = Language.Current.GetValueOnce("DPriority9");
        Language.DFlareGalMap = Language.Current.GetValueOnce("DFlareGalMap");
        Language.DFlarePlanet = Language.Current.GetValueOnce("DFlarePlanet");
        Language.DChatMessage = Language.Current.GetValueOnce("DChatMessage");
        Language.DCombatDangerous = Language.Current.GetValueOnce("DCombatDangerous");
        Language.DCombatNormal = Language.Current.GetValueOnce("DCombatNormal");
        Language.DMapFilters = Language.Current.GetValueOnce("DMapFilters");
        Language.DMinimapModes = Language.Current.GetValueOnce("DMinimapModes");
        Language.DFind = Language.Current.GetValueOnce("DFind");
        Language.DNotes = Language.Current.GetValueOnce("DNotes");
        Language.DGalMap = Language.Current.GetValueOnce("DGalMap");
        Language.DMinimapPlus = Language.Current.GetValueOnce("DMinimapPlus");
        Language.DMinimapMinus = Language.Current.GetValueOnce("DMinimapMinus");
        Language.ChangeCombatStyle = Language.Current.GetValueOnce("ChangeCombatStyle");
        Language.MMapModes = Language.Current.GetValueOnce("MMapModes");
        Language.MMapFilters = Language.Current.GetValueOnce("MMapFilters");
        Language.MMinimapModes = Language.Current.GetValueOnce("MMinimapModes");
        Language.MFind = Language.Current.GetValueOnce("MFind");
        Language.MFindMilitary = Language.Current.GetValueOnce("MFindMilitary");
        Language.BFilterAll = Language.Current.GetValueOnce("BFilterAll");
        Language.BFilterMy = Language.Current.GetValueOnce("BFilterMy");
        Language.BFilterAllied = Language.Current.GetValueOnce("BFilterAllied");
        Language.BFilterTeam = Language.Current.GetValueOnce("BFilterTeam");
        Language.BFilterMilitary = Language.Current.GetValueOnce("BFilterMilitary");
        Language.BMinimapNormal = Language.Current.GetValueOnce("BMinimapNormal");
        Language.BMinimapMilitary = Language.Current.GetValueOnce("BMinimapMilitary");
        Language.BMinimapResWorm = Language.Current.GetValueOnce("BMinimapResWorm");
        Language.BMinimapEnemy = Language.Current.GetValueOnce("BMinimapEnemy");
        Language.MSelected = Language.Current.GetValueOnce("MSelected");
        Language.DTotals1 = Language.Current.GetValueOnce("DTotals1");
        Language.DTotals2 = Language.Current.GetValueOnce("DTotals2");
        Language.DTotals3 = Language.Current.GetValueOnce("DTotals3");
        Language.DTotals4 = Language.Current.GetValueOnce("DTotals4");
        Language.DTotals5 = Language.Current.GetValueOnce("DTotals5");
        Language.DTotals6 = Language.Current.GetValueOnce("DTotals6");
        Language.DTotals7 = Language.Current.GetValueOnce("DTotals7");
        Language.DTotals8 = Language.Current.GetValueOnce("DTotals8");
        Language.DTotals8a = Language.Current.GetValueOnce("DTotals8a");
        Language.DTotals9 = Language.Current.GetValueOnce("DTotals9");
        Language.DTotalsMF = Language.Current.GetValueOnce("DTotalsMF");
        Language.DTotalsPlots1 = Language.Current.GetValueOnce("DTotalsPlots1");
        Language.DTotalsPlots2 = Language.Current.GetValueOnce("DTotalsPlots2");
        Language.DTotals10 = Language.Current.GetValueOnce("DTotals10");
        Language.DTotals10a = Language.Current.GetValueOnce("DTotals10a");
        Language.DTotals11 = Language.Current.GetValueOnce("DTotals11");
        Language.ControlGroup = Language.Current.GetValueOnce("ControlGroup");
        Language.CloakedEnemyShips = Language.Current.GetValueOnce("CloakedEnemyShips");
        Language.GroupLocation1 = Language.Current.GetValueOnce("GroupLocation1");
        Language.GroupLocation2 = Language.Current.GetValueOnce("GroupLocation2");
        Language.GroupLocation3 = Language.Current.GetValueOnce("GroupLocation3");
        Language.ShipTotals1 = Language.Current.GetValueOnce("ShipTotals1");
        Language.ShipTotals2 = Language.Current.GetValueOnce("ShipTotals2");
        Language.ShipTotals3 = Language.Current.GetValueOnce("ShipTotals3");
        Language.ShipTotals4 = Language.Current.GetValueOnce("ShipTotals4");
        Language.ShipTotals5 = Language.Current.GetValueOnce("ShipTotals5");
        Language.ShipTotals6 = Language.Current.GetValueOnce("ShipTotals6");
        Language.ShotShell = Language.Current.GetValueOnce("ShotShell");
        Language.ShotIonBeam = Language.Current.GetValueOnce("ShotIonBeam");
        Language.ShotMassDriver = Language.Current.GetValueOnce("ShotMassDriver");
        Language.ShotEnergyWave = Language.Current.GetValueOnce("ShotEnergyWave");
        Language.ShotFlameWave = Language.Current.GetValueOnce("ShotFlameWave");
        Language.ShotArtillery = Language.Current.GetValueOnce("ShotArtillery");
        Language.ShotAcid = Language.Current.GetValueOnce("ShotAcid");
        Language.ShotImpulseReactive = Language.Current.GetValueOnce("ShotImpulseReactive");
        Language.ShotMissile = Language.Current.GetValueOnce("ShotMissile");
        Language.ShotLaser = Language.Current.GetValueOnce("ShotLaser");
        Language.ShotMinElec = Language.Current.GetValueOnce("ShotMinElec");
        Language.ShotEnergyBurst = Language.Current.GetValueOnce("ShotEnergyBurst");
        Language.ShotDarkMatter = Language.Current.GetValueOnce("ShotDarkMatter");
        Language.ShotFlare = Language.Current.GetValueOnce("ShotFlare");
        Language.ShotEnergyBomb = Language.Current.GetValueOnce("ShotEnergyBomb");
        Language.ShotBlades = Language.Current.GetValueOnce("ShotBlades");
        Language.ShotBeamWeapon = Language.Current.GetValueOnce("ShotBeamWeapon");
        Language.ShotRailgun = Language.Current.GetValueOnce("ShotRailgun");
        Language.ShotMajElec = Language.Current.GetValueOnce("ShotMajElec");
        Language.HoverDamage = Language.Current.GetValueOnce("HoverDamage");
        Language.HoverPauseAll = Language.Current.GetValueOnce("HoverPauseAll");
        Language.HoverPlanetPriority1 = Language.Current.GetValueOnce("HoverPlanetPriority1");
        Language.HoverPlanetPriority2 = Language.Current.GetValueOnce("HoverPlanetPriority2");
        Language.HoverWormhole = Language.Current.GetValueOnce("HoverWormhole");
        Language.HoverMetal = Language.Current.GetValueOnce("HoverMetal");
        Language.HoverCrystal = Language.Current.GetValueOnce("HoverCrystal");
        Language.WindowHeader_Selection = Language.Current.GetValueOnce("WindowHeader_Selection");
        Language.FoundUpdates = Language.Current.GetValueOnce("FoundUpdates");
        Language.Official = Language.Current.GetValueOnce("Official");
        Language.Beta = Language.Current.GetValueOnce("Beta");
        // Walks GalaxyDisplayMode from Normal up to and including the value whose integer is 18,
        // looking up each name in the galaxydisplay file. The results are discarded, so the only
        // effect is that each missing name is logged once. Because GetValue is used, no entry is
        // removed.
        for(GalaxyDisplayMode i = GalaxyDisplayMode.Normal; (int)i <= 18; i++)
        {
            // Enum ToString yields the member name when the value is defined, and its digits
            // otherwise, so any gap in the enum is looked up under a numeric id.
            Language.CurrentGalaxyDisplay.GetValue(i.ToString());
        }
    }

    /// <summary>
    /// Same loading steps as the bool-only overload, plus support for expansion files. A positive
    /// ExpansionNumber puts the number in front of the file name; zero or a negative value uses the
    /// base name. For LanguageFile "ships" and ExpansionNumber 2, the files read are
    /// trans/2ships.xml and LanguageName/2ships.xml.
    /// </summary>
    private void OpenLanguageFile(int ExpansionNumber, bool Trans)
    {
        string filename;
        if (Trans)
        {
            if (ExpansionNumber <= 0)
            {
                filename = Configuration.CurrentDirectory + "/Language/trans/" + LanguageFile + ".xml";
            }
            else
            {
                filename = Configuration.CurrentDirectory + "/Language/trans/" + ExpansionNumber + LanguageFile + ".xml";
            }
        }
        else
        {
            if (ExpansionNumber <= 0)
            {
                filename = Configuration.CurrentDirectory + "/Language/" + LanguageName + "/" + LanguageFile + ".xml";
            }
            else
            {
                filename = Configuration.CurrentDirectory + "/Language/" + LanguageName + "/" + ExpansionNumber + LanguageFile + ".xml";
            }
        }
        // Only a missing base language file is reported. It goes to the Unity console, for example
        // "Missing LF: ships : 0", and to the log file. Missing trans files and missing expansion
        // files of either kind return silently.
        if (!File.Exists(filename))
        {
            if (ExpansionNumber <= 0 && !Trans)
            {
                UnityEngine.Debug.Log("Missing LF: " + LanguageFile + " : " + ExpansionNumber);
                File.AppendAllText(LanguageErrorsFile, System.DateTime.Now + "\n-----------------------------------Missing file: " + filename + "\n");
            }
            return;
        }
        XmlDocument xDoc = null;
        XmlElement xRoot = null;
        try
        {
            xDoc = new XmlDocument();
            xDoc.Load(filename);
            xRoot = xDoc.DocumentElement;
        }
        catch
        {
            // Open failures are logged for every non-trans file, expansion files included, even
            // though a missing expansion file is silent. Trans files that fail to open are skipped
            // without a log entry.
            if (!Trans)
            {
                File.AppendAllText(LanguageErrorsFile, System.DateTime.Now + "\n-----------------------------------Error Opening file: " + filename + "\n");
            }
            return;
        }
        // These flags belong to the instance and persist across its calls. Once any trans file has
        // parsed, whether base or expansion, every later language file for the instance, base or
        // expansion, runs in fill-only mode.
        if (Trans)
        {
            this.HasLoadedTrans = true;
        }
        else
        {
            this.WasFileOpened = true;
        }
        // As in the other overload, a missing root element is logged for every kind of file.
        // Because the flags above are already set, even a file rejected here affects how later
        // files are loaded.
        if (xRoot == null)
        {
            File.AppendAllText(LanguageErrorsFile, System.DateTime.Now + "\n-----------------------------------Missing root xml element in file: " + filename + "\n");
            return;
        }
        // These separators serve only the TestMode word count. For example, "Ion-beam, range."
        // splits into "Ion", "beam" and "range", so 3 is added.
        char[] breakChars = {' ', '.', ',', '-'};
        // Trace with every file present and no marker: base trans adds all its ids and sets the
        // flag, and base language fills the gaps. Each expansion trans then adds with Add, logging
        // any id already present, and its expansion language file fills the gaps.
        foreach (XmlNode cNode in xRoot.GetElementsByTagName("ln"))
        {
            try
            {
                // If the base trans file is absent but expansion 1's trans file exists, the base
                // language file is still added with Add. Expansion 1's trans file then sets the
                // flag, and only the language files that follow run in fill-only mode.
                if(Trans || !this.HasLoadedTrans)
                {
                    valuesDictionary.Add(cNode.Attributes["id"].Value, FormatInnerText(cNode.InnerText));
                    if (Game.Instance.TestMode)
                    {
                        WordsLoaded += cNode.InnerText.Split(breakChars, System.StringSplitOptions.RemoveEmptyEntries).Length;
                    }
                }
                else
                {
                    // In fill-only mode, an id repeated within one language file, or across the
                    // base and expansion language files, keeps its first value silently. Only Add
                    // in the branch above reports duplicates.
                    if(!valuesDictionary.ContainsKey(cNode.Attributes["id"].Value))
                    {
                        valuesDictionary.Add(cNode.Attributes["id"].Value, FormatInnerText(cNode.InnerText));
                        if (Game.Instance.TestMode)
                        {
                            WordsLoaded += cNode.InnerText.Split(breakChars, System.StringSplitOptions.RemoveEmptyEntries).Length;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The entry is skipped and the loop moves on. The message names the file, so
                // entries with the same id in base and expansion files can be told apart in the
                // log.
                File.AppendAllText(LanguageErrorsFile, System.DateTime.Now + "\n-----------------------------------Error adding " + cNode.Attributes["id"].Value + "(" + filename + "): " + e + "\n");
            }
        }
    }
}
