/*
 * Hosts the main window of the tracing shell. It is a dock panel holding four shared tool windows
 * (workspace, archived outputs, messages, trace state) plus property page documents, with a menu
 * bar whose items mostly forward to the workspace window. On load it restores the dock layout from
 * the user folder, then from the shipped defaults folder. It shows the four windows itself only
 * when neither yields a full layout; on closing it asks for confirmation and unsaved changes, then
 * saves the layout back. Static helpers let other code post messages and states into the shared
 * windows, and a named mutex per configured port decides whether the trace server process must be
 * launched.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using velnotec.SpeedTrace.Migration.TraceOutputV1_1;
using ipTrackUserInterfacePro.Views;
using PluginContracts;
using velnotec.ipTrace.Common.Errors;

using WeifenLuo.WinFormsUI;

namespace Shell
{
    [System.Runtime.InteropServices.GuidAttribute("4CB2C5AE-EA96-47a7-A738-8930C9EDE887")]
    public partial class MainForm : System.Windows.Forms.Form
    {
        /// ClientPort
        private static int m_clientPort = 10000;
        /// ServerPort
        private static int m_serverPort = 20000;
        /// <summary>
        /// Set at the very start of the constructor, so Instance returns the most recently
        /// constructed form even while its controls are still being built.
        /// </summary>
        private static MainForm s_instance = null;
        /// AppDir
        private static string s_AppDir = null;
        /// ConfigDir
        private static string s_configDir = null;
        /// DefaultConfigDir
        private static string s_defaultConfigDir = null;
        /// Set once ports.ini has been read
        private static bool IsAssemblyNameChanged = false;
        /// Messages window
        private static MessagesView m_windowMessage = new MessagesView();
        /// Trace state window
        private static StatesView m_windowStates = new StatesView();
        /// Archived results window
        private static OutputsExplorerView m_windowOutputs = new OutputsExplorerView();
        /// Workspace window
        private WorkspaceExplorerView m_windowWorkspace;
        /// Mutex
        private Mutex m_serverProcessMutex = null;
        /// <summary>
        /// Zero until assigned; the ProcessorSpeed getter treats any value that is not positive as
        /// unset.
        /// </summary>
        private long m_processorSpeed;
        private string m_autoConnectFilename;
        private bool m_autoConnectSession;
        /// Help file
        private string m_HelpFileName;
        private System.Timers.Timer m_timerGUI;

        /// <summary>
        /// Container owning the main menu, image lists, timer and error providers created with it
        /// in InitializeComponent; Dispose releases them together.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItemFile;
        private System.Windows.Forms.MenuItem menuItemProject;
        private System.Windows.Forms.MenuItem menuItemAddNewProject;
        private System.Windows.Forms.MenuItem menuItemAddExistingProject;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItemExcludeSelectedProjectFromWorkspace;
        private System.Windows.Forms.MenuItem menuItemCloneSelectedProject;
        private System.Windows.Forms.MenuItem menuItemRemoveSelectedProjectFromWorkspace;
        private System.Windows.Forms.MenuItem menuItemSaveSelectedProjectAs;
        private System.Windows.Forms.MenuItem menuItem29;
        private System.Windows.Forms.MenuItem menuItemExit;
        private System.Windows.Forms.MenuItem menuItemTrace;
        private System.Windows.Forms.MenuItem menuItemActivateConfiguration;
        private System.Windows.Forms.MenuItem menuItem6;
        private System.Windows.Forms.MenuItem menuItemDeactivateConfiguration;
        private System.Windows.Forms.MenuItem menuItemStartSelectedConfigurationsRemotely;
        private System.Windows.Forms.MenuItem menuItem34;
        private System.Windows.Forms.MenuItem menuItemStartRecording;
        private System.Windows.Forms.MenuItem menuItemStopRecording;
        private System.Windows.Forms.MenuItem menuItemView;
        private System.Windows.Forms.MenuItem menuItemTraceResults;
        private System.Windows.Forms.MenuItem menuItemReportView;
        private System.Windows.Forms.MenuItem menuItem18;
        private System.Windows.Forms.MenuItem m_resetToDefaultLayoutMenu;
        private System.Windows.Forms.MenuItem menuItem22;
        private System.Windows.Forms.MenuItem m_WorkspaceExplorerMenu;
        private System.Windows.Forms.MenuItem m_ArchivedResultsExplorerMenu;
        private System.Windows.Forms.MenuItem m_MessagesWindowMenu;
        private System.Windows.Forms.MenuItem m_TraceStateWindowMenu;
        private System.Windows.Forms.MenuItem menuItemHelp;
        private System.Windows.Forms.MenuItem menuItemHelpContents;
        private System.Windows.Forms.MenuItem menuItemHelpDivider;
        private System.Windows.Forms.MenuItem menuItemAbout;
        private System.Windows.Forms.MenuItem menuItem8;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem excludeToolStripMenuItem1;
        private System.Windows.Forms.MenuItem saveAsToolStripMenuItem2;
        private System.Windows.Forms.MenuItem removeToolStripMenuItem1;
        private System.Windows.Forms.MenuItem menuItem13;
        private System.Windows.Forms.MenuItem mc_removeToolStripMenuItem1;
        private System.Windows.Forms.MenuItem saveAsToolStripMenuItem3;
        private System.Windows.Forms.MenuItem excludeToolStripMenuItem2;
        private System.Windows.Forms.MenuItem mc_addToolStripMenuItem1;
        private System.Windows.Forms.StatusBar statusBar1;
        private System.Windows.Forms.StatusBarPanel statusBarPanel1;
        private System.Windows.Forms.StatusBarPanel StatusBarPanelProfilingState;
        private System.Windows.Forms.ImageList imageListToolbar;
        private System.Windows.Forms.ToolBarButton toolBarButtonDeactivate;
        private System.Windows.Forms.ContextMenu m_cProjectMenu;
        private System.Windows.Forms.MenuItem m_cProjectMenu_Save;
        private System.Windows.Forms.MenuItem m_cProjectMenu_SaveAs;
        private System.Windows.Forms.MenuItem m_cProjectMenu_div1;
        private System.Windows.Forms.MenuItem m_cProjectMenu_Clone;
        private System.Windows.Forms.MenuItem m_cProjectMenu_div2;
        private System.Windows.Forms.MenuItem m_cProjectMenu_Exclude;
        private System.Windows.Forms.MenuItem m_cProjectMenu_div3;
        private System.Windows.Forms.MenuItem m_cProjectMenu_Remove;
        private System.Windows.Forms.MenuItem m_cProjectMenu_Rename;
        private System.Windows.Forms.MenuItem m_cProjectMenu_div4;
        private System.Windows.Forms.MenuItem m_cProjectMenu_Properties;
        private System.Windows.Forms.ContextMenu m_cOutputsMenu;
        private System.Windows.Forms.MenuItem m_cOutputsMenu_Open;
        private System.Windows.Forms.MenuItem m_cOutputsMenu_div1;
        private System.Windows.Forms.MenuItem m_cOutputsMenu_SaveAs;
        private System.Windows.Forms.MenuItem m_cOutputsMenu_div2;
        private System.Windows.Forms.MenuItem m_cOutputsMenu_Exclude;
        private System.Windows.Forms.MenuItem m_cOutputsMenu_div3;
        private System.Windows.Forms.MenuItem m_cOutputsMenu_Remove;
        private System.Windows.Forms.MenuItem m_cOutputsMenu_Rename;
        private System.Windows.Forms.MenuItem m_cOutputsMenu_div4;
        private System.Windows.Forms.MenuItem m_cOutputsMenu_Properties;
        private System.Windows.Forms.RadioButton radioButtonCyclic;
        private System.Windows.Forms.RadioButton radioButtonOnce;
        private System.Windows.Forms.ImageList imageListTree;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.MenuItem menuItem11;
        private System.Windows.Forms.ErrorProvider errorProviderName;
        private System.Windows.Forms.ErrorProvider errorProviderDescription;
        private System.Windows.Forms.ErrorProvider errorProviderTraceFileName;
        private System.Windows.Forms.ErrorProvider errorProviderCPUTime;
        private System.Windows.Forms.ContextMenu m_projectMenu;
        /// <summary>
        /// Fills the client area and holds every tool window and document; layout loading and
        /// saving and the view lookups below all walk its Contents or Documents.
        /// </summary>
        private WeifenLuo.WinFormsUI.DockPanel m_dockManager;
        /// <summary>
        /// The menu bar shown on the form; opening it raises MenuActivate, which resyncs the View
        /// check marks with the windows' hidden state.
        /// </summary>
        private System.Windows.Forms.MenuStrip menuStripMain;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newGenericProjectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newWindowsServiceProjectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newASPNETProjectToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
        private System.Windows.Forms.ToolStripMenuItem existingProjectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem resetToDefaultLayoutToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem workspaceExplorerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem archiveExploreToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem messagesWindowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem traceStateWindowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem traceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem activateConfigurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deactivateProjectToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem7;
        private System.Windows.Forms.ToolStripMenuItem runStartCommandToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem8;
        private System.Windows.Forms.ToolStripMenuItem startRecordingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stopRecordingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_HelpContents;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_HelpIndex;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_HelpSearch;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_OnlineInfo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem contentsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem indexToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem searchToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;


        /// The shell's trace log (004's file logger, under the folder named in the .config)
        public static Logging.FileLogger Tracer;

        /// Builds the main window; the tool windows are placed when it loads.
        public MainForm()
        {
            s_instance = this;
            // The logger is created before anything can fail, since LogException writes through it
            // and the catch blocks in Load and LoadConfig depend on that.
            Tracer = new Logging.FileLogger("SpeedTrace");
            // The executable's folder anchors the default layout and the help file, e.g.
            // C:\Tools\app.exe yields C:\Tools\Config\Defaults and C:\Tools\help.chm.
            AppDir = Path.GetDirectoryName(Application.ExecutablePath);
            // The shipped layout lies apart from the one saved at closing (ConfigDir).
            DefaultConfigDir = Path.Combine(Path.Combine(AppDir, "Config"), "Defaults");
            m_HelpFileName = Path.Combine(AppDir, "help.chm");
            InitializeComponent();
            // Held per form, whereas the other three tool windows are static and shared; it is
            // created before the Load handler, which shows or activates it.
            m_windowWorkspace = new WorkspaceExplorerView();
            // Load restores the dock layout and Closing saves it; both are hooked here rather than
            // in InitializeComponent.
            this.Load += new EventHandler(this.MainForm_Load);
            this.Closing += new CancelEventHandler(this.MainForm_Closing);
        }

        /// Runs once the layout is in place: reads the ports the server is reached on.
        private void Init(object sender, EventArgs e)
        {
            // DetectPort fills ClientPort and ServerPort from ports.ini; after one full success
            // later mutex-name calls skip the file.
            DetectPort();
            SetStatusText("Ready");
        }

        /// Reports a failure of the trace server
        private void FaultHandler(object sender, EventArgs e)
        {
            // Runs on the UI thread via FaultEntry; the message code is passed unchanged to the
            // messages window's error log.
            AddMessage("ERR_SVR_FAI");
        }

        /// Starts the trace server unless it already holds its mutex
        public void EnsureServerStarted()
        {
            // ServeProcessStarted returns true only when another holder keeps the per-port server
            // mutex for the whole 500 ms probe; otherwise a new server process is launched.
            if (!ServeProcessStarted())
            {
                StartServer();
            }
        }

        public static MainForm Instance
        {
            get { return s_instance; }
        }
        public static string AppDir
        {
            get { return s_AppDir; }
            set { s_AppDir = value; }
        }
        /// <summary>
        /// Folder of the layout saved at closing and tried first at loading; DefaultConfigDir is
        /// the fallback.
        /// </summary>
        public static string ConfigDir
        {
            get { return s_configDir; }
            set { s_configDir = value; }
        }
        public static string DefaultConfigDir
        {
            get { return s_defaultConfigDir; }
            set { s_defaultConfigDir = value; }
        }
        /// <summary>
        /// When the stored speed is zero or negative the getter stores 2,400,000,000 and returns
        /// it, so later reads return that value directly.
        /// </summary>
        public long ProcessorSpeed
        {
            get
            {
                if (m_processorSpeed > 0)
                {
                    return m_processorSpeed;
                }
                else
                {
                    //default to 2.4 Ghz
                    m_processorSpeed = 2400000000;
                    return m_processorSpeed;
                }
            }
        }
        public string AutoConnectFilename
        {
            get { return m_autoConnectFilename; }
            set { m_autoConnectFilename = value; }
        }
        /// ClientPort
        public static int ClientPort
        {
            // Starts at 10000 (ServerPort at 20000) until DetectPort reads ports.ini; the mutex
            // names embed these values.
            get { return m_clientPort; }
            set { m_clientPort = value; }
        }
        /// ServerPort
        public static int ServerPort
        {
            get { return m_serverPort; }
            set { m_serverPort = value; }
        }
        public bool AutoConnectSession
        {
            get { return m_autoConnectSession; }
            set { m_autoConnectSession = value; }
        }


        /// MainForm Load 
        private void MainForm_Load(object sender, System.EventArgs e)
        {
            BringToFront();
            // Layout stays suspended while windows are docked and is resumed with a full pass at
            // the end; ResumeLayout sits outside the try, so it runs after a failure too.
            SuspendLayout();
            try
            {
                // Tries the user's saved layout first; false means no file, fewer than four
                // contents after loading, or an exception such as Path.Combine throwing on a null
                // ConfigDir.
                bool normalConfigLoaded = LoadConfig(ConfigDir);
                if (!normalConfigLoaded)
                {
                    // Falls back to the shipped layout under AppDir\Config\Defaults.
                    normalConfigLoaded = LoadConfig(DefaultConfigDir);
                    // Neither layout was complete, so each toggle handler runs once; LoadConfig
                    // already synced each check mark to its window's hidden state, so a hidden
                    // window's unchecked item flips to checked and the window gets docked.
                    if (!normalConfigLoaded)
                    {
                        // Show the 'default' windows!
                        this.OnViewWorkspace(null, null);
                        this.OnViewOutputs(null, null);
                        OnViewMessages(null, null);
                        this.OnViewStates(null, null);
                    }
                }
                // Init reads ports.ini and sets the status text; the workspace window is then made
                // the active pane.
                Init(sender, e);
                this.m_windowWorkspace.Activate();
            }
            catch (Exception ex)
            {
                // Close raises the Closing handler, so the user still sees the confirmation
                // prompt; the exception is logged afterwards.
                Close();
                LogException(ex);
            }
            ResumeLayout(true);
            BringToFront();
        }

        /// MainForm Closing
        private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Answering No cancels the close with nothing saved; only Yes continues to the save
            // steps below.
            DialogResult result = MessageBox.Show("Do you really want to close SpeedTrace?", "Closing SpeedTrace", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (result == DialogResult.No)
            {
                e.Cancel = true;
                return;
            }
            bool okay = true;

            if (okay)
            {
                // The layout file is written into ConfigDir, so the folder is created first when
                // missing.
                if (!Directory.Exists(ConfigDir))
                {
                    Directory.CreateDirectory(ConfigDir);
                }

                //check content 
                for (int i = 0; i < this.m_dockManager.Contents.Count; i++)
                {
                    // Each workspace window may veto: PromptSaveChanges returning false cancels
                    // closing before any window is removed or the layout written, leaving the
                    // session intact.
                    IDockContent content = this.m_dockManager.Contents[i];
                    if (content is WorkspaceExplorerView)
                    {
                        WorkspaceExplorerView view = (WorkspaceExplorerView)content;
                        if (!view.PromptSaveChanges())
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }
                //Save Dock Manager config
                string dockConfigPath = Path.Combine(ConfigDir, "DockManager.config");

                //clean some windows
                for (int i = 0; i < this.m_dockManager.Contents.Count; i++)
                {
                    // Documents outside the four tool window types are taken out of the panel
                    // before saving to keep them out of the layout file, whose loading callback
                    // maps those four types to their windows.
                    IDockContent content = this.m_dockManager.Contents[i];
                    if (!(content is WorkspaceExplorerView)
                        && !(content is OutputsExplorerView)
                        && !(content is MessagesView)
                        && !(content is StatesView))
                    {
                        content.DockHandler.DockPanel.RemoveContent(content);
                        continue;
                    }
                }

                // Written to ConfigDir\DockManager.config, the same file LoadConfig looks for at
                // the next start.
                this.m_dockManager.SaveAsXml(dockConfigPath);

                //close all windows
                for (int i = 0; i < this.m_dockManager.Contents.Count; i++)
                {
                    IDockContent content = this.m_dockManager.Contents[i];
                    // Remaining windows are closed through their dock handlers only after the
                    // layout is saved, so closing them does not alter the saved state.
                    content.DockHandler.Close();
                }
            }
            else
            {
                e.Cancel = true;
                return;
            }

        }

        #region Main
        /// Loads the dock layout from the given directory
        /// <returns>true if the layout holds the standard windows</returns>
        private bool LoadConfig(string configDir)
        {
            try
            {
                // Windows outside the four tool window types are detached before loading so the
                // file's layout is applied to the tool windows alone, and are reattached
                // afterwards.
                ArrayList containerToShow = new ArrayList();
                ArrayList containerToClose = new ArrayList();
                for (int i = 0; i < this.m_dockManager.Contents.Count; i++)
                {
                    WeifenLuo.WinFormsUI.DockContent item = this.m_dockManager.Contents[i] as WeifenLuo.WinFormsUI.DockContent;
                    if (item is WorkspaceExplorerView ||
                        item is OutputsExplorerView ||
                        item is MessagesView ||
                        item is StatesView)
                    {
                        continue;
                    }

                    // Hidden windows are shown before removal and recorded in containerToShow; at
                    // reattachment only the unrecorded ones, those visible before, get an explicit
                    // Show.
                    if (item.IsHidden)
                    {
                        item.Show();
                        containerToShow.Add(item);
                    }
                    containerToClose.Add(item);
                }
                foreach (WeifenLuo.WinFormsUI.DockContent item in containerToClose)
                {
                    // Removed from the panel and unlinked through DockPanel = null so loading the
                    // layout does not touch them.
                    item.DockHandler.DockPanel.RemoveContent(item);
                    item.DockPanel = null;
                }

                string configFilename = Path.Combine(configDir, "DockManager.config");
                bool normalConfigLoaded = false;
                // A missing file leaves normalConfigLoaded false without changing the current tool
                // window layout.
                if (File.Exists(configFilename))
                {
                    this.m_dockManager.LoadFromXml(configFilename, new DeserializeDockContent(this.InitConfig_GetContentFromPersistString));
                    // A complete layout leaves at least four contents, one per tool window type
                    // the callback maps; e.g. a file naming only the messages and states windows
                    // gives 2, returns false, and makes Load try the next folder.
                    if (this.m_dockManager.Contents.Count >= 4)
                    {
                        normalConfigLoaded = true;
                    }
                }

                foreach (WeifenLuo.WinFormsUI.DockContent item in containerToClose)
                {
                    // Reattaching links each detached window back to this panel.
                    item.DockPanel = this.m_dockManager;
                    if (!containerToShow.Contains(item))
                    {
                        item.DockHandler.Show();
                    }
                }

                //Show/Hide Windows
                this.OnMainWindowMenuActivated(null, null);
                // With the check marks synced to the loaded layout, the workspace window is
                // activated only when the layout left it visible.
                if (!this.m_windowWorkspace.IsHidden)
                {
                    this.m_windowWorkspace.Activate();
                }


                return normalConfigLoaded;
            }
            catch (System.Exception ex)
            {
                // Any failure is logged and reported as an incomplete layout, so callers fall back
                // to the next folder or the default windows.
                LogException(ex);
                return false;
            }
        }


        /// Maps a persisted layout entry to its window
        /// <param name="persistString"></param>
        /// <returns></returns>
        private WeifenLuo.WinFormsUI.Content InitConfig_GetContentFromPersistString(string persistString)
        {
            // The dock panel passes each saved entry's string; the four tool window type names map
            // to their existing instances, so loading reuses those windows rather than creating
            // new ones.
            if (persistString == typeof(MessagesView).ToString())
            {
                return m_windowMessage;
            }
            else if (persistString == typeof(StatesView).ToString())
            {
                return m_windowStates;
            }
            else if (persistString == typeof(OutputsExplorerView).ToString())
            {
                return m_windowOutputs;
            }
            else if (persistString == typeof(WorkspaceExplorerView).ToString())
            {
                return this.m_windowWorkspace;
            }
            else if (persistString == typeof(PropertyPagesView).ToString())
            {
                string[] parsedStrings = persistString.Split(new char[] { ',' });
                if (parsedStrings.Length != 2)
                {
                    return null;
                }

                if (parsedStrings[0] != typeof(PropertyPagesView).ToString())
                {
                    return null;
                }

                if (parsedStrings[1] == string.Empty)
                {
                    return null;
                }

                Project project = new Project();
                project.GUID = parsedStrings[1];

                if (parsedStrings[2] != string.Empty)
                {
                    return FindProjectView(project);
                }
            }

            // Unrecognised entries yield null.
            return null;
        }

        public static void LogException(System.Exception ex)
        {
            // Exception.ToString includes the type, message and stack trace; static so any class
            // can log without a form reference.
            Tracer.WriteMessage(ex.ToString());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (this)
                {
                    if (components != null)
                        components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Add Member

        /// Reads the ports from ports.ini
        private void DetectPort()
        {
            try
            {
                // After one fully successful read the flag short-circuits every later call,
                // including those from the mutex-name methods.
                if (IsAssemblyNameChanged == true)
                    return;

                // A relative name, resolved against the process's current directory rather than
                // AppDir; a missing file keeps the current ports and leaves the flag unset, so
                // each later call looks again.
                string configPath = "ports.ini";
                if (!File.Exists(configPath))
                {
                    return;
                }

                StreamReader sr = new StreamReader(configPath);
                // Exactly the first two lines are read, in either order; the text after the prefix
                // is parsed, e.g. 'ServerPort 20005' gives 20005 because Convert.ToInt32 accepts
                // surrounding spaces, while 'ServerPort=20005' throws FormatException.
                for (int i = 1; i <= 2; i++)
                {
                    // With fewer than two lines ReadLine returns null and StartsWith throws; like
                    // a bad number this is caught and logged with the flag still unset.
                    string value = sr.ReadLine();
                    if (value.StartsWith("ServerPort"))
                    {
                        ServerPort = Convert.ToInt32(value.Substring("ServerPort".Length));
                    }

                    if (value.StartsWith("ClientPort"))
                    {
                        ClientPort = Convert.ToInt32(value.Substring("ClientPort".Length));
                    }
                }
                sr.Close();

                // Set only after both lines parse, so a failure retries on the next call, although
                // a port parsed before the failure stays assigned.
                IsAssemblyNameChanged = true;
            }
            catch (System.Exception ex)
            {
                LogException(ex);
            }
        }
        /// Client mutex name for the client port
        /// <returns></returns>
        private string GetClientMutexName()
        {
            // Reads the ports first so the name follows the configured port; with the default
            // 10000 the name ends in '.Client.10000'.
            DetectPort();
            return string.Format("SpeedTrace.Client.{0}", ClientPort);
        }


        /// <summary>
        /// Creates every control and wires the Click handlers; the View items of both menus reach
        /// the same toggle handlers, and the three menu strip help entries share OnHelpMenu, so
        /// changing an item's Text can change which help page opens.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
            this.menuItemFile = new System.Windows.Forms.MenuItem();
            this.menuItemProject = new System.Windows.Forms.MenuItem();
            this.menuItemAddNewProject = new System.Windows.Forms.MenuItem();
            this.menuItemAddExistingProject = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItemExcludeSelectedProjectFromWorkspace = new System.Windows.Forms.MenuItem();
            this.menuItemCloneSelectedProject = new System.Windows.Forms.MenuItem();
            this.menuItemRemoveSelectedProjectFromWorkspace = new System.Windows.Forms.MenuItem();
            this.menuItemSaveSelectedProjectAs = new System.Windows.Forms.MenuItem();
            this.menuItem29 = new System.Windows.Forms.MenuItem();
            this.menuItemExit = new System.Windows.Forms.MenuItem();
            this.menuItemTrace = new System.Windows.Forms.MenuItem();
            this.menuItemActivateConfiguration = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuItemDeactivateConfiguration = new System.Windows.Forms.MenuItem();
            this.menuItemStartSelectedConfigurationsRemotely = new System.Windows.Forms.MenuItem();
            this.menuItem34 = new System.Windows.Forms.MenuItem();
            this.menuItemStartRecording = new System.Windows.Forms.MenuItem();
            this.menuItemStopRecording = new System.Windows.Forms.MenuItem();
            this.menuItemView = new System.Windows.Forms.MenuItem();
            this.menuItemTraceResults = new System.Windows.Forms.MenuItem();
            this.menuItemReportView = new System.Windows.Forms.MenuItem();
            this.menuItem18 = new System.Windows.Forms.MenuItem();
            this.m_resetToDefaultLayoutMenu = new System.Windows.Forms.MenuItem();
            this.menuItem22 = new System.Windows.Forms.MenuItem();
            this.m_WorkspaceExplorerMenu = new System.Windows.Forms.MenuItem();
            this.m_ArchivedResultsExplorerMenu = new System.Windows.Forms.MenuItem();
            this.m_MessagesWindowMenu = new System.Windows.Forms.MenuItem();
            this.m_TraceStateWindowMenu = new System.Windows.Forms.MenuItem();
            this.menuItemHelp = new System.Windows.Forms.MenuItem();
            this.menuItemHelpContents = new System.Windows.Forms.MenuItem();
            this.menuItemHelpDivider = new System.Windows.Forms.MenuItem();
            this.menuItemAbout = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.excludeToolStripMenuItem1 = new System.Windows.Forms.MenuItem();
            this.saveAsToolStripMenuItem2 = new System.Windows.Forms.MenuItem();
            this.removeToolStripMenuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem13 = new System.Windows.Forms.MenuItem();
            this.mc_removeToolStripMenuItem1 = new System.Windows.Forms.MenuItem();
            this.saveAsToolStripMenuItem3 = new System.Windows.Forms.MenuItem();
            this.excludeToolStripMenuItem2 = new System.Windows.Forms.MenuItem();
            this.mc_addToolStripMenuItem1 = new System.Windows.Forms.MenuItem();
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.statusBarPanel1 = new System.Windows.Forms.StatusBarPanel();
            this.StatusBarPanelProfilingState = new System.Windows.Forms.StatusBarPanel();
            this.imageListToolbar = new System.Windows.Forms.ImageList(this.components);
            this.toolBarButtonDeactivate = new System.Windows.Forms.ToolBarButton();
            this.m_cProjectMenu = new System.Windows.Forms.ContextMenu();
            this.m_cProjectMenu_Save = new System.Windows.Forms.MenuItem();
            this.m_cProjectMenu_SaveAs = new System.Windows.Forms.MenuItem();
            this.m_cProjectMenu_div1 = new System.Windows.Forms.MenuItem();
            this.m_cProjectMenu_Clone = new System.Windows.Forms.MenuItem();
            this.m_cProjectMenu_div2 = new System.Windows.Forms.MenuItem();
            this.m_cProjectMenu_Exclude = new System.Windows.Forms.MenuItem();
            this.m_cProjectMenu_div3 = new System.Windows.Forms.MenuItem();
            this.m_cProjectMenu_Remove = new System.Windows.Forms.MenuItem();
            this.m_cProjectMenu_Rename = new System.Windows.Forms.MenuItem();
            this.m_cProjectMenu_div4 = new System.Windows.Forms.MenuItem();
            this.m_cProjectMenu_Properties = new System.Windows.Forms.MenuItem();
            this.m_cOutputsMenu = new System.Windows.Forms.ContextMenu();
            this.m_cOutputsMenu_Open = new System.Windows.Forms.MenuItem();
            this.m_cOutputsMenu_div1 = new System.Windows.Forms.MenuItem();
            this.m_cOutputsMenu_SaveAs = new System.Windows.Forms.MenuItem();
            this.m_cOutputsMenu_div2 = new System.Windows.Forms.MenuItem();
            this.m_cOutputsMenu_Exclude = new System.Windows.Forms.MenuItem();
            this.m_cOutputsMenu_div3 = new System.Windows.Forms.MenuItem();
            this.m_cOutputsMenu_Remove = new System.Windows.Forms.MenuItem();
            this.m_cOutputsMenu_Rename = new System.Windows.Forms.MenuItem();
            this.m_cOutputsMenu_div4 = new System.Windows.Forms.MenuItem();
            this.m_cOutputsMenu_Properties = new System.Windows.Forms.MenuItem();
            this.radioButtonCyclic = new System.Windows.Forms.RadioButton();
            this.radioButtonOnce = new System.Windows.Forms.RadioButton();
            this.imageListTree = new System.Windows.Forms.ImageList(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.menuItem11 = new System.Windows.Forms.MenuItem();
            this.errorProviderName = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProviderDescription = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProviderTraceFileName = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProviderCPUTime = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_projectMenu = new System.Windows.Forms.ContextMenu();
            this.m_dockManager = new WeifenLuo.WinFormsUI.DockPanel();
            this.menuStripMain = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newGenericProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newWindowsServiceProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newASPNETProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            this.existingProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resetToDefaultLayoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.workspaceExplorerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.archiveExploreToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.messagesWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.traceStateWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.traceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.activateConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deactivateProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
            this.runStartCommandToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripSeparator();
            this.startRecordingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stopRecordingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_HelpContents = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_HelpIndex = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_HelpSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem_OnlineInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.contentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.indexToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.searchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.StatusBarPanelProfilingState)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderDescription)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderTraceFileName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderCPUTime)).BeginInit();
            this.menuStripMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemFile,
            this.menuItemTrace,
            this.menuItemView,
            this.menuItemHelp});
            // 
            // menuItemFile
            // 
            this.menuItemFile.Index = 0;
            this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemProject,
            this.menuItem29,
            this.menuItemExit});
            this.menuItemFile.Text = "&File";
            this.menuItemFile.Visible = false;
            // 
            // menuItemProject
            // 
            this.menuItemProject.Index = 0;
            this.menuItemProject.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemAddNewProject,
            this.menuItemAddExistingProject,
            this.menuItem2,
            this.menuItemSaveSelectedProjectAs,
            this.menuItemExcludeSelectedProjectFromWorkspace,
            this.menuItemRemoveSelectedProjectFromWorkspace,
            this.menuItemCloneSelectedProject});
            this.menuItemProject.Text = "&Project";
            // 
            // menuItemAddNewProject
            // 
            this.menuItemAddNewProject.Index = 0;
            this.menuItemAddNewProject.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
            this.menuItemAddNewProject.Text = "Add &New Project";
            // 
            // menuItemAddExistingProject
            // 
            this.menuItemAddExistingProject.Index = 1;
            this.menuItemAddExistingProject.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
            this.menuItemAddExistingProject.Text = "Add &Existing Project";
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 2;
            this.menuItem2.Text = "-";
            // 
            // menuItemSaveSelectedProjectAs
            // 
            this.menuItemSaveSelectedProjectAs.Index = 3;
            this.menuItemSaveSelectedProjectAs.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
            this.menuItemSaveSelectedProjectAs.Text = "Save Selected Project &As";
            // 
            // menuItemExcludeSelectedProjectFromWorkspace
            // 
            this.menuItemExcludeSelectedProjectFromWorkspace.Index = 4;
            this.menuItemExcludeSelectedProjectFromWorkspace.Text = "E&xclude Selected Project";
            // 
            // menuItemCloneSelectedProject
            // 
            this.menuItemCloneSelectedProject.Index = 6;
            this.menuItemCloneSelectedProject.Text = "&Clone Selected Project";
            // 
            // menuItemRemoveSelectedProjectFromWorkspace
            // 
            this.menuItemRemoveSelectedProjectFromWorkspace.Index = 5;
            this.menuItemRemoveSelectedProjectFromWorkspace.Shortcut = System.Windows.Forms.Shortcut.ShiftDel;
            this.menuItemRemoveSelectedProjectFromWorkspace.Text = "&Remove Selected Project";
            // 
            // menuItem29
            // 
            this.menuItem29.Index = 1;
            this.menuItem29.Text = "-";
            // 
            // menuItemExit
            // 
            this.menuItemExit.Index = 2;
            this.menuItemExit.Shortcut = System.Windows.Forms.Shortcut.AltF4;
            this.menuItemExit.Text = "E&xit";
            // 
            // menuItemTrace
            // 
            this.menuItemTrace.Index = 1;
            this.menuItemTrace.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemActivateConfiguration,
            this.menuItemDeactivateConfiguration,
            this.menuItem6,
            this.menuItemStartSelectedConfigurationsRemotely,
            this.menuItem34,
            this.menuItemStartRecording,
            this.menuItemStopRecording});
            this.menuItemTrace.Text = "&Trace";
            this.menuItemTrace.Visible = false;
            // 
            // menuItemActivateConfiguration
            // 
            this.menuItemActivateConfiguration.Index = 0;
            this.menuItemActivateConfiguration.Shortcut = System.Windows.Forms.Shortcut.F5;
            this.menuItemActivateConfiguration.Text = "&Activate Selected Configuration";
            // 
            // menuItemDeactivateConfiguration
            // 
            this.menuItemDeactivateConfiguration.Index = 1;
            this.menuItemDeactivateConfiguration.Shortcut = System.Windows.Forms.Shortcut.ShiftF5;
            this.menuItemDeactivateConfiguration.Text = "&Deactivate Configuration";
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 2;
            this.menuItem6.Text = "-";
            // 
            // menuItemStartSelectedConfigurationsRemotely
            // 
            this.menuItemStartSelectedConfigurationsRemotely.Index = 3;
            this.menuItemStartSelectedConfigurationsRemotely.Text = "&Run Start Command";
            // 
            // menuItem34
            // 
            this.menuItem34.Index = 4;
            this.menuItem34.Text = "-";
            // 
            // menuItemStartRecording
            // 
            this.menuItemStartRecording.Index = 5;
            this.menuItemStartRecording.Text = "St&art Recording";
            // 
            // menuItemStopRecording
            // 
            this.menuItemStopRecording.Index = 6;
            this.menuItemStopRecording.Text = "St&op Recording";
            // 
            // menuItemView
            // 
            this.menuItemView.Index = 2;
            this.menuItemView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemTraceResults,
            this.menuItemReportView,
            this.menuItem18,
            this.m_resetToDefaultLayoutMenu,
            this.menuItem22,
            this.m_WorkspaceExplorerMenu,
            this.m_ArchivedResultsExplorerMenu,
            this.m_MessagesWindowMenu,
            this.m_TraceStateWindowMenu});
            this.menuItemView.Text = "&View";
            // 
            // menuItemTraceResults
            // 
            this.menuItemTraceResults.Index = 0;
            this.menuItemTraceResults.Shortcut = System.Windows.Forms.Shortcut.CtrlW;
            this.menuItemTraceResults.Text = "&Trace-/Profile- Results";
            this.menuItemTraceResults.Visible = false;
            // 
            // menuItemReportView
            // 
            this.menuItemReportView.Index = 1;
            this.menuItemReportView.Text = "&Profiler Results";
            this.menuItemReportView.Visible = false;
            // 
            // menuItem18
            // 
            this.menuItem18.Index = 2;
            this.menuItem18.Text = "-";
            this.menuItem18.Visible = false;
            // 
            // m_resetToDefaultLayoutMenu
            // 
            this.m_resetToDefaultLayoutMenu.Index = 3;
            this.m_resetToDefaultLayoutMenu.Text = "&Reset To Default Layout";
            this.m_resetToDefaultLayoutMenu.Click += new System.EventHandler(this.OnResetToDefaultLayout);
            // 
            // menuItem22
            // 
            this.menuItem22.Index = 4;
            this.menuItem22.Text = "-";
            // 
            // m_WorkspaceExplorerMenu
            // 
            this.m_WorkspaceExplorerMenu.Index = 5;
            this.m_WorkspaceExplorerMenu.Text = "&Workspace Explorer";
            this.m_WorkspaceExplorerMenu.Click += new System.EventHandler(this.OnViewWorkspace);
            // 
            // m_ArchivedResultsExplorerMenu
            // 
            this.m_ArchivedResultsExplorerMenu.Index = 6;
            this.m_ArchivedResultsExplorerMenu.Text = "&Archived Results Explorer";
            this.m_ArchivedResultsExplorerMenu.Click += new System.EventHandler(this.OnViewOutputs);
            // 
            // m_MessagesWindowMenu
            // 
            this.m_MessagesWindowMenu.Index = 7;
            this.m_MessagesWindowMenu.Text = "&Messages Window";
            this.m_MessagesWindowMenu.Click += new System.EventHandler(this.OnViewMessages);
            // 
            // m_TraceStateWindowMenu
            // 
            this.m_TraceStateWindowMenu.Index = 8;
            this.m_TraceStateWindowMenu.Text = "&Trace State Window";
            this.m_TraceStateWindowMenu.Click += new System.EventHandler(this.OnViewStates);
            // 
            // menuItemHelp
            // 
            this.menuItemHelp.Index = 3;
            this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemHelpContents,
            this.menuItemHelpDivider,
            this.menuItemAbout});
            this.menuItemHelp.Text = "&Help";
            this.menuItemHelp.Click += new System.EventHandler(this.OnHelp);
            // 
            // menuItemHelpContents
            // 
            this.menuItemHelpContents.Index = 0;
            this.menuItemHelpContents.Text = "&Contents";
            this.menuItemHelpContents.Click += new System.EventHandler(this.OnHelpMenu);
            // 
            // menuItemHelpDivider
            // 
            this.menuItemHelpDivider.Index = 1;
            this.menuItemHelpDivider.Text = "-";
            // 
            // menuItemAbout
            // 
            this.menuItemAbout.Index = 2;
            this.menuItemAbout.Text = "&About SpeedTrace";
            this.menuItemAbout.Click += new System.EventHandler(this.OnAboutBox);
            // 
            // menuItem8
            // 
            this.menuItem8.Index = -1;
            this.menuItem8.Text = "";
            // 
            // menuItem4
            // 
            this.menuItem4.Index = -1;
            this.menuItem4.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem5,
            this.menuItem13,
            this.saveAsToolStripMenuItem2,
            this.excludeToolStripMenuItem1,
            this.removeToolStripMenuItem1});
            this.menuItem4.Text = "Output";

            // 
            // menuItem5
            // 
            this.menuItem5.Index = 0;
            this.menuItem5.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
            this.menuItem5.Text = "Add Existing Item";

            // 
            // excludeToolStripMenuItem1
            // 
            this.excludeToolStripMenuItem1.Index = 3;
            this.excludeToolStripMenuItem1.Text = "Exclude Selected Item";
            // 
            // saveAsToolStripMenuItem2
            // 
            this.saveAsToolStripMenuItem2.Index = 2;
            this.saveAsToolStripMenuItem2.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
            this.saveAsToolStripMenuItem2.Text = "Save Selected Item As";
            // 
            // removeToolStripMenuItem1
            // 
            this.removeToolStripMenuItem1.Index = 4;
            this.removeToolStripMenuItem1.Shortcut = System.Windows.Forms.Shortcut.ShiftDel;
            this.removeToolStripMenuItem1.Text = "Remove Selected Item";
            // 
            // menuItem13
            // 
            this.menuItem13.Index = 1;
            this.menuItem13.Text = "-";


            // 
            // mc_removeToolStripMenuItem1
            // 
            this.mc_removeToolStripMenuItem1.Index = -1;
            this.mc_removeToolStripMenuItem1.Shortcut = System.Windows.Forms.Shortcut.Del;
            this.mc_removeToolStripMenuItem1.Text = "Remove Selected Item";
            // 
            // saveAsToolStripMenuItem3
            // 
            this.saveAsToolStripMenuItem3.Index = -1;
            this.saveAsToolStripMenuItem3.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
            this.saveAsToolStripMenuItem3.Text = "Save Selected Item As";


            // 
            // excludeToolStripMenuItem2
            // 
            this.excludeToolStripMenuItem2.Index = -1;
            this.excludeToolStripMenuItem2.Text = "Exclude Selected Item";
            // 
            // mc_addToolStripMenuItem1
            // 
            this.mc_addToolStripMenuItem1.Index = -1;
            this.mc_addToolStripMenuItem1.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
            this.mc_addToolStripMenuItem1.Text = "Add Exisiting Item";
            // 
            // statusBar1
            // 
            this.statusBar1.Location = new System.Drawing.Point(0, 631);
            this.statusBar1.Name = "statusBar1";
            this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.statusBarPanel1,
            this.StatusBarPanelProfilingState});
            this.statusBar1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.statusBar1.ShowPanels = true;
            this.statusBar1.Size = new System.Drawing.Size(792, 22);
            this.statusBar1.TabIndex = 0;
            // 
            // statusBarPanel1
            // 
            this.statusBarPanel1.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.statusBarPanel1.Name = "statusBarPanel1";
            this.statusBarPanel1.Text = "status";
            this.statusBarPanel1.Width = 325;
            // 
            // StatusBarPanelProfilingState
            // 
            this.StatusBarPanelProfilingState.Name = "statusBarPanel2";
            this.StatusBarPanelProfilingState.Width = 450;
            // 
            // imageListToolbar
            // 
            this.imageListToolbar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListToolbar.ImageStream")));
            this.imageListToolbar.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListToolbar.Images.SetKeyName(0, "");
            this.imageListToolbar.Images.SetKeyName(1, "");
            this.imageListToolbar.Images.SetKeyName(2, "");
            this.imageListToolbar.Images.SetKeyName(3, "");
            this.imageListToolbar.Images.SetKeyName(4, "");
            this.imageListToolbar.Images.SetKeyName(5, "");
            this.imageListToolbar.Images.SetKeyName(6, "");
            this.imageListToolbar.Images.SetKeyName(7, "");
            this.imageListToolbar.Images.SetKeyName(8, "");
            this.imageListToolbar.Images.SetKeyName(9, "");
            this.imageListToolbar.Images.SetKeyName(10, "");
            this.imageListToolbar.Images.SetKeyName(11, "");
            this.imageListToolbar.Images.SetKeyName(12, "");
            this.imageListToolbar.Images.SetKeyName(13, "");
            this.imageListToolbar.Images.SetKeyName(14, "");
            this.imageListToolbar.Images.SetKeyName(15, "");
            this.imageListToolbar.Images.SetKeyName(16, "");
            this.imageListToolbar.Images.SetKeyName(17, "");
            this.imageListToolbar.Images.SetKeyName(18, "startProfile.ICO");
            // 
            // toolBarButtonDeactivate
            // 
            this.toolBarButtonDeactivate.Name = "toolBarButtonDeactivate";
            // 
            // m_cProjectMenu
            // 
            this.m_cProjectMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_cProjectMenu_Save,
            this.m_cProjectMenu_SaveAs,
            this.m_cProjectMenu_div1,
            this.m_cProjectMenu_Clone,
            this.m_cProjectMenu_div2,
            this.m_cProjectMenu_Exclude,
            this.m_cProjectMenu_div3,
            this.m_cProjectMenu_Remove,
            this.m_cProjectMenu_Rename,
            this.m_cProjectMenu_div4,
            this.m_cProjectMenu_Properties});
            // 
            // m_cProjectMenu_Save
            // 
            this.m_cProjectMenu_Save.Index = 0;
            this.m_cProjectMenu_Save.Text = "&Save";
            // 
            // m_cProjectMenu_SaveAs
            // 
            this.m_cProjectMenu_SaveAs.Index = 1;
            this.m_cProjectMenu_SaveAs.Text = "S&ave As";
            // 
            // m_cProjectMenu_div1
            // 
            this.m_cProjectMenu_div1.Index = 2;
            this.m_cProjectMenu_div1.Text = "-";
            // 
            // m_cProjectMenu_Clone
            // 
            this.m_cProjectMenu_Clone.Index = 3;
            this.m_cProjectMenu_Clone.Text = "&Clone";
            // 
            // m_cProjectMenu_div2
            // 
            this.m_cProjectMenu_div2.Index = 4;
            this.m_cProjectMenu_div2.Text = "-";
            // 
            // m_cProjectMenu_Exclude
            // 
            this.m_cProjectMenu_Exclude.Index = 5;
            this.m_cProjectMenu_Exclude.Text = "&Exclude From Workspace";
            // 
            // m_cProjectMenu_div3
            // 
            this.m_cProjectMenu_div3.Index = 6;
            this.m_cProjectMenu_div3.Text = "-";
            // 
            // m_cProjectMenu_Remove
            // 
            this.m_cProjectMenu_Remove.Index = 7;
            this.m_cProjectMenu_Remove.Shortcut = System.Windows.Forms.Shortcut.ShiftDel;
            this.m_cProjectMenu_Remove.Text = "&Delete";
            // 
            // m_cProjectMenu_Rename
            // 
            this.m_cProjectMenu_Rename.Index = 8;
            this.m_cProjectMenu_Rename.Text = "&Rename";
            // 
            // m_cProjectMenu_div4
            // 
            this.m_cProjectMenu_div4.Index = 9;
            this.m_cProjectMenu_div4.Text = "-";
            // 
            // m_cProjectMenu_Properties
            // 
            this.m_cProjectMenu_Properties.Index = 10;
            this.m_cProjectMenu_Properties.Text = "&Properties";
            // 
            // m_cOutputsMenu
            // 
            this.m_cOutputsMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_cOutputsMenu_Open,
            this.m_cOutputsMenu_div1,
            this.m_cOutputsMenu_SaveAs,
            this.m_cOutputsMenu_div2,
            this.m_cOutputsMenu_Exclude,
            this.m_cOutputsMenu_div3,
            this.m_cOutputsMenu_Remove,
            this.m_cOutputsMenu_Rename,
            this.m_cOutputsMenu_div4,
            this.m_cOutputsMenu_Properties});
            // 
            // m_cOutputsMenu_Open
            // 
            this.m_cOutputsMenu_Open.Index = 0;
            this.m_cOutputsMenu_Open.Text = "&Open";
            // 
            // m_cOutputsMenu_div1
            // 
            this.m_cOutputsMenu_div1.Index = 1;
            this.m_cOutputsMenu_div1.Text = "-";
            // 
            // m_cOutputsMenu_SaveAs
            // 
            this.m_cOutputsMenu_SaveAs.Index = 2;
            this.m_cOutputsMenu_SaveAs.Text = "&Save As";
            // 
            // m_cOutputsMenu_div2
            // 
            this.m_cOutputsMenu_div2.Index = 3;
            this.m_cOutputsMenu_div2.Text = "-";
            // 
            // m_cOutputsMenu_Exclude
            // 
            this.m_cOutputsMenu_Exclude.Index = 4;
            this.m_cOutputsMenu_Exclude.Text = "&Exclude From Workspace";
            // 
            // m_cOutputsMenu_div3
            // 
            this.m_cOutputsMenu_div3.Index = 5;
            this.m_cOutputsMenu_div3.Text = "-";
            // 
            // m_cOutputsMenu_Remove
            // 
            this.m_cOutputsMenu_Remove.Index = 6;
            this.m_cOutputsMenu_Remove.Text = "&Rename";
            // 
            // m_cOutputsMenu_Rename
            // 
            this.m_cOutputsMenu_Rename.Index = 7;
            this.m_cOutputsMenu_Rename.Shortcut = System.Windows.Forms.Shortcut.ShiftDel;
            this.m_cOutputsMenu_Rename.Text = "&Delete";
            // 
            // m_cOutputsMenu_div4
            // 
            this.m_cOutputsMenu_div4.Index = 8;
            this.m_cOutputsMenu_div4.Text = "-";
            // 
            // m_cOutputsMenu_Properties
            // 
            this.m_cOutputsMenu_Properties.Index = 9;
            this.m_cOutputsMenu_Properties.Text = "&Properties";
            // 
            // radioButtonCyclic
            // 
            this.radioButtonCyclic.Location = new System.Drawing.Point(88, 24);
            this.radioButtonCyclic.Name = "radioButtonCyclic";
            this.radioButtonCyclic.Size = new System.Drawing.Size(64, 24);
            this.radioButtonCyclic.TabIndex = 114;
            this.radioButtonCyclic.Text = "Cyclic";
            // 
            // radioButtonOnce
            // 
            this.radioButtonOnce.Location = new System.Drawing.Point(16, 24);
            this.radioButtonOnce.Name = "radioButtonOnce";
            this.radioButtonOnce.Size = new System.Drawing.Size(64, 24);
            this.radioButtonOnce.TabIndex = 113;
            this.radioButtonOnce.Text = "Once";
            // 
            // imageListTree
            // 
            this.imageListTree.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTree.ImageStream")));
            this.imageListTree.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListTree.Images.SetKeyName(0, "");
            this.imageListTree.Images.SetKeyName(1, "");
            this.imageListTree.Images.SetKeyName(2, "");
            this.imageListTree.Images.SetKeyName(3, "");
            this.imageListTree.Images.SetKeyName(4, "");
            this.imageListTree.Images.SetKeyName(5, "");
            this.imageListTree.Images.SetKeyName(6, "");
            this.imageListTree.Images.SetKeyName(7, "");
            this.imageListTree.Images.SetKeyName(8, "");
            this.imageListTree.Images.SetKeyName(9, "");
            this.imageListTree.Images.SetKeyName(10, "");
            this.imageListTree.Images.SetKeyName(11, "");
            this.imageListTree.Images.SetKeyName(12, "");
            this.imageListTree.Images.SetKeyName(13, "");
            this.imageListTree.Images.SetKeyName(14, "");
            this.imageListTree.Images.SetKeyName(15, "");
            this.imageListTree.Images.SetKeyName(16, "");
            this.imageListTree.Images.SetKeyName(17, "");
            this.imageListTree.Images.SetKeyName(18, "");
            this.imageListTree.Images.SetKeyName(19, "");
            this.imageListTree.Images.SetKeyName(20, "");
            this.imageListTree.Images.SetKeyName(21, "");
            // 
            // menuItem11
            // 
            this.menuItem11.Index = -1;
            this.menuItem11.Text = "-";
            // 
            // errorProviderName
            // 
            this.errorProviderName.ContainerControl = this;
            // 
            // errorProviderDescription
            // 
            this.errorProviderDescription.ContainerControl = this;
            // 
            // errorProviderTraceFileName
            // 
            this.errorProviderTraceFileName.ContainerControl = this;
            // 
            // errorProviderCPUTime
            // 
            this.errorProviderCPUTime.ContainerControl = this;
            // 
            // dockManager
            // 
            this.m_dockManager.ActiveAutoHideContent = null;
            this.m_dockManager.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_dockManager.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.m_dockManager.Location = new System.Drawing.Point(0, 24);
            this.m_dockManager.Name = "dockManager1";
            this.m_dockManager.Size = new System.Drawing.Size(792, 607);
            this.m_dockManager.TabIndex = 2;
            // 
            // menuStripMain
            // 
            this.menuStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.traceToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStripMain.Location = new System.Drawing.Point(0, 0);
            this.menuStripMain.Name = "menuStripMain";
            this.menuStripMain.Size = new System.Drawing.Size(792, 24);
            this.menuStripMain.TabIndex = 0;
            this.menuStripMain.Text = "menuStrip1";
            this.menuStripMain.MenuActivate += new System.EventHandler(this.OnMainWindowMenuActivated);
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
            this.fileToolStripMenuItem.Text = "&File";
            this.fileToolStripMenuItem.Click += new System.EventHandler(this.OnFileMenu);
            // 
            // addToolStripMenuItem
            // 
            this.addToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newGenericProjectToolStripMenuItem,
            this.newWindowsServiceProjectToolStripMenuItem,
            this.newASPNETProjectToolStripMenuItem,
            this.toolStripMenuItem6,
            this.existingProjectToolStripMenuItem});
            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            this.addToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.addToolStripMenuItem.Text = "&Add";
            // 
            // newGenericProjectToolStripMenuItem
            // 
            this.newGenericProjectToolStripMenuItem.Image = ipTrackUserInterfacePro.Properties.ImageResources.AddNewProject;
            this.newGenericProjectToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Teal;
            this.newGenericProjectToolStripMenuItem.Name = "newGenericProjectToolStripMenuItem";
            this.newGenericProjectToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.newGenericProjectToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
            this.newGenericProjectToolStripMenuItem.Text = "New Generic Project";
            this.newGenericProjectToolStripMenuItem.Click += new System.EventHandler(this.OnAddNewGenericProject);
            // 
            // newWindowsServiceProjectToolStripMenuItem
            // 
            this.newWindowsServiceProjectToolStripMenuItem.Image = ipTrackUserInterfacePro.Properties.ImageResources.AddServiceProject;
            this.newWindowsServiceProjectToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Teal;
            this.newWindowsServiceProjectToolStripMenuItem.Name = "newWindowsServiceProjectToolStripMenuItem";
            this.newWindowsServiceProjectToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
            this.newWindowsServiceProjectToolStripMenuItem.Text = "New Windows &Service Project";
            this.newWindowsServiceProjectToolStripMenuItem.Click += new System.EventHandler(this.OnAddNewWindowsService);
            // 
            // newASPNETProjectToolStripMenuItem
            // 
            this.newASPNETProjectToolStripMenuItem.Image = ipTrackUserInterfacePro.Properties.ImageResources.AddWebProject1;
            this.newASPNETProjectToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Teal;
            this.newASPNETProjectToolStripMenuItem.Name = "newASPNETProjectToolStripMenuItem";
            this.newASPNETProjectToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
            this.newASPNETProjectToolStripMenuItem.Text = "New &ASP.NET Project";
            this.newASPNETProjectToolStripMenuItem.Click += new System.EventHandler(this.OnAddNewASPNET);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(224, 6);
            // 
            // existingProjectToolStripMenuItem
            // 
            this.existingProjectToolStripMenuItem.Image = ipTrackUserInterfacePro.Properties.ImageResources.AddExistingProject;
            this.existingProjectToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Teal;
            this.existingProjectToolStripMenuItem.Name = "existingProjectToolStripMenuItem";
            this.existingProjectToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
            this.existingProjectToolStripMenuItem.Text = "&Existing Project";
            this.existingProjectToolStripMenuItem.Click += new System.EventHandler(this.OnAddExistingProject);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.OnClose);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.resetToDefaultLayoutToolStripMenuItem,
            this.toolStripMenuItem5,
            this.workspaceExplorerToolStripMenuItem,
            this.archiveExploreToolStripMenuItem,
            this.messagesWindowToolStripMenuItem,
            this.traceStateWindowToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(41, 20);
            this.viewToolStripMenuItem.Text = "&View";
            // 
            // resetToDefaultLayoutToolStripMenuItem
            // 
            this.resetToDefaultLayoutToolStripMenuItem.Name = "resetToDefaultLayoutToolStripMenuItem";
            this.resetToDefaultLayoutToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.resetToDefaultLayoutToolStripMenuItem.Text = "&Reset To Default Layout";
            this.resetToDefaultLayoutToolStripMenuItem.Click += new System.EventHandler(this.OnResetToDefaultLayout);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(199, 6);
            // 
            // workspaceExplorerToolStripMenuItem
            // 
            this.workspaceExplorerToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("workspaceExplorerToolStripMenuItem.Image")));
            this.workspaceExplorerToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Teal;
            this.workspaceExplorerToolStripMenuItem.Name = "workspaceExplorerToolStripMenuItem";
            this.workspaceExplorerToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.workspaceExplorerToolStripMenuItem.Text = "&Workspace Explorer";
            this.workspaceExplorerToolStripMenuItem.Click += new System.EventHandler(this.OnViewWorkspace);
            // 
            // archiveExploreToolStripMenuItem
            // 
            this.archiveExploreToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("archiveExploreToolStripMenuItem.Image")));
            this.archiveExploreToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.White;
            this.archiveExploreToolStripMenuItem.Name = "archiveExploreToolStripMenuItem";
            this.archiveExploreToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.archiveExploreToolStripMenuItem.Text = "&Archive Explorer";
            this.archiveExploreToolStripMenuItem.Click += new System.EventHandler(this.OnViewOutputs);
            // 
            // messagesWindowToolStripMenuItem
            // 
            this.messagesWindowToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("messagesWindowToolStripMenuItem.Image")));
            this.messagesWindowToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Teal;
            this.messagesWindowToolStripMenuItem.Name = "messagesWindowToolStripMenuItem";
            this.messagesWindowToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.messagesWindowToolStripMenuItem.Text = "&Messages Window";
            this.messagesWindowToolStripMenuItem.Click += new System.EventHandler(this.OnViewMessages);
            // 
            // traceStateWindowToolStripMenuItem
            // 
            this.traceStateWindowToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("traceStateWindowToolStripMenuItem.Image")));
            this.traceStateWindowToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Teal;
            this.traceStateWindowToolStripMenuItem.Name = "traceStateWindowToolStripMenuItem";
            this.traceStateWindowToolStripMenuItem.Size = new System.Drawing.Size(202, 22);
            this.traceStateWindowToolStripMenuItem.Text = "&Trace State Window";
            this.traceStateWindowToolStripMenuItem.Click += new System.EventHandler(this.OnViewStates);
            // 
            // traceToolStripMenuItem
            // 
            this.traceToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.activateConfigurationToolStripMenuItem,
            this.deactivateProjectToolStripMenuItem,
            this.toolStripMenuItem7,
            this.runStartCommandToolStripMenuItem,
            this.toolStripMenuItem8,
            this.startRecordingToolStripMenuItem,
            this.stopRecordingToolStripMenuItem});
            this.traceToolStripMenuItem.Name = "traceToolStripMenuItem";
            this.traceToolStripMenuItem.Size = new System.Drawing.Size(84, 20);
            this.traceToolStripMenuItem.Text = "&Trace Control";
            // 
            // activateConfigurationToolStripMenuItem
            // 
            this.activateConfigurationToolStripMenuItem.Enabled = false;
            this.activateConfigurationToolStripMenuItem.Image = ipTrackUserInterfacePro.Properties.ImageResources.LIGHTOFF;
            this.activateConfigurationToolStripMenuItem.Name = "activateConfigurationToolStripMenuItem";
            this.activateConfigurationToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.activateConfigurationToolStripMenuItem.Size = new System.Drawing.Size(223, 22);
            this.activateConfigurationToolStripMenuItem.Text = "&Activate Project";
            this.activateConfigurationToolStripMenuItem.Click += new System.EventHandler(this.OnActivateSelectedConfigurations);
            // 
            // deactivateProjectToolStripMenuItem
            // 
            this.deactivateProjectToolStripMenuItem.Enabled = false;
            this.deactivateProjectToolStripMenuItem.Image = ipTrackUserInterfacePro.Properties.ImageResources.LIGHTON;
            this.deactivateProjectToolStripMenuItem.Name = "deactivateProjectToolStripMenuItem";
            this.deactivateProjectToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.F5)));
            this.deactivateProjectToolStripMenuItem.Size = new System.Drawing.Size(223, 22);
            this.deactivateProjectToolStripMenuItem.Text = "&Deactivate Project";
            this.deactivateProjectToolStripMenuItem.Click += new System.EventHandler(this.OnDeactivateSelectedConfigurations);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Size = new System.Drawing.Size(220, 6);
            // 
            // runStartCommandToolStripMenuItem
            // 
            this.runStartCommandToolStripMenuItem.Enabled = false;
            this.runStartCommandToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("runStartCommandToolStripMenuItem.Image")));
            this.runStartCommandToolStripMenuItem.Name = "runStartCommandToolStripMenuItem";
            this.runStartCommandToolStripMenuItem.Size = new System.Drawing.Size(223, 22);
            this.runStartCommandToolStripMenuItem.Text = "Run Start Command";
            this.runStartCommandToolStripMenuItem.Click += new System.EventHandler(this.OnStartSelectedConfigurationsRemotely);
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Size = new System.Drawing.Size(220, 6);
            // 
            // startRecordingToolStripMenuItem
            // 
            this.startRecordingToolStripMenuItem.Enabled = false;
            this.startRecordingToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("startRecordingToolStripMenuItem.Image")));
            this.startRecordingToolStripMenuItem.Name = "startRecordingToolStripMenuItem";
            this.startRecordingToolStripMenuItem.Size = new System.Drawing.Size(223, 22);
            this.startRecordingToolStripMenuItem.Text = "St&art Recording";
            this.startRecordingToolStripMenuItem.Click += new System.EventHandler(this.OnStartRecording);
            // 
            // stopRecordingToolStripMenuItem
            // 
            this.stopRecordingToolStripMenuItem.Enabled = false;
            this.stopRecordingToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("stopRecordingToolStripMenuItem.Image")));
            this.stopRecordingToolStripMenuItem.Name = "stopRecordingToolStripMenuItem";
            this.stopRecordingToolStripMenuItem.Size = new System.Drawing.Size(223, 22);
            this.stopRecordingToolStripMenuItem.Text = "St&op Recording";
            this.stopRecordingToolStripMenuItem.Click += new System.EventHandler(this.OnStopRecording);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_HelpContents,
            this.toolStripMenuItem_HelpIndex,
            this.toolStripMenuItem_HelpSearch,
            this.toolStripSeparator6,
            this.toolStripMenuItem_OnlineInfo,
            this.toolStripSeparator2,
            this.aboutToolStripMenuItem1});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(40, 20);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // toolStripMenuItem_HelpContents
            // 
            this.toolStripMenuItem_HelpContents.Name = "toolStripMenuItem_HelpContents";
            this.toolStripMenuItem_HelpContents.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.toolStripMenuItem_HelpContents.Size = new System.Drawing.Size(225, 22);
            this.toolStripMenuItem_HelpContents.Text = "&Contents";
            this.toolStripMenuItem_HelpContents.Click += new System.EventHandler(this.OnHelpMenu);
            // 
            // toolStripMenuItem_HelpIndex
            // 
            this.toolStripMenuItem_HelpIndex.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem_HelpIndex.Image")));
            this.toolStripMenuItem_HelpIndex.ImageTransparentColor = System.Drawing.Color.Black;
            this.toolStripMenuItem_HelpIndex.Name = "toolStripMenuItem_HelpIndex";
            this.toolStripMenuItem_HelpIndex.Size = new System.Drawing.Size(225, 22);
            this.toolStripMenuItem_HelpIndex.Text = "&Index";
            this.toolStripMenuItem_HelpIndex.Click += new System.EventHandler(this.OnHelpMenu);
            // 
            // toolStripMenuItem_HelpSearch
            // 
            this.toolStripMenuItem_HelpSearch.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem_HelpSearch.Image")));
            this.toolStripMenuItem_HelpSearch.ImageTransparentColor = System.Drawing.Color.Black;
            this.toolStripMenuItem_HelpSearch.Name = "toolStripMenuItem_HelpSearch";
            this.toolStripMenuItem_HelpSearch.Size = new System.Drawing.Size(225, 22);
            this.toolStripMenuItem_HelpSearch.Text = "&Search";
            this.toolStripMenuItem_HelpSearch.Click += new System.EventHandler(this.OnHelpMenu);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(222, 6);
            // 
            // toolStripMenuItem_OnlineInfo
            // 
            this.toolStripMenuItem_OnlineInfo.Name = "toolStripMenuItem_OnlineInfo";
            this.toolStripMenuItem_OnlineInfo.Size = new System.Drawing.Size(225, 22);
            this.toolStripMenuItem_OnlineInfo.Text = "http://tracer.example";
            this.toolStripMenuItem_OnlineInfo.Click += new System.EventHandler(this.OnHelpSupport);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(222, 6);
            // 
            // aboutToolStripMenuItem1
            // 
            this.aboutToolStripMenuItem1.Name = "aboutToolStripMenuItem1";
            this.aboutToolStripMenuItem1.Size = new System.Drawing.Size(225, 22);
            this.aboutToolStripMenuItem1.Text = "&About...";
            this.aboutToolStripMenuItem1.Click += new System.EventHandler(this.OnHelpAbout);
            // 
            // contentsToolStripMenuItem
            // 
            this.contentsToolStripMenuItem.Name = "contentsToolStripMenuItem";
            this.contentsToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F1)));
            this.contentsToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.contentsToolStripMenuItem.Text = "&Contents";
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(170, 6);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.aboutToolStripMenuItem.Text = "&About ...";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F1)));
            this.toolStripMenuItem1.Size = new System.Drawing.Size(173, 22);
            this.toolStripMenuItem1.Text = "&Contents";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(170, 6);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(173, 22);
            this.toolStripMenuItem4.Text = "&About ...";
            // 
            // indexToolStripMenuItem
            // 
            this.indexToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("indexToolStripMenuItem.Image")));
            this.indexToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            this.indexToolStripMenuItem.Name = "indexToolStripMenuItem";
            this.indexToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.indexToolStripMenuItem.Text = "&Index";
            // 
            // searchToolStripMenuItem
            // 
            this.searchToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("searchToolStripMenuItem.Image")));
            this.searchToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Black;
            this.searchToolStripMenuItem.Name = "searchToolStripMenuItem";
            this.searchToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.searchToolStripMenuItem.Text = "&Search";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem2.Image")));
            this.toolStripMenuItem2.ImageTransparentColor = System.Drawing.Color.Black;
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(173, 22);
            this.toolStripMenuItem2.Text = "&Index";
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem3.Image")));
            this.toolStripMenuItem3.ImageTransparentColor = System.Drawing.Color.Black;
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(173, 22);
            this.toolStripMenuItem3.Text = "&Search";
            // 
            // MainForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(792, 653);
            this.Controls.Add(this.m_dockManager);
            this.Controls.Add(this.statusBar1);
            this.Controls.Add(this.menuStripMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.Name = "FormMain";
            this.Text = "SpeedTrace Pro";
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.StatusBarPanelProfilingState)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderDescription)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderTraceFileName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderCPUTime)).EndInit();
            this.menuStripMain.ResumeLayout(false);
            this.menuStripMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// Server failure callback
        private void FaultEntry(object s)
        {
            // BeginInvoke queues FaultHandler to run on the thread that owns the form and returns
            // at once, so the calling thread never touches the controls.
            this.BeginInvoke(new EventHandler(this.FaultHandler));
        }


        /// Closes the trace server processes
        private void CheckSytem()
        {
            Process[] procs = Process.GetProcessesByName("velnotec.SpeedTrace.Server");

            foreach (Process proc in procs)
            {
                proc.Close();
            }
        }


        /// Starts the trace server
        private void StartServer()
        {
            TraceInfo("StartRemoteServer");

            // A bare file name with empty arguments; it is resolved against the current directory
            // and search path, not AppDir.
            string exeName = "velnotec.SpeedTrace.Server.exe";

            //arg
            string arg = "";
            ProcessStartInfo startInfo = new ProcessStartInfo(exeName, arg);

            //begin to start process
            try
            {
                // Success means only that the process was launched; the status message is logged
                // without waiting for the server to take its mutex.
                System.Diagnostics.Process.Start(startInfo);

                AddStatusMessage("MSG_SBS_STA");
            }
            catch (Exception ex)
            {
                // A launch failure writes a trace line and the exception, then posts the same
                // error code FaultHandler uses.
                TraceInfo("StartRemoteServer failed");
                LogException(ex);
                AddMessage("ERR_SVR_FAI");
            }
        }
        /// Server mutex name for the server port
        /// <returns></returns>
        private string GetServerMutexName()
        {
            // With the default port 20000 the name ends in '.Server.20000', so servers on
            // different ports use distinct mutexes.
            DetectPort();
            return string.Format("SpeedTrace.Server.{0}", ServerPort);
        }
        /// Waits up to 5 seconds for the server mutex
        private void WaitMutexRelease()
        {
            // Polls the server mutex in 100 ms attempts for about 5 seconds; acquiring it even
            // once means no one holds it, so it is released at once.
            Mutex mutx = new Mutex(false, GetServerMutexName());

            //begin to wait
            DateTime waitStartTime = System.DateTime.Now;
            while (true)
            {
                // The deadline is checked before each attempt, so the loop ends after roughly 5.1
                // seconds at most; a holder keeping the mutex throughout causes about 50 timed-out
                // waits.
                if ((System.DateTime.Now - waitStartTime).TotalSeconds > 5)
                    break;

                if (!mutx.WaitOne(100, false))
                    continue;

                mutx.ReleaseMutex();
                break;
            }

            // with possibility that sub process who acquired mutx is shutting down
            Thread.Sleep(1000);
        }
        /// Checks whether the server holds its mutex
        /// <returns></returns>
        private bool ServeProcessStarted()
        {
            // Opens or creates the named mutex without requesting ownership, then tries to take it
            // for 500 ms.
            Mutex mutx = new Mutex(false, GetServerMutexName());
            // A timeout means another holder owns the mutex, which is read as a running server, so
            // the result is true.
            bool result = !mutx.WaitOne(System.TimeSpan.FromMilliseconds(500), false);
            if (!result)
            {
                // Acquired means no server holds it; ownership is released immediately so this
                // probe does not block a server started afterwards.
                mutx.ReleaseMutex();
                result = false;
            }
            return result;
        }


        /// WindowMenu
        private void OnMainWindowMenuActivated(object sender, System.EventArgs e)
        {
            // Sets each View check mark from whether its window is hidden; the toggle handlers
            // below act on these marks, so they must match the windows before a toggle runs.
            this.workspaceExplorerToolStripMenuItem.Checked = (this.m_WorkspaceExplorerMenu != null) && (!this.m_windowWorkspace.IsHidden);
            this.archiveExploreToolStripMenuItem.Checked = (this.m_ArchivedResultsExplorerMenu != null) && (!m_windowOutputs.IsHidden);
            this.traceStateWindowToolStripMenuItem.Checked = (this.m_TraceStateWindowMenu != null) && (!m_windowStates.IsHidden);
            this.messagesWindowToolStripMenuItem.Checked = (this.m_MessagesWindowMenu != null) && (!m_windowMessage.IsHidden);
        }

        /// Menu->Workspace Explorer
        private void OnViewWorkspace(object sender, System.EventArgs e)
        {
            // Flips the check mark and acts on the new state: checked shows the window, unchecked
            // hides it.
            this.workspaceExplorerToolStripMenuItem.Checked = !this.workspaceExplorerToolStripMenuItem.Checked;

            if (this.workspaceExplorerToolStripMenuItem.Checked)
            {
                // A window never created is docked into the panel on the left; later calls use
                // Show without arguments to bring it back.
                if (!this.m_windowWorkspace.Created)
                {
                    this.m_windowWorkspace.Show(this.m_dockManager, DockState.DockLeft);
                }
                else
                {
                    this.m_windowWorkspace.Show();
                }
            }
            else
            {
                this.m_windowWorkspace.Hide();
            }
        }

        /// Menu->Archive Explorer
        private void OnViewOutputs(object sender, System.EventArgs e)
        {
            this.archiveExploreToolStripMenuItem.Checked = !this.archiveExploreToolStripMenuItem.Checked;

            if (this.archiveExploreToolStripMenuItem.Checked)
            {
                if (!m_windowOutputs.Created)
                {
                    m_windowOutputs.Show(this.m_dockManager, DockState.DockLeft);
                }
                else
                {
                    m_windowOutputs.Show();
                }
            }
            else
            {
                m_windowOutputs.Hide();
            }
        }

        /// Menu->Trace State Window
        private void OnViewStates(object sender, System.EventArgs e)
        {
            this.traceStateWindowToolStripMenuItem.Checked = !this.traceStateWindowToolStripMenuItem.Checked;

            if (this.traceStateWindowToolStripMenuItem.Checked)
            {
                if (!m_windowStates.Created)
                {
                    // The trace state and messages windows dock at the bottom on first show, the
                    // workspace and archive windows at the left.
                    m_windowStates.Show(this.m_dockManager, DockState.DockBottom);
                }
                else
                {
                    m_windowStates.Show();
                }
            }
            else
            {
                m_windowStates.Hide();
            }
        }

        /// Menu->Messages Window
        private void OnViewMessages(object sender, System.EventArgs e)
        {
            this.messagesWindowToolStripMenuItem.Checked = !this.messagesWindowToolStripMenuItem.Checked;

            if (this.messagesWindowToolStripMenuItem.Checked)
            {
                if (!m_windowMessage.Created)
                {
                    m_windowMessage.Show(this.m_dockManager, DockState.DockBottom);
                }
                else
                {
                    m_windowMessage.Show();
                }
            }
            else
            {
                m_windowMessage.Hide();
            }
        }

        /// Writes a trace line
        public void TraceInfo(string msgCode)
        {
            Tracer.WriteMessage(msgCode);
        }
        /// Adds a message to the messages window
        /// <example> AddMessage("ERR_FIL_NFD", filename); </example>
        public static void AddMessage(string msgCode, params object[] args)
        {
            // Static and routed through the shared messages window, so any class can post without
            // a form reference; errors go to LogError, while AddStatusMessage below uses LogInfo.
            m_windowMessage.LogError(msgCode, args);
        }
        /// Adds a status message to the messages window
        public static void AddStatusMessage(string msgCode, params object[] args)
        {
            m_windowMessage.LogInfo(msgCode, args);
        }
        /// Shows the state in the trace state window
        /// <param name="err">.</param> 
        public static void ShowState(ErrorObject err)
        {
            // ApplyState below removes an entry shown here, through the trace state window's
            // RemoveError.
            m_windowStates.ShowError(err);
        }
        /// Removes the state from the trace state window
        /// <param name="err">.</param> 
        public static void ApplyState(ErrorObject err)
        {
            m_windowStates.RemoveError(err);
        }
        /// Reset To Default Layout
        /// <param name="sender">The object.</param>
        /// <param name="e">Event argument.</param>
        private void OnResetToDefaultLayout(object sender, System.EventArgs e)
        {
            try
            {
                // The boolean result is ignored, so an incomplete default layout leaves whatever
                // the file restored; LoadConfig already catches and logs its own failures.
                LoadConfig(DefaultConfigDir);
            }
            catch (System.Exception ex)
            {
                LogException(ex);
            }
        }


        /// Finds the property pages of a project
        /// <param name="project"></param>
        /// <returns></returns>
        public PropertyPagesView FindProjectView(Project project)
        {
            PropertyPagesView propertyPageView = null;
            IPluginDescriptor descriptor = null;

            // Only documents are searched, not tool windows; each is asked for its property pages
            // through IPluginDescriptor and matched on the pages' GUID.
            foreach (WeifenLuo.WinFormsUI.IDockContent document in m_dockManager.Documents)
            {
                WeifenLuo.WinFormsUI.Content content = (WeifenLuo.WinFormsUI.Content)document;
                descriptor = content as IPluginDescriptor;
                if (descriptor != null)
                {
                    propertyPageView = descriptor.PropertyPages;
                    if ((propertyPageView != null) && (propertyPageView.GUID == project.GUID))
                    {
                        // Returns the PropertyPages of the matched view rather than the matched
                        // view itself.
                        return propertyPageView.PropertyPages;
                    }
                }
            }
            // No document matched.
            return null;
        }

        /// Closes a project view
        /// <param name="project"></param>
        public void CloseView(PropertyPagesView project)
        {
            if (project != null)
            {
                project.Close();
            }
        }


        /// Shows and activates a project view
        /// <param name="project"></param>
        public void ActivateView(PropertyPagesView project)
        {
            if (project == null)
            {
                // A null view is rejected with ArgumentException, unlike CloseView, which ignores
                // null.
                throw new System.ArgumentException("no view");
            }

            if (!project.IsHidden)
            {
                project.Activate();
            }
            else
            {
                // A hidden view is shown into the dock panel before activation.
                project.Show(m_dockManager);
                project.Activate();
            }
            // The workspace window is activated last, so it ends as the active pane after the view
            // is brought forward.
            m_windowWorkspace.Activate();
        }

        /// Shows the view of a project, creating it when none exists
        /// <param name="project"></param>
        public PropertyPagesView OpenProjectView(Project project)
        {
            PropertyPagesView newView;

            foreach (WeifenLuo.WinFormsUI.IDockContent traceEngineInfo in m_dockManager.Documents)
            {
                WeifenLuo.WinFormsUI.Content content = (WeifenLuo.WinFormsUI.Content)traceEngineInfo;
                IPluginDescriptor descriptor = content as IPluginDescriptor;
                PropertyPagesView propertyPageView = null;

                if (descriptor != null)
                {
                    propertyPageView = descriptor.PropertyPages;
                }

                // Short-circuiting keeps descriptor.GUID from being read when no descriptor
                // exists; matching here uses the descriptor's GUID, whereas FindProjectView
                // compares the pages' GUID.
                if ((propertyPageView == null) || (descriptor.GUID != project.GUID))
                    continue;

                if (!((WeifenLuo.WinFormsUI.DockContent)content).IsHidden)
                {
                    ((WeifenLuo.WinFormsUI.DockContent)content).Activate();
                    this.m_windowWorkspace.Activate();
                }
                else
                {
                    ((WeifenLuo.WinFormsUI.DockContent)content).Show();
                    ((WeifenLuo.WinFormsUI.DockContent)content).Activate();
                    m_windowWorkspace.Activate();
                }
                // An existing match is reused and returned, and the workspace window regains
                // activation in both branches.
                return propertyPageView;
            }

            // No match: a new view for the project is docked into the panel and returned.
            newView = new PropertyPagesView(project);
            newView.Show(m_dockManager);

            return newView;
        }

        /// Shows and activates the document with the given GUID
        /// <param name="projectGUID"></param>
        public PropertiesWindow ActivateDocument(string projectGUID)
        {
            PropertiesWindow project = null;

            // Searches all contents, tool windows included, for a PropertiesWindow with the given
            // GUID; ShowPanel runs before the window is shown or activated.
            foreach (WeifenLuo.WinFormsUI.Content traceEngineInfo in this.m_dockManager.Contents)
            {
                project = traceEngineInfo as PropertiesWindow;
                if ((project == null) || (project.GUID != projectGUID))
                    continue;

                project.ShowPanel();

                if (!((WeifenLuo.WinFormsUI.DockContent)traceEngineInfo).IsHidden)
                {
                    ((WeifenLuo.WinFormsUI.DockContent)traceEngineInfo).Activate();
                }
                else
                {
                    ((WeifenLuo.WinFormsUI.DockContent)traceEngineInfo).Show();
                    ((WeifenLuo.WinFormsUI.DockContent)traceEngineInfo).Activate();
                }
                return project;
            }

            // No content matched the GUID.
            return null;
        }

        /// Returns the archive explorer
        public OutputsExplorerView GetOutputsExplorer()
        {
            OutputsExplorerView outputsExplorer = null;
            // Returns the first OutputsExplorerView among the panel's contents, or null when none
            // is docked; ShowOutputItem uses the shared instance directly instead.
            foreach (WeifenLuo.WinFormsUI.Content item in this.m_dockManager.Contents)
            {
                if (item is OutputsExplorerView)
                {
                    outputsExplorer = (OutputsExplorerView)item;
                    return outputsExplorer;
                }
            }
            return outputsExplorer;
        }
        /// Adds an item to the archive explorer
        /// <param name="outputsNode"></param>
        public void ShowOutputItem(OutputNode outputsNode)
        {
            // Writes to the static archive window even when it is hidden.
            m_windowOutputs.AddConfigurationNode(outputsNode);
        }

        #endregion

        #region Help


        /// OnHelpMenu
        /// <param name="sender">The object.</param>
        /// <param name="e">Event argument.</param>
        private void OnHelpMenu(object sender, System.EventArgs e)
        {
            try
            {
                // The help items share this handler and are told apart by sender.ToString(), which
                // for a ToolStripMenuItem returns its Text; anything other than '&Index' or
                // '&Search', including the older menu's MenuItem whose ToString adds type details,
                // opens the contents.
                if (sender.ToString() == "&Index")
                {
                    System.Windows.Forms.Help.ShowHelp(this, this.m_HelpFileName, HelpNavigator.Index, "");
                }
                else if (sender.ToString() == "&Search")
                {

                    System.Windows.Forms.Help.ShowHelp(this, this.m_HelpFileName, HelpNavigator.Find, "");
                }
                else
                {
                    // The help file path was fixed in the constructor as help.chm beside the
                    // executable.
                    System.Windows.Forms.Help.ShowHelp(this, this.m_HelpFileName, "");
                }
            }
            catch (Exception pInstance)
            {
                // Help failures are logged and shown to the user instead of propagating.
                LogException(pInstance);
                MessageDialogs.ShowMessage(pInstance.Message);
            }
        }

        /// Help menu click
        /// <param name="sender">The object.</param>
        /// <param name="e">Event argument.</param>
        private void OnHelp(object sender, System.EventArgs e)
        {

        }
        /// OnHelpAbout
        /// <param name="sender">The object.</param>
        /// <param name="e">Event argument.</param>
        private void OnHelpAbout(object sender, System.EventArgs e)
        {
            AboutDlg aboutDlg = new AboutDlg();
            // Shown modally; OnAboutBox opens the same dialog from the older menu.
            aboutDlg.ShowDialog();
        }

        /// Closes SpeedTrace
        /// <param name="sender">The object.</param>
        /// <param name="e">Event argument.</param>
        private void OnClose(object sender, System.EventArgs e)
        {
            // Goes through Close so the confirmation prompt and layout save in the Closing handler
            // still run.
            this.Close();
        }

        #endregion

        #region Menu
        /// OnFileMenu
        /// <param name="sender">The object.</param>
        /// <param name="e">Event argument.</param>
        private void OnFileMenu(object sender, System.EventArgs e)
        {
        }


        /// NewGenericProject
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnAddNewGenericProject(object sender, System.EventArgs e)
        {
            // The project and trace handlers here forward to the workspace window; this form only
            // enables or disables the matching items through the setters below.
            m_windowWorkspace.CreateGenericProject();
        }

        /// AddExistingProject
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnAddExistingProject(object sender, System.EventArgs e)
        {
            m_windowWorkspace.OnAddExistingProject();
        }

        /// ActivateSelectedConfigurations
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnActivateSelectedConfigurations(object sender, System.EventArgs e)
        {
            m_windowWorkspace.ActivateSelectedProject();
        }

        /// DeactivateSelectedConfigurations
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnDeactivateSelectedConfigurations(object sender, System.EventArgs e)
        {
            // Deactivation forwards to DeactivateAllProjects, which acts on every project, whereas
            // activation works on the selected one.
            m_windowWorkspace.DeactivateAllProjects();
        }

        /// StartSelectedConfigurationsRemotely
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnStartSelectedConfigurationsRemotely(object sender, System.EventArgs e)
        {
            m_windowWorkspace.RunStartCommand();
        }

        /// StartRecording
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnStartRecording(object sender, System.EventArgs e)
        {
            m_windowWorkspace.StartRecording();
        }

        /// StopRecording
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnStopRecording(object sender, System.EventArgs e)
        {
            m_windowWorkspace.StopRecording();
        }


        /// Enables the activate menu
        /// <param name="bIsRemoteConfiguration">isRemoteConfiguration.</param>
        public void SetActivateEnabled(bool bIsRemoteConfiguration)
        {
            // These setters only toggle Enabled; all five trace items start disabled in
            // InitializeComponent until a setter is called.
            this.activateConfigurationToolStripMenuItem.Enabled = bIsRemoteConfiguration;
        }

        /// Enables the deactivate menu
        /// <param name="bIsRemoteConfiguration">isRemoteConfiguration.</param>
        public void SetDeactivateEnabled(bool bIsRemoteConfiguration)
        {
            this.deactivateProjectToolStripMenuItem.Enabled = bIsRemoteConfiguration;
        }

        /// Enables the run start command menu
        /// <param name="bIsExecuteCommand">If set to <code>true</code> execute command.</param>
        public void SetRunStartEnabled(bool bIsExecuteCommand)
        {
            this.runStartCommandToolStripMenuItem.Enabled = bIsExecuteCommand;
        }

        /// Enables the start recording menu
        /// <param name="bIsRecording">if set to <code>true</code> recording.</param>
        public void SetStartRecordingEnabled(bool bIsRecording)
        {
            this.startRecordingToolStripMenuItem.Enabled = bIsRecording;
        }

        /// Enables the stop recording menu
        /// <param name="bIsRecording">if set to <code>true</code> recording.</param>
        public void SetStopRecordingEnabled(bool bIsRecording)
        {
            this.stopRecordingToolStripMenuItem.Enabled = bIsRecording;
        }

        /// Sets the status bar text
        /// <param name="text">The text.</param>
        public void SetStatusText(string text)
        {
            // Panel 0 is the spring-sized left panel; Init writes 'Ready' there.
            this.statusBar1.Panels[0].Text = text;
        }
        #endregion

        #region Messages

        /// About box
        /// <param name="sender">The object.</param>
        /// <param name="e">Event argument.</param>
        private void OnAboutBox(object sender, System.EventArgs e)
        {
            AboutDlg aboutDlg = new AboutDlg();
            aboutDlg.ShowDialog();
        }

        /// AddNewWindowsService
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnAddNewWindowsService(object sender, System.EventArgs e)
        {
            m_windowWorkspace.CreateWindowsServiceProject();
        }

        /// AddNewASPNET
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnAddNewASPNET(object sender, System.EventArgs e)
        {
            m_windowWorkspace.CreateAspNetProject();
        }

        /// Opens the support web site
        /// <param name="sender">The object.</param>
        /// <param name="e">Event argument.</param>
        private void OnHelpSupport(object sender, System.EventArgs e)
        {
            // Hands the support address to the shell, which opens it with the default handler; the
            // online info item of the Help menu is wired here.
            System.Diagnostics.Process.Start("http://tracer.example");
        }


        #endregion
        #endregion
    }
}
