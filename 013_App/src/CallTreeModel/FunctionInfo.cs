namespace CallTreeModel {
using System;
using System.Collections;

/// <summary>
/// Module and argument texts of one function call.
/// </summary>
public class FunctionInfo {
	/// <summary>
	/// function id to module path, for the functions whose module is known
	/// </summary>
	public static Hashtable ModulePaths = new Hashtable();

	private uint functionId;
	private object[] arguments;

	public FunctionInfo(uint functionId, object[] arguments) {
		this.functionId = functionId;
		this.arguments = arguments;
	}

	/// <summary>
	/// Module path, or "" when unknown.
	/// </summary>
	public string a() {
		string path = (string) ModulePaths[this.functionId];
		return (path == null) ? "" : path;
	}

	/// <summary>
	/// Text of one argument; one that was not recorded gives "&lt;n/a&gt;".
	/// </summary>
	public string GetArgument(int index) {
		if(this.arguments == null || index < 0 || index >= this.arguments.Length)
			return "<n/a>";

		return Convert.ToString(this.arguments[index]);
	}
}

public partial class CallTreeNode {
	public FunctionInfo FunctionInfo {
		get {
			return new FunctionInfo(this.nodeData.NameId, this.functionArguments);
		}
	}

	/// <summary>
	/// Name pattern (on the full path for a complex entry), call number, start time, duration,
	/// thread and module of the entry must all fit. Only a complex name mismatch clears descend.
	/// </summary>
	internal bool MatchesFilter(ref App.Filters.FilterEntry entry, string path, ref bool isSimple, ref bool descend) {
		bool ignored = true;
		if(isSimple) {
			if(!global::CallTracing.PatternMatcher.Match(entry.NameFilter, this.Name, ref ignored))
				return false;
		}
		else if(!global::CallTracing.PatternMatcher.Match(entry.NameFilter, path + "{" + this.Name + "}", ref descend)) {
			return false;
		}

		if((entry.DateRange.HasMinimum && this.NodeId < entry.DateRange.MinimumValue)
			|| (entry.DateRange.HasMaximum && this.NodeId > entry.DateRange.MaximumValue))
			return false;

		if((entry.CountRange.HasMinimum && this.AbsoluteStartTime < entry.CountRange.MinimumDate)
			|| (entry.CountRange.HasMaximum && this.AbsoluteStartTime > entry.CountRange.MaximumDate))
			return false;

		if(entry.DurationRange.HasMinimum || entry.DurationRange.HasMaximum) {
			bool isComplete = true;
			double seconds = TimeConverter.ToNanoseconds(this.GetExclusiveTime(ref isComplete), tickFrequency) / 1e9;

			if((entry.DurationRange.HasMinimum && seconds < entry.DurationRange.MinimumDuration)
				|| (entry.DurationRange.HasMaximum && seconds > entry.DurationRange.MaximumDuration))
				return false;
		}

		return global::CallTracing.PatternMatcher.Match(entry.ThreadFilter, this.nodeData.Thread.ToString(), ref ignored)
			&& global::CallTracing.PatternMatcher.Match(entry.ModuleFilter, this.FunctionInfo.a(), ref ignored);
	}
}
}

namespace CallTracing {
using CallTreeModel;

public partial class CallNode {
	public FunctionInfo FunctionInfo {
		get {
			return new FunctionInfo(this.Data.FunctionId, null);
		}
	}

	/// <summary>
	/// Name pattern (on the full path unless stripSignature), number of calls, total time,
	/// thread and module of the entry must all fit. Only a path mismatch clears descend.
	/// </summary>
	public bool MatchFilter(global::App.Filters.FilterEntry entry, string path, bool stripSignature, ref bool descend) {
		bool ignored = true;
		if(stripSignature) {
			if(!PatternMatcher.Match(entry.NameFilter, this.Name, ref ignored))
				return false;
		}
		else if(!PatternMatcher.Match(entry.NameFilter, path + "{" + this.Name + "}", ref descend)) {
			return false;
		}

		if((entry.DateRange.HasMinimum && this.Data.Calls < entry.DateRange.MinimumValue)
			|| (entry.DateRange.HasMaximum && this.Data.Calls > entry.DateRange.MaximumValue))
			return false;

		if(entry.DurationRange.HasMinimum || entry.DurationRange.HasMaximum) {
			double seconds = TimeConverter.ToNanoseconds(this.Data.MethodTime.Value, CallTreeNode.tickFrequency) / 1e9;

			if((entry.DurationRange.HasMinimum && seconds < entry.DurationRange.MinimumDuration)
				|| (entry.DurationRange.HasMaximum && seconds > entry.DurationRange.MaximumDuration))
				return false;
		}

		return PatternMatcher.Match(entry.ThreadFilter, this.Data.ThreadKey.ToString(), ref ignored)
			&& PatternMatcher.Match(entry.ModuleFilter, this.FunctionInfo.a(), ref ignored);
	}
}
}
