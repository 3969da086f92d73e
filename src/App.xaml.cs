using System.Windows;

namespace LicenseServerControlPanel {
    /// <summary>
    /// The program: starts one application controller
    /// </summary>
    public partial class App : Application {
        private void OnStartup(object sender, StartupEventArgs e) {
            new ApplicationController().StartApplication();
        }
    }
}
