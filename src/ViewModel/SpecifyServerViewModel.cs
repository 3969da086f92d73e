/*
 * Screen model for editing the license server name and port, with an option to search for a server
 * automatically. The fields start from RemoteLicenseServer.Current; SaveServerSettings writes them
 * back, pings the server, persists the settings and returns to the main screen. LocateServer fills
 * the fields from a search but restores the shared server object afterwards, so only saving
 * changes it.
 */
using LicenseServerControlPanel.Command;
using System.Windows.Input;

namespace LicenseServerControlPanel.ViewModel {
    public class SpecifyServerViewModel : BaseViewModel {
        private ICommand _automaticallyLocateServerCommand;
        private string _serverName;
        private string _port;

        public string ServerName {
            get { return _serverName; }
            set {
                _serverName = value;
                OnPropertyChanged("ServerName");
            }
        }

        /// <summary>
        /// Held as text so the bound field can contain any input; CanExecuteSaveServerSettings
        /// decides whether it is a number.
        /// </summary>
        public string Port {
            get { return _port; }
            set {
                _port = value;
                OnPropertyChanged("Port");
            }
        }

        /// <summary>
        /// This property raises no change event, so LocateServer raises one itself after setting
        /// the message.
        /// </summary>
        public string ErrorMessage { get; set; }

        public ICommand AutomaticallyLocateServerCommand {
            get {
                if (this._automaticallyLocateServerCommand == null)
                    _automaticallyLocateServerCommand = new RelayCommand(o => LocateServer(), o => true);
                return _automaticallyLocateServerCommand;
            }
        }

        public SpecifyServerViewModel(ApplicationController controller)
            : base(controller) {
            this.AvailableTasks.Add(new Task("SaveServerSettings", new RelayCommand(o => this.SaveServerSettings(), o => this.CanExecuteSaveServerSettings()), "Save settings"));
            this.AvailableTasks.Add(new Task("Cancel", new RelayCommand(o => this.Cancel()), "Cancel"));

            this.ErrorMessage = string.Empty;

            this.ServerName = RemoteLicenseServer.Current.ServerName;
            this.Port = RemoteLicenseServer.Current.Port.ToString();
        }

        private void SaveServerSettings() {
            RemoteLicenseServer.Current.ServerName = this.ServerName;
            // int.Parse succeeds only for text that CanExecuteSaveServerSettings would accept; the
            // ping uses the new values before they are persisted.
            RemoteLicenseServer.Current.Port = int.Parse(this.Port);
            RemoteLicenseServer.Current.IsLicenseServerInitialized = RemoteLicenseServer.Current.PingLicenseServer(this.ServerName, int.Parse(this.Port));
            RemoteLicenseServer.Current.SaveLicenseServerSettings();
            this.Controller.NavigateToMain();
        }

        private bool CanExecuteSaveServerSettings() {
            if (string.IsNullOrEmpty(this.ServerName))
                return false;
            int p;
            // Needs a non-empty server name and a port that parses as int: "8080" passes, while
            // "80a" and empty text fail.
            if (!string.IsNullOrEmpty(this._port) && int.TryParse(this._port, out p))
                return true;
            return false;
        }

        private void Cancel() {
            this.Controller.NavigateToMain();
        }

        private void LocateServer() {
            string originalServerName = RemoteLicenseServer.Current.ServerName;
            int originalPort = RemoteLicenseServer.Current.Port;
            bool originalConnectStatus = RemoteLicenseServer.Current.IsLicenseServerInitialized;
            try {
                // The search updates the shared server object directly; its values are copied into
                // this screen's fields only when a server was found.
                RemoteLicenseServer.Current.LocateLicenseServer();
                if (RemoteLicenseServer.Current.IsLicenseServerInitialized) {
                    this.ServerName = RemoteLicenseServer.Current.ServerName;
                    this.Port = RemoteLicenseServer.Current.Port.ToString();
                    this.ErrorMessage = string.Empty;
                } else {
                    this.ErrorMessage = "Unable to locate license server";
                }
                this.OnPropertyChanged("ErrorMessage");
            } finally {
                // Runs even if the search throws, putting back the saved name, port and connection
                // state, so a search alters only this screen until Save.
                RemoteLicenseServer.Current.ServerName = originalServerName;
                RemoteLicenseServer.Current.Port = originalPort;
                RemoteLicenseServer.Current.IsLicenseServerInitialized = originalConnectStatus;
            }
        }
    }
}
