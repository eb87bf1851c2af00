using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Plays the Unity player's part for this build: builds the scene (the main camera with
/// MainCameraLogic, and the audio object the game copies its sound sources from), calls Awake and
/// Start, then runs frames through EngineHost with the input read from standard input, one
/// command a line:
///   click TEXT    click the control whose text is TEXT (or contains it)
///   click X Y     click at screen pixel X, Y
///   rclick TEXT   right-click the control whose text is TEXT (or contains it); rclick X Y: at a pixel
///   drag X1 Y1 X2 Y2  press the left button at X1, Y1, hold it through a frame, let it go at X2, Y2
///   scroll X Y N  turn the scroll wheel at X, Y by N (above zero scrolls down, as the engine's delta)
///   key KEYCODE   hold a key for a frame, then let it go (a UnityEngine.KeyCode name); keys
///                 joined by '+' (LeftControl+LeftShift+F8) are held together
///   hold KEYCODE  press a key (or keys joined by '+') and keep it held through the lines that
///                 follow, until release
///   release       let go of the keys that hold pressed
///   type TEXT     type the characters of TEXT
///   frames N      run N frames
///   screen        print what the last frame drew, one control a line: kind, rect, text
///   quit          end the program (exit code 0)
/// Each command that gives input runs one frame, a drag two and a click three (the pointer moves
/// in the first, the click presses and lets go in the third). The program also ends when the game
/// quits. A run without a UI (runsim) reads no input and runs frames until the game quits.
/// </summary>
public static class UnityPlayerHost
{
    public static int Main( string[] args )
    {
        GameObject cameraObject = new GameObject( "Main Camera" );
        cameraObject.AddComponent<Camera>();
        MainCameraLogic logic = cameraObject.AddComponent<MainCameraLogic>();
        GameObject audioObject = new GameObject( "audio" );
        audioObject.AddComponent<AudioSource>();

        logic.Awake();
        logic.Start();

        Action update = delegate
        {
            logic.Update();
            logic.OnPostRender();
        };
        Action onGUI = logic.OnGUI;

        // A run without a UI (runsim) takes no input: its frames run until the game quits.
        while ( Game.IsUILess && !EngineHost.QuitRequested )
            EngineHost.RunFrame( update, onGUI );

        List<KeyCode> heldKeys = new List<KeyCode>();
        string line;
        while ( !EngineHost.QuitRequested && ( line = Console.ReadLine() ) != null )
        {
            line = line.Trim();
            int space = line.IndexOf( ' ' );
            string command = space < 0 ? line : line.Substring( 0, space );
            string rest = space < 0 ? string.Empty : line.Substring( space + 1 ).Trim();
            switch ( command )
            {
                case "":
                    continue;
                case "quit":
                    logic.OnApplicationQuit();
                    return 0;
                case "screen":
                    foreach ( DrawnControl control in EngineHost.DrawnControls )
                        Console.WriteLine( control.Kind + "\t" + control.Rect.x + "," + control.Rect.y + " " + control.Rect.width + "x" + control.Rect.height + "\t" + control.Text.Replace( "\n", "\\n" ) );
                    Console.WriteLine( "." );
                    continue;
                case "frames":
                    int count;
                    if ( !int.TryParse( rest, out count ) )
                        count = 1;
                    for ( int i = 0; i < count && !EngineHost.QuitRequested; i++ )
                        EngineHost.RunFrame( update, onGUI );
                    continue;
                case "click":
                case "rclick":
                    Vector2 point;
                    if ( !FindClickPoint( rest, out point ) )
                    {
                        Console.WriteLine( "no control: " + rest );
                        continue;
                    }
                    int button = command == "rclick" ? 1 : 0;
                    // The pointer gets there two frames before the press, as a user's mouse does:
                    // the game reads it in OnGUI, finds what is under it in the next Update and
                    // shows or hides the hover windows for it in that frame's Repaint.
                    EngineHost.QueueMouseMove( point.x, point.y );
                    EngineHost.RunFrame( update, onGUI );
                    EngineHost.RunFrame( update, onGUI );
                    EngineHost.QueueMouseDown( point.x, point.y, button );
                    EngineHost.QueueMouseUp( point.x, point.y, button );
                    break;
                case "drag":
                    float[] xy;
                    if ( !ReadNumbers( rest, 4, out xy ) )
                    {
                        Console.WriteLine( "no drag: " + rest );
                        continue;
                    }
                    EngineHost.QueueMouseDown( xy[0], xy[1], 0 );
                    EngineHost.RunFrame( update, onGUI );
                    EngineHost.QueueMouseUp( xy[2], xy[3], 0 );
                    break;
                case "scroll":
                    float[] xyn;
                    if ( !ReadNumbers( rest, 3, out xyn ) )
                    {
                        Console.WriteLine( "no scroll: " + rest );
                        continue;
                    }
                    EngineHost.QueueScrollWheel( xyn[0], xyn[1], xyn[2] );
                    break;
                case "key":
                case "hold":
                    // Keys joined by '+' (a combination such as LeftControl+LeftShift+F8) go down together.
                    string[] names = rest.Split( '+' );
                    KeyCode[] keys = new KeyCode[names.Length];
                    try
                    {
                        for ( int i = 0; i < names.Length; i++ )
                            keys[i] = (KeyCode)Enum.Parse( typeof( KeyCode ), names[i].Trim(), true );
                    }
                    catch ( ArgumentException )
                    {
                        Console.WriteLine( "no key: " + rest );
                        continue;
                    }
                    // The keys are held through one frame and let go in the next, as a person presses them.
                    foreach ( KeyCode key in keys )
                        EngineHost.QueueKeyDown( key );
                    // Held keys stay down until a release line lets them go.
                    if ( command == "hold" )
                    {
                        heldKeys.AddRange( keys );
                        break;
                    }
                    EngineHost.RunFrame( update, onGUI );
                    foreach ( KeyCode key in keys )
                        EngineHost.QueueKeyUp( key );
                    break;
                case "release":
                    foreach ( KeyCode key in heldKeys )
                        EngineHost.QueueKeyUp( key );
                    heldKeys.Clear();
                    break;
                case "type":
                    EngineHost.QueueText( rest );
                    break;
                default:
                    Console.WriteLine( "unknown command: " + command );
                    continue;
            }
            EngineHost.RunFrame( update, onGUI );
        }
        if ( EngineHost.QuitRequested )
            logic.OnApplicationQuit();
        return 0;
    }

    /// <summary>
    /// "X Y" is a point. Otherwise the topmost drawn control whose text is the given text, or else
    /// contains it, is clicked in its middle. The game draws a button's text as a label after an
    /// empty button, so for a label the click goes to the middle of the last button, toggle or
    /// text field drawn before it on the label's first line, or next to the label's first
    /// character when there is none.
    /// </summary>
    private static bool FindClickPoint( string Target, out Vector2 Point )
    {
        Point = new Vector2( 0, 0 );
        string[] parts = Target.Split( ' ' );
        float x, y;
        if ( parts.Length == 2 && float.TryParse( parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x ) &&
             float.TryParse( parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y ) )
        {
            Point = new Vector2( x, y );
            return true;
        }

        IList<DrawnControl> drawn = EngineHost.DrawnControls;
        int found = -1;
        for ( int i = drawn.Count - 1; i >= 0 && found < 0; i-- )
            if ( drawn[i].Text == Target )
                found = i;
        for ( int i = drawn.Count - 1; i >= 0 && found < 0; i-- )
            if ( Target.Length > 0 && drawn[i].Text.Contains( Target ) )
                found = i;
        if ( found < 0 )
            return false;

        Rect target = drawn[found].Rect;
        if ( drawn[found].Kind == "Label" )
        {
            float lineY = target.y + 2;
            for ( int i = found - 1; i >= 0; i-- )
            {
                Rect r = drawn[i].Rect;
                if ( IsClickable( drawn[i].Kind ) && r.y <= lineY && lineY < r.y + r.height && r.x < target.x + target.width && target.x < r.x + r.width )
                {
                    Point = new Vector2( r.x + r.width / 2, r.y + r.height / 2 );
                    return true;
                }
            }
            Point = new Vector2( target.x + 2, lineY );
            return true;
        }
        Point = new Vector2( target.x + target.width / 2, target.y + target.height / 2 );
        return true;
    }

    /// <summary>
    /// Reads exactly Count numbers, separated by spaces, as the drag and scroll lines give them.
    /// </summary>
    private static bool ReadNumbers( string Text, int Count, out float[] Values )
    {
        string[] parts = Text.Split( new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries );
        Values = new float[Count];
        bool read = parts.Length == Count;
        for ( int i = 0; i < Count && read; i++ )
            read = float.TryParse( parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out Values[i] );
        return read;
    }

    private static bool IsClickable( string Kind )
    {
        switch ( Kind )
        {
            case "Button":
            case "RepeatButton":
            case "Toggle":
            case "TextField":
            case "PasswordField":
            case "TextArea":
            case "Slider":
                return true;
        }
        return false;
    }
}
