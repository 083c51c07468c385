/*
 * Runs the main window: a grid of stored checks, filtered by a search box and an account selector,
 * plus buttons and menus that open modal editor, preview, print and licensing dialogs. After each
 * dialog that can change stored data, the form reloads settings, the account list and the grid;
 * the editor and licensing dialogs also re-read license state. _runtimeState caches the licensing
 * service's state and gates the Print button. If the first showing finds no license, a startup
 * licensing dialog is posted once, and all data is saved when the window closes.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CheckManagementPelviTor.Models;
using CheckManagementPelviTor.Services;

namespace CheckManagementPelviTor.UI
{
    public sealed class MainForm : Form
    {
        private readonly JsonStorageService _storageService;
        private readonly LicensingService _licensingService;
        private readonly ImportService _importService;
        private readonly PrintService _printService;
        private readonly DataGridView _grid;
        private readonly TextBox _txtSearch;
        private readonly ComboBox _cmbAccountFilter;
        private readonly CheckBox _chkPlainPaperPreview;
        private readonly Button _btnPrint;
        private readonly Label _lblLicenseStatus;
        /// <summary>
        /// Null until RefreshLicenseState runs at the end of the constructor. RefreshActionButtons
        /// checks for null because LoadChecks runs earlier.
        /// </summary>
        private RuntimeLicenseState _runtimeState;
        /// <summary>
        /// Limits the startup licensing prompt to the first OnShown.
        /// </summary>
        private bool _startupLicenseCheckCompleted;

        public MainForm(JsonStorageService storageService, LicensingService licensingService)
        {
            _storageService = storageService;
            _licensingService = licensingService;
            // The print service created here is also handed to the check editor, so preview and
            // print share one instance.
            _importService = new ImportService(storageService);
            _printService = new PrintService(new CheckRenderService());

            Text = "Check Management PelviTor";
            StartPosition = FormStartPosition.CenterScreen;
            WindowState = FormWindowState.Maximized;
            MinimumSize = new Size(1200, 780);

            var menu = BuildMenu();
            _lblLicenseStatus = new Label
            {
                Dock = DockStyle.Top,
                Height = 36,
                Padding = new Padding(10, 8, 10, 0),
                Font = new Font("Segoe UI", 9f, FontStyle.Bold)
            };

            var toolbar = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false, AutoScroll = true, FlowDirection = FlowDirection.LeftToRight };
            _txtSearch = new TextBox { Width = 220 };
            // The grid is rebuilt on every keystroke in the search box and on every account
            // change.
            _txtSearch.TextChanged += (_, _) => LoadChecks();
            _cmbAccountFilter = new ComboBox { Width = 180, DropDownStyle = ComboBoxStyle.DropDownList };
            _cmbAccountFilter.SelectedIndexChanged += (_, _) => LoadChecks();
            _chkPlainPaperPreview = new CheckBox { Text = "Plain paper preview", AutoSize = true, Margin = new Padding(8, 8, 8, 0) };
            // The preview setting is saved as soon as it changes. LoadSettings assigning Checked
            // also triggers this save when the stored value differs from the box.
            _chkPlainPaperPreview.CheckedChanged += (_, _) => { _storageService.Settings.PlainPaperPreview = _chkPlainPaperPreview.Checked; _storageService.SaveSettings(); };

            toolbar.Controls.Add(new Label { Text = "Search", AutoSize = true, Margin = new Padding(0, 8, 4, 0) });
            toolbar.Controls.Add(_txtSearch);
            toolbar.Controls.Add(new Label { Text = "Account", AutoSize = true, Margin = new Padding(10, 8, 4, 0) });
            toolbar.Controls.Add(_cmbAccountFilter);
            toolbar.Controls.Add(_chkPlainPaperPreview);
            toolbar.Controls.Add(CreateButton("Add", (_, _) => OpenEditor(null)));
            toolbar.Controls.Add(CreateButton("Edit", (_, _) => OpenEditor(GetSelectedCheck())));
            toolbar.Controls.Add(CreateButton("Delete", (_, _) => DeleteSelected()));
            toolbar.Controls.Add(CreateButton("Preview", (_, _) => PrintPreviewSelected()));
            _btnPrint = CreateButton("Print", (_, _) => PrintSelected());
            toolbar.Controls.Add(_btnPrint);
            toolbar.Controls.Add(CreateButton("Accounts", (_, _) => OpenAccounts()));
            toolbar.Controls.Add(CreateButton("Payees", (_, _) => OpenPayees()));
            toolbar.Controls.Add(CreateButton("Templates", (_, _) => OpenTemplates()));

            _grid = CreateGrid();
            _grid.SelectionChanged += (_, _) => RefreshActionButtons();
            _grid.DoubleClick += (_, _) => OpenEditor(GetSelectedCheck());

            var panel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 2, Padding = new Padding(8) };
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 46));
            panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            panel.Controls.Add(toolbar, 0, 0);
            panel.Controls.Add(_grid, 0, 1);

            // Later-added controls dock first, so the menu takes the top edge, the license banner
            // sits below it and the panel fills the rest.
            Controls.Add(panel);
            Controls.Add(_lblLicenseStatus);
            Controls.Add(menu);
            MainMenuStrip = menu;

            // Order matters here. Settings load first, then the account list, whose selection
            // change already reloads the grid, then the grid itself. License state comes last; it
            // sets _runtimeState and re-checks the Print button.
            LoadSettings();
            LoadAccountFilter();
            LoadChecks();
            RefreshLicenseState();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // All stores are saved before the base class raises FormClosing.
            _storageService.SaveAll();
            base.OnFormClosing(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (_startupLicenseCheckCompleted)
            {
                return;
            }

            _startupLicenseCheckCompleted = true;
            if (!_runtimeState.IsLicensed)
            {
                // BeginInvoke posts the prompt, so the main window finishes appearing before the
                // modal dialog opens over it.
                BeginInvoke((Action)RunStartupLicensing);
            }
        }

        private void RunStartupLicensing()
        {
            // The posted call can run after the form was closed, so a disposed form skips the
            // dialog.
            if (IsDisposed)
            {
                return;
            }

            using var form = new LicensingForm(_licensingService, true);
            form.ShowDialog(this);
            // Activation may have succeeded, so the banner and Print button are refreshed and the
            // main window is brought back to the front.
            RefreshLicenseState();
            Activate();
        }

        private MenuStrip BuildMenu()
        {
            var menu = new MenuStrip();
            var fileMenu = new ToolStripMenuItem("File");
            fileMenu.DropDownItems.Add("Licensing", null, (_, _) => OpenLicensing());
            fileMenu.DropDownItems.Add("Your Computer Code", null, (_, _) => ShowComputerCode());
            fileMenu.DropDownItems.Add("License Status", null, (_, _) => ShowLicenseStatus());

            var helpMenu = new ToolStripMenuItem("Help");
            helpMenu.DropDownItems.Add("Customer Guide", null, (_, _) => OpenCustomerGuide());
            helpMenu.DropDownItems.Add("Purchase License", null, (_, _) => OpenPurchasePage());
            helpMenu.DropDownItems.Add("About", null, (_, _) => ShowAbout());

            menu.Items.Add(fileMenu);
            menu.Items.Add(helpMenu);
            return menu;
        }

        private void OpenCustomerGuide()
        {
            BrowserLinkHelper.Open(this, "https://software.example/customer-guide");
        }

        private void OpenPurchasePage()
        {
            BrowserLinkHelper.Open(this, "https://software.example/purchase");
        }

        private void ShowComputerCode()
        {
            // Uses the cached state from the last refresh.
            MessageBox.Show(this, _runtimeState.MachineIdentity.ComputerCode, "Computer Code", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private static Button CreateButton(string text, EventHandler handler)
        {
            var button = new Button { Text = text, Width = 104, Height = 28, Margin = new Padding(4) };
            button.Click += handler;
            return button;
        }

        /// <summary>
        /// Read-only grid with no add or delete rows and one full row selected at a time, so
        /// GetSelectedCheck sees a single current row.
        /// </summary>
        internal static DataGridView CreateGrid()
        {
            return new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
        }

        private void LoadSettings()
        {
            _chkPlainPaperPreview.Checked = _storageService.Settings.PlainPaperPreview;
        }

        private void ShowLicenseStatus()
        {
            // Unlike About and Computer Code, this reads fresh state from the service instead of
            // the cached copy.
            using var form = new LicenseStatusForm(_licensingService.GetRuntimeState());
            form.ShowDialog(this);
        }

        private void ShowAbout()
        {
            using var form = new AboutForm(_runtimeState);
            form.ShowDialog(this);
        }

        private void LoadAccountFilter()
        {
            _cmbAccountFilter.Items.Clear();
            // This string item is not a CheckingAccount, so the as-cast in LoadChecks yields null
            // for it and no account filter applies. The list always holds at least this item, so
            // index 0 is selected, which resets any earlier account choice on each reload.
            _cmbAccountFilter.Items.Add("All Accounts");
            foreach (var account in _storageService.Accounts.OrderBy(a => a.AccountName))
            {
                _cmbAccountFilter.Items.Add(account);
            }
            _cmbAccountFilter.SelectedIndex = _cmbAccountFilter.Items.Count > 0 ? 0 : -1;
        }

        private void LoadChecks()
        {
            // The search text is lower-cased once and matched as a substring against the check
            // number, payee, memo, formatted amount and account name.
            var filter = _txtSearch.Text?.Trim().ToLowerInvariant() ?? string.Empty;
            var selectedAccount = _cmbAccountFilter.SelectedItem as CheckingAccount;
            // Amounts are matched in their N2 form under the current culture. For example, 1234.5
            // becomes 1,234.50 with a comma group separator, so typing 1234 matches no amount but
            // 1,234 does. Results are sorted by newest issue date first, then by highest check
            // number.
            var rows = _storageService.Checks
                .Where(x => selectedAccount == null || x.CheckingAccountId == selectedAccount.Id)
                .Where(x => string.IsNullOrWhiteSpace(filter)
                            || x.CheckNumber.ToString().Contains(filter)
                            || (x.PayeeName ?? string.Empty).ToLowerInvariant().Contains(filter)
                            || (x.Memo ?? string.Empty).ToLowerInvariant().Contains(filter)
                            || x.AmountNumeric.ToString("N2").Contains(filter)
                            || (_storageService.FindAccount(x.CheckingAccountId)?.AccountName ?? string.Empty).ToLowerInvariant().Contains(filter))
                .OrderByDescending(x => x.IssueDate)
                .ThenByDescending(x => x.CheckNumber)
                .ToList();

            // Clearing DataSource first forces a rebind that regenerates the columns. The id,
            // created, modified and account-id columns are then hidden.
            _grid.DataSource = null;
            _grid.DataSource = rows;
            foreach (DataGridViewColumn column in _grid.Columns)
            {
                column.Visible = column.DataPropertyName != nameof(CheckEntry.Id)
                    && column.DataPropertyName != nameof(CheckEntry.CreatedDate)
                    && column.DataPropertyName != nameof(CheckEntry.ModifiedDate)
                    && column.DataPropertyName != nameof(CheckEntry.CheckingAccountId);
            }
            // The previous selection may no longer exist, so Print availability is re-checked.
            RefreshActionButtons();
        }

        private void RefreshLicenseState()
        {
            _runtimeState = _licensingService.GetRuntimeState();
            // A licensed state shows the version and computer code on a Honeydew banner; otherwise
            // the trial message appears on a Moccasin banner.
            _lblLicenseStatus.Text = _runtimeState.IsLicensed
                ? $"License: Active | Product Version: {_runtimeState.ProductVersion} | Computer Code: {_runtimeState.MachineIdentity.ComputerCode}"
                : $"License: {_runtimeState.TrialStatus.StatusMessage}";
            _lblLicenseStatus.BackColor = _runtimeState.IsLicensed ? Color.Honeydew : Color.Moccasin;
            RefreshActionButtons();
        }

        private void RefreshActionButtons()
        {
            _btnPrint.Enabled = _runtimeState != null && _runtimeState.IsLicensed && GetSelectedCheck() != null;
        }

        private CheckEntry? GetSelectedCheck()
        {
            // CurrentRow is null when the grid is empty.
            if (_grid.CurrentRow == null)
            {
                return null;
            }
            return _grid.CurrentRow.DataBoundItem as CheckEntry;
        }

        private void OpenEditor(CheckEntry? entry)
        {
            // A null entry opens the editor for a new check. Afterwards everything is reloaded,
            // including license state, since the editor also receives the licensing service.
            using var form = new CheckEditorForm(_storageService, _licensingService, _printService, entry, _chkPlainPaperPreview.Checked);
            form.ShowDialog(this);
            LoadSettings();
            LoadAccountFilter();
            LoadChecks();
            RefreshLicenseState();
        }

        private void DeleteSelected()
        {
            var entry = GetSelectedCheck();
            if (entry == null)
            {
                return;
            }
            if (MessageBox.Show(this, "Delete selected check record?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            // Removes every check sharing the selected Id, saves, and rebuilds the grid.
            _storageService.Checks.RemoveAll(x => x.Id == entry.Id);
            _storageService.SaveChecks();
            LoadChecks();
        }

        private void PrintPreviewSelected()
        {
            var check = GetSelectedCheck();
            if (check == null)
            {
                return;
            }
            var account = _storageService.FindAccount(check.CheckingAccountId);
            // Falls back to the first stored template when the check's template is not found; with
            // no templates, null is passed on.
            var template = _storageService.FindTemplate(check.TemplateIdUsed) ?? _storageService.Templates.FirstOrDefault();
            var document = _printService.CreateDocument(check, account, template, _chkPlainPaperPreview.Checked);
            // The preview is told whether a license is active.
            using var form = new CheckPreviewForm(document, _runtimeState.IsLicensed);
            form.ShowDialog(this);
        }

        private void PrintSelected()
        {
            var check = GetSelectedCheck();
            if (check == null)
            {
                return;
            }
            var account = _storageService.FindAccount(check.CheckingAccountId);
            var template = _storageService.FindTemplate(check.TemplateIdUsed) ?? _storageService.Templates.FirstOrDefault();
            var document = _printService.CreateDocument(check, account, template, _chkPlainPaperPreview.Checked);
            // The license flag is passed to the print service even though the Print button is
            // already disabled when unlicensed.
            _printService.Print(this, document, _runtimeState.IsLicensed);
        }

        private void OpenAccounts()
        {
            // The account, payee and template dialogs reload settings, accounts and checks, but
            // not license state.
            using var form = new AccountsForm(_storageService);
            form.ShowDialog(this);
            LoadSettings();
            LoadAccountFilter();
            LoadChecks();
        }

        private void OpenPayees()
        {
            using var form = new PayeesForm(_storageService);
            form.ShowDialog(this);
            LoadSettings();
            LoadAccountFilter();
            LoadChecks();
        }

        private void OpenTemplates()
        {
            using var form = new TemplatesForm(_storageService, _importService);
            form.ShowDialog(this);
            LoadSettings();
            LoadAccountFilter();
            LoadChecks();
        }

        private void OpenLicensing()
        {
            // Opened in non-startup mode, so the cancel button reads Close. The banner is
            // refreshed afterwards in case activation succeeded.
            using var form = new LicensingForm(_licensingService, false);
            form.ShowDialog(this);
            RefreshLicenseState();
        }
    }
}
