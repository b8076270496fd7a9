/*
 * Splits one CSV line into fields in a single pass, with a flag telling whether the scan is inside
 * quotes, so that commas there are kept as text.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Splits one CSV line into columns. A quoted field is kept whole (commas included, quotes
/// dropped), and "" inside quotes is a literal quote.
/// </summary>
public static class CSVReader
{
    public static string[] SplitCsvLine(string line)
    {
        List<string> kColumns = new List<string>();
        // A null line gives zero columns, while an empty string gives one empty column.
        if (line == null)
        {
            return kColumns.ToArray();
        }
        StringBuilder kField = new StringBuilder();
        bool bQuoted = false;
        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];
            if (bQuoted)
            {
                if (c != '"')
                {
                    kField.Append(c);
                }
                else if (i + 1 < line.Length && line[i + 1] == '"')
                {
                    kField.Append('"');
                    i++;
                }
                else
                {
                    bQuoted = false;
                }
            }
            else if (c == '"')
            {
                // A quote opens quoted mode anywhere in a field, so a"b,c"d yields the single
                // field ab,cd.
                bQuoted = true;
            }
            else if (c == ',')
            {
                kColumns.Add(kField.ToString());
                kField.Length = 0;
            }
            else
            {
                kField.Append(c);
            }
        }
        // The last field is always added, so "a," gives "a" followed by an empty field.
        kColumns.Add(kField.ToString());
        return kColumns.ToArray();
    }
}
