namespace CsvPeek.App;

/// <summary>
/// The application defaults that net48 has, applied by <c>Program.Main</c> before the first form.
/// </summary>
internal static class ApplicationConfiguration
{
    public static void Initialize()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
    }
}
