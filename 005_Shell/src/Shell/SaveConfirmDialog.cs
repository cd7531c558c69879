/*
 * Save prompt that records the clicked button in ChosenAnswer and closes itself, so callers read
 * ChosenAnswer after the form closes. The value starts at 4, so closing from the title bar leaves
 * 4, while the four buttons set 0 to 3. RefreshOutputText copies the form's Text into the message
 * label, so Text has to be set before calling it.
 */
namespace Shell
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	public class SaveConfirmDialog : System.Windows.Forms.Form
	{
		public int ChosenAnswer;


		#region Windows Form Designer generated code

		private System.Windows.Forms.Label outputText;
		private System.Windows.Forms.Button buomnYesAll;
		private System.Windows.Forms.Button buttonYes;
		private System.Windows.Forms.Button buttonNo;
		private Button button1;

	private System.ComponentModel.IContainer components;
		private Label laelSave;

		#endregion

		public SaveConfirmDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			ChosenAnswer = 4;
			InitializeComponent();
		}

		public void RefreshOutputText()
		{
			// Replaces the label's default "The configuration is changed." text with the form
			// caption.
			outputText.Text = this.Text;
		}

		#region Window close handlers

		private void buomnYesAll_Click(object sender, System.EventArgs e)
		{
			// 0 comes from the button labelled "Yes" and 1 from the one labelled "Yes to all", the
			// reverse of what their field names suggest.
			ChosenAnswer = 0;
			Close();
		}

		private void buttonYes_Click(object sender, System.EventArgs e)
		{
			ChosenAnswer = 1;
			Close();
		}

		private void buttonNo_Click(object sender, System.EventArgs e)
		{
			ChosenAnswer = 2;
			Close();
		}

		private void ButtonCancel_Click(object sender, System.EventArgs e)
		{
			// Also reached by Esc, because this button is the form's CancelButton; its label reads
			// "No to all".
			ChosenAnswer = 3;
			Close();
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.outputText = new System.Windows.Forms.Label();
			this.buomnYesAll = new System.Windows.Forms.Button();
			this.buttonYes = new System.Windows.Forms.Button();
			this.buttonNo = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.laelSave = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// outputText
			// 
			this.outputText.AutoSize = true;
			this.outputText.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.outputText.Location = new System.Drawing.Point(88, 32);
			this.outputText.Name = "outputText";
			this.outputText.Size = new System.Drawing.Size(251, 20);
			this.outputText.TabIndex = 0;
			this.outputText.Text = "The  configuration is changed.";
			// 
			// buomnYesAll
			// 
			this.buomnYesAll.Location = new System.Drawing.Point(41, 144);
			this.buomnYesAll.Name = "buttonYes";
			this.buomnYesAll.Size = new System.Drawing.Size(75, 23);
			this.buomnYesAll.TabIndex = 1;
			this.buomnYesAll.Text = "Yes";
			this.buomnYesAll.UseVisualStyleBackColor = true;
			this.buomnYesAll.Click += new System.EventHandler(this.buomnYesAll_Click);
			// 
			// buttonYes
			// 
			this.buttonYes.Location = new System.Drawing.Point(136, 144);
			this.buttonYes.Name = "buttomYesAll";
			this.buttonYes.Size = new System.Drawing.Size(75, 23);
			this.buttonYes.TabIndex = 2;
			this.buttonYes.Text = "Yes to all";
			this.buttonYes.UseVisualStyleBackColor = true;
			this.buttonYes.Click += new System.EventHandler(this.buttonYes_Click);
			// 
			// buttonNo
			// 
			this.buttonNo.Location = new System.Drawing.Point(232, 144);
			this.buttonNo.Name = "buttonNo";
			this.buttonNo.Size = new System.Drawing.Size(75, 23);
			this.buttonNo.TabIndex = 3;
			this.buttonNo.Text = "No";
			this.buttonNo.UseVisualStyleBackColor = true;
			this.buttonNo.Click += new System.EventHandler(this.buttonNo_Click);
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button1.Location = new System.Drawing.Point(332, 144);
			this.button1.Name = "buttonCancel";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 4;
			this.button1.Text = "No to all";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.ButtonCancel_Click);
			// 
			// laelSave
			// 
			this.laelSave.AutoSize = true;
			this.laelSave.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.laelSave.Location = new System.Drawing.Point(111, 70);
			this.laelSave.Name = "laelSave";
			this.laelSave.Size = new System.Drawing.Size(196, 20);
			this.laelSave.TabIndex = 5;
			this.laelSave.Text = "Do you want to save it?";
			// 
			// DialogExit
			// 
			this.AcceptButton = this.buomnYesAll;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.button1;
			this.ClientSize = new System.Drawing.Size(433, 185);
			this.Controls.Add(this.laelSave);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.buttonNo);
			this.Controls.Add(this.buttonYes);
			this.Controls.Add(this.buomnYesAll);
			this.Controls.Add(this.outputText);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DialogExit";
			this.Text = "DialogExit";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
