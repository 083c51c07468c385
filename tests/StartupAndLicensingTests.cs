/*
 * Checks first start, trial expiry, refusal of bad license keys, derivation of the computer code
 * and recovery from an unreadable data file. Most tests call Reset so no data files or product
 * registry values remain; the trial start lives in the current user's registry and the machine
 * identifier in a local machine key that WithMachineIdentifier sets and removes. The computer code
 * test skips Reset because it reads no data files.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CheckManagementPelviTor.Licensing.Services;
using CheckManagementPelviTor.Models;
using CheckManagementPelviTor.Services;
using Xunit;
using static CheckManagementPelviTor.Tests.TestSupport;

namespace CheckManagementPelviTor.Tests
{
    public class StartupAndLicensingTests
    {
        [Fact]
        public void StartLoadsBuiltInTemplatesAndOpensInTrial()
        {
            Reset();
            // Building the main window alone must write templates.json, as the File.Exists
            // assertion shows.
            using (var form = Program.CreateMainForm())
            {
                var storage = new JsonStorageService();
                storage.Load();
                Assert.Equal(new[] { "top", "middle", "bottom" }, storage.Templates.Select(t => t.StockPosition));
                Assert.True(File.Exists(Path.Combine(DataFolder, "templates.json")));

                RuntimeLicenseState state = Field<RuntimeLicenseState>(form, "_runtimeState");
                Assert.False(state.IsLicensed);
                Assert.False(state.TrialStatus.IsExpired);
                // Fourteen days remain on the first day, with first run today, so the trial counts
                // 14 days from first run.
                Assert.Equal(14, state.TrialStatus.RemainingTrialDays);
                Assert.Equal(DateTime.Today, state.TrialStatus.FirstRunDate);
                Assert.Equal("License: " + state.TrialStatus.StatusMessage, Field<Label>(form, "_lblLicenseStatus").Text);
            }
        }

        [Fact]
        public void TrialExpiresOnceFourteenDaysHavePassed()
        {
            Reset();
            // The date goes in as a yyyy-MM-dd string and comes back as FirstRunDate.
            new RegistryStorageService().SetString(a.w.푶풉(), DateTime.Today.AddDays(-15).ToString("yyyy-MM-dd"));

            TrialStatus status = Program.CreateLicensingService().GetRuntimeState().TrialStatus;

            Assert.True(status.IsExpired);
            // 14 - 15 would be -1, yet 0 is expected, so remaining days do not go below zero.
            Assert.Equal(0, status.RemainingTrialDays);
            Assert.Equal(DateTime.Today.AddDays(-15), status.FirstRunDate);
        }

        [Fact]
        public void ActivationRefusesEachBadKeyWithItsOwnReasonAndStoresNoKey()
        {
            Reset();
            LicensingService licensing = Program.CreateLicensingService();
            string payload = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"ProductName\":\"x\"}"));
            // Bytes 0 through 255 give well-formed base64 that was never signed.
            string signature = Convert.ToBase64String(Enumerable.Range(0, 256).Select(i => (byte)i).ToArray());

            ActivationResult empty = licensing.ActivateLicense("  ", null);
            ActivationResult malformed = licensing.ActivateLicense("not-a-key", null);
            // The break and space around the dot are included, and this key's reason must still
            // differ from the malformed key's.
            ActivationResult unsigned = licensing.ActivateLicense(payload + ".\r\n " + signature, null);

            Assert.All(new[] { empty, malformed, unsigned }, r => Assert.False(r.Success));
            Assert.Equal(3, new[] { empty.Message, malformed.Message, unsigned.Message }.Distinct().Count());
            RuntimeLicenseState state = licensing.GetRuntimeState();
            Assert.False(state.IsLicensed);
            // After refusals the stored key reads as an empty string, not null.
            Assert.Equal(string.Empty, state.InstalledLicenseKey);
        }

        [Fact]
        public void ComputerCodeComesFromTheNormalizedFingerprint()
        {
            // Expected empty before the identifier is set, so the test relies on the machine
            // giving no fingerprint of its own.
            Assert.Equal(string.Empty, new MachineFingerprintService().GetCurrentMachineIdentity().ComputerCode);

            WithMachineIdentifier(" ab-12 cd 34 ", () =>
            {
                MachineIdentity identity = new MachineFingerprintService().GetCurrentMachineIdentity();
                // " ab-12 cd 34 " becomes "AB12CD34": spaces and hyphens dropped, letters
                // upper-cased.
                Assert.Equal("AB12CD34", identity.NormalizedFingerprint);
                Assert.Matches("^[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}$", identity.ComputerCode);
                // The code equals CreateFromFingerprint of the normalized form, so raw input
                // matters only through normalization.
                Assert.Equal(ComputerCodeService.CreateFromFingerprint("AB12CD34"), identity.ComputerCode);
            });
        }

        [Fact]
        public void UnreadableDataFileIsCopiedAsideAndReplacedByItsDefault()
        {
            Reset();
            Directory.CreateDirectory(DataFolder);
            File.WriteAllText(Path.Combine(DataFolder, "accounts.json"), "{ not json");

            var storage = new JsonStorageService();
            storage.Load();

            // Load keeps no accounts from the broken file, rewrites it as "[]" and keeps exactly
            // one copy of the old text named accounts.json.backup- plus a suffix.
            Assert.Empty(storage.Accounts);
            Assert.Equal("[]", File.ReadAllText(Path.Combine(DataFolder, "accounts.json")));
            string backup = Assert.Single(Directory.GetFiles(DataFolder, "accounts.json.backup-*"));
            Assert.Equal("{ not json", File.ReadAllText(backup));
        }
    }
}
