using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using CheckManagementPelviTor.Licensing.Models;

namespace CheckManagementPelviTor.Licensing.Services
{
    public static class LicenseSerializationService
    {
        /// <summary>
        /// Reads the payload JSON with the same serializer settings as the data files; malformed
        /// JSON throws.
        /// </summary>
        public static LicensePayload Deserialize(string payloadText)
        {
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(LicensePayload), new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true });
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(payloadText)))
            {
                return (LicensePayload)serializer.ReadObject(stream);
            }
        }
    }
}
