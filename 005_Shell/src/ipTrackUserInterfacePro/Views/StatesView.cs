namespace ipTrackUserInterfacePro.Views
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using WeifenLuo.WinFormsUI;
	using velnotec.ipTrace.Common.Errors;

	/// <summary>
	/// The Trace State window: one row per object (project) with its state and its last error;
	/// a row with an error is drawn red.
	/// </summary>
	public class StatesView : WeifenLuo.WinFormsUI.Content, Shell.IShutdownGuard
	{
		private ListView states;

		public StatesView()
		{
			states = new ListView();
			states.Dock = DockStyle.Fill;
			states.View = View.Details;
			states.FullRowSelect = true;
			states.Columns.Add("Time", 70);
			states.Columns.Add("Object", 150);
			states.Columns.Add("State", 250);
			states.Columns.Add("Error", 300);
			Controls.Add(states);
			Name = "StatesView";
			Text = TabText = "Trace State";
			// Closing only hides the window, like the messages window.
			HideOnClose = true;
			DockableAreas &= ~DockAreas.Document;
		}

		public bool IsShutDownAllowed
		{
			get { return true; }
		}

		/// <summary>Shows the object's state and error, adding its row when it has none.</summary>
		public void ShowError(ErrorObject err)
		{
			Update(err, err == null ? "" : err.ErrorMessage);
		}

		/// <summary>Shows the object's current state with its error cleared.</summary>
		public void RemoveError(ErrorObject err)
		{
			if (err != null)
			{
				err.ErrorMessage = "";
			}
			Update(err, "");
		}

		private void Update(ErrorObject err, string error)
		{
			if (err == null)
			{
				return;
			}
			if (InvokeRequired)
			{
				BeginInvoke(new UpdateDelegate(Update), new object[] { err, error });
				return;
			}
			ListViewItem row = null;
			foreach (ListViewItem item in states.Items)
			{
				if (item.Tag == err)
				{
					row = item;
				}
			}
			if (row == null)
			{
				row = new ListViewItem(new string[] { "", "", "", "" });
				row.Tag = err;
				states.Items.Add(row);
			}
			row.SubItems[0].Text = DateTime.Now.ToLongTimeString();
			row.SubItems[1].Text = err.Text;
			row.SubItems[2].Text = err.StateText;
			row.SubItems[3].Text = error;
			row.ForeColor = error.Length > 0 ? Color.Red : SystemColors.WindowText;
		}

		private delegate void UpdateDelegate(ErrorObject err, string error);
	}
}
