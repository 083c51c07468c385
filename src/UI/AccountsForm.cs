namespace CheckManagementPelviTor.UI;

using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CheckManagementPelviTor.Models;
using CheckManagementPelviTor.Services;

/// <summary>
/// Lists the stored checking accounts and edits their bank details, check numbering and images.
/// </summary>
public sealed class AccountsForm : Form
{
    private readonly JsonStorageService _storage;
    private DataGridView _grid = null!;
    private TextBox _accountNameBox = null!;
    private TextBox _bankNameBox = null!;
    private TextBox _bankAddressBox = null!;
    private TextBox _accountAddressBox = null!;
    private TextBox _routingNumberBox = null!;
    private TextBox _accountNumberBox = null!;
    private NumericUpDown _nextCheckNumberBox = null!;
    private TextBox _signatureImageBox = null!;
    private TextBox _logoImageBox = null!;
    private string? _selectedAccountId;

    public AccountsForm(JsonStorageService storageService)
    {
        _storage = storageService;
        Text = "Manage Accounts";
        StartPosition = FormStartPosition.CenterParent;
        ClientSize = new Size(1000, 560);
        MinimumSize = new Size(700, 460);
        AutoScroll = true;
        // Below the starting 1000 by 560 size the form scrolls instead of squeezing its controls.
        AutoScrollMinSize = ClientSize;
        BuildLayout();
        RefreshGrid();
        ClearEditor();
    }

    private void BuildLayout()
    {
        var split = new SplitContainer { Dock = DockStyle.Fill };
        _grid = MainForm.CreateGrid();
        _grid.SelectionChanged += GridSelectionChanged;

        var editor = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            ColumnCount = 2,
            Padding = new Padding(10),
            AutoScroll = true
        };
        editor.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150));
        editor.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
        // Rows 0 to 8 follow this order. Row 6 holds a number box, so its row style and controls
        // are added here by hand.
        _accountNameBox = PayeesForm.AddFormRow(editor, "Account name", 0);
        _bankNameBox = PayeesForm.AddFormRow(editor, "Bank name", 1);
        _bankAddressBox = PayeesForm.AddFormRow(editor, "Bank address", 2);
        _accountAddressBox = PayeesForm.AddFormRow(editor, "Account address", 3, true);
        _routingNumberBox = PayeesForm.AddFormRow(editor, "Routing number", 4);
        _accountNumberBox = PayeesForm.AddFormRow(editor, "Account number", 5);
        editor.RowStyles.Add(new RowStyle(SizeType.Absolute, 34));
        // A minimum of 1 keeps check numbering positive. Capping at int.MaxValue keeps the (int)
        // cast in SaveAccount in range.
        _nextCheckNumberBox = new NumericUpDown { Minimum = 1, Maximum = int.MaxValue, Width = 120, Anchor = AnchorStyles.Left };
        editor.Controls.Add(new Label { Text = "Next check number", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 6);
        editor.Controls.Add(_nextCheckNumberBox, 1, 6);
        _signatureImageBox = PayeesForm.AddFormRow(editor, "Signature image", 7);
        _logoImageBox = PayeesForm.AddFormRow(editor, "Logo image", 8);

        var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 44, AutoScroll = true, WrapContents = false };
        buttons.Controls.Add(PayeesForm.CreateButton(UiStrings.New, (_, _) => ClearEditor()));
        buttons.Controls.Add(PayeesForm.CreateButton(UiStrings.Save, (_, _) => SaveAccount()));
        buttons.Controls.Add(PayeesForm.CreateButton(UiStrings.Delete, (_, _) => DeleteAccount()));
        buttons.Controls.Add(PayeesForm.CreateButton(UiStrings.Close, (_, _) => Close()));
        split.Panel1.Controls.Add(_grid);
        split.Panel2.Controls.Add(editor);
        // The editor is added before the bottom bar, so the bar is docked first and the editor
        // fills the rest.
        split.Panel2.Controls.Add(buttons);
        Controls.Add(split);
        // Set once the split is docked: on its default 150-pixel width the distance would be
        // clamped and then scaled with the form, squeezing the editor.
        split.SplitterDistance = 420;
    }

    private void RefreshGrid()
    {
        // Cleared first so the grid drops the old binding before it takes the new list.
        _grid.DataSource = null;
        // Binds a sorted copy, so the grid order never changes the stored order.
        _grid.DataSource = _storage.Accounts.OrderBy(a => a.AccountName).ToList();
        foreach (DataGridViewColumn column in _grid.Columns)
        {
            // Runs after every rebind because the columns are generated again each time.
            column.Visible = column.DataPropertyName != nameof(CheckingAccount.Id);
        }
    }

    private void ClearEditor()
    {
        _selectedAccountId = null;
        _accountNameBox.Clear();
        _bankNameBox.Clear();
        _bankAddressBox.Clear();
        _accountAddressBox.Clear();
        _routingNumberBox.Clear();
        _accountNumberBox.Clear();
        _nextCheckNumberBox.Value = 1;
        _signatureImageBox.Clear();
        _logoImageBox.Clear();
    }

    private void SaveAccount()
    {
        if (string.IsNullOrWhiteSpace(_accountNameBox.Text))
        {
            MessageBox.Show(this, "Account name is required.", UiStrings.Validation, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        // An unknown or null selected id means a new account, with a 32-hex-digit id and no
        // hyphens.
        var account = _storage.Accounts.FirstOrDefault(a => a.Id == _selectedAccountId) ?? new CheckingAccount { Id = Guid.NewGuid().ToString("N") };
        account.AccountName = _accountNameBox.Text.Trim();
        account.BankName = _bankNameBox.Text.Trim();
        account.BankAddress = _bankAddressBox.Text.Trim();
        account.AccountAddress = _accountAddressBox.Text.Trim();
        account.RoutingNumber = _routingNumberBox.Text.Trim();
        account.AccountNumber = _accountNumberBox.Text.Trim();
        account.NextCheckNumber = (int)_nextCheckNumberBox.Value;
        account.DefaultSignatureImagePath = _signatureImageBox.Text.Trim();
        account.DefaultLogoImagePath = _logoImageBox.Text.Trim();
        // An existing account was changed in place above, so only a new one is added.
        if (!_storage.Accounts.Any(a => a.Id == account.Id))
        {
            _storage.Accounts.Add(account);
        }
        _storage.SaveAccounts();
        // Keeping the id means a second Save updates this account rather than adding a duplicate.
        _selectedAccountId = account.Id;
        RefreshGrid();
        // Reselecting the saved row fires SelectionChanged, which reloads the editor with the
        // trimmed values.
        _grid.CurrentCell = _grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => ((CheckingAccount)r.DataBoundItem).Id == account.Id)?.Cells[nameof(CheckingAccount.AccountName)];
    }

    private void DeleteAccount()
    {
        // With nothing selected, Delete does nothing; it never asks for confirmation.
        if (string.IsNullOrWhiteSpace(_selectedAccountId))
        {
            return;
        }
        _storage.Accounts.RemoveAll(a => a.Id == _selectedAccountId);
        _storage.SaveAccounts();
        RefreshGrid();
        ClearEditor();
    }

    private void GridSelectionChanged(object? sender, EventArgs e)
    {
        // CurrentRow is null while the grid is rebinding, so those selection events are skipped.
        if (_grid.CurrentRow?.DataBoundItem is CheckingAccount account)
        {
            _selectedAccountId = account.Id;
            _accountNameBox.Text = account.AccountName ?? string.Empty;
            _bankNameBox.Text = account.BankName ?? string.Empty;
            _bankAddressBox.Text = account.BankAddress ?? string.Empty;
            _accountAddressBox.Text = account.AccountAddress ?? string.Empty;
            _routingNumberBox.Text = account.RoutingNumber ?? string.Empty;
            _accountNumberBox.Text = account.AccountNumber ?? string.Empty;
            // Raised to the box's minimum of 1, since assigning a value below it throws; a stored
            // 0 shows as 1.
            _nextCheckNumberBox.Value = Math.Max(account.NextCheckNumber, 1);
            _signatureImageBox.Text = account.DefaultSignatureImagePath ?? string.Empty;
            _logoImageBox.Text = account.DefaultLogoImagePath ?? string.Empty;
        }
    }
}
