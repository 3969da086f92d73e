using BIG.Framework.Licensing;
using LicenseServer;
using LicenseServerControlPanel.ViewModel;
using System;
using System.Configuration;
using System.Linq;
using System.Windows.Input;
using Xunit;

// Every test points the one shared RemoteLicenseServer at the stand-in, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LicenseServerControlPanel.Tests {
    /// <summary>
    /// Starts the license server stand-in on the tests' port before each test, points
    /// RemoteLicenseServer.Current at it, and stops it after.
    /// </summary>
    public abstract class StandInTest : IDisposable {
        protected static readonly string ServerName = ConfigurationManager.AppSettings["LicenseServerName"];
        protected static readonly int Port = int.Parse(ConfigurationManager.AppSettings["LicenseServerPort"]);
        protected readonly Server Server;
        protected readonly ApplicationController Controller = new ApplicationController();

        protected StandInTest() {
            Server = new Server(Port, new[] {
                new LicenseInfo { Product = "Atlas Designer", ProductVersion = "2026.1", LicenseExpiration = new DateTime(2027, 6, 30), NumberOfLicenses = 5 },
                new LicenseInfo { Product = "Atlas Designer", ProductVersion = "2025.1", LicenseExpiration = new DateTime(2026, 12, 31), NumberOfLicenses = 2 },
            }, new[] {
                new ActiveClientInfo { ProductName = "Atlas Designer", ProductVersion = "2026.1" },
                new ActiveClientInfo { ProductName = "Atlas Designer", ProductVersion = "2025.1" },
                new ActiveClientInfo { ProductName = "Atlas Designer", ProductVersion = "2025.1" },
            });
            Server.Start();
            RemoteLicenseServer.Current.ServerName = ServerName;
            RemoteLicenseServer.Current.Port = Port;
            RemoteLicenseServer.Current.IsLicenseServerInitialized = true;
        }

        public void Dispose() {
            Server.Stop();
        }

        /// <summary>
        /// The command of the task that the screen offers under the name given.
        /// </summary>
        protected static ICommand TaskCommand(BaseViewModel screen, string name) {
            return screen.AvailableTasks.Concat(screen.AvailableNavigationTasks).Single(t => t.Name == name).Command;
        }
    }
}
