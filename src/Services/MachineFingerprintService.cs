/*
 * Derives a machine identity that licenses are bound to. It first queries WMI through
 * ManagementObjectSearcher and skips values that look like placeholders. If that yields nothing,
 * it reads a registry value under HKEY_LOCAL_MACHINE. The chosen raw value is normalized to
 * uppercase letters and digits and passed to ComputerCodeService to produce the computer code.
 * When neither source gives a value, the identity has an empty fingerprint and an empty code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CheckManagementPelviTor.Licensing.Services;
using CheckManagementPelviTor.Models;
using Microsoft.Win32;

namespace CheckManagementPelviTor.Services
{
    public sealed class MachineFingerprintService
    {
        /// <summary>
        /// IsPlaceholderValue checks this set against normalized text, so an entry only matches if
        /// it is already in normalized form.
        /// </summary>
        private static readonly HashSet<string> PlaceholderValues = new HashSet<string>
        {
            string.Empty,
            a.w.푶푰(),
            a.w.푶푔(),
            a.w.푶푨(),
            a.w.푶푟(),
            a.w.푶푦(),
            a.w.푶푠(),
            a.w.푶풢(),
            a.w.푶풟()
        };

        public MachineIdentity GetCurrentMachineIdentity()
        {
            // Placeholder filtering applies only to the WMI source; the registry value is accepted
            // whenever it is not blank.
            string machineGuid = GetManagementIdentifier();
            if (!string.IsNullOrWhiteSpace(machineGuid))
            {
                return CreateIdentity(a.w.푶푪(), machineGuid);
            }

            string productId = GetRegistryIdentifier();
            if (!string.IsNullOrWhiteSpace(productId))
            {
                return CreateIdentity(a.w.푶푺(), productId);
            }

            return new MachineIdentity
            {
                SourceName = a.w.푶풑(),
                NormalizedFingerprint = string.Empty,
                ComputerCode = string.Empty
            };
        }

        /// <summary>
        /// Normalizing once here builds the stored fingerprint and the computer code from the same
        /// text. For example, " ab-12 cd-34 " is trimmed, uppercased to "AB-12 CD-34" and filtered
        /// to "AB12CD34".
        /// </summary>
        private static MachineIdentity CreateIdentity(string sourceName, string rawValue)
        {
            string normalized = NormalizeValue(rawValue);
            return new MachineIdentity
            {
                SourceName = sourceName,
                NormalizedFingerprint = normalized,
                ComputerCode = ComputerCodeService.CreateFromFingerprint(normalized)
            };
        }

        private static string GetManagementIdentifier()
        {
            try
            {
                using (System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher(a.w.푶푱()))
                using (System.Management.ManagementObjectCollection collection = searcher.Get())
                {
                    // Returns the raw, unnormalized value of the first item whose normalized form
                    // is not a placeholder; CreateIdentity normalizes it afterwards.
                    foreach (System.Management.ManagementBaseObject item in collection)
                    {
                        string value = Convert.ToString(item[a.w.푶풊()]);
                        if (!IsPlaceholderValue(NormalizeValue(value)))
                        {
                            return value;
                        }
                    }
                }
            }
            catch
            {
                // Suppressed: optional machine ID collection failed.
            }

            return string.Empty;
        }

        private static string GetRegistryIdentifier()
        {
            // Convert.ToString returns an empty string for a null object, so a missing key or
            // value gives an empty result, not null. Only an exception in the 64-bit read produces
            // null and moves on to the 32-bit view.
            return ReadRegistryIdentifier(RegistryView.Registry64) ?? ReadRegistryIdentifier(RegistryView.Registry32) ?? string.Empty;
        }

        private static string ReadRegistryIdentifier(RegistryView view)
        {
            try
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                using (RegistryKey subKey = baseKey.OpenSubKey(a.w.푶퐵(), false))
                {
                    return Convert.ToString(subKey == null ? null : subKey.GetValue(a.w.푶푺()));
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// A value counts as a placeholder if it is blank, listed in PlaceholderValues, shorter
        /// than five characters, or one character repeated. For example, "ABCD" and "00000000" are
        /// rejected, while "AB12C" is accepted.
        /// </summary>
        private static bool IsPlaceholderValue(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return true;
            }

            if (PlaceholderValues.Contains(value))
            {
                return true;
            }

            if (value.Length < 5)
            {
                return true;
            }

            return System.Linq.Enumerable.All(value, c => c == value[0]);
        }

        /// <summary>
        /// Null becomes empty. char.IsLetterOrDigit keeps letters and digits, including non-Latin
        /// Unicode letters, and drops hyphens, braces, spaces and other separators.
        /// </summary>
        private static string NormalizeValue(string value)
        {
            return new string((value ?? string.Empty).Trim().ToUpperInvariant().Where(char.IsLetterOrDigit).ToArray());
        }
    }
}
