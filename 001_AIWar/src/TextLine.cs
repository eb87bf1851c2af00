using System;
using System.Collections.Generic;

namespace AIWar {
	/// <summary>
	/// One line of on-screen text, or a unit cost line when UnitTypePurposeID is 1, together with
	/// its measured size and the width used for drawing.
	/// </summary>
	public class TextLine {
		public string DrawnText;
		public FontType DrawnFontType;
		public int InnerColor;
		public int OuterColor;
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
		private int LastEffectiveWidth;

		/// <summary>
		/// Defaults DropsToNextLine to true.
		/// </summary>
		public TextLine( string Descriptor, string DrawnText, FontType DrawnFontType, int InnerColor, int OuterColor, Direct3DRenderer R ) : this( Descriptor, DrawnText, DrawnFontType, InnerColor, OuterColor, true, R ) {}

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

		public TextLine( string Descriptor, string DrawnText, FontType DrawnFontType, int InnerColor, int OuterColor, bool DropsToNextLine, Direct3DRenderer R ) {
			this.Descriptor = Descriptor;
			this.DrawnText = DrawnText;
			this.DrawnFontType = DrawnFontType;
			this.InnerColor = InnerColor;
			this.OuterColor = OuterColor;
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
				this.TextSize = R.MeasureText( this.DrawnText, this.DrawnFontType, this.MaxTextWidth );
			else
				this.TextSize = R.MeasureText( this.DrawnText, this.DrawnFontType );
			
			// Computed after TextSize, because the default case reads TextSize.Width.
			this.SetLastEffectiveWidth( R );
		}

		/// <summary>
		/// The cost line constructor fixes the size at 650 by 18 and does not call
		/// SetLastEffectiveWidth. Render fills the width in on first use, since it starts at 0.
		/// </summary>
		public TextLine( ForegroundUnitType UnitType, int UnitTypePurposeID, int InnerColor, int OuterColor ) {
			this.UnitType = UnitType;
			this.UnitTypePurposeID = UnitTypePurposeID;
			this.TextSize = ZenmevelSize.Create( 650, 18 );

			this.InnerColor = InnerColor;
			this.OuterColor = OuterColor;
		}

		public int GetLastDisplayEffectiveWidth() {
			// The 10000 "no limit" value is reported as the measured width.
			if ( this.LastEffectiveWidth >= 10000 )
				return this.TextSize.Width;
			else
				return this.LastEffectiveWidth;
		}

        private void SetLastEffectiveWidth( Direct3DRenderer R )
        {
            var effectiveWidthIndex = UnitTypePurposeID;
            switch (effectiveWidthIndex)
            {
                case 1:
                    // Cost lines always use a fixed 650 width, matching the size set in their
                    // constructor.
                    this.LastEffectiveWidth = 650;
                    break;
                default:
                    this.LastEffectiveWidth = 10000;
                    // With MaxTextWidth at 0 the width stays at 10000. Otherwise it is the text
                    // width plus the AddedText width plus a 30-pixel margin; for text 200 wide
                    // with 50 added, that gives 280.
                    if (this.MaxTextWidth > 0)
                    {
                        this.LastEffectiveWidth = this.TextSize.Width;
                        if (this.AddedText != "")
                        {
                            this.LastEffectiveWidth += R.MeasureText(this.AddedText, this.DrawnFontType).Width;
                        }
                        this.LastEffectiveWidth += 30;
                    }
                    break;
            }
        }

		public void Render( Direct3DRenderer R, int X, int Y ) {
			this.Render( R, X, Y, null );
		}
		public void Render( Direct3DRenderer R, int X, int Y, List<ForegroundObject> SelectedShips ) {
			// Recomputes the width on first render and whenever AddedText has changed.
			if ( this.LastEffectiveWidth == 0 || this.LastAddedText != this.AddedText )
				this.SetLastEffectiveWidth( R );

			var effectiveWidthIndex = UnitTypePurposeID;
			switch ( effectiveWidthIndex ) {
				case 1:
					if ( this.UnitType != null )
						this.UnitType.RenderCostLine( R, X, Y, SelectedShips );
					break;
                default:
					// AddedText is drawn after DrawnText within the same width, and the 10000
					// height leaves the height unbounded.
					R.DrawTextBordered(this.DrawnText + AddedText, X, Y, this.LastEffectiveWidth, 10000, InnerColor, OuterColor, DrawnFontType, false);
					break;
			}
		}

	}
}
