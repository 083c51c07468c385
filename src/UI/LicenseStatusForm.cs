using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using CheckManagementPelviTor.Models;

namespace CheckManagementPelviTor.UI
{
    /// <summary>
    /// Read-only view of one runtime license state: trial, machine identity, installed key and
    /// customer details.
    /// </summary>
    public sealed class LicenseStatusForm : Form
    {
        public LicenseStatusForm(RuntimeLicenseState state)
        {
            Text = "License Status";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(760, 520);
            MinimumSize = new Size(600, 420);
            AutoScroll = true;
            AutoScrollMinSize = ClientSize;

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(12) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 170));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            // Each pair is a label and a value; the array order is the on-screen row order.
            string[,] rows =
            {
                { "Status:", state.StatusMessage },
                { "Product Version:", state.ProductVersion },
                { "Computer Code:", state.MachineIdentity.ComputerCode },
                { "Identity Source:", state.MachineIdentity.SourceName },
                { "Trial:", state.TrialStatus.StatusMessage },
                { "Days Remaining:", state.TrialStatus.IsExpired ? "Trial expired" : state.TrialStatus.RemainingTrialDays.ToString(CultureInfo.InvariantCulture) },
                { "First Run:", state.TrialStatus.FirstRunDate.ToShortDateString() },
                { "License Key:", state.InstalledLicenseKey },
                { "Customer:", state.CustomerInfo.CustomerName },
                { "Company:", state.CustomerInfo.CompanyName },
                { "Email:", state.CustomerInfo.Email },
                { "Purchase Date:", state.CustomerInfo.PurchaseDate },
                { "Validation:", state.ValidationResult.Message }
            };
            for (int row = 0; row < rows.GetLength(0); row++)
            {
                // Null values show as empty text.
                LicensingForm.AddReadOnlyRow(table, rows[row, 0], row).Text = rows[row, 1] ?? string.Empty;
            }

            Controls.Add(table);
            Controls.Add(CreateCloseBar(this));
        }

        /// <summary>
        /// A bottom bar with one Close button, for read-only dialogs.
        /// </summary>
        internal static FlowLayoutPanel CreateCloseBar(Form form)
        {
            // With right-to-left flow the single button sits at the right edge.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(12), Height = 50 };
            var close = new Button { Text = "Close", Width = 120, Height = 30 };
            // Only closes the form; no DialogResult is set.
            close.Click += (_, _) => form.Close();
            buttons.Controls.Add(close);
            return buttons;
        }
    }
}
