/*
 * Reads and writes string values under one HKEY_CURRENT_USER subkey, and CreateSubKey creates that
 * subkey on first access. Registry errors are swallowed: reads return the supplied default and
 * writes do nothing.
 */
using System;
using Microsoft.Win32;

namespace CheckManagementPelviTor.Services
{
    public sealed class RegistryStorageService
    {
        public string GetString(string valueName, string defaultValue)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(a.w.푶풪()))
                {
                    // A missing value yields defaultValue, and a stored value of another kind is
                    // converted to its text form.
                    return Convert.ToString(key == null ? null : key.GetValue(valueName, defaultValue)) ?? defaultValue;
                }
            }
            catch
            {
                return defaultValue;
            }
        }

        public void SetString(string valueName, string value)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(a.w.푶풪()))
                {
                    if (key != null)
                    {
                        // Null is written as an empty string, and every value is stored as a
                        // REG_SZ string.
                        key.SetValue(valueName, value ?? string.Empty, RegistryValueKind.String);
                    }
                }
            }
            catch
            {
            }
        }
    }
}
