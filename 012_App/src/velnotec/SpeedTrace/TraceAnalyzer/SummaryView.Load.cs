/*
 * Feeds the summary tree. SetOutputData keeps a loaded output and builds three lists of the
 * functions with the most calls, the most own time and the most total time. The cell handlers fill
 * the category and value columns, both for the general information rows and for those function
 * rows. The context menu enables its entries from the row selected and passes that function's id
 * to the main form's views. Until SetOutputData runs, output is null and every general information
 * value stays empty.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Infralution.Controls.VirtualTree;
using App.Ui;
using AppContext = App.Ui.AppContext;
using CallTracing;
using CallTreeModel;

namespace velnotec.SpeedTrace.TraceAnalyzer
{
	public partial class SummaryView
	{
		/// <summary>
		/// the output shown, for the general information
		/// </summary>
		global::d.a output = null;

		/// <summary>
		/// takes the functions of an output and picks the top rows by calls, own time and total
		/// time
		/// </summary>
		public void SetOutputData(global::d.a output)
		{
			this.output = output;
			traceMD = output.DataSet;
			// traceMD is assigned just above because TopRows reads it. The three calls share
			// functionBase, and each sets its own sort column before sorting.
			funcRows = TopRows("columnNumberOfCalls");
			ownFuncRows = TopRows("columnSumOwnTime");
			totalFuncRows = TopRows("columnSumTotalTime");
		}

		private ArrayList TopRows(string column)
		{
			ArrayList rows = traceMD.FunctionList();
			functionBase.SortColumn = column;
			functionBase.SortDirection = -1;
			rows.Sort(functionBase);
			// Keeps only the first t_Num rows: with t_Num 10 and 25 functions, RemoveRange(10, 15)
			// leaves 10, and a shorter list is kept whole.
			if (rows.Count > t_Num)
				rows.RemoveRange(t_Num, rows.Count - t_Num);
			return rows;
		}

		/// <summary>
		/// the text of the general information rows: the path below "GeneralInfo"
		/// </summary>
		public void ProcessTextGeneralInfo(ArrayList path, GetCellDataEventArgs e)
		{
			string name = path[path.Count - 1].ToString();
			// A one-element path is the heading row itself, which shows its name in the category
			// column and nothing in the value column.
			if (path.Count == 1)
			{
				if (e.Column == this.columnCategory)
					e.CellData.Value = name;
				return;
			}
			string caption = name;
			object value = "";
			velnotec.SpeedTrace.Migration.TraceOutputV1_1.TraceOutput trace = output == null ? null : output.TraceOutput;
			velnotec.SpeedTrace.Migration.TraceOutputV1_1.ProjectTargetComputer computer = null;
			// Only the first target computer is read; with none, Machine Name and Target Process
			// stay empty.
			if (trace != null && trace.Project != null && trace.Project.TargetComputer != null && trace.Project.TargetComputer.Length > 0)
				computer = trace.Project.TargetComputer[0];
			// A name not listed below keeps its own text as caption and an empty value.
			switch (name)
			{
				case "MachineName":
					caption = "Machine Name";
					value = computer != null ? computer.Name : "";
					break;
				case "ProcessorFrequency":
					caption = "Clock Frequency";
					// Dividing ticks per second by a million gives MHz: 2400000000 shows as
					// 2,400.00 MHz, since N2 groups digits by the current culture.
					value = output == null ? "" : (output.TicksPerSecond / 1000000.0).ToString("N2") + " MHz";
					break;
				case "TargetProcess":
					caption = "Target Process";
					if (computer != null && computer.TargetProcess != null && computer.TargetProcess.Length > 0)
						value = computer.TargetProcess[0].Name;
					break;
				case "StartTime":
					caption = "Start Time";
					value = output == null ? "" : CallTreeNode.ConvertToDateTime(output.StartTicks).ToString();
					break;
				case "EndTime":
					caption = "End Time";
					value = output == null ? "" : CallTreeNode.ConvertToDateTime(output.EndTicks).ToString();
					break;
			}
			if (e.Column == this.columnCategory)
				e.CellData.Value = caption;
			else if (e.Column == this.columnVal)
				e.CellData.Value = value;
		}

		public void GetNumberofCalls_Text(GetCellDataEventArgs e)
		{
			CallNode row = (CallNode)e.Row.Item;
			if (e.Column == this.columnCategory)
				e.CellData.Value = row.Name;
			else if (e.Column == this.columnVal)
				e.CellData.Value = row.Data.Calls;
		}

		public void GetSumOwnTime_Text(GetCellDataEventArgs e)
		{
			CallNode row = (CallNode)e.Row.Item;
			if (e.Column == this.columnCategory)
				e.CellData.Value = row.Name;
			else if (e.Column == this.columnVal)
				e.CellData.Value = MainForm.FormatDuration(row.Data.OwnTime.Value, CallTreeNode.tickFrequency, scale);
		}

		public void GetSumTotalTime_Text(GetCellDataEventArgs e)
		{
			CallNode row = (CallNode)e.Row.Item;
			if (e.Column == this.columnCategory)
				e.CellData.Value = row.Name;
			else if (e.Column == this.columnVal)
				e.CellData.Value = MainForm.FormatDuration(row.Data.MethodTime.Value, CallTreeNode.tickFrequency, scale);
		}

		/// <summary>
		/// the function row selected, or null
		/// </summary>
		private CallNode SelectedFunction
		{
			// The as cast yields null when nothing is selected or the row's item is not a
			// CallNode, which disables the function entries of the menu.
			get { return this.virtualTreeSummary.SelectedItem as CallNode; }
		}

		private void contextMenu_Tree_Popup(object sender, EventArgs e)
		{
			bool function = SelectedFunction != null;
			copyFunction.Enabled = function;
			showInFunctionView.Enabled = function;
			callerCallee.Enabled = function;
			// Call history also needs the trace flag of AppContext.
			callHistory.Enabled = function && AppContext.GetTrace;
			viewSource.Enabled = function;
		}

		/// <summary>
		/// shows the source of the function selected
		/// </summary>
		private void showSourceView(object sender, EventArgs e)
		{
			try
			{
				// The Source view's Method setter loads the file and reports its own load errors,
				// so this catch covers the rest of the lookup.
				if (SelectedFunction != null)
					FormRegistry.FormMain.SourceView.Method = SelectedFunction.Data.FunctionId;
			}
			catch (System.Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

		private void copyFunction_Click(object sender, EventArgs e)
		{
			if (SelectedFunction != null)
				Clipboard.SetDataObject(removeUnit(SelectedFunction.Name));
		}

		private void showInFunctionView_Click(object sender, EventArgs e)
		{
			if (SelectedFunction != null)
				AppContext.FormMain.ShowFunctions(SelectedFunction.Data.FunctionId);
		}

		private void callerCallee_Click(object sender, EventArgs e)
		{
			if (SelectedFunction != null)
				AppContext.FormMain.ShowCallerCallee(SelectedFunction.Data.FunctionId, SelectedFunction.Data.ThreadKey);
		}

		private void callHistory_Click(object sender, EventArgs e)
		{
			if (SelectedFunction != null)
				AppContext.FormMain.ShowCallHistory(SelectedFunction.Data.FunctionId);
		}
	}
}
