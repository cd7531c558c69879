/*
 * Builds a fixed-size About dialog that shows the program name and its assembly version, with an
 * OK button to close it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.Ui
{
    /// <summary>
    /// Help > About: the program's name and version.
    /// </summary>
    public class AboutForm : Form
    {
        public AboutForm()
        {
            Label label = new Label();
            Button ok = new Button();
            label.SetBounds(12, 12, 296, 40);
            // The version comes from the assembly that holds AboutForm, so it follows that
            // assembly's version attribute.
            label.Text = "Trace Analyzer\nVersion " + typeof(AboutForm).Assembly.GetName().Version;
            ok.SetBounds(116, 60, 84, 24);
            ok.Text = "OK";
            // When the form is shown with ShowDialog, a click sets the form's result to OK and
            // closes it; AcceptButton below lets Enter do the same.
            ok.DialogResult = DialogResult.OK;
            this.Text = "About Trace Analyzer";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(320, 96);
            this.AcceptButton = ok;
            this.Controls.Add(label);
            this.Controls.Add(ok);
        }
    }
}
