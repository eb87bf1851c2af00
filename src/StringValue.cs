/// <summary>
/// Pairs display text and an optional image with an arbitrary value object; Empty holds blank text,
/// no image and a null value.
/// </summary>
public class StringValue
{
    public GameImage Image;
    public string Text = string.Empty;
    public object Value;

    public StringValue(GameImage Image, string Text, object Value)
    {
        this.Image = Image;
        this.Text = Text;
        this.Value = Value;
    }

    public StringValue(string Text, object Value)
    {
        this.Text = Text;
        this.Value = Value;
    }

    public static StringValue Empty = new StringValue(string.Empty, null);
}
