/*
 * Pairs an integer value with display text; ToString returns the text for list display.
 */
using UnityEngine;

public class DropdownText
{

    public int Value;
    public string Text;

    public DropdownText(int Value, string Text)
    {
        this.Value = Value;
        this.Text = Text;
    }

    public override string ToString()
    {
        return Text;
    }
}
