/*
 * Draws a ship's overlays for one frame: order and path lines, support beams, force fields and
 * range circles. Order and path lines are drawn in screen units with render scaling switched off,
 * then scaling is switched back on for the world-unit beams. Each segment is drawn only if it
 * crosses the area being shown. RenderAttackRange records every circle it draws in static lists so
 * overlapping duplicates are skipped, and ResetAttackRangeData clears those lists and recomputes
 * the skip distance from the zoom. AreBuyQueuesIdentical compares two build queues item by item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class ForegroundObject {
	#region RenderShipToShipLines
	public void RenderShipToShipLines(UnityRenderer R) {
		if (Game.Instance.IsHUDEnabled) {
			// Order and path lines are given as cursor-space points from PointToCursor, so render
			// scaling stays off until the HUD block ends.
			R.UseRenderScale = false;
			//orders
			if (Game.Instance.ActiveKeyBinds[(int)KeyBind.ShowAllMyShipPathLines] || (Game.Instance.ActiveKeyBinds[(int)KeyBind.WaypointMoveModifier] && this.IsSelected)) {
				// Lines are shown for ships on the local player's team, except minor-faction ships
				// that are not player allies. Test mode shows them for every ship.
				if (((Player.AreSameTeam(this.PlayerNumber, Game.Instance.LocalPlayerNumber) && (this.ActionStatus != ActionStatus.MinorFaction || this.UnitData.MinorFactionStance == MinorFactionStance.PlayerAlly)) || Game.Instance.TestMode)) {
					//attack move line
					if (this.IsAttackMoving || this.IsFreeRoaming) {
						if (this.ActionStatus == ActionStatus.Normal) {
							// The segment is skipped unless it crosses the rectangle anchored at
							// 0,0 in cursor space that LineIntersectsRectangle tests.
							ZenmevelPoint FromPoint = Game.Instance.PointToCursor(this.LocationCenter);
							ZenmevelPoint ToPoint = Game.Instance.PointToCursor(this.AttackMovePoint);
							if (Mat.LineIntersectsRectangle(0, 0, Game.Instance.ViewportBaseWidth, Game.Instance.ViewportBaseWidth, FromPoint, ToPoint)) {
								R.DrawLineAngled((float)FromPoint.X, (float)FromPoint.Y, (float)ToPoint.X, (float)ToPoint.Y, 1f, this.playerColorFullTrans, ShaderType.Additive, null, DrawIn.ScreenUnits);
							}
						}
					}
					//life order (like repair, or kill)
					if (this.ObjectToKill != null) {
						// The kill-target line is 1.5 wide, between the attack-move line (1) and
						// the movement lines (2), and uses the same full-transparency player
						// colour.
						ZenmevelPoint FromPoint = Game.Instance.PointToCursor(this.LocationCenter);
						ZenmevelPoint ToPoint = Game.Instance.PointToCursor(this.ObjectToKill.LocationCenter);
						if (Mat.LineIntersectsRectangle(0, 0, Game.Instance.ViewportBaseWidth, Game.Instance.ViewportBaseWidth, FromPoint, ToPoint)) {
							R.DrawLineAngled((float)FromPoint.X, (float)FromPoint.Y, (float)ToPoint.X, (float)ToPoint.Y, 1.5f, this.playerColorFullTrans, ShaderType.Additive, null, DrawIn.ScreenUnits);
						}
					}
				}
			}
			//now with the movements queue crap
			if (Game.Instance.ActiveKeyBinds[(int)KeyBind.ShowAllMyShipPathLines] || (Game.Instance.ActiveKeyBinds[(int)KeyBind.WaypointMoveModifier] && this.IsSelected)) {
				// Ships with no move speed get no movement lines, even when the key binds ask for
				// them.
				if (this.UnitData.MoveSpeed > 0) {
					if (((Player.AreSameTeam(this.PlayerNumber, Game.Instance.LocalPlayerNumber) && (this.ActionStatus != ActionStatus.MinorFaction || this.UnitData.MinorFactionStance == MinorFactionStance.PlayerAlly)) || Game.Instance.TestMode)) {
						//now most movements
						if (!Mat.IsPointEmpty(this.DestinationPoint)) {
							ZenmevelPoint FromPoint = Game.Instance.PointToCursor(this.LocationCenter);
							ZenmevelPoint ToPoint = Game.Instance.PointToCursor(this.DestinationPoint);
							if (Mat.LineIntersectsRectangle(0, 0, Game.Instance.ViewportBaseWidth, Game.Instance.ViewportBaseWidth, FromPoint, ToPoint)) {
								R.DrawLineAngled((float)FromPoint.X, (float)FromPoint.Y, (float)ToPoint.X, (float)ToPoint.Y, 2f, this.playerColorPartTrans, ShaderType.Additive, null, DrawIn.ScreenUnits);
							}
						}
						//move commands
						if (this.CurrentCommands != null && this.CurrentCommands.Count > 0) {
							// Queued commands are chained: each segment runs from the previous
							// drawn point to the next command's point, starting at the current
							// destination if there is one.
							ZenmevelPoint LastPoint = Game.Instance.PointToCursor(Mat.IsPointEmpty(this.DestinationPoint) ? this.LocationCenter : this.DestinationPoint);
							bool NoMoveYet = true;
							// This is set by a wormhole command so the loop stops after drawing up
							// to the wormhole. Commands after it happen on another planet and are
							// not drawn.
							bool NoMorePlanetMoves = false;
							int count = this.CurrentCommands.Count;
							for (int i = 0; i < count; i++) {
								UnitCommand uc = this.CurrentCommands[i];
								if (NoMorePlanetMoves) {
									break;
								}
								ZenmevelPoint CommandPoint;
								switch (uc.Type) {
									case UnitCommandType.Attack:
									case UnitCommandType.Assist:
									case UnitCommandType.GetInTransport:
										// Targeted commands whose target object is gone are
										// skipped. LastPoint stays put, so the chain continues
										// from the previous point.
										if (uc.TargetObject != null)
											CommandPoint = uc.TargetObject.LocationCenter;
										else
											continue;
										break;
									case UnitCommandType.Move:
										CommandPoint = uc.TargetPoint;
										break;
									case UnitCommandType.Wormhole:
										// The flag is set before the null checks. Even if the
										// wormhole cannot be found, no later commands are drawn.
										NoMorePlanetMoves = true;
										if (uc.TargetPlanet != null) {
											// The line ends at this planet's wormhole that leads
											// to the target planet, not at the planet itself.
											OtherObject OO = this.GetWormholeToPlanet(uc.TargetPlanet);
											if (OO == null)
												continue;
											CommandPoint = OO.LocationCenter;
										} else {
											continue;
										}
										break;
									default:
										// Command types with no position are skipped without
										// breaking the chain.
										continue;
								}
								//handle the first moving point being the same as the previous destination
								if (NoMoveYet) {
									// Only the first command that has a point is checked. Skipped
									// commands do not use up this check.
									NoMoveYet = false;
									// The comparison is in world coordinates. For example, with
									// destination D and queue [Move D, Move P], the first command
									// is skipped, leaving one segment D→P and no zero-length line.
									if (CommandPoint == this.DestinationPoint)
										continue;
								}
								ZenmevelPoint NextPoint = Game.Instance.PointToCursor(CommandPoint);
								if (Mat.LineIntersectsRectangle(0, 0, Game.Instance.ViewportBaseWidth, Game.Instance.ViewportBaseWidth, LastPoint, NextPoint)) {
									R.DrawLineAngled((float)LastPoint.X, (float)LastPoint.Y, (float)NextPoint.X, (float)NextPoint.Y, 2f, this.playerColorMidTrans, ShaderType.Additive, null, DrawIn.ScreenUnits);
								}
								// LastPoint advances even when the segment was culled, so the next
								// segment still starts at this command's point.
								LastPoint = NextPoint;
							}
						}
					}
				}
			}
		}

		// Scaling is switched back on whether or not the HUD block ran, because every beam below
		// is given in game units.
		R.UseRenderScale = true;

		//now this one needs to be drawn outside of the HUD only stuff above
		//assistancerange
		if (IsInAssistanceRange
			&& this.ObjectToAssist != null && this.ObjectToAssist.CurrentPlanet == this.CurrentPlanet
			&& IsBuyQueueEnabled && !IsSelfBuilding) {
			// Beams are culled against the viewport in world coordinates, unlike the cursor-space
			// path lines above.
			ZenmevelPoint FromPoint = this.LocationCenter;
			ZenmevelPoint ToPoint = this.ObjectToAssist.LocationCenter;
			if (Mat.LineIntersectsRectangle(Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, FromPoint, ToPoint)) {
				// A failing assist uses the failure image and a slower offset, so it looks
				// different from a working repair beam.
				if (this.IsFailingToAssist) {
					R.DrawLineAngled((float)FromPoint.X, (float)FromPoint.Y, (float)ToPoint.X, (float)ToPoint.Y, 32f, Color.white,
						ShaderType.Additive, ForegroundObject.BeamRepairFailureImage, Circle.Offset32SlowNonSim, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true);
				} else {
					R.DrawLineAngled((float)FromPoint.X, (float)FromPoint.Y, (float)ToPoint.X, (float)ToPoint.Y, 32f, Color.white,
						ShaderType.Additive, ForegroundObject.BeamRepairImage, Circle.Offset32MediumNonSim, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true);
				}
			}
		}
		//beamweaponbeam
		if (this.BeamWeaponSecondsRemaining > Mat.Zero) {
			ZenmevelPoint FromPoint = LocationCenter;
			ZenmevelPoint ToPoint = this.BeamWeaponPoint;
			GameImage Image = null;
			// The image depends on the unit's beam weapon level. A level not listed here leaves
			// Image null.
			switch (this.UnitData.BeamWeaponLevel) {
				case (int)BeamWeaponLevel.None: Image = ForegroundObject.BeamWeaponImage; break;
				case (int)BeamWeaponLevel.I: Image = ForegroundObject.BeamWeaponIImage; break;
				case (int)BeamWeaponLevel.II: Image = ForegroundObject.BeamWeaponIIImage; break;
				case (int)BeamWeaponLevel.III: Image = ForegroundObject.BeamWeaponIIIImage; break;
				case (int)BeamWeaponLevel.IV: Image = ForegroundObject.BeamWeaponIVImage; break;
				case (int)BeamWeaponLevel.V: Image = ForegroundObject.BeamWeaponVImage; break;
			}
			if (Mat.LineIntersectsRectangle(Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, FromPoint, ToPoint)) {
				R.DrawLineAngled((float)FromPoint.X, (float)FromPoint.Y, (float)ToPoint.X, (float)ToPoint.Y, 32f, Color.white,
						ShaderType.Additive, Image, Circle.Offset64FastNonSim, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true);
			}
			//extra beam weapon points
			if (this.ExtraBeamWeaponPoints != null && this.ExtraBeamWeaponPoints.Count > 0) {
				// Each extra target gets its own beam from the same origin, with the same image
				// and offset as the main beam.
				foreach (ZenmevelPoint ExtraPoint in this.ExtraBeamWeaponPoints) {
					ToPoint = ExtraPoint;
					if (Mat.LineIntersectsRectangle(Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, FromPoint, ToPoint)) {
						R.DrawLineAngled((float)FromPoint.X, (float)FromPoint.Y, (float)ToPoint.X, (float)ToPoint.Y, 32f, Color.white,
								ShaderType.Additive, Image, Circle.Offset64FastNonSim, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true);
					}
				}
			}
		}
		//miltirepair beam
		if (this.MultiRepairObjects != null && this.MultiRepairObjects.Count > 0) {
			ZenmevelPoint FromPoint = LocationCenter;
			foreach (ForegroundObject FO in this.MultiRepairObjects) {
				// Targets on a different planet are skipped, because their positions are not in
				// this planet's space.
				if (FO.CurrentPlanet != this.CurrentPlanet)
					continue;
				ZenmevelPoint ToPoint = FO.LocationCenter;
				if (Mat.LineIntersectsRectangle(Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, FromPoint, ToPoint)) {
					R.DrawLineAngled((float)FromPoint.X, (float)FromPoint.Y, (float)ToPoint.X, (float)ToPoint.Y, 32f, Color.white,
						ShaderType.Additive, ForegroundObject.BeamRepairImage, Circle.Offset32MediumNonSim, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true);
				}
			}
		}
		//tractor beam
		if (this.TractorBeamObjects != null && this.TractorBeamObjects.Count > 0) {
			ZenmevelPoint FromPoint = LocationCenter;
			foreach (ForegroundObject FO in this.TractorBeamObjects) {
				if (FO.CurrentPlanet != this.CurrentPlanet)
					continue;
				ZenmevelPoint ToPoint = FO.LocationCenter;
				if (Mat.LineIntersectsRectangle(Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, FromPoint, ToPoint)) {
					R.DrawLineAngled((float)FromPoint.X, (float)FromPoint.Y, (float)ToPoint.X, (float)ToPoint.Y, 32f, Color.white,
						ShaderType.Additive, ForegroundObject.BeamTractorImage, Circle.Offset32SlowNonSim, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true);
				}
			}
		}
		//tachyon beam
		if (this.TachyonBeamObjects != null && this.TachyonBeamObjects.Count > 0) {
			ZenmevelPoint FromPoint = LocationCenter;
			foreach (ForegroundObject FO in this.TachyonBeamObjects) {
				if (FO.CurrentPlanet != this.CurrentPlanet)
					continue;
				ZenmevelPoint ToPoint = FO.LocationCenter;
				if (Mat.LineIntersectsRectangle(Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, FromPoint, ToPoint)) {
					R.DrawLineAngled((float)FromPoint.X, (float)FromPoint.Y, (float)ToPoint.X, (float)ToPoint.Y, 32f, Color.white,
						ShaderType.Additive, ForegroundObject.BeamTachyonImage, Circle.Offset32SlowNonSim, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true);
				}
			}
		}
		//cloaking boost
		if (this.CloakingBoostObjects != null && this.CloakingBoostObjects.Count > 0 && Player.AreSameTeam(this.PlayerNumber, Game.Instance.LocalPlayerNumber)) {
			ZenmevelPoint FromPoint = LocationCenter;
			foreach (ForegroundObject FO in this.CloakingBoostObjects) {
				if (FO.CurrentPlanet != this.CurrentPlanet || !FO.UnitData.HasCloaking)
					continue;
				ZenmevelPoint ToPoint = FO.LocationCenter;
				if (Mat.LineIntersectsRectangle(Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, FromPoint, ToPoint)) {
					R.DrawLineAngled((float)FromPoint.X, (float)FromPoint.Y, (float)ToPoint.X, (float)ToPoint.Y, 32f, Color.white,
						ShaderType.Additive, ForegroundObject.BeamCloakingBoostImage, Circle.Offset32SlowNonSim, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true);
				}
			}
		}
		if (Game.Instance.IsHUDEnabled) {
			// Boost lines can be turned off in settings. The exo shield beam below is not affected
			// by that setting.
			if (!Game.Instance.GameSettings.DisableBoostLines) {
				//munitions boost
				if (this.MunitionsBoostObjects != null && this.MunitionsBoostObjects.Count > 0 && this.UnitData.MunitionsBoostRange < 100000) {
					ZenmevelPoint FromPoint = LocationCenter;
					foreach (ForegroundObject FO in this.MunitionsBoostObjects) {
						if (FO.CurrentPlanet != this.CurrentPlanet)
							continue;
						ZenmevelPoint ToPoint = FO.LocationCenter;
						if (Mat.LineIntersectsRectangle(Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, FromPoint, ToPoint)) {
							R.DrawLineAngled((float)FromPoint.X, (float)FromPoint.Y, (float)ToPoint.X, (float)ToPoint.Y, 2f, Color.white,
								ShaderType.Additive, ForegroundObject.BeamMunitionsBoostImage, Circle.Offset8SlowNonSim, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true);
						}
					}
				}
				//armor boost
				if (this.ArmorBoostObjects != null && this.ArmorBoostObjects.Count > 0) {
					ZenmevelPoint FromPoint = LocationCenter;
					foreach (ForegroundObject FO in this.ArmorBoostObjects) {
						if (FO.CurrentPlanet != this.CurrentPlanet)
							continue;
						ZenmevelPoint ToPoint = FO.LocationCenter;
						if (Mat.LineIntersectsRectangle(Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, FromPoint, ToPoint)) {
							// Armor boost reuses the shield boost beam image.
							R.DrawLineAngled((float)FromPoint.X, (float)FromPoint.Y, (float)ToPoint.X, (float)ToPoint.Y, 32f, Color.white,
								ShaderType.Additive, ForegroundObject.BeamShieldBoostImage, Circle.Offset32SlowNonSim, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true);
						}
					}
				}
			}
			//exo shield beam
			if (this.ProtectingExoShield != null && this.ProtectingExoShield.CurrentPlanet == this.CurrentPlanet) {
				ZenmevelPoint FromPoint = LocationCenter;
				ZenmevelPoint ToPoint = this.ProtectingExoShield.LocationCenter;
				if (Mat.LineIntersectsRectangle(Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, FromPoint, ToPoint)) {
					R.DrawLineAngled((float)FromPoint.X, (float)FromPoint.Y, (float)ToPoint.X, (float)ToPoint.Y, 32f, Color.white,
						ShaderType.Additive, ForegroundObject.BeamShieldBoostImage, Circle.Offset32SlowNonSim, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true);
				}
			}
		}
	}
	#endregion

	#region RenderForceField
	/// <summary>
	/// The caller passes the viewport's right and bottom edges in world units, and they are used
	/// for culling.
	/// </summary>
	public void RenderForceField(UnityRenderer R, int ViewportBottom, int ViewportRight) {
		if (this.UnitData.ShipType == ShipType.Command_Station) {
			// Command stations show a field only if they are AI-owned and their planet has at
			// least one shielding guard post. Every other ship type goes on to the checks below.
			if (this.Player.Type != PlayerType.AI || this.CurrentPlanet == null || this.CurrentPlanet.FgAICommandShieldingGuardPosts.Count == 0)
				return;
		}

		GameImage Image;
		FInt Divisor;
		int Alpha;
		// Divisor is the radius the image is drawn at when the scale is 1. For example, a 1024
		// radius with divisor 512 gives scale 2. AI home command stations use their own
		// LoneUnitRadius, so their scale comes out relative to that radius.
		if (this.UnitData.IsShipBasedForceField) {
			Image = ShipBasedForceFieldImage;
			Divisor = (FInt)256;
			Alpha = 120;
		} else if (this.UnitData.IsVeryStrongForceField || this.UnitData.IsWeakForceField) {
			Image = ForceFieldImage;
			Divisor = (FInt)512;
			Alpha = 120;
		} else if (this.Type == ForegroundObjectType.AIHomeCommandStation) {
			Image = ForceFieldImage;
			Divisor = (FInt)this.UnitData.LoneUnitRadius;
			Alpha = 120;
		} else {
			Image = ForceFieldImage;
			Divisor = (FInt)512;
			Alpha = 120;
		}

		float Rotation = Circle.InverseRotationDegreesFloatNonSim;
		if (Game.Instance.GameSettings.DisableForceFieldRotation) {
			Rotation = 0;
		}

		// An exo shield that protects its guarding object draws its field on that object. The
		// field is sized by that object's LoneUnitRadius and is not culled against the viewport.
		if (this.GuardingObject != null && this.GuardingObject.ProtectingExoShield == this) {
			if (this.IsForceFieldOn) {
				int X = this.GuardingObject.LocationCenter.X;
				int Y = this.GuardingObject.LocationCenter.Y;
				FInt Scale = ((FInt)this.GuardingObject.UnitData.LoneUnitRadius / Divisor);
				// As Circle.Offset50NonSim varies, alpha rises above 120 by the offset while the
				// grey level falls below 255 by the same amount.
				int ImageColor = 255 - Circle.Offset50NonSim.IntValue;
				R.DrawImageScaled(Image, X, Y, ColorMath.FromARGB(Alpha + Circle.Offset50NonSim.IntValue, ImageColor, ImageColor, ImageColor),
					ShaderType.Normal, Rotation, Scale.ToFloatNonSim(), DrawFrom.CenterGameUnits);
				// Returning here stops the field from also being drawn at the shield's own
				// position.
				return;
			}
		}

		if (this.IsForceFieldOn) {
			// The field's bounding square must overlap the viewport. It is drawn if any part of
			// the circle's bounding box is on screen.
			if (this.LocationCenter.X + this.CurrentForceFieldRadius >= Game.Instance.ViewportX
				&& this.LocationCenter.Y + this.CurrentForceFieldRadius >= Game.Instance.ViewportY
				&& this.LocationCenter.X - this.CurrentForceFieldRadius <= ViewportRight
				&& this.LocationCenter.Y - this.CurrentForceFieldRadius <= ViewportBottom) {
				FInt Scale = ((FInt)this.CurrentForceFieldRadius / Divisor);
				int ImageColor = 255 - Circle.Offset50NonSim.IntValue;
				R.DrawImageScaled(Image, this.LocationCenter.X, this.LocationCenter.Y,
					ColorMath.FromARGB(Alpha + Circle.Offset50NonSim.IntValue, ImageColor, ImageColor, ImageColor),
					ShaderType.Normal, Rotation, Scale.ToFloatNonSim(), DrawFrom.CenterGameUnits);
			}
		}
	}
	#endregion

	#region RenderCounterShotRange
	public void RenderCounterShotRange(UnityRenderer R, bool Filled) {
		bool HasCounterShot = this.UnitData.CounterShooterRadius > 0;
		// Counter-shot range takes precedence: engineering range is drawn only for units with no
		// counter-shot radius.
		bool HasEngineering = !HasCounterShot && (this.UnitData.EngineeringRange > 0 || this.UnitData.SecondaryEngineeringRange > 0);
		if (!HasCounterShot && !HasEngineering) return;

		if (HasCounterShot) {
			// While the show-ranges-at-cursor key is held, the circle is drawn at the mouse's
			// world point instead of at the ship.
			ZenmevelPoint DrawLocation = Game.Instance.ActiveKeyBinds[(int)KeyBind.DisplayShowRangesAtCursor] == true ? ZenmevelMouseInput.NonGUIInstance.WorldPoint : this.LocationCenter;
			// The range images are drawn at 512 units when the scale is 1. A 1024 radius gives a
			// factor of 2.
			FInt FactorOfKnown = (FInt)this.UnitData.CounterShooterRadius / (FInt)512;
			R.DrawImageScaled(Filled ? ForegroundObject.CounterShotImage : Circle.RangeImage,
				DrawLocation.X, DrawLocation.Y,
				this.playerColorPartTrans,
				ShaderType.Normal, Filled ? 0 : Circle.RotationDegreesFloatNonSim, FactorOfKnown.ToFloatNonSim(), DrawFrom.CenterGameUnits);
		} else {
			ZenmevelPoint DrawLocation = Game.Instance.ActiveKeyBinds[(int)KeyBind.DisplayShowRangesAtCursor] == true ? ZenmevelMouseInput.NonGUIInstance.WorldPoint : this.LocationCenter;
			// The primary engineering range is used when it is positive. Otherwise the secondary
			// range is used.
			FInt FactorOfKnown = (FInt)((this.UnitData.EngineeringRange > 0) ? this.UnitData.EngineeringRange : this.UnitData.SecondaryEngineeringRange) / (FInt)512;
			R.DrawImageScaled(Filled ? ForegroundObject.EngineeringRangeImage : Circle.RangeImage,
				DrawLocation.X, DrawLocation.Y,
				this.playerColorPartTrans,
				ShaderType.Normal, Filled ? 0 : Circle.RotationDegreesFloatNonSim, FactorOfKnown.ToFloatNonSim(), DrawFrom.CenterGameUnits);
		}
	}
	#endregion

	/// <summary>
	/// Call this before a frame's attack ranges are drawn. Otherwise circles recorded earlier would
	/// keep suppressing new ones.
	/// </summary>
	public static void ResetAttackRangeData() {
		attackRanges.Clear();
		attackRangesFilled.Clear();
		SkippedRanges = 0;
		// The duplicate-center distance scales with zoom. It is about 275 screen units at zoom 1
		// and about half that at zoom 0.5.
		RangeCutoff = (275 * Game.Instance.Zoom).IntValue;
	}

	#region AreBuyQueuesIdentical
	public bool AreBuyQueuesIdentical(List<BuyQueueItem> OtherQueue) {
		// Two null queues count as identical. One null queue and one non-null queue do not.
		if (OtherQueue == null || this.BuyQueue == null) {
			if (OtherQueue == null && this.BuyQueue == null)
				return true;
			else
				return false;
		}
		if (this.BuyQueue.Count != OtherQueue.Count)
			return false;
		// Order matters. Items are compared by position on type, number scheduled and number built
		// only, so [A ×3, 1 built] against [A ×3, 2 built] returns false.
		for (int i = 0; i < this.BuyQueue.Count; i++) {
			BuyQueueItem ThisQueue = this.BuyQueue[i];
			BuyQueueItem OtherItem = OtherQueue[i];
			if (ThisQueue.TypeToBuild != OtherItem.TypeToBuild)
				return false;
			if (ThisQueue.NumberScheduled != OtherItem.NumberScheduled)
				return false;
			if (ThisQueue.NumberBuilt != OtherItem.NumberBuilt)
				return false;
		}
		return true;
	}
	#endregion

	#region RenderAttackRange
	public void RenderAttackRange(UnityRenderer R, bool Filled) {
		if (this.UnitData.AttackPower <= 0)
			return;
		int MyGroundRange = this.UnitData.AttackRange;
		// Blade weapons show their target seek range instead of their attack range.
		if (this.UnitData.ShotIsBlades)
			MyGroundRange = this.UnitData.TargetSeekRange;
		if (MyGroundRange <= -1000 || MyGroundRange <= 0)
			return;
		if (MyGroundRange > 10000000)
			return; //this catches the "unlimited" ones.
		CloakingLevel Cloak = this.CloakingLevel;
		bool SeenByHumanPlayer = Player.AreSameTeam(this.PlayerNumber, Game.Instance.LocalPlayerNumber);
		// In test mode, holding Ctrl shows ranges as if the unit were on the local team, which
		// reveals fully cloaked enemies.
		if (Game.Instance.TestMode && Game.Instance.ActiveKeyBinds[(int)KeyBind.Ctrl] == true)
			SeenByHumanPlayer = true;
		if (Cloak == CloakingLevel.Full && !SeenByHumanPlayer)
			return;
		ZenmevelPoint DrawLocation = Game.Instance.ActiveKeyBinds[(int)KeyBind.DisplayShowRangesAtCursor] == true ? ZenmevelMouseInput.NonGUIInstance.WorldPoint : this.LocationCenter;
		ZenmevelPoint DrawLocationCursor = Game.Instance.PointToCursor(DrawLocation);

		// The radius is stored in screen units. For example, range 2000 at zoom 0.5 gives 1000, so
		// circles are matched on what is actually drawn.
		int RadiusPreScale = (MyGroundRange * Game.Instance.Zoom).IntValue;

		//this is done separately so that you can spam both the outline and the filled at once
		List<RangeData> data = Filled ? attackRangesFilled : attackRanges;

		//iterate over our previously-drawn attack range circles
		for (int i = 0; i < data.Count; i++) {
			// A circle is skipped when an earlier one has exactly the same scaled radius and its
			// center lies within RangeCutoff screen units. Stacked identical turret ranges are
			// then drawn once.
			RangeData rangeData = data[i];
			//if it has the same radius
			if (rangeData.Radius != RadiusPreScale)
				continue;
			//and has the same center
			if (Mat.ApproxDistanceBetweenPointsFast(DrawLocationCursor, rangeData.Center, RangeCutoff) <= RangeCutoff) {
				//then we don't need to draw, and in fact should skip it
				SkippedRanges++;
				return;
			}
		}

		RangeData SavedRange;
		SavedRange.Center = DrawLocationCursor;
		SavedRange.Radius = RadiusPreScale;
		// The new circle is recorded before it is drawn, so later calls this frame can be matched
		// against it.
		data.Add(SavedRange);

		// Zoom is applied by hand because the circle is drawn in screen coordinates. For example,
		// 2000 / 512 ≈ 3.91, and at zoom 0.5 that gives about 1.95.
		FInt FactorOfKnown = (FInt)MyGroundRange / (FInt)512;
		FactorOfKnown *= Game.Instance.Zoom;
		R.DrawImageScaled(Filled ? Circle.RangeImageFilled : Circle.RangeImage, DrawLocationCursor.X, DrawLocationCursor.Y, this.playerColorPartTrans,
				ShaderType.Normal, Circle.RotationDegreesFloatNonSim, FactorOfKnown.ToFloatNonSim(), DrawFrom.CenterScreen);
	}
	#endregion
}
