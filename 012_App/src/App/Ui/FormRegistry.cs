/*
 * Keeps one shared main form, which callers create first and then reach through FormMain.
 */
namespace App.Ui
{
    public static class FormRegistry
    {
        private static MainForm mainForm;

        public static MainForm FormMain
        {
            get
            {
                return mainForm;
            }
        }

        public static MainForm CreateMainForm()
        {
            // Each call replaces the stored form; FormMain returns null before the first call.
            mainForm = new MainForm();
            return mainForm;
        }
    }
}
