/*
 * Tallies how often each of thirteen known serialized colors is seen and reports the most frequent
 * one. Callers feed values through IncrementCountForColor, read the winner with
 * GetColorWithHighestCount, and call ResetCount before the next tally, because counts otherwise
 * build up across uses. Values that match none of the listed ColorMath constants are ignored. A
 * static switch turns all three methods into no-ops, and the reported color is then the border
 * color.
 */
using UnityEngine;

public class BorderColorCounter {
	/// <summary>
	/// One counter per recognized color. Each counter appears in IncrementCountForColor, ResetCount
	/// and GetColorWithHighestCount, so adding a color means updating all three methods.
	/// </summary>
	private int CountFor_Color_Black;
	private int CountFor_Color_YellowGreen;
	private int CountFor_Color_PowderBlue;
	private int CountFor_Color_DarkViolet;
	private int CountFor_Color_DarkRed;
	private int CountFor_Color_Red;
	private int CountFor_Color_HotPink;
	private int CountFor_Color_Yellow;
	private int CountFor_Color_Turquoise;
	private int CountFor_Color_LightBlue;
	private int CountFor_Player_ImageBorderColor;
	private int CountFor_Player_ImageBorderColorBuilding;
	private int CountFor_Color_Transparent;
	
	public BorderColorCounter() {
	} 

	/// <summary>
	/// Shared by every instance. When true, counting and resetting are skipped, and
	/// GetColorWithHighestCount returns ColorMath.BorderSerialized without reading the counters.
	/// </summary>
	static bool isInTestPerformanceByNotDoingAnythingMode = false;
  /// <summary>
  /// Compares against the constants in order and increments only the first match. Any other value
  /// leaves every counter unchanged.
  /// </summary>
  public void IncrementCountForColor(int SerializedColor) {
    if ( isInTestPerformanceByNotDoingAnythingMode ) return;
    
		if ( SerializedColor == ColorMath.BlackSerialized )  {
			CountFor_Color_Black++;
		} else if ( SerializedColor == ColorMath.YellowGreenSerialized )  {
			CountFor_Color_YellowGreen++;
		} else if ( SerializedColor == ColorMath.PowderBlueSerialized )  {
			CountFor_Color_PowderBlue++;
		} else if ( SerializedColor == ColorMath.DarkVioletSerialized )  {
			CountFor_Color_DarkViolet++;
		} else if ( SerializedColor == ColorMath.DarkRedSerialized )  {
			CountFor_Color_DarkRed++;
		} else if ( SerializedColor == ColorMath.RedSerialized )  {
			CountFor_Color_Red++;
		} else if ( SerializedColor == ColorMath.HotPinkSerialized )  {
			CountFor_Color_HotPink++;
		} else if ( SerializedColor == ColorMath.YellowFullSerialized )  {
			CountFor_Color_Yellow++;
		} else if ( SerializedColor == ColorMath.TurquoiseSerialized )  {
			CountFor_Color_Turquoise++;
		} else if ( SerializedColor == ColorMath.LightBlueSerialized )  {
			CountFor_Color_LightBlue++;
		} else if ( SerializedColor == ColorMath.BorderSerialized )  {
			CountFor_Player_ImageBorderColor++;
		} else if ( SerializedColor == ColorMath.BorderBuildingInnerSerialized )  {
			CountFor_Player_ImageBorderColorBuilding++;
		} else if ( SerializedColor == ColorMath.TransparentSerialized )  {
			CountFor_Color_Transparent++;
		}
	}

  /// <summary>
  /// Zeroes every counter so the next tally starts fresh. A counter left out here would carry its
  /// stale count into the next result.
  /// </summary>
  public void ResetCount() {
    if ( isInTestPerformanceByNotDoingAnythingMode ) return;

		CountFor_Color_Black = 0;
		CountFor_Color_YellowGreen = 0;
		CountFor_Color_PowderBlue = 0;
		CountFor_Color_DarkViolet = 0;
		CountFor_Color_DarkRed = 0;
		CountFor_Color_Red = 0;
		CountFor_Color_HotPink = 0;
		CountFor_Color_Yellow = 0;
		CountFor_Color_Turquoise = 0;
		CountFor_Color_LightBlue = 0;
		CountFor_Player_ImageBorderColor = 0;
		CountFor_Player_ImageBorderColorBuilding = 0;
		CountFor_Color_Transparent = 0;
	}

	/// <summary>
	/// Scans the counters in a fixed order and keeps a color only when its count is strictly
	/// greater than the best so far. Ties therefore go to the earlier color: with Black at 3 and
	/// Red at 3, Black wins, because Red's 3 is not greater than 3. If every counter is zero,
	/// nothing beats the starting best of 0, and the border color is returned.
	/// </summary>
	public int GetColorWithHighestCount() {
		// Default result, used both when every count is zero and when the static switch is on.
		int RetVal = ColorMath.BorderSerialized;
    if ( isInTestPerformanceByNotDoingAnythingMode ) return RetVal;

		{
			int highestCountSoFar = 0;
			if ( CountFor_Color_Black > highestCountSoFar ) {
				highestCountSoFar = CountFor_Color_Black;
				RetVal = ColorMath.BlackSerialized;
			}
			if ( CountFor_Color_YellowGreen > highestCountSoFar ) {
				highestCountSoFar = CountFor_Color_YellowGreen;
				RetVal = ColorMath.YellowGreenSerialized;
			}
			if ( CountFor_Color_PowderBlue > highestCountSoFar ) {
				highestCountSoFar = CountFor_Color_PowderBlue;
				RetVal = ColorMath.PowderBlueSerialized;
			}
			if ( CountFor_Color_DarkViolet > highestCountSoFar ) {
				highestCountSoFar = CountFor_Color_DarkViolet;
				RetVal = ColorMath.DarkVioletSerialized;
			}
			if ( CountFor_Color_DarkRed > highestCountSoFar ) {
				highestCountSoFar = CountFor_Color_DarkRed;
				RetVal = ColorMath.DarkRedSerialized;
			}
			if ( CountFor_Color_Red > highestCountSoFar ) {
				highestCountSoFar = CountFor_Color_Red;
				RetVal = ColorMath.RedSerialized;
			}
			if ( CountFor_Color_HotPink > highestCountSoFar ) {
				highestCountSoFar = CountFor_Color_HotPink;
				RetVal = ColorMath.HotPinkSerialized;
			}
			if ( CountFor_Color_Yellow > highestCountSoFar ) {
				highestCountSoFar = CountFor_Color_Yellow;
				RetVal = ColorMath.YellowFullSerialized;
			}
			if ( CountFor_Color_Turquoise > highestCountSoFar ) {
				highestCountSoFar = CountFor_Color_Turquoise;
				RetVal = ColorMath.TurquoiseSerialized;
			}
			if ( CountFor_Color_LightBlue > highestCountSoFar ) {
				highestCountSoFar = CountFor_Color_LightBlue;
				RetVal = ColorMath.LightBlueSerialized;
			}
			if ( CountFor_Player_ImageBorderColor > highestCountSoFar ) {
				highestCountSoFar = CountFor_Player_ImageBorderColor;
				RetVal = ColorMath.BorderSerialized;
			}
			if ( CountFor_Player_ImageBorderColorBuilding > highestCountSoFar ) {
				highestCountSoFar = CountFor_Player_ImageBorderColorBuilding;
				RetVal = ColorMath.BorderBuildingInnerSerialized;
			}
			if ( CountFor_Color_Transparent > highestCountSoFar ) {
				highestCountSoFar = CountFor_Color_Transparent;
				RetVal = ColorMath.TransparentSerialized;
			}
		}
		return RetVal;
	}
}
