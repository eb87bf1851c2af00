/*
 * Represents a player's timed marker at a point on a planet. It is drawn with a shared animated
 * image tinted in that player's color, and it is saved to or restored from a comma-separated
 * record. Image state is static, so UpdateNonSim advances the single frame index that every flare
 * renders with.
 */
using System;
using System.IO;

using UnityEngine;

public class Flare {
	public int FromPlayer = 0;
	public int TurnsRemaining = 50;
	public ZenmevelPoint LocationCenter;
	public ZenmevelRectangle MiniMapBounds;
	public Planet CurrentPlanet;
  public Color FlareColor;

	public Flare( int FromPlayer, int TurnsRemaining, ZenmevelPoint LocationCenter, Planet CurrentPlanet ) {
		this.FromPlayer = FromPlayer;
		// Indexes Game.Instance.players directly, so FromPlayer must be a valid player index,
		// including when it is read from a state string.
		this.FlareColor = Game.Instance.players[this.FromPlayer].Color;
		this.TurnsRemaining = TurnsRemaining;
		this.LocationCenter = LocationCenter;
		this.CurrentPlanet = CurrentPlanet;
		// The first flare created loads the tiny image, and every later flare reuses it.
		if ( Flare.flareImageTiny == null )
			Flare.flareImageTiny = Game.Instance.GetGameImage("FlareTiny");
	}

	public static GameImage flareImageTiny = null;
	public static GameImage[] flareImages = null;
	public static int currentFlareImage = 0;
	public static Counter flareImageCounter = new Counter( 10, 0, (4), false, true );
	public static GameImage flareImage { get { return Flare.flareImages[currentFlareImage]; } }
	
	public static void UpdateNonSim() {
		Flare.currentFlareImage = Flare.flareImageCounter.Update();
	}

	public void Render( UnityRenderer R ) {
		ZenmevelPoint P = Game.Instance.PointToCursor( this.LocationCenter );
		R.DrawImage( Flare.flareImage, P.X, P.Y, this.FlareColor, ShaderType.Additive, Circle.RotationDegreesFloatNonSim, DrawFrom.CenterScreen );
	}
	/// <summary>
	/// Draws at the planet's galaxy location and ignores LocationCenter.
	/// </summary>
	public void RenderGalaxy( UnityRenderer R ) {
		R.DrawImage( Flare.flareImage, this.CurrentPlanet.DisplayOnly_EffectiveGalaxyLocationCenter.X, this.CurrentPlanet.DisplayOnly_EffectiveGalaxyLocationCenter.Y, this.FlareColor, ShaderType.Additive, Circle.RotationDegreesFloatNonSim, DrawFrom.CenterScreen );
	}


	/// <summary>
	/// Writes the player, an empty field, X, Y and turns, for example "2,,100,-40,12". The planet
	/// is not saved, so the reader must supply it.
	/// </summary>
	public string CreateStateString() {
		return FromPlayer+",,"+LocationCenter.X+","+LocationCenter.Y+","+TurnsRemaining;
	}

	public static Flare ReadFromStateString(string StateString, Planet CurrentPlanet ) {
		string[] splits = StateString.Split(',');
		// Records with fewer than five fields fall back to 50 turns. Field 1 is skipped, and a
		// non-numeric field makes Convert.ToInt32 throw.
		int turnsRemaining = 50;
		if ( splits.Length > 4 ) {
			turnsRemaining = System.Convert.ToInt32(splits[4]);
		}
		return new Flare( System.Convert.ToInt32(splits[0]),
		                 turnsRemaining,
		                 ZenmevelPoint.Create( System.Convert.ToInt32(splits[2]),
		                                   System.Convert.ToInt32(splits[3])
		                                  ),
		                 CurrentPlanet )
			;
	}
}
