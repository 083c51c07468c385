/*
 * Drives the check editor, main window grid, check renderer, accounts form and payees form against
 * the JSON data files. Each test first calls Reset for an empty data folder, seeds a
 * JsonStorageService, sets private controls through Field and presses buttons by caption through
 * Click, then loads a new storage to see what reached disk. Seeded data is saved before a form
 * that loads on its own, such as Program.CreateMainForm, is built, while forms handed the storage
 * instance also see unsaved additions.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CheckManagementPelviTor.Models;
using CheckManagementPelviTor.Services;
using CheckManagementPelviTor.UI;
using Xunit;
using static CheckManagementPelviTor.Tests.TestSupport;

namespace CheckManagementPelviTor.Tests
{
    public class CheckTests
    {
        /// <summary>
        /// Every reload uses a new instance, so assertions read the files on disk rather than
        /// another object's memory.
        /// </summary>
        private static JsonStorageService LoadStorage()
        {
            var storage = new JsonStorageService();
            storage.Load();
            return storage;
        }

        /// <summary>
        /// Saves at once so that forms built from a later Load see the account; next check number
        /// 1001 is what the editor test expects to consume.
        /// </summary>
        private static CheckingAccount AddAccount(JsonStorageService storage, string name)
        {
            var account = new CheckingAccount { Id = Guid.NewGuid().ToString("N"), AccountName = name, RoutingNumber = "021000021", AccountNumber = "12345", NextCheckNumber = 1001 };
            storage.Accounts.Add(account);
            storage.SaveAccounts();
            return account;
        }

        /// <summary>
        /// Templates[0] is only there because Load supplies the built-in templates on a first run.
        /// </summary>
        private static CheckEntry AddCheck(JsonStorageService storage, CheckingAccount account, int number, string payee)
        {
            var check = new CheckEntry { Id = Guid.NewGuid().ToString("N"), CheckingAccountId = account.Id, CheckNumber = number, IssueDate = DateTime.Today, PayeeName = payee, AmountNumeric = 10m, TemplateIdUsed = storage.Templates[0].Id };
            storage.Checks.Add(check);
            storage.SaveChecks();
            return check;
        }

        [Fact]
        public void EditorSavesANewCheckAndAdvancesTheAccountNumber()
        {
            Reset();
            JsonStorageService storage = LoadStorage();
            // Adding "Spare" first means the check lands on "Operating" only if the editor follows
            // Settings.LastAccountId instead of taking the first account.
            AddAccount(storage, "Spare");
            CheckingAccount account = AddAccount(storage, "Operating");
            // Never saved; the editor reaches this payee only through the shared storage instance,
            // yet the reload below must find its address on the check.
            storage.Payees.Add(new Payee { Id = "p1", Name = "Acme Supplies", Address = "1 Main St" });
            storage.Settings.LastAccountId = account.Id;
            storage.Settings.LastTemplateId = storage.Templates[1].Id;

            using (var form = new CheckEditorForm(storage, Program.CreateLicensingService(), new PrintService(new CheckRenderService()), null, true))
            {
                form.Show();
                Field<ComboBox>(form, "_cmbPayee").SelectedIndex = 0;
                // Expected in words as "one thousand two hundred thirty-four and 50/100 dollars":
                // the whole part is spelled out and .5 becomes a two-digit 50/100 fraction.
                Field<NumericUpDown>(form, "_numAmount").Value = 1234.5m;
                Click(form, "Save");
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }

            JsonStorageService saved = LoadStorage();
            CheckEntry check = Assert.Single(saved.Checks);
            // The account's 1001 goes on the check and the account is stored with 1002, so each
            // save consumes one number.
            Assert.Equal(1001, check.CheckNumber);
            Assert.Equal("1 Main St", check.PayeeAddress);
            Assert.Equal("one thousand two hundred thirty-four and 50/100 dollars", check.AmountInWords);
            Assert.Equal(account.Id, check.CheckingAccountId);
            Assert.Equal(saved.Templates[1].Id, check.TemplateIdUsed);
            Assert.Equal(1002, saved.FindAccount(account.Id).NextCheckNumber);
            Assert.Equal(account.Id, saved.Settings.LastAccountId);
            Assert.Equal(saved.Templates[1].Id, saved.Settings.LastTemplateId);
        }

        [Fact]
        public void SearchAndAccountFilterNarrowTheGridAndPrintStaysOffUnlicensed()
        {
            Reset();
            JsonStorageService storage = LoadStorage();
            CheckingAccount operating = AddAccount(storage, "Operating");
            CheckingAccount payroll = AddAccount(storage, "Payroll");
            AddCheck(storage, operating, 1001, "Acme Supplies");
            AddCheck(storage, operating, 1002, "Globex");
            AddCheck(storage, payroll, 2001, "Acme Payroll Services");

            // The form loads from disk, which is why AddAccount and AddCheck save immediately.
            using (var form = Program.CreateMainForm())
            {
                var grid = Field<DataGridView>(form, "_grid");
                // Setting Text alone must refilter the grid, as the count is checked with no
                // button press between.
                Field<TextBox>(form, "_txtSearch").Text = "ACME";
                // "ACME" matches Acme Supplies and Acme Payroll Services but not Globex, so case
                // is ignored.
                Assert.Equal(2, grid.Rows.Count);
                Field<TextBox>(form, "_txtSearch").Text = "payroll";
                Assert.Equal(new[] { 2001 }, grid.Rows.Cast<DataGridViewRow>().Select(r => ((CheckEntry)r.DataBoundItem).CheckNumber));
                // Clearing the search first leaves the account filter as the only thing narrowing
                // the grid.
                Field<TextBox>(form, "_txtSearch").Text = string.Empty;
                Field<ComboBox>(form, "_cmbAccountFilter").SelectedItem = Field<ComboBox>(form, "_cmbAccountFilter").Items.OfType<CheckingAccount>().Single(a => a.Id == operating.Id);
                // Both checks share today's date, and 1002 lists before 1001, the reverse of
                // insertion and of ascending number.
                Assert.Equal(new[] { 1002, 1001 }, grid.Rows.Cast<DataGridViewRow>().Select(r => ((CheckEntry)r.DataBoundItem).CheckNumber));

                Assert.NotNull(grid.CurrentRow);
                // A row is current yet Print stays off, because after Reset the program runs in
                // trial with no license.
                Assert.False(Field<Button>(form, "_btnPrint").Enabled);
            }
        }

        [Fact]
        public void RendererDrawsTheTemplateFieldsAndTheGuideOnlyOnPlainPaper()
        {
            Reset();
            JsonStorageService storage = LoadStorage();
            CheckTemplate template = storage.Templates[0];
            TemplateField payee = template.Fields.Single(f => f.Kind == CheckFieldContentKinds.Payee);
            // A run of wide W glyphs makes ink inside the payee box likely; the null argument is
            // passed as is.
            var check = new CheckEntry { PayeeName = "WWWWWWWWWW", CheckNumber = 7 };

            foreach (bool plainPaper in new[] { true, false })
            {
                using (var bitmap = new Bitmap(850, 1100))
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.White);
                    new CheckRenderService().Render(graphics, new Rectangle(0, 0, 850, 1100), check, null, template, plainPaper);
                    // Range(start, count) scans X to X+Width-1 and Y to Y+Height-1 in bitmap
                    // pixels; any pixel with brightness below 0.5 counts as drawn ink.
                    bool inkInPayee = Enumerable.Range((int)payee.X, (int)payee.Width).Any(x => Enumerable.Range((int)payee.Y, (int)payee.Height).Any(y => bitmap.GetPixel(x, y).GetBrightness() < 0.5f));
                    Assert.True(inkInPayee);
                    // The guide's left edge runs down x = 20 from the top slot's offset.
                    Assert.Equal(plainPaper, bitmap.GetPixel(20, 150).ToArgb() != Color.White.ToArgb());
                }
            }
        }

        [Fact]
        public void AccountsFormSavesAnAccountThatTheFilterLists()
        {
            Reset();
            JsonStorageService storage = LoadStorage();
            using (var form = new AccountsForm(storage))
            {
                form.Show();
                Field<TextBox>(form, "_accountNameBox").Text = "Operating";
                Field<TextBox>(form, "_routingNumberBox").Text = "021000021";
                Field<NumericUpDown>(form, "_nextCheckNumberBox").Value = 500;
                // Operating keeps routing 021000021 and next number 500 once saved.
                Click(form, "Save");
                // A second account that sorts last stays in the editor after its Save.
                Click(form, "New");
                Field<TextBox>(form, "_accountNameBox").Text = "Payroll";
                Click(form, "Save");
                Field<TextBox>(form, "_bankNameBox").Text = "First Bank";
                // Single below fails if this Save had added a second Payroll, so it must update
                // the account still in the editor.
                Click(form, "Save");
                form.Close();
            }

            Assert.Equal("First Bank", LoadStorage().Accounts.Single(a => a.AccountName == "Payroll").BankName);
            CheckingAccount account = LoadStorage().Accounts.Single(a => a.AccountName == "Operating");
            Assert.Equal("021000021", account.RoutingNumber);
            Assert.Equal(500, account.NextCheckNumber);
            // A new main window loads accounts from disk and lists Operating in its filter.
            using (var main = Program.CreateMainForm())
            {
                Assert.Contains(Field<ComboBox>(main, "_cmbAccountFilter").Items.OfType<CheckingAccount>(), a => a.AccountName == "Operating");
            }
        }

        [Fact]
        public void PayeesFormKeepsEditingTheSavedPayee()
        {
            Reset();
            JsonStorageService storage = LoadStorage();
            storage.Payees.Add(new Payee { Id = "p1", Name = "Acme", Address = "1 Main St" });
            using (var form = new PayeesForm(storage))
            {
                form.Show();
                Click(form, "New");
                Field<TextBox>(form, "_nameBox").Text = "Zeta";
                Click(form, "Save");
                // After Save the editor still holds Zeta, so the next Save updates Zeta instead of
                // adding a record.
                Assert.Equal("Zeta", Field<TextBox>(form, "_nameBox").Text);
                Field<TextBox>(form, "_addressBox").Text = "2 Oak Ave";
                Click(form, "Save");
                form.Close();
            }

            // Acme was only added in memory, so its address on disk shows the form's save writes
            // the whole list; exactly two addresses proves Zeta was not duplicated.
            Assert.Equal(new[] { "1 Main St", "2 Oak Ave" }, LoadStorage().Payees.OrderBy(p => p.Name).Select(p => p.Address));
        }
    }
}
