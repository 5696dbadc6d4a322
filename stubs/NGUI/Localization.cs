// Stand-in for the NGUI toolkit's Localization: reads the game's Localization.csv (a header row
// "KEY,<language>,<language>..." and then one row a key, values in quotes where they hold commas)
// from the program's folder, and gives a key's text in the current language, or the key itself
// when the file has no such key. The current language is kept in the engine's PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class Localization
{
    private static string[] languages;
    private static Dictionary<string, string[]> rows;

    public static string language
    {
        get
        {
            Load();
            return PlayerPrefs.GetString("Language", languages[0]);
        }
        set
        {
            PlayerPrefs.SetString("Language", value);
            PlayerPrefs.Save();
        }
    }

    public static string Get(string key)
    {
        Load();
        int column = Math.Max(0, Array.IndexOf(languages, language));
        return rows.TryGetValue(key, out string[] values) && column < values.Length && values[column] != string.Empty ? values[column] : key;
    }

    private static void Load()
    {
        if (rows != null)
        {
            return;
        }
        rows = new Dictionary<string, string[]>();
        string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Localization.csv"));
        List<string> header = Split(lines[0]);
        languages = header.GetRange(1, header.Count - 1).ToArray();
        for (int i = 1; i < lines.Length; i++)
        {
            List<string> fields = Split(lines[i]);
            if (fields.Count > 1)
            {
                rows[fields[0]] = fields.GetRange(1, fields.Count - 1).ToArray();
            }
        }
    }

    private static List<string> Split(string line)
    {
        var fields = new List<string>();
        var field = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];
            if (quoted)
            {
                if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                {
                    field.Append('"');
                    i++;
                }
                else if (c == '"')
                {
                    quoted = false;
                }
                else
                {
                    field.Append(c);
                }
            }
            else if (c == '"')
            {
                quoted = true;
            }
            else if (c == ',')
            {
                fields.Add(field.ToString());
                field.Clear();
            }
            else
            {
                field.Append(c);
            }
        }
        fields.Add(field.ToString());
        return fields;
    }
}
