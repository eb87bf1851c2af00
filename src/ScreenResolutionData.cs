/*
 * Builds the list of selectable screen resolutions from the display's reported modes plus a fixed
 * fallback table, keyed by width and height text. Initialize runs once and adds the reported modes
 * first, so they win over table entries of the same size. It then sorts everything by pixel count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class ScreenResolutionData
{
    public string Name = string.Empty;
    public string Key = string.Empty;
    public int Width;
    public int Height;
    public int TotalPixels;
    public bool IsDefinitelySupported;

    public ScreenResolutionData(int Width, int Height, bool IsDefinitelySupported)
    {
        this.Width = Width;
        this.Height = Height;
        // A product such as 1280 * 720 = 921600 fits easily in an int.
        this.TotalPixels = this.Width * this.Height;
        this.IsDefinitelySupported = IsDefinitelySupported;
        this.Key = this.Width + "x" + this.Height;
        // Name is the key with " *" appended for sizes reported by the display, for example
        // "1280x720 *".
        this.Name = this.Key + (this.IsDefinitelySupported ? " *" : string.Empty);
    }
    public static List<ScreenResolutionData> List = new List<ScreenResolutionData>();
    public static Dictionary<string, ScreenResolutionData> Dictionary = new Dictionary<string, ScreenResolutionData>();

    public static ScreenResolutionData
        BestMatchingAvailableNativeResolution = null;

    private static bool HasInitialized = false;
    /// <summary>
    /// Fallback sizes, each given as width then height. They are added as not definitely supported.
    /// </summary>
    public static int[][] DefinedResolutions = new int[][]{
		new int[]{800, 600},
		new int[]{1024, 600},
		new int[]{1024, 768},
		new int[]{1280, 600},
		new int[]{1280, 720},
		new int[]{1280, 768},
		new int[]{1280, 960},
		new int[]{1280, 1024},
		new int[]{1400, 1050},
		new int[]{1680, 1050}
	};
    public static void Initialize()
    {
        if (HasInitialized)
        {
            return;
        }
        HasInitialized = true;
        foreach (Resolution resolution in Screen.resolutions)
        {
            // Sizes under 1024 wide or 600 tall are dropped, which also drops the 800x600 table
            // entry.
            if (resolution.height < 600 || resolution.width < 1024)
            {
                continue;
            }
            ScreenResolutionData data = new ScreenResolutionData(resolution.width, resolution.height, true);
            // Only the first entry per size is kept, so a size reported several times is listed
            // once.
            if (Dictionary.ContainsKey(data.Key))
            {
                continue;
            }
            Dictionary.Add(data.Key, data);
            List.Add(data);
        }
        foreach (int[] resolutionData in DefinedResolutions)
        {
            if (resolutionData[1] < 600 || resolutionData[0] < 1024)
            {
                continue;
            }
            ScreenResolutionData data = new ScreenResolutionData(resolutionData[0], resolutionData[1], false);
            if (Dictionary.ContainsKey(data.Key))
            {
                continue;
            }
            Dictionary.Add(data.Key, data);
            List.Add(data);
        }
        // The sort puts fewer total pixels first and breaks ties by height, then width. For
        // example, 1024x768 (786432) comes before 1280x720 (921600).
        SortListOfResolutions(List);
    }
    private static void SortListOfResolutions(List<ScreenResolutionData> ListToSort)
    {
        ListToSort.Sort(delegate (ScreenResolutionData s1, ScreenResolutionData s2)
        {
            int result = s1.TotalPixels.CompareTo(s2.TotalPixels);
            if (result != 0)
            {
                return result;
            }
            result = s1.Height.CompareTo(s2.Height);
            if (result != 0)
            {
                return result;
            }
            result = s1.Width.CompareTo(s2.Width);
            return result;
        });
    }
}
