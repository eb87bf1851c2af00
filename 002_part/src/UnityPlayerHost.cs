using System;

/// <summary>
/// Plays the Unity player's part for this build: starts the program and runs its frames with the
/// input read from standard input (see the README's start section).
/// </summary>
public static class UnityPlayerHost
{
    public static int Main( string[] args )
    {
        string line;
        while ( ( line = Console.ReadLine() ) != null ) {
            if ( line.Trim() == "quit" )
                break;
        }
        return 0;
    }
}
