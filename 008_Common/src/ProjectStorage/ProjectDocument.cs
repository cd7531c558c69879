/*
 * Holds one Project and manages its lifetime. The constructor fills defaults into a freshly
 * obtained Project, Create swaps in a caller's Project, SaveToFile writes it as XML, and Clone
 * produces an independent copy through an XML round trip with a fresh GUID. Every construction,
 * including the ones inside Create and Clone, runs InitializeDefaults, so the default setup must
 * succeed even when the result is about to be replaced. ToSeconds turns a delay and its unit into
 * seconds, and a static field reads the first processor's clock speed through WMI once, when the
 * class is first used.
 */
namespace ProjectStorage
{
    using velnotec.SpeedTrace.Migration.TraceOutputV1_1;
    using System;
    using System.Management;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization.Formatters.Soap;
    using System.Xml.Serialization;
    using System.IO;

    [Serializable]
    public partial class ProjectDocument
    {
        /// <summary>
        /// Replaced as a whole by Create and CopyProjectTo, and renamed in place by SaveToFile.
        /// </summary>
        public Project Project;

        public ProjectDocument()
        {

            this.InitializeDefaults();

        }

        private void InitializeDefaults()
        {
            
            // The Project from l must have at least one target computer with one target process
            // and a non-null Trigger.Start, or the indexing and the WakeupTime assignment below
            // throw and construction fails.
            Project project = this.l();
            this.Project = project;
            ProjectTargetComputerTargetProcess process = this.Project.TargetComputer[0].TargetProcess[0];
            // Each container object is created before its children are set, because the nested
            // assignments dereference it; these lines replace whatever l put in WakeupTime,
            // CallbackAPI and Advanced.
            process.Trigger.Start.WakeupTime = new ProjectTargetComputerTargetProcessTriggerStartWakeupTime();
            process.CallbackAPI = new ProjectTargetComputerTargetProcessCallbackAPI();
            process.CallbackAPI.DllToBeCalled = new ProjectTargetComputerTargetProcessCallbackAPIDllToBeCalled();
            process.CallbackAPI.DllToBeCalled.DllName = "";
            process.CallbackAPI.TriggerFunctionCallbacks = new ProjectTargetComputerTargetProcessCallbackAPITriggerFunctionCallbacks();
            process.CallbackAPI.TriggerFunctionCallbacks.StartTriggerCallback = new ProjectTargetComputerTargetProcessCallbackAPITriggerFunctionCallbacksStartTriggerCallback();
            process.CallbackAPI.TriggerFunctionCallbacks.StartTriggerCallback.Function = new ProjectTargetComputerTargetProcessCallbackAPITriggerFunctionCallbacksStartTriggerCallbackFunction();
            process.CallbackAPI.TriggerFunctionCallbacks.StartTriggerCallback.Function.Name = "";
            process.CallbackAPI.TriggerFunctionCallbacks.StopTriggerCallback = new ProjectTargetComputerTargetProcessCallbackAPITriggerFunctionCallbacksStopTriggerCallback();
            process.CallbackAPI.TriggerFunctionCallbacks.StopTriggerCallback.Function = new ProjectTargetComputerTargetProcessCallbackAPITriggerFunctionCallbacksStopTriggerCallbackFunction();
            process.CallbackAPI.TriggerFunctionCallbacks.StopTriggerCallback.Function.Name = "";
            process.CallbackAPI.EnterLeaveCallbacks = new ProjectTargetComputerTargetProcessCallbackAPIEnterLeaveCallbacks();
            process.CallbackAPI.EnterLeaveCallbacks.MethodEnterCallback = new ProjectTargetComputerTargetProcessCallbackAPIEnterLeaveCallbacksMethodEnterCallback();
            process.CallbackAPI.EnterLeaveCallbacks.MethodEnterCallback.Function = new ProjectTargetComputerTargetProcessCallbackAPIEnterLeaveCallbacksMethodEnterCallbackFunction();
            process.CallbackAPI.EnterLeaveCallbacks.MethodEnterCallback.Function.Name = "";
            process.CallbackAPI.EnterLeaveCallbacks.MethodLeaveCallback = new ProjectTargetComputerTargetProcessCallbackAPIEnterLeaveCallbacksMethodLeaveCallback();
            process.CallbackAPI.EnterLeaveCallbacks.MethodLeaveCallback.Function = new ProjectTargetComputerTargetProcessCallbackAPIEnterLeaveCallbacksMethodLeaveCallbackFunction();
            process.CallbackAPI.EnterLeaveCallbacks.MethodLeaveCallback.Function.Name = "";
            process.CallbackAPI.TraceFunctionCallbacks = new ProjectTargetComputerTargetProcessCallbackAPITraceFunctionCallbacks();
            process.CallbackAPI.TraceFunctionCallbacks.StartTraceCallback = new ProjectTargetComputerTargetProcessCallbackAPITraceFunctionCallbacksStartTraceCallback();
            process.CallbackAPI.TraceFunctionCallbacks.StartTraceCallback.Function = new ProjectTargetComputerTargetProcessCallbackAPITraceFunctionCallbacksStartTraceCallbackFunction();
            process.CallbackAPI.TraceFunctionCallbacks.StartTraceCallback.Function.Name = "";
            process.CallbackAPI.TraceFunctionCallbacks.StopTraceCallback = new ProjectTargetComputerTargetProcessCallbackAPITraceFunctionCallbacksStopTraceCallback();
            process.CallbackAPI.TraceFunctionCallbacks.StopTraceCallback.Function = new ProjectTargetComputerTargetProcessCallbackAPITraceFunctionCallbacksStopTraceCallbackFunction();
            process.CallbackAPI.TraceFunctionCallbacks.StopTraceCallback.Function.Name = "";
            process.CallbackAPI.CallbackAPIParameters = new ProjectTargetComputerTargetProcessCallbackAPICallbackAPIParameters();
            process.CallbackAPI.CallbackAPIParameters.AccessArguments = new ProjectTargetComputerTargetProcessCallbackAPICallbackAPIParametersAccessArguments();
            process.CallbackAPI.CallbackAPIParameters.AccessArguments.Enabled = false;
            process.CallbackAPI.CallbackAPIParameters.AccessReturnValue = new ProjectTargetComputerTargetProcessCallbackAPICallbackAPIParametersAccessReturnValue();
            process.CallbackAPI.CallbackAPIParameters.AccessReturnValue.Enabled = false;
            process.CallbackAPI.CallbackAPIParameters.MaxTraceStringLength = new ProjectTargetComputerTargetProcessCallbackAPICallbackAPIParametersMaxTraceStringLength();
            // The maximum trace string length defaults to 0x100, that is 256.
            process.CallbackAPI.CallbackAPIParameters.MaxTraceStringLength.Value = 0x100L;
            process.Advanced = new ProjectTargetComputerTargetProcessAdvanced();
            process.Advanced.FilterPermanent = new ProjectTargetComputerTargetProcessAdvancedFilterPermanent();
            // Of the four advanced switches only FilterPermanent and TraceUnmanagedCode start
            // enabled.
            process.Advanced.FilterPermanent.Enabled = true;
            process.Advanced.TraceUnmanagedCode = new ProjectTargetComputerTargetProcessAdvancedTraceUnmanagedCode();
            process.Advanced.TraceUnmanagedCode.Enabled = true;
            process.Advanced.DisableInlining = new ProjectTargetComputerTargetProcessAdvancedDisableInlining();
            process.Advanced.DisableInlining.Enabled = false;
            process.Advanced.UseCallbackReturnValue = new ProjectTargetComputerTargetProcessAdvancedUseCallbackReturnValue();
            process.Advanced.UseCallbackReturnValue.Enabled = false;
        }

        /// <summary>
        /// Returns null instead of throwing if construction fails; the default Project built by the
        /// constructor is dropped and the caller's instance is stored by reference, not copied.
        /// </summary>
        public static ProjectDocument Create(Project project)
        {
            ProjectDocument document = null;
            try
            {
                document = new ProjectDocument();
                document.Project = project;
            }
            catch (Exception)
            {
            }
            return document;
        }

        public virtual bool SaveToFile(string fileName)
        {
            Project project = null;
            project = this.Project;
            // Renames the live Project itself: for fileName "a.ipt" the Name becomes "a.xpt" while
            // the file is still written to "a.ipt"; Replace changes every ".ipt" in the path.
            project.Name = fileName;
            project.Name = project.Name.Replace(".ipt", ".xpt");
            this.Project = project;
            XmlSerializer serializer = new XmlSerializer(project.GetType());
            StreamWriter textWriter = new StreamWriter(fileName);
            // The XML goes to the writer's underlying stream, so the StreamWriter's own text
            // encoding is not used; errors propagate, and true is returned only once writing has
            // finished.
            serializer.Serialize(textWriter.BaseStream, project);
            textWriter.Close();
            return true;
        }

        public virtual ProjectDocument Clone()
        {
            // The new document starts with defaults; if this.Project is null the copy keeps those
            // defaults instead of being null.
            ProjectDocument copy = new ProjectDocument();
            if (this.Project != null)
            {
                this.CopyProjectTo(copy);
            }
            return copy;
        }

        private void CopyProjectTo(ProjectDocument target)
        {
            try
            {
                Serialization.XmlCloner cloner = new Serialization.XmlCloner();
                // The XML round trip gives the copy its own object graph, limited to what
                // XmlSerializer writes, and the copy then gets a new GUID so it can be told apart
                // from the source. Any failure is swallowed, leaving the target with its default
                // Project.
                target.Project = (Project)cloner.SerializeRoundTrip(this.Project);
                target.Project.GUID = Guid.NewGuid().ToString();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Initialized once when the class is first touched, so the first use of ProjectDocument
        /// pays for one WMI query.
        /// </summary>
        private static uint cpuClockSpeed = GetCpuClockSpeed();

        public static uint GetCpuClockSpeed()
        {
            // Addresses the WMI Win32_Processor instance with DeviceID CPU0; the lookup happens
            // when the property is read, and any failure there leaves the result at 0.
            ManagementObject processor = new ManagementObject("Win32_Processor.DeviceID='CPU0'");
            uint clockSpeed = 0;
            try
            {
                clockSpeed = (uint)processor["CurrentClockSpeed"];
            }
            catch (Exception)
            {
            }
            processor.Dispose();
            return clockSpeed;
        }

        private Guid GUID
        {
            get
            {
                if (this.Project != null)
                {
                    // Parses the stored string, so a Project whose GUID is null or not in a GUID
                    // format makes this getter throw; without a Project it yields Guid.Empty.
                    return new Guid(this.Project.GUID);
                }
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Converts a recording start delay to seconds: 250 MilliSeconds gives 0.25, 2 Minutes
        /// gives 120, and any unit not listed returns 0.0.
        /// </summary>
        private double ToSeconds(double value, ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEventRecordingStartDelayUnit delayUnit)
        {
            ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEventRecordingStartDelayUnit unit = delayUnit;
            switch (unit)
            {
                case ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEventRecordingStartDelayUnit.MilliSeconds:
                    return (value / 1000.0);

                case ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEventRecordingStartDelayUnit.Seconds:
                    return value;

                case ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEventRecordingStartDelayUnit.Minutes:
                    return (value * 60.0);

                case ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEventRecordingStartDelayUnit.MicroSeconds:
                    return (value / 1000000.0);
            }
            return 0.0;
        }
    }
}
