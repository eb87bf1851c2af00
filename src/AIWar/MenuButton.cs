/*
 * A Label that paints itself as a three-part button: a left cap, a right cap and a tiled center,
 * loaded once from image files and shared by every instance. Font cannot be changed, because its
 * setter discards the value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

namespace AIWar
{
	public class MenuButton : Label
	{
		private static Image ImageLeft;
		private static Image ImageCenter;
		private static Image ImageRight;

		public MenuButton()
		{
			this.TextAlign = ContentAlignment.MiddleCenter;
			// User painting into an off-screen buffer, so the custom background and text are drawn
			// by this control.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
		}
		public override Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				return;
			}
		}
		public void SetFontSize(float Size)
		{
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// The images load on the first paint of any button; if the files are not under the
			// application folder, a fixed fallback folder is tried.
			if (ImageLeft == null)
			{
				string location = AppDomain.CurrentDomain.BaseDirectory + "Images\\Menu\\";
				if (File.Exists(location + "ButtonLeft.png") == false)
				{
					location = "C:\\vcprojs\\AIWar\\bin\\Debug\\Images\\Menu\\";
				}
				ImageLeft = Game.LoadNonGameImage(location + "ButtonLeft.png");
				ImageCenter = Game.LoadNonGameImage(location + "ButtonCenter.png");
				ImageRight = Game.LoadNonGameImage(location + "ButtonRight.png");
			}
			if (ImageLeft != null)
			{
				e.Graphics.DrawImage(ImageLeft, new Rectangle(new Point(0, 0), ImageLeft.Size));
			}
			if (ImageRight != null)
			{
				// The right cap is aligned to the control's right edge.
				e.Graphics.DrawImage(ImageRight, new Rectangle(new Point(Width - ImageRight.Width, 0), ImageRight.Size));
			}
			if (ImageCenter != null)
			{
				// The center tile is shifted by the left cap width so the texture starts at the
				// cap edge. A missing cap counts as zero width.
				e.Graphics.TranslateTransform(ImageLeft != null ? ImageLeft.Width : 0,0);
				using (TextureBrush tb = new TextureBrush(ImageCenter))
				{
					// The center fills the width left between the caps at the center image's
					// height: a width of 100 with caps of 10 gives 80, drawn from x 10.
					e.Graphics.FillRectangle(tb, 0, 0, Width - (ImageLeft != null ? ImageLeft.Width : 0) - (ImageRight != null ? ImageRight.Width : 0), ImageCenter.Height);
				}
				e.Graphics.ResetTransform();

			}
		}
	}
}
