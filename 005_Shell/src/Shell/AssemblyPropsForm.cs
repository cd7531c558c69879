/*
 * A read-only dialog that shows an assembly's name and path. The caller sets AssemblyName and
 * Path, then shows the form, and the Load handler copies both values into two text boxes and locks
 * them. Values set after the form has loaded are kept in the fields but are not shown, because the
 * copy happens only once, in Load.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Shell
{
    public class AssemblyPropsForm : System.Windows.Forms.Form
    {
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.TextBox textBoxPath;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Both fields start as empty strings, so a form shown without setting the properties
        /// displays blank boxes.
        /// </summary>
        string assemblyName = "";
        string path = "";

        public AssemblyPropsForm()
		{
			// Required for Windows Form Designer support
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{					
				if (components!= null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


        public string AssemblyName
        {
            get
            {
                return assemblyName;
            }
            set
            {
                assemblyName = value;
            }
        }

        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
            }
        }
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelName = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.textBoxPath = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.Location = new System.Drawing.Point(32, 24);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(48, 24);
            this.labelName.TabIndex = 0;
            this.labelName.Text = "Name:";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(32, 56);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 24);
            this.label1.TabIndex = 1;
            this.label1.Text = "Path:";
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(80, 24);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(168, 20);
            this.textBoxName.TabIndex = 2;
            this.textBoxName.Text = "";
            // 
            // textBoxPath
            // 
            this.textBoxPath.Location = new System.Drawing.Point(80, 56);
            this.textBoxPath.Name = "textBoxPath";
            this.textBoxPath.Size = new System.Drawing.Size(448, 20);
            this.textBoxPath.TabIndex = 3;
            this.textBoxPath.Text = "";
            // 
            // FormAssemblyProps
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(592, 109);
            this.Controls.Add(this.textBoxPath);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelName);
            this.Name = "FormAssemblyProps";
            this.Text = "FormAssemblyProps";
            this.Load += new System.EventHandler(AssemblyPropsForm_Load);
            this.ResumeLayout(false);
		}
		#endregion

        /// <summary>
        /// Runs once, when the form is first shown. Making the boxes read-only and gray lets the
        /// user select and copy the text but not edit it.
        /// </summary>
        void AssemblyPropsForm_Load(object sender, System.EventArgs e)
        {
            textBoxName.Text = assemblyName;
            textBoxName.ReadOnly = true;
            textBoxName.BackColor = System.Drawing.Color.LightGray;

            textBoxPath.Text = path;
            textBoxPath.ReadOnly = true;
            textBoxPath.BackColor = System.Drawing.Color.LightGray;
        }

	}
}
