using System.Security.Cryptography;
using System.Text;

namespace CheckManagementPelviTor.Licensing.Services
{
    public static class LicenseSignatureService
    {
        /// <summary>
        /// RSA with SHA-256 over the UTF-8 payload. An unreadable key or a bad signature returns
        /// false instead of throwing.
        /// </summary>
        public static bool Verify(string payloadText, byte[] signature, string publicKeyXml)
        {
            try
            {
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(publicKeyXml);
                    return rsa.VerifyData(Encoding.UTF8.GetBytes(payloadText), signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
