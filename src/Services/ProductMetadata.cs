/*
 * Defines the product's display name, registry key path and web addresses as constants for other
 * code to read.
 */
#nullable enable
namespace CheckManagementPelviTor.Services
{
    public static class ProductMetadata
    {
        /// <summary>
        /// Const values are copied into referencing assemblies at compile time, so changing one
        /// needs those assemblies rebuilt.
        /// </summary>
        public const string ProductName = "Check Management PelviTor";
        /// <summary>
        /// Names no hive, so the code that opens this key chooses the root key.
        /// </summary>
        public const string RegistryPath = @"Software\PelviTor\CheckManagementPelviTor";
        public const string PelviTorUrl = "https://www.vendor.example";
        public const string ProductPageUrl = "https://www.vendor.example/checkmanagementonsnap.aspx";
    }
}
