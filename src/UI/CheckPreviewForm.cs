using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using CheckManagementPelviTor.Services;

namespace CheckManagementPelviTor.UI
{
    /// <summary>
    /// Shows a check document in a print preview. Print is enabled only when licensed, and
    /// PrintService checks the license again when it runs.
    /// </summary>
    public sealed class CheckPreviewForm : Form
    {
        public CheckPreviewForm(PrintDocument document, bool licensed)
        {
            Text = "Check Preview";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(900, 760);
            MinimumSize = new Size(600, 480);

            // AutoZoom fits the page to the control as the form is resized.
            var preview = new PrintPreviewControl { Dock = DockStyle.Fill, Document = document, AutoZoom = true };
            var buttons = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                FlowDirection = FlowDirection.RightToLeft,
                Padding = new Padding(12),
                Height = 50,
                WrapContents = false
            };
            var close = new Button { Text = "Close", Width = 120, Height = 30 };
            close.Click += (_, _) => Close();
            // The licensed flag is fixed when the form is built.
            var print = new Button { Text = "Print", Width = 120, Height = 30, Enabled = licensed };
            // Builds its own PrintService on a new CheckRenderService, and passes the same
            // licensed flag given to the constructor.
            print.Click += (_, _) => new PrintService(new CheckRenderService()).Print(this, document, licensed);
            // With right-to-left flow, Close sits at the right and Print to its left.
            buttons.Controls.Add(close);
            buttons.Controls.Add(print);

            // Added before the bottom bar, so the bar is docked first and the preview fills the
            // rest.
            Controls.Add(preview);
            Controls.Add(buttons);
        }
    }
}
