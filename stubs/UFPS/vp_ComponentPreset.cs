/*
 * Stand-in for the UFPS component preset loader: LoadFromResources reads a text asset from
 * Resources and sets the component's public fields from it, one "FieldName value" per line
 * (numbers with a dot; vectors and colours as their numbers apart by spaces or commas, brackets
 * allowed; true or false; enum names; the rest of the line for strings). Empty lines and lines
 * starting with // or # are skipped, as are unknown fields and values that do not parse, with a
 * warning. Without such an asset nothing changes.
 */
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class vp_ComponentPreset
{
    // Returns whether a preset was found and read.
    public static bool LoadFromResources(Component component, string path)
    {
        if (component == null || string.IsNullOrEmpty(path))
            return false;
        TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        if (asset == null || asset.text == null)
            return false;
        foreach (string raw in asset.text.Split('\n'))
        {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("//") || line.StartsWith("#"))
                continue;
            int gap = line.IndexOfAny(new[] { ' ', '\t' });
            string name = gap < 0 ? line : line.Substring(0, gap);
            string text = gap < 0 ? "" : line.Substring(gap + 1).Trim();
            FieldInfo field = component.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public);
            object value;
            if (field == null || field.IsInitOnly || !TryParse(text, field.FieldType, out value))
            {
                Debug.LogWarning("Preset " + path + ": cannot set '" + line + "' on " + component.GetType().Name);
                continue;
            }
            field.SetValue(component, value);
        }
        return true;
    }

    static bool TryParse(string text, Type type, out object value)
    {
        value = null;
        CultureInfo inv = CultureInfo.InvariantCulture;
        if (type == typeof(string))
        {
            value = text.Trim('"');
            return true;
        }
        if (type == typeof(bool))
        {
            bool b;
            bool ok = bool.TryParse(text, out b);
            value = b;
            return ok;
        }
        if (type == typeof(int))
        {
            int i;
            bool ok = int.TryParse(text, NumberStyles.Integer, inv, out i);
            value = i;
            return ok;
        }
        if (type == typeof(float))
        {
            float f;
            bool ok = float.TryParse(text, NumberStyles.Float, inv, out f);
            value = f;
            return ok;
        }
        if (type.IsEnum)
        {
            try
            {
                value = Enum.Parse(type, text, true);
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
        float[] n;
        if (type == typeof(Vector2) && Numbers(text, 2, out n))
            value = new Vector2(n[0], n[1]);
        else if (type == typeof(Vector3) && Numbers(text, 3, out n))
            value = new Vector3(n[0], n[1], n[2]);
        else if (type == typeof(Vector4) && Numbers(text, 4, out n))
            value = new Vector4(n[0], n[1], n[2], n[3]);
        else if (type == typeof(Color) && Numbers(text, 4, out n))
            value = new Color(n[0], n[1], n[2], n[3]);
        return value != null;
    }

    static bool Numbers(string text, int count, out float[] numbers)
    {
        numbers = new float[count];
        string[] parts = text.Trim('(', ')').Split(new[] { ' ', ',', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length != count)
            return false;
        for (int i = 0; i < count; i++)
            if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]))
                return false;
        return true;
    }
}
