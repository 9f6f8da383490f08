using System.Windows.Forms;

namespace SolmeZa.PrintPreview
{
    /// <summary>
    /// The program's print preview: the standard preview of a PrintDocument, opened large enough
    /// to read a chart page.
    /// </summary>
    public class AppPrintPreviewDialog : PrintPreviewDialog
    {
        public AppPrintPreviewDialog()
        {
            WindowState = FormWindowState.Maximized;
        }
    }
}
