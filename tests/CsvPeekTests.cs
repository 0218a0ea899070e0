/*
 * Checks the CSV profiling pipeline end to end: each test writes CSV text to a fresh temp file,
 * profiles it with ColumnProfiler, and checks inferred types, null and distinct counts, numeric
 * statistics, and the Markdown and plain-text reports built from that profile.
 */
using CsvPeek.Core;
using CsvPeek.Reporting;
using Xunit;

namespace CsvPeek.Tests;

public class CsvPeekTests
{
    // Semicolon-separated: Integer, Decimal (one blank cell), Boolean, DateTime and Text columns,
    // and a short last row.
    private const string Sample =
        "Id;Price;Active;Joined;Name\n" +
        "2;1.5;yes;2024-01-05;Alice\n" +
        "4;2.5;no;2024-02-10;alice\n" +
        "4;3;Y;2024-03-15;Bob\n" +
        "4;;n;2024-04-20;Carol\n" +
        "5;4.5;YES;2024-05-25;Dave\n" +
        "5;5.5;no;2024-06-30;Eve\n" +
        "7;6.5;Y;2024-07-04;Frank\n" +
        "9\n";

    private static string WriteCsv(string content)
    {
        // A new directory per call lets every file be named data.csv without collisions, which the
        // Markdown title assertion relies on.
        var dir = Path.Combine(Path.GetTempPath(), "csvpeek-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        var path = Path.Combine(dir, "data.csv");
        File.WriteAllText(path, content);
        return path;
    }

    private static DatasetProfile ProfileSample() => new ColumnProfiler().Profile(WriteCsv(Sample));

    [Fact]
    public void ProfilesEveryColumn()
    {
        var p = ProfileSample();

        // Eight rows includes the short last row "9", whose missing cells count as nulls; Price
        // gets two nulls, and every later column gets one.
        Assert.Equal(8, p.RowCount);
        Assert.False(p.Truncated);
        Assert.Equal(new[] { "Id", "Price", "Active", "Joined", "Name" }, p.Columns.Select(c => c.Name));
        Assert.Equal(
            new[] { ColumnType.Integer, ColumnType.Decimal, ColumnType.Boolean, ColumnType.DateTime, ColumnType.Text },
            p.Columns.Select(c => c.InferredType));
        Assert.Equal(new[] { 0, 2, 1, 1, 1 }, p.Columns.Select(c => c.NullCount));
        // Active holds yes, no, Y, n and YES, so an expected four means case is ignored; Name
        // gives six because Alice and alice merge.
        Assert.Equal(4, p.Columns[2].DistinctCount);
        Assert.Equal(6, p.Columns[4].DistinctCount);
        Assert.Equal("Alice", p.Columns[4].SampleValue);

        var id = p.Columns[0];
        Assert.Equal(2, id.Min);
        Assert.Equal(9, id.Max);
        // Id values 2,4,4,4,5,5,7,9 sum to 40, so the mean is 5; the squared deviations sum to 32,
        // and 32/8 = 4 gives SD 2, so the SD divides by the row count.
        Assert.Equal(5, id.Mean);
        Assert.Equal(2, id.StdDev);
        Assert.Null(p.Columns[4].Mean);
    }

    [Fact]
    public void MarkdownReportHasTitleRowsAndTruncatedMark()
    {
        var p = ProfileSample();
        var md = new MarkdownReporter().Generate(p);

        Assert.StartsWith("# Dataset Profile: data.csv", md);
        Assert.Contains("| 1 | Id | Integer | 0 | 0.0% | 5 | 2.000 | 9.000 | 5.000 | 2.000 |", md);
        // Non-numeric columns show dashes for all four statistics; 1 null in 8 rows is 12.5%.
        Assert.Contains("| 5 | Name | Text | 1 | 12.5% | 6 | — | — | — | — |", md);
        Assert.DoesNotContain("*(truncated)*", md);

        // The reporter reads Truncated straight from the profile, so setting it here is enough.
        p.Truncated = true;
        Assert.Contains("- **Rows analysed:** 8 *(truncated)*", new MarkdownReporter().Generate(p));
    }

    [Fact]
    public void TextReportShowsNumericLinesOnlyForNumericColumns()
    {
        var text = new TextReporter().Generate(ProfileSample()).Replace("\r\n", "\n");

        Assert.Contains("[1] Id\n    Type      : Integer\n    Nulls     : 0 (0.0%)\n    Distinct  : 5\n" +
                        "    Min/Max   : 2.000 / 9.000\n    Mean/SD   : 5.000 / 2.000\n    Sample    : 2\n", text);
        Assert.Contains("[5] Name\n    Type      : Text\n    Nulls     : 1 (12.5%)\n    Distinct  : 6\n" +
                        "    Sample    : Alice\n", text);
    }

    [Fact]
    public void LoaderRejectsMissingAndEmptyFilesAndCapsRows()
    {
        Assert.Throws<FileNotFoundException>(() => new ColumnProfiler().Profile(Path.Combine(Path.GetTempPath(), "no-such-csvpeek.csv")));
        Assert.Throws<InvalidDataException>(() => new ColumnProfiler().Profile(WriteCsv("")));

        var path = WriteCsv("A,B\n1,2\n3,4\n");
        // A cap equal to the row count is not truncation; only a cap below it sets Truncated.
        var atCap = new CsvLoader().Load(path, 2);
        Assert.Equal(2, atCap.Rows.Count);
        Assert.False(atCap.Truncated);
        var overCap = new CsvLoader().Load(path, 1);
        Assert.Single(overCap.Rows);
        Assert.True(overCap.Truncated);
    }

    [Fact]
    public void InfersTypesAndNamesBlankHeaders()
    {
        // The empty second header becomes Column2, by its 1-based position; quoted "1,234" and
        // "(5)" still infer Decimal, while 1 and 0 infer Integer.
        var p = new ColumnProfiler().Profile(WriteCsv("Amount,,Flag,Blank\n\"1,234\",x,1,\n(5),y,0,\n"));

        Assert.Equal("Column2", p.Columns[1].Name);
        Assert.Equal(ColumnType.Decimal, p.Columns[0].InferredType);
        Assert.Equal(ColumnType.Integer, p.Columns[2].InferredType);
        var blank = p.Columns[3];
        // A column with no values is Empty, counts each blank cell as null, and has no statistics.
        Assert.Equal(ColumnType.Empty, blank.InferredType);
        Assert.Equal(2, blank.NullCount);
        Assert.Null(blank.Min);
        Assert.Null(blank.Mean);
    }
}
