/*
 * Navigation contract that view models call to switch screens or to start and close the
 * application; two screens receive their product data as arguments.
 */
using LicenseServerControlPanel.ViewModel;
namespace LicenseServerControlPanel {
    public interface IApplicationController {
        void StartApplication();

        void CloseApplication();

        void NavigateToActiveClients();

        void NavigateToMain();

        void NavigateToSpecifyServer();

        void NavigateToRegisteredLicenses();

        void NavigateToRequestLicense(string productName, string productVersion);

        void NavigateToSaveLicenseRequest(string productName, string licenseRequest);
    }
}
