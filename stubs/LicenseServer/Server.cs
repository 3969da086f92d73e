// Stand-in for the license server that the control panel administers: it serves the protocol of
// shared/design.md from the data it is given, and as a licence server stand-in it refuses every
// activation and every license response.
using BIG.Framework.Licensing;
using System;
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace LicenseServer {
    /// <summary>
    /// Answers the control panel's HTTP calls and locate datagrams on one port.
    /// </summary>
    public class Server {
        private readonly int _port;
        private readonly LicenseInfo[] _licenses;
        private readonly ActiveClientInfo[] _clients;
        private readonly HttpListener _listener = new HttpListener();
        private UdpClient _locator;

        /// <summary>
        /// Initializes a new instance of the <see cref="Server"/> class.
        /// </summary>
        /// <param name="port">The port for both HTTP and locate datagrams.</param>
        /// <param name="licenses">The registered licenses.</param>
        /// <param name="clients">The active clients.</param>
        public Server(int port, LicenseInfo[] licenses, ActiveClientInfo[] clients) {
            _port = port;
            _licenses = licenses;
            _clients = clients;
            _listener.Prefixes.Add(string.Format("http://*:{0}/", port));
        }

        /// <summary>
        /// Starts answering on the port, on this machine's addresses.
        /// </summary>
        public void Start() {
            _listener.Start();
            _locator = new UdpClient(_port);
            new Thread(ServeHttp) { IsBackground = true }.Start();
            new Thread(ServeLocate) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops answering and frees the port.
        /// </summary>
        public void Stop() {
            _listener.Close();
            _locator.Close();
        }

        private void ServeHttp() {
            try {
                while (true) {
                    Answer(_listener.GetContext());
                }
            } catch (HttpListenerException) {
                // Stopped.
            } catch (ObjectDisposedException) {
                // Stopped.
            }
        }

        private void Answer(HttpListenerContext context) {
            HttpListenerResponse response = context.Response;
            switch (context.Request.Url.AbsolutePath) {
                case "/ping":
                    break;
                case "/licenses":
                    new XmlSerializer(typeof(LicenseInfo[])).Serialize(response.OutputStream, _licenses);
                    break;
                case "/clients":
                    new XmlSerializer(typeof(ActiveClientInfo[])).Serialize(response.OutputStream, _clients);
                    break;
                case "/request":
                    Write(response, LicenseRequest(context.Request.QueryString));
                    break;
                case "/activate":
                    // No license response ever comes back from this stand-in.
                    break;
                case "/response":
                    Write(response, "false");
                    break;
                default:
                    response.StatusCode = 404;
                    break;
            }
            response.Close();
        }

        private static string LicenseRequest(NameValueCollection query) {
            return new XElement("LicenseRequest",
                new XElement("Product", query["product"]),
                new XElement("ProductVersion", query["version"]),
                new XElement("SerialNumber", query["serial"]),
                new XElement("LicensedTo", query["licensedTo"]),
                new XElement("MachineName", Environment.MachineName)).ToString();
        }

        private static void Write(HttpListenerResponse response, string text) {
            byte[] data = Encoding.UTF8.GetBytes(text);
            response.OutputStream.Write(data, 0, data.Length);
        }

        private void ServeLocate() {
            try {
                while (true) {
                    IPEndPoint sender = null;
                    byte[] datagram = _locator.Receive(ref sender);
                    if (Encoding.ASCII.GetString(datagram) == "LOCATE") {
                        byte[] answer = Encoding.ASCII.GetBytes(_port.ToString());
                        _locator.Send(answer, answer.Length, sender);
                    }
                }
            } catch (SocketException) {
                // Stopped.
            } catch (ObjectDisposedException) {
                // Stopped.
            }
        }
    }
}
