/// <summary>
/// Picks how an integer is turned into text before it goes into the character buffer; None keeps
/// the plain integer path.
/// </summary>
public enum ZenmevelCharacterBufferIntSpecialFormat
{
    None,
    /// <summary>
    /// The input is a count of seconds, so 3725 becomes 01:02:05.
    /// </summary>
    Timespan_HH_MM_SS, //This is seconds into the HH:MM:SS format, which cannot use our regular integer-based procedures
    ThousandsCommas   //This is further used on numbers before using the buffer
}
