using System.Drawing;
using System.Windows.Forms;
using CheckManagementPelviTor.Models;
using CheckManagementPelviTor.Services;

namespace CheckManagementPelviTor.UI
{
    /// <summary>
    /// Product name, version and license status, with links to the vendor's pages.
    /// </summary>
    public sealed class AboutForm : Form
    {
        /// <summary>
        /// Row indexes 0 to 4 are fixed by hand, so a new row needs the next free index.
        /// </summary>
        public AboutForm(RuntimeLicenseState state)
        {
            Text = "About " + ProductMetadata.ProductName;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(560, 260);
            MinimumSize = new Size(480, 240);

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(12) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            LicensingForm.AddReadOnlyRow(table, "Product:", 0).Text = ProductMetadata.ProductName;
            LicensingForm.AddReadOnlyRow(table, "Version:", 1).Text = state.ProductVersion;
            LicensingForm.AddReadOnlyRow(table, "License:", 2).Text = state.StatusMessage;
            AddLinkRow(table, "Website:", ProductMetadata.PelviTorUrl, 3);
            AddLinkRow(table, "Product Page:", ProductMetadata.ProductPageUrl, 4);

            Controls.Add(table);
            // Added after the Fill table so this bottom bar is docked first and the table takes
            // the space left over.
            Controls.Add(LicenseStatusForm.CreateCloseBar(this));
        }

        private void AddLinkRow(TableLayoutPanel table, string label, string url, int row)
        {
            // Each link row adds its own 30-pixel row style, one per call.
            table.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));
            var link = new LinkLabel { Text = url, AutoSize = true, Anchor = AnchorStyles.Left };
            // Each handler captures its own row's url.
            link.LinkClicked += (_, _) => BrowserLinkHelper.Open(this, url);
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left, Margin = new Padding(3, 8, 3, 3) }, 0, row);
            table.Controls.Add(link, 1, row);
        }
    }
}
