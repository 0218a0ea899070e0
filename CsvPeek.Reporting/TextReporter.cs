/*
 * Renders a DatasetProfile as a plain-text report: a header with file, row and column counts
 * between 70-character rules, then one indented block per column in profile order.
 */
using System.Text;
using CsvPeek.Core;

namespace CsvPeek.Reporting;

public class TextReporter
{
    public string Generate(DatasetProfile profile)
    {
        // Invariant culture keeps numbers locale-independent, so 1234567 rows always print as
        // "1,234,567".
        var inv = System.Globalization.CultureInfo.InvariantCulture;
        var sb = new StringBuilder();

        sb.AppendLine("CSVPEEK DATASET PROFILE");
        sb.AppendLine(new string('=', 70));
        sb.AppendLine($"File    : {profile.FileName}");
        sb.AppendLine($"Rows    : {profile.RowCount.ToString("N0", inv)}");
        sb.AppendLine($"Columns : {profile.ColumnCount}");
        sb.AppendLine(new string('=', 70));
        sb.AppendLine();

        foreach (var col in profile.Columns)
        {
            // Index is zero-based, so the first column prints as [1].
            sb.AppendLine($"[{col.Index + 1}] {col.Name}");
            sb.AppendLine($"    Type      : {col.InferredType}");
            sb.AppendLine($"    Nulls     : {col.NullCount} ({col.NullPercentage.ToString("N1", inv)}%)");
            sb.AppendLine($"    Distinct  : {col.DistinctCount}");
            // Without a Mean, both statistic lines are skipped; otherwise a null Min, Max or
            // StdDev prints as empty text.
            if (col.Mean.HasValue)
            {
                sb.AppendLine($"    Min/Max   : {col.Min?.ToString("N3", inv)} / {col.Max?.ToString("N3", inv)}");
                sb.AppendLine($"    Mean/SD   : {col.Mean?.ToString("N3", inv)} / {col.StdDev?.ToString("N3", inv)}");
            }
            sb.AppendLine($"    Sample    : {col.SampleValue}");
            sb.AppendLine();
        }

        return sb.ToString();
    }
}
