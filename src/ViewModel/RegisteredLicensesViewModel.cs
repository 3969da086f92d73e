using LicenseServerControlPanel.Command;
using LicenseServerControlPanel.Model;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using BIG.Framework.Licensing;

namespace LicenseServerControlPanel.ViewModel {
    public class RegisteredLicensesViewModel : BaseViewModel {
        private RegisteredLicense _selectedLicense;
        private ObservableCollection<RegisteredLicense> _registeredLicenses = new ObservableCollection<RegisteredLicense>();

        public RegisteredLicensesViewModel(IApplicationController controller)
            : base(controller) {
            this.AvailableTasks.Add(new Task("Refresh", new RelayCommand(o => this.Refresh()), "Refresh"));
            this.AvailableTasks.Add(new Task("ReactivateLicense", new RelayCommand(o => this.ReactivateLicence(), o => IsLicenseSelected()), "Reactivate the license"));
            this.AvailableTasks.Add(new Task("RegisterNewLicense", new RelayCommand(o => this.RegisterNewLicense()), "Request a new license"));
            this.AvailableTasks.Add(new Task("SaveNewLicense", new RelayCommand(o => this.SaveLicenseResponseFile()), "Load license response file"));
            this.AvailableNavigationTasks.Add(new Task("Back", new RelayCommand(o => HandleBack()), "Return to main"));

            this.LoadRegisteredLicenses();
        }

        public ObservableCollection<RegisteredLicense> RegisteredLicenses {
            get { return _registeredLicenses; }
        }

        /// <summary>
        /// Holds one of the RegisteredLicense objects created by the last load, so it is matched by
        /// value again after each reload.
        /// </summary>
        public RegisteredLicense SelectedLicense {
            get { return this._selectedLicense; }
            set {
                _selectedLicense = value;
                this.OnPropertyChanged("SelectedLicense");
            }
        }

        /// <summary>
        /// Runs when refresh button is clicked
        /// </summary>
        private void Refresh() {

            //Setting Coming Items
            string selectedProduct = null;
            // Name and version are captured before the reload because reloading replaces every
            // RegisteredLicense object, so the selection can only be restored by value.
            string selectedVersion = null;

            //Saves the Currently Selected Product if Any
            if (SelectedLicense != null) {
                selectedProduct = SelectedLicense.ProductName;
                selectedVersion = SelectedLicense.ProductVersion;
            }
           
            //Loads all Registered Products
            this.LoadRegisteredLicenses();

            //If no selected Product was saved
            if(selectedProduct == null) {
                //Set No selected License
                SelectedLicense = null;
            }

            //Gets entry that Matches
            var selectedCollection = RegisteredLicenses.Where(lic => lic.ProductName == selectedProduct && lic.ProductVersion == selectedVersion);

            //Sets selected
            SelectedLicense = selectedCollection.FirstOrDefault();
        }

        private void HandleBack() {
            //Brings back to previous screen
            this.Controller.NavigateToMain();
        }

        private void LoadRegisteredLicenses() {
            //Loads what usersystem has Regisered
            ObservableCollection<LicenseInfo> licences;
            LicenseInfo[] registered = RemoteLicenseServer.Current.ListRegisteredLicenses();
            if (registered == null) {
                licences = new ObservableCollection<LicenseInfo>();
            } else {
                licences = new ObservableCollection<LicenseInfo>(registered);
            }

            //New Registered Licenses Coming Down from Server
            _registeredLicenses = new ObservableCollection<RegisteredLicense>();

            //Gets Active Clients
            var activeClients = RemoteLicenseServer.Current.ListActiveClients();

            //If only one license that is null
            if (licences.Count == 1 && licences[0] == null) {
                //Break after setting license
                OnPropertyChanged("RegisteredLicenses");
                return;
            }

            //Goes through each licence recieved
            foreach (var license in licences) {

                //Counts amount of clients per product version
                int clientCount = activeClients.Where(c => c.ProductName == license.Product && c.ProductVersion == license.ProductVersion).Count();

                //Adds new Registered License models to Licenses History
                _registeredLicenses.Add(new RegisteredLicense(license.Product, license.ProductVersion, license.LicenseExpiration, license.NumberOfLicenses, clientCount));
            }

            OnPropertyChanged("RegisteredLicenses");
        }

        /// <summary>
        /// Asks for the server to re-licence select lisence
        /// </summary>
        private void ReactivateLicence() {
            // IsLicenseSelected gates this command, so SelectedLicense is non-null when it runs.
            this.Controller.NavigateToRequestLicense(SelectedLicense.ProductName, SelectedLicense.ProductVersion);
        }

        /// <summary>
        /// Asks server to register a new license
        /// </summary>
        private void RegisterNewLicense() {
            // Nulls mean a new request rather than a reactivation of an existing license.
            this.Controller.NavigateToRequestLicense(null, null);
        }

        private void SaveLicenseResponseFile() {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            // Set filter for file extension and default file extension 
            dlg.DefaultExt = ".xml";
            dlg.Filter = "License Response File (*.xml)|*.xml";

            // Together these restrict the dialog to one existing file. The whole file is then
            // passed to the server as text.
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;
            dlg.Multiselect = false;

            // Display OpenFileDialog by calling ShowDialog method 
            Nullable<bool> result = dlg.ShowDialog();

            // Read the selected file and save it as license response
            if (result.HasValue && result.Value) {
                string xmlReqResponse;
                using (StreamReader sr = new StreamReader(dlg.FileName)) {
                    xmlReqResponse = sr.ReadToEnd();
                    sr.Close();
                }

                if (!RemoteLicenseServer.Current.SaveLicenseResponse(xmlReqResponse)) {
                    MessageBox.Show("Saving the response file failed !");
                }
                // The list is refreshed whether or not the save succeeded, keeping the current
                // selection when it still exists.
                this.Refresh();
            }
        }

        /// <summary>
        /// Checks whether a license is selected in the registered licenses.
        /// </summary>
        /// <returns>True if one and only license is selected.</returns>
        private bool IsLicenseSelected() {
            return this._selectedLicense != null;
        }

    }
}
