/*
 * Hands a URL to the operating system shell so its default handler, normally the browser, opens
 * it; a launch failure becomes an error dialog over the owner form, not an exception.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace CheckManagementPelviTor.Services
{
    public static class BrowserLinkHelper
    {
        public static void Open(Form owner, string url)
        {
            try
            {
                Process.Start(new ProcessStartInfo
                {
                    FileName = url,
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show(owner, "Unable to open the browser page.\r\n" + ex.Message,
                    "Browser Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
