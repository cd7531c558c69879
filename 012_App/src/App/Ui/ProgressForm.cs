/*
 * Shows a fixed-size dialog with a message label above a progress bar and a Cancel button.
 * Minimum, Maximum, Value, Step and Message pass straight through to those controls. Pressing
 * Cancel only raises a flag, which the code doing the load has to poll through Cancelled; the form
 * neither closes nor stops anything itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.Ui
{
    /// <summary>
    /// Progress of a load: a bar, a text and a Cancel button.
    /// </summary>
    public class ProgressForm : Form
    {
        private ProgressBar progressBar;
        private Label labelMessage;
        private Button buttonCancel;
        private bool cancelled;

        public ProgressForm()
        {
            this.progressBar = new ProgressBar();
            this.labelMessage = new Label();
            this.buttonCancel = new Button();
            this.labelMessage.SetBounds(8, 8, 276, 20);
            this.progressBar.SetBounds(8, 32, 276, 20);
            this.buttonCancel.SetBounds(104, 60, 84, 24);
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            // With no control box the title bar has no close button, so the Cancel button is the
            // visible way to stop.
            this.ControlBox = false;
            this.ClientSize = new Size(292, 92);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.buttonCancel);
        }

        public int Minimum { get { return progressBar.Minimum; } set { progressBar.Minimum = value; } }

        public int Maximum { get { return progressBar.Maximum; } set { progressBar.Maximum = value; } }

        /// <summary>
        /// ProgressBar rejects a value outside Minimum..Maximum with an
        /// ArgumentOutOfRangeException, so set the range first.
        /// </summary>
        public int Value { get { return progressBar.Value; } set { progressBar.Value = value; } }

        public int Step { get { return progressBar.Step; } set { progressBar.Step = value; } }

        public string Message { get { return labelMessage.Text; } set { labelMessage.Text = value; } }

        /// <summary>
        /// True once Cancel was pressed, until Cancelled is set back.
        /// </summary>
        public bool Cancelled { get { return cancelled; } set { cancelled = value; } }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // The flag stays set until a caller writes Cancelled = false, so reset it before the
            // form is reused.
            cancelled = true;
        }
    }
}
