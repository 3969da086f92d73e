using System;

namespace LicenseServerControlPanel.Model {
    /// <summary>
    /// Models an active client license
    /// </summary>
    public class RegisteredLicense {

        /// <summary>
        /// Initializes a new instance of the <see cref="RegisteredLicense"/> class.
        /// </summary>
        /// <param name="productName">Name of the product.</param>
        /// <param name="productVersion">The product version.</param>
        /// <param name="expirationDate">The expiration date.</param>
        /// <param name="numberOfLicenses">The number of licenses.</param>
        /// <param name="numberOfActiveClients">The number of active clients.</param>
        public RegisteredLicense(string productName, string productVersion, DateTime expirationDate, int numberOfLicenses, int numberOfActiveClients) {
            // NumberOfActiveClients is counted by the caller from the server's active-client list.
            // It is not read from the license itself.
            ProductName = productName;
            ProductVersion = productVersion;
            ExpirationDate = expirationDate;
            NumberOfLicenses = numberOfLicenses;
            NumberOfActiveClients = numberOfActiveClients;
        }

        /// <summary>
        /// Gets or sets the name of the product.
        /// </summary>
        /// <value>
        /// The name of the product.
        /// </value>
        public string ProductName { get; set; }
        /// <summary>
        /// Gets or sets the product version.
        /// </summary>
        /// <value>
        /// The product version.
        /// </value>
        public string ProductVersion { get; set; }
        /// <summary>
        /// Gets or sets the expiration date.
        /// </summary>
        /// <value>
        /// The expiration date.
        /// </value>
        public DateTime ExpirationDate { get; set; }
        /// <summary>
        /// Gets or sets the number of licenses.
        /// </summary>
        /// <value>
        /// The number of licenses.
        /// </value>
        public int NumberOfLicenses { get; set; }
        /// <summary>
        /// Gets or sets the number of active clients.
        /// </summary>
        /// <value>
        /// The number of active clients.
        /// </value>
        public int NumberOfActiveClients { get; set; }
        /// <summary>
        /// Gets a value indicating whether [maximum active clients reached].
        /// </summary>
        /// <value>
        /// <c>true</c> if [maximum active clients reached]; otherwise, <c>false</c>.
        /// </value>
        public bool MaxActiveClientsReached {
            get {
                // True when active clients meet or exceed the licensed count. For example, 5
                // licenses with 5 clients gives true, and 5 with 4 gives false. A license count of
                // 0 reports true even with no clients.
                return this.NumberOfActiveClients >= this.NumberOfLicenses;
            }
        }
    }
}
