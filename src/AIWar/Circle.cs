/*
 * Builds a shared table of circle sizes keyed by radius. Each size holds inscription offsets
 * derived from its radius and, when a UI exists, outline, filled and stealth images loaded by that
 * radius. Initialize must run first, because it sets the UI-less flag that the constructor reads
 * and then fills the table. UpdateCircleRotation advances shared static angles and a bouncing
 * offset once per call. The render methods draw with the shared Rotation, so every circle turns in
 * step.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AIWar
{
    public class Circle
    {
        /// <summary>
        /// Circles keyed by their radius; Initialize fills this table so other code can look a
        /// circle up by radius.
        /// </summary>
        public static Dictionary<int, Circle> Sizes = new Dictionary<int, Circle>();
        public static Dictionary<int, Circle> NonStandardSizes = new Dictionary<int,Circle>();
        public int Radius;
        public int ImageSize;
        public GameImage Image, ImageFill, ImageStealth;

        /// <summary>
        /// Must be set before any Circle is constructed, because the constructor reads it to decide
        /// whether to load images; Initialize assigns it before building the table for that reason.
        /// </summary>
        public static bool IsUILess = false;

        /// <summary>
        /// Moves between 0 and 40 in steps of 5, one step per UpdateCircleRotation call, in the
        /// direction IsOffset50Up gives.
        /// </summary>
        public static int Offset50 = 0;
        public static bool IsOffset50Up = true;

        /// <summary>
        /// Shared angles advanced by UpdateCircleRotation; both render methods use Rotation, so all
        /// circles spin together rather than each keeping its own angle.
        /// </summary>
        public static FInt Rotation = Mat.Zero;
        public static FInt InverseRotation = Mat.Zero;
        public static FInt InverseRotation2 = Mat.Zero;

        public static Counter Inverse2Counter = new Counter( 2 );
        public bool CanDrawLobby;

        /// <summary>
        /// InscriptionOffset is the constructor argument; the other two values are derived from it
        /// and Radius.
        /// </summary>
        public int InscriptionOffset;
        public int InscriptionOffsetFromCenter;
        public int InscriptionDoubleOffset;

        public static GameImage RangeImage;
        public static GameImage RangeImageFilled;

        public static void Initialize( bool UILess )
        {
            IsUILess = UILess;

            // Sizes given an ImageSize of -1 keep their offsets but load no images; every size
            // with a positive ImageSize here also passes HasStealth as true.
            Sizes[ 4 ] = new Circle( 4, -1, false, 1 );
            Sizes[ 5 ] = new Circle( 5, -1, false, 1 );
            Sizes[ 7 ] = new Circle( 7, -1, false, 2 );
            Sizes[ 10 ] = new Circle( 10, 32, true, 2 );
            Sizes[ 16 ] = new Circle( 16, -1, false, 4 );
            Sizes[ 20 ] = new Circle( 20, 64, true, 6 );
            Sizes[ 25 ] = new Circle( 25, -1, false, 4 );
            Sizes[ 29 ] = new Circle( 29, -1, false, 3 );
            Sizes[ 30 ] = new Circle( 30, 64, true, 3 );
            Sizes[ 34 ] = new Circle( 34, -1, false, 5 );
            Sizes[ 40 ] = new Circle( 40, 128, true, 6 );
            Sizes[ 60 ] = new Circle( 60, 128, true, 10 );
            Sizes[ 70 ] = new Circle( 70, -1, false, 11 );
            Sizes[ 80 ] = new Circle( 80, 256, true, 12 );
            Sizes[ 100 ] = new Circle( 100, 256, true, 16 );
            Sizes[ 110 ] = new Circle( 110, -1, false, 18 );
            Sizes[ 120 ] = new Circle( 120, 256, true, 20 );
            Sizes[ 130 ] = new Circle( 130, -1, false, 22 );
            Sizes[ 256 ] = new Circle( 256, 512, true, 47 );
            Sizes[ 384 ] = new Circle( 384, 1024, true, 60 );
            Sizes[ 512 ] = new Circle( 512, 1024, true, 78 );
            // The range images reuse the 512-radius circle's textures, which are loaded only when
            // not UI-less.
            if ( !IsUILess )
            {
                RangeImageFilled = Sizes[ 512 ].ImageFill;
                RangeImage = Sizes[ 512 ].Image;
            }
        }

        public Circle( int Radius, int ImageSize, bool HasStealth, int InscriptionOffset )
        {
            this.Radius = Radius;
            this.InscriptionOffset = InscriptionOffset;
            // For radius 20 and offset 6 this gives 14 from the center and a double offset of 12.
            this.InscriptionOffsetFromCenter = ( Radius - InscriptionOffset );
            this.InscriptionDoubleOffset = ( this.InscriptionOffset + this.InscriptionOffset );
            // Images load from "Circles\\" plus the radius, with "Fill" or "Stealth" appended. For
            // example, radius 20 loads "Circles\\20", "Circles\\20Fill" and "Circles\\20Stealth".
            // ImageSize stays 0 when nothing is loaded.
            if ( ImageSize > 0 && !IsUILess )
            {
                this.ImageSize = ImageSize;
                this.Image = Game.Instance.LoadImage( "Circles\\" + Radius, ImageSize );
                this.ImageFill = Game.Instance.LoadImage( "Circles\\" + Radius + "Fill", ImageSize );
                if ( HasStealth )
                    this.ImageStealth = Game.Instance.LoadImage( "Circles\\" + Radius + "Stealth", ImageSize );
            }
        }

        public static void UpdateCircleRotation()
        {
            // Rotation wraps to zero once it passes TwoPIF. The two inverse angles count down and
            // wrap back to TwoPIF when they drop below zero, and InverseRotation2 moves by a
            // smaller step.
            Rotation += FInt.FromParts( 0, 5 );
            if ( Rotation > Mat.TwoPIF )
                Rotation = Mat.Zero;
            InverseRotation -= FInt.FromParts( 0, 5 );
            if ( InverseRotation < Mat.Zero )
                InverseRotation = Mat.TwoPIF;
            InverseRotation2 -= FInt.FromParts( 0, 1 );
            if ( InverseRotation2 < Mat.Zero )
                InverseRotation2 = Mat.TwoPIF;
            // Clamping at the limits holds each end for two calls. Going from 35 to 40 keeps it
            // rising; the next call gives 45, which is clamped to 40 and turns it down. Likewise
            // -5 clamps to 0 and turns it up.
            if ( IsOffset50Up )
            {
                Offset50 += 5;
                if ( Offset50 > 40 )
                {
                    Offset50 = 40;
                    IsOffset50Up = false;
                }
            }
            else
            {
                Offset50 -= 5;
                if ( Offset50 < 0 )
                {
                    Offset50 = 0;
                    IsOffset50Up = true;
                }
            }
        }

        public void RenderStealthFromCenter( Direct3DRenderer R, ZenmevelPoint Center, int Diffuse, bool UseViewportOffset )
        {
            // Draws ImageStealth, which is set only for sizes built with HasStealth and a positive
            // image size while not UI-less.
            R.DrawImageFromCenter( this.ImageStealth, Center.X, Center.Y, UseViewportOffset, Diffuse, Rotation );
        }

        public void RenderFromCenter( Direct3DRenderer R, ZenmevelPoint Center, int Diffuse, bool IsFilled, bool UseViewportOffset )
        {
            // IsFilled chooses the filled texture over the outline; either way the image turns by
            // the shared Rotation.
            R.DrawImageFromCenter( ( IsFilled ) ? this.ImageFill : this.Image, Center.X, Center.Y, UseViewportOffset, Diffuse, Rotation );
        }
    }
}
