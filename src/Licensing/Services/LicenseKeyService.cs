using System;
using System.Linq;
using System.Text;

namespace CheckManagementPelviTor.Licensing.Services
{
    /// <summary>
    /// A key is the payload's UTF-8 JSON and its signature, each Base64, joined by a dot.
    /// </summary>
    public static class LicenseKeyService
    {
        public static bool TryParse(string licenseKey, out string payloadText, out byte[] signature)
        {
            payloadText = null;
            signature = null;
            string[] parts = NormalizeLicenseKey(licenseKey).Split('.');
            if (parts.Length != 2 || parts[0].Length == 0 || parts[1].Length == 0)
            {
                return false;
            }

            try
            {
                payloadText = Encoding.UTF8.GetString(Convert.FromBase64String(parts[0]));
                signature = Convert.FromBase64String(parts[1]);
                return true;
            }
            catch (FormatException)
            {
                payloadText = null;
                signature = null;
                return false;
            }
        }

        /// <summary>
        /// Drops white space and line breaks, which a key pasted into the multi-line box may carry.
        /// </summary>
        public static string NormalizeLicenseKey(string licenseKey)
        {
            return new string((licenseKey ?? string.Empty).Where(c => !char.IsWhiteSpace(c)).ToArray());
        }
    }
}
