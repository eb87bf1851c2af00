/*
 * Draws a bordered, textured menu panel, centers it in the game window, and schedules hover tips
 * for its child controls. Nine static images load once on the first background paint and are
 * shared by every panel. Each paint draws the corners at their own size, tiles the four edge
 * strips, and then fills the center. As a message filter, the panel turns mouse moves over it into
 * scheduled tips and never consumes a message.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace AIWar
{
    public class MenuPanel : UserControl, IMessageFilter
    {
        /// <summary>
        /// When false, PreFilterMessage returns at once, so this panel schedules no tips.
        /// </summary>
        public bool UseBaseMessageFilter = true;

        public const int BORDER_SIZE = 10;
        /// <summary>
        /// Twice BORDER_SIZE, which is one border on each side. The paint code's literal 10f
        /// offsets equal BORDER_SIZE and must change with it.
        /// </summary>
        public const int BORDER_2X = 20;

        /// <summary>
        /// Static, so these images are loaded once and shared by all panels. BorderN being null is
        /// the signal that loading has not run yet.
        /// </summary>
        private static Image BorderN;
        private static Image BorderS;
        private static Image BorderE;
        private static Image BorderW;
        private static Image CornerNE;
        private static Image CornerNW;
        private static Image CornerSE;
        private static Image CornerSW;
        private static Image Center;

        public override Font Font
        {
            get
            {
                return base.Font;
            }
            // Assignments are discarded, so the panel keeps the font it gets from the base
            // control.
            set
            {
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (BorderN == null)
            {
                string str = AppDomain.CurrentDomain.BaseDirectory + @"Images\Menu\";
                if (!File.Exists(str + "PanelBorderN.png"))
                {
                    str = @"C:\vcprojs\AIWar\bin\Debug\Images\Menu\";
                }
                BorderN = Game.LoadNonGameImage(str + "PanelBorderN.png");
                BorderS = Game.LoadNonGameImage(str + "PanelBorderS.png");
                BorderE = Game.LoadNonGameImage(str + "PanelBorderE.png");
                BorderW = Game.LoadNonGameImage(str + "PanelBorderW.png");
                CornerNE = Game.LoadNonGameImage(str + "PanelCornerNE.png");
                CornerNW = Game.LoadNonGameImage(str + "PanelCornerNW.png");
                CornerSE = Game.LoadNonGameImage(str + "PanelCornerSE.png");
                CornerSW = Game.LoadNonGameImage(str + "PanelCornerSW.png");
                Center = Game.LoadNonGameImage(str + "PanelCenter.png");
            }
            // Each image is drawn only if it is non-null, so a missing image leaves its area
            // unpainted.
            if (CornerNW != null)
            {
                e.Graphics.DrawImage(CornerNW, new Rectangle(new Point(0, 0), CornerNW.Size));
            }
            if (CornerNE != null)
            {
                e.Graphics.DrawImage(CornerNE, new Rectangle(new Point(checked(Width - CornerNE.Width), 0), CornerNE.Size));
            }
            if (CornerSW != null)
            {
                e.Graphics.DrawImage(CornerSW, new Rectangle(new Point(0, checked(Height - CornerSW.Height)), CornerSW.Size));
            }
            if (CornerSE != null)
            {
                e.Graphics.DrawImage(CornerSE, new Rectangle(checked(new Point(Width - CornerSE.Width, Height - CornerSE.Height)), CornerSE.Size));
            }
            if (BorderN != null)
            {
                // Each strip is translated to its own origin and filled from (0,0), so the brush
                // tiling starts at the strip's corner. ResetTransform then puts the next strip
                // back on untransformed coordinates. For a 200x100 panel, the north strip covers x
                // 10..190, a width of 180 and a height of 10.
                e.Graphics.TranslateTransform(10f, 0f);
                using (TextureBrush brush = new TextureBrush(BorderN))
                {
                    // The strip is inset BORDER_SIZE from both sides so it sits between the
                    // corners. The checked arithmetic throws OverflowException on overflow.
                    e.Graphics.FillRectangle(brush, 0, 0, checked(Width - MenuPanel.BORDER_2X), BORDER_SIZE);
                }
                e.Graphics.ResetTransform();
            }
            if (BorderS != null)
            {
                e.Graphics.TranslateTransform(10f, (float) checked(Height - BORDER_SIZE));
                using (TextureBrush brush2 = new TextureBrush(BorderS))
                {
                    e.Graphics.FillRectangle(brush2, 0, 0, checked(Width - MenuPanel.BORDER_2X), BORDER_SIZE);
                }
                e.Graphics.ResetTransform();
            }
            if (BorderW != null)
            {
                e.Graphics.TranslateTransform(0f, 10f);
                using (TextureBrush brush3 = new TextureBrush(BorderW))
                {
                    e.Graphics.FillRectangle(brush3, 0, 0, BORDER_SIZE, checked(Height - MenuPanel.BORDER_2X));
                }
                e.Graphics.ResetTransform();
            }
            if (BorderE != null)
            {
                e.Graphics.TranslateTransform((float) checked(Width - BORDER_SIZE), 10f);
                using (TextureBrush brush4 = new TextureBrush(BorderE))
                {
                    e.Graphics.FillRectangle(brush4, 0, 0, BORDER_SIZE, checked(Height - MenuPanel.BORDER_2X));
                }
                e.Graphics.ResetTransform();
            }
            if (Center != null)
            {
                // The center is inset one border on every side. For a 200x100 panel it is 180x80
                // at (10,10).
                e.Graphics.TranslateTransform(10f, 10f);
                using (TextureBrush brush5 = new TextureBrush(Center))
                {
                    e.Graphics.FillRectangle(brush5, 0, 0, checked(Width - MenuPanel.BORDER_2X), checked(Height - MenuPanel.BORDER_2X));
                }
                e.Graphics.ResetTransform();
            }
        }

        public virtual void SetPosition()
        {
            Point location = new Point(0, 0);
            // Integer division centers the panel in the game client area. For a client 1024 wide
            // and a panel 400 wide, X is 312. A panel wider than the client gets a negative X.
            location.X = checked(location.X + checked((Game.Instance.ClientSize.Width - Width) / 2));
            location.Y = checked(location.Y + checked((Game.Instance.ClientSize.Height - Height) / 2));
            if (Steamworks.IsOverlayActive)
            {
                // While the overlay flag is set, the panel is moved 10000 pixels up.
                location.Y = checked(location.Y - 0x2710);
            }
            Location = location;
        }

        /// <summary>
        /// This always returns false, so every message still reaches its target control.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            if (!Visible || !UseBaseMessageFilter)
            {
                return false;
            }
            // 0x200 is the Win32 mouse-move message. Cursor.Position is in screen coordinates.
            if (m.Msg == 0x200)
            {
                Control childControlAtPointWithTipData = Configuration.GetChildControlAtPointWithTipData(this, Cursor.Position);
                // With no visible child carrying a TipData tag under the cursor, or while the
                // view-controls window is visible, a panel-level "MenuPanelPre" schedule is set
                // instead of a child tip.
                if ((childControlAtPointWithTipData == null) || (childControlAtPointWithTipData.Tag == null) || !(childControlAtPointWithTipData.Tag is TipData) || !childControlAtPointWithTipData.Visible || AIWar.Windows.ViewControls.Instance.Visible)
                {
                    TipWindow.Instance.SetScheduledDisplay(new ScheduledTipData(true, "MenuPanelPre", this));
                }
                else
                {
                    TipData data = (TipData) childControlAtPointWithTipData.Tag;
                    // The child's own TipData is scheduled, with the child and this panel passed
                    // as its context.
                    TipWindow.Instance.SetScheduledDisplay(new ScheduledTipData(data, false, null, -1, childControlAtPointWithTipData, this));
                }
            }
            return false;
        }

    }
}
