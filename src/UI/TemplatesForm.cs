namespace CheckManagementPelviTor.UI;

using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CheckManagementPelviTor.Models;
using CheckManagementPelviTor.Services;

/// <summary>
/// Lists the stored templates and edits a copy of the chosen one on the designer canvas; the
/// stored template changes only on Save. Also imports and exports templates and checks.
/// </summary>
public sealed class TemplatesForm : Form
{
    private readonly JsonStorageService _storage;
    private readonly ImportService _importService;
    private ListBox _list = null!;
    private TemplateDesignerCanvas _canvas = null!;
    private PropertyGrid _fieldGrid = null!;
    private TextBox _nameBox = null!;
    private ComboBox _stockPositionBox = null!;
    private CheckBox _plainPaperGuideBox = null!;
    private TextBox _micrPatternBox = null!;
    private TextBox _micrFontNameBox = null!;
    private NumericUpDown _micrFontSizeBox = null!;
    private TextBox _signatureOverrideBox = null!;
    private TextBox _logoOverrideBox = null!;
    private CheckTemplate? _editing;

    public TemplatesForm(JsonStorageService storageService, ImportService importService)
    {
        _storage = storageService;
        _importService = importService;
        Text = "Check Templates";
        StartPosition = FormStartPosition.CenterParent;
        ClientSize = new Size(1220, 760);
        MinimumSize = new Size(900, 600);
        BuildLayout();
        RefreshList(null);
    }

    private void BuildLayout()
    {
        // IntegralHeight is off so the docked list fills its full height instead of snapping to
        // whole items.
        _list = new ListBox { Dock = DockStyle.Left, Width = 220, IntegralHeight = false };
        _list.SelectedIndexChanged += (_, _) => LoadSelected();

        // A 465 by 590 canvas gives a 425 by 550 sheet, half the template's 850 by 1100 units.
        _canvas = new TemplateDesignerCanvas { Location = new Point(10, 10), Size = new Size(465, 590) };
        // The canvas has a fixed size, so this panel scrolls it when the window is smaller.
        var canvasPanel = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
        canvasPanel.Controls.Add(_canvas);

        // Docked top at 320 pixels; the field grid below fills the rest of the right panel.
        var editor = new TableLayoutPanel { Dock = DockStyle.Top, Height = 320, ColumnCount = 2, Padding = new Padding(6) };
        editor.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120));
        editor.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
        _nameBox = PayeesForm.AddFormRow(editor, UiStrings.NameLabel, 0);
        editor.RowStyles.Add(new RowStyle(SizeType.Absolute, 34));
        _stockPositionBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
        // Stock positions are plain strings. If none is selected, SaveTemplate keeps the
        // template's current value.
        _stockPositionBox.Items.AddRange(new object[] { "top", "middle", "bottom" });
        editor.Controls.Add(new Label { Text = "Stock position", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
        editor.Controls.Add(_stockPositionBox, 1, 1);
        editor.RowStyles.Add(new RowStyle(SizeType.Absolute, 34));
        // Row 2 has no label; the check box carries its own text.
        _plainPaperGuideBox = new CheckBox { Text = "Plain paper guide", AutoSize = true, Anchor = AnchorStyles.Left };
        editor.Controls.Add(_plainPaperGuideBox, 1, 2);
        _micrPatternBox = PayeesForm.AddFormRow(editor, "MICR pattern", 3);
        _micrFontNameBox = PayeesForm.AddFormRow(editor, "MICR font", 4);
        editor.RowStyles.Add(new RowStyle(SizeType.Absolute, 34));
        // Sizes run from 0 to 72 points in tenths.
        _micrFontSizeBox = new NumericUpDown { DecimalPlaces = 1, Maximum = 72, Anchor = AnchorStyles.Left };
        editor.Controls.Add(new Label { Text = "MICR size", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 5);
        editor.Controls.Add(_micrFontSizeBox, 1, 5);
        _signatureOverrideBox = PayeesForm.AddFormRow(editor, "Signature image", 6);
        _logoOverrideBox = PayeesForm.AddFormRow(editor, "Logo image", 7);

        _fieldGrid = new PropertyGrid { Dock = DockStyle.Fill };
        // Property edits change the selected field object directly, so the canvas only needs a
        // redraw.
        _fieldGrid.PropertyValueChanged += (_, _) => _canvas.Invalidate();
        _canvas.SelectedFieldChanged += (_, _) => _fieldGrid.SelectedObject = _canvas.SelectedField;
        _canvas.TemplateChanged += (_, _) => _fieldGrid.Refresh();
        var right = new Panel { Dock = DockStyle.Right, Width = 360 };
        // The grid is added before the editor, so the top-docked editor is laid out first and the
        // grid fills below it.
        right.Controls.Add(_fieldGrid);
        right.Controls.Add(editor);

        var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 44, AutoScroll = true, WrapContents = false };
        buttons.Controls.Add(PayeesForm.CreateButton(UiStrings.New, (_, _) => NewTemplate()));
        buttons.Controls.Add(PayeesForm.CreateButton(UiStrings.Save, (_, _) => SaveTemplate()));
        buttons.Controls.Add(PayeesForm.CreateButton(UiStrings.Delete, (_, _) => DeleteTemplate()));
        buttons.Controls.Add(CreateFileButton("Import Templates", true, _importService.ImportTemplates));
        buttons.Controls.Add(CreateFileButton("Export Templates", false, _importService.ExportTemplates));
        buttons.Controls.Add(CreateFileButton("Import Checks", true, _importService.ImportChecks));
        buttons.Controls.Add(CreateFileButton("Export Checks", false, _importService.ExportChecks));
        buttons.Controls.Add(PayeesForm.CreateButton(UiStrings.Close, (_, _) => Close()));

        // Added in this order so the bottom bar spans the full width, the list and right panel
        // take the sides, and the canvas fills the middle.
        Controls.Add(canvasPanel);
        Controls.Add(right);
        Controls.Add(_list);
        Controls.Add(buttons);
    }

    private void RefreshList(string? selectedId)
    {
        _list.Items.Clear();
        _list.Items.AddRange(_storage.Templates.ToArray<object>());
        // Reselects by id, falling back to the first template. Setting the selection fires
        // LoadSelected.
        _list.SelectedItem = _storage.FindTemplate(selectedId ?? string.Empty) ?? _storage.Templates.FirstOrDefault();
    }

    /// <summary>
    /// Loads a copy, so moving its fields leaves the stored template alone until Save.
    /// </summary>
    private void LoadSelected()
    {
        // Null when nothing is selected, which clears the canvas and the editor fields.
        _editing = (_list.SelectedItem as CheckTemplate)?.Clone();
        _canvas.LoadTemplate(_editing);
        _nameBox.Text = _editing?.Name ?? string.Empty;
        _stockPositionBox.SelectedItem = _editing?.StockPosition;
        _plainPaperGuideBox.Checked = _editing?.DrawPlainPaperGuide ?? false;
        _micrPatternBox.Text = _editing?.MicrPattern ?? string.Empty;
        _micrFontNameBox.Text = _editing?.MicrFontName ?? string.Empty;
        // The float size is clamped into the box's range, so 80 shows as 72 and a missing template
        // shows as 0.
        _micrFontSizeBox.Value = Math.Min(Math.Max((decimal)(_editing?.MicrFontSize ?? 0), 0), _micrFontSizeBox.Maximum);
        _signatureOverrideBox.Text = _editing?.SignatureImagePathOverride ?? string.Empty;
        _logoOverrideBox.Text = _editing?.LogoImagePathOverride ?? string.Empty;
    }

    private void NewTemplate()
    {
        // The new template lives only in the list box until Save. Any RefreshList, from another
        // Save, a Delete or a file button, drops it.
        var template = BuiltInTemplateFactory.CreateBlankFromBuiltIn("New Template");
        _list.Items.Add(template);
        _list.SelectedItem = template;
    }

    private void SaveTemplate()
    {
        if (_editing is null)
        {
            return;
        }
        _editing.Name = _nameBox.Text.Trim();
        // Keeps the template's current position when none is selected.
        _editing.StockPosition = _stockPositionBox.SelectedItem as string ?? _editing.StockPosition;
        _editing.DrawPlainPaperGuide = _plainPaperGuideBox.Checked;
        _editing.MicrPattern = _micrPatternBox.Text.Trim();
        _editing.MicrFontName = _micrFontNameBox.Text.Trim();
        _editing.MicrFontSize = (float)_micrFontSizeBox.Value;
        _editing.SignatureImagePathOverride = _signatureOverrideBox.Text.Trim();
        _editing.LogoImagePathOverride = _logoOverrideBox.Text.Trim();
        // Matched by id: an existing template is replaced in place and keeps its position;
        // otherwise it is appended.
        int index = _storage.Templates.FindIndex(t => t.Id == _editing.Id);
        if (index >= 0)
        {
            _storage.Templates[index] = _editing;
        }
        else
        {
            _storage.Templates.Add(_editing);
        }
        _storage.SaveTemplates();
        // Reselecting loads a fresh copy, so later canvas edits stay off the object now in
        // storage.
        RefreshList(_editing.Id);
    }

    private void DeleteTemplate()
    {
        if (_list.SelectedItem is not CheckTemplate template)
        {
            return;
        }
        // Built-in templates are kept in storage; only user templates can be removed.
        if (template.IsBuiltIn)
        {
            MessageBox.Show(this, "Built-in templates cannot be deleted.", UiStrings.Validation, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        // An unsaved new template is not in storage, so nothing is removed, and the refresh drops
        // it from the list.
        _storage.Templates.RemoveAll(t => t.Id == template.Id);
        _storage.SaveTemplates();
        RefreshList(null);
    }

    /// <summary>
    /// Asks for a JSON file and hands its path to the ImportService call; a file that can't be
    /// read or written is reported, not thrown.
    /// </summary>
    private Button CreateFileButton(string text, bool open, Action<string> action)
    {
        var button = PayeesForm.CreateButton(text, (_, _) =>
        {
            using FileDialog dialog = open ? new OpenFileDialog() : new SaveFileDialog();
            dialog.Filter = "JSON files (*.json)|*.json";
            if (dialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            try
            {
                action(dialog.FileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Runs after failures too. Reloading the selection discards unsaved canvas edits.
            RefreshList(_editing?.Id);
        });
        button.Width = 130;
        return button;
    }
}
