// Stand-in for the license server: `LicenseServer.exe PORT DATAFILE` serves DATAFILE until stopped.
using BIG.Framework.Licensing;
using System.IO;
using System.Threading;
using System.Xml.Serialization;

namespace LicenseServer {
    /// <summary>
    /// The contents of a data file such as server.xml.
    /// </summary>
    [XmlRoot("LicenseServer")]
    public class ServerData {
        /// <summary>
        /// Gets or sets the registered licenses.
        /// </summary>
        public LicenseInfo[] Licenses { get; set; }

        /// <summary>
        /// Gets or sets the active clients.
        /// </summary>
        public ActiveClientInfo[] Clients { get; set; }
    }

    internal static class Program {
        private static void Main(string[] args) {
            ServerData data;
            using (Stream stream = File.OpenRead(args[1])) {
                data = (ServerData)new XmlSerializer(typeof(ServerData)).Deserialize(stream);
            }
            new Server(int.Parse(args[0]), data.Licenses, data.Clients).Start();
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
