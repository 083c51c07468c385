/*
 * Checks a license key in stages and stops at the first failure. The key is split into payload
 * text and a signature, the signature is verified, and the payload is deserialized. Product name,
 * version, computer code and license type must then each match exactly. Every failing stage
 * returns IsValid false with its own message. Only a key that passes all stages gets IsValid true
 * with the parsed payload attached.
 */
using System;
using CheckManagementPelviTor.Licensing.Models;
using CheckManagementPelviTor.Licensing.Services;
using CheckManagementPelviTor.Models;

namespace CheckManagementPelviTor.Services
{
    public sealed class LicenseVerificationService
    {
        private const string PublicKeyXml = "<RSAKeyValue><Modulus>mbuwJx9uudVq0R6aQRzvkQLBFsGaBxwCSCkFDZ0WZNk0uz9NxHrmKtT10W0GxdzJ/PXi1+hPQkSMIVXpUfnR3UPlAj2KhcxsIR/4LeijSpFVtbkx2RnR6XzIcBW/hZisxmZIm3JukxwQW3vpycTVvP4EOqD4vS7NUC2GtHAQyWhwjqd/AMlGXgnJ2nsqsk+OS98BVgPMUDwm0mG3jZWNuL9XrK/S5OKjDS/J9bI1MGBb3ajEPioIle0+jGyoro845smNKI7zwP27YnrYTDq3a7TAkVQGuNWNEtfVfuiafvApkfcVSk0Xy/PTMVDirmf+9v8VCRMgXTA27GyXBq34qw==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        public LicenseValidationResult Validate(string licenseKey, string expectedProductName, string expectedVersion, string expectedComputerCode)
        {
            if (string.IsNullOrWhiteSpace(licenseKey))
            {
                return Fail(a.w.푶풐());
            }

            string payloadText;
            byte[] signature;
            // A false result stops here, before any signature or deserialization work is done.
            if (!LicenseKeyService.TryParse(licenseKey, out payloadText, out signature))
            {
                return Fail(a.w.푶풇());
            }

            // Verification runs on the raw payload text before deserialization, so a payload whose
            // signature fails is never parsed.
            if (!LicenseSignatureService.Verify(payloadText, signature, a.w.푶풥()))
            {
                return Fail(a.w.푶풡());
            }

            LicensePayload payload;
            // Any exception thrown during deserialization becomes a failure result instead of
            // propagating to the caller.
            try
            {
                payload = LicenseSerializationService.Deserialize(payloadText);
            }
            catch
            {
                return Fail(a.w.푶퐿());
            }

            // Ordinal comparison is case-sensitive and ignores culture, so values that differ only
            // in case or formatting count as mismatches, for example "1.0" against "1.0.0".
            if (!string.Equals(payload.ProductName, expectedProductName, StringComparison.Ordinal))
            {
                return Fail(a.w.푶푹());
            }

            if (!string.Equals(payload.ProductVersion, expectedVersion, StringComparison.Ordinal))
            {
                return Fail(a.w.푶푞());
            }

            if (!string.Equals(payload.ComputerCode, expectedComputerCode, StringComparison.Ordinal))
            {
                return Fail(a.w.푶푣());
            }

            if (!string.Equals(payload.LicenseType, a.w.푶풌(), StringComparison.Ordinal))
            {
                return Fail(a.w.푶푼());
            }

            return new LicenseValidationResult
            {
                IsValid = true,
                Message = a.w.푶푉(),
                Payload = payload
            };
        }

        /// <summary>
        /// Payload is left at its default on failure; only the success path sets it.
        /// </summary>
        private static LicenseValidationResult Fail(string message)
        {
            return new LicenseValidationResult
            {
                IsValid = false,
                Message = message
            };
        }
    }
}
