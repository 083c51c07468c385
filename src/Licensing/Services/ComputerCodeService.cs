using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace CheckManagementPelviTor.Licensing.Services
{
    public static class ComputerCodeService
    {
        /// <summary>
        /// The first 8 bytes of the fingerprint's SHA-256 as hex in four groups, for example
        /// "1A2B-3C4D-5E6F-7A8B", short enough for a customer to read out.
        /// </summary>
        public static string CreateFromFingerprint(string normalizedFingerprint)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(normalizedFingerprint ?? string.Empty));
                string hex = BitConverter.ToString(hash, 0, 8).Replace("-", string.Empty);
                return string.Join("-", Enumerable.Range(0, 4).Select(i => hex.Substring(i * 4, 4)));
            }
        }
    }
}
