using System;
using System.Collections.Generic;
using UnityEngine;

namespace AIWar {
	/// <summary>
	/// One line of on-screen text, or a unit cost line when UnitTypePurposeID is 1, together with
	/// its measured size and the width used for drawing.
	/// </summary>
	public class TextLine {
		public string DrawnText;
		public FontType DrawnFontType;
		public Color InnerColor;
		/// <summary>
		/// You have to create the system with MaxWidth==0 to make Size be the actual size of the
		/// text.
		/// </summary>
		public ZenmevelSize TextSize;
		/// <summary>
		/// Used for rendering the construction queue for a product
		/// </summary>
		public ForegroundUnitType UnitType;
		public int UnitTypePurposeID;
		/// <summary>
		/// Created for stamping if this is on its first display (assume not)
		/// </summary>
		public bool IsNew;
		/// <summary>
		/// For cleaning up between displays...they will not vanish whenever the next display point comes,
		/// but instead will last until they are actually superceded.
		/// </summary>
		public bool IsDisplayUntilSet;

		/// <summary>
		/// Width passed to the text renderer. 10000 means no limit, and 0 means it has not been
		/// computed yet, which triggers a recompute in Render.
		/// </summary>
		public int LastActualWidth;
		/// <summary>
		/// Run when the line is clicked in a list of lines, and while the mouse is over it; null
		/// for none.
		/// </summary>
		public ZenmevelButtonClickDelegate ClickDelegate;
		public ZenmevelControlMouseoverDelegate MouseoverDelegate;

		/// <summary>
		/// Defaults DropsToNextLine to true.
		/// </summary>
		public TextLine( string Descriptor, string DrawnText, FontType DrawnFontType, Color InnerColor ) : this( Descriptor, DrawnText, DrawnFontType, InnerColor, true ) {}

		/// <summary>
		/// Measured with the given wrap width in place of the default 740.
		/// </summary>
		public TextLine( string Descriptor, string DrawnText, FontType DrawnFontType, Color InnerColor, int MaxTextWidth ) {
			this.MaxTextWidth = MaxTextWidth;
			this.Fill( Descriptor, DrawnText, DrawnFontType, InnerColor, true );
		}

		public string Descriptor = "";
		/// <summary>
		/// for the player planet thing
		/// </summary>
		public string AddedText = "";
		public bool DropsToNextLine = true;
		/// <summary>
		/// 740 is the wrap width used when measuring. Empty text sets it to 0.
		/// </summary>
		public int MaxTextWidth = 740;
		public DateTime DisplayUntil = DateTime.Now;
		/// <summary>
		/// Render compares this with AddedText to decide when the width must be recomputed. Nothing
		/// in this class ever assigns it, so any non-empty AddedText recomputes on every render.
		/// </summary>
		public string LastAddedText = "";

		public TextLine( string Descriptor, string DrawnText, FontType DrawnFontType, Color InnerColor, bool DropsToNextLine ) {
			this.Fill( Descriptor, DrawnText, DrawnFontType, InnerColor, DropsToNextLine );
		}

		/// <summary>
		/// Sets the text and measures it with the game's renderer.
		/// </summary>
		private void Fill( string Descriptor, string DrawnText, FontType DrawnFontType, Color InnerColor, bool DropsToNextLine ) {
			UnityRenderer R = Game.Instance.renderer;
			this.Descriptor = Descriptor;
			this.DrawnText = DrawnText;
			this.DrawnFontType = DrawnFontType;
			this.InnerColor = InnerColor;
			this.DropsToNextLine = DropsToNextLine;

			// Empty text is not measured. It gets a fixed height of 24 for MediumInfo and 12
			// otherwise, and no width.
			if ( this.DrawnText == "" ) {
				if ( DrawnFontType == FontType.MediumInfo )
					this.TextSize = ZenmevelSize.Create( 0, 24 );
				else
					this.TextSize = ZenmevelSize.Create( 0, 12 );
				this.MaxTextWidth = 0;
			} else if ( this.MaxTextWidth > 0 )
				this.TextSize = R.MeasureGUIText( this.DrawnText, this.MaxTextWidth, this.DrawnFontType );
			else
				this.TextSize = R.MeasureGUIText( this.DrawnText, this.DrawnFontType );
			
			// Computed after TextSize, because the default case reads TextSize.Width.
			this.SetLastActualWidth();
		}

		/// <summary>
		/// The cost line constructor fixes the size at 650 by 18 and does not call
		/// SetLastActualWidth. Render fills the width in on first use, since it starts at 0.
		/// </summary>
		public TextLine( ForegroundUnitType UnitType, int UnitTypePurposeID, Color InnerColor ) {
			this.UnitType = UnitType;
			this.UnitTypePurposeID = UnitTypePurposeID;
			this.TextSize = ZenmevelSize.Create( 650, 18 );

			this.InnerColor = InnerColor;
		}

		public int GetLastDisplayActualWidth() {
			// The 10000 "no limit" value is reported as the measured width.
			if ( this.LastActualWidth >= 10000 )
				return this.TextSize.Width;
			else
				return this.LastActualWidth;
		}

        public void SetLastActualWidth()
        {
            var effectiveWidthIndex = UnitTypePurposeID;
            switch (effectiveWidthIndex)
            {
                case 1:
                    // Cost lines always use a fixed 650 width, matching the size set in their
                    // constructor.
                    this.LastActualWidth = 650;
                    break;
                default:
                    this.LastActualWidth = 10000;
                    // With MaxTextWidth at 0 the width stays at 10000. Otherwise it is the text
                    // width plus the AddedText width plus a 30-pixel margin; for text 200 wide
                    // with 50 added, that gives 280.
                    if (this.MaxTextWidth > 0)
                    {
                        this.LastActualWidth = this.TextSize.Width;
                        if (this.AddedText != "")
                        {
                            this.LastActualWidth += Game.Instance.renderer.MeasureGUIText(this.AddedText, this.DrawnFontType).Width;
                        }
                        this.LastActualWidth += 30;
                    }
                    break;
            }
        }

		public void Render( UnityRenderer R, int X, int Y ) {
			this.Render( R, X, Y, null );
		}
		public void Render( UnityRenderer R, int X, int Y, List<ForegroundObject> SelectedShips ) {
			// Recomputes the width on first render and whenever AddedText has changed.
			if ( this.LastActualWidth == 0 || this.LastAddedText != this.AddedText )
				this.SetLastActualWidth();

			var effectiveWidthIndex = UnitTypePurposeID;
			switch ( effectiveWidthIndex ) {
				case 1:
					if ( this.UnitType != null )
						this.UnitType.RenderCostLine( R, X, Y, SelectedShips );
					break;
                default:
					// AddedText is drawn after DrawnText within the same width, and the 10000
					// height leaves the height unbounded.
					R.DrawGUIText(this.DrawnText + AddedText, X, Y, this.LastActualWidth, 10000, InnerColor, DrawnFontType);
					break;
			}
		}

		/// <summary>
		/// The text as shown: DrawnText followed by AddedText.
		/// </summary>
		public override string ToString() {
			return this.DrawnText + this.AddedText;
		}

	}
}
