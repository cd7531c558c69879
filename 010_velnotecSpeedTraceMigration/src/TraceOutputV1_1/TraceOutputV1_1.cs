/*
 * Defines the object model that XmlSerializer maps to and from a trace-output XML document, with
 * no logic of its own. TraceOutput is the root; it holds a project description, a table of method
 * IDs and names, trace-item metadata, clock synchronization values and profiler overhead figures.
 * Each nested class stands for one element level, so the class chain mirrors the element nesting
 * from target process down to callbacks, start and stop triggers, filters, thread tracing and
 * trace buffer. Fields marked XmlAttribute become attributes; all other public fields become child
 * elements, written in declaration order.
 */
namespace velnotec.SpeedTrace.Migration.TraceOutputV1_1 {
    using System.Xml.Serialization;

    public class ProjectTargetComputerTargetProcessCallbackAPITriggerFunctionCallbacksStopTriggerCallbackFunction {
        [System.Xml.Serialization.XmlAttribute()]
        public string Name;
    }

    /// <summary>
    /// Function is a child element and Enabled an attribute; a null Function is left out when
    /// writing and stays null when the element is missing on read.
    /// </summary>
    public class ProjectTargetComputerTargetProcessCallbackAPITriggerFunctionCallbacksStopTriggerCallback {
        public ProjectTargetComputerTargetProcessCallbackAPITriggerFunctionCallbacksStopTriggerCallbackFunction Function;
        [System.Xml.Serialization.XmlAttribute()]
        public bool Enabled;
    }

    public class ProjectTargetComputerTargetProcessCallbackAPITriggerFunctionCallbacksStartTriggerCallbackFunction {
        [System.Xml.Serialization.XmlAttribute()]
        public string Name;
    }

    public class ProjectTargetComputerTargetProcessCallbackAPITriggerFunctionCallbacksStartTriggerCallback {
        public ProjectTargetComputerTargetProcessCallbackAPITriggerFunctionCallbacksStartTriggerCallbackFunction Function;
        [System.Xml.Serialization.XmlAttribute()]
        public bool Enabled;
    }

    /// <summary>
    /// The start callback is written before the stop callback because XmlSerializer follows field
    /// declaration order.
    /// </summary>
    public class ProjectTargetComputerTargetProcessCallbackAPITriggerFunctionCallbacks {
        public ProjectTargetComputerTargetProcessCallbackAPITriggerFunctionCallbacksStartTriggerCallback StartTriggerCallback;
        public ProjectTargetComputerTargetProcessCallbackAPITriggerFunctionCallbacksStopTriggerCallback StopTriggerCallback;
    }

    public class ProjectTargetComputerTargetProcessCallbackAPIDllToBeCalled {
        [System.Xml.Serialization.XmlAttribute()]
        public string DllName;
    }

    /// <summary>
    /// The five children are written in the order declared here, and any that are null are omitted.
    /// </summary>
    public class ProjectTargetComputerTargetProcessCallbackAPI {
        public ProjectTargetComputerTargetProcessCallbackAPIDllToBeCalled DllToBeCalled;
        public ProjectTargetComputerTargetProcessCallbackAPITriggerFunctionCallbacks TriggerFunctionCallbacks;
        public ProjectTargetComputerTargetProcessCallbackAPIEnterLeaveCallbacks EnterLeaveCallbacks;
        public ProjectTargetComputerTargetProcessCallbackAPITraceFunctionCallbacks TraceFunctionCallbacks;
        public ProjectTargetComputerTargetProcessCallbackAPICallbackAPIParameters CallbackAPIParameters;
    }

    /// <summary>
    /// Only the stop delay carries an Enabled flag; its Unit reuses the start-delay unit enum, so
    /// this delay, the start delay and the wake-up time all share the same four units.
    /// </summary>
    public class ProjectTargetComputerTargetProcessTriggerStopRecordingStopDelay {
        [System.Xml.Serialization.XmlAttribute()]
        public bool Enabled;
        [System.Xml.Serialization.XmlAttribute()]
        public double Value;
        /// <summary>
        /// The unit is written as the enum member name, e.g. Unit="MilliSeconds"; text matching no
        /// member makes deserialization throw InvalidOperationException.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEventRecordingStartDelayUnit Unit;
    }

    public class ProjectTargetComputerTargetProcessTriggerStopDisarmingMethodBasedCallstackStopEventPostRecordingStopOperationReactivateStartTrigger {
        [System.Xml.Serialization.XmlAttribute()]
        public bool IsCyclic;
    }

    public class ProjectTargetComputerTargetProcessTriggerStopDisarmingMethodBasedCallstackStopEventPostRecordingStopOperation {
        public ProjectTargetComputerTargetProcessTriggerStopDisarmingMethodBasedCallstackStopEventPostRecordingStopOperationReactivateStartTrigger ReactivateStartTrigger;
    }

    /// <summary>
    /// NumberOfReturns is a long child element, so it is always written, even as 0, since a value
    /// type cannot be omitted as null.
    /// </summary>
    public class ProjectTargetComputerTargetProcessTriggerStopDisarmingMethodBasedCallstackStopEvent {
        public Callstack Callstack;
        public long NumberOfReturns;
        public ProjectTargetComputerTargetProcessTriggerStopDisarmingMethodBasedCallstackStopEventPostRecordingStopOperation PostRecordingStopOperation;
    }

    /// <summary>
    /// XmlRoot lets Callstack be a document root in its own right; when nested in a start or stop
    /// event it is written under that event's field name.
    /// </summary>
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class Callstack {
        public CallstackParentMethod ParentMethod;
        public CallstackMethod Method;
    }

    /// <summary>
    /// Unlike the called method, the parent entry carries its own Enabled attribute.
    /// </summary>
    public class CallstackParentMethod {
        [System.Xml.Serialization.XmlAttribute()]
        public string Name;
        [System.Xml.Serialization.XmlAttribute()]
        public bool Enabled;
    }

    public class CallstackMethod {
        [System.Xml.Serialization.XmlAttribute()]
        public string Name;
    }

    public class ProjectTargetComputerTargetProcessTriggerStopDisarmingMethodBased {
        public ProjectTargetComputerTargetProcessTriggerStopDisarmingMethodBasedCallstackStopEvent CallstackStopEvent;
    }

    public class ProjectTargetComputerTargetProcessTriggerStopDisarming {
        public ProjectTargetComputerTargetProcessTriggerStopDisarmingMethodBased MethodBased;
        [System.Xml.Serialization.XmlAttribute()]
        public bool Enabled;
    }

    public class ProjectTargetComputerTargetProcessTriggerStop {
        public ProjectTargetComputerTargetProcessTriggerStopDisarming Disarming;
        public ProjectTargetComputerTargetProcessTriggerStopRecordingStopDelay RecordingStopDelay;
    }

    public class ProjectTargetComputerTargetProcessTriggerStartWakeupTime {
        [System.Xml.Serialization.XmlAttribute()]
        public double Value;
        [System.Xml.Serialization.XmlAttribute()]
        public ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEventRecordingStartDelayUnit Unit;
    }

    public class ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEventRecordingStartDelay {
        [System.Xml.Serialization.XmlAttribute()]
        public double Value;
        [System.Xml.Serialization.XmlAttribute()]
        public ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEventRecordingStartDelayUnit Unit;
    }

    /// <summary>
    /// NumberOfCalls is a child element like NumberOfReturns on the stop side, and is written even
    /// when it is 0.
    /// </summary>
    public class ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEvent {
        public Callstack Callstack;
        public long NumberOfCalls;
        public ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEventRecordingStartDelay RecordingStartDelay;
    }

    public class ProjectTargetComputerTargetProcessTriggerStartArmingMethodBased {
        public ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEvent CallstackStartEvent;
        [System.Xml.Serialization.XmlAttribute()]
        public bool Enabled;
    }

    /// <summary>
    /// MethodBased is a child element and Immediate an attribute, so both can be present at once;
    /// nothing here checks how they combine.
    /// </summary>
    public class ProjectTargetComputerTargetProcessTriggerStartArming {
        public ProjectTargetComputerTargetProcessTriggerStartArmingMethodBased MethodBased;
        [System.Xml.Serialization.XmlAttribute()]
        public bool Immediate;
    }

    public class ProjectTargetComputerTargetProcessTriggerStart {
        public ProjectTargetComputerTargetProcessTriggerStartArming Arming;
        public ProjectTargetComputerTargetProcessTriggerStartWakeupTime WakeupTime;
    }

    public class ProjectTargetComputerTargetProcessTrigger {
        public ProjectTargetComputerTargetProcessTriggerStart Start;
        public ProjectTargetComputerTargetProcessTriggerStop Stop;
    }

    /// <summary>
    /// XmlElementAttribute flattens the array: each entry becomes a sibling &lt;ListEntry
    /// Value="..."/&gt; directly under the list element, with no wrapper element, and a null array
    /// writes no entries.
    /// </summary>
    public class ProjectTargetComputerTargetProcessFilterExclusionList {
        [System.Xml.Serialization.XmlElementAttribute("ListEntry")]
        public ListEntry[] ListEntry;
        [System.Xml.Serialization.XmlAttribute()]
        public bool Enabled;
    }

    [XmlRoot(Namespace = "", IsNullable = false)]
    public class ListEntry {
        [System.Xml.Serialization.XmlAttribute()]
        public string Value;
    }

    /// <summary>
    /// Same layout as the exclusion list; the two classes differ only in the parent element they
    /// sit under.
    /// </summary>
    public class ProjectTargetComputerTargetProcessFilterInclusionList {
        [System.Xml.Serialization.XmlElementAttribute("ListEntry")]
        public ListEntry[] ListEntry;
        [System.Xml.Serialization.XmlAttribute()]
        public bool Enabled;
    }

    /// <summary>
    /// Written as the text Single or Multi; renaming a member changes the XML, while reordering
    /// does not.
    /// </summary>
    public enum ProjectTargetComputerTargetProcessThreadTracingKind {
        Single,
        Multi,
    }

    public enum ProjectTargetComputerTargetProcessTraceBufferKind {
        Limited,
        WrapAround,
    }

    public class ProjectTargetComputerTargetProcessFilter {
        public ProjectTargetComputerTargetProcessFilterInclusionList InclusionList;
        public ProjectTargetComputerTargetProcessFilterExclusionList ExclusionList;
    }

    /// <summary>
    /// Members are written by name, so adding one is compatible with existing files, but renaming
    /// one breaks reading of files that use the old name.
    /// </summary>
    public enum ProjectTargetComputerTargetProcessTriggerStartArmingMethodBasedCallstackStartEventRecordingStartDelayUnit {
        MicroSeconds,
        MilliSeconds,
        Seconds,
        Minutes,
    }

    public class ProjectTargetComputerTargetProcessThreadTracing {
        [System.Xml.Serialization.XmlAttribute()]
        public ProjectTargetComputerTargetProcessThreadTracingKind Kind;
    }

    /// <summary>
    /// Limit and Kind are both attributes, and Limit is written even when it is 0.
    /// </summary>
    public class ProjectTargetComputerTargetProcessTraceBuffer {
        [System.Xml.Serialization.XmlAttribute()]
        public long Limit;
        [System.Xml.Serialization.XmlAttribute()]
        public ProjectTargetComputerTargetProcessTraceBufferKind Kind;
    }

    /// <summary>
    /// Project is the first child, followed by Methods, TraceItems, Infos, SynchroTime and
    /// ProfilerOverhead in that order; the three identifying strings are attributes and are omitted
    /// when null.
    /// </summary>
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class TraceOutput {
        public Project Project;
        /// <summary>
        /// Produces a Methods wrapper element holding one &lt;Method ID="..." Name="..."/&gt; child
        /// per array entry.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("Method", IsNullable = false)]
        public TraceOutputMethod[] Methods;
        public TraceOutputTraceItems TraceItems;
        public string Infos;
        public TraceOutputSynchroTime SynchroTime;
        public TraceOutputProfilerOverhead ProfilerOverhead;
        [System.Xml.Serialization.XmlAttribute()]
        public string ProductVersion;
        [System.Xml.Serialization.XmlAttribute()]
        public string SchemaVersion;
        [System.Xml.Serialization.XmlAttribute()]
        public string GUID;
    }

    public class TraceOutputMethod {
        [System.Xml.Serialization.XmlAttribute()]
        public long ID;
        [System.Xml.Serialization.XmlAttribute()]
        public string Name;
    }

    public class TraceOutputTraceItems {
        public TraceOutputTraceItemsRawData RawData;
        [System.Xml.Serialization.XmlAttribute()]
        public long LastTraceIndex;
        /// <summary>
        /// XmlSerializer writes LastTraceIndex only when this flag is true, and sets it to true on
        /// read when the attribute is present; for example, LastTraceIndex 0 with the flag false
        /// means the attribute was absent, not that the index is zero.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool LastTraceIndexSpecified;
        [System.Xml.Serialization.XmlAttribute()]
        public long TraceEndIndex;
        /// <summary>
        /// TraceEndIndex follows the same pattern, so the two indexes can be present or absent
        /// independently.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool TraceEndIndexSpecified;
        /// <summary>
        /// These three have no companion flag, so they are always written, and they read as 0 when
        /// missing.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public long ClockSpeed;
        [System.Xml.Serialization.XmlAttribute()]
        public long StartHighTime;
        [System.Xml.Serialization.XmlAttribute()]
        public uint StartThreadID;
    }

    /// <summary>
    /// With no members, RawData is written as an empty element, and on read any child elements or
    /// attributes inside it are skipped as unknown nodes.
    /// </summary>
    public class TraceOutputTraceItemsRawData {
    }

    public class TraceOutputSynchroTime {
        public TraceOutputSynchroTimeTime Time;
        public TraceOutputSynchroTimeTicks Ticks;
        public TraceOutputSynchroTimeFrequency Frequency;
    }

    /// <summary>
    /// The lowercase field name becomes the attribute name "value", and the DateTime is written in
    /// xsd:dateTime form.
    /// </summary>
    public class TraceOutputSynchroTimeTime {
        [System.Xml.Serialization.XmlAttribute()]
        public System.DateTime value;
    }

    /// <summary>
    /// The attribute is named "count" after the field, so it reads as &lt;Ticks count="..."/&gt;.
    /// </summary>
    public class TraceOutputSynchroTimeTicks {
        [System.Xml.Serialization.XmlAttribute()]
        public long count;
    }

    public class TraceOutputSynchroTimeFrequency {
        [System.Xml.Serialization.XmlAttribute()]
        public long value;
    }

    /// <summary>
    /// Both values are int child elements, written even when they are 0.
    /// </summary>
    public class TraceOutputProfilerOverhead {
        public int TimeWithoutChildren;
        public int TimeWithChildren;
    }
}
