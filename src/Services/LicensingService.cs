/*
 * Combines machine identity, trial status and a stored license key into one runtime license state,
 * and activates new keys. GetRuntimeState reads the key and customer details from
 * RegistryStorageService. It validates the key against the current app version and this machine's
 * computer code, then writes a status value back to storage. ActivateLicense first calls
 * GetRuntimeState to get that version and code, then validates the offered key. A valid key is
 * normalized and stored with the customer details; an invalid key only changes the status value.
 */
using CheckManagementPelviTor.Models;

namespace CheckManagementPelviTor.Services
{
    public sealed class LicensingService
    {
        private readonly RegistryStorageService registryStorage;
        private readonly MachineFingerprintService machineFingerprint;
        private readonly TrialService trialService;
        private readonly LicenseVerificationService licenseVerification;

        public LicensingService(
            RegistryStorageService registryStorageService,
            MachineFingerprintService machineFingerprintService,
            TrialService trialService,
            LicenseVerificationService licenseVerificationService)
        {
            registryStorage = registryStorageService;
            machineFingerprint = machineFingerprintService;
            this.trialService = trialService;
            licenseVerification = licenseVerificationService;
        }

        public RuntimeLicenseState GetRuntimeState()
        {
            MachineIdentity machineIdentity = machineFingerprint.GetCurrentMachineIdentity();
            TrialStatus trialStatus = trialService.GetStatus();
            // A missing stored key reads as an empty string, which Validate rejects at its first
            // check, so an install with no key is reported as unlicensed with that message.
            string licenseKey = registryStorage.GetString(a.w.푶푅(), string.Empty);
            // The computer code comes from the fingerprint just taken. If no machine identifier
            // was found, that code is empty, so a key carrying a non-empty code will not match.
            LicenseValidationResult validationResult = licenseVerification.Validate(
                licenseKey,
                a.w.푻(),
                AppVersionService.GetCurrentVersion(),
                machineIdentity.ComputerCode);

            RuntimeLicenseState state = new RuntimeLicenseState
            {
                IsLicensed = validationResult.IsValid,
                ProductVersion = AppVersionService.GetCurrentVersion(),
                InstalledLicenseKey = licenseKey,
                MachineIdentity = machineIdentity,
                TrialStatus = trialStatus,
                ValidationResult = validationResult,
                CustomerInfo = LoadCustomerInfo()
            };

            // When unlicensed, the message is the validation failure reason rather than the trial
            // text; trial details remain available in TrialStatus.
            state.StatusMessage = state.IsLicensed
                ? a.w.푶푏()
                : validationResult.Message;

            // Picks one of three status strings, checked in order: licensed, then expired trial,
            // otherwise active trial. This write runs on every call, so merely reading the state
            // also updates storage.
            registryStorage.SetString(a.w.푶푍(), state.IsLicensed ? a.w.푶풤() : trialStatus.IsExpired ? a.w.푶풠() : a.w.푶풃());
            return state;
        }

        public ActivationResult ActivateLicense(string licenseKey, CustomerInfo customerInfo)
        {
            // Calling GetRuntimeState here also rewrites the stored status value before the new
            // key is checked.
            RuntimeLicenseState runtimeState = GetRuntimeState();
            LicenseValidationResult validationResult = licenseVerification.Validate(
                licenseKey,
                a.w.푻(),
                runtimeState.ProductVersion,
                runtimeState.MachineIdentity.ComputerCode);

            // A rejected key leaves the previously stored key and customer details untouched and
            // only overwrites the status value.
            if (!validationResult.IsValid)
            {
                registryStorage.SetString(a.w.푶푍(), a.w.푶풯());
                return new ActivationResult
                {
                    Success = false,
                    Message = validationResult.Message
                };
            }

            // The normalized form of the key is stored, not the raw input, and that stored form is
            // what GetRuntimeState later reads and validates.
            registryStorage.SetString(a.w.푶푅(), CheckManagementPelviTor.Licensing.Services.LicenseKeyService.NormalizeLicenseKey(licenseKey));
            registryStorage.SetString(a.w.푶푍(), a.w.푶풤());
            SaveCustomerInfo(customerInfo);

            return new ActivationResult
            {
                Success = true,
                Message = a.w.푶푥()
            };
        }

        private CustomerInfo LoadCustomerInfo()
        {
            return new CustomerInfo
            {
                CustomerName = registryStorage.GetString(a.w.푶풏(), string.Empty),
                CompanyName = registryStorage.GetString(a.w.푶푓(), string.Empty),
                Email = registryStorage.GetString(a.w.푶푬(), string.Empty),
                PurchaseDate = registryStorage.GetString(a.w.푶풚(), string.Empty)
            };
        }

        private void SaveCustomerInfo(CustomerInfo customerInfo)
        {
            // A null argument is replaced by a new CustomerInfo, and any null property is written
            // as an empty string, so each save overwrites all four stored values.
            customerInfo = customerInfo ?? new CustomerInfo();
            registryStorage.SetString(a.w.푶풏(), customerInfo.CustomerName ?? string.Empty);
            registryStorage.SetString(a.w.푶푓(), customerInfo.CompanyName ?? string.Empty);
            registryStorage.SetString(a.w.푶푬(), customerInfo.Email ?? string.Empty);
            registryStorage.SetString(a.w.푶풚(), customerInfo.PurchaseDate ?? string.Empty);
        }
    }
}
