/*
 * Provides a docked tab page for editing a trace project's settings: the target process, start and
 * stop triggers, include and exclude filters, callback DLL functions, data trace and advanced
 * options. Checkbox and radio handlers enable or disable the dependent controls and re-run the
 * matching validators, which show messages through several ErrorProvider instances. Most input
 * controls raise Validated into ControlValidated, which calls UpdateModifiedState; that method
 * marks the title with an asterisk and raises Modified. The ReadOnly property disables every tab's
 * direct children and later restores the Enabled values it recorded. Browse buttons open a
 * ReflectionBrowserForm on the start command's path, and its PathCallback writes the chosen name
 * back into a text box.
 */
using System;
using System.Diagnostics;
using System.Data;
using System.Drawing;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.Threading;
using System.Reflection;
using System.ComponentModel;
using WeifenLuo.WinFormsUI;
using velnotec.ipTrace.RemoteObject;
namespace Shell
{
    [System.Runtime.InteropServices.Guid("4CB2C5AE-EA96-47a7-A738-8930C9EDE887")]
    public partial class PropertyPagesView : WeifenLuo.WinFormsUI.Content, IShutdownGuard, global::PluginContracts.IPluginDescriptor
    {
        #region definition delegates
        /// <summary>
        /// Signature of the Modified event: the view that changed and whether it now counts as
        /// modified, as computed in UpdateModifiedState.
        /// </summary>
        public delegate void ModifiedHandler(PropertyPagesView view, bool isModified);
        delegate void VoidAction();
        delegate bool ReadOnlyQuery();
        delegate void ConditionalCallback(object sender, ReadOnlyQuery query);
        delegate void TextCallback(String text);
        delegate void TreeNodeAction(TreeNode node);
        delegate void StringPairAction(String first, String second);
        delegate void TextAction(String text);
        delegate void MessageAction(String message);
        #endregion

        #region definition variables
        /// <summary>
        /// Backing delegate for ApiInvokeCallback; Dispose raises it once with the text "Closed" if
        /// anything is subscribed.
        /// </summary>
        private event velnotec.ipTrace.RemoteObject.AnimatorCallbackHandler apiInvokeCallback;

        /// <summary>
        /// Subscribing and unsubscribing lock on this instance, so handlers can be added or removed
        /// from other threads without losing an update to the delegate chain.
        /// </summary>
        public event velnotec.ipTrace.RemoteObject.AnimatorCallbackHandler ApiInvokeCallback
        {
            add
            {
                lock (this)
                {
                    this.apiInvokeCallback += value;
                }
            }
            remove
            {
                lock (this)
                {
                    this.apiInvokeCallback -= value;
                }
            }
        }
        /// <summary>
        /// Backing delegate for Modified; UpdateModifiedState invokes it after every recalculation,
        /// whether or not the state changed.
        /// </summary>
        private event ModifiedHandler modified;
        /// <summary>
        /// Add and remove lock on this instance, just as ApiInvokeCallback does.
        /// </summary>
        public event ModifiedHandler Modified
        {
            add
            {
                lock (this)
                {
                    this.modified += value;
                }
            }
            remove
            {
                lock (this)
                {
                    this.modified -= value;
                }
            }
        }

        /// <summary>
        /// Project being edited; GetPersistString, GUID and ValidateStartCommandArguments all
        /// dereference it, so it must be set before any of them runs.
        /// </summary>
        velnotec.SpeedTrace.Migration.TraceOutputV1_1.Project projectConfig = null;
        /// <summary>
        /// Second copy of the project, held next to projectConfig; setting either property triggers
        /// UpdateModifiedState.
        /// </summary>
        velnotec.SpeedTrace.Migration.TraceOutputV1_1.Project projectConfigOrig = null;
        MainMenu mainMenu;
        ImageList imageList;
        ToolBarButton toolBarButtonDeactivate;
        System.ComponentModel.IContainer components = null;
        String autoConnectFilename = null;
        Boolean autoConnectSession = false;
        System.Windows.Forms.Timer timer;
        DateTime timestamp;
        Object syncRoot = new Object();
        private ContextMenu contextMenu;
        private MenuItem menuItem5;
        private RadioButton radioButtonCyclic;
        private RadioButton radioButtonOnce;
        private string initialDirectory;
        private System.Collections.ArrayList entries;
        private System.Timers.Timer refreshTimer;
        private System.Windows.Forms.ErrorProvider errorProvider;

        public static int ItemCode0 = 0;
        public static int ItemCode2 = 2;
        public static int ItemCode4 = 4;
        public static int ItemCode5 = 5;
        public static int ItemCode6 = 6;
        public static int ItemCode7 = 7;
        public static int ItemCode8 = 8;
        public static int ItemCode9 = 9;
        public static int ItemCode10 = 10;
        public static int ItemCode11 = 11;
        public static int ItemCode12 = 12;
        public static int ItemCode13 = 13;
        public static int ItemCode14 = 14;
        public static int ItemCode15 = 15;
        public static int ItemCode16 = 16;
        public static int ItemCode17 = 17;
        public static int ItemCode18 = 18;
        public static int ItemCode19 = 19;
        public static int ItemCode20 = 20;
        public static int ItemCode21 = 21;
        static int itemCodeDefault = 6;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.ErrorProvider errorProvider1b;
        private System.Windows.Forms.ErrorProvider errorProvider1c;
        private string cachedText;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItemSeparator1;
        private System.Windows.Forms.MenuItem menuItemSeparator2;
        private System.Windows.Forms.MenuItem menuItemSeparator4;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItemSeparator3;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.TabControl tabControlConfiguration;
        private System.Windows.Forms.TabPage tabPageTrace;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label labelProcess;
        private System.Windows.Forms.TextBox textBoxProcess;
        private System.Windows.Forms.CheckBox checkBoxCareForProcessName;
        private System.Windows.Forms.TextBox textBoxComputer;
        private System.Windows.Forms.Label labelMachine;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.CheckBox startCommandEnabledCheck;
        private System.Windows.Forms.TextBox textBoxStartCommand;
        private System.Windows.Forms.Button buttonOpenFileDialog;
        private System.Windows.Forms.CheckBox checkBoxAutoRun;
        private System.Windows.Forms.NumericUpDown numericUpDownBufferSize;
        private System.Windows.Forms.GroupBox groupBoxTraceType;
        private System.Windows.Forms.RadioButton radioButtonTrace;
        private System.Windows.Forms.RadioButton radioButtonTraceBack;
        private System.Windows.Forms.TabPage tabPageTrigger;
        private System.Windows.Forms.TabControl tabControlStartStop;
        private System.Windows.Forms.TabPage tabPageStart;
        private System.Windows.Forms.GroupBox groupBoxTriggerActivation;
        private System.Windows.Forms.RadioButton radioButtonManually;
        private System.Windows.Forms.RadioButton radioButtonAutomatically;
        private System.Windows.Forms.GroupBox groupBoxStartEvent;
        private System.Windows.Forms.Button buttonReflection2;
        private System.Windows.Forms.Button buttonReflection1;
        private System.Windows.Forms.NumericUpDown numericUpDownNumberOfCallsStart;
        private System.Windows.Forms.CheckBox checkBoxParentMethodStartEnabled;
        private System.Windows.Forms.Label lbParentMethod;
        private System.Windows.Forms.TextBox textBoxParentMethodStart;
        private System.Windows.Forms.Label lbMethod;
        private System.Windows.Forms.TextBox textBoxMethodCallStart;
        private System.Windows.Forms.Label lbNumberOfCalls;
        private System.Windows.Forms.Label lbRecordingStartDelay;
        private System.Windows.Forms.NumericUpDown numericUpDownPostDelayStart;
        private System.Windows.Forms.ComboBox comboBoxPostDelayStart;
        private System.Windows.Forms.ComboBox comboBoxStartDelay;
        private System.Windows.Forms.NumericUpDown numericUpDownDelayStart;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TabPage tabPageStop;
        private System.Windows.Forms.CheckBox checkBoxRecordingStopDelayEnabled;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.CheckBox checkBoxCyclicTrace;
        private System.Windows.Forms.GroupBox groupBoxCallStackStop;
        private System.Windows.Forms.Button buttonReflection4;
        private System.Windows.Forms.NumericUpDown numericUpDownNumberOfReturnsStop;
        private System.Windows.Forms.CheckBox checkBoxParentMethodStopEnabled;
        private System.Windows.Forms.Label lbParentMethodStop;
        private System.Windows.Forms.TextBox textBoxParentMethodStop;
        private System.Windows.Forms.Label lbMethodStop;
        private System.Windows.Forms.TextBox textBoxMethodCallStop;
        private System.Windows.Forms.Label lbNumberOfReturnsStop;
        private System.Windows.Forms.Button buttonReflection3;
        private System.Windows.Forms.ComboBox comboBoxStopDelay;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.NumericUpDown numericUpDownPostDelayStop;
        private System.Windows.Forms.TabPage tabPageFilter;
        private System.Windows.Forms.TabControl tabControl2;
        private System.Windows.Forms.TabPage tabPageInclude;
        private System.Windows.Forms.Button buttonAddInclude;
        private System.Windows.Forms.CheckBox checkBoxEnableIncludeList;
        private System.Windows.Forms.RichTextBox richTextBoxIncludeList;
        private System.Windows.Forms.TabPage tabPageExclude;
        private System.Windows.Forms.Button buttonAddExclude;
        private System.Windows.Forms.CheckBox checkBoxEnableExcludeList;
        private System.Windows.Forms.CheckBox checkBoxExcludeDotNetRuntime;
        private System.Windows.Forms.RichTextBox richTextBoxExcludeList;
        private System.Windows.Forms.TabPage tabPageCallbackAPI;
        private System.Windows.Forms.GroupBox groupBoxTraceFunctionCallback;
        private System.Windows.Forms.CheckBox checkBoxEnableStopTraceCallback;
        private System.Windows.Forms.Button buttonReflectionStopTraceFunction;
        private System.Windows.Forms.TextBox textBoxStopTraceCallback;
        private System.Windows.Forms.CheckBox checkBoxEnableStartTraceCallback;
        private System.Windows.Forms.Button buttonReflectionStartTraceFunction;
        private System.Windows.Forms.TextBox textBoxStartTraceCallback;
        private System.Windows.Forms.GroupBox groupBoxEnterLeaveCallback;
        private System.Windows.Forms.CheckBox checkBoxEnableMethodLeaveCallback;
        private System.Windows.Forms.Button buttonReflectionLeaveFunction;
        private System.Windows.Forms.TextBox textBoxMethodLeaveCallback;
        private System.Windows.Forms.CheckBox checkBoxEnableMethodEnterCallback;
        private System.Windows.Forms.Button buttonReflectionEnterFunction;
        private System.Windows.Forms.TextBox textBoxMethodEnterCallback;
        private System.Windows.Forms.GroupBox groupBoxDllToBeCalled;
        private System.Windows.Forms.Button buttonFileDialogDLL;
        private System.Windows.Forms.TextBox textBoxDllToBeCalled;
        private System.Windows.Forms.GroupBox groupBoxTriggerFunctionCallback;
        private System.Windows.Forms.CheckBox checkBoxEnableStopTriggerCallback;
        private System.Windows.Forms.Button buttonReflectionStopFunction;
        private System.Windows.Forms.TextBox textBoxStopTriggerCallback;
        private System.Windows.Forms.CheckBox checkBoxEnableStartTriggerCallback;
        private System.Windows.Forms.Button buttonReflectionStartFunction;
        private System.Windows.Forms.TextBox textBoxStartTriggerCallback;
        private System.Windows.Forms.TabPage tabPageAdvanced;
        private System.Windows.Forms.CheckBox checkBoxUseCallbackReturnValue;
        private System.Windows.Forms.CheckBox checkBoxDisableInlining;
        private System.Windows.Forms.CheckBox checkBoxTraceUnmanagedCalls;
        private System.Windows.Forms.CheckBox checkBoxFilterPermanent;
        private System.Windows.Forms.TabPage tabPageDebug;
        private System.Windows.Forms.Button buttonCallbackTest;
        private System.Windows.Forms.TabPage tabPageDatatrace;
        private System.Windows.Forms.CheckBox checkBoxAccessReturnValue;
        private System.Windows.Forms.CheckBox checkBoxAccessArguments;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxStartCommandArguments;
        private System.Windows.Forms.CheckBox checkBoxFocusOnStartTriggerThread;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox textBoxMaxTraceStringLength;
        private System.Windows.Forms.ErrorProvider errorProvider2;
        private System.Windows.Forms.ErrorProvider errorProvider3;
        private System.Windows.Forms.CheckBox checkBoxTriggerMethodCall;
        private System.Windows.Forms.CheckBox checkBoxTriggerStopEnabled;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.CheckBox checkBoxDisableThreadNotification;
        private System.Windows.Forms.NumericUpDown numericUpDownGlobalMemorySize;
        private System.Windows.Forms.Label label4;
        String[] cachedLines = null;
        Boolean readOnly = false;
        /// <summary>
        /// Remembers each child control's Enabled value from the moment SetChildControlsEnabled
        /// disabled it, so re-enabling can restore it. Keys are the controls themselves, and
        /// entries are overwritten, never removed.
        /// </summary>
        private Dictionary<Control, Boolean> savedEnabledStates = new Dictionary<Control, Boolean>();
        #endregion

        /// <summary>
        /// The setter also recomputes the modified marker and raises Modified, so assigning a
        /// project refreshes the title right away.
        /// </summary>
        public velnotec.SpeedTrace.Migration.TraceOutputV1_1.Project ProjectConfig
        {
            get { return projectConfig; }
            set { projectConfig = value; UpdateModifiedState(); }
        }

        /// <summary>
        /// Like ProjectConfig, assigning this recomputes the modified state immediately.
        /// </summary>
        public velnotec.SpeedTrace.Migration.TraceOutputV1_1.Project ProjectConfigOrig
        {
            get { return projectConfigOrig; }
            set { projectConfigOrig = value; UpdateModifiedState(); }
        }

        /// <summary>
        /// Builds the string the docking base class stores for this content: the full type name, a
        /// comma, then the project GUID, e.g. "Shell.PropertyPagesView,&lt;guid&gt;". Throws if
        /// projectConfig is null.
        /// </summary>
        protected override string GetPersistString()
        {
            return this.GetType().ToString() + "," + projectConfig.GUID.ToString();
        }

        /// <summary>
        /// Blocks shutdown (returns false) whenever zz() returns true, and allows it otherwise.
        /// </summary>
        public bool IsShutDownAllowed
        {
            get
            {
                if (zz())
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Plain pass-through storage; nothing shown here reads it.
        /// </summary>
        public string AutoConnectFilename
        {
            get { return autoConnectFilename; }
            set { autoConnectFilename = value; }
        }

        /// <summary>
        /// Plain pass-through storage, like AutoConnectFilename.
        /// </summary>
        public Boolean AutoConnectSession
        {
            get { return autoConnectSession; }
            set { autoConnectSession = value; }
        }

        /// <summary>
        /// On an explicit dispose, frees the designer components under the instance lock, then
        /// tells ApiInvokeCallback subscribers "Closed". A finalizer call (disposing false) skips
        /// both and only reaches the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (this)
                {
                    if (components != null)
                        components.Dispose();
                }
                // Checked after the components are gone, so subscribers learn of the close once
                // the child components are already disposed.
                if (apiInvokeCallback != null)
                {
                    apiInvokeCallback(this, "Closed");
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Maps a unit label from the delay combo boxes to the schema enum by exact, case-sensitive
        /// string match. Any unmatched text, including null or "hours", falls through to Seconds.
        /// </summary>
        private velnotec.SpeedTrace.Migration.TraceOutputV1_1.ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEventRecordingStartDelayUnit ParseStartDelayUnit(String unit)
        {
            if (unit == "sec.")
                return velnotec.SpeedTrace.Migration.TraceOutputV1_1.ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEventRecordingStartDelayUnit.Seconds;
            if (unit == "msec.")
                return velnotec.SpeedTrace.Migration.TraceOutputV1_1.ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEventRecordingStartDelayUnit.MilliSeconds;
            if (unit == "min.")
                return velnotec.SpeedTrace.Migration.TraceOutputV1_1.ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEventRecordingStartDelayUnit.Minutes;
            // Only comboBoxPostDelayStart lists "µsec."; the start and stop delay combos offer
            // just msec., sec. and min.
            if (unit == "µsec.")
                return velnotec.SpeedTrace.Migration.TraceOutputV1_1.ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEventRecordingStartDelayUnit.MicroSeconds;
            return velnotec.SpeedTrace.Migration.TraceOutputV1_1.ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEventRecordingStartDelayUnit.Seconds;
        }

        /// <summary>
        /// Forwards text unchanged to the shared tracer on MainForm; the exception handlers below
        /// use it to record full stack traces.
        /// </summary>
        public void TraceMessage(String message)
        {
            global::Shell.MainForm.Tracer.WriteMessage(message);
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// component initialisieren
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertyPagesView));
            this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.toolBarButtonDeactivate = new System.Windows.Forms.ToolBarButton();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItemSeparator1 = new System.Windows.Forms.MenuItem();
            this.menuItemSeparator2 = new System.Windows.Forms.MenuItem();
            this.menuItemSeparator3 = new System.Windows.Forms.MenuItem();
            this.menuItemSeparator4 = new System.Windows.Forms.MenuItem();
            this.radioButtonCyclic = new System.Windows.Forms.RadioButton();
            this.radioButtonOnce = new System.Windows.Forms.RadioButton();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.textBoxParentMethodStart = new System.Windows.Forms.TextBox();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.textBoxMethodCallStart = new System.Windows.Forms.TextBox();
            this.errorProvider1b = new System.Windows.Forms.ErrorProvider(this.components);
            this.textBoxParentMethodStop = new System.Windows.Forms.TextBox();
            this.errorProvider1c = new System.Windows.Forms.ErrorProvider(this.components);
            this.textBoxMethodCallStop = new System.Windows.Forms.TextBox();
            this.tabControlConfiguration = new System.Windows.Forms.TabControl();
            this.tabPageTrace = new System.Windows.Forms.TabPage();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.labelProcess = new System.Windows.Forms.Label();
            this.textBoxProcess = new System.Windows.Forms.TextBox();
            this.checkBoxCareForProcessName = new System.Windows.Forms.CheckBox();
            this.textBoxComputer = new System.Windows.Forms.TextBox();
            this.labelMachine = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.textBoxStartCommandArguments = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.startCommandEnabledCheck = new System.Windows.Forms.CheckBox();
            this.textBoxStartCommand = new System.Windows.Forms.TextBox();
            this.buttonOpenFileDialog = new System.Windows.Forms.Button();
            this.checkBoxAutoRun = new System.Windows.Forms.CheckBox();
            this.groupBoxTraceType = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.radioButtonTrace = new System.Windows.Forms.RadioButton();
            this.numericUpDownBufferSize = new System.Windows.Forms.NumericUpDown();
            this.radioButtonTraceBack = new System.Windows.Forms.RadioButton();
            this.tabPageTrigger = new System.Windows.Forms.TabPage();
            this.tabControlStartStop = new System.Windows.Forms.TabControl();
            this.tabPageStart = new System.Windows.Forms.TabPage();
            this.groupBoxTriggerActivation = new System.Windows.Forms.GroupBox();
            this.radioButtonManually = new System.Windows.Forms.RadioButton();
            this.radioButtonAutomatically = new System.Windows.Forms.RadioButton();
            this.comboBoxStartDelay = new System.Windows.Forms.ComboBox();
            this.numericUpDownDelayStart = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.groupBoxStartEvent = new System.Windows.Forms.GroupBox();
            this.checkBoxTriggerMethodCall = new System.Windows.Forms.CheckBox();
            this.buttonReflection2 = new System.Windows.Forms.Button();
            this.buttonReflection1 = new System.Windows.Forms.Button();
            this.numericUpDownNumberOfCallsStart = new System.Windows.Forms.NumericUpDown();
            this.checkBoxParentMethodStartEnabled = new System.Windows.Forms.CheckBox();
            this.lbParentMethod = new System.Windows.Forms.Label();
            this.lbMethod = new System.Windows.Forms.Label();
            this.lbNumberOfCalls = new System.Windows.Forms.Label();
            this.lbRecordingStartDelay = new System.Windows.Forms.Label();
            this.numericUpDownPostDelayStart = new System.Windows.Forms.NumericUpDown();
            this.comboBoxPostDelayStart = new System.Windows.Forms.ComboBox();
            this.tabPageStop = new System.Windows.Forms.TabPage();
            this.checkBoxRecordingStopDelayEnabled = new System.Windows.Forms.CheckBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.checkBoxCyclicTrace = new System.Windows.Forms.CheckBox();
            this.groupBoxCallStackStop = new System.Windows.Forms.GroupBox();
            this.checkBoxTriggerStopEnabled = new System.Windows.Forms.CheckBox();
            this.buttonReflection4 = new System.Windows.Forms.Button();
            this.numericUpDownNumberOfReturnsStop = new System.Windows.Forms.NumericUpDown();
            this.checkBoxParentMethodStopEnabled = new System.Windows.Forms.CheckBox();
            this.lbParentMethodStop = new System.Windows.Forms.Label();
            this.lbMethodStop = new System.Windows.Forms.Label();
            this.lbNumberOfReturnsStop = new System.Windows.Forms.Label();
            this.buttonReflection3 = new System.Windows.Forms.Button();
            this.comboBoxStopDelay = new System.Windows.Forms.ComboBox();
            this.label16 = new System.Windows.Forms.Label();
            this.numericUpDownPostDelayStop = new System.Windows.Forms.NumericUpDown();
            this.tabPageFilter = new System.Windows.Forms.TabPage();
            this.tabControl2 = new System.Windows.Forms.TabControl();
            this.tabPageInclude = new System.Windows.Forms.TabPage();
            this.buttonAddInclude = new System.Windows.Forms.Button();
            this.checkBoxEnableIncludeList = new System.Windows.Forms.CheckBox();
            this.richTextBoxIncludeList = new System.Windows.Forms.RichTextBox();
            this.tabPageExclude = new System.Windows.Forms.TabPage();
            this.buttonAddExclude = new System.Windows.Forms.Button();
            this.checkBoxEnableExcludeList = new System.Windows.Forms.CheckBox();
            this.checkBoxExcludeDotNetRuntime = new System.Windows.Forms.CheckBox();
            this.richTextBoxExcludeList = new System.Windows.Forms.RichTextBox();
            this.tabPageCallbackAPI = new System.Windows.Forms.TabPage();
            this.buttonCallbackTest = new System.Windows.Forms.Button();
            this.groupBoxTraceFunctionCallback = new System.Windows.Forms.GroupBox();
            this.checkBoxEnableStopTraceCallback = new System.Windows.Forms.CheckBox();
            this.buttonReflectionStopTraceFunction = new System.Windows.Forms.Button();
            this.textBoxStopTraceCallback = new System.Windows.Forms.TextBox();
            this.checkBoxEnableStartTraceCallback = new System.Windows.Forms.CheckBox();
            this.buttonReflectionStartTraceFunction = new System.Windows.Forms.Button();
            this.textBoxStartTraceCallback = new System.Windows.Forms.TextBox();
            this.groupBoxEnterLeaveCallback = new System.Windows.Forms.GroupBox();
            this.checkBoxEnableMethodLeaveCallback = new System.Windows.Forms.CheckBox();
            this.buttonReflectionLeaveFunction = new System.Windows.Forms.Button();
            this.textBoxMethodLeaveCallback = new System.Windows.Forms.TextBox();
            this.checkBoxEnableMethodEnterCallback = new System.Windows.Forms.CheckBox();
            this.buttonReflectionEnterFunction = new System.Windows.Forms.Button();
            this.textBoxMethodEnterCallback = new System.Windows.Forms.TextBox();
            this.groupBoxDllToBeCalled = new System.Windows.Forms.GroupBox();
            this.buttonFileDialogDLL = new System.Windows.Forms.Button();
            this.textBoxDllToBeCalled = new System.Windows.Forms.TextBox();
            this.groupBoxTriggerFunctionCallback = new System.Windows.Forms.GroupBox();
            this.checkBoxEnableStopTriggerCallback = new System.Windows.Forms.CheckBox();
            this.buttonReflectionStopFunction = new System.Windows.Forms.Button();
            this.textBoxStopTriggerCallback = new System.Windows.Forms.TextBox();
            this.checkBoxEnableStartTriggerCallback = new System.Windows.Forms.CheckBox();
            this.buttonReflectionStartFunction = new System.Windows.Forms.Button();
            this.textBoxStartTriggerCallback = new System.Windows.Forms.TextBox();
            this.tabPageDatatrace = new System.Windows.Forms.TabPage();
            this.textBoxMaxTraceStringLength = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.checkBoxAccessReturnValue = new System.Windows.Forms.CheckBox();
            this.checkBoxAccessArguments = new System.Windows.Forms.CheckBox();
            this.tabPageAdvanced = new System.Windows.Forms.TabPage();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.numericUpDownGlobalMemorySize = new System.Windows.Forms.NumericUpDown();
            this.checkBoxDisableThreadNotification = new System.Windows.Forms.CheckBox();
            this.checkBoxDisableInlining = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.checkBoxFocusOnStartTriggerThread = new System.Windows.Forms.CheckBox();
            this.checkBoxTraceUnmanagedCalls = new System.Windows.Forms.CheckBox();
            this.checkBoxUseCallbackReturnValue = new System.Windows.Forms.CheckBox();
            this.checkBoxFilterPermanent = new System.Windows.Forms.CheckBox();
            this.tabPageDebug = new System.Windows.Forms.TabPage();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.errorProvider2 = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProvider3 = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1b)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1c)).BeginInit();
            this.tabControlConfiguration.SuspendLayout();
            this.tabPageTrace.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBoxTraceType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBufferSize)).BeginInit();
            this.tabPageTrigger.SuspendLayout();
            this.tabControlStartStop.SuspendLayout();
            this.tabPageStart.SuspendLayout();
            this.groupBoxTriggerActivation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDelayStart)).BeginInit();
            this.groupBoxStartEvent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumberOfCallsStart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPostDelayStart)).BeginInit();
            this.tabPageStop.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBoxCallStackStop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumberOfReturnsStop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPostDelayStop)).BeginInit();
            this.tabPageFilter.SuspendLayout();
            this.tabControl2.SuspendLayout();
            this.tabPageInclude.SuspendLayout();
            this.tabPageExclude.SuspendLayout();
            this.tabPageCallbackAPI.SuspendLayout();
            this.groupBoxTraceFunctionCallback.SuspendLayout();
            this.groupBoxEnterLeaveCallback.SuspendLayout();
            this.groupBoxDllToBeCalled.SuspendLayout();
            this.groupBoxTriggerFunctionCallback.SuspendLayout();
            this.tabPageDatatrace.SuspendLayout();
            this.tabPageAdvanced.SuspendLayout();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGlobalMemorySize)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider3)).BeginInit();
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // toolBarButtonDeactivate
            // 
            this.toolBarButtonDeactivate.Name = "toolBarButtonDeactivate";
            // 
            // menuItem1
            // 
            this.menuItem1.Index = -1;
            this.menuItem1.Text = "";
            // 
            // menuItem2
            // 
            this.menuItem2.Index = -1;
            this.menuItem2.Text = "";
            // 
            // menuItem3
            // 
            this.menuItem3.Index = -1;
            this.menuItem3.Text = "";
            // 
            // menuItem4
            // 
            this.menuItem4.Index = -1;
            this.menuItem4.Text = "";
            // 
            // menuItem5
            // 
            this.menuItem5.Index = -1;
            this.menuItem5.Text = "";
            // 
            // menuItemSeparator1
            // 
            this.menuItemSeparator1.Index = -1;
            this.menuItemSeparator1.Text = "-";
            // 
            // menuItemSeparator2
            // 
            this.menuItemSeparator2.Index = -1;
            this.menuItemSeparator2.Text = "-";
            // 
            // menuItemSeparator3
            // 
            this.menuItemSeparator3.Index = -1;
            this.menuItemSeparator3.Text = "-";
            // 
            // menuItemSeparator4
            // 
            this.menuItemSeparator4.Index = -1;
            this.menuItemSeparator4.Text = "-";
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
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // textBoxParentMethodStart
            // 
            this.textBoxParentMethodStart.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.errorProvider.SetError(this.textBoxParentMethodStart, "required !");
            this.textBoxParentMethodStart.Location = new System.Drawing.Point(144, 67);
            this.textBoxParentMethodStart.Name = "textBoxParentMethodStart";
            this.textBoxParentMethodStart.Size = new System.Drawing.Size(367, 20);
            this.textBoxParentMethodStart.TabIndex = 126;
            this.textBoxParentMethodStart.WordWrap = false;
            this.textBoxParentMethodStart.Validated += new EventHandler(ControlValidated);
            this.textBoxParentMethodStart.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateParentMethodStart);
            this.textBoxParentMethodStart.TextChanged += new System.EventHandler(this.ParentMethodStartTextChanged);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // textBoxMethodCallStart
            // 
            this.textBoxMethodCallStart.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.errorProvider1.SetError(this.textBoxMethodCallStart, "required !");
            this.textBoxMethodCallStart.Location = new System.Drawing.Point(144, 92);
            this.textBoxMethodCallStart.Name = "textBoxMethodCallStart";
            this.textBoxMethodCallStart.Size = new System.Drawing.Size(367, 20);
            this.textBoxMethodCallStart.TabIndex = 127;
            this.textBoxMethodCallStart.WordWrap = false;
            this.textBoxMethodCallStart.Validated += new EventHandler(ControlValidated);
            this.textBoxMethodCallStart.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateMethodCallStart);
            this.textBoxMethodCallStart.TextChanged += new System.EventHandler(this.MethodCallStartTextChanged);
            // 
            // errorProvider1b
            // 
            this.errorProvider1b.ContainerControl = this;
            // 
            // textBoxParentMethodStop
            // 
            this.textBoxParentMethodStop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.errorProvider1b.SetError(this.textBoxParentMethodStop, "required !");
            this.textBoxParentMethodStop.Location = new System.Drawing.Point(146, 59);
            this.textBoxParentMethodStop.Name = "textBoxParentMethodStop";
            this.textBoxParentMethodStop.Size = new System.Drawing.Size(387, 20);
            this.textBoxParentMethodStop.TabIndex = 126;
            this.textBoxParentMethodStop.WordWrap = false;
            this.textBoxParentMethodStop.Validated += new EventHandler(ControlValidated);
            this.textBoxParentMethodStop.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateParentMethodStop);
            this.textBoxParentMethodStop.TextChanged += new System.EventHandler(this.ParentMethodStopTextChanged);
            // 
            // errorProvider1c
            // 
            this.errorProvider1c.ContainerControl = this;
            // 
            // textBoxMethodCallStop
            // 
            this.textBoxMethodCallStop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.errorProvider1c.SetError(this.textBoxMethodCallStop, "required !");
            this.textBoxMethodCallStop.Location = new System.Drawing.Point(146, 91);
            this.textBoxMethodCallStop.Name = "textBoxMethodCallStop";
            this.textBoxMethodCallStop.Size = new System.Drawing.Size(387, 20);
            this.textBoxMethodCallStop.TabIndex = 127;
            this.textBoxMethodCallStop.WordWrap = false;
            this.textBoxMethodCallStop.Validated += new EventHandler(ControlValidated);
            this.textBoxMethodCallStop.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateMethodCallStop);
            this.textBoxMethodCallStop.TextChanged += new System.EventHandler(this.MethodCallStopTextChanged);
            // 
            // tabControlConfiguration
            // 
            this.tabControlConfiguration.Controls.Add(this.tabPageTrace);
            this.tabControlConfiguration.Controls.Add(this.tabPageTrigger);
            this.tabControlConfiguration.Controls.Add(this.tabPageFilter);
            this.tabControlConfiguration.Controls.Add(this.tabPageCallbackAPI);
            this.tabControlConfiguration.Controls.Add(this.tabPageDatatrace);
            this.tabControlConfiguration.Controls.Add(this.tabPageAdvanced);
            this.tabControlConfiguration.Cursor = System.Windows.Forms.Cursors.Default;
            this.tabControlConfiguration.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlConfiguration.ItemSize = new System.Drawing.Size(100, 18);
            this.tabControlConfiguration.Location = new System.Drawing.Point(0, 0);
            this.tabControlConfiguration.Multiline = true;
            this.tabControlConfiguration.Name = "tabControlConfiguration";
            this.tabControlConfiguration.SelectedIndex = 0;
            this.tabControlConfiguration.Size = new System.Drawing.Size(664, 533);
            this.tabControlConfiguration.TabIndex = 0;
            this.tabControlConfiguration.Validated += new EventHandler(ControlValidated);
            // 
            // tabPageTrace
            // 
            this.tabPageTrace.AutoScroll = true;
            this.tabPageTrace.Controls.Add(this.groupBox3);
            this.tabPageTrace.Controls.Add(this.groupBox1);
            this.tabPageTrace.Controls.Add(this.groupBoxTraceType);
            this.tabPageTrace.Location = new System.Drawing.Point(4, 22);
            this.tabPageTrace.Name = "tabPageTrace";
            this.tabPageTrace.Size = new System.Drawing.Size(656, 507);
            this.tabPageTrace.TabIndex = 0;
            this.tabPageTrace.Text = "General";
            this.tabPageTrace.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.labelProcess);
            this.groupBox3.Controls.Add(this.textBoxProcess);
            this.groupBox3.Controls.Add(this.checkBoxCareForProcessName);
            this.groupBox3.Controls.Add(this.textBoxComputer);
            this.groupBox3.Controls.Add(this.labelMachine);
            this.groupBox3.Location = new System.Drawing.Point(32, 168);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(327, 89);
            this.groupBox3.TabIndex = 125;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Target:";
            this.groupBox3.UseCompatibleTextRendering = true;
            // 
            // labelProcess
            // 
            this.labelProcess.Location = new System.Drawing.Point(25, 59);
            this.labelProcess.Name = "labelProcess";
            this.labelProcess.Size = new System.Drawing.Size(53, 17);
            this.labelProcess.TabIndex = 2;
            this.labelProcess.Text = "Process:";
            // 
            // textBoxProcess
            // 
            this.textBoxProcess.Location = new System.Drawing.Point(114, 58);
            this.textBoxProcess.Name = "textBoxProcess";
            this.textBoxProcess.Size = new System.Drawing.Size(176, 20);
            this.textBoxProcess.TabIndex = 6;
            this.textBoxProcess.WordWrap = false;
            this.textBoxProcess.Validated += new EventHandler(ControlValidated);
            // 
            // checkBoxCareForProcessName
            // 
            this.checkBoxCareForProcessName.Location = new System.Drawing.Point(298, 56);
            this.checkBoxCareForProcessName.Name = "checkBoxCareForProcessName";
            this.checkBoxCareForProcessName.Size = new System.Drawing.Size(16, 24);
            this.checkBoxCareForProcessName.TabIndex = 7;
            this.checkBoxCareForProcessName.UseVisualStyleBackColor = true;
            this.checkBoxCareForProcessName.Validated += new EventHandler(ControlValidated);
            this.checkBoxCareForProcessName.CheckedChanged += new System.EventHandler(this.CareForProcessNameCheckedChanged);
            // 
            // textBoxComputer
            // 
            this.textBoxComputer.Location = new System.Drawing.Point(114, 21);
            this.textBoxComputer.Name = "textBoxComputer";
            this.textBoxComputer.Size = new System.Drawing.Size(174, 20);
            this.textBoxComputer.TabIndex = 5;
            this.textBoxComputer.WordWrap = false;
            this.textBoxComputer.Validated += new EventHandler(ControlValidated);
            // 
            // labelMachine
            // 
            this.labelMachine.Location = new System.Drawing.Point(24, 24);
            this.labelMachine.Name = "labelMachine";
            this.labelMachine.Size = new System.Drawing.Size(62, 17);
            this.labelMachine.TabIndex = 0;
            this.labelMachine.Text = "Computer:";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.textBoxStartCommandArguments);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.startCommandEnabledCheck);
            this.groupBox1.Controls.Add(this.textBoxStartCommand);
            this.groupBox1.Controls.Add(this.buttonOpenFileDialog);
            this.groupBox1.Controls.Add(this.checkBoxAutoRun);
            this.groupBox1.Location = new System.Drawing.Point(32, 22);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(616, 127);
            this.groupBox1.TabIndex = 124;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "                                                                   ";
            this.groupBox1.UseCompatibleTextRendering = true;
            // 
            // textBoxStartCommandArguments
            // 
            this.textBoxStartCommandArguments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)  
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxStartCommandArguments.Location = new System.Drawing.Point(114, 72);
            this.textBoxStartCommandArguments.Name = "textBoxStartCommand_Arguments";
            this.textBoxStartCommandArguments.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.textBoxStartCommandArguments.Size = new System.Drawing.Size(465, 20);
            this.textBoxStartCommandArguments.TabIndex = 116;
            this.textBoxStartCommandArguments.WordWrap = false;
            this.textBoxStartCommandArguments.Validated += new EventHandler(ControlValidated);
            this.textBoxStartCommandArguments.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateStartCommandArguments);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(25, 74);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(60, 13);
            this.label2.TabIndex = 115;
            this.label2.Text = "Arguments:";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(25, 38);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(57, 23);
            this.label1.TabIndex = 114;
            this.label1.Text = "Location:";
            // 
            // startCommandEnabledCheck
            // 
            this.startCommandEnabledCheck.Location = new System.Drawing.Point(11, -8);
            this.startCommandEnabledCheck.Margin = new System.Windows.Forms.Padding(0);
            this.startCommandEnabledCheck.Name = "StartCommandEnabled";
            this.startCommandEnabledCheck.Size = new System.Drawing.Size(250, 30);
            this.startCommandEnabledCheck.TabIndex = 1;
            this.startCommandEnabledCheck.Text = "Use Pre-Operational Start Command:";
            this.startCommandEnabledCheck.UseCompatibleTextRendering = true;
            this.startCommandEnabledCheck.UseVisualStyleBackColor = true;
            this.startCommandEnabledCheck.Validated += new EventHandler(ControlValidated);
            this.startCommandEnabledCheck.CheckedChanged += new System.EventHandler(this.StartCommandEnabledCheckedChanged);
            // 
            // textBoxStartCommand
            // 
            this.textBoxStartCommand.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxStartCommand.Location = new System.Drawing.Point(114, 36);
            this.textBoxStartCommand.Name = "textBoxRemoteCall";
            this.textBoxStartCommand.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.textBoxStartCommand.Size = new System.Drawing.Size(465, 20);
            this.textBoxStartCommand.TabIndex = 2;
            this.textBoxStartCommand.WordWrap = false;
            this.textBoxStartCommand.Validated += new EventHandler(ControlValidated);
            this.textBoxStartCommand.TextChanged += new System.EventHandler(this.StartCommandTextChanged);
            // 
            // buttonOpenFileDialog
            // 
            this.buttonOpenFileDialog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOpenFileDialog.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonOpenFileDialog.Location = new System.Drawing.Point(582, 37);
            this.buttonOpenFileDialog.Name = "buttonOpenFileDialog";
            this.buttonOpenFileDialog.Size = new System.Drawing.Size(28, 20);
            this.buttonOpenFileDialog.TabIndex = 3;
            this.buttonOpenFileDialog.Text = "...";
            this.buttonOpenFileDialog.UseVisualStyleBackColor = true;
            this.buttonOpenFileDialog.Click += new System.EventHandler(this.BrowseStartCommand);
            // 
            // checkBoxAutoRun
            // 
            this.checkBoxAutoRun.Location = new System.Drawing.Point(114, 106);
            this.checkBoxAutoRun.Name = "checkBoxAutoRun";
            this.checkBoxAutoRun.Size = new System.Drawing.Size(80, 19);
            this.checkBoxAutoRun.TabIndex = 4;
            this.checkBoxAutoRun.Text = "Auto-Run";
            this.checkBoxAutoRun.UseVisualStyleBackColor = true;
            this.checkBoxAutoRun.Validated += new EventHandler(ControlValidated);
            // 
            // groupBoxTraceType
            // 
            this.groupBoxTraceType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxTraceType.Controls.Add(this.label3);
            this.groupBoxTraceType.Controls.Add(this.radioButtonTrace);
            this.groupBoxTraceType.Controls.Add(this.numericUpDownBufferSize);
            this.groupBoxTraceType.Controls.Add(this.radioButtonTraceBack);
            this.groupBoxTraceType.Cursor = System.Windows.Forms.Cursors.Default;
            this.groupBoxTraceType.Location = new System.Drawing.Point(32, 274);
            this.groupBoxTraceType.Name = "groupBoxTraceType";
            this.groupBoxTraceType.Size = new System.Drawing.Size(616, 92);
            this.groupBoxTraceType.TabIndex = 11;
            this.groupBoxTraceType.TabStop = false;
            this.groupBoxTraceType.Text = "Trace-Buffer:";
            this.groupBoxTraceType.UseCompatibleTextRendering = true;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(28, 32);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(79, 33);
            this.label3.TabIndex = 126;
            this.label3.Text = "Buffer-Size (KB):";
            this.label3.UseCompatibleTextRendering = true;
            // 
            // radioButtonTrace
            // 
            this.radioButtonTrace.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.radioButtonTrace.Location = new System.Drawing.Point(512, 29);
            this.radioButtonTrace.Name = "radioButtonTrace";
            this.radioButtonTrace.Size = new System.Drawing.Size(64, 20);
            this.radioButtonTrace.TabIndex = 56;
            this.radioButtonTrace.Text = "limited";
            this.radioButtonTrace.UseVisualStyleBackColor = true;
            this.radioButtonTrace.Validated += new EventHandler(ControlValidated);
            // 
            // numericUpDownBufferSize
            // 
            this.numericUpDownBufferSize.Increment = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUpDownBufferSize.Location = new System.Drawing.Point(114, 40);
            this.numericUpDownBufferSize.Maximum = new decimal(new int[] {
            1048576,
            0,
            0,
            0});
            this.numericUpDownBufferSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownBufferSize.Name = "TraceBufferSizeInKB";
            this.numericUpDownBufferSize.Size = new System.Drawing.Size(105, 20);
            this.numericUpDownBufferSize.TabIndex = 8;
            this.numericUpDownBufferSize.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownBufferSize.Validated += new EventHandler(ControlValidated);
            // 
            // radioButtonTraceBack
            // 
            this.radioButtonTraceBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.radioButtonTraceBack.Location = new System.Drawing.Point(512, 61);
            this.radioButtonTraceBack.Name = "radioButtonTraceBack";
            this.radioButtonTraceBack.Size = new System.Drawing.Size(97, 20);
            this.radioButtonTraceBack.TabIndex = 12;
            this.radioButtonTraceBack.Text = "wrap-around";
            this.radioButtonTraceBack.UseVisualStyleBackColor = true;
            this.radioButtonTraceBack.Validated += new EventHandler(ControlValidated);
            // 
            // tabPageTrigger
            // 
            this.tabPageTrigger.BackColor = System.Drawing.Color.LightSteelBlue;
            this.tabPageTrigger.Controls.Add(this.tabControlStartStop);
            this.tabPageTrigger.Location = new System.Drawing.Point(4, 22);
            this.tabPageTrigger.Name = "tabPageTrigger";
            this.tabPageTrigger.Size = new System.Drawing.Size(656, 507);
            this.tabPageTrigger.TabIndex = 2;
            this.tabPageTrigger.Text = "Trigger";
            // 
            // tabControlStartStop
            // 
            this.tabControlStartStop.Controls.Add(this.tabPageStart);
            this.tabControlStartStop.Controls.Add(this.tabPageStop);
            this.tabControlStartStop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlStartStop.ItemSize = new System.Drawing.Size(200, 19);
            this.tabControlStartStop.Location = new System.Drawing.Point(0, 0);
            this.tabControlStartStop.Name = "tabControlStartStop";
            this.tabControlStartStop.Padding = new System.Drawing.Point(60, 3);
            this.tabControlStartStop.SelectedIndex = 0;
            this.tabControlStartStop.Size = new System.Drawing.Size(656, 507);
            this.tabControlStartStop.TabIndex = 0;
            this.tabControlStartStop.Validated += new EventHandler(ControlValidated);
            // 
            // tabPageStart
            // 
            this.tabPageStart.AutoScroll = true;
            this.tabPageStart.Controls.Add(this.groupBoxTriggerActivation);
            this.tabPageStart.Controls.Add(this.groupBoxStartEvent);
            this.tabPageStart.Location = new System.Drawing.Point(4, 23);
            this.tabPageStart.Name = "tabPageStart";
            this.tabPageStart.Size = new System.Drawing.Size(648, 480);
            this.tabPageStart.TabIndex = 0;
            this.tabPageStart.Text = "Start";
            this.tabPageStart.UseVisualStyleBackColor = true;
            this.tabPageStart.Validated += new EventHandler(ControlValidated);
            // 
            // groupBoxTriggerActivation
            // 
            this.groupBoxTriggerActivation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxTriggerActivation.Controls.Add(this.radioButtonManually);
            this.groupBoxTriggerActivation.Controls.Add(this.radioButtonAutomatically);
            this.groupBoxTriggerActivation.Controls.Add(this.comboBoxStartDelay);
            this.groupBoxTriggerActivation.Controls.Add(this.numericUpDownDelayStart);
            this.groupBoxTriggerActivation.Controls.Add(this.label8);
            this.groupBoxTriggerActivation.Location = new System.Drawing.Point(32, 24);
            this.groupBoxTriggerActivation.Name = "groupBoxTriggerActivation";
            this.groupBoxTriggerActivation.Size = new System.Drawing.Size(605, 92);
            this.groupBoxTriggerActivation.TabIndex = 132;
            this.groupBoxTriggerActivation.TabStop = false;
            this.groupBoxTriggerActivation.Text = "Trigger Activation:";
            // 
            // radioButtonManually
            // 
            this.radioButtonManually.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.radioButtonManually.AutoSize = true;
            this.radioButtonManually.Location = new System.Drawing.Point(495, 26);
            this.radioButtonManually.Name = "TriggerActivation_Manually";
            this.radioButtonManually.Size = new System.Drawing.Size(67, 17);
            this.radioButtonManually.TabIndex = 1;
            this.radioButtonManually.Text = "Manually";
            this.radioButtonManually.Validated += new EventHandler(ControlValidated);
            this.radioButtonManually.CheckedChanged += new System.EventHandler(this.ManuallyCheckedChanged);
            // 
            // radioButtonAutomatically
            // 
            this.radioButtonAutomatically.AutoSize = true;
            this.radioButtonAutomatically.Location = new System.Drawing.Point(16, 26);
            this.radioButtonAutomatically.Name = "TriggerActivation_Automatically";
            this.radioButtonAutomatically.Size = new System.Drawing.Size(90, 17);
            this.radioButtonAutomatically.TabIndex = 0;
            this.radioButtonAutomatically.Text = "Automatically ";
            this.radioButtonAutomatically.Validated += new EventHandler(ControlValidated);
            this.radioButtonAutomatically.CheckedChanged += new System.EventHandler(this.AutomaticallyCheckedChanged);
            // 
            // comboBoxStartDelay
            // 
            this.comboBoxStartDelay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxStartDelay.Items.AddRange(new object[] {
            "msec.",
            "sec.",
            "min."});
            this.comboBoxStartDelay.Location = new System.Drawing.Point(176, 54);
            this.comboBoxStartDelay.Name = "comboBoxStartDelay";
            this.comboBoxStartDelay.Size = new System.Drawing.Size(64, 21);
            this.comboBoxStartDelay.TabIndex = 115;
            this.comboBoxStartDelay.Validated += new EventHandler(ControlValidated);
            // 
            // numericUpDownDelayStart
            // 
            this.numericUpDownDelayStart.DecimalPlaces = 2;
            this.numericUpDownDelayStart.Location = new System.Drawing.Point(103, 54);
            this.numericUpDownDelayStart.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this.numericUpDownDelayStart.Name = "DelayStart";
            this.numericUpDownDelayStart.Size = new System.Drawing.Size(72, 20);
            this.numericUpDownDelayStart.TabIndex = 130;
            this.numericUpDownDelayStart.Validated += new EventHandler(ControlValidated);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(15, 57);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(77, 13);
            this.label8.TabIndex = 100;
            this.label8.Text = "Wakeup Time:";
            // 
            // groupBoxStartEvent
            // 
            this.groupBoxStartEvent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxStartEvent.Controls.Add(this.checkBoxTriggerMethodCall);
            this.groupBoxStartEvent.Controls.Add(this.buttonReflection2);
            this.groupBoxStartEvent.Controls.Add(this.buttonReflection1);
            this.groupBoxStartEvent.Controls.Add(this.numericUpDownNumberOfCallsStart);
            this.groupBoxStartEvent.Controls.Add(this.checkBoxParentMethodStartEnabled);
            this.groupBoxStartEvent.Controls.Add(this.lbParentMethod);
            this.groupBoxStartEvent.Controls.Add(this.textBoxParentMethodStart);
            this.groupBoxStartEvent.Controls.Add(this.lbMethod);
            this.groupBoxStartEvent.Controls.Add(this.textBoxMethodCallStart);
            this.groupBoxStartEvent.Controls.Add(this.lbNumberOfCalls);
            this.groupBoxStartEvent.Controls.Add(this.lbRecordingStartDelay);
            this.groupBoxStartEvent.Controls.Add(this.numericUpDownPostDelayStart);
            this.groupBoxStartEvent.Controls.Add(this.comboBoxPostDelayStart);
            this.groupBoxStartEvent.Location = new System.Drawing.Point(32, 129);
            this.groupBoxStartEvent.Name = "groupBoxStartEvent";
            this.groupBoxStartEvent.Size = new System.Drawing.Size(605, 179);
            this.groupBoxStartEvent.TabIndex = 131;
            this.groupBoxStartEvent.TabStop = false;
            this.groupBoxStartEvent.Text = "Start Event:";
            this.groupBoxStartEvent.Validated += new EventHandler(ControlValidated);
            // 
            // checkBoxTriggerMethodCall
            // 
            this.checkBoxTriggerMethodCall.AutoSize = true;
            this.checkBoxTriggerMethodCall.Location = new System.Drawing.Point(17, 28);
            this.checkBoxTriggerMethodCall.Name = "checkBoxTriggerMethodCall";
            this.checkBoxTriggerMethodCall.Size = new System.Drawing.Size(118, 17);
            this.checkBoxTriggerMethodCall.TabIndex = 136;
            this.checkBoxTriggerMethodCall.Text = "Trigger Method Call";
            this.checkBoxTriggerMethodCall.UseVisualStyleBackColor = true;
            this.checkBoxTriggerMethodCall.CheckedChanged += new System.EventHandler(this.TriggerMethodCallCheckedChanged);
            // 
            // buttonReflection2
            // 
            this.buttonReflection2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonReflection2.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonReflection2.Location = new System.Drawing.Point(572, 92);
            this.buttonReflection2.Name = "buttonReflection2";
            this.buttonReflection2.Size = new System.Drawing.Size(28, 22);
            this.buttonReflection2.TabIndex = 135;
            this.buttonReflection2.Text = "...";
            this.buttonReflection2.Click += new System.EventHandler(this.BrowseMethodCallStart);
            // 
            // buttonReflection1
            // 
            this.buttonReflection1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonReflection1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonReflection1.Location = new System.Drawing.Point(571, 67);
            this.buttonReflection1.Name = "buttonReflection1";
            this.buttonReflection1.Size = new System.Drawing.Size(29, 22);
            this.buttonReflection1.TabIndex = 134;
            this.buttonReflection1.Text = "...";
            this.buttonReflection1.Click += new System.EventHandler(this.BrowseParentMethodStart);
            // 
            // numericUpDownNumberOfCallsStart
            // 
            this.numericUpDownNumberOfCallsStart.Location = new System.Drawing.Point(144, 119);
            this.numericUpDownNumberOfCallsStart.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this.numericUpDownNumberOfCallsStart.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownNumberOfCallsStart.Name = "NumberOfCallsStart";
            this.numericUpDownNumberOfCallsStart.Size = new System.Drawing.Size(72, 20);
            this.numericUpDownNumberOfCallsStart.TabIndex = 129;
            this.numericUpDownNumberOfCallsStart.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownNumberOfCallsStart.Validated += new EventHandler(ControlValidated);
            // 
            // checkBoxParentMethodStartEnabled
            // 
            this.checkBoxParentMethodStartEnabled.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxParentMethodStartEnabled.Location = new System.Drawing.Point(539, 67);
            this.checkBoxParentMethodStartEnabled.Name = "checkBoxParentMethodStartEnabled";
            this.checkBoxParentMethodStartEnabled.Size = new System.Drawing.Size(20, 24);
            this.checkBoxParentMethodStartEnabled.TabIndex = 128;
            this.checkBoxParentMethodStartEnabled.Validated += new EventHandler(ControlValidated);
            this.checkBoxParentMethodStartEnabled.CheckedChanged += new System.EventHandler(this.ParentMethodStartEnabledCheckedChanged);
            // 
            // lbParentMethod
            // 
            this.lbParentMethod.AutoSize = true;
            this.lbParentMethod.Location = new System.Drawing.Point(16, 70);
            this.lbParentMethod.Name = "lbParentMethod";
            this.lbParentMethod.Size = new System.Drawing.Size(80, 13);
            this.lbParentMethod.TabIndex = 111;
            this.lbParentMethod.Text = "Parent Method:";
            // 
            // lbMethod
            // 
            this.lbMethod.AutoSize = true;
            this.lbMethod.Location = new System.Drawing.Point(16, 96);
            this.lbMethod.Name = "lbMethod";
            this.lbMethod.Size = new System.Drawing.Size(46, 13);
            this.lbMethod.TabIndex = 113;
            this.lbMethod.Text = "Method:";
            // 
            // lbNumberOfCalls
            // 
            this.lbNumberOfCalls.AutoSize = true;
            this.lbNumberOfCalls.Location = new System.Drawing.Point(16, 122);
            this.lbNumberOfCalls.Name = "lbNumberOfCalls";
            this.lbNumberOfCalls.Size = new System.Drawing.Size(84, 13);
            this.lbNumberOfCalls.TabIndex = 118;
            this.lbNumberOfCalls.Text = "Number of Calls:";
            // 
            // lbRecordingStartDelay
            // 
            this.lbRecordingStartDelay.AutoSize = true;
            this.lbRecordingStartDelay.Location = new System.Drawing.Point(16, 148);
            this.lbRecordingStartDelay.Name = "lbRecordingStartDelay";
            this.lbRecordingStartDelay.Size = new System.Drawing.Size(114, 13);
            this.lbRecordingStartDelay.TabIndex = 112;
            this.lbRecordingStartDelay.Text = "Recording Start Delay:";
            // 
            // numericUpDownPostDelayStart
            // 
            this.numericUpDownPostDelayStart.DecimalPlaces = 2;
            this.numericUpDownPostDelayStart.Location = new System.Drawing.Point(144, 146);
            this.numericUpDownPostDelayStart.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this.numericUpDownPostDelayStart.Name = "PostDelayStart";
            this.numericUpDownPostDelayStart.Size = new System.Drawing.Size(72, 20);
            this.numericUpDownPostDelayStart.TabIndex = 133;
            this.numericUpDownPostDelayStart.Value = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownPostDelayStart.Validated += new EventHandler(ControlValidated);
            // 
            // comboBoxPostDelayStart
            // 
            this.comboBoxPostDelayStart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPostDelayStart.Items.AddRange(new object[] {
            "µsec.",
            "msec.",
            "sec.",
            "min."});
            this.comboBoxPostDelayStart.Location = new System.Drawing.Point(222, 146);
            this.comboBoxPostDelayStart.Name = "comboBoxPostDelayStart";
            this.comboBoxPostDelayStart.Size = new System.Drawing.Size(64, 21);
            this.comboBoxPostDelayStart.TabIndex = 120;
            this.comboBoxPostDelayStart.Validated += new EventHandler(ControlValidated);
            // 
            // tabPageStop
            // 
            this.tabPageStop.AutoScroll = true;
            this.tabPageStop.Controls.Add(this.checkBoxRecordingStopDelayEnabled);
            this.tabPageStop.Controls.Add(this.groupBox6);
            this.tabPageStop.Controls.Add(this.groupBoxCallStackStop);
            this.tabPageStop.Controls.Add(this.comboBoxStopDelay);
            this.tabPageStop.Controls.Add(this.label16);
            this.tabPageStop.Controls.Add(this.numericUpDownPostDelayStop);
            this.tabPageStop.Location = new System.Drawing.Point(4, 23);
            this.tabPageStop.Name = "tabPageStop";
            this.tabPageStop.Size = new System.Drawing.Size(648, 480);
            this.tabPageStop.TabIndex = 1;
            this.tabPageStop.Text = "Stop";
            this.tabPageStop.UseVisualStyleBackColor = true;
            // 
            // checkBoxRecordingStopDelayEnabled
            // 
            this.checkBoxRecordingStopDelayEnabled.Location = new System.Drawing.Point(316, 194);
            this.checkBoxRecordingStopDelayEnabled.Name = "RecordingStopDelayEnabled";
            this.checkBoxRecordingStopDelayEnabled.Size = new System.Drawing.Size(15, 24);
            this.checkBoxRecordingStopDelayEnabled.TabIndex = 135;
            this.checkBoxRecordingStopDelayEnabled.Validated += new EventHandler(ControlValidated);
            this.checkBoxRecordingStopDelayEnabled.CheckedChanged += new System.EventHandler(this.RecordingStopDelayEnabledCheckedChanged);
            // 
            // groupBox6
            // 
            this.groupBox6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)  
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox6.Controls.Add(this.checkBoxCyclicTrace);
            this.groupBox6.Location = new System.Drawing.Point(24, 237);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(609, 56);
            this.groupBox6.TabIndex = 132;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Post-\'Recording Stopped\'-Operation:";
            // 
            // checkBoxCyclicTrace
            // 
            this.checkBoxCyclicTrace.AutoSize = true;
            this.checkBoxCyclicTrace.Location = new System.Drawing.Point(9, 21);
            this.checkBoxCyclicTrace.Name = "CyclicTrace";
            this.checkBoxCyclicTrace.Size = new System.Drawing.Size(176, 17);
            this.checkBoxCyclicTrace.TabIndex = 131;
            this.checkBoxCyclicTrace.Text = "Cyclic (Reactivate Start Trigger)";
            this.checkBoxCyclicTrace.Validated += new EventHandler(ControlValidated);
            // 
            // groupBoxCallStackStop
            // 
            this.groupBoxCallStackStop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)   
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxCallStackStop.Controls.Add(this.checkBoxTriggerStopEnabled);
            this.groupBoxCallStackStop.Controls.Add(this.buttonReflection4);
            this.groupBoxCallStackStop.Controls.Add(this.numericUpDownNumberOfReturnsStop);
            this.groupBoxCallStackStop.Controls.Add(this.checkBoxParentMethodStopEnabled);
            this.groupBoxCallStackStop.Controls.Add(this.lbParentMethodStop);
            this.groupBoxCallStackStop.Controls.Add(this.textBoxParentMethodStop);
            this.groupBoxCallStackStop.Controls.Add(this.lbMethodStop);
            this.groupBoxCallStackStop.Controls.Add(this.textBoxMethodCallStop);
            this.groupBoxCallStackStop.Controls.Add(this.lbNumberOfReturnsStop);
            this.groupBoxCallStackStop.Controls.Add(this.buttonReflection3);
            this.groupBoxCallStackStop.Location = new System.Drawing.Point(24, 21);
            this.groupBoxCallStackStop.Name = "groupBoxCallStackStop";
            this.groupBoxCallStackStop.Size = new System.Drawing.Size(608, 155);
            this.groupBoxCallStackStop.TabIndex = 130;
            this.groupBoxCallStackStop.TabStop = false;
            this.groupBoxCallStackStop.Text = "Stop Event:";
            // 
            // checkBoxTriggerStopEnabled
            // 
            this.checkBoxTriggerStopEnabled.AutoSize = true;
            this.checkBoxTriggerStopEnabled.Location = new System.Drawing.Point(13, 24);
            this.checkBoxTriggerStopEnabled.Name = "checkBoxTriggerStopEnabled";
            this.checkBoxTriggerStopEnabled.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.checkBoxTriggerStopEnabled.Size = new System.Drawing.Size(118, 17);
            this.checkBoxTriggerStopEnabled.TabIndex = 119;
            this.checkBoxTriggerStopEnabled.Text = "Trigger Method Call";
            this.checkBoxTriggerStopEnabled.Validated += new EventHandler(ControlValidated);
            this.checkBoxTriggerStopEnabled.CheckedChanged += new System.EventHandler(this.TriggerStopEnabledCheckedChanged);
            // 
            // buttonReflection4
            // 
            this.buttonReflection4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonReflection4.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonReflection4.Location = new System.Drawing.Point(577, 90);
            this.buttonReflection4.Name = "buttonReflection4";
            this.buttonReflection4.Size = new System.Drawing.Size(27, 22);
            this.buttonReflection4.TabIndex = 137;
            this.buttonReflection4.Text = "...";
            this.buttonReflection4.Click += new System.EventHandler(this.BrowseMethodCallStop);
            // 
            // numericUpDownNumberOfReturnsStop
            // 
            this.numericUpDownNumberOfReturnsStop.Location = new System.Drawing.Point(146, 124);
            this.numericUpDownNumberOfReturnsStop.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this.numericUpDownNumberOfReturnsStop.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownNumberOfReturnsStop.Name = "NumberOfReturnsStop";
            this.numericUpDownNumberOfReturnsStop.Size = new System.Drawing.Size(72, 20);
            this.numericUpDownNumberOfReturnsStop.TabIndex = 129;
            this.numericUpDownNumberOfReturnsStop.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownNumberOfReturnsStop.Validated += new EventHandler(ControlValidated);
            // 
            // checkBoxParentMethodStopEnabled
            // 
            this.checkBoxParentMethodStopEnabled.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxParentMethodStopEnabled.Location = new System.Drawing.Point(555, 58);
            this.checkBoxParentMethodStopEnabled.Name = "checkBoxParentMethodStopEnabled";
            this.checkBoxParentMethodStopEnabled.Size = new System.Drawing.Size(16, 24);
            this.checkBoxParentMethodStopEnabled.TabIndex = 128;
            this.checkBoxParentMethodStopEnabled.Validated += new EventHandler(ControlValidated);
            this.checkBoxParentMethodStopEnabled.CheckedChanged += new System.EventHandler(this.ParentMethodStopEnabledCheckedChanged);
            // 
            // lbParentMethodStop
            // 
            this.lbParentMethodStop.AutoSize = true;
            this.lbParentMethodStop.Location = new System.Drawing.Point(10, 62);
            this.lbParentMethodStop.Name = "lbParentMethodStop";
            this.lbParentMethodStop.Size = new System.Drawing.Size(80, 13);
            this.lbParentMethodStop.TabIndex = 111;
            this.lbParentMethodStop.Text = "Parent Method:";
            // 
            // lbMethodStop
            // 
            this.lbMethodStop.AutoSize = true;
            this.lbMethodStop.Location = new System.Drawing.Point(10, 94);
            this.lbMethodStop.Name = "lbMethodStop";
            this.lbMethodStop.Size = new System.Drawing.Size(46, 13);
            this.lbMethodStop.TabIndex = 113;
            this.lbMethodStop.Text = "Method:";
            // 
            // lbNumberOfReturnsStop
            // 
            this.lbNumberOfReturnsStop.AutoSize = true;
            this.lbNumberOfReturnsStop.Location = new System.Drawing.Point(10, 126);
            this.lbNumberOfReturnsStop.Name = "lbNumberOfReturnsStop";
            this.lbNumberOfReturnsStop.Size = new System.Drawing.Size(101, 13);
            this.lbNumberOfReturnsStop.TabIndex = 118;
            this.lbNumberOfReturnsStop.Text = "Number Of Returns:";
            // 
            // buttonReflection3
            // 
            this.buttonReflection3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonReflection3.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonReflection3.Location = new System.Drawing.Point(577, 58);
            this.buttonReflection3.Name = "buttonRefection3";
            this.buttonReflection3.Size = new System.Drawing.Size(27, 22);
            this.buttonReflection3.TabIndex = 136;
            this.buttonReflection3.Text = "...";
            this.buttonReflection3.Click += new System.EventHandler(this.BrowseParentMethodStop);
            // 
            // comboBoxStopDelay
            // 
            this.comboBoxStopDelay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxStopDelay.Items.AddRange(new object[] {
            "msec.",
            "sec.",
            "min."});
            this.comboBoxStopDelay.Location = new System.Drawing.Point(243, 196);
            this.comboBoxStopDelay.Name = "comboBoxStopDelay";
            this.comboBoxStopDelay.Size = new System.Drawing.Size(64, 21);
            this.comboBoxStopDelay.TabIndex = 125;
            this.comboBoxStopDelay.Validated += new EventHandler(ControlValidated);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(33, 198);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(114, 13);
            this.label16.TabIndex = 110;
            this.label16.Text = "Recording Stop Delay:";
            // 
            // numericUpDownPostDelayStop
            // 
            this.numericUpDownPostDelayStop.DecimalPlaces = 2;
            this.numericUpDownPostDelayStop.Location = new System.Drawing.Point(168, 196);
            this.numericUpDownPostDelayStop.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this.numericUpDownPostDelayStop.Name = "PostDelayStop";
            this.numericUpDownPostDelayStop.Size = new System.Drawing.Size(72, 20);
            this.numericUpDownPostDelayStop.TabIndex = 134;
            this.numericUpDownPostDelayStop.Value = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownPostDelayStop.Validated += new EventHandler(ControlValidated);
            // 
            // tabPageFilter
            // 
            this.tabPageFilter.BackColor = System.Drawing.Color.LightSteelBlue;
            this.tabPageFilter.Controls.Add(this.tabControl2);
            this.tabPageFilter.ForeColor = System.Drawing.SystemColors.WindowText;
            this.tabPageFilter.Location = new System.Drawing.Point(4, 22);
            this.tabPageFilter.Name = "tabPageFilter";
            this.tabPageFilter.Size = new System.Drawing.Size(656, 507);
            this.tabPageFilter.TabIndex = 1;
            this.tabPageFilter.Text = "Filter";
            // 
            // tabControl2
            // 
            this.tabControl2.Controls.Add(this.tabPageInclude);
            this.tabControl2.Controls.Add(this.tabPageExclude);
            this.tabControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl2.Location = new System.Drawing.Point(0, 0);
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.Padding = new System.Drawing.Point(60, 3);
            this.tabControl2.SelectedIndex = 0;
            this.tabControl2.Size = new System.Drawing.Size(656, 507);
            this.tabControl2.TabIndex = 100;
            this.tabControl2.Validated += new EventHandler(ControlValidated);
            // 
            // tabPageInclude
            // 
            this.tabPageInclude.AutoScroll = true;
            this.tabPageInclude.BackColor = System.Drawing.Color.Transparent;
            this.tabPageInclude.Controls.Add(this.buttonAddInclude);
            this.tabPageInclude.Controls.Add(this.checkBoxEnableIncludeList);
            this.tabPageInclude.Controls.Add(this.richTextBoxIncludeList);
            this.tabPageInclude.Location = new System.Drawing.Point(4, 22);
            this.tabPageInclude.Name = "tabPageInclude";
            this.tabPageInclude.Size = new System.Drawing.Size(648, 481);
            this.tabPageInclude.TabIndex = 0;
            this.tabPageInclude.Text = "Include";
            this.tabPageInclude.UseVisualStyleBackColor = true;
            // 
            // buttonAddInclude
            // 
            this.buttonAddInclude.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonAddInclude.Location = new System.Drawing.Point(17, 453);
            this.buttonAddInclude.Name = "buttonAddInclude";
            this.buttonAddInclude.Size = new System.Drawing.Size(56, 24);
            this.buttonAddInclude.TabIndex = 2;
            this.buttonAddInclude.Text = "Add ...";
            this.buttonAddInclude.Click += new System.EventHandler(this.AddInclude);
            // 
            // checkBoxEnableIncludeList
            // 
            this.checkBoxEnableIncludeList.Location = new System.Drawing.Point(17, 14);
            this.checkBoxEnableIncludeList.Name = "checkBoxEnableIncludeList";
            this.checkBoxEnableIncludeList.Size = new System.Drawing.Size(155, 24);
            this.checkBoxEnableIncludeList.TabIndex = 1;
            this.checkBoxEnableIncludeList.Text = "Enable Inclusion List";
            this.checkBoxEnableIncludeList.Validated += new EventHandler(ControlValidated);
            this.checkBoxEnableIncludeList.CheckedChanged += new System.EventHandler(this.EnableIncludeListCheckedChanged);
            // 
            // richTextBoxIncludeList
            // 
            this.richTextBoxIncludeList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.richTextBoxIncludeList.Location = new System.Drawing.Point(17, 44);
            this.richTextBoxIncludeList.Name = "richTextBoxIncludeList";
            this.richTextBoxIncludeList.Size = new System.Drawing.Size(621, 394);
            this.richTextBoxIncludeList.TabIndex = 0;
            this.richTextBoxIncludeList.Text = "";
            this.richTextBoxIncludeList.WordWrap = false;
            this.richTextBoxIncludeList.Validated += new EventHandler(ControlValidated);
            // 
            // tabPageExclude
            // 
            this.tabPageExclude.AutoScroll = true;
            this.tabPageExclude.Controls.Add(this.buttonAddExclude);
            this.tabPageExclude.Controls.Add(this.checkBoxEnableExcludeList);
            this.tabPageExclude.Controls.Add(this.checkBoxExcludeDotNetRuntime);
            this.tabPageExclude.Controls.Add(this.richTextBoxExcludeList);
            this.tabPageExclude.Location = new System.Drawing.Point(4, 22);
            this.tabPageExclude.Name = "tabPageExclude";
            this.tabPageExclude.Size = new System.Drawing.Size(648, 481);
            this.tabPageExclude.TabIndex = 1;
            this.tabPageExclude.Text = "Exclude";
            this.tabPageExclude.UseVisualStyleBackColor = true;
            // 
            // buttonAddExclude
            // 
            this.buttonAddExclude.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonAddExclude.Location = new System.Drawing.Point(16, 453);
            this.buttonAddExclude.Name = "buttonAddExclude";
            this.buttonAddExclude.Size = new System.Drawing.Size(56, 24);
            this.buttonAddExclude.TabIndex = 4;
            this.buttonAddExclude.Text = "Add ...";
            this.buttonAddExclude.Click += new System.EventHandler(this.AddExclude);
            // 
            // checkBoxEnableExcludeList
            // 
            this.checkBoxEnableExcludeList.Location = new System.Drawing.Point(16, 13);
            this.checkBoxEnableExcludeList.Name = "checkBoxEnableExcludeList";
            this.checkBoxEnableExcludeList.Size = new System.Drawing.Size(161, 24);
            this.checkBoxEnableExcludeList.TabIndex = 3;
            this.checkBoxEnableExcludeList.Text = "Enable Exclusion List";
            this.checkBoxEnableExcludeList.Validated += new EventHandler(ControlValidated);
            this.checkBoxEnableExcludeList.CheckedChanged += new System.EventHandler(this.EnableExcludeListCheckedChanged);
            // 
            // checkBoxExcludeDotNetRuntime
            // 
            this.checkBoxExcludeDotNetRuntime.Location = new System.Drawing.Point(192, 13);
            this.checkBoxExcludeDotNetRuntime.Name = "checkBoxExcludeDotNetRuntime";
            this.checkBoxExcludeDotNetRuntime.Size = new System.Drawing.Size(160, 24);
            this.checkBoxExcludeDotNetRuntime.TabIndex = 2;
            this.checkBoxExcludeDotNetRuntime.Text = "Exclude .NET Runtime";
            this.checkBoxExcludeDotNetRuntime.Visible = false;
            this.checkBoxExcludeDotNetRuntime.Validated += new EventHandler(ControlValidated);
            // 
            // richTextBoxExcludeList
            // 
            this.richTextBoxExcludeList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.richTextBoxExcludeList.Location = new System.Drawing.Point(17, 44);
            this.richTextBoxExcludeList.Name = "richTextBoxExcludeList";
            this.richTextBoxExcludeList.Size = new System.Drawing.Size(621, 394);
            this.richTextBoxExcludeList.TabIndex = 0;
            this.richTextBoxExcludeList.Text = "";
            this.richTextBoxExcludeList.WordWrap = false;
            this.richTextBoxExcludeList.Validated += new EventHandler(ControlValidated);
            // 
            // tabPageCallbackAPI
            // 
            this.tabPageCallbackAPI.AutoScroll = true;
            this.tabPageCallbackAPI.Controls.Add(this.buttonCallbackTest);
            this.tabPageCallbackAPI.Controls.Add(this.groupBoxTraceFunctionCallback);
            this.tabPageCallbackAPI.Controls.Add(this.groupBoxEnterLeaveCallback);
            this.tabPageCallbackAPI.Controls.Add(this.groupBoxDllToBeCalled);
            this.tabPageCallbackAPI.Controls.Add(this.groupBoxTriggerFunctionCallback);
            this.tabPageCallbackAPI.Location = new System.Drawing.Point(4, 22);
            this.tabPageCallbackAPI.Name = "tabPageCallbackAPI";
            this.tabPageCallbackAPI.Size = new System.Drawing.Size(656, 507);
            this.tabPageCallbackAPI.TabIndex = 5;
            this.tabPageCallbackAPI.Text = "Callback-API";
            this.tabPageCallbackAPI.UseVisualStyleBackColor = true;
            // 
            // buttonCallbackTest
            // 
            this.buttonCallbackTest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCallbackTest.Location = new System.Drawing.Point(557, 37);
            this.buttonCallbackTest.Name = "btnCallbackTest";
            this.buttonCallbackTest.Size = new System.Drawing.Size(91, 22);
            this.buttonCallbackTest.TabIndex = 132;
            this.buttonCallbackTest.Text = "Test Settings";
            this.buttonCallbackTest.UseVisualStyleBackColor = true;
            this.buttonCallbackTest.Click += new System.EventHandler(this.CallbackTestClick);
            // 
            // groupBoxTraceFunctionCallback
            // 
            this.groupBoxTraceFunctionCallback.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxTraceFunctionCallback.Controls.Add(this.checkBoxEnableStopTraceCallback);
            this.groupBoxTraceFunctionCallback.Controls.Add(this.buttonReflectionStopTraceFunction);
            this.groupBoxTraceFunctionCallback.Controls.Add(this.textBoxStopTraceCallback);
            this.groupBoxTraceFunctionCallback.Controls.Add(this.checkBoxEnableStartTraceCallback);
            this.groupBoxTraceFunctionCallback.Controls.Add(this.buttonReflectionStartTraceFunction);
            this.groupBoxTraceFunctionCallback.Controls.Add(this.textBoxStartTraceCallback);
            this.groupBoxTraceFunctionCallback.Location = new System.Drawing.Point(33, 76);
            this.groupBoxTraceFunctionCallback.Name = "groupBoxTraceFunctionCallback";
            this.groupBoxTraceFunctionCallback.Size = new System.Drawing.Size(505, 120);
            this.groupBoxTraceFunctionCallback.TabIndex = 131;
            this.groupBoxTraceFunctionCallback.TabStop = false;
            this.groupBoxTraceFunctionCallback.Text = "Trace-Function-Callback:";
            this.groupBoxTraceFunctionCallback.Validated += new EventHandler(ControlValidated);
            // 
            // checkBoxEnableStopTraceCallback
            // 
            this.checkBoxEnableStopTraceCallback.Location = new System.Drawing.Point(32, 64);
            this.checkBoxEnableStopTraceCallback.Name = "checkBoxEnableStopTraceCallback";
            this.checkBoxEnableStopTraceCallback.Size = new System.Drawing.Size(219, 24);
            this.checkBoxEnableStopTraceCallback.TabIndex = 8;
            this.checkBoxEnableStopTraceCallback.Text = "Enable Stop-Trace-Callback";
            this.checkBoxEnableStopTraceCallback.Validated += new EventHandler(ControlValidated);
            this.checkBoxEnableStopTraceCallback.CheckedChanged += new System.EventHandler(this.StopTraceCallbackCheckedChanged);
            // 
            // buttonReflectionStopTraceFunction
            // 
            this.buttonReflectionStopTraceFunction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonReflectionStopTraceFunction.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonReflectionStopTraceFunction.Location = new System.Drawing.Point(473, 88);
            this.buttonReflectionStopTraceFunction.Name = "buttonReflectionStopTraceFunction";
            this.buttonReflectionStopTraceFunction.Size = new System.Drawing.Size(26, 20);
            this.buttonReflectionStopTraceFunction.TabIndex = 7;
            this.buttonReflectionStopTraceFunction.Text = "...";
            this.buttonReflectionStopTraceFunction.Click += new System.EventHandler(this.SelectStopTraceFunction);
            // 
            // textBoxStopTraceCallback
            // 
            this.textBoxStopTraceCallback.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)  
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxStopTraceCallback.Location = new System.Drawing.Point(32, 88);
            this.textBoxStopTraceCallback.Name = "textBoxStopTraceCallback";
            this.textBoxStopTraceCallback.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.textBoxStopTraceCallback.Size = new System.Drawing.Size(435, 20);
            this.textBoxStopTraceCallback.TabIndex = 6;
            this.textBoxStopTraceCallback.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxStopTraceCallback.WordWrap = false;
            this.textBoxStopTraceCallback.Validated += new EventHandler(ControlValidated);
            // 
            // checkBoxEnableStartTraceCallback
            // 
            this.checkBoxEnableStartTraceCallback.Location = new System.Drawing.Point(32, 16);
            this.checkBoxEnableStartTraceCallback.Name = "checkBoxEnableStartTraceCallback";
            this.checkBoxEnableStartTraceCallback.Size = new System.Drawing.Size(214, 24);
            this.checkBoxEnableStartTraceCallback.TabIndex = 5;
            this.checkBoxEnableStartTraceCallback.Text = "Enable Start-Trace-Callback";
            this.checkBoxEnableStartTraceCallback.Validated += new EventHandler(ControlValidated);
            this.checkBoxEnableStartTraceCallback.CheckedChanged += new System.EventHandler(this.StartTraceCallbackCheckedChanged);
            // 
            // buttonReflectionStartTraceFunction
            // 
            this.buttonReflectionStartTraceFunction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonReflectionStartTraceFunction.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonReflectionStartTraceFunction.Location = new System.Drawing.Point(473, 40);
            this.buttonReflectionStartTraceFunction.Name = "buttonReflectionStartTraceFunction";
            this.buttonReflectionStartTraceFunction.Size = new System.Drawing.Size(26, 20);
            this.buttonReflectionStartTraceFunction.TabIndex = 4;
            this.buttonReflectionStartTraceFunction.Text = "...";
            this.buttonReflectionStartTraceFunction.Click += new System.EventHandler(this.SelectStartTraceFunction);
            // 
            // textBoxStartTraceCallback
            // 
            this.textBoxStartTraceCallback.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)  
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxStartTraceCallback.Location = new System.Drawing.Point(32, 40);
            this.textBoxStartTraceCallback.Name = "textBoxStartTraceCallback";
            this.textBoxStartTraceCallback.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.textBoxStartTraceCallback.Size = new System.Drawing.Size(435, 20);
            this.textBoxStartTraceCallback.TabIndex = 2;
            this.textBoxStartTraceCallback.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxStartTraceCallback.WordWrap = false;
            this.textBoxStartTraceCallback.Validated += new EventHandler(ControlValidated);
            // 
            // groupBoxEnterLeaveCallback
            // 
            this.groupBoxEnterLeaveCallback.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)   
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxEnterLeaveCallback.Controls.Add(this.checkBoxEnableMethodLeaveCallback);
            this.groupBoxEnterLeaveCallback.Controls.Add(this.buttonReflectionLeaveFunction);
            this.groupBoxEnterLeaveCallback.Controls.Add(this.textBoxMethodLeaveCallback);
            this.groupBoxEnterLeaveCallback.Controls.Add(this.checkBoxEnableMethodEnterCallback);
            this.groupBoxEnterLeaveCallback.Controls.Add(this.buttonReflectionEnterFunction);
            this.groupBoxEnterLeaveCallback.Controls.Add(this.textBoxMethodEnterCallback);
            this.groupBoxEnterLeaveCallback.Location = new System.Drawing.Point(34, 199);
            this.groupBoxEnterLeaveCallback.Name = "groupBoxEnterLeaveCallback";
            this.groupBoxEnterLeaveCallback.Size = new System.Drawing.Size(504, 120);
            this.groupBoxEnterLeaveCallback.TabIndex = 127;
            this.groupBoxEnterLeaveCallback.TabStop = false;
            this.groupBoxEnterLeaveCallback.Text = "Enter-Leave-Callback:";
            this.groupBoxEnterLeaveCallback.Validated += new EventHandler(ControlValidated);
            // 
            // checkBoxEnableMethodLeaveCallback
            // 
            this.checkBoxEnableMethodLeaveCallback.Location = new System.Drawing.Point(32, 64);
            this.checkBoxEnableMethodLeaveCallback.Name = "checkBoxEnableMethodLeaveCallback";
            this.checkBoxEnableMethodLeaveCallback.Size = new System.Drawing.Size(208, 24);
            this.checkBoxEnableMethodLeaveCallback.TabIndex = 8;
            this.checkBoxEnableMethodLeaveCallback.Text = "Enable Method-Leave-Callback";
            this.checkBoxEnableMethodLeaveCallback.Validated += new EventHandler(ControlValidated);
            this.checkBoxEnableMethodLeaveCallback.CheckedChanged += new System.EventHandler(this.MethodLeaveCallbackCheckedChanged);
            // 
            // buttonReflectionLeaveFunction
            // 
            this.buttonReflectionLeaveFunction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonReflectionLeaveFunction.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonReflectionLeaveFunction.Location = new System.Drawing.Point(472, 88);
            this.buttonReflectionLeaveFunction.Name = "buttonReflectionLeaveFunction";
            this.buttonReflectionLeaveFunction.Size = new System.Drawing.Size(26, 20);
            this.buttonReflectionLeaveFunction.TabIndex = 7;
            this.buttonReflectionLeaveFunction.Text = "...";
            this.buttonReflectionLeaveFunction.Click += new System.EventHandler(this.SelectLeaveFunction);
            // 
            // textBoxMethodLeaveCallback
            // 
            this.textBoxMethodLeaveCallback.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)  
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxMethodLeaveCallback.Location = new System.Drawing.Point(32, 88);
            this.textBoxMethodLeaveCallback.Name = "textBoxMethodLeaveCallback";
            this.textBoxMethodLeaveCallback.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.textBoxMethodLeaveCallback.Size = new System.Drawing.Size(434, 20);
            this.textBoxMethodLeaveCallback.TabIndex = 6;
            this.textBoxMethodLeaveCallback.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxMethodLeaveCallback.WordWrap = false;
            this.textBoxMethodLeaveCallback.Validated += new EventHandler(ControlValidated);
            // 
            // checkBoxEnableMethodEnterCallback
            // 
            this.checkBoxEnableMethodEnterCallback.Location = new System.Drawing.Point(32, 16);
            this.checkBoxEnableMethodEnterCallback.Name = "checkBoxEnableMethodEnterCallback";
            this.checkBoxEnableMethodEnterCallback.Size = new System.Drawing.Size(205, 24);
            this.checkBoxEnableMethodEnterCallback.TabIndex = 5;
            this.checkBoxEnableMethodEnterCallback.Text = "Enable Method-Enter-Callback";
            this.checkBoxEnableMethodEnterCallback.Validated += new EventHandler(ControlValidated);
            this.checkBoxEnableMethodEnterCallback.CheckedChanged += new System.EventHandler(this.MethodEnterCallbackCheckedChanged);
            // 
            // buttonReflectionEnterFunction
            // 
            this.buttonReflectionEnterFunction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonReflectionEnterFunction.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonReflectionEnterFunction.Location = new System.Drawing.Point(472, 40);
            this.buttonReflectionEnterFunction.Name = "buttonReflectionEnterFunction";
            this.buttonReflectionEnterFunction.Size = new System.Drawing.Size(26, 20);
            this.buttonReflectionEnterFunction.TabIndex = 4;
            this.buttonReflectionEnterFunction.Text = "...";
            this.buttonReflectionEnterFunction.Click += new System.EventHandler(this.SelectEnterFunction);
            // 
            // textBoxMethodEnterCallback
            // 
            this.textBoxMethodEnterCallback.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)  
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxMethodEnterCallback.Location = new System.Drawing.Point(32, 40);
            this.textBoxMethodEnterCallback.Name = "textBoxMethodEnterCallback";
            this.textBoxMethodEnterCallback.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.textBoxMethodEnterCallback.Size = new System.Drawing.Size(434, 20);
            this.textBoxMethodEnterCallback.TabIndex = 2;
            this.textBoxMethodEnterCallback.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxMethodEnterCallback.WordWrap = false;
            this.textBoxMethodEnterCallback.Validated += new EventHandler(ControlValidated);
            // 
            // groupBoxDllToBeCalled
            // 
            this.groupBoxDllToBeCalled.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)   
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxDllToBeCalled.Controls.Add(this.buttonFileDialogDLL);
            this.groupBoxDllToBeCalled.Controls.Add(this.textBoxDllToBeCalled);
            this.groupBoxDllToBeCalled.Location = new System.Drawing.Point(33, 23);
            this.groupBoxDllToBeCalled.Name = "groupBoxDllToBeCalled";
            this.groupBoxDllToBeCalled.Size = new System.Drawing.Size(505, 48);
            this.groupBoxDllToBeCalled.TabIndex = 125;
            this.groupBoxDllToBeCalled.TabStop = false;
            this.groupBoxDllToBeCalled.Text = "DLL to be called:";
            this.groupBoxDllToBeCalled.Validated += new EventHandler(ControlValidated);
            // 
            // buttonFileDialogDLL
            // 
            this.buttonFileDialogDLL.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonFileDialogDLL.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonFileDialogDLL.Location = new System.Drawing.Point(473, 16);
            this.buttonFileDialogDLL.Name = "buttonFileDialogDLL";
            this.buttonFileDialogDLL.Size = new System.Drawing.Size(26, 20);
            this.buttonFileDialogDLL.TabIndex = 4;
            this.buttonFileDialogDLL.Text = "...";
            this.buttonFileDialogDLL.Click += new System.EventHandler(this.BrowseCallbackDll);
            // 
            // textBoxDllToBeCalled
            // 
            this.textBoxDllToBeCalled.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)  
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDllToBeCalled.Location = new System.Drawing.Point(32, 16);
            this.textBoxDllToBeCalled.Name = "textBoxDllToBeCalled";
            this.textBoxDllToBeCalled.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.textBoxDllToBeCalled.Size = new System.Drawing.Size(435, 20);
            this.textBoxDllToBeCalled.TabIndex = 2;
            this.textBoxDllToBeCalled.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxDllToBeCalled.WordWrap = false;
            // 
            // groupBoxTriggerFunctionCallback
            // 
            this.groupBoxTriggerFunctionCallback.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)   
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxTriggerFunctionCallback.Controls.Add(this.checkBoxEnableStopTriggerCallback);
            this.groupBoxTriggerFunctionCallback.Controls.Add(this.buttonReflectionStopFunction);
            this.groupBoxTriggerFunctionCallback.Controls.Add(this.textBoxStopTriggerCallback);
            this.groupBoxTriggerFunctionCallback.Controls.Add(this.checkBoxEnableStartTriggerCallback);
            this.groupBoxTriggerFunctionCallback.Controls.Add(this.buttonReflectionStartFunction);
            this.groupBoxTriggerFunctionCallback.Controls.Add(this.textBoxStartTriggerCallback);
            this.groupBoxTriggerFunctionCallback.Location = new System.Drawing.Point(34, 323);
            this.groupBoxTriggerFunctionCallback.Name = "groupBoxTriggerFunctionCallback";
            this.groupBoxTriggerFunctionCallback.Size = new System.Drawing.Size(504, 120);
            this.groupBoxTriggerFunctionCallback.TabIndex = 126;
            this.groupBoxTriggerFunctionCallback.TabStop = false;
            this.groupBoxTriggerFunctionCallback.Text = "Trigger-Function-Callback:";
            this.groupBoxTriggerFunctionCallback.Validated += new EventHandler(ControlValidated);
            // 
            // checkBoxEnableStopTriggerCallback
            // 
            this.checkBoxEnableStopTriggerCallback.Location = new System.Drawing.Point(32, 64);
            this.checkBoxEnableStopTriggerCallback.Name = "checkBoxEnableStopTriggerCallback";
            this.checkBoxEnableStopTriggerCallback.Size = new System.Drawing.Size(221, 24);
            this.checkBoxEnableStopTriggerCallback.TabIndex = 8;
            this.checkBoxEnableStopTriggerCallback.Text = "Enable Stop-Trigger-Callback";
            this.checkBoxEnableStopTriggerCallback.Validated += new EventHandler(ControlValidated);
            this.checkBoxEnableStopTriggerCallback.CheckedChanged += new System.EventHandler(this.StopTriggerCallbackCheckedChanged);
            // 
            // buttonReflectionStopFunction
            // 
            this.buttonReflectionStopFunction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonReflectionStopFunction.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonReflectionStopFunction.Location = new System.Drawing.Point(472, 88);
            this.buttonReflectionStopFunction.Name = "buttonReflectionStopFunction";
            this.buttonReflectionStopFunction.Size = new System.Drawing.Size(26, 20);
            this.buttonReflectionStopFunction.TabIndex = 7;
            this.buttonReflectionStopFunction.Text = "...";
            this.buttonReflectionStopFunction.Click += new System.EventHandler(this.SelectStopTriggerFunction);
            // 
            // textBoxStopTriggerCallback
            // 
            this.textBoxStopTriggerCallback.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)  
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxStopTriggerCallback.Location = new System.Drawing.Point(32, 88);
            this.textBoxStopTriggerCallback.Name = "textBoxStopTriggerCallback";
            this.textBoxStopTriggerCallback.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.textBoxStopTriggerCallback.Size = new System.Drawing.Size(434, 20);
            this.textBoxStopTriggerCallback.TabIndex = 6;
            this.textBoxStopTriggerCallback.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxStopTriggerCallback.WordWrap = false;
            this.textBoxStopTriggerCallback.Validated += new EventHandler(ControlValidated);
            // 
            // checkBoxEnableStartTriggerCallback
            // 
            this.checkBoxEnableStartTriggerCallback.Location = new System.Drawing.Point(32, 16);
            this.checkBoxEnableStartTriggerCallback.Name = "checkBoxEnableStartTriggerCallback";
            this.checkBoxEnableStartTriggerCallback.Size = new System.Drawing.Size(213, 24);
            this.checkBoxEnableStartTriggerCallback.TabIndex = 5;
            this.checkBoxEnableStartTriggerCallback.Text = "Enable Start-Trigger-Callback";
            this.checkBoxEnableStartTriggerCallback.Validated += new EventHandler(ControlValidated);
            this.checkBoxEnableStartTriggerCallback.CheckedChanged += new System.EventHandler(this.StartTriggerCallbackCheckedChanged);
            // 
            // buttonReflectionStartFunction
            // 
            this.buttonReflectionStartFunction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonReflectionStartFunction.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonReflectionStartFunction.Location = new System.Drawing.Point(472, 40);
            this.buttonReflectionStartFunction.Name = "buttonReflectionStartFunction";
            this.buttonReflectionStartFunction.Size = new System.Drawing.Size(26, 20);
            this.buttonReflectionStartFunction.TabIndex = 4;
            this.buttonReflectionStartFunction.Text = "...";
            this.buttonReflectionStartFunction.Click += new System.EventHandler(this.SelectStartTriggerFunction);
            // 
            // textBoxStartTriggerCallback
            // 
            this.textBoxStartTriggerCallback.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)  
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxStartTriggerCallback.Location = new System.Drawing.Point(32, 40);
            this.textBoxStartTriggerCallback.Name = "textBoxStartTriggerCallback";
            this.textBoxStartTriggerCallback.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.textBoxStartTriggerCallback.Size = new System.Drawing.Size(434, 20);
            this.textBoxStartTriggerCallback.TabIndex = 2;
            this.textBoxStartTriggerCallback.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxStartTriggerCallback.WordWrap = false;
            this.textBoxStartTriggerCallback.Validated += new EventHandler(ControlValidated);
            // 
            // tabPageDatatrace
            // 
            this.tabPageDatatrace.Controls.Add(this.textBoxMaxTraceStringLength);
            this.tabPageDatatrace.Controls.Add(this.label6);
            this.tabPageDatatrace.Controls.Add(this.checkBoxAccessReturnValue);
            this.tabPageDatatrace.Controls.Add(this.checkBoxAccessArguments);
            this.tabPageDatatrace.Location = new System.Drawing.Point(4, 22);
            this.tabPageDatatrace.Name = "tabPageDatatrace";
            this.tabPageDatatrace.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDatatrace.Size = new System.Drawing.Size(656, 507);
            this.tabPageDatatrace.TabIndex = 5;
            this.tabPageDatatrace.Text = "Data Trace";
            this.tabPageDatatrace.UseVisualStyleBackColor = true;
            // 
            // textBoxMaxTraceStringLength
            // 
            this.textBoxMaxTraceStringLength.Location = new System.Drawing.Point(197, 85);
            this.textBoxMaxTraceStringLength.MaxLength = 4;
            this.textBoxMaxTraceStringLength.Name = "textBoxMaxTraceStringLength";
            this.textBoxMaxTraceStringLength.Size = new System.Drawing.Size(82, 20);
            this.textBoxMaxTraceStringLength.TabIndex = 13;
            this.textBoxMaxTraceStringLength.Validated += new EventHandler(ControlValidated);
            this.textBoxMaxTraceStringLength.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateMaxTraceStringLength);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(26, 89);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(137, 13);
            this.label6.TabIndex = 12;
            this.label6.Text = "Maximum Length of Strings:";
            // 
            // checkBoxAccessReturnValue
            // 
            this.checkBoxAccessReturnValue.Location = new System.Drawing.Point(29, 54);
            this.checkBoxAccessReturnValue.Name = "checkBoxAccessReturnValue";
            this.checkBoxAccessReturnValue.Size = new System.Drawing.Size(184, 24);
            this.checkBoxAccessReturnValue.TabIndex = 11;
            this.checkBoxAccessReturnValue.Text = "Enable Return Value Trace";
            this.toolTip.SetToolTip(this.checkBoxAccessReturnValue, "If you use Return Value Trace you read the known\r\nissues (->online help).");
            this.checkBoxAccessReturnValue.Validated += new EventHandler(ControlValidated);
            this.checkBoxAccessReturnValue.CheckedChanged += new System.EventHandler(this.AccessReturnValueCheckedChanged);
            // 
            // checkBoxAccessArguments
            // 
            this.checkBoxAccessArguments.Location = new System.Drawing.Point(29, 24);
            this.checkBoxAccessArguments.Name = "checkBoxAccessArguments";
            this.checkBoxAccessArguments.Size = new System.Drawing.Size(184, 24);
            this.checkBoxAccessArguments.TabIndex = 10;
            this.checkBoxAccessArguments.Text = "Enable Argument Trace";
            this.checkBoxAccessArguments.Validated += new EventHandler(ControlValidated);
            // 
            // tabPageAdvanced
            // 
            this.tabPageAdvanced.AutoScroll = true;
            this.tabPageAdvanced.Controls.Add(this.groupBox4);
            this.tabPageAdvanced.Controls.Add(this.groupBox2);
            this.tabPageAdvanced.Controls.Add(this.checkBoxUseCallbackReturnValue);
            this.tabPageAdvanced.Controls.Add(this.checkBoxFilterPermanent);
            this.tabPageAdvanced.Location = new System.Drawing.Point(4, 22);
            this.tabPageAdvanced.Name = "tabPageAdvanced";
            this.tabPageAdvanced.Size = new System.Drawing.Size(656, 507);
            this.tabPageAdvanced.TabIndex = 6;
            this.tabPageAdvanced.Text = "Advanced";
            this.tabPageAdvanced.UseVisualStyleBackColor = true;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.label4);
            this.groupBox4.Controls.Add(this.numericUpDownGlobalMemorySize);
            this.groupBox4.Controls.Add(this.checkBoxDisableThreadNotification);
            this.groupBox4.Controls.Add(this.checkBoxDisableInlining);
            this.groupBox4.Location = new System.Drawing.Point(19, 145);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(393, 100);
            this.groupBox4.TabIndex = 6;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Advanced Profiling Settings";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(11, 65);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(126, 13);
            this.label4.TabIndex = 5;
            this.label4.Text = "Method Buffer Size  (KB):";
            this.label4.Validated += new EventHandler(ControlValidated);
            // 
            // numericUpDownGlobalMemorySize
            // 
            this.numericUpDownGlobalMemorySize.Increment = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUpDownGlobalMemorySize.Location = new System.Drawing.Point(161, 62);
            this.numericUpDownGlobalMemorySize.Maximum = new decimal(new int[] {
            50000,
            0,
            0,
            0});
            this.numericUpDownGlobalMemorySize.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUpDownGlobalMemorySize.Name = "numericUpDownGlobalMemorySize";
            this.numericUpDownGlobalMemorySize.Size = new System.Drawing.Size(60, 20);
            this.numericUpDownGlobalMemorySize.TabIndex = 4;
            this.numericUpDownGlobalMemorySize.Value = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            // 
            // checkBoxDisableThreadNotification
            // 
            this.checkBoxDisableThreadNotification.AutoSize = true;
            this.checkBoxDisableThreadNotification.Location = new System.Drawing.Point(206, 32);
            this.checkBoxDisableThreadNotification.Name = "checkBoxDisableThreadNotification";
            this.checkBoxDisableThreadNotification.Size = new System.Drawing.Size(150, 17);
            this.checkBoxDisableThreadNotification.TabIndex = 3;
            this.checkBoxDisableThreadNotification.Text = "Disable Thread Monitoring";
            this.toolTip.SetToolTip(this.checkBoxDisableThreadNotification, "If you want to watch the creation or deletion of threads\r\nyou should set this par" +
                    "ameter to TRUE, otherwise uncheck\r\nthe checkbox.");
            this.checkBoxDisableThreadNotification.UseVisualStyleBackColor = true;
            this.checkBoxDisableThreadNotification.Visible = false;
            this.checkBoxDisableThreadNotification.Validated += new EventHandler(ControlValidated);
            // 
            // checkBoxDisableInlining
            // 
            this.checkBoxDisableInlining.Location = new System.Drawing.Point(14, 28);
            this.checkBoxDisableInlining.Name = "checkBoxDisableInlining";
            this.checkBoxDisableInlining.Size = new System.Drawing.Size(144, 24);
            this.checkBoxDisableInlining.TabIndex = 2;
            this.checkBoxDisableInlining.Text = "Disable JIT-Inlining";
            this.toolTip.SetToolTip(this.checkBoxDisableInlining, resources.GetString("checkBoxDisableInlining.ToolTip"));
            this.checkBoxDisableInlining.Validated += new EventHandler(ControlValidated);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.checkBoxFocusOnStartTriggerThread);
            this.groupBox2.Controls.Add(this.checkBoxTraceUnmanagedCalls);
            this.groupBox2.Location = new System.Drawing.Point(19, 19);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(393, 103);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Advanced Filter Settings:";
            // 
            // checkBoxFocusOnStartTriggerThread
            // 
            this.checkBoxFocusOnStartTriggerThread.Location = new System.Drawing.Point(14, 28);
            this.checkBoxFocusOnStartTriggerThread.Name = "checkBoxFocusOnStartTriggerThread";
            this.checkBoxFocusOnStartTriggerThread.Size = new System.Drawing.Size(282, 24);
            this.checkBoxFocusOnStartTriggerThread.TabIndex = 4;
            this.checkBoxFocusOnStartTriggerThread.Text = "Focus On Start-Trigger-Thread";
            this.toolTip.SetToolTip(this.checkBoxFocusOnStartTriggerThread, resources.GetString("checkBoxFocusOnStartTriggerThread.ToolTip"));
            this.checkBoxFocusOnStartTriggerThread.Validated += new EventHandler(ControlValidated);
            // 
            // checkBoxTraceUnmanagedCalls
            // 
            this.checkBoxTraceUnmanagedCalls.Location = new System.Drawing.Point(14, 58);
            this.checkBoxTraceUnmanagedCalls.Name = "checkBoxTraceUnmanagedCalls";
            this.checkBoxTraceUnmanagedCalls.Size = new System.Drawing.Size(282, 24);
            this.checkBoxTraceUnmanagedCalls.TabIndex = 1;
            this.checkBoxTraceUnmanagedCalls.Text = "Trace Calls To Unmanaged Code (Dllimport) ";
            this.checkBoxTraceUnmanagedCalls.Validated += new EventHandler(ControlValidated);
            // 
            // checkBoxUseCallbackReturnValue
            // 
            this.checkBoxUseCallbackReturnValue.Location = new System.Drawing.Point(161, 366);
            this.checkBoxUseCallbackReturnValue.Name = "checkBoxUseCallbackReturnValue";
            this.checkBoxUseCallbackReturnValue.Size = new System.Drawing.Size(168, 24);
            this.checkBoxUseCallbackReturnValue.TabIndex = 3;
            this.checkBoxUseCallbackReturnValue.Text = "Use Callback Return Value";
            this.checkBoxUseCallbackReturnValue.Visible = false;
            // 
            // checkBoxFilterPermanent
            // 
            this.checkBoxFilterPermanent.Checked = true;
            this.checkBoxFilterPermanent.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxFilterPermanent.Location = new System.Drawing.Point(31, 366);
            this.checkBoxFilterPermanent.Name = "checkBoxFilterPermanent";
            this.checkBoxFilterPermanent.Size = new System.Drawing.Size(152, 24);
            this.checkBoxFilterPermanent.TabIndex = 0;
            this.checkBoxFilterPermanent.Text = "Filter Permanent";
            this.checkBoxFilterPermanent.Visible = false;
            // 
            // tabPageDebug
            // 
            this.tabPageDebug.Location = new System.Drawing.Point(0, 0);
            this.tabPageDebug.Name = "tabPageDebug";
            this.tabPageDebug.Size = new System.Drawing.Size(200, 100);
            this.tabPageDebug.TabIndex = 0;
            // 
            // errorProvider2
            // 
            this.errorProvider2.ContainerControl = this;
            // 
            // errorProvider3
            // 
            this.errorProvider3.ContainerControl = this;
            // 
            // PropertyPagesView
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AutoScroll = true;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(664, 533);
            this.Controls.Add(this.tabControlConfiguration);
            this.Menu = this.mainMenu;
            this.Name = "PropertyPagesView";
            this.TabText = "Project Properties";
            this.Text = "Project Properties";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1b)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1c)).EndInit();
            this.tabControlConfiguration.ResumeLayout(false);
            this.tabPageTrace.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBoxTraceType.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBufferSize)).EndInit();
            this.tabPageTrigger.ResumeLayout(false);
            this.tabControlStartStop.ResumeLayout(false);
            this.tabPageStart.ResumeLayout(false);
            this.groupBoxTriggerActivation.ResumeLayout(false);
            this.groupBoxTriggerActivation.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDelayStart)).EndInit();
            this.groupBoxStartEvent.ResumeLayout(false);
            this.groupBoxStartEvent.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumberOfCallsStart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPostDelayStart)).EndInit();
            this.tabPageStop.ResumeLayout(false);
            this.tabPageStop.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBoxCallStackStop.ResumeLayout(false);
            this.groupBoxCallStackStop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumberOfReturnsStop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPostDelayStop)).EndInit();
            this.tabPageFilter.ResumeLayout(false);
            this.tabControl2.ResumeLayout(false);
            this.tabPageInclude.ResumeLayout(false);
            this.tabPageExclude.ResumeLayout(false);
            this.tabPageCallbackAPI.ResumeLayout(false);
            this.groupBoxTraceFunctionCallback.ResumeLayout(false);
            this.groupBoxTraceFunctionCallback.PerformLayout();
            this.groupBoxEnterLeaveCallback.ResumeLayout(false);
            this.groupBoxEnterLeaveCallback.PerformLayout();
            this.groupBoxDllToBeCalled.ResumeLayout(false);
            this.groupBoxDllToBeCalled.PerformLayout();
            this.groupBoxTriggerFunctionCallback.ResumeLayout(false);
            this.groupBoxTriggerFunctionCallback.PerformLayout();
            this.tabPageDatatrace.ResumeLayout(false);
            this.tabPageDatatrace.PerformLayout();
            this.tabPageAdvanced.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGlobalMemorySize)).EndInit();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider3)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Builds a log line prefix: the current local time to milliseconds, a tab, "TID=" with the
        /// current thread's hash code, and a final tab.
        /// </summary>
        private static string TracePrefix
        {
            get { return String.Format("{0}\tTID={1}\t", System.DateTime.Now.ToString("dd.MM.yy HH:mm:ss.fff"), System.Threading.Thread.CurrentThread.GetHashCode()); }
        }

        /// <summary>
        /// Sets or clears the error icon on the start parent-method box. It flags an error only
        /// when both the start trigger and the parent-method checkbox are checked. e.Cancel is
        /// never set, so focus can move on while the icon stays.
        /// </summary>
        private void ValidateParentMethodStart(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (checkBoxTriggerMethodCall.Checked)
            {
                if (checkBoxParentMethodStartEnabled.Checked)
                {
                    // Empty text gets "required !". A non-empty name containing '/' gets its own
                    // message, and any other text clears the icon.
                    if (textBoxParentMethodStart.Text.Length == 0)
                    {
                        textBoxParentMethodStart.Select(0, textBoxParentMethodStart.Text.Length);
                        errorProvider.SetError(textBoxParentMethodStart, "required !");
                    }
                    else if (textBoxParentMethodStart.Text.Contains("/"))
                    {
                        errorProvider.SetError(textBoxParentMethodStart, "invalid character '/' used !");
                    }
                    else
                    {
                        errorProvider.SetError(textBoxParentMethodStart, "");
                    }
                }
                else
                {
                    // A disabled parent-method condition clears any earlier error, so a stale icon
                    // does not linger after the checkbox is unticked.
                    errorProvider.SetError(textBoxParentMethodStart, "");
                }
            }
            else
            {
                errorProvider.SetError(textBoxParentMethodStart, "");
            }
        }

        /// <summary>
        /// Same rules as the parent-method check, applied to the start method box and gated only by
        /// the start trigger checkbox, because the method name is required whenever that trigger is
        /// on.
        /// </summary>
        private void ValidateMethodCallStart(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (checkBoxTriggerMethodCall.Checked)
            {
                if (textBoxMethodCallStart.Text.Length == 0)
                {
                    textBoxMethodCallStart.Select(0, textBoxMethodCallStart.Text.Length);
                    errorProvider1.SetError(textBoxMethodCallStart, "required !");
                }
                else if (textBoxMethodCallStart.Text.Contains("/"))
                {
                    errorProvider1.SetError(textBoxMethodCallStart, "invalid character '/' used !");
                }
                else
                {
                    errorProvider1.SetError(textBoxMethodCallStart, "");
                }
            }
            else
            {
                errorProvider1.SetError(textBoxMethodCallStart, "");
            }
        }

        /// <summary>
        /// Stop-side counterpart of ValidateParentMethodStart. It is gated by the stop trigger and
        /// stop parent-method checkboxes and reports through errorProvider1b.
        /// </summary>
        private void ValidateParentMethodStop(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (checkBoxTriggerStopEnabled.Checked)
            {
                if (checkBoxParentMethodStopEnabled.Checked)
                {
                    if (textBoxParentMethodStop.Text.Length == 0)
                    {
                        textBoxParentMethodStop.Select(0, textBoxParentMethodStop.Text.Length);
                        errorProvider1b.SetError(textBoxParentMethodStop, "required !");
                    }
                    else if (textBoxParentMethodStop.Text.Contains("/"))
                    {
                        errorProvider1b.SetError(textBoxParentMethodStop, "invalid character '/' used !");
                    }
                    else
                    {
                        errorProvider1b.SetError(textBoxParentMethodStop, "");
                    }
                }
                else
                {
                    errorProvider1b.SetError(textBoxParentMethodStop, "");
                }
            }
            else
            {
                errorProvider1b.SetError(textBoxParentMethodStop, "");
            }
        }

        /// <summary>
        /// Stop-side counterpart of ValidateMethodCallStart, gated only by the stop trigger
        /// checkbox and reporting through errorProvider1c.
        /// </summary>
        private void ValidateMethodCallStop(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (checkBoxTriggerStopEnabled.Checked)
            {
                if (textBoxMethodCallStop.Text.Length == 0)
                {
                    textBoxMethodCallStop.Select(0, textBoxMethodCallStop.Text.Length);
                    errorProvider1c.SetError(textBoxMethodCallStop, "required !");
                }
                else if (textBoxMethodCallStop.Text.Contains("/"))
                {
                    errorProvider1c.SetError(textBoxMethodCallStop, "invalid character '/' used !");
                }
                else
                {
                    errorProvider1c.SetError(textBoxMethodCallStop, "");
                }
            }
            else
            {
                errorProvider1c.SetError(textBoxMethodCallStop, "");
            }
        }

        /// <summary>
        /// Clears the stop parent-method error unconditionally, with no check of the text or the
        /// checkboxes.
        /// </summary>
        private void ClearParentMethodStopError(object sender, System.EventArgs e)
        {
            errorProvider1b.SetError(textBoxParentMethodStop, "");
        }

        private void ClearMethodCallStopError(object sender, System.EventArgs e)
        {
            errorProvider1c.SetError(textBoxMethodCallStop, "");
        }

        /// <summary>
        /// Opens "help.chm" through Process.Start using a relative name, so it is looked up from
        /// the process's current directory. A failure is logged and its message shown to the user.
        /// </summary>
        private void ShowHelp(object sender, System.EventArgs e)
        {
            try
            {
                String fileName;
                String arguments = "";
                fileName = "help.chm";

                System.Diagnostics.ProcessStartInfo startInfo = new ProcessStartInfo(fileName, arguments);
                System.Diagnostics.Process.Start(startInfo);
            }
            catch (System.Exception ex)
            {
                global::Shell.MainForm.LogException(ex);
                global::Shell.MessageDialogs.ShowMessage(ex.Message);
            }
        }

        /// <summary>
        /// Opens the reflection browser on the assembly named in the start command box. Empty or
        /// missing paths produce a message, but the browser still opens with that path.
        /// </summary>
        private void BrowseParentMethodStart(object sender, System.EventArgs e)
        {
            string path = textBoxStartCommand.Text;
            if (path == "")
            {
                MessageDialogs.ShowMessage("Pre-Operational Start-Command not specified");
            }
            if (!File.Exists(path))
            {
                MessageDialogs.ShowMessage("Assembly " + path + " not found");
            }
            ReflectionBrowserForm browser = new ReflectionBrowserForm();
            browser.AssemblyString = path;
            browser.FromTrigger = true;
            // The handler is attached only for the modal ShowDialog call and detached afterwards,
            // so a pick made in the browser lands in SetParentMethodStart while the dialog is up.
            browser.PathCallback += new AssemblyPathHandler(this.SetParentMethodStart);
            browser.ShowDialog();
            browser.PathCallback -= new AssemblyPathHandler(this.SetParentMethodStart);
        }

        /// <summary>
        /// Same flow as BrowseParentMethodStart, writing the chosen method into the start method
        /// box.
        /// </summary>
        private void BrowseMethodCallStart(object sender, System.EventArgs e)
        {
            string path = textBoxStartCommand.Text;
            if (path == "")
            {
                MessageDialogs.ShowMessage("Pre-Operational Start-Command not specified");
            }
            if (!File.Exists(path))
            {
                MessageDialogs.ShowMessage("Assembly " + path + " not found");
            }
            ReflectionBrowserForm browser = new ReflectionBrowserForm();
            browser.AssemblyString = path;
            browser.FromTrigger = true;
            browser.PathCallback += new AssemblyPathHandler(this.SetMethodCallStart);
            browser.ShowDialog();
            browser.PathCallback -= new AssemblyPathHandler(this.SetMethodCallStart);
        }

        /// <summary>
        /// Target of the browser's PathCallback. Assigning Text fires ParentMethodStartTextChanged,
        /// which updates the "required !" icon.
        /// </summary>
        public void SetParentMethodStart(string text)
        {
            textBoxParentMethodStart.Text = text;
        }

        /// <summary>
        /// Browser callback for the start method; the text change re-runs the emptiness check in
        /// MethodCallStartTextChanged.
        /// </summary>
        public void SetMethodCallStart(string text)
        {
            textBoxMethodCallStart.Text = text;
        }

        /// <summary>
        /// Stop-side version of the reflection browse, feeding SetParentMethodStop.
        /// </summary>
        private void BrowseParentMethodStop(object sender, System.EventArgs e)
        {
            string path = textBoxStartCommand.Text;
            if (path == "")
            {
                MessageDialogs.ShowMessage("Pre-Operational Start-Command not specified");
            }
            if (!File.Exists(path))
            {
                MessageDialogs.ShowMessage("Assembly " + path + " not found");
            }
            ReflectionBrowserForm browser = new ReflectionBrowserForm();
            browser.AssemblyString = path;
            browser.FromTrigger = true;
            browser.PathCallback += new AssemblyPathHandler(this.SetParentMethodStop);
            browser.ShowDialog();
            browser.PathCallback -= new AssemblyPathHandler(this.SetParentMethodStop);
        }

        /// <summary>
        /// Stop-side version of the reflection browse, feeding SetMethodCallStop.
        /// </summary>
        private void BrowseMethodCallStop(object sender, System.EventArgs e)
        {
            string path = textBoxStartCommand.Text;
            if (path == "")
            {
                MessageDialogs.ShowMessage("Pre-Operational Start-Command not specified");
            }
            if (!File.Exists(path))
            {
                MessageDialogs.ShowMessage("Assembly " + path + " not found");
            }
            ReflectionBrowserForm browser = new ReflectionBrowserForm();
            browser.AssemblyString = path;
            browser.FromTrigger = true;
            browser.PathCallback += new AssemblyPathHandler(this.SetMethodCallStop);
            browser.ShowDialog();
            browser.PathCallback -= new AssemblyPathHandler(this.SetMethodCallStop);
        }

        /// <summary>
        /// Browser callback for the stop parent method; the text change re-runs
        /// ParentMethodStopTextChanged.
        /// </summary>
        public void SetParentMethodStop(string text)
        {
            textBoxParentMethodStop.Text = text;
        }

        /// <summary>
        /// Browser callback for the stop method; the text change re-runs MethodCallStopTextChanged.
        /// </summary>
        public void SetMethodCallStop(string text)
        {
            textBoxMethodCallStop.Text = text;
        }

        /// <summary>
        /// Opens the reflection browser in filter mode (FromFilter rather than FromTrigger). Each
        /// selection is appended as a new line of the include list.
        /// </summary>
        private void AddInclude(object sender, System.EventArgs e)
        {
            string path = textBoxStartCommand.Text;
            if (path == "")
            {
                MessageDialogs.ShowMessage("Pre-Operational Start-Command not specified");
            }
            if (!File.Exists(path))
            {
                MessageDialogs.ShowMessage("Assembly " + path + " not found");
            }
            ReflectionBrowserForm browser = new ReflectionBrowserForm();
            browser.AssemblyString = path;
            browser.FromFilter = true;
            browser.PathCallback += new AssemblyPathHandler(this.AppendIncludeLine);
            browser.ShowDialog();
            browser.PathCallback -= new AssemblyPathHandler(this.AppendIncludeLine);
        }

        /// <summary>
        /// Filter-mode browse whose selections go to the exclude list.
        /// </summary>
        private void AddExclude(object sender, System.EventArgs e)
        {
            string path = textBoxStartCommand.Text;
            if (path == "")
            {
                MessageDialogs.ShowMessage("Pre-Operational Start-Command not specified");
            }
            if (!File.Exists(path))
            {
                MessageDialogs.ShowMessage("Assembly " + path + " not found");
            }
            ReflectionBrowserForm browser = new ReflectionBrowserForm();
            browser.AssemblyString = path;
            browser.FromFilter = true;
            browser.PathCallback += new AssemblyPathHandler(this.AppendExcludeLine);
            browser.ShowDialog();
            browser.PathCallback -= new AssemblyPathHandler(this.AppendExcludeLine);
        }

        /// <summary>
        /// Appends one entry, starting a new line first unless the text is empty or already ends
        /// with "\n". For example, "A" plus "B" gives "A" + NewLine + "B", while "A\n" plus "B"
        /// gives "A\nB". Several callbacks in one dialog session each add a line.
        /// </summary>
        public void AppendIncludeLine(string line)
        {
            if (richTextBoxIncludeList.Text != "" && !richTextBoxIncludeList.Text.EndsWith("\n"))
            {
                richTextBoxIncludeList.Text += System.Environment.NewLine;
            }
            richTextBoxIncludeList.Text += line;
        }

        /// <summary>
        /// Same line-joining rule as AppendIncludeLine, applied to the exclusion list.
        /// </summary>
        public void AppendExcludeLine(string line)
        {
            if (richTextBoxExcludeList.Text != "" && !richTextBoxExcludeList.Text.EndsWith("\n"))
            {
                richTextBoxExcludeList.Text += System.Environment.NewLine;
            }
            richTextBoxExcludeList.Text += line;
        }

        /// <summary>
        /// Lets the user pick the callback DLL; the dialog requires the file and path to exist.
        /// Cancelling leaves the box unchanged, and an exception is logged and reported with the
        /// code "ERR_CBA_OPF".
        /// </summary>
        private void BrowseCallbackDll(object sender, System.EventArgs e)
        {
            try
            {
                OpenFileDialog dialog = new OpenFileDialog();
                dialog.InitialDirectory = initialDirectory;
                dialog.RestoreDirectory = true;
                dialog.Filter = "speedtrace callback files (*.dll)| *.dll|All Files (*.*)|*.*";
                dialog.FileName = "";

                dialog.CheckFileExists = true;
                dialog.CheckPathExists = true;

                if (dialog.ShowDialog() != DialogResult.OK) 
                {
                    return; 
                }
                textBoxDllToBeCalled.Text = dialog.FileName;
            }
            catch (System.Exception ex)
            {
                global::Shell.MainForm.LogException(ex);
                this.LogError("ERR_CBA_OPF");
            }
        }

        /// <summary>
        /// Passes a message key and format arguments straight to MainForm.AddMessage; the error
        /// codes used in this class go through here.
        /// </summary>
        public void LogError(String message, params Object[] args)
        {
            global::Shell.MainForm.AddMessage(message, args);
        }

        /// <summary>
        /// Each of these four handlers keeps a callback name box enabled exactly while its enable
        /// checkbox is checked.
        /// </summary>
        private void StartTriggerCallbackCheckedChanged(object sender, System.EventArgs e)
        {
            textBoxStartTriggerCallback.Enabled = checkBoxEnableStartTriggerCallback.Checked;
        }

        private void StopTriggerCallbackCheckedChanged(object sender, System.EventArgs e)
        {
            textBoxStopTriggerCallback.Enabled = checkBoxEnableStopTriggerCallback.Checked;
        }

        private void MethodEnterCallbackCheckedChanged(object sender, System.EventArgs e)
        {
            textBoxMethodEnterCallback.Enabled = checkBoxEnableMethodEnterCallback.Checked;
        }

        private void MethodLeaveCallbackCheckedChanged(object sender, System.EventArgs e)
        {
            textBoxMethodLeaveCallback.Enabled = checkBoxEnableMethodLeaveCallback.Checked;
        }

        /// <summary>
        /// Fills in a fixed function name and ticks the enable checkbox. The tick raises
        /// StartTriggerCallbackCheckedChanged, which enables the text box.
        /// </summary>
        private void SelectStartTriggerFunction(object sender, System.EventArgs e)
        {
            textBoxStartTriggerCallback.Text = "StartTriggerCallbackTest";
            checkBoxEnableStartTriggerCallback.Checked = true;
        }

        /// <summary>
        /// Same as SelectStartTriggerFunction, for the stop-trigger callback.
        /// </summary>
        private void SelectStopTriggerFunction(object sender, System.EventArgs e)
        {
            textBoxStopTriggerCallback.Text = "StopTriggerCallbackTest";
            checkBoxEnableStopTriggerCallback.Checked = true;
        }

        /// <summary>
        /// Fixed name for the method-enter callback; ticking the box enables its text field through
        /// the CheckedChanged handler.
        /// </summary>
        private void SelectEnterFunction(object sender, System.EventArgs e)
        {
            textBoxMethodEnterCallback.Text = "EnterCallbackTest";
            checkBoxEnableMethodEnterCallback.Checked = true;
        }

        /// <summary>
        /// Fixed name for the method-leave callback, enabled the same way.
        /// </summary>
        private void SelectLeaveFunction(object sender, System.EventArgs e)
        {
            textBoxMethodLeaveCallback.Text = "LeaveCallbackTest";
            checkBoxEnableMethodLeaveCallback.Checked = true;
        }

        /// <summary>
        /// Runs on every keystroke and checks emptiness only. Unlike ValidateMethodCallStart, it
        /// ignores the trigger checkbox and the '/' rule, so the next validation pass can replace
        /// the icon it set.
        /// </summary>
        private void MethodCallStartTextChanged(object sender, System.EventArgs e)
        {
            if (textBoxMethodCallStart.Text == "")
            {
                errorProvider1.SetError(textBoxMethodCallStart, "required !");
            }
            else
            {
                errorProvider1.SetError(textBoxMethodCallStart, "");
            }
        }

        /// <summary>
        /// Emptiness-only check for the start parent method, with the same result as
        /// ParentMethodStartTextChanged.
        /// </summary>
        private void CheckParentMethodStartRequired(object sender, System.EventArgs e)
        {
            if (textBoxParentMethodStart.Text == "")
            {
                errorProvider.SetError(textBoxParentMethodStart, "required !");
            }
            else
            {
                errorProvider.SetError(textBoxParentMethodStart, "");
            }
        }

        /// <summary>
        /// Emptiness-only check for the stop method box.
        /// </summary>
        private void CheckMethodCallStopRequired(object sender, System.EventArgs e)
        {
            if (textBoxMethodCallStop.Text == "")
            {
                errorProvider1c.SetError(textBoxMethodCallStop, "required !");
            }
            else
            {
                errorProvider1c.SetError(textBoxMethodCallStop, "");
            }
        }

        /// <summary>
        /// Emptiness-only check for the stop parent method box.
        /// </summary>
        private void CheckParentMethodStopRequired(object sender, System.EventArgs e)
        {
            if (textBoxParentMethodStop.Text == "")
            {
                errorProvider1b.SetError(textBoxParentMethodStop, "required !");
            }
            else
            {
                errorProvider1b.SetError(textBoxParentMethodStop, "");
            }
        }

        /// <summary>
        /// The activation radio buttons refresh both groups, because the stop group's cyclic option
        /// also depends on start-side state.
        /// </summary>
        private void AutomaticallyCheckedChanged(object sender, System.EventArgs e)
        {
            UpdateStartEventControls();
            UpdateStopEventControls();
        }

        private void ManuallyCheckedChanged(object sender, System.EventArgs e)
        {
            UpdateStartEventControls();
            UpdateStopEventControls();
        }

        /// <summary>
        /// The start trigger checkbox also feeds the cyclic-trace rule in UpdateStopEventControls,
        /// so both groups are refreshed here.
        /// </summary>
        private void TriggerMethodCallCheckedChanged(object sender, System.EventArgs e)
        {
            UpdateStartEventControls();
            UpdateStopEventControls();
        }

        /// <summary>
        /// Enables the start-event controls only while the start trigger checkbox is checked,
        /// keeping the group and the checkbox itself enabled so it can be toggled back. It leaves
        /// textBoxParentMethodStart alone; ParentMethodStartEnabledCheckedChanged owns that box.
        /// </summary>
        private void UpdateStartEventControls()
        {
            this.groupBoxStartEvent.Enabled = true;
            this.lbParentMethod.Enabled = this.checkBoxTriggerMethodCall.Checked;
            this.lbMethod.Enabled = this.checkBoxTriggerMethodCall.Checked;
            this.lbNumberOfCalls.Enabled = this.checkBoxTriggerMethodCall.Checked;
            this.lbRecordingStartDelay.Enabled = this.checkBoxTriggerMethodCall.Checked;
            this.buttonReflection1.Enabled = this.checkBoxTriggerMethodCall.Checked;
            this.buttonReflection2.Enabled = this.checkBoxTriggerMethodCall.Checked;
            this.checkBoxParentMethodStartEnabled.Enabled = this.checkBoxTriggerMethodCall.Checked;
            this.textBoxMethodCallStart.Enabled = this.checkBoxTriggerMethodCall.Checked;
            this.numericUpDownNumberOfCallsStart.Enabled = this.checkBoxTriggerMethodCall.Checked;
            this.numericUpDownPostDelayStart.Enabled = this.checkBoxTriggerMethodCall.Checked;
            this.comboBoxPostDelayStart.Enabled = this.checkBoxTriggerMethodCall.Checked;
            this.checkBoxTriggerMethodCall.Enabled = true;

            // Validation runs again after the enable change so error icons match the new state,
            // e.g. "required !" clears once the trigger is unticked.
            ValidateMethodCallStart(this, new System.ComponentModel.CancelEventArgs());
            ValidateParentMethodStart(this, new System.ComponentModel.CancelEventArgs());
        }

        /// <summary>
        /// Enables the stop-event controls from the stop trigger checkbox and decides whether
        /// cyclic tracing is available. The two validators at the end re-sync the stop error icons.
        /// </summary>
        private void UpdateStopEventControls()
        {
            bool stopEnabled = this.checkBoxTriggerStopEnabled.Checked;
            this.groupBoxCallStackStop.Enabled = true;
            this.lbParentMethodStop.Enabled = stopEnabled;
            this.lbNumberOfReturnsStop.Enabled = stopEnabled;
            this.textBoxMethodCallStop.Enabled = stopEnabled;
            this.numericUpDownNumberOfReturnsStop.Enabled = stopEnabled;
            this.checkBoxParentMethodStopEnabled.Enabled = stopEnabled;
            // This is overwritten just below: the parent-method box ends up enabled only when both
            // the stop trigger and its parent-method checkbox are checked.
            this.textBoxParentMethodStop.Enabled = stopEnabled;
            if (stopEnabled && this.checkBoxParentMethodStopEnabled.Checked)
            {
                this.textBoxParentMethodStop.Enabled = true;
            }
            else
            {
                this.textBoxParentMethodStop.Enabled = false;
            }
            this.buttonReflection3.Enabled = stopEnabled;
            this.buttonReflection4.Enabled = stopEnabled;
            this.lbMethodStop.Enabled = stopEnabled;
            this.checkBoxTriggerStopEnabled.Enabled = true;
            // Cyclic mode needs a start trigger plus at least one stop condition. With start on,
            // stop trigger off and stop delay on, it is enabled; with start off it is disabled and
            // cleared whatever the stop settings are.
            if (this.checkBoxTriggerMethodCall.Checked && (this.checkBoxTriggerStopEnabled.Checked || this.checkBoxRecordingStopDelayEnabled.Checked))
            {
                this.checkBoxCyclicTrace.Enabled = true;
            }
            else
            {
                // Unchecking here as well as disabling means a disabled cyclic option can never
                // stay selected.
                this.checkBoxCyclicTrace.Enabled = false;
                this.checkBoxCyclicTrace.Checked = false;
            }

            ValidateMethodCallStop(this, new System.ComponentModel.CancelEventArgs());
            ValidateParentMethodStop(this, new System.ComponentModel.CancelEventArgs());
        }

        /// <summary>
        /// Enables the stop delay value and unit together, then refreshes the stop group, because
        /// the delay counts as a stop condition in the cyclic rule.
        /// </summary>
        private void RecordingStopDelayEnabledCheckedChanged(object sender, System.EventArgs e)
        {
            bool delayEnabled = this.checkBoxRecordingStopDelayEnabled.Checked;
            this.numericUpDownPostDelayStop.Enabled = delayEnabled;
            this.comboBoxStopDelay.Enabled = delayEnabled;
            this.UpdateStopEventControls();
        }

        /// <summary>
        /// Acts only while the checkbox itself is enabled. In read-only mode
        /// SetChildControlsEnabled has disabled it, so programmatic changes do not re-enable the
        /// page.
        /// </summary>
        private void EnableExcludeListCheckedChanged(object sender, System.EventArgs e)
        {
            if (this.checkBoxEnableExcludeList.Enabled)
            {
                UpdateExcludeControls();
            }
        }

        /// <summary>
        /// Same guard as EnableExcludeListCheckedChanged. A failure is traced in full and reported
        /// with the code "ERR_CNF_PCF".
        /// </summary>
        private void EnableIncludeListCheckedChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (this.checkBoxEnableIncludeList.Enabled)
                {
                    UpdateIncludeControls();
                }
            }
            catch (System.Exception ex)
            {
                this.TraceMessage(ex.ToString());
                this.LogError("ERR_CNF_PCF");
            }
        }

        /// <summary>
        /// Sets every control on the exclude page, the checkbox included, to the checkbox state.
        /// The checkbox is then re-enabled so the user can always switch the list back on.
        /// </summary>
        private void UpdateExcludeControls()
        {
            bool enabled = this.checkBoxEnableExcludeList.Checked;
            foreach (Control control in this.tabPageExclude.Controls)
            {
                control.Enabled = enabled;
            }
            this.checkBoxEnableExcludeList.Enabled = true;
        }

        /// <summary>
        /// Include-page counterpart of UpdateExcludeControls; the checkbox is re-enabled last for
        /// the same reason.
        /// </summary>
        private void UpdateIncludeControls()
        {
            bool enabled = this.checkBoxEnableIncludeList.Checked;
            foreach (Control control in this.tabPageInclude.Controls)
            {
                control.Enabled = enabled;
            }
            this.checkBoxEnableIncludeList.Enabled = true;
        }

        /// <summary>
        /// Enables the stop parent-method box directly from its checkbox and re-validates it. This
        /// handler does not look at the stop trigger checkbox.
        /// </summary>
        private void ParentMethodStopEnabledCheckedChanged(object sender, System.EventArgs e)
        {
            this.textBoxParentMethodStop.Enabled = this.checkBoxParentMethodStopEnabled.Checked;
            ValidateParentMethodStop(this, new System.ComponentModel.CancelEventArgs());
        }

        /// <summary>
        /// UpdateStopEventControls already runs both stop validators, so the two calls that follow
        /// repeat that check with the same result.
        /// </summary>
        private void TriggerStopEnabledCheckedChanged(object sender, System.EventArgs e)
        {
            UpdateStopEventControls();
            ValidateMethodCallStop(this, new System.ComponentModel.CancelEventArgs());
            ValidateParentMethodStop(this, new System.ComponentModel.CancelEventArgs());
        }

        /// <summary>
        /// Start-side handler that enables the parent-method box from its checkbox and re-validates
        /// it.
        /// </summary>
        private void ParentMethodStartEnabledCheckedChanged(object sender, System.EventArgs e)
        {
            this.textBoxParentMethodStart.Enabled = this.checkBoxParentMethodStartEnabled.Checked;
            ValidateParentMethodStart(this, new System.ComponentModel.CancelEventArgs());
        }

        /// <summary>
        /// Fixed-name selectors for the trace callbacks; ticking the checkbox enables the text box
        /// through its CheckedChanged handler.
        /// </summary>
        private void SelectStartTraceFunction(object sender, System.EventArgs e)
        {
            this.textBoxStartTraceCallback.Text = "StartTraceCallbackTest";
            this.checkBoxEnableStartTraceCallback.Checked = true;
        }

        private void SelectStopTraceFunction(object sender, System.EventArgs e)
        {
            this.textBoxStopTraceCallback.Text = "StopTraceCallbackTest";
            this.checkBoxEnableStopTraceCallback.Checked = true;
        }

        /// <summary>
        /// Picks an .exe, .bat or any file as the start command. A confirmed choice also ticks the
        /// enable checkbox, whose handler enables the command, argument and auto-run controls.
        /// Cancelling returns with nothing changed.
        /// </summary>
        private void BrowseStartCommand(object sender, System.EventArgs e)
        {
            try
            {
                OpenFileDialog dialog = new OpenFileDialog();
                dialog.InitialDirectory = initialDirectory;
                dialog.RestoreDirectory = true;
                dialog.Filter = "Executables (*.exe)| *.exe|Batchfiles (*.bat)|*.bat|All Files (*.*)|*.*";
                dialog.FileName = "";
                dialog.CheckFileExists = true;
                dialog.CheckPathExists = true;

                if (dialog.ShowDialog() != DialogResult.OK) 
                {
                    return; 
                }
                textBoxStartCommand.Text = dialog.FileName;
                startCommandEnabledCheck.Checked = true;
            }
            catch (System.Exception ex)
            {
                this.TraceMessage(ex.ToString());
                this.LogError("ERR_FIL_SEF");
            }
        }

        /// <summary>
        /// Enables or disables the start command path, arguments and auto-run together from the one
        /// checkbox.
        /// </summary>
        private void StartCommandEnabledCheckedChanged(object sender, System.EventArgs e)
        {
            if (!startCommandEnabledCheck.Checked)
            {
                textBoxStartCommand.Enabled = false;
                textBoxStartCommandArguments.Enabled = false;
                checkBoxAutoRun.Enabled = false;
            }
            else
            {
                textBoxStartCommand.Enabled = true;
                textBoxStartCommandArguments.Enabled = true;
                checkBoxAutoRun.Enabled = true;
            }
        }

        /// <summary>
        /// Unticking disables the process name box and also empties it, so the name is cleared
        /// rather than kept hidden.
        /// </summary>
        private void CareForProcessNameCheckedChanged(object sender, System.EventArgs e)
        {
            if (!checkBoxCareForProcessName.Checked)
            {
                textBoxProcess.Enabled = false;
                textBoxProcess.Text = "";
            }
            else
            {
                textBoxProcess.Enabled = true;
            }
        }

        private void StartTraceCallbackCheckedChanged(object sender, System.EventArgs e)
        {
            this.textBoxStartTraceCallback.Enabled = this.checkBoxEnableStartTraceCallback.Checked;
        }

        private void StopTraceCallbackCheckedChanged(object sender, System.EventArgs e)
        {
            this.textBoxStopTraceCallback.Enabled = this.checkBoxEnableStopTraceCallback.Checked;
        }

        private void ParentMethodStartTextChanged(object sender, System.EventArgs e)
        {
            if (textBoxParentMethodStart.Text == "")
            {
                errorProvider.SetError(textBoxParentMethodStart, "required !");
            }
            else
            {
                errorProvider.SetError(textBoxParentMethodStart, "");
            }
        }

        private void MethodCallStopTextChanged(object sender, System.EventArgs e)
        {
            if (textBoxMethodCallStop.Text == "")
            {
                errorProvider1c.SetError(textBoxMethodCallStop, "required !");
            }
            else
            {
                errorProvider1c.SetError(textBoxMethodCallStop, "");
            }
        }

        private void ParentMethodStopTextChanged(object sender, System.EventArgs e)
        {
            if (textBoxParentMethodStop.Text == "")
            {
                errorProvider1b.SetError(textBoxParentMethodStop, "required !");
            }
            else
            {
                errorProvider1b.SetError(textBoxParentMethodStop, "");
            }
        }

        /// <summary>
        /// Delegates to ValidateCallbackApi with true.
        /// </summary>
        private void CallbackTestClick(object sender, System.EventArgs e)
        {

            ValidateCallbackApi(true);
        }

        /// <summary>
        /// Shared Validated handler for most editors in InitializeComponent, so leaving any edited
        /// field refreshes the modified marker.
        /// </summary>
        private void ControlValidated(object sender, System.EventArgs e)
        {
            this.UpdateModifiedState();
        }

        /// <summary>
        /// Marks or unmarks the tab title from zz(), then raises Modified with the same flag.
        /// </summary>
        private void UpdateModifiedState()
        {
            bool isChanged = zz();

            if (isChanged)
            {
                // The EndsWith guard stops asterisks from piling up: "Project Properties" becomes
                // "Project Properties*" once, however many times this runs.
                if (!Text.EndsWith("*"))
                {
                    TabText = Text = Text + "*";
                }
            }
            else
            {
                // TrimEnd strips every trailing '*', so "Name**" also goes back to "Name". Text
                // and TabText are kept equal.
                TabText = Text = Text.TrimEnd(new char[] { '*' });
            }

            if (modified != null)
            {
                modified(this, isChanged);
            }
        }

        /// <summary>
        /// Setting true disables every tab's direct children and records their Enabled values;
        /// setting false restores them.
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                SetControlsEnabled(!value);
            }
        }


        /// <summary>
        /// Covers the nested Start/Stop and Include/Exclude pages rather than their parent tab
        /// pages, because SetChildControlsEnabled reaches only direct children. Any exception is
        /// logged and the remaining pages are skipped.
        /// </summary>
        private void SetControlsEnabled(bool enabled)
        {
            try
            {

                SetChildControlsEnabled(tabPageTrace, enabled);
                SetChildControlsEnabled(tabPageStart, enabled);
                SetChildControlsEnabled(tabPageStop, enabled);
                SetChildControlsEnabled(tabPageInclude, enabled);
                SetChildControlsEnabled(tabPageExclude, enabled);
                SetChildControlsEnabled(tabPageDatatrace, enabled);
                SetChildControlsEnabled(tabPageCallbackAPI, enabled);
                SetChildControlsEnabled(tabPageAdvanced, enabled);
            }
            catch (System.Exception ex)
            {
                global::Shell.MainForm.LogException(ex);
            }
        }

        /// <summary>
        /// When disabling, records each child's Enabled value and then turns it off. When enabling,
        /// restores the recorded value, or sets true for a child never recorded. Disable and enable
        /// calls must alternate: a second disable in a row would record the already-false values.
        /// </summary>
        private void SetChildControlsEnabled(Control parent, Boolean enabled)
        {
            foreach (Control child in parent.Controls)
            {
                if (!enabled)
                {
                    savedEnabledStates[child] = child.Enabled;
                    child.Enabled = enabled;
                }
                else if (savedEnabledStates.ContainsKey(child))
                {
                    child.Enabled = savedEnabledStates[child];
                }
                else
                {
                    child.Enabled = enabled;
                }
            }
        }

        /// <summary>
        /// Returns the view itself.
        /// </summary>
        public PropertyPagesView PropertyPages
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Reads the GUID straight from projectConfig, so it throws until a project has been
        /// assigned.
        /// </summary>
        public string GUID
        {
            get { return projectConfig.GUID; }
        }

        /// <summary>
        /// Cancels validation, which keeps focus in the box, unless the text parses as an integer
        /// from 0 to 1024. For example, "2048" is rejected and "abc" gets "bad input format".
        /// MaxLength limits typing to 4 characters.
        /// </summary>
        private void ValidateMaxTraceStringLength(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The 256 here is always overwritten by TryParse, which sets length to 0 on failure.
            Int64 length = 256;
            e.Cancel = false;
            Boolean parsed = Int64.TryParse(textBoxMaxTraceStringLength.Text, out length);
            if (parsed == false)
            {
                e.Cancel = true;
                errorProvider2.SetError(textBoxMaxTraceStringLength, "bad input format");
            }
            else if ((length < 0))
            {
                e.Cancel = true;
                errorProvider2.SetError(textBoxMaxTraceStringLength, "value < 1");
            }
            else if ((length > 1024))
            {
                e.Cancel = true;
                errorProvider2.SetError(textBoxMaxTraceStringLength, "value > 1024");
            }
            else
            {
                errorProvider2.SetError(textBoxMaxTraceStringLength, "");
            }
        }

        /// <summary>
        /// Shows the project's ArgumentToolTip text as an error when that text exists and the
        /// argument box is blank or whitespace. Assumes at least one target computer and process
        /// entry; a missing StartCommand yields null and skips the check.
        /// </summary>
        private void ValidateStartCommandArguments(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string toolTipText = projectConfig.TargetComputer[0].TargetProcess[0].StartCommand?.ArgumentToolTip;
            if (toolTipText != null)
            {
                if (textBoxStartCommandArguments.Text.Trim().Length == 0)
                {
                    errorProvider3.SetError(textBoxStartCommandArguments, toolTipText);
                    // Returns before touching e.Cancel, so a blank argument shows the hint but
                    // does not hold focus.
                    return;
                }
            }
            errorProvider3.SetError(textBoxStartCommandArguments, "");
            if (e != null)
            {
                e.Cancel = false;
            }
        }

        /// <summary>
        /// Turning on return value tracing forces thread notification off. Turning it off again
        /// does not untick that hidden checkbox.
        /// </summary>
        private void AccessReturnValueCheckedChanged(object sender, System.EventArgs e)
        {
            if (checkBoxAccessReturnValue.Checked)
            {
                checkBoxDisableThreadNotification.Checked = true;
            }
        }

        private void StartCommandTextChanged(object sender, System.EventArgs e)
        {

        }
    }
}
