using System;
using System.Collections;
using System.IO;
using App.Ui;
using AppContext = App.Ui.AppContext;
using CallTreeModel;
using SymbolLoading;

namespace velnotec.SpeedTrace.TraceAnalyzer
{
	public partial class SourceView
	{
		/// <summary>
		/// the function id last asked for
		/// </summary>
		object lastAttempt = null;

		/// <summary>
		/// the function id (uint) whose source is shown; setting it loads the source
		/// </summary>
		public object Method
		{
			get { return lastAttempt; }
			set
			{
				lastAttempt = value;
				try
				{
					LoadFile(value, false);
				}
				catch (Exception ex)
				{
					MainForm.ReportException(ex);
				}
			}
		}

		/// <summary>
		/// shows the source file of a function (its id) with the function's lines highlighted (a
		/// row's index is its line number); askForPdb asks the user for the symbol file when it
		/// is not found
		/// </summary>
		public void LoadFile(object method, bool askForPdb)
		{
			RefreshControl();
			if (method == null || !AppContext.GetSource)
				return;
			uint functionId = Convert.ToUInt32(method);
			string module = (string)FunctionInfo.ModulePaths[functionId];
			object token = velnotec.SpeedTrace.TraceProcessing.TraceFile.MethodTokens[functionId];
			if (module == null || token == null)
				return;
			SymbolFile symbols = SymbolFile.Open(module, askForPdb, new PdbNotFoundHandler(AskForBrowsePath));
			if (symbols == null)
				return;
			SourceInfo info = SymbolFile.GetFunctionInfo(module, (uint)token);
			if (info == null || info.sourceFilePath == null || info.sourceFilePath.Length == 0)
				return;
			string path = info.sourceFilePath;
			if (!File.Exists(path) && sourcePathLinkage[module] != null)
				path = Path.Combine((string)sourcePathLinkage[module], Path.GetFileName(path));
			if (!File.Exists(path))
			{
				path = AskForAssemblyPath(module, Path.GetFileName(path));
				if (path == null)
					return;
			}
			SourceData data = new SourceData();
			data.Lines = File.ReadAllLines(path);
			data.HighlightedRows = new ArrayList();
			foreach (int line in info.ItemOffsets)
				data.HighlightedRows.Add(line);
			sourceFile = path;
			Text = "Source: " + Path.GetFileName(path);
			virtualTreeSourceCode.DataSource = data;
			virtualTreeSourceCode.UpdateRows();
		}
	}
}
