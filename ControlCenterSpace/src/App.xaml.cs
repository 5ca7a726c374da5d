namespace ControlCenterSpace
{
     public partial class App : System.Windows.Application
    {
        /// <summary>
        /// The window builds itself in code. A second start closes its window in the constructor, after bringing
        /// the first one to the front (check_reload); a closed window cannot be shown, and that start ends.
        /// </summary>
        private void Application_Startup(object sender, System.Windows.StartupEventArgs e)
        {
            MainWindow window = new MainWindow();
            if (Windows.Count > 0)
            {
                window.Show();
            }
            else
            {
                Shutdown();
            }
        }
    }
}
