/*
 * Binds the property pages to a Project. LoadControls fills every control from a round-trip copy
 * of the first target computer and process, with missing settings elements created by Ensure;
 * StoreControls writes the controls back into a project, section by section in the same order. The
 * constructor and Create load once, LoadConfiguration swaps the project shown, and
 * StoreConfiguration saves into a document. zz compares serialized copies of the edited and the
 * saved project, with the controls stored into the edited copy. ValidateCallbackApi checks the
 * callback page against a DLL loaded through a trace session.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using ProjectStorage;
using velnotec.SpeedTrace.Migration.TraceOutputV1_1;

namespace Shell
{
    /// <summary>
    /// The project behind the property pages: every page is filled from the project's first
    /// target computer and process (LoadConfiguration) and written back into it
    /// (StoreConfiguration); the pages count as modified while what they show differs from the
    /// project as last saved (ProjectConfigOrig).
    /// </summary>
    public partial class PropertyPagesView
    {
        /// <summary>
        /// A null project, or one without a target computer or process, leaves the controls as
        /// InitializeComponent set them, since LoadControls returns at once.
        /// </summary>
        public PropertyPagesView(Project project)
        {
            InitializeComponent();
            projectConfig = project;
            initialDirectory = StoragePaths.ProjectDir;
            // The tab and window title change only when the project has a non-empty name;
            // otherwise they keep their designer text.
            if (project != null && !String.IsNullOrEmpty(project.Name))
            {
                TabText = Text = project.Name;
            }
            LoadControls(project);
        }

        /// <summary>
        /// Makes these pages the read-only pages of an archived output: they are known by the
        /// output's GUID, so that they are never taken for the pages of the project it came from.
        /// </summary>
        public void Create(string guid)
        {
            // The GUID goes into the project object the pages hold, not into a copy, so whoever
            // else holds that object sees it too.
            if (projectConfig != null)
            {
                projectConfig.GUID = guid;
            }
            // With the saved project being the very object shown, zz compares a copy carrying the
            // control values with a copy of that same object, so it reports a change only where
            // the controls differ from it.
            projectConfigOrig = projectConfig;
            LoadControls(projectConfig);
            ReadOnly = true;
        }

        public void LoadConfiguration(ProjectDocument cfg)
        {
            // Only the document's Project is kept; projectConfigOrig is left as it was, so the new
            // project is compared with the one last saved.
            projectConfig = cfg.Project;
            LoadControls(projectConfig);
            UpdateModifiedState();
        }

        public void StoreConfiguration(ProjectDocument cfg)
        {
            // The controls are written into cfg.Project in place before the pages switch to it.
            // cfg.Project needs a first target computer with a first target process, since
            // StoreControls indexes element 0 of both.
            StoreControls(cfg.Project);
            projectConfig = cfg.Project;
        }

        /// <summary>
        /// True while the pages show another project than the one last saved, or the project was
        /// never saved.
        /// </summary>
        private bool zz()
        {
            // LoadControls sets loading while it fills the controls, so a call made meanwhile
            // reports no modification.
            if (projectConfig == null || loading)
            {
                return false;
            }
            if (projectConfigOrig == null)
            {
                return true;
            }
            // Working on a round-trip copy keeps StoreControls from writing unsaved control values
            // into projectConfig itself.
            Serialization.XmlCloner cloner = new Serialization.XmlCloner();
            Project current = (Project)cloner.SerializeRoundTrip(projectConfig);
            StoreControls(current);
            // The name is copied from the saved project, so two projects that differ only in Name
            // count as unmodified.
            current.Name = projectConfigOrig.Name;
            Project original = (Project)cloner.SerializeRoundTrip(projectConfigOrig);
            // Ensure adds the defaulted elements to the saved copy as StoreControls did to the
            // current one; otherwise a saved file that left an element out would always differ
            // from the stored controls.
            Ensure(original.TargetComputer[0].TargetProcess[0]);
            // Comparing the whole XML also catches differences in fields no page shows, which
            // StoreControls leaves as they came from projectConfig.
            return ToXml(current) != ToXml(original);
        }

        private static string ToXml(Project project)
        {
            // A StringWriter gives both sides the same UTF-16 declaration, so only content
            // differences change the result.
            StringWriter writer = new StringWriter();
            new System.Xml.Serialization.XmlSerializer(typeof(Project)).Serialize(writer, project);
            return writer.ToString();
        }

        /// <summary>
        /// The callback test: the DLL to be called is loaded through the callback bridge and each
        /// enabled callback function is looked up in it. Each missing piece is reported as an
        /// error; with showResult the functions found are reported too. Nothing enabled and no DLL
        /// passes.
        /// </summary>
        public bool ValidateCallbackApi(bool showResult)
        {
            // Names are gathered in page order: start trigger, stop trigger, method enter, method
            // leave, start trace, stop trace; errors are reported in that order.
            ArrayList functions = new ArrayList();
            AddEnabledFunction(functions, checkBoxEnableStartTriggerCallback, textBoxStartTriggerCallback);
            AddEnabledFunction(functions, checkBoxEnableStopTriggerCallback, textBoxStopTriggerCallback);
            AddEnabledFunction(functions, checkBoxEnableMethodEnterCallback, textBoxMethodEnterCallback);
            AddEnabledFunction(functions, checkBoxEnableMethodLeaveCallback, textBoxMethodLeaveCallback);
            AddEnabledFunction(functions, checkBoxEnableStartTraceCallback, textBoxStartTraceCallback);
            AddEnabledFunction(functions, checkBoxEnableStopTraceCallback, textBoxStopTraceCallback);
            string dll = textBoxDllToBeCalled.Text.Trim();
            if (functions.Count == 0 && dll.Length == 0)
            {
                return true;
            }
            // A fresh session per test; Initialize gets the trimmed DLL text as typed.
            App.Interop.TraceSession session = new App.Interop.TraceSession();
            // An enabled function with an empty DLL field fails here with ERR_CBA_DLL and no
            // function is checked. A DLL with no function enabled is still loaded, so that case
            // tests only that it loads.
            if (dll.Length == 0 || !session.Initialize(dll))
            {
                LogError("ERR_CBA_DLL", dll);
                return false;
            }
            // Every function is checked even after one fails, so each missing name is logged; a
            // name enabled twice is checked and logged twice, and an enabled empty name is checked
            // as "".
            bool result = true;
            foreach (string function in functions)
            {
                if (!session.CheckFunction(function))
                {
                    LogError("ERR_CBA_FNC", function, dll);
                    result = false;
                }
                else if (showResult)
                {
                    // Found functions go to the status messages only when showResult asks for
                    // them; failures are logged either way.
                    global::Shell.MainForm.AddStatusMessage("MSG_CBA_FNC", function, dll);
                }
            }
            return result;
        }

        private static void AddEnabledFunction(ArrayList functions, CheckBox enabled, TextBox name)
        {
            // The name is added whenever its box is checked, even when the text is empty or only
            // spaces.
            if (enabled.Checked)
            {
                functions.Add(name.Text.Trim());
            }
        }

        /// <summary>
        /// True only for the duration of LoadControls; the finally resets it even when filling
        /// throws.
        /// </summary>
        private bool loading;

        private void LoadControls(Project project)
        {
            // A project without a first target computer or process leaves every control as it was,
            // and loading is never set.
            if (project == null || project.TargetComputer == null || project.TargetComputer.Length == 0
                || project.TargetComputer[0].TargetProcess == null || project.TargetComputer[0].TargetProcess.Length == 0)
            {
                return;
            }
            loading = true;
            try
            {
                // the pages show a copy with each missing settings element at its defaults
                ProjectTargetComputer computer = ((Project)new Serialization.XmlCloner().SerializeRoundTrip(project)).TargetComputer[0];
                ProjectTargetComputerTargetProcess process = computer.TargetProcess[0];
                // Ensure changes only the copy, so showing a project never adds elements to
                // projectConfig; only StoreControls does that.
                Ensure(process);
                textBoxComputer.Text = computer.Name ?? "";
                // A missing or empty process name unchecks the box, which also disables the
                // process field.
                checkBoxCareForProcessName.Checked = !String.IsNullOrEmpty(process.Name);
                textBoxProcess.Text = process.Name ?? "";
                textBoxProcess.Enabled = checkBoxCareForProcessName.Checked;

                ProjectTargetComputerTargetProcessStartCommand start = process.StartCommand;
                textBoxStartCommand.Text = start.Location ?? "";
                textBoxStartCommandArguments.Text = start.Arguments ?? "";
                checkBoxAutoRun.Checked = start.AutoRun;
                startCommandEnabledCheck.Checked = start.Enabled;
                // The handler is called directly because setting Checked to the value it already
                // has raises no CheckedChanged, so the dependent controls would keep a state from
                // an earlier project.
                StartCommandEnabledCheckedChanged(this, EventArgs.Empty);

                // SetValue clamps to the control's range, so an out-of-range limit shows as the
                // nearest bound instead of throwing ArgumentOutOfRangeException.
                SetValue(numericUpDownBufferSize, process.TraceBuffer.Limit);
                // Any kind other than Limited shows as the second button, which StoreControls
                // writes back as WrapAround.
                radioButtonTrace.Checked = process.TraceBuffer.Kind == ProjectTargetComputerTargetProcessTraceBufferKind.Limited;
                radioButtonTraceBack.Checked = !radioButtonTrace.Checked;

                ProjectTargetComputerTargetProcessTriggerStart triggerStart = process.Trigger.Start;
                radioButtonAutomatically.Checked = triggerStart.Arming.Immediate;
                radioButtonManually.Checked = !triggerStart.Arming.Immediate;
                SetValue(numericUpDownDelayStart, triggerStart.WakeupTime.Value);
                // The wake-up unit goes through the same SetUnit as the delays; an unknown unit
                // shows as "sec.".
                SetUnit(comboBoxStartDelay, triggerStart.WakeupTime.Unit);
                ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEvent startEvent = triggerStart.Arming.MethodBased.CallstackStartEvent;
                checkBoxTriggerMethodCall.Checked = triggerStart.Arming.MethodBased.Enabled;
                checkBoxParentMethodStartEnabled.Checked = startEvent.Callstack.ParentMethod.Enabled;
                textBoxParentMethodStart.Text = startEvent.Callstack.ParentMethod.Name ?? "";
                textBoxMethodCallStart.Text = startEvent.Callstack.Method.Name ?? "";
                SetValue(numericUpDownNumberOfCallsStart, startEvent.NumberOfCalls);
                SetValue(numericUpDownPostDelayStart, startEvent.RecordingStartDelay.Value);
                SetUnit(comboBoxPostDelayStart, startEvent.RecordingStartDelay.Unit);

                ProjectTargetComputerTargetProcessTriggerStop triggerStop = process.Trigger.Stop;
                ProjectTargetComputerTargetProcessTriggerStopDisarmingMethodBasedCallstackStopEvent stopEvent = triggerStop.Disarming.MethodBased.CallstackStopEvent;
                checkBoxTriggerStopEnabled.Checked = triggerStop.Disarming.Enabled;
                checkBoxParentMethodStopEnabled.Checked = stopEvent.Callstack.ParentMethod.Enabled;
                textBoxParentMethodStop.Text = stopEvent.Callstack.ParentMethod.Name ?? "";
                textBoxMethodCallStop.Text = stopEvent.Callstack.Method.Name ?? "";
                SetValue(numericUpDownNumberOfReturnsStop, stopEvent.NumberOfReturns);
                checkBoxRecordingStopDelayEnabled.Checked = triggerStop.RecordingStopDelay.Enabled;
                SetValue(numericUpDownPostDelayStop, triggerStop.RecordingStopDelay.Value);
                SetUnit(comboBoxStopDelay, triggerStop.RecordingStopDelay.Unit);
                RecordingStopDelayEnabledCheckedChanged(this, EventArgs.Empty);
                UpdateStartEventControls();
                // Set after UpdateStartEventControls, so the parent-method field ends up enabled
                // exactly when its own check box is checked, whatever that update set.
                textBoxParentMethodStart.Enabled = checkBoxParentMethodStartEnabled.Checked;
                checkBoxCyclicTrace.Checked = stopEvent.PostRecordingStopOperation.ReactivateStartTrigger.IsCyclic;
                UpdateStopEventControls();

                checkBoxEnableIncludeList.Checked = process.Filter.InclusionList.Enabled;
                // Each entry becomes one line; StoreControls rebuilds the entries only when this
                // text is edited.
                richTextBoxIncludeList.Text = ToLines(process.Filter.InclusionList.ListEntry);
                checkBoxEnableExcludeList.Checked = process.Filter.ExclusionList.Enabled;
                richTextBoxExcludeList.Text = ToLines(process.Filter.ExclusionList.ListEntry);
                UpdateIncludeControls();
                UpdateExcludeControls();
                // Any thread tracing kind but Single unchecks the box, which StoreControls writes
                // back as Multi.
                checkBoxFocusOnStartTriggerThread.Checked = process.ThreadTracing.Kind == ProjectTargetComputerTargetProcessThreadTracingKind.Single;

                ProjectTargetComputerTargetProcessCallbackAPI api = process.CallbackAPI;
                textBoxDllToBeCalled.Text = api.DllToBeCalled.DllName ?? "";
                checkBoxEnableStartTriggerCallback.Checked = api.TriggerFunctionCallbacks.StartTriggerCallback.Enabled;
                textBoxStartTriggerCallback.Text = api.TriggerFunctionCallbacks.StartTriggerCallback.Function.Name ?? "";
                checkBoxEnableStopTriggerCallback.Checked = api.TriggerFunctionCallbacks.StopTriggerCallback.Enabled;
                textBoxStopTriggerCallback.Text = api.TriggerFunctionCallbacks.StopTriggerCallback.Function.Name ?? "";
                checkBoxEnableMethodEnterCallback.Checked = api.EnterLeaveCallbacks.MethodEnterCallback.Enabled;
                textBoxMethodEnterCallback.Text = api.EnterLeaveCallbacks.MethodEnterCallback.Function.Name ?? "";
                checkBoxEnableMethodLeaveCallback.Checked = api.EnterLeaveCallbacks.MethodLeaveCallback.Enabled;
                textBoxMethodLeaveCallback.Text = api.EnterLeaveCallbacks.MethodLeaveCallback.Function.Name ?? "";
                checkBoxEnableStartTraceCallback.Checked = api.TraceFunctionCallbacks.StartTraceCallback.Enabled;
                textBoxStartTraceCallback.Text = api.TraceFunctionCallbacks.StartTraceCallback.Function.Name ?? "";
                checkBoxEnableStopTraceCallback.Checked = api.TraceFunctionCallbacks.StopTraceCallback.Enabled;
                textBoxStopTraceCallback.Text = api.TraceFunctionCallbacks.StopTraceCallback.Function.Name ?? "";
                // As with the start command, each handler is called directly so the callback
                // fields follow their boxes even when Checked did not change.
                StartTriggerCallbackCheckedChanged(this, EventArgs.Empty);
                StopTriggerCallbackCheckedChanged(this, EventArgs.Empty);
                MethodEnterCallbackCheckedChanged(this, EventArgs.Empty);
                MethodLeaveCallbackCheckedChanged(this, EventArgs.Empty);
                StartTraceCallbackCheckedChanged(this, EventArgs.Empty);
                StopTraceCallbackCheckedChanged(this, EventArgs.Empty);

                checkBoxAccessArguments.Checked = api.CallbackAPIParameters.AccessArguments.Enabled;
                checkBoxAccessReturnValue.Checked = api.CallbackAPIParameters.AccessReturnValue.Enabled;
                // This length goes through a text box without a range; StoreControls parses it
                // back and keeps the old value when the text is not an integer.
                textBoxMaxTraceStringLength.Text = api.CallbackAPIParameters.MaxTraceStringLength.Value.ToString();

                ProjectTargetComputerTargetProcessAdvanced advanced = process.Advanced;
                SetValue(numericUpDownGlobalMemorySize, advanced.GlobalMemorySize);
                checkBoxDisableThreadNotification.Checked = advanced.DisableThreadMonitoring.Enabled;
                checkBoxDisableInlining.Checked = advanced.DisableInlining.Enabled;
                checkBoxTraceUnmanagedCalls.Checked = advanced.TraceUnmanagedCode.Enabled;
                checkBoxUseCallbackReturnValue.Checked = advanced.UseCallbackReturnValue.Enabled;
                checkBoxFilterPermanent.Checked = advanced.FilterPermanent.Enabled;
            }
            finally
            {
                loading = false;
            }
        }

        /// <summary>
        /// Writes what the pages show into the project.
        /// </summary>
        private void StoreControls(Project project)
        {
            // Writes into the given project in place. Ensure first creates each missing settings
            // element, so every assignment below has a target.
            ProjectTargetComputer computer = project.TargetComputer[0];
            ProjectTargetComputerTargetProcess process = computer.TargetProcess[0];
            Ensure(process);
            computer.Name = textBoxComputer.Text;
            // With the box unchecked the name is stored as "", which LoadControls reads back as an
            // unchecked box and an empty field.
            process.Name = checkBoxCareForProcessName.Checked ? textBoxProcess.Text : "";

            process.StartCommand.Enabled = startCommandEnabledCheck.Checked;
            process.StartCommand.Location = textBoxStartCommand.Text;
            process.StartCommand.Arguments = textBoxStartCommandArguments.Text;
            process.StartCommand.AutoRun = checkBoxAutoRun.Checked;

            // NumericUpDown values are decimal; the cast to long truncates toward zero, e.g. 1.9
            // becomes 1.
            process.TraceBuffer.Limit = (long)numericUpDownBufferSize.Value;
            process.TraceBuffer.Kind = radioButtonTrace.Checked ? ProjectTargetComputerTargetProcessTraceBufferKind.Limited : ProjectTargetComputerTargetProcessTraceBufferKind.WrapAround;

            ProjectTargetComputerTargetProcessTriggerStart triggerStart = process.Trigger.Start;
            triggerStart.Arming.Immediate = radioButtonAutomatically.Checked;
            triggerStart.WakeupTime.Value = (double)numericUpDownDelayStart.Value;
            // The start delay, recording start delay and stop delay units are all parsed by
            // ParseStartDelayUnit.
            triggerStart.WakeupTime.Unit = ParseStartDelayUnit(comboBoxStartDelay.Text);
            ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEvent startEvent = triggerStart.Arming.MethodBased.CallstackStartEvent;
            triggerStart.Arming.MethodBased.Enabled = checkBoxTriggerMethodCall.Checked;
            startEvent.Callstack.ParentMethod.Enabled = checkBoxParentMethodStartEnabled.Checked;
            startEvent.Callstack.ParentMethod.Name = textBoxParentMethodStart.Text;
            startEvent.Callstack.Method.Name = textBoxMethodCallStart.Text;
            startEvent.NumberOfCalls = (long)numericUpDownNumberOfCallsStart.Value;
            startEvent.RecordingStartDelay.Value = (double)numericUpDownPostDelayStart.Value;
            startEvent.RecordingStartDelay.Unit = ParseStartDelayUnit(comboBoxPostDelayStart.Text);

            ProjectTargetComputerTargetProcessTriggerStop triggerStop = process.Trigger.Stop;
            ProjectTargetComputerTargetProcessTriggerStopDisarmingMethodBasedCallstackStopEvent stopEvent = triggerStop.Disarming.MethodBased.CallstackStopEvent;
            triggerStop.Disarming.Enabled = checkBoxTriggerStopEnabled.Checked;
            stopEvent.Callstack.ParentMethod.Enabled = checkBoxParentMethodStopEnabled.Checked;
            stopEvent.Callstack.ParentMethod.Name = textBoxParentMethodStop.Text;
            stopEvent.Callstack.Method.Name = textBoxMethodCallStop.Text;
            stopEvent.NumberOfReturns = (long)numericUpDownNumberOfReturnsStop.Value;
            stopEvent.PostRecordingStopOperation.ReactivateStartTrigger.IsCyclic = checkBoxCyclicTrace.Checked;
            triggerStop.RecordingStopDelay.Enabled = checkBoxRecordingStopDelayEnabled.Checked;
            triggerStop.RecordingStopDelay.Value = (double)numericUpDownPostDelayStop.Value;
            triggerStop.RecordingStopDelay.Unit = ParseStartDelayUnit(comboBoxStopDelay.Text);

            process.Filter.InclusionList.Enabled = checkBoxEnableIncludeList.Checked;
            // The entries are replaced only when the text differs from their lines, so an
            // unchanged list keeps its stored values, untrimmed ones too; e.g. entries "A" and "
            // B" show as "A\n B" and stay as they are, while rebuilding would trim " B" to "B" and
            // zz would see a change.
            if (richTextBoxIncludeList.Text != ToLines(process.Filter.InclusionList.ListEntry))
            {
                process.Filter.InclusionList.ListEntry = ToEntries(richTextBoxIncludeList.Text);
            }
            process.Filter.ExclusionList.Enabled = checkBoxEnableExcludeList.Checked;
            if (richTextBoxExcludeList.Text != ToLines(process.Filter.ExclusionList.ListEntry))
            {
                process.Filter.ExclusionList.ListEntry = ToEntries(richTextBoxExcludeList.Text);
            }
            process.ThreadTracing.Kind = checkBoxFocusOnStartTriggerThread.Checked ? ProjectTargetComputerTargetProcessThreadTracingKind.Single : ProjectTargetComputerTargetProcessThreadTracingKind.Multi;

            ProjectTargetComputerTargetProcessCallbackAPI api = process.CallbackAPI;
            api.DllToBeCalled.DllName = textBoxDllToBeCalled.Text;
            api.TriggerFunctionCallbacks.StartTriggerCallback.Enabled = checkBoxEnableStartTriggerCallback.Checked;
            api.TriggerFunctionCallbacks.StartTriggerCallback.Function.Name = textBoxStartTriggerCallback.Text;
            api.TriggerFunctionCallbacks.StopTriggerCallback.Enabled = checkBoxEnableStopTriggerCallback.Checked;
            api.TriggerFunctionCallbacks.StopTriggerCallback.Function.Name = textBoxStopTriggerCallback.Text;
            api.EnterLeaveCallbacks.MethodEnterCallback.Enabled = checkBoxEnableMethodEnterCallback.Checked;
            api.EnterLeaveCallbacks.MethodEnterCallback.Function.Name = textBoxMethodEnterCallback.Text;
            api.EnterLeaveCallbacks.MethodLeaveCallback.Enabled = checkBoxEnableMethodLeaveCallback.Checked;
            api.EnterLeaveCallbacks.MethodLeaveCallback.Function.Name = textBoxMethodLeaveCallback.Text;
            api.TraceFunctionCallbacks.StartTraceCallback.Enabled = checkBoxEnableStartTraceCallback.Checked;
            api.TraceFunctionCallbacks.StartTraceCallback.Function.Name = textBoxStartTraceCallback.Text;
            api.TraceFunctionCallbacks.StopTraceCallback.Enabled = checkBoxEnableStopTraceCallback.Checked;
            api.TraceFunctionCallbacks.StopTraceCallback.Function.Name = textBoxStopTraceCallback.Text;

            api.CallbackAPIParameters.AccessArguments.Enabled = checkBoxAccessArguments.Checked;
            api.CallbackAPIParameters.AccessReturnValue.Enabled = checkBoxAccessReturnValue.Checked;
            long length;
            // Text that is not an integer, e.g. "abc" or "", leaves the stored length as it was.
            if (Int64.TryParse(textBoxMaxTraceStringLength.Text, out length))
            {
                api.CallbackAPIParameters.MaxTraceStringLength.Value = length;
            }

            ProjectTargetComputerTargetProcessAdvanced advanced = process.Advanced;
            advanced.GlobalMemorySize = (long)numericUpDownGlobalMemorySize.Value;
            advanced.DisableThreadMonitoring.Enabled = checkBoxDisableThreadNotification.Checked;
            advanced.DisableInlining.Enabled = checkBoxDisableInlining.Checked;
            advanced.TraceUnmanagedCode.Enabled = checkBoxTraceUnmanagedCalls.Checked;
            advanced.UseCallbackReturnValue.Enabled = checkBoxUseCallbackReturnValue.Checked;
            advanced.FilterPermanent.Enabled = checkBoxFilterPermanent.Checked;
        }

        /// <summary>
        /// Creates each settings element a page edits that the project file left out.
        /// </summary>
        private static void Ensure(ProjectTargetComputerTargetProcess p)
        {
            // Fills gaps only: an element that is present is never replaced, so values read from
            // the file remain.
            if (p.StartCommand == null) p.StartCommand = new ProjectTargetComputerTargetProcessStartCommand();
            if (p.TraceBuffer == null) p.TraceBuffer = new ProjectTargetComputerTargetProcessTraceBuffer();
            if (p.ThreadTracing == null) p.ThreadTracing = new ProjectTargetComputerTargetProcessThreadTracing();
            if (p.Filter == null) p.Filter = new ProjectTargetComputerTargetProcessFilter();
            if (p.Filter.InclusionList == null) p.Filter.InclusionList = new ProjectTargetComputerTargetProcessFilterInclusionList();
            if (p.Filter.ExclusionList == null) p.Filter.ExclusionList = new ProjectTargetComputerTargetProcessFilterExclusionList();
            if (p.Trigger == null) p.Trigger = new ProjectTargetComputerTargetProcessTrigger();
            ProjectTargetComputerTargetProcessTrigger t = p.Trigger;
            if (t.Start == null) t.Start = new ProjectTargetComputerTargetProcessTriggerStart();
            if (t.Start.WakeupTime == null) t.Start.WakeupTime = new ProjectTargetComputerTargetProcessTriggerStartWakeupTime();
            if (t.Start.Arming == null) t.Start.Arming = new ProjectTargetComputerTargetProcessTriggerStartArming();
            if (t.Start.Arming.MethodBased == null) t.Start.Arming.MethodBased = new ProjectTargetComputerTargetProcessTriggerStartArmingMethodBased();
            if (t.Start.Arming.MethodBased.CallstackStartEvent == null) t.Start.Arming.MethodBased.CallstackStartEvent = new ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEvent();
            ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEvent se = t.Start.Arming.MethodBased.CallstackStartEvent;
            // The Callstack helper returns the existing element or a new one, with both
            // ParentMethod and Method present in either case.
            se.Callstack = Ensure(se.Callstack);
            if (se.RecordingStartDelay == null) se.RecordingStartDelay = new ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEventRecordingStartDelay();
            if (t.Stop == null) t.Stop = new ProjectTargetComputerTargetProcessTriggerStop();
            if (t.Stop.RecordingStopDelay == null) t.Stop.RecordingStopDelay = new ProjectTargetComputerTargetProcessTriggerStopRecordingStopDelay();
            if (t.Stop.Disarming == null) t.Stop.Disarming = new ProjectTargetComputerTargetProcessTriggerStopDisarming();
            if (t.Stop.Disarming.MethodBased == null) t.Stop.Disarming.MethodBased = new ProjectTargetComputerTargetProcessTriggerStopDisarmingMethodBased();
            if (t.Stop.Disarming.MethodBased.CallstackStopEvent == null) t.Stop.Disarming.MethodBased.CallstackStopEvent = new ProjectTargetComputerTargetProcessTriggerStopDisarmingMethodBasedCallstackStopEvent();
            ProjectTargetComputerTargetProcessTriggerStopDisarmingMethodBasedCallstackStopEvent ee = t.Stop.Disarming.MethodBased.CallstackStopEvent;
            ee.Callstack = Ensure(ee.Callstack);
            if (ee.PostRecordingStopOperation == null) ee.PostRecordingStopOperation = new ProjectTargetComputerTargetProcessTriggerStopDisarmingMethodBasedCallstackStopEventPostRecordingStopOperation();
            if (ee.PostRecordingStopOperation.ReactivateStartTrigger == null) ee.PostRecordingStopOperation.ReactivateStartTrigger = new ProjectTargetComputerTargetProcessTriggerStopDisarmingMethodBasedCallstackStopEventPostRecordingStopOperationReactivateStartTrigger();
            // a new project document holds every callback and advanced setting
            ProjectTargetComputerTargetProcess defaults = new ProjectDocument().Project.TargetComputer[0].TargetProcess[0];
            // The default objects are assigned themselves, not copies; defaults is built anew on
            // each call, so two projects get separate objects.
            if (p.CallbackAPI == null) p.CallbackAPI = defaults.CallbackAPI;
            if (p.Advanced == null) p.Advanced = defaults.Advanced;
            ProjectTargetComputerTargetProcessCallbackAPI api = p.CallbackAPI;
            if (api.DllToBeCalled == null) api.DllToBeCalled = defaults.CallbackAPI.DllToBeCalled;
            if (api.TriggerFunctionCallbacks == null) api.TriggerFunctionCallbacks = defaults.CallbackAPI.TriggerFunctionCallbacks;
            if (api.EnterLeaveCallbacks == null) api.EnterLeaveCallbacks = defaults.CallbackAPI.EnterLeaveCallbacks;
            if (api.TraceFunctionCallbacks == null) api.TraceFunctionCallbacks = defaults.CallbackAPI.TraceFunctionCallbacks;
            if (api.CallbackAPIParameters == null) api.CallbackAPIParameters = defaults.CallbackAPI.CallbackAPIParameters;
            // A present CallbackAPIParameters without a MaxTraceStringLength takes the default
            // length element only.
            if (api.CallbackAPIParameters.MaxTraceStringLength == null) api.CallbackAPIParameters.MaxTraceStringLength = defaults.CallbackAPI.CallbackAPIParameters.MaxTraceStringLength;
            if (p.Advanced.DisableThreadMonitoring == null) p.Advanced.DisableThreadMonitoring = new ProjectTargetComputerTargetProcessAdvancedDisableThreadMonitoring();
        }

        private static Callstack Ensure(Callstack callstack)
        {
            if (callstack == null) callstack = new Callstack();
            if (callstack.ParentMethod == null) callstack.ParentMethod = new CallstackParentMethod();
            if (callstack.Method == null) callstack.Method = new CallstackMethod();
            return callstack;
        }

        private static string ToLines(ListEntry[] entries)
        {
            ArrayList lines = new ArrayList();
            // A null array reads as no entries and gives "".
            foreach (ListEntry entry in entries ?? new ListEntry[0])
            {
                lines.Add(entry.Value);
            }
            return String.Join("\n", (string[])lines.ToArray(typeof(string)));
        }

        /// <summary>
        /// One list entry per non-empty line; no lines give no entries (null), as a file without
        /// ListEntry elements reads.
        /// </summary>
        private static ListEntry[] ToEntries(string text)
        {
            ArrayList entries = new ArrayList();
            // Splitting on '\r' and '\n' alike leaves an empty piece inside each "\r\n", which the
            // blank test drops; e.g. "A\r\n\r\n B " gives the entries "A" and "B".
            foreach (string line in text.Split(new char[] { '\r', '\n' }))
            {
                if (line.Trim().Length > 0)
                {
                    ListEntry entry = new ListEntry();
                    entry.Value = line.Trim();
                    entries.Add(entry);
                }
            }
            return entries.Count == 0 ? null : (ListEntry[])entries.ToArray(typeof(ListEntry));
        }

        private static decimal Clamp(NumericUpDown box, double value)
        {
            // Converts to decimal and clamps, e.g. with range 0 to 100, 250.0 gives 100 and -3.0
            // gives 0; a double beyond decimal's range makes the cast throw OverflowException.
            return Math.Max(box.Minimum, Math.Min(box.Maximum, (decimal)value));
        }

        private static void SetValue(NumericUpDown box, double value)
        {
            box.Value = Clamp(box, value);
        }

        /// <summary>
        /// Selects the unit's text ("µsec.", "msec.", "sec.", "min."), or "sec." where the list
        /// does not hold it.
        /// </summary>
        private static void SetUnit(ComboBox box, ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEventRecordingStartDelayUnit unit)
        {
            // An index of -1 clears the selection.
            box.SelectedIndex = UnitIndex(box, unit);
        }

        private static int UnitIndex(ComboBox box, ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEventRecordingStartDelayUnit unit)
        {
            // The unit's integer value picks its text by position, 0 for "µsec." up to 3 for
            // "min."; a value outside 0..3 throws IndexOutOfRangeException.
            string[] texts = { "µsec.", "msec.", "sec.", "min." };
            int index = box.Items.IndexOf(texts[(int)unit]);
            // When the list holds neither the unit's text nor "sec.", this returns -1 and SetUnit
            // clears the selection.
            return index >= 0 ? index : box.Items.IndexOf("sec.");
        }
    }
}
