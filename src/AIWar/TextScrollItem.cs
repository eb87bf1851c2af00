/*
 * Holds one entry of a scrolling text list: either text with bold and stop-scrolling flags, or an
 * image, plus a layout rectangle.
 */
using System.Drawing;

namespace AIWar
{
    public class TextScrollItem
    {
        public RectangleF Bounds;
        public string Text;
        public Image Image;
        public bool IsBold;
        public bool StopScrollingAfterThis;

        public TextScrollItem()
        {
            // Starts as an empty rectangle at the origin, and every other constructor chains here.
            Bounds = new RectangleF(0, 0, 0, 0);
        }

        public TextScrollItem(string Text) : this()
        {
            this.Text = Text;
        }

        public TextScrollItem(string Text, bool IsBold, bool StopScrollingAfterThis) : this()
        {
            this.Text = Text;
            this.IsBold = IsBold;
            this.StopScrollingAfterThis = StopScrollingAfterThis;
        }

        public TextScrollItem(Image Image) : this()
        {
            this.Image = Image;
        }
    }
}
