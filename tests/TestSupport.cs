using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

// The tests share one HOME, so they run one at a time over data files and a registry of their own.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CheckManagementPelviTor.Tests
{
    internal static class TestSupport
    {
        public static string DataFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PelviTor", "CheckManagementPelviTor", "Data");

        /// <summary>
        /// Starts a test as a first run: no data files and no product registry values.
        /// </summary>
        public static void Reset()
        {
            if (Directory.Exists(DataFolder))
            {
                Directory.Delete(DataFolder, true);
            }
            Registry.CurrentUser.DeleteSubKeyTree(a.w.푶풪(), false);
        }

        /// <summary>
        /// Runs the action with the registry identifier that MachineFingerprintService falls back
        /// to when WMI gives nothing, then removes it.
        /// </summary>
        public static void WithMachineIdentifier(string value, Action action)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(a.w.푶퐵()))
            {
                key.SetValue(a.w.푶푺(), value);
            }
            try
            {
                action();
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(a.w.푶퐵(), false);
            }
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control nested in AllControls(child))
                {
                    yield return nested;
                }
            }
        }

        public static void Click(Control form, string buttonText)
        {
            AllControls(form).OfType<Button>().Single(b => b.Text == buttonText).PerformClick();
        }

        public static List<string> Texts(Control form)
        {
            return AllControls(form).Select(c => c.Text).ToList();
        }
    }
}
