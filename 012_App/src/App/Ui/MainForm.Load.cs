using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI;
using velnotec.SpeedTrace.TraceAnalyzer;
using velnotec.SpeedTrace.TraceProcessing;

namespace App.Ui
{
    public partial class MainForm
    {
        /// <summary>
        /// the main window; cleared with the static state
        /// </summary>
        private static MainForm instance;

        /// <summary>
        /// the views show function names with their namespaces
        /// </summary>
        public bool ShowNamespaces { get; set; }

        /// <summary>
        /// the views show function names with their signatures
        /// </summary>
        public bool ShowSignatures { get; set; }

        /// <summary>
        /// the views show function names with their module paths
        /// </summary>
        public bool ShowModulePaths { get; set; }

        /// <summary>
        /// length of the opened trace in ticks: the Percentage display shows times as parts of it
        /// </summary>
        private long traceTicks;

        /// <summary>
        /// Reports an exception to the trace listeners and the error output; an input the code
        /// refuses (an ArgumentException, e.g. a filter range that is not "[min];[max]") is told
        /// to the user with its message.
        /// </summary>
        public static void ReportException(Exception ex)
        {
            System.Diagnostics.Trace.WriteLine(ex.ToString());
            Console.Error.WriteLine(ex);
            if (ex is ArgumentException)
                ErrorReporter.A(ex.Message);
        }

        /// <summary>
        /// Loads a trace output and hands it to each view, then shows the Summary view and raises
        /// LoadCompleted.
        /// </summary>
        public void ShowSummaryView(string file)
        {
            try
            {
                CleanUpViews();
                global::d.a output = TraceFile.Load(file, new TraceRangeHandler(MainForm_LoadProgress), LoadProgress);
                AppContext.TraceOutput = output.TraceOutput;
                traceTicks = output.EndTicks - output.StartTicks;
                foreach (Content content in contentList)
                {
                    IMainView view = content as IMainView;
                    if (view != null)
                    {
                        view.SetOutputData(output);
                        view.Load_UIUpdate(this, EventArgs.Empty);
                    }
                }
                DisplayElementMenuChanged();
                if (summaryView.DockPanel == null)
                    summaryView.Show(DockPanel1);
                else
                    summaryView.Show();
                summaryView.Activate();
            }
            finally
            {
                if (LoadProgress != null)
                    LoadProgress(this, EventArgsFactory.Create());
                if (LoadCompleted != null)
                    LoadCompleted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// empties every view, the Source view too, before another output is opened
        /// </summary>
        public void CleanUpViews()
        {
            foreach (Content content in contentList)
            {
                IMainView view = content as IMainView;
                if (view != null)
                    view.CleanUp();
            }
            srcView.Method = null;
        }

        /// <summary>
        /// shows the load progress on the progress form: a percentage below 0 or from 100 on
        /// closes it, and a new one waits for the next load
        /// </summary>
        private void DisplayFormLoadProcessBar(object sender, EventArgsFactory e, Point location)
        {
            if (e.A < 0 || e.A >= 100)
            {
                progressForm.Close();
                ProgressFormInit();
                return;
            }
            progressForm.Location = location;
            progressForm.Message = e.Message;
            progressForm.Value = e.A;
            progressForm.Opacity = 1;
            progressForm.Refresh();
        }

        /// <summary>
        /// closes the call tree contents of the dock panel other than the Call Stacks view
        /// </summary>
        private void RemoveExtraCallTreeContent()
        {
            List<IDockContent> extra = new List<IDockContent>();
            for (int i = 0; i < DockPanel1.Contents.Count; i++)
            {
                IDockContent content = DockPanel1.Contents[i];
                if (content is CallTreeView && content != callTreeView)
                    extra.Add(content);
            }
            foreach (IDockContent content in extra)
                content.DockHandler.Close();
        }

        private void MenuEventDisplayPercent_Click(object sender, EventArgs e)
        {
            MenuDisplayS.Checked = MenuDisplayAuto.Checked = MenuDisplayM.Checked = MenuDisplayU.Checked = MenuDisplayN.Checked = false;
            MenuDisplayPercent.Checked = true;
            DisplayElementMenuChanged();
        }

        private void MenuEventShowNamespace_Click(object sender, EventArgs e)
        {
            ShowNamespaces = !ShowNamespaces;
            MenuNsdmShowNamespace.Checked = ShowNamespaces;
            DisplayElementMenuChanged();
        }

        private void MenuEventShowSignature_Click(object sender, EventArgs e)
        {
            ShowSignatures = !ShowSignatures;
            MenuNsdmShowSignature.Checked = ShowSignatures;
            DisplayElementMenuChanged();
        }

        private void MenuEventShowModule_Click(object sender, EventArgs e)
        {
            ShowModulePaths = !ShowModulePaths;
            MenuNsdmShowMode.Checked = ShowModulePaths;
            DisplayElementMenuChanged();
        }
    }
}
