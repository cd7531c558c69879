/*
 * Search dialog that reads a search string and options and hands each Find First, Find Next, Find
 * Previous or Mark All request to the IMarkNavigator given to the constructor. Every request first
 * records the text in a most-recent-first history (ItemList), refills the combo box from it and
 * passes the list to the navigator to store. The case-sensitive, whole-word and local-search
 * choices live in static fields, so they carry over to the next instance of the dialog. A
 * successful request closes the dialog, and a failed one shows a message and leaves it open.
 * ItemList must be set before the form loads.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace App.Ui
{
    /// <summary>
    /// Summary description for FindDialog.
    /// </summary>
    internal class FindDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonFindNext;
		private System.Windows.Forms.ComboBox comboBoxInput;
		private System.Windows.Forms.Label labelSearch;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
        /// <summary>
        /// Text placed in the combo box when the form loads; set through SearchString.
        /// </summary>
        private string m_SearchString = "";
		/// <summary>
		/// Written by the StartSearch setter; nothing else in this class reads it.
		/// </summary>
		private long StartCursor = 0;
		/// <summary>
		/// Shared by reference with whoever set ItemList, so RecordInput changes the caller's list
		/// in place.
		/// </summary>
		private System.Collections.ArrayList m_ItemList;
		private System.Windows.Forms.CheckBox m_CheckBoxCaseSensitive;
		private System.Windows.Forms.Button buttonFindPrevious;
		private System.Windows.Forms.Button buttonMarkAll;
		private System.Windows.Forms.CheckBox checkBoxLocalSearch;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox checkBoxUseWholeWorld;
        /// <summary>
        /// May be null; requests then only update the history and the combo box.
        /// </summary>
        IMarkNavigator func;
        /// <summary>
        /// Static, so the value is shared by all instances and survives closing the dialog.
        /// </summary>
        private static bool CaseSen = false;//初始化区分大小写状态
        private static bool WholeWorld = false;//初始化使用整词状态
        private System.Windows.Forms.Button buttonClose;
        private static bool LocalSeach = false;//全局搜索状态
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public FindDialog(IMarkNavigator func)
		{
			//
			// Required for Windows Form Designer support
			//
			this.func = func;
			InitializeComponent();

			// Setting Checked here raises the CheckedChanged handlers, which write the same values
			// back into the static fields.
			m_CheckBoxCaseSensitive.Checked = CaseSen;//保留区分大小写状态
            checkBoxUseWholeWorld.Checked = WholeWorld;//保留使用整词状态
            checkBoxLocalSearch.Checked = LocalSeach;
			this.KeyDown += new KeyEventHandler(FormSearchDialog_KeyDown);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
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
            this.comboBoxInput = new System.Windows.Forms.ComboBox();
            this.labelSearch = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonFindNext = new System.Windows.Forms.Button();
            this.m_CheckBoxCaseSensitive = new System.Windows.Forms.CheckBox();
            this.buttonFindPrevious = new System.Windows.Forms.Button();
            this.buttonMarkAll = new System.Windows.Forms.Button();
            this.checkBoxLocalSearch = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBoxUseWholeWorld = new System.Windows.Forms.CheckBox();
            this.buttonClose = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxInput
            // 
            this.comboBoxInput.Location = new System.Drawing.Point(8, 26);
            this.comboBoxInput.Name = "comboBox1";
            this.comboBoxInput.Size = new System.Drawing.Size(264, 21);
            this.comboBoxInput.TabIndex = 0;
            this.comboBoxInput.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnOkKeyPress);
            // 
            // labelSearch
            // 
            this.labelSearch.AutoSize = true;
            this.labelSearch.Location = new System.Drawing.Point(5, 8);
            this.labelSearch.Name = "label1";
            this.labelSearch.Size = new System.Drawing.Size(59, 13);
            this.labelSearch.TabIndex = 1;
            this.labelSearch.Text = "Search for:";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(210, 77);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 42;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.OnButtonCancel);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(102, 77);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 41;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.OnButtonFindFirst);
            // 
            // buttonFindNext
            // 
            this.buttonFindNext.Location = new System.Drawing.Point(296, 26);
            this.buttonFindNext.Name = "buttonFindNext";
            this.buttonFindNext.Size = new System.Drawing.Size(88, 23);
            this.buttonFindNext.TabIndex = 43;
            this.buttonFindNext.Text = "Find &Next";
            this.buttonFindNext.Click += new System.EventHandler(this.OnButtonFindNext);
            // 
            // m_CheckBoxCaseSensitive
            // 
            this.m_CheckBoxCaseSensitive.Location = new System.Drawing.Point(16, 24);
            this.m_CheckBoxCaseSensitive.Name = "checkBoxCaseSensitive";
            this.m_CheckBoxCaseSensitive.Size = new System.Drawing.Size(104, 16);
            this.m_CheckBoxCaseSensitive.TabIndex = 44;
            this.m_CheckBoxCaseSensitive.Text = "Case sensitive";
            this.m_CheckBoxCaseSensitive.CheckedChanged += new System.EventHandler(this.OnCaseSenCheckBoxChange);
            // 
            // buttonFindPrevious
            // 
            this.buttonFindPrevious.Location = new System.Drawing.Point(296, 56);
            this.buttonFindPrevious.Name = "buttonFindPrevious";
            this.buttonFindPrevious.Size = new System.Drawing.Size(88, 23);
            this.buttonFindPrevious.TabIndex = 45;
            this.buttonFindPrevious.Text = "Find &Previous";
            this.buttonFindPrevious.Click += new System.EventHandler(this.OnButtonFindPrevious);
            // 
            // buttonMarkAll
            // 
            this.buttonMarkAll.Location = new System.Drawing.Point(296, 88);
            this.buttonMarkAll.Name = "buttonMarkAll";
            this.buttonMarkAll.Size = new System.Drawing.Size(88, 23);
            this.buttonMarkAll.TabIndex = 46;
            this.buttonMarkAll.Text = "&Mark All";
            this.buttonMarkAll.Click += new System.EventHandler(this.OnButtonMarkAll);
            // 
            // checkBoxLocalSearch
            // 
            this.checkBoxLocalSearch.Location = new System.Drawing.Point(16, 48);
            this.checkBoxLocalSearch.Name = "checkBoxLocalSearch";
            this.checkBoxLocalSearch.Size = new System.Drawing.Size(104, 24);
            this.checkBoxLocalSearch.TabIndex = 47;
            this.checkBoxLocalSearch.Text = "Local search";
            this.checkBoxLocalSearch.CheckedChanged += new System.EventHandler(this.checkBoxLocalSearch_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBoxUseWholeWorld);
            this.groupBox1.Controls.Add(this.m_CheckBoxCaseSensitive);
            this.groupBox1.Controls.Add(this.checkBoxLocalSearch);
            this.groupBox1.Location = new System.Drawing.Point(8, 56);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(264, 88);
            this.groupBox1.TabIndex = 48;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Find options";
            // 
            // checkBoxUseWholeWorld
            // 
            this.checkBoxUseWholeWorld.Location = new System.Drawing.Point(136, 24);
            this.checkBoxUseWholeWorld.Name = "checkBoxUseWholeWorld";
            this.checkBoxUseWholeWorld.Size = new System.Drawing.Size(120, 24);
            this.checkBoxUseWholeWorld.TabIndex = 48;
            this.checkBoxUseWholeWorld.Text = "Match whole word";
            this.checkBoxUseWholeWorld.CheckedChanged += new System.EventHandler(this.checkBoxUseWholeWorld_CheckedChanged);
            // 
            // buttonClose
            // 
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(296, 120);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(88, 23);
            this.buttonClose.TabIndex = 49;
            this.buttonClose.Text = "Close";
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // FormSearchDialog
            // 
            this.AcceptButton = this.buttonFindNext;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(394, 160);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonMarkAll);
            this.Controls.Add(this.buttonFindPrevious);
            this.Controls.Add(this.buttonFindNext);
            this.Controls.Add(this.labelSearch);
            this.Controls.Add(this.comboBoxInput);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FormSearchDialog";
            this.Text = "Search";
            this.Load += new System.EventHandler(this.FormSearchDialog_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		private void FormSearchDialog_Load(object sender, System.EventArgs e)
		{
			comboBoxInput.Text = m_SearchString;
            // ItemList must be assigned before the form is shown, because a foreach over a null
            // list throws; each entry is cast to String.
            foreach (String text in this.m_ItemList)
            {
                comboBoxInput.Items.Add(text);
            }
		}

		public long StartSearch
		{
			get { return 0; } 
			// Only the setter has an effect: a non-negative value shows Find Next and Find
			// Previous, and a negative one hides both. The getter returns 0 whatever was set.
			set
			{
				StartCursor = value;
				if(value >= 0)
				{
					buttonFindNext.Visible = true;
					buttonFindPrevious.Visible = true;
				}
				else 
				{
					buttonFindNext.Visible = false;
					buttonFindPrevious.Visible = false;
				}
			}
		}
		public string SearchString
		{
            get { return m_SearchString; }
            set { m_SearchString = value; }
		}

		public System.Collections.ArrayList ItemList
		{
            get { return this.m_ItemList; }
            set { this.m_ItemList = value; }
		}

        /// <summary>
        /// Moves text to the front of the history, dropping an existing copy, and caps the list at
        /// 20 entries. Example: [a, b, c] with text b becomes [b, a, c]. A new text on a full
        /// 20-entry list makes 21 entries, and RemoveAt(20) drops the oldest.
        /// </summary>
        private void RecordInput(string text)
		{
            bool flag = false;
            int index = 0;
            foreach (String list in m_ItemList)
            {
                if (list == text)
                {
                    flag = true;
                    index = m_ItemList.IndexOf(list);
                }
            }
            if (flag)
            {
                m_ItemList.RemoveAt(index);
            }
            m_ItemList.Insert(0, text);
            if (m_ItemList.Count > 20)
            {
                m_ItemList.RemoveAt(20);
            }
            // Rebuilds the drop-down so its order matches the reordered history.
            comboBoxInput.Items.Clear();
            foreach (String str in m_ItemList)
            {
                comboBoxInput.Items.Add(str);
            }
            // The navigator receives the same list object that this dialog keeps changing.
            if (func != null)
            {
                func.StoreRecentSettings(m_ItemList);
            }
            
		}

		private void OnButtonFindFirst(object sender, System.EventArgs e)
		{
            this.FindFirst();
		}

        private void OnOkKeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                this.FindFirst();
                e.Handled = true;
            }  
        }


        /// <summary>
        /// Used by OK and by Enter in the combo box. Unlike the other requests it does not trim the
        /// text, so leading or trailing spaces reach MarkFirst and the history.
        /// </summary>
        private void FindFirst()
        {
            String str = comboBoxInput.Text;
            this.RecordInput(str);
            bool caseSen = false;
            caseSen = m_CheckBoxCaseSensitive.Checked;
            if (func != null)
            {
                bool result = this.func.MarkFirst(str, caseSen, this.checkBoxUseWholeWorld.Checked, this.checkBoxLocalSearch.Checked);
                // On failure the dialog stays open, so the user can change the text or options and
                // try again.
                if (!result)
                {
                    Dialogs.ShowMessage("Search string not found");
                }
                else
                {
                    this.Close();
                    return; 
                }
            }
        }


        private void OnButtonCancel(object sender, System.EventArgs e)
        {
            this.Close();
        }


		private void OnButtonFindNext(object sender, System.EventArgs e)
		{
            this.FindNext();
		}

        /// <summary>
        /// Searches forward with the trimmed text and the current options. Like every request, it
        /// records the text even when func is null.
        /// </summary>
        private void FindNext()
        {
            String str = comboBoxInput.Text.Trim();
            this.RecordInput(str);
            bool caseSen = false;
            caseSen = m_CheckBoxCaseSensitive.Checked;
            if (func != null)
            {
                bool result = func.MarkNext(str, caseSen, this.checkBoxUseWholeWorld.Checked, this.checkBoxLocalSearch.Checked);
                if (!result)
                {
                    Dialogs.ShowMessage("Search string not found");
                }
                else
                {
                    this.Close();
                    return;
                }
            }
        }


		private void OnButtonFindPrevious(object sender, System.EventArgs e)
		{
            this.FindPrevious();
		}

        /// <summary>
        /// Same flow as FindNext, but it calls MarkPrevious.
        /// </summary>
        private void FindPrevious()
        {
            string text = this.comboBoxInput.Text.Trim();
            this.RecordInput(text);
            bool caseSensitive = false;
            caseSensitive = this.m_CheckBoxCaseSensitive.Checked;
            if (this.func != null)
            {
                bool flag = this.func.MarkPrevious(text, caseSensitive, this.checkBoxUseWholeWorld.Checked, this.checkBoxLocalSearch.Checked);
                if (!flag)
                {
                    Dialogs.ShowMessage("Search string not found");
                }
                else
                {
                    this.Close();
                }
            }
        }

		private void OnButtonMarkAll(object sender, System.EventArgs e)
		{
            this.MarkAll();   
		}

        /// <summary>
        /// Same flow again, calling MarkAll; the dialog closes only when the navigator returns
        /// true.
        /// </summary>
        private void MarkAll()
        {
            string text = this.comboBoxInput.Text.Trim();
            this.RecordInput(text);
            bool caseSensitive = false;
            caseSensitive = this.m_CheckBoxCaseSensitive.Checked;
            if (this.func != null)
            {
                bool flag = this.func.MarkAll(text, caseSensitive, this.checkBoxUseWholeWorld.Checked, this.checkBoxLocalSearch.Checked);
                if (!flag)
                {
                    Dialogs.ShowMessage("Search string not found");
                }
                else
                {
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Mirrors the checkbox into the static field so the next dialog starts with the same
        /// choice.
        /// </summary>
        private void checkBoxUseWholeWorld_CheckedChanged(object sender, EventArgs e)
        {
            WholeWorld = this.checkBoxUseWholeWorld.Checked;//赋值使用整词状态
        }
        private void checkBoxLocalSearch_CheckedChanged(object sender, EventArgs e)
        {
            LocalSeach = this.checkBoxLocalSearch.Checked;
        }
        private void OnCaseSenCheckBoxChange(object sender, System.EventArgs e)
        {
            CaseSen = m_CheckBoxCaseSensitive.Checked;//赋值区分大小写状态
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Escape closes the form; other keys are ignored here.
        /// </summary>
        private void FormSearchDialog_KeyDown(object sender, KeyEventArgs e)
        {
            System.Windows.Forms.Keys keyCode = e.KeyData;
            switch (keyCode)
            {
                case System.Windows.Forms.Keys.Escape:
                    this.Close();
                    break;
            }    
        }
        
	}
}
