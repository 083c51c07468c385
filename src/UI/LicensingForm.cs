/*
 * Builds a modal dialog that shows the licensing service's runtime state and lets the user submit
 * a license key with customer details. The constructor lays out a two-column table through the row
 * helpers, adds the button strip, then calls LoadData to fill the controls. ActivateClick sends
 * the form's values to the service and, on success, reloads the display and closes with
 * DialogResult.OK. The startupMode flag changes the title and the cancel caption, which reads
 * Continue Trial at startup and Close otherwise.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CheckManagementPelviTor.Models;
using CheckManagementPelviTor.Services;

namespace CheckManagementPelviTor.UI
{
    public sealed class LicensingForm : Form
    {
        private readonly LicensingService _licensingService;
        private readonly bool _startupMode;
        private readonly TextBox _txtLicenseKey;
        private readonly TextBox _txtComputerCode;
        private readonly TextBox _txtCustomerName;
        private readonly TextBox _txtCompany;
        private readonly TextBox _txtEmail;
        private readonly TextBox _txtPurchaseDate;
        private readonly Label _lblStatus;
        private readonly Label _lblTrialStatus;
        private readonly Label _lblDaysRemaining;

        public LicensingForm(LicensingService licensingService, bool startupMode)
        {
            _licensingService = licensingService;
            _startupMode = startupMode;
            Text = startupMode ? "Check Management PelviTor Licensing" : "License Status And Activation";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(760, 480);
            MinimumSize = new Size(600, 420);
            AutoScroll = true;
            // Using the initial 760x480 client size as the scroll minimum makes scrollbars appear
            // when the window is shrunk toward its 600x420 minimum, so rows are not clipped.
            AutoScrollMinSize = ClientSize;

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(12) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 170));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

            // Rows must be added in ascending order from 0 to 8, because EnsureRow fills any gap
            // with the height of whichever row is requested first.
            _lblStatus = AddReadOnlyRow(table, "Status:", 0);
            _lblTrialStatus = AddReadOnlyRow(table, "Trial:", 1);
            _lblDaysRemaining = AddReadOnlyRow(table, "Days Remaining:", 2);
            // Computer Code is read-only, so it can be selected and copied but not edited.
            _txtComputerCode = AddTextRow(table, "Computer Code:", 3, true);
            _txtLicenseKey = AddMultiLineRow(table, "License Key:", 4, 110);
            _txtCustomerName = AddTextRow(table, "Customer:", 5, false);
            _txtCompany = AddTextRow(table, "Company:", 6, false);
            _txtEmail = AddTextRow(table, "Email:", 7, false);
            _txtPurchaseDate = AddTextRow(table, "Purchase Date:", 8, false);

            var buttons = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                FlowDirection = FlowDirection.RightToLeft,
                Padding = new Padding(12),
                Height = 50,
                AutoScroll = true,
                WrapContents = false
            };
            // The strip flows right to left, so the first button added (cancel) sits at the far
            // right, then Activate, then Copy Computer Code.
            var cancel = new Button { Text = startupMode ? "Continue Trial" : "Close", Width = 120, Height = 30 };
            cancel.Click += (_, _) => { DialogResult = DialogResult.Cancel; Close(); };
            var activate = new Button { Text = "Activate", Width = 120, Height = 30 };
            activate.Click += ActivateClick;
            var copy = new Button { Text = "Copy Computer Code", Width = 150, Height = 30 };
            // Clipboard.SetText throws on an empty string, so the copy is skipped while no code is
            // shown.
            copy.Click += (_, _) => { if (_txtComputerCode.TextLength > 0) Clipboard.SetText(_txtComputerCode.Text); };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(activate);
            buttons.Controls.Add(copy);

            // The Fill table is added before the Bottom strip. WinForms docks later-added controls
            // first, so the strip takes its 50-pixel band and the table fills the rest.
            Controls.Add(table);
            Controls.Add(buttons);
            LoadData();
        }

        /// <summary>
        /// The key is passed as typed, while the customer fields are trimmed. On failure the dialog
        /// stays open with the entered values so the user can retry. On success LoadData refreshes
        /// the display before the message, and callers read OK from ShowDialog.
        /// </summary>
        private void ActivateClick(object? sender, EventArgs e)
        {
            var result = _licensingService.ActivateLicense(_txtLicenseKey.Text, new CustomerInfo
            {
                CustomerName = _txtCustomerName.Text.Trim(),
                CompanyName = _txtCompany.Text.Trim(),
                Email = _txtEmail.Text.Trim(),
                PurchaseDate = _txtPurchaseDate.Text.Trim()
            });
            if (result.Success)
            {
                LoadData();
                MessageBox.Show(this, result.Message, "Activation", MessageBoxButtons.OK, MessageBoxIcon.Information);
                DialogResult = DialogResult.OK;
                Close();
                return;
            }
            MessageBox.Show(this, result.Message, "Activation Failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void LoadData()
        {
            var state = _licensingService.GetRuntimeState();
            _lblStatus.Text = state.StatusMessage;
            _lblTrialStatus.Text = state.TrialStatus.StatusMessage;
            // An expired trial shows the text Trial expired in place of the day count.
            _lblDaysRemaining.Text = state.TrialStatus.IsExpired ? "Trial expired" : state.TrialStatus.RemainingTrialDays.ToString();
            _txtComputerCode.Text = state.MachineIdentity.ComputerCode;
            // Missing key or customer values become empty strings, so a fresh install shows blank
            // boxes.
            _txtLicenseKey.Text = state.InstalledLicenseKey ?? string.Empty;
            _txtCustomerName.Text = state.CustomerInfo.CustomerName ?? string.Empty;
            _txtCompany.Text = state.CustomerInfo.CompanyName ?? string.Empty;
            _txtEmail.Text = state.CustomerInfo.Email ?? string.Empty;
            _txtPurchaseDate.Text = state.CustomerInfo.PurchaseDate ?? string.Empty;
        }

        /// <summary>
        /// Adds a caption label in column 0 and an empty auto-sized value label in column 1 for the
        /// caller to fill. The caption's 8-pixel top margin lines it up with text in neighbouring
        /// rows.
        /// </summary>
        internal static Label AddReadOnlyRow(TableLayoutPanel table, string label, int row)
        {
            EnsureRow(table, row, 30);
            Label control = new Label { AutoSize = true, Anchor = AnchorStyles.Left };
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left, Margin = new Padding(3, 8, 3, 3) }, 0, row);
            table.Controls.Add(control, 1, row);
            return control;
        }

        /// <summary>
        /// When readOnly is true, the text box can't be edited but can still be selected and
        /// copied.
        /// </summary>
        private static TextBox AddTextRow(TableLayoutPanel table, string label, int row, bool readOnly)
        {
            EnsureRow(table, row, 32);
            var control = new TextBox { Dock = DockStyle.Fill, ReadOnly = readOnly };
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left, Margin = new Padding(3, 8, 3, 3) }, 0, row);
            table.Controls.Add(control, 1, row);
            return control;
        }

        /// <summary>
        /// The height argument becomes the row's absolute height, and the box fills the cell and
        /// scrolls vertically.
        /// </summary>
        private static TextBox AddMultiLineRow(TableLayoutPanel table, string label, int row, float height)
        {
            EnsureRow(table, row, height);
            var control = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical };
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left, Margin = new Padding(3, 8, 3, 3) }, 0, row);
            table.Controls.Add(control, 1, row);
            return control;
        }

        /// <summary>
        /// Adds absolute row styles, all with the given height, until index row exists. For
        /// example, with 4 styles present, a call for row 4 with height 110 adds one 110-pixel
        /// style, while a call for row 2 adds nothing and keeps that row's earlier height.
        /// </summary>
        private static void EnsureRow(TableLayoutPanel table, int row, float height)
        {
            while (table.RowStyles.Count <= row)
            {
                table.RowStyles.Add(new RowStyle(SizeType.Absolute, height));
            }
        }
    }
}
