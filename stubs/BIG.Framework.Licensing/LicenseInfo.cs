// Stand-in for the licensing library's LicenseInfo: only the members the program calls.
using System;

namespace BIG.Framework.Licensing {
    /// <summary>
    /// A license registered on the server.
    /// </summary>
    public class LicenseInfo {
        /// <summary>
        /// Gets or sets the licensed product.
        /// </summary>
        public string Product { get; set; }

        /// <summary>
        /// Gets or sets the licensed product version.
        /// </summary>
        public string ProductVersion { get; set; }

        /// <summary>
        /// Gets or sets the date the license expires.
        /// </summary>
        public DateTime LicenseExpiration { get; set; }

        /// <summary>
        /// Gets or sets the number of clients the license allows.
        /// </summary>
        public int NumberOfLicenses { get; set; }
    }
}
