namespace NameUtilities {

/// <summary>
/// One function entry or exit of the trace.
/// </summary>
public struct SampleEvent {
	/// <summary>
	/// index of the trace section the sample belongs to
	/// </summary>
	public int SectionIndex;
	public long Timestamp;
	public uint ThreadKey;

	/// <summary>
	/// function entered; 0 for an exit
	/// </summary>
	public uint FunctionId;
	public object[] Arguments;
	public object Result;
}
}
