/*
 * Builds and prints checks with System.Drawing.Printing. CreateDocument makes a portrait
 * PrintDocument whose PrintPage handler passes the drawing work to CheckRenderService. Print opens
 * a print dialog and prints only when the caller passes licensed as true.
 */
using System.Drawing.Printing;
using System.Windows.Forms;
using CheckManagementPelviTor.Models;

namespace CheckManagementPelviTor.Services
{
    public sealed class PrintService
    {
        private readonly CheckRenderService checkRenderService;

        public PrintService(CheckRenderService checkRenderService)
        {
            this.checkRenderService = checkRenderService;
        }

        public PrintDocument CreateDocument(CheckEntry entry, CheckingAccount account, CheckTemplate template, bool plainPaper)
        {
            PrintDocument document = new PrintDocument();
            document.DefaultPageSettings.Landscape = false;
            document.DocumentName = string.Format(a.w.푶푙(), entry.CheckNumber);
            // The handler captures entry, account, template and plainPaper, so it renders them as
            // they are when printing runs. Drawing is bounded by MarginBounds, and HasMorePages is
            // never set, so one page is produced.
            document.PrintPage += (s, e) => checkRenderService.Render(e.Graphics, e.MarginBounds, entry, account, template, plainPaper);
            return document;
        }

        public void Print(Form owner, PrintDocument document, bool licensed)
        {
            // An unlicensed call shows an information message and returns without opening the
            // dialog or printing.
            if (!licensed)
            {
                MessageBox.Show(owner, a.w.풦(), a.w.푤(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            using (PrintDialog printDialog = new PrintDialog())
            {
                printDialog.Document = document;
                // Cancelling the dialog skips printing. The document is not disposed here and
                // remains the caller's to manage.
                if (printDialog.ShowDialog(owner) == DialogResult.OK)
                {
                    document.Print();
                }
            }
        }
    }
}
