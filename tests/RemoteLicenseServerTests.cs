/*
 * Tests RemoteLicenseServer.Current directly against the test server, including what its calls
 * return once that server is stopped, plus the key format of ActiveClientFilterItem.
 */
using BIG.Framework.Licensing;
using LicenseServerControlPanel.Model;
using Xunit;

namespace LicenseServerControlPanel.Tests {
    public class RemoteLicenseServerTests : StandInTest {
        [Fact]
        public void ListsTheServersActiveClientsAndGetsItsRefusal() {
            ActiveClientInfo[] clients = RemoteLicenseServer.Current.ListActiveClients();

            Assert.Equal(3, clients.Length);
            Assert.Equal("2025.1", clients[2].ProductVersion);
            // The server's response path always answers "false", which parses to a refusal.
            Assert.False(RemoteLicenseServer.Current.SaveLicenseResponse("<LicenseResponse />"));
        }

        [Fact]
        public void AnUnreachableServerGivesWhatTheScreensTestFor() {
            // Once stopped, every HTTP call fails with a WebException that Call turns into an
            // empty string, which Fetch turns into an empty array.
            Server.Stop();

            Assert.Empty(RemoteLicenseServer.Current.ListActiveClients());
            Assert.Empty(RemoteLicenseServer.Current.ListRegisteredLicenses());
            Assert.Equal(string.Empty, RemoteLicenseServer.Current.ActivateLicense("<LicenseRequest />"));
            Assert.False(RemoteLicenseServer.Current.SaveLicenseResponse("<LicenseResponse />"));
        }

        [Fact]
        public void FilterKeysNameTheVersionWhenThereIsOne() {
            // The key joins name and version with " - " and is the name alone when the version is
            // null.
            Assert.Equal("Atlas Designer - 2026.1", new ActiveClientFilterItem("Atlas Designer", "2026.1").Key);
            Assert.Equal("(All products)", new ActiveClientFilterItem("(All products)", null).Key);
        }
    }
}
