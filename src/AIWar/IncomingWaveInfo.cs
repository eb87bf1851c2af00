/*
 * Holds one incoming-wave notice: its message, an optional pair of images with borders and player
 * colors, a flash flag and the planet it concerns. The message's pixel width in the SmallInfo font
 * is measured once in each constructor and stored, so Game.Instance.renderer must exist when a
 * notice is built.
 */
#region using statements


#endregion

namespace AIWar
{
    public class IncomingWaveInfo
    {
        public string Message;
        public GameImage Image1;
        public GameImage Image1Border;
        public GameImage Image2;
        public GameImage Image2Border;
        public int PlayerColor1;
        public int PlayerColor2;
        public bool FlashesMessage;
        public Planet Planet;
        public int MessageWidth;

        /// <summary>
        /// Picture form: FlashesMessage stays false.
        /// </summary>
        public IncomingWaveInfo(string Message, GameImage Image1, GameImage Image1Border, int PlayerColor1, GameImage Image2, GameImage Image2Border, int PlayerColor2, Planet Planet)
        {

            this.Message = Message;

            this.MessageWidth = Game.Instance.renderer.MeasureText(Message, FontType.SmallInfo).Width;


            this.Image1 = Image1;
            this.Image1Border = Image1Border;
            this.PlayerColor1 = PlayerColor1;

            this.Image2 = Image2;
            this.Image2Border = Image2Border;
            this.PlayerColor2 = PlayerColor2;
            this.Planet = Planet;
        }


        /// <summary>
        /// Text-only form: images stay null and both player colors stay 0.
        /// </summary>
        public IncomingWaveInfo(string Message, bool FlashesMessage, Planet Planet)
        {
            this.Message = Message;
            this.MessageWidth = Game.Instance.renderer.MeasureText(Message, FontType.SmallInfo).Width;
            this.FlashesMessage = FlashesMessage;
            this.Planet = Planet;
        }
    }
}
