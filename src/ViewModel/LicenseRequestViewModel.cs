/*
 * Collects product, version, serial number and licensee for a license request and sends it through
 * RemoteLicenseServer.Current. The constructor fills the choice lists and registers a Back task
 * and an activate task whose can-execute check is CanActivateLicense. Activation generates a
 * request and asks the server to activate it. If a response comes back, it is stored; if none
 * does, the request is handed to the save-request screen so it can be written to a file.
 */
using BIG.Framework.Licensing;
using LicenseServerControlPanel.Command;
using System;
using System.Collections.Generic;
using System.Windows;

namespace LicenseServerControlPanel.ViewModel {
    public class LicenseRequestViewModel : BaseViewModel {
        private List<string> _productNames;
        private List<string> _productVersions;
        private string _productName;
        private string _productVersion;
        private string _licensedTo;
        private string _serialNumber;

        public LicenseRequestViewModel(ApplicationController controller)
            : base(controller) {
            // The product list holds one hard-coded name and the versions run from newest to
            // oldest; ProductName and ProductVersion stay null until the user picks, so
            // CanActivateLicense returns false at first.
            _productNames = new List<string>() { "BIG Kaleidos" };
            _productVersions = new List<string> { "2027.1", "2026.1", "2025.1", "2024.1", "2023.1", "2022.1", "2021.1", "2020.1" };

            this.AvailableNavigationTasks.Add(new Task("Back", new RelayCommand(o => HandleBack()), "Return to main"));
            this.AvailableTasks.Add(new Task("ActivateLicense", new RelayCommand(o => HandleActivateLicense(), o => CanActivateLicense()), "Activate the license"));
        }

        public List<string> ProductNames {
            get { return _productNames; }
            set {
                _productNames = value;
                OnPropertyChanged("ProductNames");
            }
        }

        public List<string> ProductVersions {
            get { return _productVersions; }
            set {
                _productVersions = value;
                OnPropertyChanged("ProductVersions");
            }
        }

        public string ProductName {
            get { return _productName; }
            set {
                _productName = value;
                OnPropertyChanged("ProductName");
            }
        }

        public string ProductVersion {
            get { return _productVersion; }
            set {
                _productVersion = value;
                OnPropertyChanged("ProductVersion");
            }
        }

        public string LicensedTo {
            get { return _licensedTo; }
            set {
                if (!value.Equals(this._licensedTo)) {
                    this._licensedTo = value;
                    this.OnPropertyChanged("LicensedTo");
                }
            }
        }

        public string SerialNumber {
            get { return _serialNumber; }
            set {
                if (!value.Equals(_serialNumber)) {
                    _serialNumber = value;
                    OnPropertyChanged("SerialNumber");
                }
            }
        }

        private void HandleBack() {
            this.Controller.NavigateToRegisteredLicenses();
        }

        private void HandleActivateLicense() {
            //Creates the Licence Request
            string licenseRequest = RemoteLicenseServer.Current.GenerateLicenseRequest(ProductName, ProductVersion, SerialNumber, LicensedTo);

            //Requests activation of the license
            string responseFile = RemoteLicenseServer.Current.ActivateLicense(licenseRequest);

            // A null or empty response means activation returned nothing, so the generated request
            // is passed on and the user can save it as a file instead.
            if (string.IsNullOrEmpty(responseFile)) {
                this.Controller.NavigateToSaveLicenseRequest(ProductName, licenseRequest);
            } else {
                // A failed save only adds the message; the registered licenses screen is shown in
                // both outcomes.
                if (!RemoteLicenseServer.Current.SaveLicenseResponse(responseFile)) {
                    ShowSaveResponseFailed();
                }
                this.Controller.NavigateToRegisteredLicenses();
            }
        }

        /// <summary>
        /// Tells that the server didn't store the response. MessageBox stays out of
        /// HandleActivateLicense, so the activation runs where WPF doesn't.
        /// </summary>
        private static void ShowSaveResponseFailed() {
            MessageBox.Show("Saving the response file failed !");
        }

        /// <summary>
        /// All four checks must pass, in this order: product and version non-empty, LicensedTo a
        /// parseable mail address, serial number non-empty.
        /// </summary>
        private bool CanActivateLicense() {
            if (string.IsNullOrEmpty(ProductName))
                return false;
            if (string.IsNullOrEmpty(ProductVersion))
                return false;
            if (!IsValidEmail(LicensedTo))
                return false;
            if (string.IsNullOrEmpty(SerialNumber))
                return false;

            return true;
        }

        private bool IsValidEmail(string licensedTo) {
            try {
                new System.Net.Mail.MailAddress(licensedTo);
                return true;
            } catch {
                return false;
            }
        }
    }
}
