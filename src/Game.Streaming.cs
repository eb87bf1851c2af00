using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class Game
{
    #region turn processing

    /// <summary>
    /// Streams queued images, picks and drives background music, and advances update downloads on
    /// each call. The image pass counts first and then starts loads, so the slot budget and the
    /// priority gate are fixed before any new load begins. While any high-priority image still
    /// waits to start, normal-priority images are held back. For example, with a budget of 4, one
    /// image already loading and two high-priority images waiting, 3 slots remain, and normal
    /// images are skipped until both high-priority images have started.
    /// </summary>
    public void UpdateStreaming()
    {
        int EligibleLoadingGameImages = 0;
        int LoadsWaitingOnCurrentLoad = 0;
        int MaxSimultaneousLoads = 4; //the default is four simultaneous sprite loads
        // Windows players, web players and the editor take the budget from MAX_INPROGRESS_WWW;
        // every other platform keeps the default.
        switch ( Application.platform )
        {
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsWebPlayer:
            case RuntimePlatform.WindowsEditor:
                MaxSimultaneousLoads = MAX_INPROGRESS_WWW;
                break;
            default: break; //don't care, we already have the right defaults
        }

        // Keys are collected here and removed after the loop, because a dictionary cannot be
        // changed while it is being enumerated.
        WorkingStringItemsToRemove.Clear();
        int runningLoads = 0;
        if ( Instance.LoadingGameImages.Count > 0 )
        {
            foreach ( KeyValuePair<String, GameImage> kv in Instance.LoadingGameImages )
            {
                // This counts every high-priority entry, including ones already loading, and the
                // total becomes LoadingHighPriorityItems below.
                if ( kv.Value.IsHighPriorityLoad ) EligibleLoadingGameImages++;

                if ( kv.Value.IsCurrentlyLoading )
                {
                    runningLoads++;
                    // In-progress loads use up slots, so the budget left for this call can be zero
                    // or negative.
                    MaxSimultaneousLoads--; //make sure to account for in progress ones
                }
                else if ( kv.Value.IsHighPriorityLoad ) LoadsWaitingOnCurrentLoad++;
            }

            foreach ( KeyValuePair<String, GameImage> kv in Instance.LoadingGameImages )
            {
                // An image is started only when it is not loading and CheckLoad is false; an image
                // whose CheckLoad is true is queued for removal from the loading set.
                if ( kv.Value.IsCurrentlyLoading || kv.Value.CheckLoad() )
                {
                    if ( kv.Value.CheckLoad() )
                        WorkingStringItemsToRemove.Add( kv.Key );
                }
                else
                {
                    if ( MaxSimultaneousLoads <= 0 )
                    {
                        //do nothing, we are maxed out
                    }
                    else if ( LoadsWaitingOnCurrentLoad > 0 && !kv.Value.IsHighPriorityLoad )
                    {
                        //do nothing, we don't want to bog down loading
                    }
                    else
                    {
                        // The budget and the high-priority count change only when StartLoading
                        // reports success, so a refused start keeps its slot for a later entry.
                        if ( kv.Value.StartLoading() )
                        {
                            MaxSimultaneousLoads--;
                            runningLoads++;
                            if ( kv.Value.IsHighPriorityLoad ) LoadsWaitingOnCurrentLoad--; //if it is high priority, subtract one as we want to keep one spare for more
                        }
                    }
                }
            }
        }

        if ( WorkingStringItemsToRemove.Count > 0 )
        {
            foreach ( String key in WorkingStringItemsToRemove )
            {
                if ( Instance.LoadingGameImages.ContainsKey( key ) )
                    Instance.LoadingGameImages.Remove( key );
            }
        }

        // The count was taken before finished images were removed, so it can include images
        // removed on this same call.
        LoadingHighPriorityItems = EligibleLoadingGameImages;

        if ( !IsUILess )
        {
            // Disabling music or exporting the unit chart destroys any playing track, and no new
            // one is made while either holds.
            if ( this.GameSettings.DisableMusic || IsExportingUnitRelativeChart )
            {
                if ( this.currentMusic != null )
                {
                    this.currentMusic.Destroy();
                    this.currentMusic = null;
                }
            }
            else if ( this.IsGameOver && !this.HasGameOverMusicFinished )
            {
                // The defeat track is used unless the local player has won.
                String musicToUse = this.defeatMusic;
                if ( this.players[ this.LocalPlayerNumber ].HasWon )
                    musicToUse = this.victoryMusic;

                if ( this.currentMusic != null )
                {
                    // The current track is kept only if it is still playing, is game-over music,
                    // and is the chosen file. Anything else is destroyed so the right track can
                    // replace it.
                    if ( !this.currentMusic.HasFinishedPlaying
                         && this.currentMusic.MusicType == MusicType.GameOver
                         && this.currentMusic.FullFilename == musicToUse )
                    { //do nothing
                    }
                    else
                    {
                        this.currentMusic.Destroy();
                        this.currentMusic = null;
                    }
                }
                // A track is created only while fewer than MAX_INPROGRESS_WWW requests are in
                // progress. Otherwise currentMusic stays null and the next call tries again.
                if ( this.currentMusic == null && Instance.inProgressWWWs.Count < MAX_INPROGRESS_WWW )
                    this.currentMusic = new GameMusic( musicToUse, MusicType.GameOver, 0.2f, 0.005f );

                if ( this.currentMusic != null )
                {
                    bool shouldPause = true;
                    // Music plays only when the game is not paused, or the setting keeps it
                    // playing while paused, and no multi-stage process is running. In every other
                    // case it pauses with a 0.2 fade.
                    if ( this.RunStatus != RunStatus.Paused || this.GameSettings.KeepPlayingMusicWhilePaused )
                        if ( Instance.CurrentMultiStageProcess == MultiStageProcessType.None )
                        { //if we are doing a save game or something, also pause
                            this.currentMusic.EnsurePlaying();
                            shouldPause = false;
                        }
                    if ( shouldPause )
                        this.currentMusic.Pause( 0.2f );

                    // Once this flag is set, the game-over branch is no longer taken, so later
                    // calls fall through to normal title or in-game music.
                    if ( this.currentMusic.HasFinishedPlaying )
                        this.HasGameOverMusicFinished = true;
                }
            }
            else
            {
                MusicType desiredType = MusicType.Ingame;
                // Only the GameStart status selects title music; every other status uses the
                // in-game list.
                if ( this.RunStatus == RunStatus.GameStart )
                    desiredType = MusicType.Title;

                if ( this.currentMusic != null )
                {
                    //if the type of our music changed, switch; if the music is finished , switch
                    if ( this.currentMusic.HasFinishedPlaying || this.currentMusic.MusicType != desiredType )
                    {
                        this.currentMusic.Destroy();
                        this.currentMusic = null;
                    }
                }

                if ( this.currentMusic == null )
                {
                    List<String> mainList = this.ingameMusicList;
                    List<String> remainingList = this.ingameMusicRemainingList;
                    if ( desiredType == MusicType.Title )
                    {
                        desiredType = MusicType.Title;
                        mainList = this.titleMusicList;
                        remainingList = this.titleMusicRemainingList;
                    }

                    if ( mainList.Count > 0 )
                    {
                        // An empty remaining list is refilled from the full list and shuffled, so
                        // each song plays once before any repeats.
                        if ( remainingList.Count == 0 ) //don't re-queue anything in their play order, and use more permanent randomization
                        {
                            foreach ( String s in mainList )
                            {
                                remainingList.Add( s );
                            }
                            Configuration.Randomize( remainingList, Configuration.PermanentRandom );
                            Configuration.Randomize( remainingList, Configuration.PermanentRandom );
                            Configuration.Randomize( remainingList, Configuration.PermanentRandom );
                            Configuration.Randomize( remainingList, Configuration.PermanentRandom );
                            Configuration.Randomize( remainingList, Configuration.PermanentRandom );
                            String song = String.Empty;
                            if ( this.currentMusic != null ) song = this.currentMusic.FullFilename;
                            while ( remainingList[ 0 ] == song )
                            { //this prevents it from using the same song twice in a row
                                Configuration.Randomize( remainingList, Configuration.PermanentRandom );
                            }
                        }

                        // This is gated by the same in-progress request limit as the game-over
                        // track.
                        if ( Instance.inProgressWWWs.Count < MAX_INPROGRESS_WWW )
                            this.currentMusic = new GameMusic( remainingList[ 0 ], desiredType, 0.2f, 0.005f );
                        // The front entry is removed on this call even when the limit stopped it
                        // from being created, so the next attempt takes the following entry.
                        remainingList.RemoveAt( 0 );
                    }
                }

                if ( this.currentMusic != null )
                {
                    bool shouldPause = true;
                    if ( this.RunStatus != RunStatus.Paused || this.GameSettings.KeepPlayingMusicWhilePaused )
                        if ( Instance.CurrentMultiStageProcess == MultiStageProcessType.None )
                        { //if we are doing a save game or something, also pause
                            this.currentMusic.EnsurePlaying();
                            shouldPause = false;
                        }
                    if ( shouldPause )
                        this.currentMusic.Pause( 0.2f );
                }
            }
        }

        // The progress display stays visible while updates are queued or a download is in
        // progress. Once only downloaded updates remain, it is hidden, but
        // StartDownloadingNextUpdate is still called to handle them.
        if ( Instance.UpdatesToDownload.Count > 0 || Instance.UpdateWWW != null ) //update downloading, de-compressing, and de-compiling
        {
            if ( !UpdateProgress.Instance.ShouldBeDrawnNextGUIFrame )
                UpdateProgress.Instance.ShouldBeDrawnNextGUIFrame = true;
            Instance.StartDownloadingNextUpdate();
        }
        else if ( Instance.DownloadedUpdates.Count > 0 ) //this gets hit once download is complete
        {
            UpdateProgress.Instance.ShouldBeDrawnNextGUIFrame = false;
            Instance.StartDownloadingNextUpdate();
        }
        else
            UpdateProgress.Instance.ShouldBeDrawnNextGUIFrame = false;

        if ( Instance.RunStatus == RunStatus.GameStart )
            if ( !ZenmevelGUIManager.Instance.GetHasOpenWindow( true, true, true ) )
            {
            }
    }
    public void PingHandling()
    {
    }

    #endregion

    #region misc functionality
    /// <summary>
    /// Only the host may hand out these numbers, so clients cannot assign their own and get out of
    /// step. The counter is incremented before it is returned, so a stored value of 0 yields 1.
    /// </summary>
    public int GetNextFGObjectNumber()
    {
        if (!this.IsGameHost)
            throw new Exception("Desync will be caused -- GetNextFGObjectNumber called on client!");

        this.GlobalLastFGObjectNumber++;
        return this.GlobalLastFGObjectNumber;
    }
    #endregion
    #region pausing, running, camera stuff

    /// <summary>
    /// A GameOverSecond of zero or more freezes the displayed time at game over. A negative value
    /// means it is unset, so the live GameSecond is shown.
    /// </summary>
    public int GameSecondDisplay { get { return this.Options.GameOverSecond >= 0 ? this.Options.GameOverSecond : this.GameSecond; } }

    /// <summary>
    /// Setting the value it already has returns at once, so the game-over steps run only on a real
    /// change. Any change also clears the music flag, so the game-over track can play again.
    /// </summary>
    public void SetIsGameOver( bool value )
    {
        if ( value == this.IsGameOver ) return;
        this.IsGameOver = value;
        this.HasGameOverMusicFinished = false;

        if ( this.IsGameOver )
        {
            this.Options.FowType = FogOfWarType.None;
            foreach ( Player player in Instance.players )
            {
                if ( player.Type == PlayerType.AI ) player.InitializeAIType( false );
            }
            // Only the first game over records the second; an already recorded value is kept.
            if ( this.Options.GameOverSecond < 0 )
                this.Options.GameOverSecond = this.GameSecond;

            Achievement.CheckAllEndGameCompletion();
        }
    }

    public void HideAllWindows()
    {
        ZenmevelGUIManager.Instance.HideAllWindows();
    }

    public void SetRunStatus( RunStatus Status, bool ShowWindows )
    {
        RunStatus OldStatus = this.RunStatus;
        this.RunStatus = Status;
        // Entering or leaving GameStart resets the input mode and clears the selection to an all
        // -1 rectangle.
        if ( OldStatus == RunStatus.GameStart || Status == RunStatus.GameStart )
        {
            this.InputMode = InputMode.Normal;
            this.SelectionRectangle = ZenmevelRectangle.Create( -1, -1, -1, -1 );
        }

        switch ( this.RunStatus )
        {
            case RunStatus.GameStart:
                if ( ShowWindows )
                {
                    // Random.Next excludes its upper bound, so the style falls in the range 1 to
                    // MAX_STARFIELD_INDEX inclusive.
                    Instance.BaseStarfieldStyle = Configuration.PermanentRandom.Next( 1, Starfield.MAX_STARFIELD_INDEX + 1 );

                    this.SetViewportCenter( 0, 0 );
                    this.SetZoomWithSpeed( Mat.One, true, true, Mat.Zero );
                }
                break;
            default: break;
        }
    }

    public void ResetLatency()
    {
        this.ConsecutiveTurnCount = 0;
    }
    #endregion

    #region debug output

    /// <summary>
    /// Builds one text line per planet index, as index, name when a planet exists at that index,
    /// then ticks, sorted from slowest to fastest.
    /// </summary>
    private String LastProcessingTimesByPlanetSortedDescending
    {
        get
        {
            List<RefPair<Int32, Int64>> workingList = new List<RefPair<Int32, Int64>>();
            for ( Int32 index = 0; index < this.lastProcessingTimeByPlanet.Length; index++ )
            {
                Int64 ticks = this.lastProcessingTimeByPlanet[ index ];
                workingList.Add( new RefPair<Int32, Int64>( index, ticks ) );
            }
            // Larger tick counts come first, and ties go to the lower index. For example, (2,50),
            // (0,90) and (1,50) sort to 0, 1, 2.
            workingList.Sort( ( RefPair<Int32, Int64> Left, RefPair<Int32, Int64> Right ) =>
            {
                //we want to roll from longest to shortest
                if ( Left.RightItem > Right.RightItem )
                    return -1;
                if ( Right.RightItem > Left.RightItem )
                    return 1;

                if ( Left.LeftItem > Right.LeftItem )
                    return 1;
                if ( Right.LeftItem > Left.LeftItem )
                    return -1;

                return 0;
            } );
            StringBuilder sb = new StringBuilder();
            foreach ( RefPair<Int32, Int64> pair in workingList )
            {
                sb.Append( pair.LeftItem ).Append( "\t" );
                // The index check skips the name for slots with no matching planet, so the line
                // still has the index and the ticks.
                if ( Instance.planets.Count > pair.LeftItem && Instance.planets[ pair.LeftItem ] != null )
                    sb.Append( Instance.planets[ pair.LeftItem ].Name ).Append( "\t" );
                sb.Append( pair.RightItem ).Append( "\n" );
            }
            return sb.ToString();
        }
    }

    #endregion

    #region simulation cycle
    /// <summary>
    /// The simulation runs only when the game is running or paused and there is at least one
    /// planet. If RunOneCycleOfSimulation returns true, the method returns early and skips the
    /// pause and stopwatch handling below.
    /// </summary>
    private void RunNextCycle( bool DoRendering )
    {
        if ( FreezeGameLoop ) return;

        if ( this.RunStatus == RunStatus.Running || this.RunStatus == RunStatus.Paused )
        {
            if ( this.planets.Count > 0 )
            {
                if ( RunOneCycleOfSimulation() ) return;
            }
        }

        // Once processing has caught up with the current turn, the per-part stopwatch stops. A
        // requested pause then completes if no turns are queued or no full run is wanted on this
        // turn.
        if ( ProcessingTurn >= this.Turn )
        {
            if ( this.turnSWPart.IsRunning ) this.turnSWPart.Stop();
            if ( this.IsPausing )
            {
                if ( this.NextTurns.Count == 0 || !this.DoFullRunOnCurrentTurn )
                {
                    this.IsPausing = false;
                    this.SetRunStatus( RunStatus.Paused, false );
                }
            }
        }
        // Both stopwatches stop when the game is neither running nor doing a full run while
        // paused, or when it is waiting on a turn or disconnected. They keep running during the
        // unit chart export.
        if ( ( this.RunStatus != RunStatus.Running && ( this.RunStatus != RunStatus.Paused || !this.DoFullRunOnCurrentTurn ) ) || ( this.WaitingOnNextTurn || this.DisconnectedFromServer ) )
        {
            if ( !this.IsExportingUnitRelativeChart )
            {
                this.turnSWPart.Stop();
                this.turnSWFull.Stop();
            }
        }
    }

    #endregion
}
