/*
 * Reads a CSV file into memory as a header list plus raw string rows. The delimiter is detected
 * automatically and every field is trimmed. Loading stops after a row cap and reports whether rows
 * were left unread.
 */
using CsvHelper;
using CsvHelper.Configuration;
using System.Globalization;

namespace CsvPeek.Core;

/// <summary>
/// Loads a CSV file into memory using CsvHelper, with delimiter detection.
/// We cap the number of rows loaded — this is a profiling tool, not a database.
/// </summary>
public class CsvLoader
{
    public const int DefaultMaxRows = 200_000;

    public (List<string> Headers, List<string[]> Rows, bool Truncated) Load(string path, int maxRows = DefaultMaxRows)
    {
        if (!File.Exists(path))
        {
            throw new FileNotFoundException("CSV file not found.", path);
        }

        var config = new CsvConfiguration(CultureInfo.InvariantCulture)
        {
            HasHeaderRecord = true,
            BadDataFound = null,
            MissingFieldFound = null,
            DetectDelimiter = true,
            TrimOptions = TrimOptions.Trim
        };

        var headers = new List<string>();
        var rows = new List<string[]>();
        bool truncated = false;

        using var reader = new StreamReader(path);
        using var parser = new CsvParser(reader, config);

        if (!parser.Read())
        {
            throw new InvalidDataException("The CSV file is empty.");
        }

        var headerRecord = parser.Record ?? Array.Empty<string>();
        for (int i = 0; i < headerRecord.Length; i++)
        {
            var h = headerRecord[i];
            // A blank header gets a positional name, so a blank third header becomes "Column3".
            headers.Add(string.IsNullOrWhiteSpace(h) ? $"Column{i + 1}" : h.Trim());
        }

        while (parser.Read())
        {
            // The cap is checked before a row is added, so Truncated is true only if a row beyond
            // maxRows exists. A file with exactly maxRows data rows is not flagged.
            if (rows.Count >= maxRows)
            {
                truncated = true;
                break;
            }

            var record = parser.Record;
            if (record is not null)
            {
                rows.Add(record);
            }
        }

        return (headers, rows, truncated);
    }
}
