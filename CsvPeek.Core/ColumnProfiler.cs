/*
 * Profiles each column of a CSV file by loading it through CsvLoader and then passing once per
 * header over the loaded rows. For each column it counts blanks and distinct values, infers a type
 * from a leading sample of the non-blank values, and adds min, max, mean and standard deviation
 * only for numeric columns. The dataset profile records the row count, the truncation flag from
 * loading and the elapsed time.
 */
using System.Globalization;

namespace CsvPeek.Core;

/// <summary>
/// Computes per-column statistics and a best-effort type inference for a CSV file.
/// Type inference deliberately only looks at a sample of rows to keep profiling fast
/// on wide / large files — it is an estimate, not an exact scan.
/// </summary>
public class ColumnProfiler
{
    private const int TypeSampleSize = 1000;

    public DatasetProfile Profile(string path)
    {
        var sw = System.Diagnostics.Stopwatch.StartNew();

        // The load is capped at CsvLoader.DefaultMaxRows, so RowCount and all column statistics
        // cover only the rows that were loaded.
        var (headers, rows, truncated) = new CsvLoader().Load(path);

        var profile = new DatasetProfile
        {
            FilePath = path,
            FileSizeBytes = new FileInfo(path).Length,
            RowCount = rows.Count,
            Truncated = truncated,
            ProfiledAtUtc = DateTime.UtcNow
        };

        // Columns are driven by the header count, so a field beyond the last header in a data row
        // is never profiled.
        for (int i = 0; i < headers.Count; i++)
        {
            profile.Columns.Add(ProfileColumn(headers[i], i, rows));
        }

        sw.Stop();
        profile.ProfilingDuration = sw.Elapsed;
        return profile;
    }

    private ColumnProfile ProfileColumn(string name, int index, List<string[]> rows)
    {
        var values = new List<string>(rows.Count);
        int nulls = 0;

        foreach (var row in rows)
        {
            // A row shorter than the header row counts as a null for the missing columns.
            var raw = index < row.Length ? row[index] : null;
            if (string.IsNullOrWhiteSpace(raw))
            {
                nulls++;
            }
            else
            {
                values.Add(raw.Trim());
            }
        }

        var profile = new ColumnProfile
        {
            Index = index,
            Name = name,
            TotalCount = rows.Count,
            NullCount = nulls,
            DistinctCount = values.Distinct(StringComparer.OrdinalIgnoreCase).Count(),
            SampleValue = values.Count > 0 ? values[0] : string.Empty,
            InferredType = InferType(values)
        };

        if (profile.InferredType is ColumnType.Integer or ColumnType.Decimal)
        {
            ComputeNumericStats(profile, values);
        }

        return profile;
    }

    private static void ComputeNumericStats(ColumnProfile column, List<string> values)
    {
        var numbers = new List<double>(values.Count);
        foreach (var v in values)
        {
            // Values after the type sample that do not parse as numbers are skipped rather than
            // failing the stats.
            if (double.TryParse(v, NumberStyles.Any, CultureInfo.InvariantCulture, out var d))
            {
                numbers.Add(d);
            }
        }

        if (numbers.Count == 0)
        {
            return;
        }

        column.Min = numbers.Min();
        column.Max = numbers.Max();
        column.Mean = numbers.Average();

        double mean = column.Mean.Value;
        double sumSq = 0;
        foreach (var n in numbers)
        {
            sumSq += (n - mean) * (n - mean);
        }
        // This is the population deviation because it divides by N; for 2 and 4 the mean is 3,
        // sumSq is 2, and the result is sqrt(2/2) = 1.
        column.StdDev = Math.Sqrt(sumSq / numbers.Count);
    }

    private static ColumnType InferType(List<string> values)
    {
        if (values.Count == 0)
        {
            return ColumnType.Empty;
        }

        // Only the first 1000 non-blank values decide the type.
        var sample = values.Count > TypeSampleSize
            ? values.GetRange(0, TypeSampleSize)
            : values;

        // The checks run from narrowest to widest, so order matters: "1" and "0" become Integer
        // before the Boolean check, "1.5" fails long parsing and becomes Decimal, and "true" is
        // Boolean before any date parse.
        if (sample.All(v => long.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out _)))
        {
            return ColumnType.Integer;
        }

        if (sample.All(v => double.TryParse(v, NumberStyles.Any, CultureInfo.InvariantCulture, out _)))
        {
            return ColumnType.Decimal;
        }

        if (sample.All(IsBooleanLike))
        {
            return ColumnType.Boolean;
        }

        if (sample.All(v => DateTime.TryParse(v, CultureInfo.InvariantCulture, DateTimeStyles.None, out _)))
        {
            return ColumnType.DateTime;
        }

        return ColumnType.Text;
    }

    private static bool IsBooleanLike(string v)
    {
        if (bool.TryParse(v, out _))
        {
            return true;
        }

        // These extra tokens are accepted alongside "true" and "false" in any case.
        return v.Equals("yes", StringComparison.OrdinalIgnoreCase)
            || v.Equals("no", StringComparison.OrdinalIgnoreCase)
            || v.Equals("y", StringComparison.OrdinalIgnoreCase)
            || v.Equals("n", StringComparison.OrdinalIgnoreCase);
    }
}
