using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

#if UNITY_EDITOR
using UnityEditor;
#endif

public partial class Game {

  public void DoFullSync( bool IsForSave, bool IsForDump, bool ShowDialogs, bool SendBeginFromLobby,
    int JustForPlayerNumber ) {
    if ( !this.IsGameHost && !IsForSave ) return;
    if ( ShowDialogs ) {
      ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
      ConnectionStatusWindow.Instance.SetStatus( IsForSave ? Language.Current.GetValue( "StartingSave" ) : Language.Current.GetValue( "StartingSyncPrep" ) );
    }
    int globalFgObjectCount = 0;
    foreach ( ForegroundObject fg in globalFgObjectsInternal.Values ) {
      globalFgObjectCount++;
    }
    int globalFgObjectStringEstimatedSize = globalFgObjectCount * 145;
    int estimatedTotalMessageSize = 290 * planets.Count + globalFgObjectStringEstimatedSize;
    NetworkServerWrapper.Instance.LogGlobalMessagesInsteadOfSending = true;
    NetworkServerWrapper.Instance.GlobalMessageLog = new StringBuilder( estimatedTotalMessageSize );
    NetworkServerWrapper.Instance.GlobalMessageLog.Append( GameVersion + "|" + GameVersionInternal ); //first send it all to an internal buffer
    if ( !IsForSave )
      AILoop.Instance.IsAIRunning = false;
    System.GC.Collect();
    List<string> planetStrings = new List<string>();
    List<string> playerStrings = new List<string>();
    List<string> journalStrings = new List<string>();
    if ( ShowDialogs )
      ConnectionStatusWindow.Instance.SetStatus( Language.Current.GetValue( "LoadingGame5" ) );
    foreach (Planet p in this.planets ) {
      string PlanetString = p.CreateStateString();
      planetStrings.Add( PlanetString );
    }
    foreach ( JournalEntry je in this.JournalEntries ) {
      journalStrings.Add( je.CreateStateString() );
    }
    if ( ShowDialogs )
      ConnectionStatusWindow.Instance.SetStatus( Language.Current.GetValue( "LoadingGame6" ) );
    StringBuilder globalFgObjectString = new StringBuilder( globalFgObjectStringEstimatedSize );
    globalFgObjectString.Append( "Version" ); globalFgObjectString.Append( 6 ); globalFgObjectString.Append( "\n" );
    foreach ( ForegroundObject fg in globalFgObjectsInternal.Values ) {
      fg.CreateStateString( globalFgObjectString );
    }
    if ( ShowDialogs )
      ConnectionStatusWindow.Instance.SetStatus( Language.Current.GetValue( "LoadingGame7" ) );
    foreach (Player p in this.players ) {
      string PlayerString = p.CreateStateString();
      playerStrings.Add( PlayerString );
    }
    int tutorialHasStarted = this.CurrentTutorial == null ? 0 : 1;
    int tutorialNumber = tutorialHasStarted == 1 ? this.CurrentTutorial.InternalTutorialNumber : -1;
    int stepNumber = tutorialHasStarted == 1 && this.CurrentTutorial.Steps.Count > 0 ? this.CurrentTutorial.Steps[0].InternalStepNumber : -1;
    string MainInfoString = this.Turn + "|" + this.GameSecond + "|" + tutorialHasStarted + "|" + tutorialNumber + "|" + stepNumber + "|" + this.Turn + "|0|" + MapRandomSeed + "|" + "A" + "|" 
      + Options.CreateStateString();
    string compressedGlobal = string.Empty;
    if ( ShowDialogs )
      ConnectionStatusWindow.Instance.SetStatus( IsForSave ? Language.Current.GetValue( "LoadingGame8" ) : Language.Current.GetValue( "LoadingGame8" ) );
    if ( IsForSave && IsForDump ) {
      compressedGlobal = globalFgObjectString.ToString();
    } else {
      compressedGlobal = Compressor.CompressStringBig( globalFgObjectString.ToString(), IsForSave ? Ionic.Zlib.CompressionLevel.Level3 : Ionic.Zlib.CompressionLevel.BestCompression );
    }
    if ( ShowDialogs )
      ConnectionStatusWindow.Instance.SetStatus( ( IsForSave ? Language.Current.GetValue( "LoadingGame9x" ) : Language.Current.GetValue( "LoadingGame9a" ) ) + Language.Current.GetValue( "LoadingGame9b" ) );

    NetworkServerWrapper.Instance.SendGlobalMessage( true, NetworkMessageType.C_ClearEntireGame, Configuration.RandomSeedBase.ToString() );
    NetworkServerWrapper.Instance.SendGlobalMessage( true, NetworkMessageType.C_SyncOptions, Options.CreateStateString() );
    foreach ( string PlayerString in playerStrings ) {
      NetworkServerWrapper.Instance.SendGlobalMessage( true, NetworkMessageType.C_SyncPlayer, PlayerString );
    }
    foreach ( string PlanetString in planetStrings ) {
      NetworkServerWrapper.Instance.SendGlobalMessage( true, NetworkMessageType.C_SyncPlanet, PlanetString );
    }
    foreach ( string journalString in journalStrings ) {
      NetworkServerWrapper.Instance.SendGlobalMessage( true, NetworkMessageType.C_SyncJournalEntry, journalString );
    }
    NetworkServerWrapper.Instance.SendGlobalMessage( true, NetworkMessageType.C_SyncForegroundObjects, compressedGlobal );
    NetworkServerWrapper.Instance.SendGlobalMessage( true, NetworkMessageType.C_SyncComplete, MainInfoString );
    if ( SendBeginFromLobby )
      NetworkServerWrapper.Instance.SendGlobalMessage( true, NetworkMessageType.C_BeginGameFromLobby, "" );
    NetworkServerWrapper.Instance.LogGlobalMessagesInsteadOfSending = false;

    if ( !IsForSave ) {
      string compressed = NetworkServerWrapper.Instance.GlobalMessageLog.ToString();
      compressed = Compressor.CompressStringBig( compressed, Ionic.Zlib.CompressionLevel.BestCompression );
      if ( JustForPlayerNumber < 0 )
        NetworkServerWrapper.Instance.SendGlobalMessage( true, NetworkMessageType.C_PreSync, compressed.Length.ToString() );
      else
        NetworkServerWrapper.Instance.SendPerPlayerMessage( true, NetworkMessageType.C_PreSync, compressed.Length.ToString(), JustForPlayerNumber );

      int batchSize = 1;
      switch ( this.GameSettings.NetworkSyncSize ) {
        case NetworkSyncSize.One: batchSize = 1; break;
        case NetworkSyncSize.OneHundred: batchSize = 100; break;
        case NetworkSyncSize.OneThousand: batchSize = 1000; break;
        case NetworkSyncSize.NOver1200: batchSize = compressed.Length / 1200; if ( batchSize < 200 ) batchSize = 200; break;
        case NetworkSyncSize.NOver1600: batchSize = compressed.Length / 1600; if ( batchSize < 150 ) batchSize = 150; break;
        case NetworkSyncSize.NOver2000: batchSize = compressed.Length / 2000; if ( batchSize < 100 ) batchSize = 100; break;
        case NetworkSyncSize.NOver2400: batchSize = compressed.Length / 2400; if ( batchSize < 50 ) batchSize = 50; break;
        case NetworkSyncSize.NOver400: batchSize = compressed.Length / 400; if ( batchSize < 200 ) batchSize = 200; break;
        case NetworkSyncSize.NOver800: batchSize = compressed.Length / 800; if ( batchSize < 800 ) batchSize = 800; break;
      }
      if ( JustForPlayerNumber < 0 )
        NetworkServerWrapper.Instance.SendGlobalMessage( true, NetworkMessageType.C_FullSync, compressed, batchSize );
      else
        NetworkServerWrapper.Instance.SendPerPlayerMessage( true, NetworkMessageType.C_FullSync, compressed, JustForPlayerNumber, batchSize );
    }
    System.GC.Collect();
    ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
  }

  public void SendTurnStarting( int OverridingTurn, bool SkipRandom ) {
    string OrdersIfAny = string.Empty;
      if ( ClientRequestedCommands.Count > 0 ) {
        SendTurnStarting_commandBuffer.Clear();
        foreach ( GameCommand gc in ClientRequestedCommands ) {
          if ( gc.AICommand > 0 ) {
            if ( Game.AICommandSentCount > 2000000000 )
              Game.AICommandSentCount = 0;
            Game.AICommandSentCount++;
          } else {
            if ( Game.CommandSentCount > 2000000000 )
              Game.CommandSentCount = 0;
            Game.CommandSentCount++;
          }
          gc.WriteStateString( SendTurnStarting_commandBuffer );
          SendTurnStarting_commandBuffer.Add( '\n' );
        }
        OrdersIfAny = Compressor.CompressStringGZip( SendTurnStarting_commandBuffer.ToString(), true );
        ClientRequestedCommands.Clear();
      }
    StringBuilder playerScoreCSV = new StringBuilder();
    foreach ( Player p in this.players ) {
      if ( p.Score > 0 || p.Type == PlayerType.Player || p.Type == PlayerType.AI ) {
        if ( playerScoreCSV.Length > 0 )
          playerScoreCSV.Append( " : " );
        playerScoreCSV.Append( "P" ); playerScoreCSV.Append( p.Number );
        playerScoreCSV.Append( " Sc" ); playerScoreCSV.Append( p.Score );
        playerScoreCSV.Append( " Sh" ); playerScoreCSV.Append( p.AllMyShips.Count );
        if ( p.Type == PlayerType.Player ) {
          playerScoreCSV.Append( " En" ); playerScoreCSV.Append( p.NetEnergy );
          playerScoreCSV.Append( " Cr" ); playerScoreCSV.Append( p.StoredCrystal );
          playerScoreCSV.Append( " Ma" ); playerScoreCSV.Append( p.StoredMetal );
          playerScoreCSV.Append( " Kn" ); playerScoreCSV.Append( p.StoredKnowledge );
        }
      }
    }
    playerScoreCSV.Append( " : Rd" ); playerScoreCSV.Append( ( SkipRandom || this.GameRandom == null ) ? 0 : this.GameRandom.Next() );
    playerScoreCSV.Append( "|" );
    playerScoreCSV.Append( OverridingTurn >= 0 ? OverridingTurn : ProcessingTurn );
    playerScoreCSV.Append( "|" );
    playerScoreCSV.Append( OrdersIfAny );
    playerScoreCSV.Append( "|" );
    playerScoreCSV.Append( Game.IsTrialMode );
    NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_TurnStarting, playerScoreCSV.ToString() );
  }

  public void RequestGameCommand( GameCommand Command ) {
    if ( this.IsExportingUnitRelativeChart ) return;
    if ( Command.Data == null ) return;
    {
      for ( int i = 0; i < ClientRequestedCommands.Count; i++ ) {
        GameCommand existingCommand = ClientRequestedCommands[i];
        if ( existingCommand.AICommand > 0 ) continue;//don't mess AI stuff up
        if ( existingCommand.IsRedundantCommand( Command ) ) {
          if ( Game.RedundantCommandCount > 2000000000 )
            Game.RedundantCommandCount = 0;
          Game.RedundantCommandCount++;
          existingCommand.Data = Command.Data;
          existingCommand.AICommand = Command.AICommand;
          existingCommand.Type = Command.Type;
          return;
        }
      }
    }

    ClientRequestedCommands.Add( Command );
  }

  public void PingServer() {
    if ( IsGameHost ) return;
    if ( ( DateTime.Now - LastServerPing ).TotalSeconds < 2 ) return;
    LastServerPing = DateTime.Now;
    NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_PingServer, string.Empty );
  }
  #region initialize game
  public void InitializeGame() {
    StartMultiStageProcess( MultiStageProcessType.GameInit );
    HasStartedInit = true;
  }
  public void StretchTheGC( int MegabytesToAllocate ) {
    System.GC.Collect();
    System.Object[] Stretcher = new System.Object[MIN_WIDTH * MegabytesToAllocate];
    for ( int i = 0; i < Stretcher.Length; i++ )
      Stretcher[i] = new byte[MIN_WIDTH];
    Stretcher = null;
    System.GC.Collect();
  }
  bool ContinueInitializeGame() {
    if ( CurrentMultiStageProcess != MultiStageProcessType.GameInit ) return false;
    switch ( CurrentMultiStageProcessStep ) {
      case 0:
        StretchTheGC( 300 );
        break;
      case 1:
        try {
          string vendorFile = Configuration.GetLocalApplicationDataFolder() + "vendor.dat";
          if ( System.IO.File.Exists( vendorFile ) ) {
            VendorLines = System.IO.File.ReadAllLines( vendorFile );
          }
        } catch { }
        try {
          if ( VendorLines != null ) {
            foreach ( string line in VendorLines ) {
              if ( line.StartsWith( "http" ) )
                VendorURL = line;
              else if ( line.StartsWith( "Steamworks" ) )
                Instance.IsSteamVersion = true;
            }
          }
        } catch { }
        break;
      case 2:
        try {
          if ( Instance.audioObj == null )
            Instance.audioObj = GameObject.Find( "audio" );
          GameSoundObject.Initialize();
          string[] files = System.IO.Directory.GetFiles( Configuration.CurrentDirectory + "Sounds/", "*.ogg" );
          string name = string.Empty;
          foreach ( string file in files ) {
            name = System.IO.Path.GetFileNameWithoutExtension( file );
            Instance.Sounds[name] = new GameSoundGroup( name );
          }
          files = System.IO.Directory.GetFiles( Configuration.CurrentDirectory + "Sounds/Voice/AI/", "*.ogg" );
          foreach ( string file in files ) {
            name = "Voice/AI/" + System.IO.Path.GetFileNameWithoutExtension( file );
            Instance.Sounds[name] = new GameSoundGroup( name );
          }
          VoiceCommands.Intialize();
        } catch ( Exception e ) {
          Debug.Log( e.Message + "\n-------------\n" + e.StackTrace );
          MainCameraLogic.Instance.LogWritten( "Load error: " + e.ToString(), e.StackTrace, LogType.Error, e );
        }
        break;
      case 3:
        break;
      case 4:
        try {
          ScreenResolutionData.Initialize();
          Instance.GameForm_Load();
          SetScreenResolution();
          if ( !IsValidLicenseKey( Instance.GameSettings.LicenseKey ) )
            Instance.IsTrialModeBaseGame = true;
        } catch ( Exception e ) {
          MainCameraLogic.Instance.LogWritten( "Load error: " + e.ToString(), e.StackTrace, LogType.Error, e );
        }
        ContinueInitializeGame_DatabaseUpdateStep = 1;
        break;
      case 5:
        if ( ContinueInitializeGame_DatabaseUpdateStep > DatabaseContent.NUMBER_OF_STEPS_IN_UPDATE ) {
          return true;
        }
        DatabaseContent.Update( ContinueInitializeGame_DatabaseUpdateStep );
        ContinueInitializeGame_DatabaseUpdateStep++;
        CurrentMultiStageProcessStep--;
        break;
      case 6:
        if ( IsExportingUnitRelativeChart ) {
          StartExportUnitRelativeChart( false );
        }
        break;
      case 7:
        try {

          Instance.LoadImage( "Misc/GUI_ZenmevelGrid_BackgroundNormal", true );
          Instance.LoadImage( "Misc/GUI_ZenmevelGrid_BorderNormal", true );

          ForegroundObject.ForceFieldImage = Instance.LoadImage( "ForceField/1", false );
          ForegroundObject.ShipBasedForceFieldImage = Instance.LoadImage( "ForceField/4", false );
          ForegroundObject.CounterShotImage = Instance.LoadImage( "Circles/512SolidRange", false );
          ForegroundObject.EngineeringRangeImage = Instance.LoadImage( "Circles/512SolidRange", false );
          ForegroundObject.BeamRepairImage = Instance.LoadImage( "Beams/Repair", false );
          ForegroundObject.BeamRepairFailureImage = Instance.LoadImage( "Beams/RepairFailure", false );
          ForegroundObject.BeamTractorImage = Instance.LoadImage( "Beams/Tractor", false );
          ForegroundObject.BeamTachyonImage = Instance.LoadImage( "Beams/Tachyon", false );
          ForegroundObject.BeamCloakingBoostImage = Instance.LoadImage( "Beams/CloakingBoost", false );
          ForegroundObject.BeamShieldBoostImage = Instance.LoadImage( "Beams/ShieldBoost", false );
          ForegroundObject.BeamMunitionsBoostImage = Instance.LoadImage( "Beams/MunitionsBoost", false );
          ForegroundObject.BeamWeaponImage = Instance.LoadImage( "Beams/Weapon0", false );
          ForegroundObject.BeamWeaponIImage = Instance.LoadImage( "Beams/WeaponI", false );
          ForegroundObject.BeamWeaponIIImage = Instance.LoadImage( "Beams/WeaponII", false );
          ForegroundObject.BeamWeaponIIIImage = Instance.LoadImage( "Beams/WeaponIII", false );
          ForegroundObject.BeamWeaponIVImage = Instance.LoadImage( "Beams/WeaponIV", false );
          ForegroundObject.BeamWeaponVImage = Instance.LoadImage( "Beams/WeaponV", false );
          ForegroundObject.ControlGroupImages = new GameImage[10];
          for ( int k = 0; k < 10; k++ ) {
            ForegroundObject.ControlGroupImages[k] = Instance.LoadImage( "ControlGroup" + k, false );
          }
          ForegroundObject.ShipLevelImages = new GameImage[6];
          ForegroundObject.ShipLevelImages[1] = Instance.LoadImage( "MarkI", false );
          ForegroundObject.ShipLevelImages[2] = Instance.LoadImage( "MarkII", false );
          ForegroundObject.ShipLevelImages[3] = Instance.LoadImage( "MarkIII", false );
          ForegroundObject.ShipLevelImages[4] = Instance.LoadImage( "MarkIV", false );
          ForegroundObject.ShipLevelImages[5] = Instance.LoadImage( "MarkV", false );
          Planet.GalaxyImage = Instance.LoadImage( "GalaxyView/Planet", false );
          Planet.GalaxyImage.PreferredShader = ShaderType.Additive;
          Planet.GalaxyMaskImage = Instance.LoadImage( "GalaxyView/PlanetColorMask", false );
          Planet.GalaxyHomeImage = Instance.LoadImage( "GalaxyView/HomePlanet", false );
          Planet.GalaxyHomeImage.PreferredShader = ShaderType.Additive;
          Planet.GalaxyHomeMaskImage = Instance.LoadImage( "GalaxyView/HomePlanetColorMask", false );
          Planet.GalaxySmallImage = Instance.LoadImage( "GalaxyView/PlanetSmall", false );
          Planet.GalaxySmallImage.PreferredShader = ShaderType.Additive;
          Instance.InitializeImages();
        } catch { }
        break;
      case 8:
        if ( IsUILess ) return false; //no lobby and no profile without a UI: the export started at step 6 runs on
        LobbyOptions.Instance.PreShow();
        LobbyPlayer.Instance.PreShow();
        break;
      case 9:
        Instance.CheckForUpdates(MainCameraLogic.Instance);
        if ( GameSettings.PlayerProfiles.Count == 0 ) {
          if ( Application.platform == RuntimePlatform.WindowsEditor ||
               Application.platform == RuntimePlatform.WindowsPlayer ) {
            ConfirmPopup.Instance.Show( Language.Current.GetValue( "FirstRunAskToRunSettingsImporter" ), delegate() {
              Instance.RunExternalImporter( false );
            }, delegate() {
              EditProfileWindow.Instance.Show(new PlayerProfile(0, string.Empty, Player.AvailableColors[Configuration.PermanentRandom.Next(Player.AvailableColors.Length - 3)]));
            }, Language.Current.GetValue( "RunSettingsImporter" ), Language.Current.GetValue( "UseDefaultSettings" ) );
          } else {
            EditProfileWindow.Instance.Show(new PlayerProfile(0, string.Empty, Player.AvailableColors[Configuration.PermanentRandom.Next(Player.AvailableColors.Length - 3)]));
          }
        } else if (Instance.IsTrialModeLocal) {
          LicenseKeysWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
        }
        return false;
    }
    return true;
  }
  #endregion
  public static void SetScreenResolution() {
    if ( !Instance.PlatformSupportsInGameResolutionChanges ) return;
    bool IsFullscreen = Instance.GameSettings.IsFullscreen;
    int Width = Instance.GameSettings.FullscreenWidth, Height = Instance.GameSettings.FullscreenHeight, 
      RefreshRate = Instance.GameSettings.FullscreenPreferredRefreshRate;
    if ( !IsFullscreen ) {
      Width = Instance.GameSettings.WindowWidth;
      Height = Instance.GameSettings.WindowHeight;
    }
    if ( Width < MIN_WIDTH ) Width = MIN_WIDTH;
    if ( Height < 600 ) Height = 600;
    if ( Width > 6000 ) Width = 6000;
    if ( Height > 6000 ) Height = 6000;
    if ( Width != Screen.width || Height != Screen.height || IsFullscreen != Screen.fullScreen || 
        ( IsFullscreen && RefreshRate != Screen.currentResolution.refreshRate ) ) {
      if ( IsFullscreen ) {
        Screen.SetResolution( Width, Height, IsFullscreen, RefreshRate );
      } else {
        Screen.SetResolution( Width, Height, IsFullscreen);
      }
      Instance.ActualWidth = Screen.width;
      Instance.ActualHeight = Screen.height;

      Instance.SetOrthographicPerfect();
    }

  }
  public void PopulateMusicLists() {
    ingameMusicList.Clear();
    ingameMusicRemainingList.Clear();
    string[] files = System.IO.Directory.GetFiles( Configuration.CurrentDirectory + "/Music/Ingame", "*.ogg" );
    foreach ( String file in files ) {
      ingameMusicList.Add( file.Replace( "\\", "/" ) );
    }
    titleMusicList.Clear();
    titleMusicRemainingList.Clear();
    titleMusicList.Add( Configuration.CurrentDirectory + "Music/TitleTheme.ogg" );
    victoryMusic = Configuration.CurrentDirectory + "Music/Victory.ogg";
    defeatMusic = Configuration.CurrentDirectory + "Music/Defeat.ogg";

    //expansion dirs
    string currentLaunchingExpansionDir = string.Empty;
    for ( int i = 1; i < ExpansionStatuses.Length; i++ ) {
      switch ( ExpansionStatuses[i] ) {
        case ExpansionsStatus.TrialOnly:
        case ExpansionsStatus.Available: break; //these are OK
        default: continue; //everything else is not
      }
      currentLaunchingExpansionDir = Configuration.CurrentDirectory + "/Expansions/" + i + "/Music/";
      if ( !System.IO.Directory.Exists( currentLaunchingExpansionDir ) ) continue;

      if ( System.IO.File.Exists( currentLaunchingExpansionDir + "TitleTheme.ogg" ) )
        titleMusicList.Add( currentLaunchingExpansionDir + "TitleTheme.ogg" );
      if ( System.IO.File.Exists( currentLaunchingExpansionDir + "TitleMusic.ogg" ) )
        titleMusicList.Add( currentLaunchingExpansionDir + "TitleMusic.ogg" );

      currentLaunchingExpansionDir += "Ingame/";
      if ( !System.IO.Directory.Exists( currentLaunchingExpansionDir ) ) continue;

      files = System.IO.Directory.GetFiles( currentLaunchingExpansionDir, "*.ogg" );
      foreach ( String file in files ) {
        ingameMusicList.Add( file.Replace( "\\", "/" ) );
      }
    }

  }
  void GameForm_Load() {
    if (!Game.IsUILess) {
      String steamCheckStatus = Steamworks.RunningCheck();
      if (steamCheckStatus != string.Empty) {
        Application.Quit();
        return;
      }
    }

    this.planets = new List<Planet>();
    this.JournalEntries = new List<JournalEntry>();
    this.InboundWaves = new List<InboundWave>();

    this.GalaxyDisplay = this.GameSettings.LastGalaxyDisplay;
    this.GalaxyFilter = this.GameSettings.LastGalaxyFilter;

    if (this.players == null) {
      this.players = new Player[0x0a];
    }
    for (int i = 0; i < 10; i++) {
      if (this.players[i] == null) {
        Player player = new Player(i);
        this.players[i] = player;
      }
    }


    if (!IsUILess) {
      NetworkSyncSizeData.Initialize();
      MapStyleEntry.Initialize();
      OptionalShipCategoryData.Initialize();
      ShipDifficultyData.Initialize();
      CombatStyleData.Initialize();
      FogOfWarTypeData.Initialize();
      AIModifierData.Initialize();
      HullTypeData.Initialize();
      ShipTypeData.Initialize();
      AITypeData.Initialize();
      AIMinorFactionData.Initialize();
      AIPlotData.Initialize();
      DailyTip.Initialize();
      AISubroutineTypeData.Initialize();
      GameButtonTypeData.Initialize();
      KeyBindData.Initialize();
      Tutorial.Initialize();

      if (Options == null)
        this.Options = new CurrentOptions();

      HideAllWindows();
    }
    Circle.Initialize(IsUILess);

    if (!IsUILess) {
      this.PopulateMusicLists();
    }

    LoadImages();

    if ( !IsUILess ) {
      PopupListbox = new GameListbox();

      ButtonRows = new List<GameButton[]>();
      ButtonRows.Add( new GameButton[6 + 3 + 5 + 2 + 2] );
      ButtonRows.Add( new GameButton[5 + 3 + 5 + 2] );
      ButtonRows.Add( new GameButton[20] );
      ButtonRows.Add( new GameButton[20] );
      ButtonRows.Add( new GameButton[20] );
      ButtonRows.Add( new GameButton[20] );
      ButtonRows.Add( new GameButton[20] );
      ButtonRows.Add( new GameButton[3] );
      GlobalButtonRow = ButtonRows[0];

      for ( int i = 0; i < ButtonRows.Count; i++ ) {
        for ( int j = 0; j < ButtonRows[i].Length; j++ ) {
          ButtonRows[i][j] = new GameButton( i, j, GameButtonType.None );
        }
      }
      BuyTechButton = new GameButton( 5, 5, GameButtonType.Buy );
      {
        GlobalButtonRow[0].Type = GameButtonType.SwitchBetweenGalaxyAndPlanetView;
        GlobalButtonRow[1].Type = GameButtonType.OpenStatsWindow;
        GlobalButtonRow[2].Type = GameButtonType.OpenPerPlayerControlsWindow;
        GlobalButtonRow[3].Type = GameButtonType.ShipColony;
        GlobalButtonRow[4].Type = GameButtonType.ShipCommand;
        GlobalButtonRow[5].Type = GameButtonType.ShipEngineer;
        GlobalButtonRow[6].Type = GameButtonType.ShipManufactory;
        GlobalButtonRow[7].Type = GameButtonType.ShipMobileBuilder;
        GlobalButtonRow[8].Type = GameButtonType.ShipScience;
        GlobalButtonRow[9].Type = GameButtonType.ShipScouts;
        GlobalButtonRow[10].Type = GameButtonType.ShipSpaceDock;
        GlobalButtonRow[11].Type = GameButtonType.Reactors;
        GlobalButtonRow[12].Type = GameButtonType.LowPower;
        ButtonSelectedIndex = 14;

        ProductionPlayPauseButton = ButtonRows[7][0];
        ProductionPlayPauseButton.Type = GameButtonType.ProductionPlayPause;

        GiveButton = ButtonRows[7][1];
        GiveButton.Type = GameButtonType.Give;

        UnloadButton = ButtonRows[7][2];
        UnloadButton.Type = GameButtonType.Unload;
      }
      Achievement.Initialize();

      Instance.BaseStarfieldStyle = Configuration.PermanentRandom.Next(1, Starfield.MAX_STARFIELD_INDEX + 1);

      if (!IsValidLicenseKey(this.GameSettings.LicenseKey)) {
        SetViewportCenter(0, 0);
        SetZoomWithSpeed(Mat.One, true, true, Mat.Zero);
        SetRunStatus(global::RunStatus.GameStart, false);
      } else {
        SetRunStatus(global::RunStatus.GameStart, true);
      }

      if ( Instance.GameSettings.AutomaticallyCheckForUpdates ) {
        CheckForUpdates(MainCameraLogic.Instance);
      }
    }
  }
  public bool IsValidLicenseKey( string LicenseKey ) {
    if ( IS_STEAM_VERSION ) return true;
    if ( licenseKeys.ContainsKey( LicenseKey ) ) return true;
    int dashLocation = LicenseKey.IndexOf( "-" );
    if ( dashLocation < 0 ) return false;
    try {
      string prefix = LicenseKey.Substring( 0, dashLocation );
      MersenneTwister rand = new MersenneTwister( Convert.ToInt32( prefix ) );
      string UnEncrypted = prefix + "-";
      for ( int i = 0; i < 3; i++ ) {
        if ( i > 0 )
          UnEncrypted += "-";
        UnEncrypted += rand.Next( 100, 9999 );
      }
      if ( UnEncrypted == LicenseKey ) return true;
    } catch {
    }
    return false;
  }
  public bool IsValidExpansionKey( string LicenseKey, int ExpansionNumber, bool IsFirstCall ) {
    int dashLocation = LicenseKey.IndexOf( "-" );
    if ( dashLocation < 0 ) {
      if ( !IsFirstCall ) return false;
      try {
        string gZippedDecoded = Compressor.DecompressStringGZip( LicenseKey, false );
        return IsValidExpansionKey( gZippedDecoded, ExpansionNumber, false );
      } catch { return false; }
    }
    try {
      string prefix = LicenseKey.Substring( 0, dashLocation );
      MersenneTwister rand = new MersenneTwister( Convert.ToInt32( prefix ) );
      for ( int i = ( ExpansionNumber + ExpansionNumber ), j = 0 ; j < i; j++ ) {
        rand.Next(); //2 per expansion
      }

      string UnEncrypted = prefix + "-";
      for ( int i = 0; i < 3; i++ ) {
        if ( i > 0 )
          UnEncrypted += "-";
        UnEncrypted += rand.Next( 100, 9999 );
      }
      if ( UnEncrypted == LicenseKey ) return true;
    } catch { }
    return false;
  }
}
