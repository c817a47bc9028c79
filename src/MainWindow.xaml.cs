/*
 * Builds the launcher window. Construction reads the update feed and the BYOND build listing,
 * shows both beside the launcher version, and fills the server grid from the scraped game list.
 * The hub button hands off to the browser-driven grab.
 */
using System.Windows;

namespace byond2exe
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            UpdateController updateController = new UpdateController();
            UpdateModel update = updateController.CheckForUpdate(updateController.UpdateURL);
            VersionText.Text = "Launcher " + updateController.LauncherVersion + ", latest " + update.LatestVersion
                + ", newest build " + UpdateController.CheckForByondUpdate(UpdateController.LatestBYOND);
            ServerGrid.ItemsSource = ServerManager.GrabServers();
        }

        private void OpenHub_Click(object sender, RoutedEventArgs e)
        {
            ServerManager.GrabServersFromSelenium();
        }
    }
}
