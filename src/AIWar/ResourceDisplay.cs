/*
 * Draws the resource bar along the top of the screen and hit-tests the mouse against it. The
 * constructor sets a starting rectangle and loads the three shared panel images. Each frame,
 * Render tiles the panel, writes the view heading, and lays out metal, crystal, knowledge, energy,
 * AI progress and the enemy counters from left to right, creating each ResourceDisplayPart the
 * first time it is reached. Render ends by setting the rectangle's width to where the last section
 * stopped, so OnClick and HasMouseOver test against the drawn content. Render relies on the
 * constructor having loaded the images.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace AIWar
{
	public class ResourceDisplay
	{
		/// <summary>
		/// Starts at nearly the full viewport width in the constructor and is overwritten at the
		/// end of every Render with the width actually used, so hit tests before the first Render
		/// use the wider value.
		/// </summary>
		private ZenmevelRectangle bounds;

		public ZenmevelRectangle Bounds
		{
			get
			{
				return this.bounds;
			}
		}

		#region DISPLAYPART

		//this is used to represent each part of the resources bar
		public class ResourceDisplayPart
		{
			public int X;
			public int Width;
			public int Right;
			public string Type = "";
			public string HoverText = "";
			public ZenmevelSize HoverTextSize;

			/// <summary>
			/// Right is computed once here from the given X and Width, and the hover text is
			/// measured once in the tooltip font; assigning X or Width later does not change either
			/// of them.
			/// </summary>
			public ResourceDisplayPart( string Type, int X, int Width, string HoverText, Direct3DRenderer R )
			{
				this.Type = Type;
				this.X = X;
				this.Width = Width;
				
				this.Right = this.X + this.Width;
				
				this.HoverText = HoverText;
				this.HoverTextSize = R.MeasureText( this.HoverText, FontType.MediumTooltip );
			}
		}
		#endregion
		#region FIELDS

		//we use this so we can directly access the various portions, which we need to do in some places, but I guess this
		//could also create an opening for different visuals independent of code changes
		public ResourceDisplayPart[] DisplayParts = new ResourceDisplayPart[9];

		/// <summary>
		/// Both are set by HasMouseOver and keep the last tested point and whether it fell inside
		/// bounds.
		/// </summary>
		public bool HadMouseOver = false;
		public ZenmevelPoint MouseOverPoint;

		//putting color values int-ified here because we measure them like ever frame
		private static int ResourceHoverBGColor = Color.FromArgb(180, 0, 40, 0).ToArgb();
		#endregion

		#region FUNCTIONS
		/// <summary>
		/// The images are static, so only the first instance looks them up; the null checks make
		/// later constructions skip the lookup.
		/// </summary>
		public ResourceDisplay()
		{
			bounds.Width = Direct3DWrapper.ViewportBaseWidth - 6;
			bounds.Height = 32;
			bounds.X = 4;
			bounds.Y = 4;

			if (resourceLeft == null)
				resourceLeft = Game.Instance.GetGameImage("ResourcePanelLeft");
			if (resourceCenter == null)
				resourceCenter = Game.Instance.GetGameImage("ResourcePanelCenter");
			if (resourceRight == null)
				resourceRight = Game.Instance.GetGameImage("ResourcePanelRight");
		}

		/// <summary>
		/// The button flags are not read: a click inside bounds returns true and one outside
		/// returns false, so the result only reports whether the bar was hit.
		/// </summary>
		public bool OnClick( ZenmevelPoint ClickPoint, bool IsLeftClick, bool IsRightClick )
		{
			if ( !bounds.ContainsPoint(ClickPoint) )
				return false;

			return true;
		}

		public bool HasMouseOver(ZenmevelPoint P)
		{
			this.MouseOverPoint = P;
			this.HadMouseOver = bounds.ContainsPoint(P);

			return this.HadMouseOver;
		}


		#region RENDER
		private static GameImage resourceLeft = null;
		private static GameImage resourceCenter = null;
		private static GameImage resourceRight = null;
		
		public void Render(Direct3DRenderer R)
		{
			int x, max;
			// The panel background and the heading are skipped while the run status is GameStart;
			// the resource sections below are drawn either way.
			if (Game.Instance.RunStatus != RunStatus.GameStart)
			{
				R.DrawImage(resourceLeft,bounds.X, bounds.Y - 3);
				x = bounds.X + 14;
				max = bounds.Right - 14 - resourceCenter.ImageSize;

				// The left and right caps take 14 pixels each and center tiles fill the gap.
				// Example: with bounds.Right 200 and a 64-pixel tile, max is 200-14-64 = 122;
				// tiles go at 18 and 82, then x reaches 146, is pulled back to 122 and a last tile
				// is drawn there, ending at 186 where the right cap starts.
				while (x < max)
				{
					R.DrawImage(resourceCenter,x, bounds.Y - 3);
					x += resourceCenter.ImageSize;
					if (x >= max)
					{
						x = max;
						R.DrawImage(resourceCenter,x, bounds.Y - 3);
					}
				}
				R.DrawImage(resourceRight,bounds.Right - 14, bounds.Y - 3);
			}

			if (Game.Instance.RunStatus != RunStatus.GameStart)
			{
				// The galaxy view puts either the active find filter or the game time on the
				// second line; in find mode with no ship type chosen, that line stays empty. A
				// planet view shows the planet name and the time, and with neither view no heading
				// is drawn.
				if (Game.Instance.ShowGalaxyView)
				{
					R.DrawTextBordered(Language.Header_galaxy, bounds.X + 15, 5, 10000, 10000, Configuration.ColorWhite, Configuration.ColorDarkGreen, FontType.MediumInfo, false);
					if (Game.Instance.InputMode == InputMode.FindShips)
					{
						if (Game.Instance.IsFindByShipShipType)
						{
							ShipType type = Game.Instance.FindShipShipType;
							R.DrawTextBordered(Language.Header_findType+": "+ ShipTypeData.Dictionary[type].Name, bounds.X + 15, 19, 10000, 10000, Configuration.ColorWhite, Player.UseAltColorForBuilding ? Configuration.ColorDarkGreen : Configuration.ColorLightGreen, FontType.MediumInfo, false);
						}
						else if (Game.Instance.FindShipType != null)
						{
							R.DrawTextBordered(Language.Header_find+": " + Game.Instance.FindShipType.ShortName, bounds.X + 15, 19, 10000, 10000, Configuration.ColorWhite, Player.UseAltColorForBuilding ? Configuration.ColorDarkGreen : Configuration.ColorLightGreen, FontType.MediumInfo, false);
						}
					}
					else
					{
						R.DrawTextBordered(Configuration.ToTimespanString(Game.Instance.GameSecondDisplay), bounds.X + 15, 20, 10000, 10000, Configuration.ColorWhite, Configuration.ColorDarkGreen, FontType.MediumInfo, false);
					}
				}
				else if (Game.Instance.CurrentPlanet != null)
				{
					R.DrawTextBordered(Game.Instance.CurrentPlanet.Name, bounds.X + 15, 5, 10000, 10000, Configuration.ColorWhite, Configuration.ColorDarkGreen, FontType.MediumInfo, false);
					R.DrawTextBordered(Configuration.ToTimespanString(Game.Instance.GameSecondDisplay), bounds.X + 15, 20, 10000, 10000, Configuration.ColorWhite, Configuration.ColorDarkGreen, FontType.MediumInfo, false);
				}
			}
			Player player = Game.Instance.players[Game.Instance.LocalPlayerNumber];
			

			//from the last event
			int expenseM = player.LastActualMetalOutPerEvent.IntValue;
			int expenseC = player.LastActualCrystalOutPerEvent.IntValue;
			//basically a catch to avoid 0s or invalids
			if (player.LastStoredMetal < 0)
				player.LastStoredMetal = player.StoredMetal;
			if (player.LastStoredCrystal < 0)
				player.LastStoredCrystal = player.StoredCrystal;

			//METAL
			ResourceDisplayPart displayPart;
			// Each fixed section's width is measured once, from a sample with a large number
			// (600,000 here) plus padding, so the layout does not shift as the real amounts
			// change.
			if (this.DisplayParts[0] == null)
				DisplayParts[0] = new ResourceDisplayPart("met", bounds.X + 130, R.MeasureText(Language.Metal + ":   " + (600000).ToString("#,###0"), FontType.MediumNumbers).Width + 55, Language.Header_MetalExp, R);

			displayPart = DisplayParts[0];
			
			// The net rate is income plus the reduction term minus the last event's actual spend.
			// Example: MetalInPerEvent 100, MetalInReductionPerEvent 20 and expense 50 give
			// metalIn 70 and totalMetalIn 120, so the second line reads +70, the per-second label,
			// then = 120-50.
			int metalIn = (player.MetalInPerEvent + player.MetalInReductionPerEvent - expenseM).IntValue;
			int totalMetalIn = (player.MetalInPerEvent + player.MetalInReductionPerEvent).IntValue;
			// The rate line is added only after a resource event has happened. A negative rate
			// already carries its minus sign, so the plus is added only for zero or more.
			string metalDisplay = Language.Metal+":   " + player.LastStoredMetal.IntValue.ToString("#,###0") + 
				(player.HasHadResourceEvent ? System.Environment.NewLine + 
				(metalIn >= 0 ? "+" : "") + metalIn + Language.PerSecond + " = " + (totalMetalIn) + "-" + expenseM : "");
			// Measured so the unused-metal note can sit just past the end of the text, whose width
			// changes with the numbers.
			ZenmevelSize metalTextSize = R.MeasureText(metalDisplay, FontType.MediumNumbers);

			
			R.DrawImage(Game.metalImageSmall, DisplayParts[0].X, -3);
			// The outer colour becomes maroon only when the stored amount is under 1000 and the
			// alternative building colours are on.
			R.DrawTextBordered(metalDisplay, displayPart.X + 26, 3, 10000, 10000,
				Configuration.MetalColorInner, player.LastStoredMetal.IntValue < 1000 && Player.UseAltColorForBuilding ? Configuration.ColorMaroon : Configuration.MetalColorOuter, 
				FontType.MediumNumbers, false);
			if (player.LastUnusedMetal > 0)
			{
				R.DrawTextBordered("(" + player.LastUnusedMetal + ")", 
					displayPart.X + 30 + metalTextSize.Width, 8, 10000, 10000,
					Configuration.MetalColorInner, player.LastStoredMetal.IntValue < 1000 && Player.UseAltColorForBuilding ? Configuration.ColorMaroon : Configuration.MetalColorOuter, 
					FontType.NormalSmaller, false);
			
			}

			//CRYSTAL
			if (this.DisplayParts[1] == null)
				DisplayParts[1] = new ResourceDisplayPart("cry", displayPart.Right, R.MeasureText(Language.Crystal + ":   " + (600000).ToString("#,###0"), FontType.MediumNumbers).Width + 53, Language.Header_CrystalExp, R);

			// Crystal starts at metal's Right, so each fixed part's Right gives the next one's X;
			// the crystal logic otherwise matches metal with offsets two pixels smaller.
			displayPart = DisplayParts[1];
			
			int crystalIn = (player.CrystalInPerEvent + player.CrystalInReductionPerEvent - expenseC).IntValue;
			int totalCrystalIn = (player.CrystalInPerEvent + player.CrystalInReductionPerEvent).IntValue;
			string crystalDisplay = Language.Crystal +":   " + player.LastStoredCrystal.IntValue.ToString("#,###0") + 
				(player.HasHadResourceEvent ? System.Environment.NewLine + 
				(crystalIn >= 0 ? "+" : "") + crystalIn + Language.PerSecond + " = " + (totalCrystalIn) + "-" + expenseC : "");
			ZenmevelSize crystalTextSize = R.MeasureText(crystalDisplay, FontType.MediumNumbers);
			
			R.DrawImage(Game.crystalImageSmall, displayPart.X, -3);
			R.DrawTextBordered(crystalDisplay, displayPart.X + 24, 3, 10000, 10000,
				Configuration.CrystalColorInner, player.LastStoredCrystal.IntValue < 1000 && Player.UseAltColorForBuilding ? Configuration.ColorMaroon : Configuration.CrystalColorOuter, 
				FontType.MediumNumbers, false);
			if (player.LastUnusedCrystal > 0)
			{
				R.DrawTextBordered("(" + player.LastUnusedCrystal + ")", 
					displayPart.X + 28 + crystalTextSize.Width, 8, 10000, 10000,
					Configuration.CrystalColorInner, player.LastStoredCrystal.IntValue < 1000 && Player.UseAltColorForBuilding ? Configuration.ColorMaroon : Configuration.CrystalColorOuter, 
					FontType.NormalSmaller, false);
			}

			//KNOWLEDGE
			if (this.DisplayParts[2] == null)
				DisplayParts[2] = new ResourceDisplayPart("kno", displayPart.Right, R.MeasureText(Language.Knowledge+":  "+(99999).ToString("#,###0"), FontType.MediumNumbers).Width + 53, Language.Header_KnowledgeExp, R);

			displayPart = DisplayParts[2];

			// After the first resource event the per-event gain is appended; when some knowledge
			// was exhausted, a space follows the plus sign and the exhausted amount is drawn in
			// parentheses after the text.
			string knowledgeDisplay = Language.Knowledge + ":  " + player.StoredKnowledge.ToString("#,###0") +
				(player.HasHadResourceEvent ? System.Environment.NewLine + 
				(player.LastExhaustedKnowledge > 0 ? "+ " : "+") + player.LastKnowledgePerEvent + Language.PerSecond : "");
			ZenmevelSize knowledgeTextSize = R.MeasureText(knowledgeDisplay, FontType.MediumNumbers);
			
			R.DrawImage(Game.knowledgeImageSmall, displayPart.X, -3);
			R.DrawTextBordered(knowledgeDisplay, displayPart.X + 24, 3, 10000, 10000,
				Configuration.KnowledgeColorInner, Configuration.KnowledgeColorOuter, FontType.MediumNumbers, false);
			if (player.LastExhaustedKnowledge > 0)
			{
				R.DrawTextBordered("(" + player.LastExhaustedKnowledge + ")",
					displayPart.X + 28 + knowledgeTextSize.Width, 8, 10000, 10000,
					Configuration.KnowledgeColorInner, Configuration.KnowledgeColorOuter, FontType.NormalSmaller, false);
			}

			//ENERGY
			if (this.DisplayParts[3] == null)
				DisplayParts[3] = new ResourceDisplayPart("ener", displayPart.Right, R.MeasureText(Language.Energy + System.Environment.NewLine+(200000000).ToString("#,###0"), FontType.MediumNumbers).Width + 18, Language.Header_EnergyExp, R);

			displayPart = DisplayParts[3];

			R.DrawImage(Game.energyImage, displayPart.X, -3);
			// Until the first resource event the amount shows as ??? and no energy warning is
			// drawn.
			R.DrawTextBordered(Language.Energy + System.Environment.NewLine
				+ (player.HasHadResourceEvent ? player.NetEnergy.ToString("#,###0") : "???"), 
				displayPart.X + 24, 3, 10000, 10000,
						Configuration.EnergyColorInner, Configuration.EnergyColorOuter, FontType.MediumNumbers, false);
			
			if (player.HasHadResourceEvent)
			{
				// Only one warning shows, checked from most severe: net energy below -30000, below
				// 2000, then the short-on-energy flag. Example: NetEnergy -500 gives the
				// low-energy text. The text sits at y 40, below the bar, and is white when
				// Game.currentEnergyImage is 0 and red otherwise.
				if ( player.NetEnergy < -30000)
				{
					R.DrawTextBordered(Language.NegativeEnergy,
									bounds.X + 489, 40, 10000, 10000, Game.currentEnergyImage == 0 ? Configuration.ColorWhite : Configuration.ColorRed, Configuration.ColorMaroon, FontType.MediumInfo, false);
				}
				else if (player.NetEnergy < 2000)
				{
					R.DrawTextBordered(Language.LowEnergy,
									bounds.X + 489, 40, 10000, 10000, Game.currentEnergyImage == 0 ? Configuration.ColorWhite : Configuration.ColorRed, Configuration.ColorMaroon, FontType.MediumInfo, false);
				}
				else if (player.IsShortOnEnergy)
				{
					R.DrawTextBordered(Language.InsufEnergy,
									bounds.X + 489, 40, 10000, 10000, Game.currentEnergyImage == 0 ? Configuration.ColorWhite : Configuration.ColorRed, Configuration.ColorMaroon, FontType.MediumInfo, false);
				}
			}


			if (this.DisplayParts[4] == null)
				DisplayParts[4] = new ResourceDisplayPart("aip", displayPart.Right, R.MeasureText(Language.AIProgress +System.Environment.NewLine+9999+" (IV / IV)", FontType.MediumNumbers).Width + 28, Language.Header_AIProgressExp, R);
			displayPart = DisplayParts[4];

			// Players 8 and 9 supply the AI figures; the bracket shows a single tech-level string
			// when both AITechLevel values match, otherwise both separated by a slash.
			Player enemy = Game.Instance.players[8];
			Player owner = Game.Instance.players[9];

			R.DrawImage(Game.aiLevelImageSmall, displayPart.X, -3);
			R.DrawTextBordered(Language.AIProgress + System.Environment.NewLine + enemy.AIProgressionLevelEffective + " (" + (
				enemy.AITechLevel == owner.AITechLevel ? 
				ForegroundObject.ShipLevelStrings[enemy.AITechLevel]
				:
				ForegroundObject.ShipLevelStrings[enemy.AITechLevel] +" / "+ForegroundObject.ShipLevelStrings[owner.AITechLevel]) + ")"
				, displayPart.X + 24, 3, 10000, 10000, Configuration.ColorLightGray, Configuration.ColorDarkSlateGray, FontType.MediumNumbers, false);




			// From here sections are placed by a running x instead of fixed widths, since these
			// counters change length with their values.
			x = displayPart.Right;
			int axInner, axOuter;
			if (Game.Instance.EnemyAttackingPlanetCountSim > 0)
			{
				axInner = Configuration.ColorBrown;
				axOuter = Configuration.ColorBeige;
			}
			else
			{
				axInner = Configuration.ColorDarkGreen;
				axOuter = Configuration.ColorLightGreen;
			}

			string ax = Game.Instance.EnemyAttackingPlanetCountSim + "/" + Game.Instance.PlayerTotalPlanetCountSim;
			ZenmevelSize axSize = R.MeasureText(ax, FontType.NormalSmaller);
			R.DrawTextBordered(ax, x, 8, 10000, 10000, axOuter, axInner, FontType.NormalSmaller, false);
			// Parts 5 to 8 are created once but have X and Width rewritten every frame to match
			// the text just drawn; their Right keeps the value from creation.
			if (this.DisplayParts[5] == null)
				DisplayParts[5] = new ResourceDisplayPart("", x, axSize.Width, Language.Header_AttackedPlanetsExp, R);

			displayPart = DisplayParts[5];
			displayPart.X = x;
			displayPart.Width = axSize.Width;
			x += axSize.Width + 5;
			
			// The colour steps by count: over 1000 red, over 200 dark red, over 0 brown, otherwise
			// green; the alternative building colours change only the paired shade of the two red
			// steps. Example: 250 attackers gives dark red.
			if (Game.Instance.EnemyAttackingCountSim > 1000)
			{
				axInner = Configuration.ColorRed;
				axOuter = Player.UseAltColorForBuilding ? Configuration.ColorLightYellow : Configuration.ColorSalmon;
			}
			else if (Game.Instance.EnemyAttackingCountSim > 200)
			{
				axInner = Configuration.ColorDarkRed;
				axOuter = Player.UseAltColorForBuilding ? Configuration.ColorSalmon : Configuration.ColorLightSalmon;
			}
			else if (Game.Instance.EnemyAttackingCountSim > 0)
			{
				axInner = Configuration.ColorBrown;
				axOuter = Configuration.ColorBeige;
			}
			else
			{
				axInner = Configuration.ColorDarkGreen;
				axOuter = Configuration.ColorLightGreen;
			}

			int attackCount = Game.Instance.EnemyAttackingCountSim;
			ax = Language.Header_attack+System.Environment.NewLine + attackCount.ToString("#,##0");
			axSize = R.MeasureText(ax, FontType.MediumNumbers);
			R.DrawTextBordered(ax, x, 3, 10000, 10000, axOuter, axInner, FontType.MediumNumbers, false);
			if (this.DisplayParts[6] == null)
				DisplayParts[6] = new ResourceDisplayPart("", x, axSize.Width, Language.Header_EnemyAttackingExp, R);

			displayPart = DisplayParts[6];
			displayPart.X = x;
			displayPart.Width = axSize.Width;
			x += axSize.Width + 5;

			//ENEMY THREATENING BOX
			if (Game.Instance.EnemyThreateningCountSim > 1000)
			{
				axInner = Configuration.ColorRed;
				axOuter = Player.UseAltColorForBuilding ? Configuration.ColorLightYellow : Configuration.ColorSalmon;
			}
			else if (Game.Instance.EnemyThreateningCountSim > 200)
			{
				axInner = Configuration.ColorDarkRed;
				axOuter = Player.UseAltColorForBuilding ? Configuration.ColorSalmon : Configuration.ColorLightSalmon;
			}
			else if (Game.Instance.EnemyThreateningCountSim > 0)
			{
				axInner = Configuration.ColorBrown;
				axOuter = Configuration.ColorBeige;
			}
			else
			{
				axInner = Configuration.ColorDarkGreen;
				axOuter = Configuration.ColorLightGreen;
			}

			// Uses the same thresholds and colours as the attack counter.
			int threatCount = Game.Instance.EnemyThreateningCountSim;
			ax = Language.Header_threat + System.Environment.NewLine + threatCount.ToString("#,##0");
			axSize = R.MeasureText(ax, FontType.MediumNumbers);
			R.DrawTextBordered(ax, x, 3, 10000, 10000, axOuter, axInner, FontType.MediumNumbers, false);
			if (this.DisplayParts[7] == null)
				DisplayParts[7] = new ResourceDisplayPart("", x, axSize.Width, Language.Header_EnemyThreateningExp, R);

			displayPart = DisplayParts[7];
			displayPart.X = x;
			displayPart.Width = axSize.Width;
			x += axSize.Width + 5;


			// With the NoWaveWarnings modifier the wave counter is not drawn and DisplayParts[8]
			// is never created or moved, so code reading that slot must allow null; only the
			// 15-pixel end margin is added.
			if (!Game.Instance.Options.AIMods.ContainsKey(AIModifier.NoWaveWarnings))
			{
				if (Game.Instance.EnemyWaveCountSim > 1000)
				{
					axInner = Configuration.ColorRed;
					axOuter = Player.UseAltColorForBuilding ? Configuration.ColorLightYellow : Configuration.ColorSalmon;
				}
				else if (Game.Instance.EnemyWaveCountSim > 200)
				{
					axInner = Configuration.ColorDarkRed;
					axOuter = Player.UseAltColorForBuilding ? Configuration.ColorSalmon : Configuration.ColorLightSalmon;
				}
				else if (Game.Instance.EnemyWaveCountSim > 0)
				{
					axInner = Configuration.ColorBrown;
					axOuter = Configuration.ColorBeige;
				}
				else
				{
					axInner = Configuration.ColorDarkGreen;
					axOuter = Configuration.ColorLightGreen;
				}

				int waveCount = Game.Instance.EnemyWaveCountSim;
				ax = Language.Header_wave + System.Environment.NewLine + waveCount.ToString("#,##0");
				axSize = R.MeasureText(ax, FontType.MediumNumbers);
				R.DrawTextBordered(ax, x, 3, 10000, 10000, axOuter, axInner, FontType.MediumNumbers, false);
				if (this.DisplayParts[8] == null)
					DisplayParts[8] = new ResourceDisplayPart("", x, axSize.Width, Language.Header_EnemyWavesExp, R);

				displayPart = DisplayParts[8];
				displayPart.X = x;
				displayPart.Width = axSize.Width;
				x += axSize.Width + 15;
			}
			else
			{
				x += 15;
			}
			
			// Width becomes the distance from the left edge to the end of the last section, so
			// OnClick and HasMouseOver follow the drawn content from the next call.
			bounds.Width = x - bounds.X;
		}

		public void RenderMouseOver(Direct3DRenderer R)
		{
		}
		#endregion
		#endregion
	}
}
