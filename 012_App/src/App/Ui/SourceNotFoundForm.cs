/*
 * Modal dialog shown when a source file cannot be found, with the file's path in a single-line
 * text box. Browse returns OK and Skip returns Ignore. Skip All is hidden but still returns
 * Cancel, as does closing the window, so the caller can branch on all three results.
 */
#region Using directives

using System;
using System.Windows.Forms;
using System.ComponentModel;
using Infralution.Controls;

#endregion

namespace App.Ui
{
	/// <summary>
	/// Asks what to do when a source file was not found
	/// </summary>
    public class SourceNotFoundForm : Form
    {

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fileName"></param>
        public SourceNotFoundForm(String fileName)
        {
            // InitializeComponent creates labelModuleName, so it has to come before the assignment
            // below.
            InitializeComponent();

            // Despite its name, the field is an editable TextBox, so the path can be selected and
            // copied.
            this.labelModuleName.Text = fileName;

        }

        #endregion

        #region Public methods


        protected override void Dispose(bool disposing)
        {
	        // components stays null because InitializeComponent never fills it, so this branch
	        // does not run.
	        if (disposing && (components != null))
	        {
		        components.Dispose();
	        }
	        base.Dispose(disposing);
        }




        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelMessgage = new System.Windows.Forms.Label();
            this.themedButtonBrowseDebugInfo = new ThemedButton();
            this.themedButtonSkip = new ThemedButton();
            this.themedButtonSkipAll = new ThemedButton();
            this.label1 = new System.Windows.Forms.Label();
            this.labelModuleName = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            this.labelMessgage.AutoSize = true;
            labelMessgage.Location = new System.Drawing.Point(13, 21);
            labelMessgage.Name = "labelMessgage";
            labelMessgage.Size = new System.Drawing.Size(197, 13);
            labelMessgage.TabIndex = 0;
            this.labelMessgage.Text = "The  following source file was not found:\r\n";
            // 
            // themedButtonBrowseDebugInfo
            // 
            this.themedButtonBrowseDebugInfo.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.themedButtonBrowseDebugInfo.Location = new System.Drawing.Point(39, 136);
            this.themedButtonBrowseDebugInfo.Name = "themedButtonBrowseDebugInfo";
            this.themedButtonBrowseDebugInfo.Size = new System.Drawing.Size(75, 23);
            this.themedButtonBrowseDebugInfo.TabIndex = 2;
            this.themedButtonBrowseDebugInfo.Text = "Browse";
            this.themedButtonBrowseDebugInfo.UseVisualStyleBackColor = true;
            // 
            // themedButtonSkip
            // 
            this.themedButtonSkip.DialogResult = System.Windows.Forms.DialogResult.Ignore;
            this.themedButtonSkip.Location = new System.Drawing.Point(231, 136);
            this.themedButtonSkip.Name = "themedButtonSkip";
            this.themedButtonSkip.Size = new System.Drawing.Size(75, 23);
            this.themedButtonSkip.TabIndex = 3;
            this.themedButtonSkip.Text = "Skip";
            this.themedButtonSkip.UseVisualStyleBackColor = true;

            // 
            // themedButtonSkipAll
            // 
            this.themedButtonSkipAll.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.themedButtonSkipAll.Location = new System.Drawing.Point(285, 78);
            this.themedButtonSkipAll.Name = "themedButtonSkipAll";
            this.themedButtonSkipAll.Size = new System.Drawing.Size(75, 23);
            this.themedButtonSkipAll.TabIndex = 4;
            this.themedButtonSkipAll.Text = "Skip All";
            this.themedButtonSkipAll.UseVisualStyleBackColor = true;
            this.themedButtonSkipAll.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(93, 83);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(130, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "What do you want to do ?";
            // 
            // labelModuleName
            // 
            this.labelModuleName.Location = new System.Drawing.Point(16, 47);
            this.labelModuleName.Name = "labelModuleName";
            this.labelModuleName.Size = new System.Drawing.Size(344, 20);
            this.labelModuleName.TabIndex = 6;
            this.labelModuleName.WordWrap = false;
            // 
            // SourceLinkageSourceCodeResolveForm
            // 
            this.AcceptButton = this.themedButtonBrowseDebugInfo;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.themedButtonSkipAll;
            this.ClientSize = new System.Drawing.Size(372, 171);
            this.Controls.Add(this.labelModuleName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.themedButtonSkipAll);
            this.Controls.Add(this.themedButtonSkip);
            this.Controls.Add(this.themedButtonBrowseDebugInfo);
            this.Controls.Add(this.labelMessgage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SourceLinkageSourceCodeResolveForm";
            this.Text = "Resolving Source Location for Source-Linkage  ...";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
       #endregion

       #region Member variables

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelMessgage;
        private ThemedButton themedButtonBrowseDebugInfo;
        private ThemedButton themedButtonSkip;
        private ThemedButton themedButtonSkipAll;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox labelModuleName;        
        #endregion   
    }
}
