using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using CheckManagementPelviTor.Models;
using CheckManagementPelviTor.Services;

namespace CheckManagementPelviTor.UI
{
    /// <summary>
    /// Edits one check record, or a new one when the entry is null. Nothing is stored until Save;
    /// Preview and Print use the fields as they stand.
    /// </summary>
    public sealed class CheckEditorForm : Form
    {
        private readonly JsonStorageService _storageService;
        private readonly LicensingService _licensingService;
        private readonly PrintService _printService;
        private readonly CheckEntry? _entry;
        private readonly bool _plainPaper;
        private readonly ComboBox _cmbAccount;
        private readonly NumericUpDown _numCheckNumber;
        private readonly DateTimePicker _dtpDate;
        private readonly ComboBox _cmbPayee;
        private readonly TextBox _txtPayeeAddress;
        private readonly NumericUpDown _numAmount;
        private readonly TextBox _txtAmountWords;
        private readonly TextBox _txtMemo;
        private readonly TextBox _txtNotes;
        private readonly ComboBox _cmbTemplate;
        private readonly CheckBox _chkPrinted;

        public CheckEditorForm(JsonStorageService storageService, LicensingService licensingService, PrintService printService, CheckEntry? entry, bool plainPaper)
        {
            _storageService = storageService;
            _licensingService = licensingService;
            _printService = printService;
            _entry = entry;
            _plainPaper = plainPaper;
            Text = entry == null ? "New Check" : "Edit Check";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(720, 600);
            MinimumSize = new Size(600, 520);
            AutoScroll = true;
            // Below the starting size the form scrolls instead of squeezing its fields.
            AutoScrollMinSize = ClientSize;

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(12) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            _cmbAccount = AddRow(table, "Account", 0, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            // The minimum stays at the default 0, and capping at int.MaxValue keeps the (int) cast
            // in ApplyFields in range.
            _numCheckNumber = AddRow(table, "Check number", 1, new NumericUpDown { Maximum = int.MaxValue });
            _dtpDate = AddRow(table, "Date", 2, new DateTimePicker { Format = DateTimePickerFormat.Short });
            _cmbPayee = AddRow(table, "Payee", 3, new ComboBox { DropDownStyle = ComboBoxStyle.DropDown });
            _txtPayeeAddress = PayeesForm.AddFormRow(table, "Payee address", 4, true);
            // Amounts run from 0 to 999,999,999.99, with cents.
            _numAmount = AddRow(table, "Amount", 5, new NumericUpDown { DecimalPlaces = 2, Maximum = 999999999.99m, ThousandsSeparator = true });
            _txtAmountWords = PayeesForm.AddFormRow(table, "Amount in words", 6);
            // Read-only because it is always recomputed from the amount.
            _txtAmountWords.ReadOnly = true;
            _txtMemo = PayeesForm.AddFormRow(table, "Memo", 7);
            _txtNotes = PayeesForm.AddFormRow(table, "Notes", 8, true);
            _cmbTemplate = AddRow(table, "Template", 9, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            _chkPrinted = AddRow(table, "Printed", 10, new CheckBox());

            var buttons = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                FlowDirection = FlowDirection.RightToLeft,
                Padding = new Padding(12),
                Height = 50,
                WrapContents = false
            };
            // With right-to-left flow the first button added sits at the far right, so the buttons
            // read Save, Preview, Print, Cancel.
            buttons.Controls.Add(PayeesForm.CreateButton("Cancel", (_, _) => { DialogResult = DialogResult.Cancel; Close(); }));
            buttons.Controls.Add(PayeesForm.CreateButton("Print", (_, _) => PrintCheck()));
            buttons.Controls.Add(PayeesForm.CreateButton("Preview", (_, _) => PreviewCheck()));
            buttons.Controls.Add(PayeesForm.CreateButton(UiStrings.Save, (_, _) => SaveCheck()));
            Controls.Add(table);
            Controls.Add(buttons);

            LoadFields();
            // The handlers are attached after loading, so loading an entry keeps its own number and
            // address.
            _numAmount.ValueChanged += (_, _) => _txtAmountWords.Text = AmountToWordsService.Convert(_numAmount.Value);
            // Only picking a stored payee fills the address; typing a name leaves the address as
            // it is.
            _cmbPayee.SelectedIndexChanged += (_, _) => { if (_cmbPayee.SelectedItem is Payee payee) _txtPayeeAddress.Text = payee.Address ?? string.Empty; };
            // Only a new check follows the account's next number; changing the account on an
            // existing check keeps its number.
            if (_entry == null)
            {
                // Raised to 0 because assigning below the box's minimum throws.
                _cmbAccount.SelectedIndexChanged += (_, _) => { if (_cmbAccount.SelectedItem is CheckingAccount account) _numCheckNumber.Value = Math.Max(account.NextCheckNumber, 0); };
            }
        }

        private static T AddRow<T>(TableLayoutPanel table, string label, int row, T control) where T : Control
        {
            // Adds 34-pixel row styles until this row has one; rows that already have a style are
            // left alone.
            while (table.RowStyles.Count <= row)
            {
                table.RowStyles.Add(new RowStyle(SizeType.Absolute, 34));
            }
            control.Dock = DockStyle.Fill;
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
            table.Controls.Add(control, 1, row);
            return control;
        }

        private void LoadFields()
        {
            // The items are the stored objects themselves, so SaveCheck advances the stored
            // account directly.
            _cmbAccount.Items.AddRange(_storageService.Accounts.ToArray<object>());
            _cmbPayee.Items.AddRange(_storageService.Payees.OrderBy(p => p.Name).ToArray<object>());
            _cmbTemplate.Items.AddRange(_storageService.Templates.ToArray<object>());

            AppSettings settings = _storageService.Settings;
            // The account is the entry's own, else the last one used, else the first; it is null
            // when there are no accounts.
            CheckingAccount? account = _storageService.FindAccount(_entry?.CheckingAccountId ?? settings.LastAccountId) ?? _storageService.Accounts.FirstOrDefault();
            CheckTemplate? template = _storageService.FindTemplate(_entry?.TemplateIdUsed ?? settings.LastTemplateId) ?? _storageService.Templates.FirstOrDefault();
            _cmbAccount.SelectedItem = account;
            _cmbTemplate.SelectedItem = template;

            // A new check takes the account's next number, or 1 when there is no account, and
            // today's date.
            CheckEntry entry = _entry ?? new CheckEntry { CheckNumber = account?.NextCheckNumber ?? 1, IssueDate = DateTime.Today };
            // Raised to the box's minimum of 0, since a lower value would throw.
            _numCheckNumber.Value = Math.Max(entry.CheckNumber, 0);
            // The picker rejects dates before its MinDate, so an unset stored date shows as today.
            _dtpDate.Value = entry.IssueDate < _dtpDate.MinDate ? DateTime.Today : entry.IssueDate;
            _cmbPayee.Text = entry.PayeeName ?? string.Empty;
            _txtPayeeAddress.Text = entry.PayeeAddress ?? string.Empty;
            // Clamped into the box's range: -5 shows as 0, and 2,000,000,000 shows as
            // 999,999,999.99.
            _numAmount.Value = Math.Min(Math.Max(entry.AmountNumeric, 0), _numAmount.Maximum);
            // Set here because the ValueChanged handler is not attached yet.
            _txtAmountWords.Text = AmountToWordsService.Convert(_numAmount.Value);
            _txtMemo.Text = entry.Memo ?? string.Empty;
            _txtNotes.Text = entry.Notes ?? string.Empty;
            _chkPrinted.Checked = entry.Printed;
        }

        /// <summary>
        /// Copies the fields into the entry; ids and dates are left to the caller.
        /// </summary>
        private void ApplyFields(CheckEntry entry)
        {
            // Null when no account is selected.
            entry.CheckingAccountId = (_cmbAccount.SelectedItem as CheckingAccount)?.Id;
            entry.CheckNumber = (int)_numCheckNumber.Value;
            // Only the date is kept; the time of day is dropped.
            entry.IssueDate = _dtpDate.Value.Date;
            entry.PayeeName = _cmbPayee.Text.Trim();
            entry.PayeeAddress = _txtPayeeAddress.Text.Trim();
            entry.AmountNumeric = _numAmount.Value;
            // The words come from the amount, not from the read-only text box.
            entry.AmountInWords = AmountToWordsService.Convert(_numAmount.Value);
            entry.Memo = _txtMemo.Text.Trim();
            entry.Notes = _txtNotes.Text.Trim();
            entry.TemplateIdUsed = (_cmbTemplate.SelectedItem as CheckTemplate)?.Id;
            entry.Printed = _chkPrinted.Checked;
        }

        private void SaveCheck()
        {
            if (string.IsNullOrWhiteSpace(_cmbPayee.Text))
            {
                MessageBox.Show(this, UiStrings.PayeeNameRequired, UiStrings.Validation, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Only a new check gets a fresh id and creation time; an existing one keeps both.
            CheckEntry entry = _entry ?? new CheckEntry { Id = Guid.NewGuid().ToString("N"), CreatedDate = DateTime.Now };
            ApplyFields(entry);
            entry.ModifiedDate = DateTime.Now;
            if (_entry == null)
            {
                _storageService.Checks.Add(entry);
            }

            // CheckingAccount leaves advancing its next number to its callers.
            if (_cmbAccount.SelectedItem is CheckingAccount account && entry.CheckNumber >= account.NextCheckNumber)
            {
                // If the next number is 105, saving check 110 sets it to 111, and saving check 100
                // leaves it at 105.
                account.NextCheckNumber = entry.CheckNumber + 1;
                _storageService.SaveAccounts();
            }

            // Remembered so the next new check starts with this account and template.
            _storageService.Settings.LastAccountId = entry.CheckingAccountId;
            _storageService.Settings.LastTemplateId = entry.TemplateIdUsed;
            _storageService.SaveSettings();
            _storageService.SaveChecks();
            DialogResult = DialogResult.OK;
            Close();
        }

        private PrintDocument CreateDocument()
        {
            // A scratch entry, so Preview and Print never change the stored check or its Printed
            // flag.
            var entry = new CheckEntry();
            ApplyFields(entry);
            return _printService.CreateDocument(entry, _cmbAccount.SelectedItem as CheckingAccount, _cmbTemplate.SelectedItem as CheckTemplate, _plainPaper);
        }

        private void PreviewCheck()
        {
            // The license state is read again on each click.
            using var form = new CheckPreviewForm(CreateDocument(), _licensingService.GetRuntimeState().IsLicensed);
            form.ShowDialog(this);
        }

        private void PrintCheck()
        {
            _printService.Print(this, CreateDocument(), _licensingService.GetRuntimeState().IsLicensed);
        }
    }
}
