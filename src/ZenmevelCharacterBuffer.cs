/// <summary>
/// Reusable character array for text that is rebuilt often (network turn data, labels redrawn
/// every frame). Numbers are written digit by digit, so nothing is allocated until ToString.
/// Every Add returns the buffer itself so calls can be chained.
/// </summary>
public class ZenmevelCharacterBuffer
{
    private char[] characters = new char[256];
    private int length;

    public void Clear()
    {
        this.length = 0;
    }

    private void EnsureRoomFor(int ExtraCharacters)
    {
        if (this.length + ExtraCharacters <= this.characters.Length)
            return;
        int newSize = this.characters.Length * 2;
        while (newSize < this.length + ExtraCharacters)
            newSize *= 2;
        char[] larger = new char[newSize];
        System.Array.Copy(this.characters, larger, this.length);
        this.characters = larger;
    }

    public ZenmevelCharacterBuffer Add(char Character)
    {
        this.EnsureRoomFor(1);
        this.characters[this.length++] = Character;
        return this;
    }

    /// <summary>
    /// A null string adds nothing.
    /// </summary>
    public ZenmevelCharacterBuffer Add(string Text)
    {
        if (Text == null)
            return this;
        this.EnsureRoomFor(Text.Length);
        Text.CopyTo(0, this.characters, this.length, Text.Length);
        this.length += Text.Length;
        return this;
    }

    public ZenmevelCharacterBuffer Add(int Value)
    {
        return this.Add((long)Value, false);
    }

    /// <summary>
    /// Timespan_HH_MM_SS reads the value as seconds, so 3725 gives 01:02:05; ThousandsCommas
    /// gives 1,234,567.
    /// </summary>
    public ZenmevelCharacterBuffer Add(int Value, ZenmevelCharacterBufferIntSpecialFormat Format)
    {
        switch (Format)
        {
            case ZenmevelCharacterBufferIntSpecialFormat.Timespan_HH_MM_SS:
                if (Value < 0)
                {
                    this.Add('-');
                    Value = -Value;
                }
                this.AddTwoDigits(Value / 3600).Add(':');
                this.AddTwoDigits((Value / 60) % 60).Add(':');
                return this.AddTwoDigits(Value % 60);
            case ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas:
                return this.Add((long)Value, true);
            default:
                return this.Add(Value);
        }
    }

    /// <summary>
    /// At least two digits, with a leading zero below 10; larger values keep all their digits.
    /// </summary>
    private ZenmevelCharacterBuffer AddTwoDigits(int Value)
    {
        if (Value < 10)
            this.Add('0');
        return this.Add(Value);
    }

    private ZenmevelCharacterBuffer Add(long Value, bool UseThousandsCommas)
    {
        if (Value < 0)
            this.Add('-');
        // Works on the negative of the value, which can hold long.MinValue.
        long negative = Value < 0 ? Value : -Value;
        int digitCount = 0;
        long rest = negative;
        do
        {
            digitCount++;
            rest /= 10;
        } while (rest != 0);
        int totalCharacters = digitCount;
        if (UseThousandsCommas)
            totalCharacters += (digitCount - 1) / 3;
        this.EnsureRoomFor(totalCharacters);
        int position = this.length + totalCharacters - 1;
        int digitsWritten = 0;
        rest = negative;
        do
        {
            if (UseThousandsCommas && digitsWritten > 0 && digitsWritten % 3 == 0)
                this.characters[position--] = ',';
            this.characters[position--] = (char)('0' - (rest % 10));
            digitsWritten++;
            rest /= 10;
        } while (rest != 0);
        this.length += totalCharacters;
        return this;
    }

    public bool GetIsEmpty()
    {
        return this.length == 0;
    }

    /// <summary>
    /// True when this buffer holds exactly the same characters as Other.
    /// </summary>
    public bool GetIsSameAs(ZenmevelCharacterBuffer Other)
    {
        if (Other.length != this.length)
            return false;
        for (int i = 0; i < this.length; i++)
        {
            if (Other.characters[i] != this.characters[i])
                return false;
        }
        return true;
    }

    public override string ToString()
    {
        return new string(this.characters, 0, this.length);
    }
}
