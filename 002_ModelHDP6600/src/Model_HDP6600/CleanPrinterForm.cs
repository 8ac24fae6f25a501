/*
 * Builds the whole dialog in code. The constructor asks the printer model for the texts of one
 * device ID. It then places a picture, a label and two buttons at fixed pixel positions, and wires
 * a handler to the Clean button only. The printer name it receives is both the window title and
 * the target of the cleaning command.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IBidiImport;
using ModelExtenderPlugin;
using Model_HDP6600.Properties;

namespace Model_HDP6600
{
    /// <summary>
    /// Dialog for the clean-printer event. It shows the event's description, cause and resolution
    /// from the printer model, and its Clean button sends the cleaning command to the printer and
    /// closes the dialog with OK. Close leaves it with Cancel.
    /// </summary>
    public class CleanPrinterForm : Form
    {
        private readonly string _strPrinterName;
        private readonly PictureBox _pictureCleaning = new PictureBox();
        private readonly Label _lblEvent = new Label();
        private readonly Button _btnClean = new Button();
        private readonly Button _btnClose = new Button();

        public CleanPrinterForm(IPrinterModel objModel, string strPrinterName, int nDeviceID)
        {
            _strPrinterName = strPrinterName;

            string strDesc, strCause, strResolve;
            // The model fills the three out strings for nDeviceID. They are read only here, so the
            // label keeps these texts for as long as the dialog is open.
            objModel.GetErrorString(nDeviceID, out strDesc, out strCause, out strResolve);

            Text = strPrinterName;
            Icon = Resources.CardPrinter;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(440, 260);

            _pictureCleaning.Image = Resources.HDP6600_Cleaning;
            _pictureCleaning.SizeMode = PictureBoxSizeMode.Zoom;
            _pictureCleaning.Bounds = new Rectangle(12, 12, 160, 190);

            // A blank line separates description, cause and resolution: each gap is two
            // Environment.NewLine values.
            _lblEvent.Text = strDesc + Environment.NewLine + Environment.NewLine + strCause + Environment.NewLine + Environment.NewLine + strResolve;
            _lblEvent.Bounds = new Rectangle(184, 12, 244, 190);

            _btnClean.Text = "Clean";
            _btnClean.Bounds = new Rectangle(254, 220, 84, 28);
            _btnClean.Click += btnClean_Click;

            _btnClose.Text = "Close";
            _btnClose.Bounds = new Rectangle(344, 220, 84, 28);
            _btnClose.DialogResult = DialogResult.Cancel;

            // With these set, Enter presses Clean and Esc presses Close. When the form is shown
            // with ShowDialog, the DialogResult of Close ends the dialog without a handler.
            AcceptButton = _btnClean;
            CancelButton = _btnClose;
            Controls.AddRange(new Control[] { _pictureCleaning, _lblEvent, _btnClean, _btnClose });
        }

        private void btnClean_Click(object sender, EventArgs e)
        {
            // The command bytes come from the resources and go to the printer named in the
            // constructor. The query's result is not checked before OK is set.
            BidiPrinter.QueryPrinter(_strPrinterName, Resources.CleanPrinter_cmd);
            DialogResult = DialogResult.OK;
        }
    }
}
