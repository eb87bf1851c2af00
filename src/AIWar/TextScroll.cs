/*
 * Shows a scrolling intro story and credits roll, drawn directly onto a Windows Forms control over
 * a stretched background image. ShowScroll fills the item list from localized strings and literal
 * lines, and Recalculate measures each item and stacks them from top to bottom. A caller drives
 * the animation by calling DoScroll repeatedly: it shifts every item's Y and invalidates, and
 * OnPaint then redraws the items in the invalidated area. If the list was never built, the first
 * DoScroll call builds it. Once every item has moved far enough above the top, the layout is
 * rebuilt from the start position, so the roll begins again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace AIWar
{
	public class TextScroll : Control
	{
		/// <summary>
		/// Items in display order; each item's Y depends on the item before it, so order sets the
		/// vertical layout.
		/// </summary>
		private List<TextScrollItem> items;
		/// <summary>
		/// Pixels that each item moves per effective DoScroll call; positive values move text up by
		/// lowering Y.
		/// </summary>
		public int ScrollAmount = 1;
		private StringFormat stringFormat;
		/// <summary>
		/// While false, the next Recalculate puts the first item at Y 40. While true, the first
		/// item keeps its current Y and only the items below it are restacked.
		/// </summary>
		public bool startingPositionHasBeenSetAfterHeight = false;
		
		private Font FontRegular;
		private Font FontBold;
		static Image BGImage;
		private bool isScrollingComplete = false;

		/// <summary>
		/// Number of DoScroll calls to ignore between moves; zero makes every call move the text.
		/// </summary>
		private int MaxSkipCount = 0;
		private int SkipCount = 0;

		public TextScroll()
		{
			// These three styles let the control paint everything itself into a back buffer, which
			// avoids flicker from the frequent Invalidate calls.
			SetStyle(ControlStyles.UserPaint,true);
			SetStyle(ControlStyles.AllPaintingInWmPaint,true);
			SetStyle(ControlStyles.DoubleBuffer,true);
		}
		
		/// <summary>
		/// Builds the items of the intro and credits scroll
		/// </summary>
		public void ShowScroll()
		{
			// Replaces any earlier list, so calling this again restarts the roll with fresh
			// content.
			this.items = new List<TextScrollItem>();
			// With 4, four calls in a row are skipped and the fifth moves the text, so it moves
			// once every five DoScroll calls.
			this.MaxSkipCount = 4;

			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_header1"),true,false));
			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_header2"),true,false));
			// A single space still measures as one line of text, so these entries act as blank
			// vertical gaps.
			this.items.Add(new TextScrollItem(" "));
			this.items.Add(new TextScrollItem(" "));
			
			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_story1"),true,false));
			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_story2")));
			this.items.Add(new TextScrollItem(" "));
			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_story3"),true,false));
			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_story4")));
			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_story5")));
			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_story6")));
			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_story7"),true,false));
			this.items.Add(new TextScrollItem(" "));
			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_story8")));
			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_story9")));
			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_story10")));
			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_story11")));
			this.items.Add(new TextScrollItem(" "));
			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_story12")));
			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_story13")));
			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_story14"),true,false));
			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_story15"),true,false));
			this.items.Add(new TextScrollItem(" "));
			this.items.Add(new TextScrollItem(" "));

			this.items.Add(new TextScrollItem("NORTHWIND STUDIOS, LLC",true,false));
			this.items.Add(new TextScrollItem(" "));

			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_credits1"),true,false));
			this.items.Add(new TextScrollItem("Nolan R. Ashby"));
			this.items.Add(new TextScrollItem(" "));

			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_credits1a"),true,false));
			this.items.Add(new TextScrollItem("Nolan R. Ashby"));
			this.items.Add(new TextScrollItem("Victor Hale"));
			this.items.Add(new TextScrollItem(" "));

			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_credits2a"),true,false));
			this.items.Add(new TextScrollItem("Ruben Ostrander"));
			this.items.Add(new TextScrollItem(" "));

			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_credits2b"),true,false));
			this.items.Add(new TextScrollItem("Ruben Ostrander"));
			this.items.Add(new TextScrollItem("Various"));
			this.items.Add(new TextScrollItem(" "));

			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_credits3"),true,false));
			this.items.Add(new TextScrollItem("Etienne Marcoux"));
			this.items.Add(new TextScrollItem("Lucien Aubry"));
			this.items.Add(new TextScrollItem("Simon Pratt"));
			this.items.Add(new TextScrollItem("Nolan R. Ashby"));
			this.items.Add(new TextScrollItem("Jens-Uwe Falkner"));
			this.items.Add(new TextScrollItem("Q-RT"));
			this.items.Add(new TextScrollItem("ZephyrX"));
			this.items.Add(new TextScrollItem(" "));

			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_credits4a"),true,false));
			this.items.Add(new TextScrollItem("Dorian Whitlock"));
			this.items.Add(new TextScrollItem(" "));

			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_credits4b"),true,false));
			this.items.Add(new TextScrollItem("Gavin Ashby"));
			this.items.Add(new TextScrollItem("Howard Ashby"));
			this.items.Add(new TextScrollItem("Trevor Mansell"));
			this.items.Add(new TextScrollItem(" "));

			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_credits5"),true,false));
			this.items.Add(new TextScrollItem("Celia Ashby"));
			this.items.Add(new TextScrollItem("Nils Harrow"));
			this.items.Add(new TextScrollItem("The SlimDX Team"));
			this.items.Add(new TextScrollItem(" "));

			String creditsSpecial = Language.Current.GetValue("Intro_creditsSpecial");
			// This section and its trailing gap are added only when the localized value is
			// non-empty.
			if ( creditsSpecial.Length > 0 )
			{
				this.items.Add(new TextScrollItem(creditsSpecial));
				this.items.Add(new TextScrollItem(" "));
			}

			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_credits6"),true,false));
			this.items.Add(new TextScrollItem("Nils Harrow"));
			this.items.Add(new TextScrollItem("Brett Donnelly"));
			this.items.Add(new TextScrollItem("Trevor Mansell"));
			this.items.Add(new TextScrollItem("Colin Markey"));
			this.items.Add(new TextScrollItem("Dylan Foss"));
			this.items.Add(new TextScrollItem("Howard Ashby"));
			this.items.Add(new TextScrollItem("Gavin Ashby"));
			this.items.Add(new TextScrollItem("Mateo Ostrander"));
			this.items.Add(new TextScrollItem(" "));

			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_creditsComm"),true,false));
			this.items.Add(new TextScrollItem("Nils Harrow"));
			this.items.Add(new TextScrollItem("Dorian Whitlock"));
			this.items.Add(new TextScrollItem(" "));

			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_credits7"),true,false));
			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_credits8"),true,false));
			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_credits9"),true,false));
			this.items.Add(new TextScrollItem("Umber"));
			this.items.Add(new TextScrollItem("Crag Wendell"));
			this.items.Add(new TextScrollItem("Dorian Whitlock"));
			this.items.Add(new TextScrollItem("QuietStorm"));
			this.items.Add(new TextScrollItem("Nightwarden77"));
			this.items.Add(new TextScrollItem("Russell T. Greene, Jr."));
			this.items.Add(new TextScrollItem("Wobbler"));
			this.items.Add(new TextScrollItem("binWARDEN"));
			this.items.Add(new TextScrollItem("Delta42"));
			this.items.Add(new TextScrollItem("Morvax"));
			this.items.Add(new TextScrollItem("Jens-Uwe Falkner"));
			this.items.Add(new TextScrollItem("GrimImp"));
			this.items.Add(new TextScrollItem("ZephyrX"));
			this.items.Add(new TextScrollItem("Emlyn Carver"));
			this.items.Add(new TextScrollItem("qtmesh"));
			this.items.Add(new TextScrollItem("nascent"));
			this.items.Add(new TextScrollItem("Pollux"));
			this.items.Add(new TextScrollItem("Aaron Lin"));
			this.items.Add(new TextScrollItem("Q-RT"));
			this.items.Add(new TextScrollItem("tmora"));
			this.items.Add(new TextScrollItem("Vorthan"));
			this.items.Add(new TextScrollItem("victor.hale"));
			this.items.Add(new TextScrollItem("Spearbearer"));
			this.items.Add(new TextScrollItem("oarsman555"));
			this.items.Add(new TextScrollItem("zed9"));
			this.items.Add(new TextScrollItem("Oleg Brandt"));
			this.items.Add(new TextScrollItem("ShiftingUrn"));
			this.items.Add(new TextScrollItem("webFox"));
			this.items.Add(new TextScrollItem("Ilvara"));
			this.items.Add(new TextScrollItem("Outbreak"));
			this.items.Add(new TextScrollItem("Declan Moyle"));
			this.items.Add(new TextScrollItem("Fretch"));
			this.items.Add(new TextScrollItem("TLQV"));
			this.items.Add(new TextScrollItem("Ingwaz"));
			this.items.Add(new TextScrollItem("Splint"));
			this.items.Add(new TextScrollItem("Rusk"));
			this.items.Add(new TextScrollItem("Brute Crush"));
			this.items.Add(new TextScrollItem("TheRoadGoesOnForever"));
			this.items.Add(new TextScrollItem("tideguy66"));
			this.items.Add(new TextScrollItem("Gorvath"));
			this.items.Add(new TextScrollItem("Celer"));
			this.items.Add(new TextScrollItem("MiraStellan"));
			this.items.Add(new TextScrollItem("Korbanth"));
			this.items.Add(new TextScrollItem(" "));

			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_creditsDE"),true,false));
			this.items.Add(new TextScrollItem("Tobias Lenhart"));
			this.items.Add(new TextScrollItem("Frostling"));
			this.items.Add(new TextScrollItem("Jurgen Maier (veltria)"));
			this.items.Add(new TextScrollItem("Gloomrider"));
			this.items.Add(new TextScrollItem("cairnstone"));
			this.items.Add(new TextScrollItem("Jens-Uwe Falkner"));
			this.items.Add(new TextScrollItem(" "));
			this.items.Add(new TextScrollItem(" "));
			this.items.Add(new TextScrollItem(" "));
			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_copyright"),true,false));
			this.items.Add(new TextScrollItem(Language.Current.GetValue("Intro_creditsEnd"),true,false));

			// Lays the items out now that the list is complete.
			this.Recalculate();

			this.ForeColor = Color.White;
			this.BackColor = Color.Black;
			this.stringFormat = new StringFormat();
			this.stringFormat.Alignment = StringAlignment.Center;
			// Clearing the flag after layout means the next Recalculate will again put the first
			// item at Y 40.
			this.startingPositionHasBeenSetAfterHeight = false;
		}

		public void Recalculate()
		{
			// Measures every item and rebuilds its bounds, stacking each item directly under the
			// one before it.
			SizeF size = new SizeF();
			Graphics g = CreateGraphics();
			// Width left for text after the side padding. Text items span all of it, and images
			// are centered inside it.
			int totalWidth = this.Width - this.Padding.Left - this.Padding.Right;
			for ( int index = 0, count = items.Count; index < count; ++index )
			{
				TextScrollItem item = items[index];
				item.Bounds.X = this.Padding.Left;
				item.Bounds.Width = totalWidth;
				if ( item.Image != null )
				{
					size = item.Image.Size;
					item.Bounds.Width = size.Width;
					// Centers the image: with totalWidth 400, an image width of 100 and left
					// padding 10, X = 200 - 50 + 10 = 160.
					item.Bounds.X = totalWidth / 2 - size.Width / 2 + this.Padding.Left;
				}
				else
					size = g.MeasureString(item.Text, item.IsBold ? this.FontBold : this.FontRegular, totalWidth, stringFormat);
				item.Bounds.Height = size.Height;
				if ( index == 0 )
				{
					if ( !this.startingPositionHasBeenSetAfterHeight )
					{
						item.Bounds.Y = 40;
						this.startingPositionHasBeenSetAfterHeight = true;
					}
				}
				else
					item.Bounds.Y = items[index - 1].Bounds.Y + items[index - 1].Bounds.Height;
			}
			// Any finished state is cleared so that DoScroll works again after a relayout.
			this.isScrollingComplete = false;
		}

		/// <summary>
		/// Called repeatedly by an outside timer or loop. Each call that is not skipped shifts all
		/// items by ScrollAmount and requests a repaint.
		/// </summary>
		public void DoScroll()
		{
			if ( this.isScrollingComplete )
				return;

			if ( this.items == null )
			{
				// The first call only builds the list, so it returns without moving anything.
				ShowScroll();
				return;
			}
			
			if ( this.MaxSkipCount > 0 )
			{
				if ( this.SkipCount < this.MaxSkipCount )
				{
					++this.SkipCount;
					return;
				}
				this.SkipCount = 0;
			}
			// The layout resets only when no item is.
			bool anyItemStillInRange = false;
			for ( int index = 0, count = items.Count; index < count; ++index )
			{
				TextScrollItem item = items[index];
				// This test is Y > -2 * Height. It is checked before the item moves, so an item 20
				// pixels tall counts as in range until its Y reaches -40.
				if ( item.Bounds.Y + item.Bounds.Height > -item.Bounds.Height )
					anyItemStillInRange = true;
				// When the first item is below the bottom edge and the scroll runs downward, the
				// call returns before any item moves and before Invalidate, so the roll stays
				// where it is.
				if ( index == 0 && item.Bounds.Y > this.Height && ScrollAmount < 0 )
					return;

				item.Bounds.Y -= ScrollAmount;
			}
			if ( !anyItemStillInRange )
			{
				// Clearing the flag makes Recalculate put the first item back at Y 40, which
				// starts the roll again.
				this.startingPositionHasBeenSetAfterHeight = false;
				this.Recalculate();
			}
			this.Invalidate();
		}
		
		protected override void OnPaintBackground( PaintEventArgs e )
		{
			if ( BGImage == null )
			{//a horrible hack, but it should be temporary.  It's just to circumvent path irregularities in my build environment.
				// The background is looked for in Images\Menu under the application base directory
				// first. A fixed folder is tried only when the file is missing there.
				string path = AppDomain.CurrentDomain.BaseDirectory + "Images\\Menu\\";
				if ( !File.Exists( path + "CreditCenter.png" ) )
					path = "C:\\vcprojs\\AIWar\\bin\\Debug\\Images\\Menu\\";
				// BGImage is static, so one loaded image serves every instance. If loading returns
				// null, the load is tried again on the next paint.
				BGImage = Game.LoadNonGameImage(path + "CreditCenter.png");
			}
			if ( BGImage != null )
				e.Graphics.DrawImage( BGImage, new Rectangle( new Point( 0, 0 ), this.ClientSize ) );
		}


		protected override void OnPaint( PaintEventArgs e )
		{
			if ( this.items == null )
				return;
			Graphics g = e.Graphics;

			SolidBrush textColor = new SolidBrush(this.ForeColor);

			// The invalidated area is copied as floats so it can be tested against each item's
			// float bounds.
			RectangleF clip = new RectangleF(e.ClipRectangle.X, e.ClipRectangle.Y, e.ClipRectangle.Width, e.ClipRectangle.Height);
			Rectangle allowed = new Rectangle(new Point(0, 0), this.Size);
			allowed.Y = 5;
			// Drawing is limited to a band that leaves 5 pixels at the top and bottom. With Height
			// 300, text shows only from Y 5 to Y 295.
			allowed.Height = this.Height - 10;
			g.SetClip(allowed);

			for ( int index = 0, count = items.Count; index < count; ++index )
			{
				TextScrollItem item = items[index];
				// Items outside the invalidated area are skipped, so only the visible part of a
				// long list is drawn.
				if ( clip.IntersectsWith(item.Bounds) )
				{
					if ( item.Image != null )
						g.DrawImage(item.Image,item.Bounds);
					else
						g.DrawString(item.Text,item.IsBold ? this.FontBold : this.FontRegular,textColor,item.Bounds,this.stringFormat);
				}
			}
		}
	}
}
