/*
 * Holds the results that ColumnProfiler fills in: one ColumnProfile per column, collected in a
 * DatasetProfile with file metadata.
 */
namespace CsvPeek.Core;

public enum ColumnType
{
    Empty,
    Integer,
    Decimal,
    DateTime,
    Boolean,
    Text
}

public class ColumnProfile
{
    public int Index { get; set; }
    public string Name { get; set; } = string.Empty;
    public ColumnType InferredType { get; set; }
    public int TotalCount { get; set; }
    public int NullCount { get; set; }
    /// <summary>
    /// Gives a percentage from 0 to 100, so 5 nulls in 20 rows gives 25. It returns 0 when there
    /// are no rows, to avoid dividing by zero.
    /// </summary>
    public double NullPercentage => TotalCount == 0 ? 0 : (double)NullCount / TotalCount * 100;
    public int DistinctCount { get; set; }
    public string SampleValue { get; set; } = string.Empty;

    // Only populated for numeric columns.
    public double? Min { get; set; }
    /// <summary>
    /// These stay null when no value in the column parses as a number.
    /// </summary>
    public double? Max { get; set; }
    public double? Mean { get; set; }
    public double? StdDev { get; set; }
}

public class DatasetProfile
{
    public string FilePath { get; set; } = string.Empty;
    public string FileName => Path.GetFileName(FilePath);
    public long FileSizeBytes { get; set; }
    public int RowCount { get; set; }
    public bool Truncated { get; set; }       // true if we hit the row cap while loading
    public DateTime ProfiledAtUtc { get; set; }
    public TimeSpan ProfilingDuration { get; set; }

    public List<ColumnProfile> Columns { get; } = new();
    public int ColumnCount => Columns.Count;

    /// <summary>
    /// Uses 1024 bytes per KB, so 1536 bytes gives 1.5.
    /// </summary>
    public double FileSizeKb => FileSizeBytes / 1024.0;
}
