// Stand-in for NGUI's Localization, with the game's own additions (LoadDictionatyWithBundle,
// GetWithEngLanguage).
//
// File format (the TextAsset that Game_System_Manager hands to LoadDictionatyWithBundle, shipped
// as Assets/Resources/Load_Resource_Localization.csv): plain CSV, UTF-8.
//   - First row: KEY, then one column per language, named as the scripts set Localization.language:
//       KEY,ENGLISH,THAI
//   - Every other row: the key, then its text in each language, in the header's order.
//   - A field holding a comma, a double quote or a line break is put in double quotes, with each
//     double quote inside doubled (""). Blank lines are skipped; a missing or empty cell has no text.
// Get(key) returns the text in the current language, else the key itself. Until a language is set,
// the first language column is current. GetWithEngLanguage(key) reads the ENGLISH column.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    private static readonly Dictionary<string, string[]> entries = new Dictionary<string, string[]>();
    private static string[] languages = new string[0];
    private static string currentLanguage;

    public static string language
    {
        get
        {
            if (string.IsNullOrEmpty(currentLanguage) && languages.Length > 0)
            {
                return languages[0];
            }
            return currentLanguage;
        }
        set { currentLanguage = value; }
    }

    public static void LoadDictionatyWithBundle(TextAsset asset)
    {
        entries.Clear();
        languages = new string[0];
        if (asset == null)
        {
            return;
        }
        List<List<string>> rows = ReadCsv(asset.text);
        if (rows.Count == 0)
        {
            return;
        }
        languages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
        for (int i = 1; i < rows.Count; i++)
        {
            List<string> row = rows[i];
            if (row.Count == 0 || string.IsNullOrEmpty(row[0]))
            {
                continue;
            }
            string[] values = new string[languages.Length];
            for (int j = 0; j < values.Length && j + 1 < row.Count; j++)
            {
                values[j] = row[j + 1];
            }
            entries[row[0]] = values;
        }
    }

    public static bool Exists(string key)
    {
        return key != null && entries.ContainsKey(key);
    }

    public static string Get(string key)
    {
        return GetIn(language, key);
    }

    public static string GetWithEngLanguage(string key)
    {
        return GetIn("ENGLISH", key);
    }

    private static string GetIn(string lang, string key)
    {
        string[] values;
        int index = System.Array.IndexOf(languages, lang);
        if (key != null && index >= 0 && entries.TryGetValue(key, out values) && !string.IsNullOrEmpty(values[index]))
        {
            return values[index];
        }
        return key;
    }

    private static List<List<string>> ReadCsv(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder field = new StringBuilder();
        bool quoted = false;
        bool any = false;
        text = text ?? string.Empty;
        if (text.Length > 0 && text[0] == '\uFEFF')
        {
            text = text.Substring(1);
        }
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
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
                any = true;
            }
            else if (c == ',')
            {
                row.Add(field.ToString());
                field.Length = 0;
                any = true;
            }
            else if (c == '\n' || c == '\r')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                {
                    i++;
                }
                if (any || field.Length > 0)
                {
                    row.Add(field.ToString());
                    rows.Add(row);
                }
                row = new List<string>();
                field.Length = 0;
                any = false;
            }
            else
            {
                field.Append(c);
                any = true;
            }
        }
        if (any || field.Length > 0)
        {
            row.Add(field.ToString());
            rows.Add(row);
        }
        return rows;
    }
}
