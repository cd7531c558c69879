using System;

namespace velnotec.ipTrace.TraceProcessing
{
	/// <summary>
	/// The profiler overhead that UDP_MemoryInfo carries to the Shell; serializable, as
	/// BinaryFormatter sends it.
	/// </summary>
	[Serializable]
	public class ProfilerOverhead
	{
	}
}
