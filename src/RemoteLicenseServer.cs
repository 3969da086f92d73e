using BIG.Framework.Licensing;
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Serialization;

namespace LicenseServerControlPanel {
    /// <summary>
    /// The program's client of the license server
    /// </summary>
    public class RemoteLicenseServer {
        private const int RequestTimeout = 3000;
        private const int LocateTimeout = 2000;
        private static readonly string SettingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LicenseServerControlPanel", "LicenseServerSettings.txt");
        private static readonly RemoteLicenseServer _current = new RemoteLicenseServer();
        private readonly string _locateAddress;
        private readonly int _locatePort;

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteLicenseServer"/> class from the
        /// application settings, then from the saved server settings when there are any.
        /// </summary>
        public RemoteLicenseServer() {
            ServerName = ConfigurationManager.AppSettings["LicenseServerName"];
            Port = int.Parse(ConfigurationManager.AppSettings["LicenseServerPort"]);
            _locateAddress = ConfigurationManager.AppSettings["LicenseServerLocateAddress"];
            _locatePort = Port;
            if (File.Exists(SettingsFile)) {
                string[] settings = File.ReadAllLines(SettingsFile);
                ServerName = settings[0];
                Port = int.Parse(settings[1]);
            }
        }

        /// <summary>
        /// Gets the server that every screen works with.
        /// </summary>
        public static RemoteLicenseServer Current {
            get { return _current; }
        }

        /// <summary>
        /// Gets or sets the name of the server.
        /// </summary>
        public string ServerName { get; set; }

        /// <summary>
        /// Gets or sets the HTTP port of the server.
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the server answered the last ping or locate.
        /// </summary>
        public bool IsLicenseServerInitialized { get; set; }

        /// <summary>
        /// Checks whether a license server answers at the name and port given.
        /// </summary>
        /// <param name="serverName">Name of the server.</param>
        /// <param name="port">The port.</param>
        /// <returns>True when the server answered in time.</returns>
        public bool PingLicenseServer(string serverName, int port) {
            try {
                Send(serverName, port, "ping", null);
                return true;
            } catch (Exception) {
                // A bad name or port fails like an unreachable server.
                return false;
            }
        }

        /// <summary>
        /// Takes the name and port of the server that answers a locate datagram; sets
        /// IsLicenseServerInitialized to whether one answered.
        /// </summary>
        public void LocateLicenseServer() {
            using (UdpClient client = new UdpClient()) {
                client.EnableBroadcast = true;
                client.Client.ReceiveTimeout = LocateTimeout;
                try {
                    byte[] datagram = Encoding.ASCII.GetBytes("LOCATE");
                    client.Send(datagram, datagram.Length, _locateAddress, _locatePort);
                    IPEndPoint source = null;
                    string answer = Encoding.ASCII.GetString(client.Receive(ref source));
                    ServerName = source.Address.ToString();
                    Port = int.Parse(answer);
                    IsLicenseServerInitialized = true;
                } catch (SocketException) {
                    IsLicenseServerInitialized = false;
                }
            }
        }

        /// <summary>
        /// Saves the server name and port, which the next start reads back.
        /// </summary>
        public void SaveLicenseServerSettings() {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            File.WriteAllLines(SettingsFile, new[] { ServerName, Port.ToString() });
        }

        /// <summary>
        /// Lists the clients that hold a license of the server.
        /// </summary>
        /// <returns>The active clients; empty when the server can't be reached.</returns>
        public ActiveClientInfo[] ListActiveClients() {
            return Fetch<ActiveClientInfo>("clients");
        }

        /// <summary>
        /// Lists the licenses registered on the server.
        /// </summary>
        /// <returns>The licenses; empty when the server can't be reached.</returns>
        public LicenseInfo[] ListRegisteredLicenses() {
            return Fetch<LicenseInfo>("licenses");
        }

        /// <summary>
        /// Has the server generate a license request.
        /// </summary>
        /// <param name="productName">Name of the product.</param>
        /// <param name="productVersion">The product version.</param>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="licensedTo">The e-mail address the license is for.</param>
        /// <returns>The license request; empty when the server can't be reached.</returns>
        public string GenerateLicenseRequest(string productName, string productVersion, string serialNumber, string licensedTo) {
            return Call(string.Format("request?product={0}&version={1}&serial={2}&licensedTo={3}", Uri.EscapeDataString(productName), Uri.EscapeDataString(productVersion), Uri.EscapeDataString(serialNumber), Uri.EscapeDataString(licensedTo)), null);
        }

        /// <summary>
        /// Has the server activate a license request.
        /// </summary>
        /// <param name="licenseRequest">The license request.</param>
        /// <returns>The license response; empty when none came back.</returns>
        public string ActivateLicense(string licenseRequest) {
            return Call("activate", licenseRequest);
        }

        /// <summary>
        /// Hands a license response to the server.
        /// </summary>
        /// <param name="licenseResponse">The license response.</param>
        /// <returns>True when the server stored it.</returns>
        public bool SaveLicenseResponse(string licenseResponse) {
            bool stored;
            return bool.TryParse(Call("response", licenseResponse), out stored) && stored;
        }

        private T[] Fetch<T>(string path) {
            string xml = Call(path, null);
            if (xml.Length == 0) {
                return new T[0];
            }
            using (StringReader reader = new StringReader(xml)) {
                return (T[])new XmlSerializer(typeof(T[])).Deserialize(reader);
            }
        }

        private string Call(string pathAndQuery, string body) {
            try {
                return Send(ServerName, Port, pathAndQuery, body);
            } catch (WebException) {
                return string.Empty;
            }
        }

        /// <summary>
        /// GETs the path, or POSTs the body to it when there is one, and gives the answer's text.
        /// </summary>
        private static string Send(string serverName, int port, string pathAndQuery, string body) {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(string.Format("http://{0}:{1}/{2}", serverName, port, pathAndQuery));
            request.Timeout = RequestTimeout;
            if (body != null) {
                request.Method = "POST";
                byte[] data = Encoding.UTF8.GetBytes(body);
                using (Stream stream = request.GetRequestStream()) {
                    stream.Write(data, 0, data.Length);
                }
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream())) {
                return reader.ReadToEnd();
            }
        }
    }
}
