/*
 * Tests the template designer, check export and import, and the license status and About dialogs.
 * The designer test builds a template with New and Save, drags a field by calling the canvas's
 * protected mouse handlers through reflection, and reloads to check the second Save; dialog tests
 * look for exact control captions.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CheckManagementPelviTor.Models;
using CheckManagementPelviTor.Services;
using CheckManagementPelviTor.UI;
using Xunit;
using static CheckManagementPelviTor.Tests.TestSupport;

namespace CheckManagementPelviTor.Tests
{
    public class TemplateAndDialogTests
    {
        private static void Mouse(Control control, string handler, MouseButtons button, int x, int y)
        {
            // Finds a non-public instance handler by name and calls it with a one-click
            // MouseEventArgs at (x, y) and no wheel delta, so no real input is needed.
            control.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
        }

        [Fact]
        public void DesignerEditsACopyThatSaveWritesToTemplatesJson()
        {
            Reset();
            var storage = new JsonStorageService();
            storage.Load();
            using (var form = new TemplatesForm(storage, new ImportService(storage)))
            {
                form.Show();
                Click(form, "New");
                Click(form, "Save");
                // Single proves New and Save added exactly one non-built-in template.
                CheckTemplate stored = storage.Templates.Single(t => !t.IsBuiltIn);
                float storedX = stored.Fields[0].X;

                var canvas = Field<TemplateDesignerCanvas>(form, "_canvas");
                // 890 by 1140 leaves 20 pixels each side of an 850 by 1100 page, the offset the
                // mouse coordinates add to field positions.
                canvas.Size = new System.Drawing.Size(890, 1140);
                TemplateField field = canvas.SelectedField;
                Mouse(canvas, "OnMouseDown", MouseButtons.Left, (int)(20 + field.X + 5), (int)(20 + field.Y + 5));
                // Pressing 5 pixels inside the field and moving 100 left and 40 down shifts X by
                // exactly -100.
                Mouse(canvas, "OnMouseMove", MouseButtons.Left, (int)(20 + field.X + 5 - 100), (int)(20 + field.Y + 5 + 40));
                Assert.Equal(storedX - 100, field.X);
                // The stored template keeps its X, so the designer edits a copy until Save.
                Assert.Equal(storedX, stored.Fields[0].X);
                // A press on empty space, off every field, drags nothing.
                Mouse(canvas, "OnMouseDown", MouseButtons.Left, 5, 5);
                Mouse(canvas, "OnMouseMove", MouseButtons.Left, 200, 300);
                Assert.Equal(storedX - 100, field.X);

                Click(form, "Save");
            }

            var reloaded = new JsonStorageService();
            reloaded.Load();
            Assert.Equal(4, reloaded.Templates.Count);
            // Four is three built-ins plus the new one; 540 = storedX - 100, so the new template's
            // first field started at X 640.
            Assert.Equal(540, reloaded.Templates.Single(t => !t.IsBuiltIn).Fields[0].X);
        }

        [Fact]
        public void ImportedChecksGetFreshIdsBesideTheExportedOnes()
        {
            Reset();
            var storage = new JsonStorageService();
            storage.Load();
            storage.Checks.Add(new CheckEntry { Id = "c1", PayeeName = "Acme", CheckNumber = 1 });
            var import = new ImportService(storage);
            string path = Path.Combine(TestDataFolder(), "checks-export.json");

            import.ExportChecks(path);
            import.ImportChecks(path);

            // Import appended the exported check after the original c1, keeping its payee but
            // giving it a new id.
            Assert.Equal(new[] { "Acme", "Acme" }, storage.Checks.Select(c => c.PayeeName));
            Assert.Equal("c1", storage.Checks[0].Id);
            Assert.NotEqual("c1", storage.Checks[1].Id);
            // A missing template file throws FileNotFoundException rather than importing nothing.
            Assert.Throws<FileNotFoundException>(() => import.ImportTemplates(Path.Combine(TestDataFolder(), "missing.json")));
        }

        /// <summary>
        /// Creates the data folder, which Reset deletes, so export has somewhere to write.
        /// </summary>
        private static string TestDataFolder()
        {
            Directory.CreateDirectory(DataFolder);
            return DataFolder;
        }

        [Fact]
        public void LicenseStatusShowsTrialDaysAndComputerCode()
        {
            Reset();
            WithMachineIdentifier("MACHINE-0042", () =>
            {
                RuntimeLicenseState state = Program.CreateLicensingService().GetRuntimeState();
                using (var form = new LicenseStatusForm(state))
                {
                    // Contains on a caption list needs exact equality, so one control reads
                    // exactly "14", the first-run trial days.
                    Assert.Contains("14", Texts(form));
                    Assert.Contains(state.MachineIdentity.ComputerCode, Texts(form));
                    // The code must be non-empty, or the Contains above could match any blank
                    // caption.
                    Assert.NotEqual(string.Empty, state.MachineIdentity.ComputerCode);
                }
            });
        }

        [Fact]
        public void AboutShowsProductNameAndVersion()
        {
            Reset();
            RuntimeLicenseState state = Program.CreateLicensingService().GetRuntimeState();
            using (var form = new AboutForm(state))
            {
                Assert.Contains(ProductMetadata.ProductName, Texts(form));
                // As with the license dialog, the name and version must each be one control's
                // whole caption.
                Assert.Contains(AppVersionService.GetCurrentVersion(), Texts(form));
            }
        }
    }
}
