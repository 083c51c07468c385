/*
 * Shows the payees held by the storage service in a sorted, read-only grid beside an editor, and
 * writes edits back through that service. Picking a grid row copies that payee into the text boxes
 * and records its id in _selectedPayeeId. New, Save and Delete all act on that id, so it is the
 * state that links grid, editor and storage. Each change saves the payee list and rebinds the
 * grid.
 */
namespace CheckManagementPelviTor.UI;

using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CheckManagementPelviTor.Models;
using CheckManagementPelviTor.Services;

/// <summary>
/// Lists the stored payees and edits their name, address and notes.
/// </summary>
public sealed class PayeesForm : Form
{
    private readonly JsonStorageService _storage;
    private DataGridView _grid = null!;
    private TextBox _nameBox = null!;
    private TextBox _addressBox = null!;
    private TextBox _notesBox = null!;
    /// <summary>
    /// Id of the payee being edited; null means the next Save creates a new payee.
    /// </summary>
    private string? _selectedPayeeId;

    /// <summary>
    /// Initializes a new instance of the PayeesForm class.
    /// </summary>
    /// <param name="storageService">The storage service instance used for data access.</param>
    public PayeesForm(JsonStorageService storageService)
    {
        _storage = storageService;
        Text = UiStrings.ManagePayees;
        StartPosition = FormStartPosition.CenterParent;
        ClientSize = new Size(920, 540);
        MinimumSize = new Size(640, 420);
        AutoScroll = true;
        // Below the starting 920 by 540 client area, scroll bars appear instead of the controls
        // shrinking further.
        AutoScrollMinSize = ClientSize;
        // The layout must exist first, because RefreshGrid and ClearEditor both use the controls
        // it creates.
        BuildLayout();
        RefreshGrid();
        // Runs after the binding so that a row made current by the binding does not leave its
        // payee in the editor.
        ClearEditor();
    }

    private void BuildLayout()
    {
        var split = new SplitContainer { Dock = DockStyle.Fill };
        _grid = new DataGridView
        {
            Dock = DockStyle.Fill,
            ReadOnly = true,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            MultiSelect = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };
        // Fires on user clicks and also when rebinding moves the current row.
        _grid.SelectionChanged += GridSelectionChanged;

        var editor = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            ColumnCount = 2,
            Padding = new Padding(10),
            AutoScroll = true
        };
        editor.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120));
        editor.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
        // AddFormRow creates the row style for each index, so rows are added in order 0, 1, 2.
        _nameBox = AddFormRow(editor, UiStrings.NameLabel, 0);
        _addressBox = AddFormRow(editor, UiStrings.AddressLabel, 1, true);
        _notesBox = AddFormRow(editor, UiStrings.NotesLabel, 2, true);

        var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 44, AutoScroll = true, WrapContents = false };
        buttons.Controls.Add(CreateButton(UiStrings.New, (_, _) => ClearEditor()));
        buttons.Controls.Add(CreateButton(UiStrings.Save, (_, _) => SavePayee()));
        buttons.Controls.Add(CreateButton(UiStrings.Delete, (_, _) => DeletePayee()));
        buttons.Controls.Add(CreateButton(UiStrings.Close, (_, _) => Close()));
        split.Panel1.Controls.Add(_grid);
        split.Panel2.Controls.Add(editor);
        split.Panel2.Controls.Add(buttons);
        Controls.Add(split);
        // Set once the split is docked: on its default 150-pixel width the distance would be
        // clamped and then scaled with the form, squeezing the editor.
        split.SplitterDistance = 420;
    }

    private void RefreshGrid()
    {
        _grid.DataSource = null;
        // The grid shows a snapshot sorted by name, so later changes to storage appear only after
        // the next RefreshGrid.
        _grid.DataSource = _storage.Payees.OrderBy(p => p.Name).ToList();
        foreach (DataGridViewColumn column in _grid.Columns)
        {
            // Every property column except Id is shown.
            column.Visible = column.DataPropertyName != nameof(Payee.Id);
        }
    }

    private void ClearEditor()
    {
        _selectedPayeeId = null;
        _nameBox.Clear();
        _addressBox.Clear();
        _notesBox.Clear();
    }

    private void SavePayee()
    {
        // Only the name is required; address and notes may be left empty.
        if (string.IsNullOrWhiteSpace(_nameBox.Text))
        {
            MessageBox.Show(this, UiStrings.PayeeNameRequired, UiStrings.Validation, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        // If no payee matches the id, because it is null or was removed, a new payee gets a
        // 32-hex-digit Guid id with no hyphens.
        var payee = _storage.Payees.FirstOrDefault(p => p.Id == _selectedPayeeId) ?? new Payee { Id = Guid.NewGuid().ToString("N") };
        payee.Name = _nameBox.Text.Trim();
        payee.Address = _addressBox.Text.Trim();
        payee.Notes = _notesBox.Text.Trim();
        // An existing payee was already edited in place, so only a new one is appended.
        if (!_storage.Payees.Any(p => p.Id == payee.Id))
        {
            _storage.Payees.Add(payee);
        }
        _storage.SavePayees();
        // Keeps the editor tied to the saved payee, so a second Save updates it instead of
        // creating another: rebinding makes the first row current, so the saved payee's row is
        // made current again.
        _selectedPayeeId = payee.Id;
        RefreshGrid();
        // Moving the current row raises SelectionChanged, which reloads the editor with the
        // trimmed, saved values.
        _grid.CurrentCell = _grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => ((Payee)r.DataBoundItem).Id == payee.Id)?.Cells[nameof(Payee.Name)];
    }

    private void DeletePayee()
    {
        // With nothing selected, Delete does nothing and asks for no confirmation.
        if (string.IsNullOrWhiteSpace(_selectedPayeeId))
        {
            return;
        }
        _storage.Payees.RemoveAll(p => p.Id == _selectedPayeeId);
        _storage.SavePayees();
        RefreshGrid();
        // Clears the editor after rebinding, because the row made current by the binding would
        // otherwise stay loaded.
        ClearEditor();
    }

    internal static TextBox AddFormRow(TableLayoutPanel panel, string label, int row, bool multiline = false)
    {
        while (panel.RowStyles.Count <= row)
        {
            // A row's height comes from the call that first creates it: requesting row 2 first as
            // multiline would make rows 0 to 2 all 80 pixels high.
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, multiline ? 80 : 34));
        }
        var input = new TextBox { Dock = DockStyle.Fill, Multiline = multiline, ScrollBars = multiline ? ScrollBars.Vertical : ScrollBars.None };
        panel.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
        panel.Controls.Add(input, 1, row);
        return input;
    }

    internal static Button CreateButton(string text, EventHandler click)
    {
        var button = new Button { Text = text, Width = 100, Height = 28 };
        button.Click += click;
        return button;
    }

    private void GridSelectionChanged(object? sender, EventArgs e)
    {
        // With no current row, for example after binding an empty list, the editor keeps its text;
        // null fields display as empty.
        if (_grid.CurrentRow?.DataBoundItem is Payee payee)
        {
            _selectedPayeeId = payee.Id;
            _nameBox.Text = payee.Name ?? string.Empty;
            _addressBox.Text = payee.Address ?? string.Empty;
            _notesBox.Text = payee.Notes ?? string.Empty;
        }
    }
}
