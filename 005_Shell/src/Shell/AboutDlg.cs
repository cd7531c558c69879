/*
 * Builds the About box in code: a label with the product name and version, and an OK button, in a
 * fixed-size dialog without maximize or minimize boxes.
 */
namespace Shell
{
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Help > About: the product name and version.
	/// </summary>
	public class AboutDlg : System.Windows.Forms.Form
	{
		public AboutDlg()
		{
			Label label = new Label();
			label.Location = new Point(12, 12);
			label.Size = new Size(300, 40);
			label.Text = velnotec.SpeedTrace.Migration.AppUtils.ProductNameAndVersion;
			Button buttonOK = new Button();
			buttonOK.Location = new Point(237, 60);
			buttonOK.Text = "OK";
			// With DialogResult set and the button as AcceptButton, a click or Enter closes the
			// dialog shown by ShowDialog.
			buttonOK.DialogResult = DialogResult.OK;
			Controls.Add(label);
			Controls.Add(buttonOK);
			AcceptButton = buttonOK;
			ClientSize = new Size(324, 95);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "About";
		}
	}
}
