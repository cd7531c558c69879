/*
 * Hosts the analysis views (summary, trace, call tree, caller/callee, functions, call history,
 * call stack history and source) as dockable documents in an MDI window. On load it restores their
 * layout and per-view settings from a config directory, and on closing it writes them back. The
 * constructor routes every view's progress and cancel events to one shared progress form and
 * registers the views in contentList. MainForm_Load tries the user layout, then the default
 * layout, then opens a fixed set of views. Menu handlers toggle views through WindowsMenuShow and
 * keep check marks in step through ShowWindowMenu, while the unit menu pushes one scale factor to
 * the views. AppContext.GetTrace is the shared switch that enables or disables the trace-dependent
 * views.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Xml;
using WeifenLuo.WinFormsUI;
using velnotec.SpeedTrace.TraceProcessing;
using Infralution.Controls;
using velnotec.SpeedTrace.TraceAnalyzer;
using System.Collections.Generic;
using Infralution.Controls.VirtualTree;
using velnotec.SpeedTrace.Migration.Configuration;
using velnotec.SpeedTrace.MDUtilities;
using App.Lookup;
using a;
using d;
using D;
using B;
using TA = velnotec.SpeedTrace.TraceProcessing;

namespace App.Ui
{
    public partial class MainForm : Content
    {
        /// <summary>
        /// The constructor subscribes the form's own progress handler here, next to the same
        /// handler on each view's LoadProgress event.
        /// </summary>
        public event LoadProgressHandler LoadProgress;
        public event EventHandler LoadCompleted;
        /// <summary>
        /// These three paths are static, so every MainForm instance shares them. The constructor
        /// sets them, and ResetStaticState clears them after close.
        /// </summary>
        public static string AppDir { get { return appDir; } set { appDir = value; } }
        public static string ConfigDir { get { return configDir; } set { configDir = value; } }
        public static string DefaultConfigDir { get { return defaultConfigDir; } set { defaultConfigDir = value; } }

        private static string appDir;
        private static string configDir;
        private static string defaultConfigDir;
        /// <summary>
        /// A relative name handed unchanged to Help.ShowHelp by all three Help menu handlers.
        /// </summary>
        string helpFilename = "help.chm";
        SourceView srcView = new SourceView();
        private CallHistoryView callHistoryView = new CallHistoryView();
        private CallstackHistoryView callstackHistoryView = new CallstackHistoryView();
        /// <summary>
        /// Static and shared by every load. LoadCanceled reads its Cancelled flag, and
        /// ResetStaticState drops it after the form closes.
        /// </summary>
        private static ProgressForm progressForm;
        private EventArgsFactory loadProgressArgs = new EventArgsFactory();
        private Thread tdInit;
        /// <summary>
        /// Each view is created once per form and reused. GetFormInstance returns these same
        /// objects when a layout is deserialized, so settings loaded in the constructor stay
        /// attached to the docked windows.
        /// </summary>
        private TraceView traceView = new TraceView();
        private CallTreeView callTreeView = new CallTreeView();
        private CallerCalleeView callerCalleeView = new CallerCalleeView();
        private FunctionView functionView = new FunctionView();
        private SummaryView summaryView = new SummaryView();

        private string selectFilePath;

        /// <summary>
        /// Holds every view. Its arrangement is written to and read from DockManager.config in the
        /// config directories.
        /// </summary>
        private WeifenLuo.WinFormsUI.DockPanel DockPanel1;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu MainForm_MainMenu;
        private System.Windows.Forms.MenuItem MenuWindowsMenu;
        private System.Windows.Forms.MenuItem MenuItemTrace;
        private System.Windows.Forms.MenuItem MenuItemSource;
        private System.Windows.Forms.MenuItem MenuItemFileMenu;
        private System.Windows.Forms.MenuItem MenuPfmOpenTprfFile;
        private System.Windows.Forms.MenuItem MenuItemCallTree;
        private System.Windows.Forms.MenuItem MenuCallerCalleeView;
        private System.Windows.Forms.MenuItem MenuItemFunctions;
        private System.Windows.Forms.MenuItem MenuItemCallers;
        private System.Windows.Forms.MenuItem MenuEditOptions;
        private System.Windows.Forms.MenuItem MenuWindowsMenu_Separator0;
        private System.Windows.Forms.MenuItem MenuView_Separator2;
        private System.Windows.Forms.MenuItem MenuDisplayFixed;
        private System.Windows.Forms.MenuItem MenuDisplayM;
        private System.Windows.Forms.MenuItem MenuDisplayS;
        private System.Windows.Forms.MenuItem MenuDisplayU;
        private System.Windows.Forms.MenuItem MenuDisplayN;
        private System.Windows.Forms.MenuItem MenuDisplayUnit;
        private System.Windows.Forms.MenuItem MenuDisplayPercent;
        private System.Windows.Forms.MenuItem MenuPfmOpenPfmFile;
        private System.Windows.Forms.MenuItem MenuItemCallstackHistory;
        private System.Windows.Forms.MenuItem MenuView_Separator1;
        private System.Windows.Forms.MenuItem MenuItemCallHistory;
        private System.Windows.Forms.MenuItem MenuWVITResetToDefaultLayout;
        private System.Windows.Forms.MenuItem MenuNsdmShowNamespace;
        private System.Windows.Forms.MenuItem MenuNsdmShowSignature;
        private System.Windows.Forms.MenuItem MenuNsdmShowMode;
        private System.Windows.Forms.MenuItem MenuView_Separator9;
        private System.Windows.Forms.MenuItem MenuItemFileMenu_Separator2;
        private System.Windows.Forms.MenuItem MenuItemExit;
        private System.Windows.Forms.MenuItem MenuHelpMenu;
        private System.Windows.Forms.MenuItem MenuAbout;
        private System.Windows.Forms.MenuItem MenuHelpMenu_HelpTopics;
        private System.Windows.Forms.MenuItem MenuHelpMenu_Index;
        private System.Windows.Forms.MenuItem MenuHelpMenu_ShowHelp;
        private System.Windows.Forms.MenuItem MenuHelpMenu_Separator3;
        private System.Windows.Forms.MenuItem MenuDisplayAuto;
        /// <summary>
        /// Filled in the constructor with all eight views in a fixed order.
        /// </summary>
        private LinkedList<Content> contentList = new LinkedList<Content>();

        /// <summary>
        /// Replacing this instance also changes what GetFormInstance, ShowWindowMenu and the Show
        /// Source menu act on.
        /// </summary>
        public velnotec.SpeedTrace.TraceAnalyzer.SourceView SourceView { get { return srcView; } set { srcView = value; } }

        public MainForm()
        {
            // AppDir must be set first because ConfigDir is built from it. DefaultConfigDir comes
            // from a separate base path with a Defaults subfolder appended.
            AppDir = AppPaths.a();
            ConfigDir = Path.Combine(AppDir, "Config/TraceAnalyzer/UIConfig");
            DefaultConfigDir = Path.Combine(AppPaths.A(), "Config/TraceAnalyzer/UIConfig/Defaults");
            // Paired with ResumeLayout(true) below, so docking setup and settings loads do not
            // trigger a layout pass for each change.
            SuspendLayout();

            if (tdInit == null)
            {
                // The progress form is made before InitializeComponent so it is ready by the time
                // views report progress. It shows on this window's thread while a load reports
                // progress: Mono's X11 driver crashes when a second thread runs its own message
                // loop (ThreadFormInit).
                ProgressFormInit();
            }
            InitializeComponent();

            // DockingMdi document style requires the form to be an MDI container, so both are set
            // together right after the designer code.
            this.DockPanel1.DocumentStyle = WeifenLuo.WinFormsUI.DocumentStyles.DockingMdi;
            this.IsMdiContainer = true;

            // Each view reads its own settings from the user config folder before any layout is
            // restored. The reset menu later repeats this from DefaultConfigDir.
            string configfilepath = ConfigDir;

            summaryView.LoadUISettings(configfilepath);
            traceView.LoadUISettings(configfilepath);
            callTreeView.LoadUISettings(configfilepath);
            callerCalleeView.LoadUISettings(configfilepath);
            functionView.LoadUISettings(configfilepath);
            callHistoryView.LoadUISettings(configfilepath);
            callstackHistoryView.LoadUISettings(configfilepath);

            // Only these four views refresh the View menu check marks when their popup opens. The
            // summary, history and source views are not hooked.
            this.traceView.ViewPopup += new EventHandler(ShowWindowMenu);
            this.callTreeView.ViewPopup += new EventHandler(ShowWindowMenu);
            this.callerCalleeView.ViewPopup += new EventHandler(ShowWindowMenu);
            this.functionView.ViewPopup += new EventHandler(ShowWindowMenu);

            ResumeLayout(true);

            // Load, Closing and Closed are attached here rather than in InitializeComponent.
            this.Load += this.MainForm_Load;
            this.Closed += MainForm_Closed;
            this.Closing += MainForm_Closing;

            // Every loading view reports progress to the same handler, and each view's cancel
            // query goes to LoadCanceled. The summary and source views are not wired to either.
            LoadProgress += this.MainForm_LoadProgress;
            this.traceView.LoadProgress += this.MainForm_LoadProgress;
            this.traceView.WasCanceled += new WasCanceledHandler(this.LoadCanceled);
            this.callTreeView.LoadProgress += this.MainForm_LoadProgress;
            this.callTreeView.WasCanceled += new WasCanceledHandler(this.LoadCanceled);
            this.functionView.LoadProgress += this.MainForm_LoadProgress;
            this.functionView.WasCanceled += new WasCanceledHandler(this.LoadCanceled);
            this.callerCalleeView.LoadProgress += this.MainForm_LoadProgress;
            this.callerCalleeView.WasCanceled += new WasCanceledHandler(this.LoadCanceled);
            this.callstackHistoryView.LoadProgress += this.MainForm_LoadProgress;
            this.callstackHistoryView.WasCanceled += new WasCanceledHandler(this.LoadCanceled);
            this.callHistoryView.LoadProgress += this.MainForm_LoadProgress;
            // Registration in contentList begins at the end of this line, after the last event
            // hookup.
            this.callHistoryView.WasCanceled += new WasCanceledHandler(this.LoadCanceled); contentList.AddLast(traceView);
            contentList.AddLast(callTreeView);
            contentList.AddLast(functionView);
            contentList.AddLast(callerCalleeView);
            contentList.AddLast(callstackHistoryView);
            contentList.AddLast(callHistoryView);
            contentList.AddLast(srcView);
            contentList.AddLast(summaryView);

            // Both display options start on. The menu check marks are set to match, although the
            // designer already sets them true.
            this.ShowNamespaces = true;
            this.ShowSignatures = true;
            this.MenuNsdmShowNamespace.Checked = true;
            this.MenuNsdmShowSignature.Checked = true;
        }
        private void MainForm_LoadProgress(long max, ref double startValue, ref double stopValue)
        {
            // Does nothing when no trace is loaded, leaving the caller's range untouched.
            if (!AppContext.GetTrace)
            {
                return;
            }
            double progressLen = TraceClock.A();
            double tiemoutratio = 14.0;
            // Returns early when max * 14 is below progressLen. For example, max = 1000 and
            // progressLen = 7000 gives 14000, which is not below, so the dialog is shown. With max
            // = 0 and a positive progressLen this return always fires.
            if (max * tiemoutratio < progressLen) return;
            startValue = 0;
            // Proposes a range starting at 0. With max = 1000 and progressLen = 7000, stopValue =
            // (7000 / 14 * 100) / 1000 = 50.
            stopValue = (double)((progressLen / tiemoutratio) * 100) / (double)max;
            App.Memory.MemoryWarningForm p = new App.Memory.MemoryWarningForm();
            p.StartPosition = startValue;
            p.EndPosition = stopValue;
            // The modal dialog lets the user edit the proposed range. Cancel throws out of the
            // raising view's event call, and OK copies the edited positions back through the ref
            // parameters.
            DialogResult r = p.ShowDialog();
            if (r == DialogResult.Cancel)
            {
                throw new Exception("LOAD_CANCELED");
            }
            startValue = p.StartPosition;
            stopValue = p.EndPosition;
        }
        private void MainForm_LoadProgress(object sender, EventArgsFactory e)
        {
            // This overload only forwards to InvokeFormLoad, which handles placement and
            // marshalling.
            InvokeFormLoad(sender, e);
        }
        private void ThreadFormInit()
        {//the form of loading progress
            // Application.Run blocks the calling thread until progressForm closes, so whatever
            // thread enters here owns that form.
            ProgressFormInit();
            Application.EnableVisualStyles();
            Application.Run(progressForm);
        }
        private void ProgressFormInit()
        {
            // Opacity 0 keeps the form invisible until the progress display raises it. The 0 to
            // 100 range with step 1 treats progress as a percentage.
            progressForm = new ProgressForm();
            progressForm.Opacity = 0;
            progressForm.Minimum = 0;
            progressForm.Maximum = 100;
            progressForm.Value = 0;
            progressForm.StartPosition = FormStartPosition.CenterScreen;
            progressForm.ShowInTaskbar = false;
            progressForm.Step = 1;
            progressForm.Text = "SpeedTrace";
            loadProgressArgs.A = 0;
            // With no owner, the form is not minimized or closed together with the main window.
            // Its 300-pixel width feeds the centering calculation in InvokeFormLoad.
            progressForm.Owner = null;
            progressForm.Width = 300;
        }
        private void InvokeFormLoad(object sender, EventArgsFactory e)
        {
            try
            {
                if (progressForm != null)
                {
                    // Centers the form over this window. For a width of 992 and a progress width
                    // of 300, X = 496 - 150 = 346, and PointToScreen then turns this into screen
                    // coordinates.
                    int X = this.Width / 2 - progressForm.Width / 2;
                    int Y = this.Height / 2 - progressForm.Height / 2;
                    Point contextAnalyzerFormPoint = this.PointToScreen(new Point(X, Y));
                    // The progress form gets its window when a load first reports progress,
                    // because Invoke and BringToFront need a created control.
                    if (!progressForm.Created)
                        progressForm.Show();
                    progressForm.BringToFront();
                    // progressForm belongs to the main window's thread, so updates from any other
                    // thread must be marshalled through Invoke.
                    if (progressForm.InvokeRequired)
                        progressForm.Invoke(new MarkClickHandler(DisplayFormLoadProcessBar), new object[] { sender, e, contextAnalyzerFormPoint });
                    else
                    {
                        DisplayFormLoadProcessBar(sender, e, contextAnalyzerFormPoint);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures while updating the progress display are reported rather than rethrown,
                // so the load that raised the event keeps going.
                ReportException(ex);
            }
        }
        private bool LoadCanceled(object sender)
        {
            // With no live progress form there is nothing the user could have cancelled, so views
            // are told to continue.
            if (progressForm == null || progressForm.IsDisposed)
                return false;
            return progressForm.Cancelled;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// A unit of 0 is the automatic mode produced by GetCurrentUnit, and it lets
        /// TimeFormatter.a choose the output.
        /// </summary>
        public static string FormatDuration(long statement_count_ns, long statement_count_instr, double unit)
        {
            double secondsPerInstr = unit;
            if (secondsPerInstr == 0)
            {
                return TimeFormatter.a(statement_count_ns, statement_count_instr);
            }
            else return (TimeFormatter.A(statement_count_ns, statement_count_instr) * (0.000000001 / secondsPerInstr)).ToString("N2");
        }
        public static string FormatRatio(double time, double unit)
        {
            double secondsPerInstr = unit;
            if (secondsPerInstr == 0)
            {
                // In automatic mode the ratio becomes a fixed-point fraction over 1e10: time 0.25
                // becomes 2,500,000,000 / 10,000,000,000. time must stay below about 9.2e8 so the
                // product fits in a long.
                return TimeFormatter.a((long)(time * 10000000000), 10000000000);
            }
            else
                return (time / secondsPerInstr).ToString("N2");
        }

        #region menu event
        private void MenuEventDisplayAuto_Click(object sender, EventArgs e)
        {
            // Every unit handler clears all six unit items and then checks one, so the menu acts
            // as a radio group. The clearing must include MenuDisplayPercent, because
            // GetCurrentUnit tests Percent last.
            MenuDisplayS.Checked = false;
            MenuDisplayAuto.Checked = false;
            MenuDisplayM.Checked = false;
            MenuDisplayU.Checked = false;
            MenuDisplayN.Checked = false;
            MenuDisplayPercent.Checked = false;
            MenuDisplayAuto.Checked = true;
            DisplayElementMenuChanged();
        }
        private void MenuEventDisplayS_Click(object sender, EventArgs e)
        {
            MenuDisplayS.Checked = false;
            MenuDisplayAuto.Checked = false;
            MenuDisplayM.Checked = false;
            MenuDisplayU.Checked = false;
            MenuDisplayN.Checked = false;
            MenuDisplayPercent.Checked = false;
            MenuDisplayS.Checked = true;
            DisplayElementMenuChanged();
        }
        private void MenuEventDisplayM_Click(object sender, EventArgs e)
        {
            MenuDisplayS.Checked = false;
            MenuDisplayAuto.Checked = false;
            MenuDisplayM.Checked = false;
            MenuDisplayU.Checked = false;
            MenuDisplayN.Checked = false;
            MenuDisplayPercent.Checked = false;
            MenuDisplayM.Checked = true;
            DisplayElementMenuChanged();
        }
        private void MenuEventDisplayU_Click(object sender, EventArgs e)
        {
            MenuDisplayS.Checked = false;
            MenuDisplayAuto.Checked = false;
            MenuDisplayM.Checked = false;
            MenuDisplayU.Checked = false;
            MenuDisplayN.Checked = false;
            MenuDisplayPercent.Checked = false;
            MenuDisplayU.Checked = true;
            DisplayElementMenuChanged();
        }
        private void MenuEventDisplayN_Click(object sender, EventArgs e)
        {
            MenuDisplayS.Checked = false;
            MenuDisplayAuto.Checked = false;
            MenuDisplayM.Checked = false;
            MenuDisplayU.Checked = false;
            MenuDisplayN.Checked = false;
            MenuDisplayPercent.Checked = false;
            MenuDisplayN.Checked = true;
            DisplayElementMenuChanged();
        }
        private string RemoveFileInfo(string text)
        {

            // Cuts at the first '[' only when it is past index 0, then trims trailing blanks.
            // "Foo.Bar() [x.dll]" becomes "Foo.Bar()", while "[x]" is only trimmed.
            int pos = text.IndexOf("[");
            if (pos > 0)
            {
                text = text.Substring(0, pos);
            }
            return text.TrimEnd();
        }

        private void DisplayElementMenuChanged()
        {
            // GetCurrentUnit is read once, and the same value and name go to seven views. The
            // source view is not updated.
            UnitData unit = GetCurrentUnit();
            this.traceView.ProcessUnitChange(unit.UnitValue, unit.UnitName);
            this.callTreeView.ProcessUnitChange(unit.UnitValue, unit.UnitName);
            this.callerCalleeView.ProcessUnitChange(unit.UnitValue, unit.UnitName);
            this.functionView.ProcessUnitChange(unit.UnitValue, unit.UnitName);
            this.summaryView.ProcessUnitChange(unit.UnitValue, unit.UnitName);
            this.callHistoryView.ProcessUnitChange(unit.UnitValue, unit.UnitName);
            this.callstackHistoryView.ProcessUnitChange(unit.UnitValue, unit.UnitName);
        }
        private UnitData GetCurrentUnit()
        {
            // Starts as automatic (empty name, value 0). Automatic is what remains when nothing is
            // checked, or when Percent is checked but traceTicks is not positive.
            UnitData item = new UnitData();
            item.UnitName = "";
            item.UnitValue = 0;
            // The first checked item wins, in the order Auto, S, M, U, N, Percent. Each fixed unit
            // value is that unit in seconds, which is what FormatDuration and FormatRatio divide
            // by.
            if (MenuDisplayAuto.Checked)
            {
                item.UnitName = "";
                item.UnitValue = 0;
            }
            else if (MenuDisplayS.Checked)
            {
                item.UnitName = "s";
                item.UnitValue = 1;
            }
            else if (MenuDisplayM.Checked)
            {
                item.UnitName = "ms";
                item.UnitValue = 0.001;
            }
            else if (MenuDisplayU.Checked)
            {
                item.UnitName = "µs";
                item.UnitValue = 0.000001;
            }
            else if (MenuDisplayN.Checked)
            {
                item.UnitName = "ns";
                item.UnitValue = 0.000000001;
            }
            else if (MenuDisplayPercent.Checked && traceTicks > 0)
            {
                // a hundredth of the trace's length in seconds: FormatDuration then gives percent
                item.UnitName = "%";
                item.UnitValue = traceTicks / (double)CallTreeModel.CallTreeNode.tickFrequency / 100;
            }
            return item;
        }

        #endregion
        #region Windows Form Designer generated code

        /// <summary>
        /// This method is required for Windows Forms designer support -- do not
        /// modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.MainForm_MainMenu = new MainMenu(this.components);
            this.MenuItemFileMenu = new System.Windows.Forms.MenuItem();
            this.MenuPfmOpenTprfFile = new System.Windows.Forms.MenuItem();
            this.MenuPfmOpenPfmFile = new System.Windows.Forms.MenuItem();
            this.MenuItemFileMenu_Separator2 = new System.Windows.Forms.MenuItem();
            this.MenuItemExit = new System.Windows.Forms.MenuItem();
            this.MenuWindowsMenu = new System.Windows.Forms.MenuItem();
            this.MenuEditOptions = new System.Windows.Forms.MenuItem();
            this.MenuDisplayUnit = new System.Windows.Forms.MenuItem();
            this.MenuDisplayAuto = new System.Windows.Forms.MenuItem();
            this.MenuDisplayFixed = new System.Windows.Forms.MenuItem();
            this.MenuDisplayS = new System.Windows.Forms.MenuItem();
            this.MenuDisplayM = new System.Windows.Forms.MenuItem();
            this.MenuDisplayU = new System.Windows.Forms.MenuItem();
            this.MenuDisplayN = new System.Windows.Forms.MenuItem();
            this.MenuDisplayPercent = new System.Windows.Forms.MenuItem();
            this.MenuView_Separator9 = new System.Windows.Forms.MenuItem();
            this.MenuNsdmShowNamespace = new System.Windows.Forms.MenuItem();
            this.MenuNsdmShowSignature = new System.Windows.Forms.MenuItem();
            this.MenuNsdmShowMode = new System.Windows.Forms.MenuItem();
            this.MenuWVITResetToDefaultLayout = new System.Windows.Forms.MenuItem();
            this.MenuWindowsMenu_Separator0 = new System.Windows.Forms.MenuItem();
            this.MenuItemTrace = new System.Windows.Forms.MenuItem();
            this.MenuItemCallTree = new System.Windows.Forms.MenuItem();
            this.MenuCallerCalleeView = new System.Windows.Forms.MenuItem();
            this.MenuItemFunctions = new System.Windows.Forms.MenuItem();
            this.MenuItemCallers = new System.Windows.Forms.MenuItem();
            this.MenuView_Separator1 = new System.Windows.Forms.MenuItem();
            this.MenuItemCallHistory = new System.Windows.Forms.MenuItem();
            this.MenuItemCallstackHistory = new System.Windows.Forms.MenuItem();
            this.MenuView_Separator2 = new System.Windows.Forms.MenuItem();
            this.MenuItemSource = new System.Windows.Forms.MenuItem();
            this.MenuHelpMenu = new System.Windows.Forms.MenuItem();
            this.MenuAbout = new System.Windows.Forms.MenuItem();
            this.DockPanel1 = new WeifenLuo.WinFormsUI.DockPanel();
            this.MenuHelpMenu_HelpTopics = new System.Windows.Forms.MenuItem();
            this.MenuHelpMenu_Index = new System.Windows.Forms.MenuItem();
            this.MenuHelpMenu_ShowHelp = new System.Windows.Forms.MenuItem();
            this.MenuHelpMenu_Separator3 = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // MainForm_MainMenu
            // 
            this.MainForm_MainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.MenuItemFileMenu,
            this.MenuWindowsMenu,
            this.MenuHelpMenu});
            // 
            // MenuItemFileMenu
            // 
            this.MenuItemFileMenu.Index = 0;
            this.MenuItemFileMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.MenuPfmOpenTprfFile,
            this.MenuPfmOpenPfmFile,
            this.MenuItemFileMenu_Separator2,
            this.MenuItemExit});
            this.MenuItemFileMenu.Text = "&File";
            // 
            // MenuPfmOpenTprfFile
            // 
            this.MenuPfmOpenTprfFile.Index = 0;
            this.MenuPfmOpenTprfFile.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
            this.MenuPfmOpenTprfFile.Text = "Open &Trace-Profile";
            this.MenuPfmOpenTprfFile.Click += new System.EventHandler(this.MenuEventPfmOpenTprfFile_Click);
            // 
            // MenuPfmOpenPfmFile
            // 
            this.MenuPfmOpenPfmFile.Index = 1;
            this.MenuPfmOpenPfmFile.Text = "Open &Profile";
            this.MenuPfmOpenPfmFile.Click += new System.EventHandler(this.MenuEventPfmOpenPfmFile_Click);
            // 
            // MenuItemFileMenu_Separator2
            // 
            this.MenuItemFileMenu_Separator2.Index = 2;
            this.MenuItemFileMenu_Separator2.Text = "-";
            // 
            // MenuItemExit
            // 
            this.MenuItemExit.Index = 3;
            this.MenuItemExit.Text = "E&xit";
            this.MenuItemExit.Click += new System.EventHandler(this.MenuEventExit_Click);
            // 
            // MenuWindowsMenu
            // 
            this.MenuWindowsMenu.Index = 1;
            this.MenuWindowsMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.MenuEditOptions,
            this.MenuWVITResetToDefaultLayout,
            this.MenuWindowsMenu_Separator0,
            this.MenuItemTrace,
            this.MenuItemCallTree,
            this.MenuCallerCalleeView,
            this.MenuItemFunctions,
            this.MenuItemCallers,
            this.MenuView_Separator1,
            this.MenuItemCallHistory,
            this.MenuItemCallstackHistory,
            this.MenuView_Separator2,
            this.MenuItemSource});
            this.MenuWindowsMenu.MergeOrder = 2;
            this.MenuWindowsMenu.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.MenuWindowsMenu.Text = "&View";
            this.MenuWindowsMenu.Popup += new System.EventHandler(this.ShowWindowMenu);
            // 
            // MenuEditOptions
            // 
            this.MenuEditOptions.Index = 0;
            this.MenuEditOptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.MenuDisplayUnit,
            this.MenuDisplayPercent,
            this.MenuView_Separator9,
            this.MenuNsdmShowNamespace,
            this.MenuNsdmShowSignature,
            this.MenuNsdmShowMode});
            this.MenuEditOptions.MergeOrder = 3;
            this.MenuEditOptions.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.MenuEditOptions.Text = "Global &Options";
            // 
            // MenuDisplayUnit
            // 
            this.MenuDisplayUnit.Index = 0;
            this.MenuDisplayUnit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.MenuDisplayAuto,
            this.MenuDisplayFixed});
            this.MenuDisplayUnit.Text = "&Unit-Display";
            // 
            // MenuDisplayAuto
            // 
            this.MenuDisplayAuto.Index = 0;
            this.MenuDisplayAuto.Shortcut = System.Windows.Forms.Shortcut.CtrlShift0;
            this.MenuDisplayAuto.Text = "&Auto";
            this.MenuDisplayAuto.Click += new System.EventHandler(this.MenuEventDisplayAuto_Click);
            // 
            // MenuDisplayFixed
            // 
            this.MenuDisplayFixed.Index = 1;
            this.MenuDisplayFixed.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.MenuDisplayS,
            this.MenuDisplayM,
            this.MenuDisplayU,
            this.MenuDisplayN});
            this.MenuDisplayFixed.Text = "&Fixed";
            // 
            // MenuDisplayS
            // 
            this.MenuDisplayS.Index = 0;
            this.MenuDisplayS.Shortcut = System.Windows.Forms.Shortcut.CtrlShift1;
            this.MenuDisplayS.Text = "&Seconds";
            this.MenuDisplayS.Click += new System.EventHandler(this.MenuEventDisplayS_Click);
            // 
            // MenuDisplayM
            // 
            this.MenuDisplayM.Index = 1;
            this.MenuDisplayM.Shortcut = System.Windows.Forms.Shortcut.CtrlShift2;
            this.MenuDisplayM.Text = "&Milliseconds";
            this.MenuDisplayM.Click += new System.EventHandler(this.MenuEventDisplayM_Click);
            // 
            // MenuDisplayU
            // 
            this.MenuDisplayU.Index = 2;
            this.MenuDisplayU.Shortcut = System.Windows.Forms.Shortcut.CtrlShift3;
            this.MenuDisplayU.Text = "Mi&croseconds";
            this.MenuDisplayU.Click += new System.EventHandler(this.MenuEventDisplayU_Click);
            // 
            // MenuDisplayN
            // 
            this.MenuDisplayN.Index = 3;
            this.MenuDisplayN.Shortcut = System.Windows.Forms.Shortcut.CtrlShift4;
            this.MenuDisplayN.Text = "&Nanoseconds";
            this.MenuDisplayN.Click += new System.EventHandler(this.MenuEventDisplayN_Click);
            // 
            // MenuDisplayPercent
            // 
            this.MenuDisplayPercent.Index = 1;
            this.MenuDisplayPercent.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftP;
            this.MenuDisplayPercent.Text = "&Percentage-Display";
            this.MenuDisplayPercent.Click += new System.EventHandler(this.MenuEventDisplayPercent_Click);
            // 
            // MenuView_Separator9
            // 
            this.MenuView_Separator9.Index = 2;
            this.MenuView_Separator9.Text = "-";
            // 
            // MenuNsdmShowNamespace
            // 
            this.MenuNsdmShowNamespace.Checked = true;
            this.MenuNsdmShowNamespace.Index = 3;
            this.MenuNsdmShowNamespace.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftN;
            this.MenuNsdmShowNamespace.Text = "Show &Namespaces";
            this.MenuNsdmShowNamespace.Click += new System.EventHandler(this.MenuEventShowNamespace_Click);
            // 
            // MenuNsdmShowSignature
            // 
            this.MenuNsdmShowSignature.Checked = true;
            this.MenuNsdmShowSignature.Index = 4;
            this.MenuNsdmShowSignature.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftS;
            this.MenuNsdmShowSignature.Text = "Show &Signatures";
            this.MenuNsdmShowSignature.Click += new System.EventHandler(this.MenuEventShowSignature_Click);
            // 
            // MenuNsdmShowMode
            // 
            this.MenuNsdmShowMode.Index = 5;
            this.MenuNsdmShowMode.Text = "Show Module Paths";
            this.MenuNsdmShowMode.Click += new System.EventHandler(this.MenuEventShowModule_Click);
            // 
            // MenuWVITResetToDefaultLayout
            // 
            this.MenuWVITResetToDefaultLayout.Index = 1;
            this.MenuWVITResetToDefaultLayout.MergeOrder = 4;
            this.MenuWVITResetToDefaultLayout.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.MenuWVITResetToDefaultLayout.Text = "&Reset to Default Layout";
            this.MenuWVITResetToDefaultLayout.Click += new System.EventHandler(this.MenuEventWVITResetToDefaultLayout_Click);
            // 
            // MenuWindowsMenu_Separator0
            // 
            this.MenuWindowsMenu_Separator0.Index = 2;
            this.MenuWindowsMenu_Separator0.MergeOrder = 5;
            this.MenuWindowsMenu_Separator0.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.MenuWindowsMenu_Separator0.Text = "-";
            // 
            // MenuItemTrace
            // 
            this.MenuItemTrace.Index = 3;
            this.MenuItemTrace.MergeOrder = 6;
            this.MenuItemTrace.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.MenuItemTrace.Text = "Show &Trace";
            this.MenuItemTrace.Click += new System.EventHandler(this.MenuEventWVITTraceView_Click);
            // 
            // MenuItemCallTree
            // 
            this.MenuItemCallTree.Index = 4;
            this.MenuItemCallTree.MergeOrder = 7;
            this.MenuItemCallTree.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.MenuItemCallTree.Text = "Show Call &Stacks";
            this.MenuItemCallTree.Click += new System.EventHandler(this.MenuEventCallTreeView_Click);
            // 
            // MenuItemFunctions
            // 
            this.MenuItemFunctions.Index = 5;
            this.MenuItemFunctions.MergeOrder = 9;
            this.MenuItemFunctions.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.MenuItemFunctions.Text = "Show &Functions";
            this.MenuItemFunctions.Click += new System.EventHandler(this.MenuEventFncView_Click);
            // 
            // MenuItemCallers
            // 
            this.MenuItemCallers.Index = 6;
            this.MenuItemCallers.MergeOrder = 10;
            this.MenuItemCallers.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.MenuItemCallers.Text = "Show Sum&mary";
            this.MenuItemCallers.Click += new System.EventHandler(this.MenuItemSummary_Click);
            // 
            // MenuView_Separator1
            // 
            this.MenuView_Separator1.Index = 7;
            this.MenuView_Separator1.MergeOrder = 11;
            this.MenuView_Separator1.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.MenuView_Separator1.Text = "-";
            // 
            // MenuCallerCalleeView
            // 
            this.MenuCallerCalleeView.Index = 8;
            this.MenuCallerCalleeView.MergeOrder = 12;
            this.MenuCallerCalleeView.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.MenuCallerCalleeView.Text = "Show &Caller/Callee";
            this.MenuCallerCalleeView.Click += new System.EventHandler(this.MenuEventCallerCalleeView_Click);
            // 
            // MenuItemCallHistory
            // 
            this.MenuItemCallHistory.Index = 9;
            this.MenuItemCallHistory.MergeOrder = 13;
            this.MenuItemCallHistory.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.MenuItemCallHistory.Text = "Show Call-&History";
            this.MenuItemCallHistory.Click += new System.EventHandler(this.MenuEventCallHistoryView_Click);
            // 
            // MenuItemCallstackHistory
            // 
            this.MenuItemCallstackHistory.Index = 10;
            this.MenuItemCallstackHistory.MergeOrder = 14;
            this.MenuItemCallstackHistory.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.MenuItemCallstackHistory.Text = "Show Call Stack-&History";
            this.MenuItemCallstackHistory.Click += new System.EventHandler(this.MenuEventCallStackHistoryView_Click);
            // 
            // MenuView_Separator2
            // 
            this.MenuView_Separator2.Index = 11;
            this.MenuView_Separator2.MergeOrder = 15;
            this.MenuView_Separator2.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.MenuView_Separator2.Text = "-";
            // 
            // MenuItemSource
            // 
            this.MenuItemSource.Index = 12;
            this.MenuItemSource.MergeOrder = 16;
            this.MenuItemSource.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.MenuItemSource.Text = "Show &Source";
            this.MenuItemSource.Click += new System.EventHandler(this.MenuEventSourceView_Click);
            // 
            // MenuHelpMenu
            // 
            this.MenuHelpMenu.Index = 2;
            this.MenuHelpMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.MenuHelpMenu_HelpTopics,
            this.MenuHelpMenu_Index,
            this.MenuHelpMenu_ShowHelp,
            this.MenuHelpMenu_Separator3,
            this.MenuAbout});
            this.MenuHelpMenu.MergeOrder = 10;
            this.MenuHelpMenu.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.MenuHelpMenu.Text = "&Help";
            // 
            // MenuAbout
            // 
            this.MenuAbout.Index = 4;
            this.MenuAbout.Text = "About";
            this.MenuAbout.Click += new System.EventHandler(this.MenuEventMenuAbout_Click);
            // 
            // DockPanel1
            // 
            this.DockPanel1.ActiveAutoHideContent = null;
            this.DockPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DockPanel1.DockBottomPortion = 0.3;
            this.DockPanel1.Location = new System.Drawing.Point(0, 0);
            this.DockPanel1.Name = "DockPanel1";
            this.DockPanel1.Size = new System.Drawing.Size(992, 645);
            this.DockPanel1.TabIndex = 0;
            // 
            // MenuHelpMenu_HelpTopics
            // 
            this.MenuHelpMenu_HelpTopics.Index = 0;
            this.MenuHelpMenu_HelpTopics.Shortcut = System.Windows.Forms.Shortcut.F1;
            this.MenuHelpMenu_HelpTopics.Text = "&Contents";
            this.MenuHelpMenu_HelpTopics.Click += new System.EventHandler(this.MenuEventHelpMenu_HelpTopics_Click);
            // 
            // MenuHelpMenu_Index
            // 
            this.MenuHelpMenu_Index.Index = 1;
            this.MenuHelpMenu_Index.Text = "&Index";
            this.MenuHelpMenu_Index.Click += new System.EventHandler(this.MenuEventHelpMenu_Index_Click);
            // 
            // MenuHelpMenu_ShowHelp
            // 
            this.MenuHelpMenu_ShowHelp.Index = 2;
            this.MenuHelpMenu_ShowHelp.Text = "&Search";
            this.MenuHelpMenu_ShowHelp.Click += new System.EventHandler(this.MenuEventHelpMenu_ShowHelp_Click);
            // 
            // MenuHelpMenu_Separator3
            // 
            this.MenuHelpMenu_Separator3.Index = 3;
            this.MenuHelpMenu_Separator3.Text = "-";
            // 
            // MainForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(992, 645);
            this.Controls.Add(this.DockPanel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.MainForm_MainMenu;
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Trace Analyzer";
            this.ResumeLayout(false);

        }
        #endregion
        private void MainForm_Load(object sender, System.EventArgs e)
        {
            try
            {
                // Fallback chain: the user layout first, then the shipped defaults. Only when both
                // fail are the views opened one by one.
                bool configLoadDefault = false;
                bool configLoadDefault2 = false;
                configLoadDefault = this.LoadViews(ConfigDir);
                if (!configLoadDefault)
                {
                    configLoadDefault2 = this.LoadViews(DefaultConfigDir);
                    if (!configLoadDefault2)
                    {
                        try
                        {
                            // These calls go through the menu toggles, which flip each check mark.
                            // They assume the marks are still unchecked here, since ShowWindowMenu
                            // has not yet synced them.
                            this.MenuItemSummary_Click(this, EventArgs.Empty);
                            if (AppContext.GetTrace)
                                this.MenuEventWVITTraceView_Click(this, EventArgs.Empty);
                            else
                            {
                                this.callHistoryView.Enabled = false;
                                this.callstackHistoryView.Enabled = false;
                                this.traceView.Enabled = false;
                                this.traceView.Hide();

                            }
                            this.MenuEventCallTreeView_Click(this, EventArgs.Empty);
                            this.MenuEventCallerCalleeView_Click(this, EventArgs.Empty);
                            this.MenuEventFncView_Click(this, EventArgs.Empty);
                            this.MenuEventSourceView_Click(this, EventArgs.Empty);
                        }
                        catch
                        {
                        }
                    }
                }
                // Runs after every path, because a restored layout may contain the trace and
                // history views even when no trace is loaded.
                if (!AppContext.GetTrace)
                {
                    this.callHistoryView.Enabled = false;
                    this.callstackHistoryView.Enabled = false;
                    this.traceView.Enabled = false;
                    this.traceView.Hide();
                }
                if (AppContext.FileName != null)
                {
                    // A file name already set in AppContext is opened straight into the summary
                    // view.
                    ShowSummaryView(AppContext.FileName);
                }
                // Every load starts in milliseconds, whatever unit was last chosen.
                MenuEventDisplayM_Click(this, EventArgs.Empty);
                // Activates the first document that is not hidden, so one tab has focus after
                // restore.
                for (int i = 0; i < DockPanel1.Documents.Length; i++)
                {
                    if (!DockPanel1.Documents[i].DockHandler.IsHidden)
                    {
                        DockPanel1.Documents[i].DockHandler.Activate();
                        break;
                    }
                }
                // Syncs View menu check marks and enabled states only after all visibility changes
                // above.
                ShowWindowMenu(null, null);
            }
            catch (System.ArgumentException exception)
            {
                // Argument errors from restoring or opening are shown to the user, and any other
                // exception is reported.
                MessageBox.Show(this, String.Format("Open ouput failed\nReason: {0}", exception.Message), "Trace Analyzer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                ReportException(ex);
            }
            // BeginInvoke defers reTopMost until after Load returns and the window is on screen.
            BeginInvoke(new EventHandler(reTopMost));
        }
        void reTopMost(object sender, EventArgs e)
        {
            // The parent is raised first so this form ends above it. Setting TopMost true then
            // false brings the window to the front without leaving it always on top.
            if (AppContext.ParentForm != null)
                AppContext.ParentForm.BringToFront();
            this.BringToFront();
            this.TopMost = true;
            this.TopMost = false;
        }
        //load UI Settings
        private bool LoadViews(string sConfigPath)
        {
            try
            {
                // A missing file returns false without touching the current layout, which lets
                // MainForm_Load fall back.
                string configPath = Path.Combine(sConfigPath, "DockManager.config");
                bool bRtn = false;
                if (File.Exists(configPath))
                {
                    // Persisted entries are mapped back to the existing view instances through
                    // GetFormInstance.
                    DockPanel1.LoadFromXml(configPath, new DeserializeDockContent(GetFormInstance));
                    int iCount = 0;
                    // The layout counts as usable only when at least four documents are summary,
                    // trace, call tree or function views. Only entries in DockPanel1.Documents are
                    // counted.
                    foreach (IDockContent item in DockPanel1.Documents)
                    {
                        Content content = (Content)item;
                        if (content is SummaryView)
                        {
                            iCount++;
                        }
                        else if (content is TraceView)
                        {
                            iCount++;
                        }
                        else if (content is CallTreeView)
                        {
                            iCount++;
                        }
                        else if (content is FunctionView)
                        {
                            iCount++;
                        }
                    }
                    if (iCount >= 4)
                    {
                        bRtn = true;
                    }

                }
                return bRtn;
            }
            catch (Exception ex)
            {
                // Any read error is reported and treated like a missing file, so the caller tries
                // the next directory.
                ReportException(ex);
                return false;
            }
        }
        private Content GetFormInstance(string persistString)
        {
            // Matches on the full type name string, which is what the layout file stores for each
            // view. Unknown names yield null.
            if (persistString == typeof(SourceView).ToString())
            {
                return srcView;
            }
            if (persistString == typeof(TraceView).ToString())
            {
                return traceView;
            }
            if (persistString == typeof(CallTreeView).ToString())
            {
                return callTreeView;
            }
            if (persistString == typeof(CallerCalleeView).ToString())
            {
                return callerCalleeView;
            }
            if (persistString == typeof(FunctionView).ToString())
            {
                return functionView;
            }
            if (persistString == typeof(SummaryView).ToString())
            {
                return summaryView;
            }
            if (persistString == typeof(CallHistoryView).ToString())
            {
                return callHistoryView;
            }
            if (persistString == typeof(CallstackHistoryView).ToString())
            {
                return callstackHistoryView;
            }
            
            return null;
        }
        private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

            // The folder is created on first close so the layout and settings writes below have
            // somewhere to go.
            if (!Directory.Exists(ConfigDir))
            {
                Directory.CreateDirectory(ConfigDir);
            }
            // A hidden trace view is shown before saving so that it is present in the layout
            // written next.
            if (traceView.IsHidden)
            {
                traceView.Show(DockPanel1);
            }
            // Layout is saved first, then each view's settings, all into ConfigDir, which the next
            // MainForm_Load and constructor read.
            string fileConfigDock = Path.Combine(ConfigDir, "DockManager.config");
            this.DockPanel1.SaveAsXml(fileConfigDock);
            traceView.SaveUISettings(ConfigDir);
            callTreeView.SaveUISettings(ConfigDir);
            callerCalleeView.SaveUISettings(ConfigDir);
            functionView.SaveUISettings(ConfigDir);
            summaryView.SaveUISettings(ConfigDir);
            callHistoryView.SaveUISettings(ConfigDir);
            callstackHistoryView.SaveUISettings(ConfigDir);

            // Clears the shared reference to this form before its contents are closed.
            AppContext.FormMain = null;
            if (DockPanel1 != null && DockPanel1.Contents != null)
            {
                RemoveExtraCallTreeContent();
                // Closes each remaining docked content through its DockHandler once settings are
                // on disk.
                for (int i = 0; i < DockPanel1.Contents.Count; i++)
                {
                    IDockContent content = DockPanel1.Contents[i];
                    content.DockHandler.Close();
                }
            }
        }
        private void MainForm_Closed(object sender, System.EventArgs e)
        {
        }
        #region menu event
        private void MenuEventWVITTraceView_Click(object sender, System.EventArgs e)
        {
            WindowsMenuShow(MenuItemTrace, traceView);
        }
        private void MenuEventSourceView_Click(object sender, System.EventArgs e)
        {
            WindowsMenuShow(MenuItemSource, srcView);
        }
        private void MenuEventCallerCalleeView_Click(object sender, System.EventArgs e)
        {
            WindowsMenuShow(MenuCallerCalleeView, callerCalleeView);

        }
        private void MenuEventFncView_Click(object sender, System.EventArgs e)
        {
            WindowsMenuShow(MenuItemFunctions, functionView);
        }
        private void MenuItemSummary_Click(object sender, System.EventArgs e)
        {
            WindowsMenuShow(MenuItemCallers, summaryView);
        }
        private void MenuEventCallHistoryView_Click(object sender, System.EventArgs e)
        {
            WindowsMenuShow(MenuItemCallHistory, callHistoryView);
        }
        private void MenuEventCallStackHistoryView_Click(object sender, System.EventArgs e)
        {
            WindowsMenuShow(MenuItemCallstackHistory, callstackHistoryView);
        }
        private void MenuEventCallTreeView_Click(object sender, System.EventArgs e)
        {
            WindowsMenuShow(MenuItemCallTree, callTreeView);
        }
        private void WindowsMenuShow(MenuItem mi, Content content)
        {
            // Flips the check mark, and the new state decides the action: checked shows the view,
            // unchecked hides it.
            mi.Checked = !mi.Checked;
            if (mi.Checked)
            {
                if (content.DockPanel != null)
                {
                    // A view still attached to the panel but without a pane has its DockState
                    // reset to Unknown before Show.
                    if (content.Pane == null)
                        content.DockState = DockState.Unknown;
                    content.Show();
                }
                else
                {
                    // A view never attached to any panel is shown into DockPanel1.
                    content.Show(DockPanel1);
                }
            }
            else
            {
                content.Hide();
            }
        }

        private void ShowWindowMenu(object sender, System.EventArgs e)
        {
            // A view counts as open only when it exists, is not hidden and is attached to a panel.
            MenuItemCallHistory.Checked = (callHistoryView != null) && (!callHistoryView.IsHidden) && (callHistoryView.DockPanel != null);
            MenuItemCallstackHistory.Checked = (callstackHistoryView != null) && (!callstackHistoryView.IsHidden) && (callstackHistoryView.DockPanel != null);
            MenuItemSource.Checked = (srcView != null) && (!srcView.IsHidden) && (srcView.DockPanel != null);
            MenuItemTrace.Checked = (traceView != null) && (!traceView.IsHidden) && (traceView.DockPanel != null);
            MenuItemCallTree.Checked = (callTreeView != null) && (!callTreeView.IsHidden) && (callTreeView.DockPanel != null);
            MenuCallerCalleeView.Checked = ((callerCalleeView != null) && (!callerCalleeView.IsHidden) && (callerCalleeView.DockPanel != null));
            MenuItemFunctions.Checked = (functionView != null) && (!functionView.IsHidden) && (functionView.DockPanel != null);
            MenuItemCallers.Checked = (summaryView != null) && (!summaryView.IsHidden) && (summaryView.DockPanel != null);
            // Without a trace, the history items are disabled and the trace item is unchecked and
            // disabled, whatever the view's real state.
            if (!AppContext.GetTrace)
            {
                MenuItemCallHistory.Enabled = false;
                MenuItemCallstackHistory.Enabled = false;
                MenuItemTrace.Checked = false;
                MenuItemTrace.Enabled = false;
            }
            else
            {
                MenuItemCallHistory.Enabled = true;
                MenuItemCallstackHistory.Enabled = true;
                this.MenuItemTrace.Enabled = true;
            }

        }
        private void MenuEventPfmOpenTprfFile_Click(object sender, System.EventArgs e)
        {
            // The trace flag is set before the dialog opens, so it stays changed even if the user
            // cancels. The views are only re-enabled when the trace view is not visible.
            AppContext.GetTrace = true;
            if (traceView.Visible == false)
            {
                traceView.Enabled = true;
                callHistoryView.Enabled = true;
                callstackHistoryView.Enabled = true;
            }
            OpenFile();
        }
        private void MenuEventPfmOpenPfmFile_Click(object sender, System.EventArgs e)
        {
            // Profile-only mode switches off the trace flag and the trace-dependent views before
            // the file is chosen.
            AppContext.GetTrace = false;
            traceView.Enabled = false;
            this.traceView.Hide();
            callHistoryView.Enabled = false;
            callstackHistoryView.Enabled = false;
            OpenFile();
        }
        private void OpenFile()
        {
            try
            {
                OpenFileDialog fileOpenTprf = new OpenFileDialog();
                // Both open commands share this dialog, which accepts only existing .prf files.
                fileOpenTprf.Filter = "trace files (*.prf)|*.prf";
                fileOpenTprf.FileName = "";
                fileOpenTprf.CheckPathExists = true;
                fileOpenTprf.CheckFileExists = true;
                if (fileOpenTprf.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                AppContext.FileName = fileOpenTprf.FileName;
                // Pending messages are processed so the window repaints after the dialog closes
                // and before the load starts.
                Application.DoEvents();
                LoadTraceFile(AppContext.FileName);
            }
            catch (Exception ex)
            {
                ReportException(ex);
                MessageBox.Show(this, "Open ouput failed", "Trace Analyzer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        public void LoadTraceFile(string file)
        {
            // The data comes from AppContext.FileName, and file only sets the title, so callers
            // set AppContext.FileName first, as OpenFile does.
            ShowSummaryView(AppContext.FileName);
            this.Text = "TraceAnalyzer (" + file + ")";
            this.summaryView.Activate();
        }
        public void ShowTrace(CallTreeModel.CallTreeNode csi)
        {
            // Each Show helper first points its view at the requested item, then docks it into
            // DockPanel1 and activates it, so the target view ends up in front.
            traceView.ShowNode(csi);
            traceView.Show(DockPanel1);
            traceView.Activate();
        }
        public void ShowCallTree(CallTreeModel.CallTreeNode csi)
        {
            callTreeView.SelectFunction(csi);
            callTreeView.Show(DockPanel1);
            callTreeView.Activate();
        }
        public void ShowCallerCallee(uint nsdmApiId, uint nsdmCalleeApiId)
        {
            callerCalleeView.A(nsdmApiId, nsdmCalleeApiId);
            callerCalleeView.Show(DockPanel1);
            callerCalleeView.Activate();
        }
        public void ShowFunctions(uint nsdmApiId)
        {
            functionView.A(nsdmApiId);
            functionView.Show(DockPanel1);
            functionView.Activate();
        }
        public void ShowCallHistory(uint nsdmApiId)
        {
            callHistoryView.A(nsdmApiId);
            callHistoryView.Show(DockPanel1);
            callHistoryView.Activate();
        }
        /// <summary>
        /// reset UISettings
        /// </summary>
        private void MenuEventWVITResetToDefaultLayout_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Per-view settings are restored from the defaults before the layout. The result
                // of LoadViews is ignored, so a missing default layout file leaves the current
                // layout in place.
                summaryView.LoadUISettings(DefaultConfigDir);
                traceView.LoadUISettings(DefaultConfigDir);
                callTreeView.LoadUISettings(DefaultConfigDir);
                callerCalleeView.LoadUISettings(DefaultConfigDir);
                functionView.LoadUISettings(DefaultConfigDir);
                callHistoryView.LoadUISettings(DefaultConfigDir);
                callstackHistoryView.LoadUISettings(DefaultConfigDir);
                LoadViews(DefaultConfigDir);
            }
            catch (Exception ex)
            {
                ReportException(ex);
            }
        }
        #endregion
        public static void LoadVirtualTreeXml(VirtualTree tv, string filePath)
        {
            XmlTextReader txtreader = null;
            txtreader = new XmlTextReader(filePath);
            // A null resolver stops the reader from fetching external resources named in the file.
            txtreader.XmlResolver = null;
            tv.ReadXml(txtreader);
            txtreader.Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            ((Component)traceView).Dispose();
            ((Component)callTreeView).Dispose();
            ((Component)callerCalleeView).Dispose();
            ((Component)functionView).Dispose();
            ((Component)summaryView).Dispose();
            // The fields are cleared after disposing so the closed form keeps no view alive.
            // ResetStaticState runs last, so a new MainForm starts from empty static state.
            traceView = null;
            callTreeView = null;
            callerCalleeView = null;
            functionView = null;
            summaryView = null;
            base.OnClosed(e);
            ResetStaticState();
        }
        public static void ResetStaticState()
        {
            // Clears every static this form shares, so the next instance recomputes its paths and
            // creates a fresh progress form.
            progressForm = null;
            instance = null;
            appDir = null;
            configDir = null;
            defaultConfigDir = null;
            AppContext.yf();
        }
        private void MenuEventExit_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }
        #region Help
        private void MenuEventMenuAbout_Click(object sender, System.EventArgs e)
        {
            AboutForm about = new AboutForm();
            about.ShowDialog();
        }
        private void MenuEventHelpMenu_HelpTopics_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The three help handlers open the same file at the contents, index and search
                // pages. A failure is passed as a message to ErrorReporter.A instead of being
                // thrown.
                System.Windows.Forms.Help.ShowHelp(this, helpFilename, "");
            }
            catch (Exception ex)
            {
                ErrorReporter.A(ex.Message);
            }
        }
        private void MenuEventHelpMenu_Index_Click(object sender, System.EventArgs e)
        {
            try
            {
                System.Windows.Forms.Help.ShowHelp(this, helpFilename, HelpNavigator.Index, "");
            }
            catch (Exception ex)
            {
                ErrorReporter.A(ex.Message);
            }
        }
        private void MenuEventHelpMenu_ShowHelp_Click(object sender, System.EventArgs e)
        {
            try
            {
                System.Windows.Forms.Help.ShowHelp(this, helpFilename, HelpNavigator.Find, "");
            }
            catch (Exception ex)
            {
                ErrorReporter.A(ex.Message);
            }
        }
        #endregion
    }

}
