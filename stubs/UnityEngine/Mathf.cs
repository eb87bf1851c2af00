// Stand-in for the Unity engine (not the engine itself): see the README's section on stubs/.
// Mathf: the float helpers that the game calls. Rounding is to the nearest even number on a
// tie (.5), as System.Math.Round does by default.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public static float Round(float f)
        {
            return (float)Math.Round(f);
        }

        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f);
        }

        public static float Floor(float f)
        {
            return (float)Math.Floor(f);
        }

        public static int FloorToInt(float f)
        {
            return (int)Math.Floor(f);
        }

        public static int CeilToInt(float f)
        {
            return (int)Math.Ceiling(f);
        }
    }
}
