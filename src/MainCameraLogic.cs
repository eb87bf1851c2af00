using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The behaviour on the main camera, and the program's start: the engine calls Awake and Start
/// once, then Update, OnPostRender and OnGUI every frame. It builds the skin and the text styles,
/// starts the game's loading, and each frame runs the game, its input, its drawing and its
/// windows.
/// </summary>
public class MainCameraLogic : MonoBehaviour
{
    public static MainCameraLogic Instance;

    /// <summary>
    /// The skin every window draws with; customStyles holds the styles the code picks by index.
    /// </summary>
    public GUISkin CurrentSkin;

    // One text style per FontType, looked up by UnityRenderer.GetGUIStyle.
    public GUIStyle StyleBlackBig, StyleBlackSemiSmall, StyleBlackSmall, StyleChatText, StyleLightNormal, StyleLightSmall,
        StyleMediumBold, StyleMediumInfo, StyleMediumSmallerInfo, StyleMediumTooltip, StyleNormal, StyleNormalSmaller,
        StyleSemiMiniscule, StyleSmallBold, StyleSmallInfo, StyleTinyBold, StyleIngameOverlay, StyleWinLossGiant,
        StyleLightNormalNowrap, StyleTinyTiny;

    /// <summary>
    /// True until the first OnGUI call after a repaint, which starts the next GUI frame.
    /// </summary>
    private bool nextOnGUICallStartsGUIFrame = true;
    private float lastFrameTime = -1f;

    public void Awake()
    {
        Instance = this;

        Game.Instance.MainCameraObject = this.gameObject;
        Game.Instance.MainCameraCamera = (Camera)this.gameObject.GetComponent( "Camera" );
        Game.Instance.MainCameraTransform = this.transform;

        this.StyleBlackBig = CreateStyle( "BlackBig", 18, Color.black );
        this.StyleBlackSemiSmall = CreateStyle( "BlackSemiSmall", 13, Color.black );
        this.StyleBlackSmall = CreateStyle( "BlackSmall", 11, Color.black );
        this.StyleChatText = CreateStyle( "ChatText", 12, Color.white );
        this.StyleLightNormal = CreateStyle( "LightNormal", 12, Color.white );
        this.StyleLightSmall = CreateStyle( "LightSmall", 10, Color.white );
        this.StyleMediumBold = CreateStyle( "MediumBold", 14, Color.white );
        this.StyleMediumInfo = CreateStyle( "MediumInfo", 14, Color.white );
        this.StyleMediumSmallerInfo = CreateStyle( "MediumSmallerInfo", 13, Color.white );
        this.StyleMediumTooltip = CreateStyle( "MediumTooltip", 14, Color.white );
        this.StyleNormal = CreateStyle( "Normal", 12, Color.white );
        this.StyleNormalSmaller = CreateStyle( "NormalSmaller", 11, Color.white );
        this.StyleSemiMiniscule = CreateStyle( "SemiMiniscule", 9, Color.white );
        this.StyleSmallBold = CreateStyle( "SmallBold", 10, Color.white );
        this.StyleSmallInfo = CreateStyle( "SmallInfo", 10, Color.white );
        this.StyleTinyBold = CreateStyle( "TinyBold", 9, Color.white );
        this.StyleIngameOverlay = CreateStyle( "IngameOverlay", 16, Color.white );
        this.StyleWinLossGiant = CreateStyle( "WinLossGiant", 48, Color.white );
        this.StyleLightNormalNowrap = CreateStyle( "LightNormalNowrap", 12, Color.white );
        this.StyleTinyTiny = CreateStyle( "TinyTiny", 8, Color.white );

        this.CurrentSkin = new GUISkin();
        this.CurrentSkin.name = "CurrentSkin";
        // The skin has a style at every index the code asks for: the Game.STYLE_ indices.
        this.CurrentSkin.customStyles = new GUIStyle[Game.STYLE_SINGLE_SELECT_LABEL + 1];
        for ( int i = 0; i < this.CurrentSkin.customStyles.Length; i++ )
            this.CurrentSkin.customStyles[i] = CreateStyle( "CustomStyle" + i, 12, Color.white );
    }

    private static GUIStyle CreateStyle( string Name, int FontSize, Color TextColor )
    {
        GUIStyle style = new GUIStyle();
        style.name = Name;
        style.fontSize = FontSize;
        style.normal.textColor = TextColor;
        return style;
    }

    /// <summary>
    /// Reads the command line, loads the settings and the language, and starts the staged
    /// loading that ends at the title screen.
    /// </summary>
    public void Start()
    {
        Game.Instance.DoFirstFixedUpdateInitialization();
        Game.Instance.LoadFirstCriticalData();
        Game.Instance.ActualWidth = Screen.width;
        Game.Instance.ActualHeight = Screen.height;
        Game.Instance.SetOrthographicPerfect();
        Game.Instance.SetRunStatus( RunStatus.GameStart, true );
        Game.Instance.InitializeGame();
    }

    public void Update()
    {
        Game game = Game.Instance;
        if ( game.ActualWidth != Screen.width || game.ActualHeight != Screen.height )
        {
            game.ActualWidth = Screen.width;
            game.ActualHeight = Screen.height;
            game.SetOrthographicPerfect();
        }

        float now = Time.time;
        game.RealDeltaTime = this.lastFrameTime < 0 ? 0f : now - this.lastFrameTime;
        this.lastFrameTime = now;
        // Game time stands still while the game is not running.
        game.GameDeltaTime = game.RunStatus == RunStatus.Running ? game.RealDeltaTime : 0f;
        this.CountFrame();

        if ( game.CurrentMultiStageProcess != MultiStageProcessType.None )
            game.ContinueMultiStageProcess();

        game.CheckInput();
        // Scrolling and zooming follow the keys and the mouse only while a game is on.
        if ( game.RunStatus == RunStatus.Running || game.RunStatus == RunStatus.Paused )
            game.ScrollHandling();
        game.DoNetworkHandling();
        game.PingHandling();
        game.ProcessProducerConsumerQueue();
        game.gameLoop();
        game.UpdateStreaming();
        if ( !Game.IsUILess )
        {
            GameSoundObject.CheckSoundPoolPerFrame();
            // What moves on the screen apart from the simulation: the planets (and their places
            // in the galaxy view and the lobby, where clicks find them), circles, flares, stars.
            if ( game.planets != null )
                foreach ( Planet planet in game.planets )
                    planet.UpdateNonSim();
            Circle.UpdateCircleRotationNonSim();
            Flare.UpdateNonSim();
            Starfield.UpdateNonSim();
        }

        // The menu is the title screen's (the one ShowMenuRegardlessOfWindowState names), not the
        // in-game menu, whose own key binding must get through to close it.
        game.IsMenuShowing = MainMenu.Instance.ShouldBeDrawnNextGUIFrame;
        game.UpdateDisplay( true );
    }

    /// <summary>
    /// Frames are counted per clock second; the average covers the last four seconds.
    /// </summary>
    private void CountFrame()
    {
        Game.numberOfFrames++;
        int second = DateTime.Now.Second;
        if ( second == Game.lastUpdateSecond )
            return;
        Game.lastUpdateSecond = second;
        for ( int i = Game.FramesPerSecond.Length - 1; i > 0; i-- )
            Game.FramesPerSecond[i] = Game.FramesPerSecond[i - 1];
        Game.FramesPerSecond[0] = Game.numberOfFrames;
        Game.numberOfFrames = 0;
        float total = 0;
        foreach ( int frames in Game.FramesPerSecond )
            total += frames;
        Game.AverageFramesPerSecond = total / Game.FramesPerSecond.Length;
    }

    /// <summary>
    /// Draws the sprites that UpdateDisplay queued.
    /// </summary>
    public void OnPostRender()
    {
        if ( !Game.IsUILess )
            DelayedRenderer.RenderAll();
    }

    /// <summary>
    /// Called several times a frame, once per GUI event, the last time for the repaint.
    /// </summary>
    public void OnGUI()
    {
        // Without a UI nothing is drawn, but a staged process still goes on a step a frame.
        if ( Game.IsUILess )
        {
            Game.Instance.SetLastGUIMultiStageProcess();
            return;
        }
        Game.IsFirstOnGUICallOfGUIFrame = this.nextOnGUICallStartsGUIFrame;
        Game.IsLastOnGUICallBeforeActualRepaint = Event.current.type == EventType.Repaint;
        this.nextOnGUICallStartsGUIFrame = Game.IsLastOnGUICallBeforeActualRepaint;
        Game.OnGUICallsSinceApplicationLastGotFocus++;

        ZenmevelGUIManager.Instance.EnsureSkinIsSet( this.CurrentSkin );

        // A press is read before the windows, which use every press inside them: the game's own
        // check lets it through where no window consumes it (the hover windows). The rest is read
        // after them, so a release that a window's control used doesn't reach the game too.
        bool isPress = Event.current.type == EventType.MouseDown;
        if ( isPress )
            Game.Instance.CheckMouseInputFromGUI();
        // The texts queued by UpdateDisplay go under the windows.
        if ( Game.IsLastOnGUICallBeforeActualRepaint )
            DelayedGUIText.RenderAll();
        ZenmevelGUIManager.Instance.DrawGUI();
        if ( !isPress )
            Game.Instance.CheckMouseInputFromGUI();

        // A staged process goes on only after a frame has shown its current step.
        if ( Game.IsLastOnGUICallBeforeActualRepaint )
            Game.Instance.SetLastGUIMultiStageProcess();
    }

    public void OnApplicationQuit()
    {
        Game.Instance.IsApplicationExiting = true;
        Game.Instance.ShutdownGame( true, false );
    }

    /// <summary>
    /// Records an error: to the error log in the user's data folder and to the engine's log.
    /// </summary>
    public void LogWritten( string Message, string StackTrace, LogType Type, Exception e )
    {
        Debug.Log( Type + ": " + Message );
        try
        {
            File.AppendAllText( Configuration.GetLocalApplicationDataFolder() + "ErrorLog.txt", DateTime.Now + "\n-----------------------------------" + Type + "\n" +
                Message + "\n" + StackTrace + "\n" );
        }
        catch ( Exception )
        {
        }
    }
}
