// Stand-in for the Unity engine (not the engine itself): see the README's section on stubs/.
// GUIStyle, GUIStyleState, GUISkin and GUIContent. There are no fonts: text is measured with a
// fixed-pitch model, each character ceil(0.6 * fontSize) pixels wide and each line
// ceil(1.25 * fontSize) pixels high (fontSize 12 unless the host sets another).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUIContent
    {
        public string text = string.Empty;
    }

    public sealed class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public sealed class GUIStyle
    {
        public string name = string.Empty;
        public int fontSize = 12;
        private readonly GUIStyleState normalState = new GUIStyleState();

        public GUIStyleState normal
        {
            get { return this.normalState; }
        }

        private int CharWidth
        {
            get { return (int)Math.Ceiling(0.6 * this.fontSize); }
        }

        private int LineHeight
        {
            get { return (int)Math.Ceiling(1.25 * this.fontSize); }
        }

        /// <summary>Size of the text unwrapped: its longest line by its number of lines.</summary>
        public Vector2 CalcSize(GUIContent content)
        {
            string[] lines = Lines(content);
            int longest = 0;
            foreach (string line in lines)
                longest = Math.Max(longest, line.Length);
            return new Vector2(longest * this.CharWidth, lines.Length * this.LineHeight);
        }

        /// <summary>Height of the text wrapped at word breaks to fit Width.</summary>
        public float CalcHeight(GUIContent content, float width)
        {
            int perLine = Math.Max(1, (int)(width / this.CharWidth));
            int count = 0;
            foreach (string line in Lines(content))
                count += WrappedLineCount(line, perLine);
            return count * this.LineHeight;
        }

        private static string[] Lines(GUIContent content)
        {
            string text = content == null || content.text == null ? string.Empty : content.text;
            return text.Replace("\r\n", "\n").Split('\n');
        }

        private static int WrappedLineCount(string line, int perLine)
        {
            int count = 1;
            int used = 0;
            foreach (string word in line.Split(' '))
            {
                int length = word.Length;
                int needed = used == 0 ? length : used + 1 + length;
                if (needed <= perLine)
                {
                    used = needed;
                    continue;
                }
                if (used > 0)
                {
                    count++;
                    used = 0;
                }
                // A word longer than a line is broken across lines.
                while (length > perLine)
                {
                    count++;
                    length -= perLine;
                }
                used = length;
            }
            return count;
        }
    }

    /// <summary>The set of styles in use (GUI.skin); the host fills customStyles.</summary>
    public sealed class GUISkin : Object
    {
        public GUIStyle button = new GUIStyle();
        public GUIStyle[] customStyles = new GUIStyle[0];
    }
}
