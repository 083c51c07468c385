namespace CheckManagementPelviTor.UI;

using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CheckManagementPelviTor.Models;

/// <summary>
/// Draws a check template on a scaled sheet and lets the user select and drag its fields.
/// </summary>
public sealed class TemplateDesignerCanvas : Control
{
    private TemplateField? _selectedField;
    private Point _dragStart;
    private float _originalX;
    private float _originalY;
    private bool _dragging;

    /// <summary>
    /// Gets the template.
    /// </summary>
    public CheckTemplate? Template { get; private set; }

    /// <summary>
    /// Gets or sets the selected field.
    /// </summary>
    public TemplateField? SelectedField
    {
        get => _selectedField;
        // Setting this always repaints and raises SelectedFieldChanged, even when the value is
        // unchanged.
        set { _selectedField = value; Invalidate(); SelectedFieldChanged?.Invoke(this, EventArgs.Empty); }
    }

    /// <summary>
    /// Occurs when the selected field changes.
    /// </summary>
    public event EventHandler? SelectedFieldChanged;
    /// <summary>
    /// Occurs when a field of the template has been moved.
    /// </summary>
    public event EventHandler? TemplateChanged;

    /// <summary>
    /// Initializes a new instance of the TemplateDesignerCanvas class.
    /// </summary>
    public TemplateDesignerCanvas()
    {
        DoubleBuffered = true;
        BackColor = Color.WhiteSmoke;
        BorderStyle = BorderStyle.FixedSingle;
    }

    /// <summary>
    /// Gets or sets the border style.
    /// </summary>
    public BorderStyle BorderStyle { get; set; }

    /// <summary>
    /// Shows a template on the canvas for editing.
    /// </summary>
    /// <param name="template">The template to edit, or null for none.</param>
    public void LoadTemplate(CheckTemplate? template)
    {
        Template = template;
        // The first field is selected when a template loads, and the selection is null for a
        // missing or empty template.
        SelectedField = template?.Fields.FirstOrDefault();
        Invalidate();
    }

    /// <summary>
    /// Draws the sheet and the template's visible fields, the selected one highlighted.
    /// </summary>
    /// <param name="e">The event data for the event.</param>
    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        e.Graphics.Clear(Color.White);
        // The sheet has a 20-pixel margin and is kept at least 1 pixel wide, so the scale factors
        // below are never zero.
        var sheet = new RectangleF(20, 20, Math.Max(Width - 40, 1), Math.Max(Height - 40, 1));
        e.Graphics.FillRectangle(Brushes.Ivory, sheet);
        e.Graphics.DrawRectangle(Pens.Gray, sheet.X, sheet.Y, sheet.Width, sheet.Height);
        if (Template is null)
        {
            e.Graphics.DrawString(UiStrings.LoadTemplateToEdit, Font, Brushes.DimGray, new PointF(30, 30));
            return;
        }
        // Template coordinates use an 850 by 1100 space stretched over the sheet; on an 890 by
        // 1140 canvas the sheet is 850 by 1100, so the scale is 1.
        var scaleX = sheet.Width / 850f;
        var scaleY = sheet.Height / 1100f;
        foreach (var field in Template.Fields.Where(f => f.Visible))
        {
            var rect = new RectangleF(sheet.Left + field.X * scaleX, sheet.Top + field.Y * scaleY, field.Width * scaleX, field.Height * scaleY);
            // The selected field gets a red outline and fill so it stands out from the others.
            var pen = field == SelectedField ? Pens.Firebrick : Pens.SteelBlue;
            e.Graphics.FillRectangle(field == SelectedField ? Brushes.MistyRose : Brushes.AliceBlue, rect);
            e.Graphics.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
            e.Graphics.DrawString(field.Kind, Font, Brushes.Black, rect);
        }
    }

    /// <summary>
    /// Selects the field under the pointer and starts dragging it.
    /// </summary>
    /// <param name="e">The event data for the event.</param>
    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        if (Template is null)
        {
            return;
        }
        var hit = HitTest(e.Location);
        // A press on empty sheet space starts no drag, so the selected field stays where it is.
        _dragging = hit is not null;
        if (hit is not null)
        {
            SelectedField = hit;
            // The drag is measured from the press point and the field's starting position, not
            // step by step, so rounding doesn't add up while moving.
            _dragStart = e.Location;
            _originalX = hit.X;
            _originalY = hit.Y;
        }
    }

    /// <summary>
    /// Moves the dragged field with the pointer.
    /// </summary>
    /// <param name="e">The event data for the event.</param>
    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        // Only a left-button drag that began on a field moves it.
        if (e.Button != MouseButtons.Left || !_dragging || SelectedField is null || Template is null)
        {
            return;
        }
        // This sheet and scale must match OnPaint and HitTest, or the field won't follow the
        // pointer.
        var sheet = new RectangleF(20, 20, Math.Max(Width - 40, 1), Math.Max(Height - 40, 1));
        var scaleX = sheet.Width / 850f;
        var scaleY = sheet.Height / 1100f;
        // With a 425-pixel-wide sheet the scale is 0.5, so a 10-pixel mouse move shifts X by 20
        // units; X and Y are floored at 0, with no upper limit.
        SelectedField.X = Math.Max(0, _originalX + (e.X - _dragStart.X) / scaleX);
        SelectedField.Y = Math.Max(0, _originalY + (e.Y - _dragStart.Y) / scaleY);
        Invalidate();
        // Raised on every mouse move during a drag, not once when it ends.
        TemplateChanged?.Invoke(this, EventArgs.Empty);
    }

    private TemplateField? HitTest(Point point)
    {
        var sheet = new RectangleF(20, 20, Math.Max(Width - 40, 1), Math.Max(Height - 40, 1));
        var scaleX = sheet.Width / 850f;
        var scaleY = sheet.Height / 1100f;
        // The last matching visible field wins, which is the one drawn on top where fields
        // overlap.
        return Template!.Fields.Where(f => f.Visible).LastOrDefault(field =>
        {
            var rect = new RectangleF(sheet.Left + field.X * scaleX, sheet.Top + field.Y * scaleY, field.Width * scaleX, field.Height * scaleY);
            return rect.Contains(point);
        });
    }
}
