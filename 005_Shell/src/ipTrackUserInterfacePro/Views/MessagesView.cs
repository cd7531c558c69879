/*
 * Dockable window that shows a log of timestamped messages in a read-only grid bound to a DataView
 * over a three-column table: Time, Description and Category. LogInfo and LogError translate a
 * format through the Localizer and post the result. PostMessage queues the append onto the grid's
 * UI thread with BeginInvoke, and there AddMessage adds a row under a lock and moves the current
 * row to the newest entry. Column styles are rebuilt on every resize, so Description fills the
 * width left by the fixed columns, and Clear All recreates the whole table through Init.
 */
namespace ipTrackUserInterfacePro.Views
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Threading;
	using WeifenLuo.WinFormsUI;
	using System.Globalization;
	using Shell;
	using Localization;

	public class MessagesView : WeifenLuo.WinFormsUI.Content, Shell.IShutdownGuard
	{
		private Localizer m_messages;
		private System.ComponentModel.IContainer components;
		private  DataGridTableStyle myTableStyle=new DataGridTableStyle(); 
		private CultureInfo myEnCulture;
		private System.Windows.Forms.DataGrid Messages;
		private System.Windows.Forms.ContextMenuStrip contextMenuMessages;
		private System.Windows.Forms.ToolStripMenuItem clearAllToolStripMenuItem;


		public MessagesView()
		{
			InitializeComponent();
			// The current thread's culture is kept for the long time pattern used by the Time
			// column.
			myEnCulture= Thread.CurrentThread.CurrentCulture;
			Messages.AllowSorting = false;
			Messages.CaptionVisible = false;
			Messages.DataMember = "";
			Messages.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			Messages.Location = new System.Drawing.Point(0, 0);
			Messages.Name = "Messages";
			Messages.Size = new System.Drawing.Size(472, 120);
			Messages.TabIndex = 0;
			// Each resize rebuilds the column styles so Description keeps filling the grid's
			// width.
			this.Resize += new EventHandler(this.MessagesView_Resize);
			
			// Init must run after InitializeComponent, because it binds data to the Messages grid
			// created there.
			this.Init();
			this.HideOnClose = true;
			// Clearing the Document flag keeps the view out of the document area; the other dock
			// areas stay allowed.
			this.DockableAreas &= ~DockAreas.Document;
		}

		private void MessagesView_Resize(object sender, EventArgs e)
		{
			this.InitColumnStyle();
		}

		private void Messages_Click(object sender, EventArgs e)
		{
		}
	
		private void Init(){
			m_messages = new Localizer("VALUE");
			string sExecFolder = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
			// Each Init call also sets the shared MainForm.ConfigDir to the Config folder beside
			// the executable.
			MainForm.ConfigDir = System.IO.Path.Combine(sExecFolder, "Config");
			m_messages.MessageDir =	System.IO.Path.Combine(MainForm.ConfigDir, "Messages");


			// A fresh table each time, so calling Init again drops every earlier message.
			DataTable mytable = new DataTable();

			mytable.Columns.Add(new DataColumn("Time",  typeof (System.DateTime)));
			mytable.Columns.Add(new DataColumn("Description",  typeof(string)));
			mytable.Columns.Add(new DataColumn("Category",  typeof(string)));

			System.Data.DataView myview = new DataView(mytable);
			this.Messages.DataSource = myview;
			

			this.Messages.ReadOnly = true;
			this.Messages.AllowSorting = false;
			this.Messages.Dock = DockStyle.Fill;
			this.Messages.FlatMode = false;

			this.InitColumnStyle();

			
		}

		#region set the atttribution of datagrid.
		/// <summary>
		/// set the atttribution of datagrid.
		/// <p>各列の属性などを設定する。</p>
		/// </summary>
		private void InitColumnStyle() {
			try {
				// Old column styles are cleared first; otherwise each resize would add another
				// full set.
				myTableStyle.GridColumnStyles.Clear();
				myTableStyle.AllowSorting = false; 

				DataTable table =((DataView) this.Messages.DataSource).Table;
				foreach(DataColumn column in table.Columns)
				{
					if (column.ColumnName == "Time") 
					{
						ErrorHighlightColumn myDataGridColumn = new ErrorHighlightColumn();
						myDataGridColumn.FormatInfo = myEnCulture;
						myDataGridColumn.Format = myEnCulture.DateTimeFormat.LongTimePattern; 
						myDataGridColumn.ClockSpeedLong = 10000;
						myDataGridColumn.MappingName = column.ColumnName; 
						myDataGridColumn.HeaderText = column.Caption;
						myDataGridColumn.ReadOnly = true;
						myDataGridColumn.Width = 60;
						myDataGridColumn.Alignment = System.Windows.Forms.HorizontalAlignment.Left;
						myTableStyle.GridColumnStyles.Add(myDataGridColumn);
					}
					else if (column.ColumnName == "Description")
					{
						ErrorHighlightColumn myDataGridColumn = new ErrorHighlightColumn();
						myDataGridColumn.ClockSpeedLong = 10000;
						myDataGridColumn.MappingName = column.ColumnName; 
						myDataGridColumn.HeaderText = column.Caption;
						myDataGridColumn.ReadOnly = true;
						// Example: a 472-pixel grid gives 472 - 60 - 50 - 50 = 312 pixels, beside
						// the two 60-pixel columns.
						myDataGridColumn.Width = Messages.Width - 60 - 50 - 50; // for scroll bar
						myDataGridColumn.Alignment = System.Windows.Forms.HorizontalAlignment.Left;
						myTableStyle.GridColumnStyles.Add(myDataGridColumn);					
					}
					else if (column.ColumnName == "Category")
					{
						ErrorHighlightColumn myDataGridColumn = new ErrorHighlightColumn();
						myDataGridColumn.FormatInfo = myEnCulture;
						myDataGridColumn.Format = myEnCulture.DateTimeFormat.LongTimePattern; 
						myDataGridColumn.ClockSpeedLong = 10000;
						myDataGridColumn.MappingName = column.ColumnName; 
						myDataGridColumn.HeaderText = column.Caption;
						myDataGridColumn.ReadOnly = true;
						myDataGridColumn.Width = 60;
						myDataGridColumn.Alignment = System.Windows.Forms.HorizontalAlignment.Left;
						myTableStyle.GridColumnStyles.Add(myDataGridColumn);
					}
				}

				myTableStyle.DataGrid = Messages;
				// A shown grid takes the style in again with its rebuilt columns, so it binds them.
				if (Visible)
				{
					Messages.TableStyles.Remove(myTableStyle);
				}
				// When the view is hidden, the style is not removed above, and this check keeps it
				// from being added twice.
				if (!Messages.TableStyles.Contains(myTableStyle))
				{
					Messages.TableStyles.Add(myTableStyle);
				}
			} catch(ArgumentException ae) {
				// Only ArgumentException is caught and logged; any other exception reaches the
				// caller.
				MainForm.LogException(ae);
			}
		}
		#endregion

		#region メッセージ出力

		public void LogInfo(string fmt, params object[] param)
		{
			// Translate fills the format with param through the localizer whose message folder is
			// Config\Messages.
			string message = m_messages.Translate(fmt, param);
			this.PostMessage(message, "Info");
		}
		public void LogError(string fmt, params object[] param)
		{
			string message = m_messages.Translate(fmt, param);
			this.PostMessage(message, "Error");
		}
		delegate void AppendMessageDelegate(string s, string c);

		public void PostMessage(string s, string c)
		{
			try
			{
				if(this.IsDisposed)
				{
					return;
				}
				// BeginInvoke queues AddMessage on the thread that owns the grid and returns at
				// once, so callers on any thread do not wait; an exception from queueing is logged
				// instead of reaching the caller.
				this.Messages.BeginInvoke(new AppendMessageDelegate(this.AddMessage), new object[] { s, c });
			}
			catch (Exception exp)
			{
				MainForm.LogException(exp);
			}

		}

		public void AddMessage(string s, string c)
		{
			try
			{
				// Rows are added only while holding the grid object as the lock, so anything else
				// locking the same grid waits.
				lock (this.Messages)
				{
					this.InAddErr(s, c);
				}
			}
			catch (Exception exp)
			{
				MainForm.LogException(exp);
			}
		}
		private void InAddErr(string s, string c)
		{
			// Null or empty messages add no row.
			if (s == null || s.Length == 0)
				return;
			if(Messages.IsDisposed == true) return;

			DataView ds = (DataView)this.Messages.DataSource;
			// With no bound data source, Init builds a new table and view, and this message goes
			// into it.
			if(ds == null)
			{
				this.Init();
				ds = (DataView)this.Messages.DataSource;
			}
			DataTable table = ds.Table;
			DataRow row =table.NewRow();
			// The time is when the UI thread adds the row, not when PostMessage was called, so
			// queued messages can show a later time.
			row["Time"] = DateTime.Now;
			if(s !=null && s.Length>0)
			{
				row["Description"] = s;
				row["Category"] = c;
			}
			else
			{
				row["Description"] = String.Empty;			
				row["Category"] = String.Empty;			
			}
			table.Rows.Add(row);
			// A descending sort puts the newest row first, so the cursor goes to row 0. Otherwise
			// it goes to the last row; with the view's Sort left empty, that is the case.
			if(ds.Sort.ToLower().IndexOf("desc") >=0)
				Messages.CurrentRowIndex=0;
			else
				Messages.CurrentRowIndex = table.Rows.Count - 1;
		}

		public void TraceMessage(string s)
		{
			MainForm.Tracer.WriteMessage(s);
		}

		#endregion

		#region イベント処理メソッド
		private void Messages_Navigate(object sender, System.Windows.Forms.NavigateEventArgs ne)
		{

		}

		#endregion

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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessagesView));
			this.Messages = new System.Windows.Forms.DataGrid();
			this.contextMenuMessages = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.clearAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			((System.ComponentModel.ISupportInitialize)(this.Messages)).BeginInit();
			this.contextMenuMessages.SuspendLayout();
			this.SuspendLayout();
			// 
			// Messages
			// 
			this.Messages.BackgroundColor = System.Drawing.Color.White;
			this.Messages.ContextMenuStrip = this.contextMenuMessages;
			this.Messages.DataMember = "";
			this.Messages.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Messages.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.Messages.Location = new System.Drawing.Point(0, 0);
			this.Messages.Name = "Messages";
			this.Messages.PreferredRowHeight = 40;
			this.Messages.ReadOnly = true;
			this.Messages.Size = new System.Drawing.Size(292, 270);
			this.Messages.TabIndex = 0;
			this.Messages.Navigate += new System.Windows.Forms.NavigateEventHandler(this.Messages_Navigate);
			// 
			// contextMenuMessages
			// 
			this.contextMenuMessages.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.clearAllToolStripMenuItem});
			this.contextMenuMessages.Name = "contextMenuMessages";
			this.contextMenuMessages.Size = new System.Drawing.Size(125, 26);
			// 
			// clearAllToolStripMenuItem
			// 
			this.clearAllToolStripMenuItem.Image = global::ipTrackUserInterfacePro.Properties.ImageResources.AppDeleteConfig;
			this.clearAllToolStripMenuItem.Name = "clearAllToolStripMenuItem";
			this.clearAllToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
			this.clearAllToolStripMenuItem.Text = "Clear All";
			this.clearAllToolStripMenuItem.Click += new System.EventHandler(this.clearAllToolStripMenuItem_Click);
			// 
			// MessagesView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(292, 270);
			this.Controls.Add(this.Messages);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MessagesView";
			this.Text = "Messages";
			this.TransparencyKey = System.Drawing.Color.Teal;
			((System.ComponentModel.ISupportInitialize)(this.Messages)).EndInit();
			this.contextMenuMessages.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		private void clearAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Clearing works by rebuilding the table and view through Init, which also resets the
			// localizer and MainForm.ConfigDir.
			this.Init();
		}
		#endregion

		public bool IsShutDownAllowed
		{
			get
			{
				// This view never blocks shutdown.
				return true;
			}
		}
	}
}
