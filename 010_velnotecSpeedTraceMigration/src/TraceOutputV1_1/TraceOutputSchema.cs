/*
 * Defines the XML shape of a project file for XmlSerializer. A Project root holds target
 * computers, and each computer holds target processes whose settings sit in nested child objects.
 * Every type is a plain class with public fields. Fields marked as attributes become XML
 * attributes, other fields become child elements named after the field, and repeated elements map
 * to arrays. Missing elements leave fields null, and missing numeric or bool attributes leave them
 * at 0 or false.
 */
using System.Xml.Serialization;
namespace velnotec.SpeedTrace.Migration.TraceOutputV1_1 {

	/// <summary>
	/// No element name is given, so the root element is named Project and must be in no namespace;
	/// a root element in any other namespace fails to deserialize.
	/// </summary>
	[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
	public class Project {
		/// <summary>
		/// Repeated TargetComputer elements sit directly under Project with no wrapping element,
		/// and the array is null when none are present.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute("TargetComputer")]
		public ProjectTargetComputer[] TargetComputer;
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string ProductVersion;
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string SchemaVersion;
		/// <summary>
		/// Holds the text of a Guid; nothing here checks its format.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string GUID;
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Name;
	}

	public class ProjectTargetComputer {
		[System.Xml.Serialization.XmlElementAttribute("TargetProcess")]
		public ProjectTargetComputerTargetProcess[] TargetProcess;
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Name;
		/// <summary>
		/// Kept as plain text; the serializer neither parses nor checks it.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string IPAddress;
	}

	/// <summary>
	/// Each settings field maps to a child element of the same name, e.g. &lt;StartCommand
	/// Location="..."/&gt;. An absent child leaves the field null, so readers must check it before
	/// use.
	/// </summary>
	public class ProjectTargetComputerTargetProcess {
		public ProjectTargetComputerTargetProcessStartCommand StartCommand;
		public ProjectTargetComputerTargetProcessTraceBuffer TraceBuffer;
		public ProjectTargetComputerTargetProcessThreadTracing ThreadTracing;
		public ProjectTargetComputerTargetProcessFilter Filter;
		public ProjectTargetComputerTargetProcessTrigger Trigger;
		public ProjectTargetComputerTargetProcessCallbackAPI CallbackAPI;
		public ProjectTargetComputerTargetProcessExtraLines ExtraLines;
		public ProjectTargetComputerTargetProcessAdvanced Advanced;
		/// <summary>
		/// A missing Enabled attribute reads as false, and values other than true, false, 1 or 0
		/// make deserialization fail.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool Enabled;
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Name;
	}

	public class ProjectTargetComputerTargetProcessStartCommand {
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Location;
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool Enabled;
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool AutoRun;
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string ArgumentToolTip;
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Arguments;
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string WorkingDirectory;
	}

	/// <summary>
	/// Each advanced switch is its own element with a single Enabled attribute, e.g.
	/// &lt;DisableInlining Enabled="true"/&gt;, so a missing element gives a null field rather than
	/// false.
	/// </summary>
	public class ProjectTargetComputerTargetProcessAdvancedUseCallbackReturnValue {
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool Enabled;
	}

	public class ProjectTargetComputerTargetProcessAdvancedDisableThreadMonitoring {
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool Enabled;
	}

	public class ProjectTargetComputerTargetProcessAdvancedDisableInlining {
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool Enabled;
	}

	public class ProjectTargetComputerTargetProcessAdvancedTraceUnmanagedCode {
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool Enabled;
	}

	public class ProjectTargetComputerTargetProcessAdvancedFilterPermanent {
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool Enabled;
	}

	public class ProjectTargetComputerTargetProcessAdvanced {
		public ProjectTargetComputerTargetProcessAdvancedFilterPermanent FilterPermanent;
		public ProjectTargetComputerTargetProcessAdvancedTraceUnmanagedCode TraceUnmanagedCode;
		public ProjectTargetComputerTargetProcessAdvancedDisableInlining DisableInlining;
		public ProjectTargetComputerTargetProcessAdvancedDisableThreadMonitoring DisableThreadMonitoring;
		public ProjectTargetComputerTargetProcessAdvancedUseCallbackReturnValue UseCallbackReturnValue;
		/// <summary>
		/// This field is neither an attribute nor an array, so it is written as a child element
		/// whose text is the number, e.g. &lt;GlobalMemorySize&gt;1048576&lt;/GlobalMemorySize&gt;.
		/// If the element is absent, the value stays 0.
		/// </summary>
		public long GlobalMemorySize;
	}

	public class ProjectTargetComputerTargetProcessExtraLines {
		/// <summary>
		/// XML names are case-sensitive, so the attribute must be spelled "lines" in lower case to
		/// be read.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string lines;
	}

	/// <summary>
	/// Read from the Value attribute of the MaxTraceStringLength element; a missing attribute gives
	/// 0.
	/// </summary>
	public class ProjectTargetComputerTargetProcessCallbackAPICallbackAPIParametersMaxTraceStringLength {
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public long Value;
	}

	public class ProjectTargetComputerTargetProcessCallbackAPICallbackAPIParametersAccessReturnValue {
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool Enabled;
	}

	public class ProjectTargetComputerTargetProcessCallbackAPICallbackAPIParametersAccessArguments {
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool Enabled;
	}

	/// <summary>
	/// Groups the three parameter settings as child elements named AccessArguments,
	/// AccessReturnValue and MaxTraceStringLength.
	/// </summary>
	public class ProjectTargetComputerTargetProcessCallbackAPICallbackAPIParameters {
		public ProjectTargetComputerTargetProcessCallbackAPICallbackAPIParametersAccessArguments AccessArguments;
		public ProjectTargetComputerTargetProcessCallbackAPICallbackAPIParametersAccessReturnValue AccessReturnValue;
		public ProjectTargetComputerTargetProcessCallbackAPICallbackAPIParametersMaxTraceStringLength MaxTraceStringLength;
	}

	public class ProjectTargetComputerTargetProcessCallbackAPITraceFunctionCallbacksStopTraceCallbackFunction {
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Name;
	}

	/// <summary>
	/// A callback is an element with an Enabled attribute and a Function child whose Name attribute
	/// holds the function name, e.g. &lt;StopTraceCallback Enabled="true"&gt;&lt;Function
	/// Name="..."/&gt;&lt;/StopTraceCallback&gt;.
	/// </summary>
	public class ProjectTargetComputerTargetProcessCallbackAPITraceFunctionCallbacksStopTraceCallback {
		public ProjectTargetComputerTargetProcessCallbackAPITraceFunctionCallbacksStopTraceCallbackFunction Function;
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool Enabled;
	}

	public class ProjectTargetComputerTargetProcessCallbackAPITraceFunctionCallbacksStartTraceCallbackFunction {
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Name;
	}

	public class ProjectTargetComputerTargetProcessCallbackAPITraceFunctionCallbacksStartTraceCallback {
		public ProjectTargetComputerTargetProcessCallbackAPITraceFunctionCallbacksStartTraceCallbackFunction Function;
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool Enabled;
	}

	/// <summary>
	/// Pairs the start and stop callbacks; either one may be absent and is then null.
	/// </summary>
	public class ProjectTargetComputerTargetProcessCallbackAPITraceFunctionCallbacks {
		public ProjectTargetComputerTargetProcessCallbackAPITraceFunctionCallbacksStartTraceCallback StartTraceCallback;
		public ProjectTargetComputerTargetProcessCallbackAPITraceFunctionCallbacksStopTraceCallback StopTraceCallback;
	}

	public class ProjectTargetComputerTargetProcessCallbackAPIEnterLeaveCallbacksMethodLeaveCallbackFunction {
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Name;
	}

	public class ProjectTargetComputerTargetProcessCallbackAPIEnterLeaveCallbacksMethodLeaveCallback {
		public ProjectTargetComputerTargetProcessCallbackAPIEnterLeaveCallbacksMethodLeaveCallbackFunction Function;
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool Enabled;
	}

	public class ProjectTargetComputerTargetProcessCallbackAPIEnterLeaveCallbacksMethodEnterCallbackFunction {
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Name;
	}

	public class ProjectTargetComputerTargetProcessCallbackAPIEnterLeaveCallbacksMethodEnterCallback {
		public ProjectTargetComputerTargetProcessCallbackAPIEnterLeaveCallbacksMethodEnterCallbackFunction Function;
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool Enabled;
	}

	/// <summary>
	/// Enter and leave callbacks use the same element-and-Function layout as the trace callbacks.
	/// </summary>
	public class ProjectTargetComputerTargetProcessCallbackAPIEnterLeaveCallbacks {
		public ProjectTargetComputerTargetProcessCallbackAPIEnterLeaveCallbacksMethodEnterCallback MethodEnterCallback;
		public ProjectTargetComputerTargetProcessCallbackAPIEnterLeaveCallbacksMethodLeaveCallback MethodLeaveCallback;
	}
}
