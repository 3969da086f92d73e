using System.Windows;

namespace LicenseServerControlPanel.View {
    /// <summary>
    /// The one window: shows the current screen's view model
    /// </summary>
    public partial class MainWindow : Window {
        /// <summary>
        /// Initializes a new instance of the <see cref="MainWindow"/> class.
        /// </summary>
        public MainWindow() {
            InitializeComponent();
        }
    }
}
