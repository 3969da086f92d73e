using LicenseServerControlPanel.View;
using LicenseServerControlPanel.ViewModel;
using System.ComponentModel;
using System.Windows;

namespace LicenseServerControlPanel {
    /// <summary>
    /// Joins the screens: holds the current screen's view model and navigates between them
    /// </summary>
    public class ApplicationController : IApplicationController, INotifyPropertyChanged {
        private BaseViewModel _currentViewModel;

        /// <summary>
        /// Occurs when the current screen changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets the view model of the screen the main window shows.
        /// </summary>
        public BaseViewModel CurrentViewModel {
            get { return _currentViewModel; }
            private set {
                _currentViewModel = value;
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null) {
                    handler(this, new PropertyChangedEventArgs("CurrentViewModel"));
                }
            }
        }

        /// <summary>
        /// Opens the main window and shows the main screen.
        /// </summary>
        public void StartApplication() {
            // WPF types stay inside this method and CloseApplication, so navigation runs without WPF.
            new MainWindow { DataContext = this }.Show();
            this.NavigateToMain();
        }

        /// <summary>
        /// Ends the program.
        /// </summary>
        public void CloseApplication() {
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Shows the active clients.
        /// </summary>
        public void NavigateToActiveClients() {
            this.CurrentViewModel = new ActiveClientsViewModel(this);
        }

        /// <summary>
        /// Shows the main screen.
        /// </summary>
        public void NavigateToMain() {
            this.CurrentViewModel = new MainViewModel(this);
        }

        /// <summary>
        /// Shows the form that specifies the server.
        /// </summary>
        public void NavigateToSpecifyServer() {
            this.CurrentViewModel = new SpecifyServerViewModel(this);
        }

        /// <summary>
        /// Shows the registered licenses.
        /// </summary>
        public void NavigateToRegisteredLicenses() {
            this.CurrentViewModel = new RegisteredLicensesViewModel(this);
        }

        /// <summary>
        /// Shows the license request form, filled with the product and version given.
        /// </summary>
        /// <param name="productName">Name of the product, or null for a new license.</param>
        /// <param name="productVersion">The product version, or null for a new license.</param>
        public void NavigateToRequestLicense(string productName, string productVersion) {
            this.CurrentViewModel = new LicenseRequestViewModel(this) { ProductName = productName, ProductVersion = productVersion };
        }

        /// <summary>
        /// Shows the screen that saves a license request to a file.
        /// </summary>
        /// <param name="productName">Name of the product, which names the file.</param>
        /// <param name="licenseRequest">The license request.</param>
        public void NavigateToSaveLicenseRequest(string productName, string licenseRequest) {
            this.CurrentViewModel = new SaveLicenseRequestViewModel(this, productName, licenseRequest);
        }
    }
}
