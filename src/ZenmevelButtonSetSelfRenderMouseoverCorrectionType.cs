using UnityEngine;

/// <summary>
/// This allows correcting for differing shapes as they go offscreen: we want the mouseover to show even for texture parts that are transparent, because otherwise it seems unreliable. This allows for doing that
/// </summary>
public enum ZenmevelButtonSetSelfRenderMouseoverCorrectionType
{
    /// <summary>
    /// With None first it takes the value zero, so a field of this type left at its default means
    /// no correction.
    /// </summary>
    None,
    ForGameButtonWindow,
    ForPlanetarySummaryWindow
}
