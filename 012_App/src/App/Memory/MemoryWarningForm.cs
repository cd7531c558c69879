/*
 * Modal dialog that asks which percentage range of a trace to load. Two spin boxes with two
 * decimal places hold the start and end percentages, which callers set and read as doubles. The
 * Load button closes the form with DialogResult.OK and Cancel closes it with DialogResult.Cancel.
 */
#region Using directives

using System;
using System.Windows.Forms;

#endregion

namespace App.Memory
{
	/// <summary>
	/// Memory warning form asking which part of the trace to load
	/// </summary>
	public class MemoryWarningForm : System.Windows.Forms.Form
	{
		#region Windows Form Designer generated code

		/// <summary>
		/// Enter and Esc map to Load and Cancel through AcceptButton and CancelButton. Neither spin
		/// box sets Minimum or Maximum, so both keep the NumericUpDown default range of 0 to 100.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MemoryWarningForm));
            this.labelMessgage = new System.Windows.Forms.Label();
            this.numericUpDownStartPosition = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.numericUpDownEndPosition = new System.Windows.Forms.NumericUpDown();
            this.buttonLoadTrace = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStartPosition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownEndPosition)).BeginInit();
            this.SuspendLayout();
            // 
            // labelMessgage
            // 
            this.labelMessgage.AutoSize = true;
            this.labelMessgage.Location = new System.Drawing.Point(21, 9);
            this.labelMessgage.Name = "labelMessgage";
            this.labelMessgage.Size = new System.Drawing.Size(322, 52);
            this.labelMessgage.TabIndex = 1;
            this.labelMessgage.Text = resources.GetString("labelMessgage.Text");
            // 
            // numericUpDownStartPosition
            // 
            this.numericUpDownStartPosition.DecimalPlaces = 2;
            this.numericUpDownStartPosition.Location = new System.Drawing.Point(142, 83);
            this.numericUpDownStartPosition.Name = "numericUpDownStartPosition";
            this.numericUpDownStartPosition.Size = new System.Drawing.Size(84, 20);
            this.numericUpDownStartPosition.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(42, 83);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 26);
            this.label1.TabIndex = 3;
            this.label1.Text = "Start Position:\r\n (%)";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(42, 127);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(69, 26);
            this.label2.TabIndex = 4;
            this.label2.Text = "End Position:\r\n (%)";
            // 
            // numericUpDownEndPosition
            // 
            this.numericUpDownEndPosition.DecimalPlaces = 2;
            this.numericUpDownEndPosition.Location = new System.Drawing.Point(142, 127);
            this.numericUpDownEndPosition.Name = "numericUpDownEndPosition";
            this.numericUpDownEndPosition.Size = new System.Drawing.Size(84, 20);
            this.numericUpDownEndPosition.TabIndex = 5;
            // 
            // buttonLoadTrace
            // 
            this.buttonLoadTrace.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonLoadTrace.Location = new System.Drawing.Point(86, 188);
            this.buttonLoadTrace.Name = "buttonLoadTrace";
            this.buttonLoadTrace.Size = new System.Drawing.Size(75, 23);
            this.buttonLoadTrace.TabIndex = 6;
            this.buttonLoadTrace.Text = "&Load";
            this.buttonLoadTrace.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(212, 188);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 7;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // MemoryWarning
            // 
            this.AcceptButton = this.buttonLoadTrace;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(396, 223);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonLoadTrace);
            this.Controls.Add(this.numericUpDownEndPosition);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.numericUpDownStartPosition);
            this.Controls.Add(this.labelMessgage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MemoryWarning";
            this.Text = "Memory Warning";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStartPosition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownEndPosition)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        #region Public methods
        /// <summary>
        /// Start position to load (%)
        /// </summary>
        public double StartPosition
        {
            // This double property hides the inherited Form.StartPosition, so code holding the
            // dialog as a plain Form gets the window placement instead.
            get
            {
                return Convert.ToDouble(numericUpDownStartPosition.Value);
            }
            set
            {
                // Throws when the value lies outside the spin box range or is NaN or infinite,
                // since decimal cannot hold those.
                numericUpDownStartPosition.Value = new decimal(value);
            }
        }
        /// <summary>
        /// End position to load (%)
        /// </summary>
        public double EndPosition
        {
            get
            {
                return Convert.ToDouble(numericUpDownEndPosition.Value);
            }
            set
            {
                numericUpDownEndPosition.Value = new decimal(value);
            }
        }
        #endregion

        #region Constructor and destructor

        public MemoryWarningForm()
        {
            InitializeComponent();
        }

        #endregion

        #region Member variables


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelMessgage;
        private System.Windows.Forms.NumericUpDown numericUpDownStartPosition;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown numericUpDownEndPosition;
        private System.Windows.Forms.Button buttonLoadTrace;
        private System.Windows.Forms.Button buttonCancel;

        #endregion

    }
}
