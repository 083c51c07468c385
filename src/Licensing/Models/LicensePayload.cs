using System.Runtime.Serialization;

namespace CheckManagementPelviTor.Licensing.Models
{
    /// <summary>
    /// The signed part of a license key, compared against the running product and machine.
    /// </summary>
    [DataContract]
    public sealed class LicensePayload
    {
        [DataMember(Order = 1)]
        public string ProductName { get; set; }

        [DataMember(Order = 2)]
        public string ProductVersion { get; set; }

        [DataMember(Order = 3)]
        public string ComputerCode { get; set; }

        [DataMember(Order = 4)]
        public string LicenseType { get; set; }
    }
}
