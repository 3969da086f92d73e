/*
 * Start screen model that shows the configured license server, tests whether it answers and offers
 * navigation to the other screens. Server name and port come from RemoteLicenseServer.Current,
 * which the other view models also use, and ConnectToServer writes the ping result into its
 * IsLicenseServerInitialized flag. The licensed-products and active-clients tasks read that same
 * flag in their can-execute checks, so they report true only after a successful ping.
 * IsLicenseServerAvailable mirrors the flag for the view and drives LicenseServerTitle.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using LicenseServerControlPanel.Command;

namespace LicenseServerControlPanel.ViewModel {
    public class MainViewModel : BaseViewModel {
        private string _serverName;
        private int _port;
        private bool _isLicenseServerAvailable;
        private ICommand _navigateToSpecifyServerCommand;
        private ICommand _connectToServerCommand;

        public string ServerName {
            get { return _serverName; }
            set {
                _serverName = value;
                OnPropertyChanged("ServerName");
            }
        }

        public int Port {
            get { return _port; }
            set {
                _port = value;
                OnPropertyChanged("Port");
            }
        }

        public string VersionInfo {
            get;
            private set;
        }

        /// <summary>
        /// The field starts false, so a failed first ping raises no change events and the title
        /// already reads as unreachable.
        /// </summary>
        public bool IsLicenseServerAvailable {
            get { return _isLicenseServerAvailable; }
            set {
                if (_isLicenseServerAvailable != value) {
                    _isLicenseServerAvailable = value;
                    OnPropertyChanged("IsLicenseServerAvailable");
                    // LicenseServerTitle is computed from the same field, so its change is raised
                    // here as well.
                    OnPropertyChanged("LicenseServerTitle");
                }
            }
        }

        public string LicenseServerTitle {
            get {
                if (_isLicenseServerAvailable)
                    return "License server";
                return "Unable to contact license server";
            }
        }

        public ICommand NavigateToSpecifyServerCommand {
            get {
                // Created on first access and cached, so every later read returns the same command
                // instance.
                if (_navigateToSpecifyServerCommand == null)
                    _navigateToSpecifyServerCommand = new RelayCommand(o => this.NavigateToSpecifyServer(), o => true);
                return _navigateToSpecifyServerCommand;
            }
        }

        public ICommand ConnectToServerCommand {
            get {
                if (_connectToServerCommand == null)
                    _connectToServerCommand = new RelayCommand(o => this.ConnectToServer(), o => true);
                return _connectToServerCommand;
            }
        }

        public MainViewModel(IApplicationController controller)
            : base(controller) {
            // Server name and port must be set before ConnectToServer, which pings with these
            // values.
            this.ServerName = RemoteLicenseServer.Current.ServerName;
            this.Port = RemoteLicenseServer.Current.Port;
            this.ConnectToServer();
            this.AvailableNavigationTasks.Add(new Task("Licensed products", new RelayCommand(o => this.NavigateToRegisteredLicenses(), o => CanNavigateToRegisteredLicenses()), "Display registered licenses"));
            this.AvailableNavigationTasks.Add(new Task("Active clients", new RelayCommand(o => NavigateToActiveClients(), o => CanNavigateToActiveClients()), "Display active clients"));
            this.AvailableNavigationTasks.Add(new Task("Close application", new RelayCommand(o => this.CloseMain()), "Close the application"));

            Version v = Assembly.GetExecutingAssembly().GetName().Version;
            VersionInfo = string.Format("Version : {0}.{1}.{2}", v.Major, v.Minor, v.Build);
        }

        public void CloseMain() {
            this.Controller.CloseApplication();

        }

        private void NavigateToActiveClients() {
            this.Controller.NavigateToActiveClients();
        }

        private static bool CanNavigateToActiveClients() {
            return RemoteLicenseServer.Current.IsLicenseServerInitialized;
        }

        private void NavigateToSpecifyServer() {
            this.Controller.NavigateToSpecifyServer();
            // Once the controller call returns, name, port and availability are copied back from
            // the shared server object, so this screen matches whatever that object now holds.
            this.ServerName = RemoteLicenseServer.Current.ServerName;
            this.Port = RemoteLicenseServer.Current.Port;
            this.IsLicenseServerAvailable = RemoteLicenseServer.Current.IsLicenseServerInitialized;
        }

        private void NavigateToRegisteredLicenses() {
            this.Controller.NavigateToRegisteredLicenses();
        }

        private static bool CanNavigateToRegisteredLicenses() {
            return RemoteLicenseServer.Current.IsLicenseServerInitialized;
        }

        private void ConnectToServer() {
            // Stores the ping result in the shared flag that both can-execute checks read, then
            // mirrors it into the bound property.
            RemoteLicenseServer.Current.IsLicenseServerInitialized = RemoteLicenseServer.Current.PingLicenseServer(this.ServerName, this.Port);
            this.IsLicenseServerAvailable = RemoteLicenseServer.Current.IsLicenseServerInitialized;
        }
    }
}
