/*
 * Stand-in for NGUI's UIFont, the component that holds a bitmap font. Only WrapText is here, kept
 * simple: every character is one unit wide (so on a label it is as many pixels wide as the
 * label's scale, and maxWidth = lineWidth / scale is the number of characters on a line). Lines
 * break at spaces; a word longer than a line is cut. With encoding, NGUI's colour markup ("[RRGGBB]"
 * and "[-]") takes no width.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIFont : MonoBehaviour
{
    // Returns the text with line breaks put in so that no line is wider than maxWidth; a maxWidth
    // of zero or less leaves the lines as they are. multiline 0 keeps only the first line, any
    // other value all of them (the game passes 1 and then types out a text of several lines).
    public string WrapText(string text, float maxWidth, int multiline, bool encoding)
    {
        if (string.IsNullOrEmpty(text))
            return "";
        int width = maxWidth > 0f ? Mathf.Max(1, Mathf.FloorToInt(maxWidth + 1e-4f)) : int.MaxValue;
        var lines = new List<string>();
        foreach (string paragraph in text.Split('\n'))
        {
            var line = new StringBuilder();
            int used = 0;
            bool first = true;
            foreach (string word in paragraph.Split(' '))
            {
                int w = Width(word, encoding);
                if (!first && used + 1 + w <= width)
                {
                    line.Append(' ').Append(word);
                    used += 1 + w;
                    continue;
                }
                if (!first)
                {
                    lines.Add(line.ToString());
                    line.Clear();
                    used = 0;
                }
                first = false;
                // A word wider than a line is cut into pieces of a line each.
                int i = 0;
                while (i < word.Length)
                {
                    int len = MarkupLength(word, i, encoding);
                    if (len == 0 && used == width)
                    {
                        lines.Add(line.ToString());
                        line.Clear();
                        used = 0;
                    }
                    if (len > 0)
                    {
                        line.Append(word, i, len);
                        i += len;
                    }
                    else
                    {
                        line.Append(word[i]);
                        used++;
                        i++;
                    }
                }
            }
            lines.Add(line.ToString());
        }
        if (multiline == 0)
            lines.RemoveRange(1, lines.Count - 1);
        return string.Join("\n", lines);
    }

    static int Width(string word, bool encoding)
    {
        int n = 0;
        for (int i = 0; i < word.Length;)
        {
            int len = MarkupLength(word, i, encoding);
            if (len > 0)
            {
                i += len;
            }
            else
            {
                n++;
                i++;
            }
        }
        return n;
    }

    // The length of the colour markup that starts at i: 8 for "[RRGGBB]", 3 for "[-]", else 0.
    static int MarkupLength(string s, int i, bool encoding)
    {
        if (!encoding || s[i] != '[')
            return 0;
        if (i + 2 < s.Length && s[i + 1] == '-' && s[i + 2] == ']')
            return 3;
        if (i + 7 < s.Length && s[i + 7] == ']')
        {
            for (int k = 1; k <= 6; k++)
                if (!System.Uri.IsHexDigit(s[i + k]))
                    return 0;
            return 8;
        }
        return 0;
    }
}
