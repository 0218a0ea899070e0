namespace CsvPeek.App
{
    static class Program
    {
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Applies the project-level application defaults before any form is created, so the
            // first window gets them.
            ApplicationConfiguration.Initialize();

            Application.Run(new MainForm());
        }
    }
}
