namespace Keys {
using System;

/// <summary>
/// A counter value and the wall time read at the same moment.
/// </summary>
public struct SynchronizationPair {
	public long CounterTicks;
	public DateTime Timestamp;
}
}
