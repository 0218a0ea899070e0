/*
 * Lets a user pick a CSV file, profiles it with ColumnProfiler, shows per-column statistics in a
 * read-only grid under a one-line summary, and saves the profile as a Markdown or text report. The
 * latest profile is kept in _profile and is shared by the grid fill and both export handlers. The
 * export buttons start disabled and are enabled only after a successful profile, which is why the
 * export lambdas dereference _profile with the null-forgiving operator.
 */
using System.Globalization;
using CsvPeek.Core;
using CsvPeek.Reporting;

namespace CsvPeek.App;

public class MainForm : Form
{
    /// <summary>
    /// Null until the first successful profile. If a later profile attempt throws, this keeps the
    /// earlier profile, because it is assigned only after Profile returns.
    /// </summary>
    private DatasetProfile? _profile;
    private readonly DataGridView _grid = new();
    private readonly StatusStrip _status = new();
    private readonly ToolStripStatusLabel _statusLabel = new();
    private readonly Label _summary = new();
    private readonly Button _openButton = new();
    private readonly Button _exportMdButton = new();
    private readonly Button _exportTxtButton = new();

    public MainForm()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        Text = "CsvPeek — CSV Dataset Profiler";
        Width = 1100;
        Height = 650;
        StartPosition = FormStartPosition.CenterScreen;
        MinimumSize = new Size(800, 450);

        var toolbar = new Panel
        {
            Dock = DockStyle.Top,
            Height = 48,
            Padding = new Padding(8)
        };

        _openButton.Text = "Open CSV…";
        _openButton.Width = 110;
        _openButton.Height = 30;
        _openButton.Left = 8;
        _openButton.Top = 8;
        _openButton.Click += OnOpenClicked;

        _exportMdButton.Text = "Export Markdown";
        _exportMdButton.Width = 140;
        _exportMdButton.Height = 30;
        _exportMdButton.Left = 126;
        _exportMdButton.Top = 8;
        _exportMdButton.Enabled = false;
        _exportMdButton.Click += (_, _) => Export(new MarkdownReporter().Generate(_profile!), "Markdown|*.md");

        _exportTxtButton.Text = "Export Text";
        _exportTxtButton.Width = 110;
        _exportTxtButton.Height = 30;
        _exportTxtButton.Left = 274;
        _exportTxtButton.Top = 8;
        _exportTxtButton.Enabled = false;
        _exportTxtButton.Click += (_, _) => Export(new TextReporter().Generate(_profile!), "Text|*.txt");

        toolbar.Controls.AddRange(new Control[] { _openButton, _exportMdButton, _exportTxtButton });

        _summary.Dock = DockStyle.Top;
        _summary.Height = 44;
        _summary.Padding = new Padding(10, 6, 10, 6);
        _summary.Text = "No dataset loaded. Click \"Open CSV…\" to begin.";

        _grid.Dock = DockStyle.Fill;
        _grid.ReadOnly = true;
        _grid.AllowUserToAddRows = false;
        _grid.AllowUserToDeleteRows = false;
        _grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        _grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        _grid.RowHeadersVisible = false;

        _status.Items.Add(_statusLabel);
        _statusLabel.Text = "Ready";

        Controls.Add(_grid);
        Controls.Add(_summary);
        Controls.Add(toolbar);
        Controls.Add(_status);
    }

    private void OnOpenClicked(object? sender, EventArgs e)
    {
        using var dlg = new OpenFileDialog
        {
            Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*",
            Title = "Select a CSV file to profile"
        };

        if (dlg.ShowDialog() != DialogResult.OK)
        {
            return;
        }

        try
        {
            Cursor = Cursors.WaitCursor;
            _statusLabel.Text = "Profiling…";
            // Lets the wait cursor and the status text repaint before profiling blocks the UI
            // thread.
            Application.DoEvents();

            _profile = new ColumnProfiler().Profile(dlg.FileName);
            PopulateGrid(_profile);

            _exportMdButton.Enabled = true;
            _exportTxtButton.Enabled = true;
            _statusLabel.Text = $"Profiled in {_profile.ProfilingDuration.TotalMilliseconds:N0} ms";
        }
        catch (Exception ex)
        {
            MessageBox.Show(this, ex.Message, "Could not profile file", MessageBoxButtons.OK, MessageBoxIcon.Error);
            _statusLabel.Text = "Failed";
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    private void PopulateGrid(DatasetProfile profile)
    {
        var ci = CultureInfo.InvariantCulture;
        var table = new System.Data.DataTable();
        table.Columns.Add("#", typeof(int));
        table.Columns.Add("Column", typeof(string));
        table.Columns.Add("Type", typeof(string));
        table.Columns.Add("Nulls", typeof(string));
        table.Columns.Add("Distinct", typeof(string));
        table.Columns.Add("Min", typeof(string));
        table.Columns.Add("Max", typeof(string));
        table.Columns.Add("Mean", typeof(string));
        table.Columns.Add("Std Dev", typeof(string));
        table.Columns.Add("Sample", typeof(string));

        foreach (var c in profile.Columns)
        {
            // The index is shown one-based, so index 0 appears as 1. Statistics without a value
            // show a dash, and numbers use invariant formatting, so 1234.5 becomes "1,234.500".
            table.Rows.Add(
                c.Index + 1,
                c.Name,
                c.InferredType.ToString(),
                $"{c.NullCount} ({c.NullPercentage.ToString("N1", ci)}%)",
                c.DistinctCount.ToString("N0", ci),
                c.Min?.ToString("N3", ci) ?? "—",
                c.Max?.ToString("N3", ci) ?? "—",
                c.Mean?.ToString("N3", ci) ?? "—",
                c.StdDev?.ToString("N3", ci) ?? "—",
                c.SampleValue);
        }

        _grid.DataSource = table;
        // A note is appended when the profiler stopped at its row limit.
        _summary.Text = $"{profile.FileName}  •  {profile.RowCount:N0} rows  •  {profile.ColumnCount} columns  •  {profile.FileSizeKb:N1} KB" +
                        (profile.Truncated ? "  •  (row limit reached)" : "");
    }

    private void Export(string content, string filter)
    {
        // The suggested name is the source name without its extension plus "-profile", so
        // sales.csv becomes sales-profile.
        using var dlg = new SaveFileDialog
        {
            Filter = filter,
            FileName = Path.GetFileNameWithoutExtension(_profile!.FileName) + "-profile"
        };

        if (dlg.ShowDialog() != DialogResult.OK)
        {
            return;
        }

        // Any existing file at the chosen path is replaced.
        File.WriteAllText(dlg.FileName, content);
        _statusLabel.Text = $"Exported to {Path.GetFileName(dlg.FileName)}";
    }
}
