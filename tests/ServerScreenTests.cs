/*
 * Tests the main screen and the server settings form against the running test server. Several
 * tests stop that server or move RemoteLicenseServer.Current to the wrong port first, so the
 * assertions can tell which values a command really changed, in the shared client, in the form or
 * in the saved settings file.
 */
using LicenseServerControlPanel.ViewModel;
using Xunit;

namespace LicenseServerControlPanel.Tests {
    public class ServerScreenTests : StandInTest {
        [Fact]
        public void MainScreenFollowsWhetherTheServerAnswers() {
            // With the server answering, the main screen shows the configured name and port and
            // enables both listing tasks.
            Controller.NavigateToMain();
            MainViewModel main = (MainViewModel)Controller.CurrentViewModel;
            Assert.Equal("License server", main.LicenseServerTitle);
            Assert.Equal(ServerName, main.ServerName);
            Assert.Equal(Port, main.Port);
            Assert.True(TaskCommand(main, "Licensed products").CanExecute(null));
            Assert.True(TaskCommand(main, "Active clients").CanExecute(null));

            Server.Stop();
            // The connect command pings again; the stopped server makes the title change and both
            // listing tasks become disabled.
            main.ConnectToServerCommand.Execute(null);
            Assert.Equal("Unable to contact license server", main.LicenseServerTitle);
            Assert.False(TaskCommand(main, "Licensed products").CanExecute(null));
            Assert.False(TaskCommand(main, "Active clients").CanExecute(null));
        }

        [Fact]
        public void SaveNeedsANameAndANumericPort() {
            // The form starts with the current server's values, so saving is allowed before
            // anything is edited.
            Controller.NavigateToSpecifyServer();
            SpecifyServerViewModel form = (SpecifyServerViewModel)Controller.CurrentViewModel;
            Assert.True(TaskCommand(form, "SaveServerSettings").CanExecute(null));
            form.ServerName = string.Empty;
            Assert.False(TaskCommand(form, "SaveServerSettings").CanExecute(null));
            form.ServerName = ServerName;
            // Port is held as text in the form, so a non-numeric value has to be rejected before
            // saving.
            form.Port = "port";
            Assert.False(TaskCommand(form, "SaveServerSettings").CanExecute(null));
        }

        [Fact]
        public void SaveKeepsAndPersistsTheServerAndShowsMain() {
            // A wrong port and a cleared flag show that saving, not earlier state, sets both.
            RemoteLicenseServer.Current.Port = Port + 1;
            RemoteLicenseServer.Current.IsLicenseServerInitialized = false;
            Controller.NavigateToSpecifyServer();
            SpecifyServerViewModel form = (SpecifyServerViewModel)Controller.CurrentViewModel;
            form.Port = Port.ToString();

            TaskCommand(form, "SaveServerSettings").Execute(null);

            Assert.Equal(Port, RemoteLicenseServer.Current.Port);
            Assert.True(RemoteLicenseServer.Current.IsLicenseServerInitialized);
            // A new instance reads the settings file in its constructor, so matching values prove
            // they were written to disk.
            RemoteLicenseServer saved = new RemoteLicenseServer();
            Assert.Equal(ServerName, saved.ServerName);
            Assert.Equal(Port, saved.Port);
            Assert.IsType<MainViewModel>(Controller.CurrentViewModel);
        }

        [Fact]
        public void LocateFillsOnlyTheForm() {
            // The wrong port stays in Current only if locating leaves the shared client alone.
            RemoteLicenseServer.Current.Port = Port + 1;
            Controller.NavigateToSpecifyServer();
            SpecifyServerViewModel form = (SpecifyServerViewModel)Controller.CurrentViewModel;

            form.AutomaticallyLocateServerCommand.Execute(null);

            // The stand-in answers from the address the tests send locate datagrams to.
            Assert.Equal(System.Configuration.ConfigurationManager.AppSettings["LicenseServerLocateAddress"], form.ServerName);
            Assert.Equal(Port.ToString(), form.Port);
            // An empty message, not null, is what a successful locate leaves.
            Assert.Equal(string.Empty, form.ErrorMessage);
            Assert.Equal(ServerName, RemoteLicenseServer.Current.ServerName);
            Assert.Equal(Port + 1, RemoteLicenseServer.Current.Port);
        }

        [Fact]
        public void LocateWithNoServerSaysSo() {
            // With nothing answering, the locate datagram gets no reply and the receive times out
            // after LocateTimeout, 2000 ms, raising a SocketException.
            Server.Stop();
            Controller.NavigateToSpecifyServer();
            SpecifyServerViewModel form = (SpecifyServerViewModel)Controller.CurrentViewModel;

            form.AutomaticallyLocateServerCommand.Execute(null);

            Assert.Equal("Unable to locate license server", form.ErrorMessage);
            // A failed locate leaves the form's server name as it was.
            Assert.Equal(ServerName, form.ServerName);
        }
    }
}
