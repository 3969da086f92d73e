namespace LicenseServerControlPanel.Model {
    /// <summary>
    /// Represents an active client in the filtering model
    /// </summary>
    public class ActiveClientFilterItem {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveClientFilterItem"/> class.
        /// </summary>
        /// <param name="productName">Name of the product.</param>
        /// <param name="version">The version.</param>
        public ActiveClientFilterItem(string productName, string version) {
            // Both values are kept as given; a null or empty version makes Key fall back to the
            // name alone.
            ProductName = productName;
            ProductVersion = version;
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
        /// Gets the key.
        /// </summary>
        /// <value>
        /// The key.
        /// </value>
        public string Key {
            get {
                // The "(All products)" entry is built with a null version, so its key is just that
                // label.
                if (string.IsNullOrEmpty(ProductVersion)) {
                    return ProductName;
                }

                // Example: "Product" and "2024.1" give "Product - 2024.1". Keys are compared to
                // restore a filter after a refresh.
                return string.Format("{0} - {1}", ProductName, ProductVersion);
            }
        }
    }
}
