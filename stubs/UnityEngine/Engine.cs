// Stand-in for the Unity engine (not the engine itself): see the README's section on stubs/.
// Application, Debug, Screen, Time, Input and Random: the player's state as EngineHost keeps it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// Always WindowsPlayer, also under Mono on another system: the program is the net48 build
        /// for the Windows player, and its platform checks name no other player it runs as (any
        /// other value is an unknown platform to them, and turns off e.g. the window size settings).
        /// </summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.WindowsPlayer; }
        }

        /// <summary>
        /// The player's data folder: "NAME_Data" beside the program, NAME being the program's file
        /// name without extension (no trailing slash).
        /// </summary>
        public static string dataPath
        {
            get
            {
                Assembly entry = Assembly.GetEntryAssembly();
                string program = entry != null ? Path.GetFileNameWithoutExtension(entry.Location) : "Player";
                string folder = AppDomain.CurrentDomain.BaseDirectory.Replace('\\', '/').TrimEnd('/');
                return folder + "/" + program + "_Data";
            }
        }

        /// <summary>Asks the player to stop after this frame: EngineHost.QuitRequested turns true.</summary>
        public static void Quit()
        {
            EngineHost.QuitRequested = true;
        }

        /// <summary>There are no pixels to save: no file is written, a note goes to standard error.</summary>
        public static void CaptureScreenshot(string filename)
        {
            Console.Error.WriteLine("Screenshot not taken (no pixels in this stand-in): " + filename);
        }
    }

    /// <summary>Log lines go to standard error, so that standard output keeps the host's own output.</summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message == null ? "Null" : message.ToString());
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
    }

    /// <summary>
    /// A screen of a fixed size, 1280x800 at 60 Hz, the only resolution offered. SetResolution
    /// changes the size that width and height report (a window that takes the size it is asked for).
    /// </summary>
    public static class Screen
    {
        private static int screenWidth = 1280;
        private static int screenHeight = 800;
        private static bool isFullScreen;

        public static int width
        {
            get { return screenWidth; }
        }

        public static int height
        {
            get { return screenHeight; }
        }

        public static bool fullScreen
        {
            get { return isFullScreen; }
        }

        public static Resolution currentResolution
        {
            get
            {
                Resolution r = new Resolution();
                r.width = 1280;
                r.height = 800;
                r.refreshRate = 60;
                return r;
            }
        }

        public static Resolution[] resolutions
        {
            get { return new Resolution[] { currentResolution }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            SetResolution(width, height, fullscreen, 0);
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            if (width <= 0 || height <= 0)
                return;
            screenWidth = width;
            screenHeight = height;
            isFullScreen = fullscreen;
        }
    }

    /// <summary>
    /// Time from the clock, read once at the start of each frame (EngineHost.RunFrame).
    /// smoothDeltaTime follows the frame time with a weight of 0.2 for each new frame.
    /// </summary>
    public static class Time
    {
        private static float frameTime;
        private static float smoothDelta;

        public static float time
        {
            get { return frameTime; }
        }

        public static float smoothDeltaTime
        {
            get { return smoothDelta; }
        }

        internal static void StartFrame(float now, bool isFirstFrame)
        {
            float delta = now - frameTime;
            frameTime = now;
            smoothDelta = isFirstFrame ? delta : smoothDelta + (delta - smoothDelta) * 0.2f;
        }
    }

    /// <summary>The engine's random numbers: the game only names the class.</summary>
    public static class Random
    {
    }

    /// <summary>
    /// Keys and mouse of the current frame, from the input that the host queued before the frame
    /// (see EngineHost). Mouse buttons also count as the keys Mouse0 to Mouse6.
    /// </summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> downThisFrame = new HashSet<KeyCode>();
        internal static Vector2 mouseFromTopLeft;

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return downThisFrame.Contains(key);
        }

        public static bool anyKey
        {
            get { return held.Count > 0; }
        }

        public static bool anyKeyDown
        {
            get { return downThisFrame.Count > 0; }
        }

        /// <summary>0 left, 1 right, 2 middle.</summary>
        public static bool GetMouseButton(int button)
        {
            return button >= 0 && button <= 6 && held.Contains(KeyCode.Mouse0 + button);
        }
    }
}
