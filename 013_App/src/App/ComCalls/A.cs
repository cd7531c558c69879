namespace App.ComCalls {
using System;

/// <summary>
/// Recorded data of one call graph node: its key, its open/finished state and its counters and
/// times.
/// </summary>
public class A {
	public uint ThreadKey;
	public uint FunctionId;
	public bool IsFinished;
	public long StartTime;
	public long EndTime;

	public uint Calls;
	public uint RecursiveCalls;

	public TimingValue MethodTime = new TimingValue();
	public TimingValue OwnTime = new TimingValue();

	/// <summary>
	/// Copy with its own timing values, so changing the copy leaves this one as it is.
	/// </summary>
	public A hg() {
		A copy = (A) this.MemberwiseClone();
		copy.MethodTime = this.MethodTime.Clone();
		copy.OwnTime = this.OwnTime.Clone();
		return copy;
	}
}

/// <summary>
/// Sum of a time over calls, with the smallest and the largest single value.
/// </summary>
public class TimingValue {
	public long Value;
	public long MinValue;
	public long MaxValue;
	public bool HasValue;

	/// <summary>
	/// Adds one measured value.
	/// </summary>
	public void B(long value) {
		if(!this.HasValue) {
			this.MinValue = value;
			this.MaxValue = value;
		}
		else {
			this.MinValue = Math.Min(this.MinValue, value);
			this.MaxValue = Math.Max(this.MaxValue, value);
		}

		this.Value += value;
		this.HasValue = true;
	}

	/// <summary>
	/// Replaces the value by a single measured one.
	/// </summary>
	public void C(long value) {
		this.Value = 0;
		this.HasValue = false;
		this.B(value);
	}

	/// <summary>
	/// Takes over the other's values.
	/// </summary>
	public void a(TimingValue other) {
		this.Value = other.Value;
		this.MinValue = other.MinValue;
		this.MaxValue = other.MaxValue;
		this.HasValue = other.HasValue;
	}

	/// <summary>
	/// Adds the other's sum and widens the range by its minimum and maximum.
	/// </summary>
	public void A(TimingValue other) {
		if(!other.HasValue)
			return;

		this.Value += other.Value;
		this.MinValue = Math.Min(this.MinValue, other.MinValue);
		this.MaxValue = Math.Max(this.MaxValue, other.MaxValue);
	}

	/// <summary>
	/// Takes a value off the sum.
	/// </summary>
	public void b(long value) {
		this.Value -= value;
	}

	public TimingValue Clone() {
		return (TimingValue) this.MemberwiseClone();
	}
}
}
