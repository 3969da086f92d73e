/*
 * Screen model that writes a license request, passed in at construction, to an XML file the user
 * chooses. The SaveRequest task captures productName and licenseRequest in its lambda, and Cancel
 * returns to the registered licenses.
 */
using LicenseServerControlPanel.Command;
using Microsoft.Win32;
using System.IO;
using System.Xml;

namespace LicenseServerControlPanel.ViewModel {
    public class SaveLicenseRequestViewModel : BaseViewModel {
        public SaveLicenseRequestViewModel(IApplicationController controller, string productName, string licenseRequest)
            : base(controller) {
            this.AvailableTasks.Add(new Task("SaveRequest", new RelayCommand(o => SaveRequest(productName, licenseRequest)), "Save the license request"));
            this.AvailableNavigationTasks.Add(new Task("Cancel", new RelayCommand(o => this.Cancel()), "Return to registered licenses"));
        }

        private void Cancel() {
            this.Controller.NavigateToRegisteredLicenses();
        }

        private void SaveRequest(string productName, string licenseRequest) {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            // The suggested name joins product and suffix, so product "Alpha" gives
            // "Alpha_LicenseRequest", with .xml added as the default extension.
            dlg.FileName = string.Format("{0}_LicenseRequest", productName);
            dlg.DefaultExt = ".xml"; // Default file extension
            dlg.Filter = "License File (*.xml)|*.xml"; // Filter files by extension
            bool? result = dlg.ShowDialog();
            // A cancelled dialog writes nothing and leaves this screen open; navigation happens
            // only after a save.
            if (result.HasValue && result.Value) {
                XmlDocument xmlDocument = new XmlDocument() { PreserveWhitespace = true };
                xmlDocument.LoadXml(licenseRequest);

                string path = dlg.FileName;
                // The folder for the chosen path is created first if it does not exist.
                if (!Directory.Exists(Path.GetDirectoryName(path)))
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                xmlDocument.Save(path);

                this.Controller.NavigateToRegisteredLicenses();
            }
        }
    }
}
