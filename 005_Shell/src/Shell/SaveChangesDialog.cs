/*
 * Shows two checked lists, changed projects and unarchived outputs, each item added already
 * checked. The caller fills the lists and shows or hides each one, then reads the checks through
 * ProjectList and OutputList once the form closes. OK closes with the checks as the user left
 * them; Cancel first clears all of them.
 */
namespace Shell
{
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Lists the changed projects and the outputs not yet archived when the workspace closes;
	/// the checked ones are saved or archived by the caller.
	/// </summary>
	public class SaveChangesDialog : System.Windows.Forms.Form
	{
		private Label labelProjects;
		private CheckedListBox projectList;
		private Label labelOutputs;
		private CheckedListBox outputList;
		private Button buttonOK;
		private Button buttonCancel;

		public SaveChangesDialog()
		{
			InitializeComponent();
		}

		public CheckedListBox ProjectList
		{
			get { return projectList; }
		}

		public CheckedListBox OutputList
		{
			get { return outputList; }
		}

		/// <summary>A project to save, checked.</summary>
		public void AddProject(string name)
		{
			projectList.Items.Add(name, true);
		}

		/// <summary>An output to archive, checked.</summary>
		public void AddOutput(string name)
		{
			outputList.Items.Add(name, true);
		}

		public void ShowProjectList()
		{
			// Each label is toggled with its list so that no heading stands alone; positions are
			// fixed, so a hidden list leaves an empty gap.
			labelProjects.Visible = projectList.Visible = true;
		}

		public void HideProjectList()
		{
			labelProjects.Visible = projectList.Visible = false;
		}

		public void ShowOutputList()
		{
			labelOutputs.Visible = outputList.Visible = true;
		}

		public void HideOutputList()
		{
			labelOutputs.Visible = outputList.Visible = false;
		}

		/// <summary>
		/// Cancel unchecks everything, so nothing is saved or archived.
		/// </summary>
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// Items are unchecked, not removed, so the lists stay filled and the caller simply
			// finds none of them checked.
			for (int i = 0; i < projectList.Items.Count; i++)
				projectList.SetItemChecked(i, false);
			for (int i = 0; i < outputList.Items.Count; i++)
				outputList.SetItemChecked(i, false);
			Close();
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// CheckOnClick lets a single click toggle an item, and those toggles are what the
			// caller reads.
			Close();
		}

		private void InitializeComponent()
		{
			this.labelProjects = new Label();
			this.projectList = new CheckedListBox();
			this.labelOutputs = new Label();
			this.outputList = new CheckedListBox();
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.SuspendLayout();
			this.labelProjects.Location = new Point(12, 9);
			this.labelProjects.Size = new Size(360, 18);
			this.labelProjects.Text = "Save the changes of these projects:";
			this.projectList.CheckOnClick = true;
			this.projectList.Location = new Point(12, 30);
			this.projectList.Size = new Size(360, 94);
			this.labelOutputs.Location = new Point(12, 132);
			this.labelOutputs.Size = new Size(360, 18);
			this.labelOutputs.Text = "Archive these outputs:";
			this.outputList.CheckOnClick = true;
			this.outputList.Location = new Point(12, 153);
			this.outputList.Size = new Size(360, 94);
			this.buttonOK.Location = new Point(216, 258);
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			this.buttonCancel.Location = new Point(297, 258);
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			this.AcceptButton = this.buttonOK;
			this.ClientSize = new Size(384, 292);
			this.Controls.AddRange(new Control[] { labelProjects, projectList, labelOutputs, outputList, buttonOK, buttonCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SaveChangesDialog";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Save Changes";
			this.ResumeLayout(false);
		}
	}
}
