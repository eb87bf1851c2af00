/*
 * Queues text labels during a frame and draws them later in one pass, reusing pooled instances.
 * Callers run ResetUsage, then GetNextFree and SetTextToDisplay for each label, then RenderAll.
 * RenderAll has to run while Unity GUI drawing is active, since GUI.Box and GUI.Label are
 * immediate-mode calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class DelayedGUIText
{
    public int DelayedIndex;
    public DelayedGUIText(int DelayedIndex)
    {
        this.DelayedIndex = DelayedIndex;
    }

    private static int lastUsedIndex = -1;
    private static List<DelayedGUIText> baseList = new List<DelayedGUIText>();
    public static void ResetUsage()
    {
        lastUsedIndex = -1;
    }

    /// <summary>
    /// Hands out the next pooled entry and grows the list only when more entries are needed than
    /// any earlier frame used. A reused entry keeps its old values until SetTextToDisplay
    /// overwrites them.
    /// </summary>
    public static DelayedGUIText GetNextFree()
    {
        lastUsedIndex++;
        if (lastUsedIndex >= baseList.Count)
        {
            DelayedGUIText toReturn = new DelayedGUIText(lastUsedIndex);
            baseList.Add(toReturn);
        }

        return baseList[lastUsedIndex];
    }

    public static void RenderAll()
    {
        // While the minimap is being drawn nothing is shown, and the queued labels stay until the
        // next ResetUsage.
        if (Game.Instance.IsDrawingMinimap)
            return;

        DelayedGUIText Cur;
        for (int i = 0; i <= lastUsedIndex; i++)
        {
            Cur = baseList[i];
            Cur.Render();
        }
    }

    private string Text;
    private int X;
    private int Y;
    private float Width;
    private float Height;
    private Color TextColor;
    private FontType Type;
    private int GUIStyleIndex = -1;

    public void SetTextToDisplay(string Text, int X, int Y, float Width, float Height, Color TextColor, FontType Type, int GUIStyleIndex)
    {
        this.Text = Text;
        this.X = X;
        this.Y = Y;
        this.Width = Width;
        this.Height = Height;
        this.TextColor = TextColor;
        this.Type = Type;
        this.GUIStyleIndex = GUIStyleIndex;
    }

    public void Render()
    {
        // A style index above zero adds a background box from the current skin's custom styles,
        // and hides the label while the mouse point lies inside its rectangle. For X 100, Y 50,
        // Width 80, Height 20 the box starts at 96,48 with size 88 by 22.
        if (GUIStyleIndex > 0)
        {
            ZenmevelPoint Point = ZenmevelMouseInput.NonGUIInstance.ScreenPoint;
            if (Point.X < X ||
            Point.Y < Y ||
            Point.X > X + Width ||
            Point.Y > Y + Height)
            {
                GUIStyle ThisStyle;
                ThisStyle = UnityRenderer.GetGUIStyle(Type);

                ThisStyle.normal.textColor = TextColor;
                GUI.Box(new Rect(X - 4, Y - 2, Width + 8, Height + 2), string.Empty, MainCameraLogic.Instance.CurrentSkin.customStyles[GUIStyleIndex]);
                GUI.Label(new Rect(X, Y, Width + 1, Height + 1), Text, ThisStyle);
            }
        }
        else
        {
            GUIStyle ThisStyle;
            ThisStyle = UnityRenderer.GetGUIStyle(Type);

            ThisStyle.normal.textColor = TextColor;
            GUI.Label(new Rect(X, Y, Width + 1, Height + 1), Text, ThisStyle);
        }        
    }
}
