/*
 * Tests the registered licenses screen and the license request form against the running test
 * server. Each test navigates through Controller, reads the new screen from
 * Controller.CurrentViewModel and runs or checks a task's command found by name with TaskCommand,
 * so the assertions follow the same path a button click would.
 */
using LicenseServerControlPanel.Model;
using LicenseServerControlPanel.ViewModel;
using System.Linq;
using Xunit;

namespace LicenseServerControlPanel.Tests {
    public class LicenseScreenTests : StandInTest {
        /// <summary>
        /// Every call builds a new RegisteredLicensesViewModel through the controller, so a caller
        /// holding an earlier screen does not see the new one.
        /// </summary>
        private RegisteredLicensesViewModel ShowLicenses() {
            Controller.NavigateToRegisteredLicenses();
            return (RegisteredLicensesViewModel)Controller.CurrentViewModel;
        }

        [Fact]
        public void LicensesCountTheirActiveClients() {
            RegisteredLicense[] licenses = ShowLicenses().RegisteredLicenses.ToArray();

            // The expected counts come from the server's data: the first license has one active
            // client and room for more, while the 2025.1 license has two and is at its limit.
            Assert.Equal(2, licenses.Length);
            Assert.Equal(1, licenses[0].NumberOfActiveClients);
            Assert.False(licenses[0].MaxActiveClientsReached);
            Assert.Equal("2025.1", licenses[1].ProductVersion);
            Assert.Equal(2, licenses[1].NumberOfActiveClients);
            Assert.True(licenses[1].MaxActiveClientsReached);
        }

        [Fact]
        public void RefreshKeepsTheSelectedLicense() {
            RegisteredLicensesViewModel screen = ShowLicenses();
            RegisteredLicense selected = screen.RegisteredLicenses[1];
            screen.SelectedLicense = selected;

            // Refresh rebuilds the list from the server, so the old selected object is no longer
            // in it.
            TaskCommand(screen, "Refresh").Execute(null);

            // The selection must be moved to the rebuilt entry at the same position, not kept as
            // the stale instance.
            Assert.NotSame(selected, screen.SelectedLicense);
            Assert.Same(screen.RegisteredLicenses[1], screen.SelectedLicense);
        }

        [Fact]
        public void ReactivateFillsTheRequestFormAndANewRequestLeavesItEmpty() {
            RegisteredLicensesViewModel screen = ShowLicenses();
            // With nothing selected there is no license to reactivate, so the command is disabled.
            Assert.False(TaskCommand(screen, "ReactivateLicense").CanExecute(null));
            screen.SelectedLicense = screen.RegisteredLicenses[1];

            TaskCommand(screen, "ReactivateLicense").Execute(null);

            LicenseRequestViewModel form = (LicenseRequestViewModel)Controller.CurrentViewModel;
            Assert.Equal("Atlas Designer", form.ProductName);
            Assert.Equal("2025.1", form.ProductVersion);

            // A fresh screen is used because the previous one was replaced when the form was
            // shown; a new registration passes null product and version.
            TaskCommand(ShowLicenses(), "RegisterNewLicense").Execute(null);

            form = (LicenseRequestViewModel)Controller.CurrentViewModel;
            Assert.Null(form.ProductName);
            Assert.Null(form.ProductVersion);
        }

        /// <summary>
        /// Product and version go in through navigation, as reactivation does; serial number and
        /// e-mail are typed into the form afterwards.
        /// </summary>
        private LicenseRequestViewModel FillRequestForm() {
            Controller.NavigateToRequestLicense("Atlas Designer", "2026.1");
            LicenseRequestViewModel form = (LicenseRequestViewModel)Controller.CurrentViewModel;
            form.SerialNumber = "AD-1234";
            form.LicensedTo = "admin@example.com";
            return form;
        }

        [Fact]
        public void ActivateNeedsEveryFieldAndAValidEmail() {
            LicenseRequestViewModel form = FillRequestForm();
            Assert.True(TaskCommand(form, "ActivateLicense").CanExecute(null));
            // An e-mail address without a domain part is enough to block activation.
            form.LicensedTo = "admin";
            Assert.False(TaskCommand(form, "ActivateLicense").CanExecute(null));
            form.LicensedTo = "admin@example.com";
            form.ProductVersion = null;
            Assert.False(TaskCommand(form, "ActivateLicense").CanExecute(null));
        }

        [Fact]
        public void ARefusedActivationOffersTheRequestForSaving() {
            // The server's activate path writes no body, so ActivateLicense yields an empty string
            // and the form moves on to offering the request for saving.
            TaskCommand(FillRequestForm(), "ActivateLicense").Execute(null);

            Assert.IsType<SaveLicenseRequestViewModel>(Controller.CurrentViewModel);
            // The request is fetched again directly because the save screen's contents are not
            // read here; the server builds it as XML with one element per query field.
            string request = RemoteLicenseServer.Current.GenerateLicenseRequest("Atlas Designer", "2026.1", "AD-1234", "admin@example.com");
            Assert.Contains("<Product>Atlas Designer</Product>", request);
            Assert.Contains("<ProductVersion>2026.1</ProductVersion>", request);
            Assert.Contains("<SerialNumber>AD-1234</SerialNumber>", request);
            Assert.Contains("<LicensedTo>admin@example.com</LicensedTo>", request);
        }
    }
}
