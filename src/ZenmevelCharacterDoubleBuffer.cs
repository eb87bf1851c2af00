/// <summary>
/// Two character buffers for text that is rebuilt every update but drawn from a string: the
/// text is added to the back buffer, and GetStringAndResetForNextUpdate turns it into a string,
/// keeping it as the front buffer. When an update adds the same text as the one before, the
/// string already made is returned again, so an unchanged label allocates nothing.
/// </summary>
public class ZenmevelCharacterDoubleBuffer
{
    private ZenmevelCharacterBuffer back = new ZenmevelCharacterBuffer();
    private ZenmevelCharacterBuffer front = new ZenmevelCharacterBuffer();
    private string frontString = string.Empty;

    public ZenmevelCharacterBuffer Add(char Character)
    {
        return this.back.Add(Character);
    }

    public ZenmevelCharacterBuffer Add(string Text)
    {
        return this.back.Add(Text);
    }

    public ZenmevelCharacterBuffer Add(int Value)
    {
        return this.back.Add(Value);
    }

    public ZenmevelCharacterBuffer Add(int Value, ZenmevelCharacterBufferIntSpecialFormat Format)
    {
        return this.back.Add(Value, Format);
    }

    /// <summary>
    /// True when nothing has been added since the last GetStringAndResetForNextUpdate.
    /// </summary>
    public bool GetIsEmpty()
    {
        return this.back.GetIsEmpty();
    }

    /// <summary>
    /// Returns the text added since the last call and empties the back buffer for the next
    /// update.
    /// </summary>
    public string GetStringAndResetForNextUpdate()
    {
        if (!this.back.GetIsSameAs(this.front))
        {
            ZenmevelCharacterBuffer swap = this.front;
            this.front = this.back;
            this.back = swap;
            this.frontString = this.front.ToString();
        }
        this.back.Clear();
        return this.frontString;
    }
}
