// Stand-in for the licensing library's ActiveClientInfo: only the members the program calls.
namespace BIG.Framework.Licensing {
    /// <summary>
    /// A client that holds a license of the server.
    /// </summary>
    public class ActiveClientInfo {
        /// <summary>
        /// Gets or sets the name of the product the client runs.
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// Gets or sets the version of the product the client runs.
        /// </summary>
        public string ProductVersion { get; set; }
    }
}
