/*
 * Models one traced call as a tree node with parent and child links, timing ticks and a name id,
 * and keeps static state that every node shares: the filter list, root, name cache, trace clock
 * values and overhead constants. Postprocess walks a subtree through UpdateVisibility, which takes
 * each node's children from GetFilteredChildren. GetFilteredChildren tests children via
 * PassesFilters and MatchesEntry, marks them visible or weak-visible, and caches the result until
 * the Filter setter bumps filterTicks. Search walks the same filtered children into a Cursor. Long
 * walks raise LoadProgress and stop by exception when WasCanceled returns true.
 */
namespace CallTreeModel {
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.Runtime.InteropServices;

using App.Filters;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public partial class CallTreeNode {
	public string GetFunctionArgument(int index) {
		return this.FunctionInfo.GetArgument(index);
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct NodeData {
		/// <summary>
		/// Two values are equal when thread, name id, start ticks and end ticks all match; the
		/// unboxing cast throws when obj is not a NodeData.
		/// </summary>
		override public bool Equals(Object obj) {
			CallTreeNode.NodeData that = (CallTreeNode.NodeData) obj;

			return (this.Thread == that.Thread
				&& this.NameId == that.NameId
				&& this.StartTicks == that.StartTicks
				&& this.EndTicks == that.EndTicks);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public uint Thread;
		public long StartTicks;
		public long EndTicks;
		public uint NameId;
	}

	/// <summary>
	/// Static, so progress from every node goes to the same subscribers; Synchronized on static
	/// accessors locks on the type.
	/// </summary>
	private static global::CallTracing.ProgressEventHandler loadProgress;

	public static event global::CallTracing.ProgressEventHandler LoadProgress {
		[MethodImpl(MethodImplOptions.Synchronized)]
		add {
			loadProgress += value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove {
			loadProgress -= value;
		}
	}

	/// <summary>
	/// Polled at each progress step of Postprocess and Search; a handler returning true aborts the
	/// walk with an Exception.
	/// </summary>
	private static global::NameUtilities.CancelCheckEventHandler wasCanceled;

	public static event global::NameUtilities.CancelCheckEventHandler WasCanceled {
		[MethodImpl(MethodImplOptions.Synchronized)]
		add {
			wasCanceled += value;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove {
			wasCanceled -= value;
		}
	}

	public int NodeId;
	public CallTreeNode parentNode;
	public ArrayList childNodes;

	private bool isBookMarked = false;
	private bool isVisible = false;
	private bool isSectionOddNumber = false;
	private object[] functionArguments;
	private object functionResult;
	private global::CallTracing.CallNode callTreeNodeLink;
	private bool isWeakVisible = false;
	/// <summary>
	/// Holds the children that passed the filter at the last rebuild, or null when none did; it is
	/// reused while cacheTicks is not older than filterTicks.
	/// </summary>
	public ArrayList visibleChildrenCache = null;
	/// <summary>
	/// Stamps the last rebuild in the same units as filterTicks: DateTime ticks shifted right by
	/// 16, so one unit is 65536 ticks, about 6.5 ms.
	/// </summary>
	private uint cacheTicks = 0;
	/// <summary>
	/// Counts visible nodes anywhere below this one and is stored by UpdateVisibility; Search uses
	/// it as its progress total and does nothing when it is 0.
	/// </summary>
	public uint visibleChildCount;
	/// <summary>
	/// Counts bookmarked nodes below this one and never includes the node itself.
	/// </summary>
	public uint bookMarkedDescendantCount;
	/// <summary>
	/// Per-node overhead counters; after AccumulateOverhead they also include every descendant's
	/// counters.
	/// </summary>
	public uint overheadCount;
	public uint overheadTime;
	public CallTreeNode.NodeData nodeData;

	public bool IsSectionOddNumber {
		get {
			return isSectionOddNumber;
		}
		set {
			this.isSectionOddNumber = value;
		}
	}

	public object[] FunctionArguments {
		get {
			return this.functionArguments;
		}
		set {
			this.functionArguments = value;
		}
	}

	public string FunctionArgumentsAsText {
		get {
			return "";
		}
	}

	public object FunctionResult {
		get {
			return this.functionResult;
		}
		set {
			this.functionResult = value;
		}
	}

	public string FunctionResultAsText {
		get {
			// Null gives "<void>", and a string or a value printing as "<n/a>" comes back as is.
			// Anything else is wrapped in braces, so 42 becomes "{42}".
			if(this.FunctionResult != null) {
				if(this.FunctionResult.ToString() == "<n/a>") {
					return "<n/a>";
				}
				if(this.FunctionResult.GetType() == typeof(string)) {
					string text = (string) this.FunctionResult.ToString();
					return string.Format("{0}", text);
				}

				return string.Format("{0}", ("{" + this.FunctionResult.ToString() + "}"));
			}
			else {
				return "<void>";
			}
		}
	}

	public global::CallTracing.CallNode CallTreeNodeLink {
		get {
			return this.callTreeNodeLink;
		}
		set {
			this.callTreeNodeLink = value;
		}
	}

	public bool IsVisible {
		get {
			return isVisible;
		}
		set {
			this.isVisible = value;
		}
	}

	// helper that identifies functions that are only visible because of children
	public bool IsWeakVisible {
		get {
			return isWeakVisible;
		}
		set {
			this.isWeakVisible = value;
		}
	}

	public bool IsUnknownAndIncomplete {
		get {
			return this.nodeData.NameId == uint.MaxValue;
		}
	}

	public bool IsBookMarked {
		get {
			return isBookMarked;
		}
		set {
			// Only a real change touches the counts, so setting the same value twice cannot count
			// a bookmark twice. Each ancestor up to the top gains or loses one, and a node without
			// a parent changes no counts.
			if(value != this.isBookMarked) {
				if(this.Parent != null) {
					if(!value) {
						CallTreeNode ancestor = this.Parent;
						while (ancestor != null) {
							ancestor.bookMarkedDescendantCount -= 1;
							ancestor = ancestor.Parent;
						}
					}
					else {
						CallTreeNode ancestor = this.Parent;
						while (ancestor != null) {
							ancestor.bookMarkedDescendantCount += 1;
							ancestor = ancestor.Parent;
						}
					}
				}
			}

			this.isBookMarked = value;
		}
	}

	public IList Path {
		get {
			// Collects nodes from the topmost node below the root down to this one; the parentless
			// root is left out, so the root's own path is empty.
			ArrayList path = new ArrayList();

			CallTreeNode node = this;

			while(node.Parent != null) {
				path.Insert(0, node);
				node = node.Parent;
			}
			return path;
		}
	}

	public CallTreeNode Parent {
		get {
			return parentNode;
		}
		// Moves the node under the new parent and keeps nodeCount in step. A null value throws,
		// and setting the same parent again changes nothing.
		set {
			if(value != null && parentNode == value) {
				return;
			}
			// Detaching from the old parent first keeps a node in only one Children list. The
			// decrement here and the increment below leave nodeCount unchanged for a move and
			// raise it by one for a newly attached node.
			if(parentNode != null && parentNode != value) {
				parentNode.Children.Remove(this);
				nodeCount -= 1;
			}

			parentNode = value;
			if(parentNode.Children == null) {
				parentNode.Children = new ArrayList();
			}
			parentNode.Children.Add(this);
			nodeCount += 1;
		}
	}

	public void SetParentForSameThread(List<CallTreeNode> nodes, CallTreeNode newParent) {
		// Moves every other node in the list that runs on this node's thread under newParent; this
		// node keeps its parent.
		foreach(CallTreeNode node in nodes) {
			if(node != this
				&& node.nodeData.Thread == this.nodeData.Thread) {
				node.Parent = newParent;
			}
		}
	}

	public DateTime AbsoluteStartTime {
		get {
			return ConvertToDateTime(this.nodeData.StartTicks);
		}
	}

	public DateTime AbsoluteEndTime {
		get {
			// An EndTicks of 0 marks a call that never returned within the trace.
			if(this.nodeData.EndTicks == 0) {
				return DateTime.MaxValue;
			}

			return ConvertToDateTime(this.nodeData.EndTicks);
		}
	}

	public static DateTime ConvertToDateTime(long ticks) {
		// Counter ticks are rebased against the synchronization pair, turned into nanoseconds with
		// tickFrequency, and divided by 100 because a DateTime tick is 100 ns; 2550 ns becomes 25
		// ticks, with the fraction dropped by the long cast. SynchroTimePair, TraceStartTime and
		// tickFrequency must be set before this runs.
		long relativeTicks = TraceStartTime - SynchroTimePair.CounterTicks + ticks;

		long dateTimeTicks = (long) (TimeConverter.ToNanoseconds(relativeTicks, tickFrequency) / 100d);

		DateTime time = SynchroTimePair.Timestamp.AddTicks(dateTimeTicks);

		return time;
	}

	public ArrayList Children {
		get {
			return childNodes;
		}
		set {
			childNodes = value;
		}
	}

	public int Level {
		get {
			int level = 0;

			// Counts ancestors, so the root is at level 0 and its children at level 1.
			CallTreeNode node = this;

			while(node.Parent != null) {
				node = node.Parent;

				level += 1;
			}

			return level;
		}
	}

	public string Name {
		get {
			return nameCache.GetName(nodeData.NameId);
		}
	}

	public string FullName {
		get {
			return this.ParentPath + "{" + this.Name + "}";
		}
	}

	public string ParentPath {
		get {
			// Joins ancestor names in braces from the top down, skipping the parentless root; for
			// root → A → B → this C it gives "{A}{B}", and FullName gives "{A}{B}{C}".
			StringBuilder path = new StringBuilder();

			CallTreeNode ancestor = this.Parent;
			while (ancestor != null && ancestor.Parent != null) {
				path.Insert(0, "{" + ancestor.Name + "}");
				ancestor = ancestor.Parent;
			}

			return path.ToString();
		}
	}

	private static global::App.Sorting.FilterList<FilterEntry> filter = new global::App.Sorting.FilterList<FilterEntry>();
	public static global::App.Sorting.FilterList<FilterEntry> Filter {
		get {
			return filter;
		}
		set {
			// Assigning any list, even the same one, stamps filterTicks with the current time,
			// which makes every older node cache stale so GetFilteredChildren rebuilds it.
			filter = value;

			filterTicks = System.Convert.ToUInt32((DateTime.Now.Ticks >> 16) & 0xffffffff);
		}
	}

	public long ProfilerOverhead {
		get {
			// Weighted sum of the recorded overheads: overheadTime 3 and overheadCount 2 with
			// TimeOverhead 10 and CountOverhead 5 give 40.
			long overhead = overheadTime * CallTreeNode.ProfilerOverheadTimes.TimeOverhead;
			overhead += overheadCount * CallTreeNode.ProfilerOverheadTimes.CountOverhead;

			return overhead;
		}
	}

	public long GetExclusiveTime(ref bool isComplete) {
		// Returns the whole duration of the call minus profiler overhead, floored at 0: start 100,
		// end 400 and overhead 50 give 250. A call with no end is measured up to
		// relativeTraceEndTime and reports isComplete false.
		isComplete = true;

		if(this.nodeData.EndTicks > 0) {
			// calc time
			long duration = this.nodeData.EndTicks - this.nodeData.StartTicks;
			if(duration > this.ProfilerOverhead) {
				return duration - this.ProfilerOverhead;
			}
			else {
				return 0;
			}
		}
		else {
			isComplete = false;

			// incomplete path
			long duration = CallTreeNode.relativeTraceEndTime - this.nodeData.StartTicks;

			if(duration > this.ProfilerOverhead) {
				return duration - this.ProfilerOverhead;
			}
			else {
				return 0;
			}
		}
	}

	public long GetChildrenTime(ref bool isComplete) {
		// Sums GetExclusiveTime over the filtered children only; isComplete turns false if any
		// child lacks an end.
		ArrayList children = VisibleChildren;

		bool childComplete = true;
		isComplete = childComplete;

		long total = 0;
		for(int index = 0; index < children.Count; index++) {
			CallTreeNode child = (CallTreeNode) children[index];
			total += child.GetExclusiveTime(ref childComplete);

			isComplete &= childComplete;
		}

		return total;
	}

	public long GetSelfTime(ref bool isComplete) {
		// Own time minus the children's time, floored at 0, so 250 and 300 give 0; the result is
		// complete only when both parts are.
		bool ownComplete = false;
		bool childrenComplete = false;

		long ownTime = this.GetExclusiveTime(ref ownComplete);
		long childrenTime = this.GetChildrenTime(ref childrenComplete);

		isComplete = ownComplete & childrenComplete;

		if (childrenTime > ownTime)
			return 0;

		return ownTime - childrenTime;
	}

	// visible childs or all children
	public ArrayList VisibleChildren {
		get {
			// With no active entry, a copy of all children is returned, so callers may change it;
			// a filtered result can be the node's cached list itself.
			if(Filter.ActiveCount == 0) {
				if(this.childNodes == null)
					return new ArrayList();
				return (ArrayList) this.childNodes.Clone();
			}

			// Complex entries match on brace paths, so this node's full path is passed down;
			// simple entries need no path.
			if(Filter.IsComplexType) {
				TimingCounters counters = new TimingCounters();
				return GetFilteredChildren(this.ParentPath + "{" + this.Name + "}", ref counters);
			}
			else {
				TimingCounters counters = new TimingCounters();
				return GetFilteredChildren((string) null, ref counters);
			}
		}
	}

	public void AccumulateOverhead() {
		SumOverheads();
	}

	private CallTreeNode.NodeOverheads SumOverheads() {
		// Works post-order: each child sums its own subtree before adding to this node, so one
		// call from the root gives every node its subtree totals. Calling it again adds the
		// descendants' totals a second time.
		if(childNodes != null) {
			foreach(CallTreeNode child in childNodes) {
				CallTreeNode.NodeOverheads overheads = child.SumOverheads();

				overheadCount += (uint) overheads.Count;
				overheadTime += (uint) overheads.Time;
			}
		}

		CallTreeNode.NodeOverheads total;
		total.Time = this.overheadTime;
		total.Count = this.overheadCount;
		return total;
	}

	public void IncrementOverheadCount() {
		overheadCount += (uint) 1;
	}

	public void IncrementOverheadTime() {
		overheadTime += (uint) 1;
	}

	/// <summary>
	/// Counts nodes currently attached under a parent, as kept by the Parent setter; Postprocess
	/// sizes its progress from it.
	/// </summary>
	private static uint nodeCount;

	private static global::Keys.SynchronizationPair synchroTimePair;

	public static global::Keys.SynchronizationPair SynchroTimePair {
		get {
			return synchroTimePair;
		}
		set {
			synchroTimePair = value;
		}
	}

	public static long tickFrequency;

	public static long relativeTraceStartTime;

	public static long RelativeTraceStartTime {
		get {
			return relativeTraceStartTime;
		}
	}

	/// <summary>
	/// End point used for calls that have no EndTicks.
	/// </summary>
	public static long relativeTraceEndTime;

	public static long RelativeTraceEndTime {
		get {
			return relativeTraceEndTime;
		}
	}

	private static long traceStartTime;

	public static long TraceStartTime {
		get {
			return traceStartTime;
		}
		set {
			traceStartTime = value;
		}
	}

	private static OverheadTimes profilerOverheadTimes;

	public static OverheadTimes ProfilerOverheadTimes {
		get {
			return profilerOverheadTimes;
		}
		set {
			profilerOverheadTimes = value;
		}
	}

	private static CallTreeNode root;

	public static global::NameUtilities.SymbolNameCache nameCache;
	public static CallTreeNode Root {
		get {
			return root;
		}
		set {
			root = value;
		}
	}

	public struct NodeOverheads {
		public uint Count;
		public uint Time;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct NodeTotals {
		public uint VisibleCount;
		public uint BookMarkedCount;
	}

	public static void ResetFilterAndRoot() {
		// The filter list is emptied in place, so every holder of it sees the empty list; Name
		// throws until nameCache is set again.
		filter.Clear();
		root = null;
		nameCache = null;
	}

	public CallTreeNode.NodeTotals Postprocess(bool reportProgress) {
		// The self-assignment runs the Filter setter, so caches built under the old filter are
		// rebuilt.
		Filter = Filter;

		string path = null;
		// Only complex entries need a path; the root gets null because PassesFilters gives the
		// root's children an empty path.
		if(this != Root && Filter.ActiveCount > 0 && Filter.IsComplexType) {
			path = this.ParentPath + "{" + this.Name + "}";
		}

		TimingCounters counters = new TimingCounters();
		// Estimates work units, never fewer than nodeCount: 1000 nodes with 3 active entries give
		// 3000, and with no entries 1000.
		counters.SampleCount = System.Math.Max(nodeCount, (uint) Filter.ActiveCount * nodeCount);

		CallTreeNode.NodeTotals totals;
		if(reportProgress) {
			totals = this.UpdateVisibility(path, ref counters);
		}
		else {
			totals = this.UpdateVisibility(path, ref counters);
		}

		ProgressEventArgs args = new ProgressEventArgs();
		args.Message = "Postprocessing trace data (trace branch info) ...";
		args.Progress = 1;

		// The final 100% event goes out only when reportProgress is set.
		if(loadProgress != null) {
			if(reportProgress) {
				loadProgress(this, args);
			}
		}

		return totals;
	}

	public bool IsDescendantOf(CallTreeNode node) {
		// Ancestry is strict: a node is not its own descendant.
		CallTreeNode ancestor = this.Parent;
		while (ancestor != null) {
			if (ancestor == node)
				return true;

			ancestor = ancestor.Parent;
		}
		return false;
	}

	public ArrayList GetPathTo(CallTreeNode node) {
		// Returns the nodes strictly below node down to this one, top first, or null when node is
		// no ancestor; for A → B → C, C.GetPathTo(A) is [B, C].
		ArrayList path = new ArrayList();
		path.Add(this);

		CallTreeNode ancestor = this.Parent;
		while (ancestor != null) {
			if (ancestor == node)
				return path;

			path.Insert(0, ancestor);

			ancestor = ancestor.Parent;
		}
		return null;
	}

	private CallTreeNode.NodeTotals UpdateVisibility(string path, ref TimingCounters counters) {
		CallTreeNode.NodeTotals totals;

		totals.VisibleCount = 0;
		totals.BookMarkedCount = 0;

		ArrayList children = null;

		// Without active entries, every child is marked visible and one tick per child counts
		// toward progress.
		if(Filter.ActiveCount == 0) {
			children = this.childNodes;
			if(this.childNodes != null) {
				for(int index = 0; index < this.childNodes.Count; index++) {
					CallTreeNode childNode = (CallTreeNode) this.childNodes[index];

					childNode.IsVisible = true;
				}

				counters.ExclusiveTicks += (uint) this.Children.Count;
			}
		}
		else {
			children = GetFilteredChildren(path, ref counters);
		}

		totals.BookMarkedCount = (uint) (this.IsBookMarked ? 1 : 0);

		totals.VisibleCount = 0;

		// Only a leaf without active entries gets null here; it returns at once and keeps its old
		// visibleChildCount and bookMarkedDescendantCount.
		if(children == null)
			return totals;

		totals.VisibleCount = (uint) children.Count;
		if(Filter.ActiveCount > 0) {
			totals.VisibleCount = (uint) children.Count;
		}

		if(counters.SampleCount > 0) {
			double step = 0.01 * counters.SampleCount; // update after each 1% done
			// InclusiveTicks holds the tick count at the last report; with SampleCount 3000, an
			// event goes out after every 30 new ticks.
			if(counters.ExclusiveTicks - counters.InclusiveTicks >= step) {
				double progress = (double) (counters.ExclusiveTicks) / (double) (counters.SampleCount);

				counters.InclusiveTicks = counters.ExclusiveTicks;

				ProgressEventArgs args = new ProgressEventArgs();
				args.Message = "Postprocessing trace data (trace branch info) ...";
				args.Progress = progress;

				if(loadProgress != null) {
					loadProgress(this, args);
				}

				if(wasCanceled != null) {
					if(wasCanceled(this)) {
						throw new Exception("Update canceled");
					}
				}
			}
		}

		if (Filter.ActiveCount > 0 && Filter.IsComplexType) {
			foreach(CallTreeNode child in children) {
				// Each child's path adds its name in braces, so "{A}" and child B give "{A}{B}".
				CallTreeNode.NodeTotals childTotals = child.UpdateVisibility(path + "{" + child.Name + "}", ref counters);
				totals.BookMarkedCount += childTotals.BookMarkedCount;
				totals.VisibleCount += childTotals.VisibleCount;
			}
		}
		else {
			foreach(CallTreeNode child in children) {
				CallTreeNode.NodeTotals childTotals = child.UpdateVisibility(null, ref counters);
				totals.BookMarkedCount += childTotals.BookMarkedCount;
				totals.VisibleCount += childTotals.VisibleCount;
			}
		}

		// VisibleCount is this node's visible children plus theirs, so two visible children with
		// one visible child each give 4; the stored bookmark count leaves out this node's own
		// bookmark.
		this.visibleChildCount = totals.VisibleCount;
		this.bookMarkedDescendantCount = totals.BookMarkedCount;

		if(IsBookMarked) {
			this.bookMarkedDescendantCount -= 1;
		}

		return totals;
	}

	public bool Search(string pattern, bool caseSensitive, int maxHits, ref global::App.ComApi.Cursor hits) {
		if(!caseSensitive) {
			// Names are lowered too when the search is case-insensitive, so both sides compare in
			// lower case.
			pattern = pattern.ToLower();
		}

		// A pattern with a brace is matched against paths; one without is matched against bare
		// names.
		bool isSimple = pattern.IndexOf("{") < 0;

		int visited = 0;

		// visibleChildCount is set by UpdateVisibility, which Postprocess runs; hits is appended
		// to, so its count includes earlier entries.
		if(visibleChildCount > 0) {
			if(!isSimple) {
				this.SearchRecursive(this.ParentPath, pattern, caseSensitive, maxHits, isSimple, ref hits, visibleChildCount, ref visited);
			}
			else {
				this.SearchRecursive(null, pattern, caseSensitive, maxHits, isSimple, ref hits, visibleChildCount, ref visited);
			}
		}

		ProgressEventArgs args = new ProgressEventArgs();
		args.Message = string.Format("Searching (Hits:{0}) ...", hits.Count);
		args.Progress = 1;

		if(loadProgress != null) {
			loadProgress(this, args);
		}

		return hits.Count > 0;
	}

	private void SearchRecursive(string path, string pattern, bool caseSensitive, int maxHits, bool isSimple, ref global::App.ComApi.Cursor hits, uint total, ref int visited) {
		// The root itself is never tested; its children start with a null path, and concatenating
		// null yields "", so their paths begin with "{name}".
		if(this == Root) {
			ArrayList children = this.VisibleChildren;
			foreach(CallTreeNode child in children) {
				child.SearchRecursive(null, pattern, caseSensitive, maxHits, isSimple, ref hits, total, ref visited);
			}
		}
		else {
			// maxHits -1 means no limit; the check runs on entering each node, so a full cursor
			// stops the descent.
			if(maxHits != -1 && hits.Count >= maxHits) {
				return;
			}

			string name = this.Name;
			if(!caseSensitive) {
				name = this.Name.ToLower();
			}

			bool descend = true;
			bool matches;
			if(!isSimple) {
				matches = global::CallTracing.PatternMatcher.Match(pattern, path + "{" + name + "}", ref descend);
			}
			else {
				matches = global::CallTracing.PatternMatcher.Match(pattern, name, ref descend);
			}
			if(matches) {
				hits.Add(this);
			}
			else {
				// For path patterns, the matcher can clear descend to prune a subtree that is not
				// searched further.
				if(!isSimple && !descend) {
					return;
				}
			}

			visited += 1;

			// Steps are 2% of total in integer arithmetic, at least 1: total 1000 gives 20, and
			// total 30 gives 60/100 = 0, raised to 1.
			uint step = System.Math.Max(1, 2 * total / 100);

			if(visited % step == 0) {
				ProgressEventArgs args = new ProgressEventArgs();
				args.Message = string.Format("Searching (Hits:{0}) ...", hits.Count);
				args.Progress = (double) visited / (double) total;

				if(loadProgress != null) {
					loadProgress(this, args);
				}

				if(wasCanceled != null) {
					if(wasCanceled(this)) {
						throw new Exception("Search canceled");
					}
				}
			}

			TimingCounters counters = new TimingCounters();
			// Only children in the filtered list are searched; a hidden child with no passing
			// children is skipped together with its subtree.
			ArrayList filteredChildren = this.GetFilteredChildren(path, ref counters);
			foreach(CallTreeNode child in filteredChildren) {
				if(!isSimple) {
					child.SearchRecursive(path + "{" + name + "}", pattern, caseSensitive, maxHits, isSimple, ref hits, total, ref visited);
				}
				else {
					child.SearchRecursive(null, pattern, caseSensitive, maxHits, isSimple, ref hits, total, ref visited);
				}
			}
		}
	}

	private ArrayList GetFilteredChildren(string path, ref TimingCounters counters) {
		int activeCount = Filter.ActiveCount;
		// With no active entries, all children are copied, and neither the cache nor the
		// visibility flags are touched.
		if(activeCount == 0 && this.childNodes != null) {
			return (ArrayList) this.childNodes.Clone();
		}

		bool isComplex = Filter.IsComplexType;

		if(!isComplex) {
			// Simple filtering charges one tick per active entry for each call; complex filtering
			// counts per test inside MatchesEntry.
			counters.ExclusiveTicks += (uint) activeCount;

			if(counters.SampleCount > 0) {
				double step = 0.02 * counters.SampleCount; // update after each 2% done
				if(counters.ExclusiveTicks - counters.InclusiveTicks >= step) {
					double progress = (double) (counters.ExclusiveTicks) / (double) (counters.SampleCount);

					counters.InclusiveTicks = counters.ExclusiveTicks;

					ProgressEventArgs args = new ProgressEventArgs();
					args.Message = "Postprocessing trace data (trace branch info) ...";
					args.Progress = progress;

					if(loadProgress != null) {
						loadProgress(this, args);
					}

					if(wasCanceled != null) {
						if(wasCanceled(this)) {
							throw new Exception("Update canceled");
						}
					}
				}
			}
		}

		if (childNodes == null) {
			return new ArrayList();
		}
		// The cache is still current for this filter; a stored null means no child passed.
		if (cacheTicks >= filterTicks) {
			if (this.visibleChildrenCache == null) {
				return new ArrayList();
			}
			else {
				return (ArrayList) this.visibleChildrenCache;
			}
		}

		ArrayList visible = null;

		foreach(CallTreeNode child in childNodes) {
			bool hidden;
			if(!isComplex) {
				// Simple entries test the child alone; complex entries use the counting overload,
				// which also checks descendants for exclude-flagged entries.
				hidden = !this.PassesFilters(path, child);
			}
			else {
				hidden = !this.PassesFilters(path, child, ref counters);
			}

			child.IsWeakVisible = false;

			// visible
			if(!hidden) {
				if(visible == null) {
					visible = new ArrayList();
				}

				visible.Add(child);

				child.IsVisible = true;
			}
			else {
				// With simple entries, a hidden child stays in the list as weak-visible when any
				// of its own children pass, which also fills that child's cache; with complex
				// entries it is dropped.
				if(!Filter.IsComplexType) {
					ArrayList grandChildren = child.GetFilteredChildren(path, ref counters);
					if(grandChildren.Count == 0) {
						child.IsVisible = false;
					}
					else {
						child.IsVisible = true;
						child.IsWeakVisible = true;

						if(visible == null) {
							visible = new ArrayList();
						}

						visible.Add(child);
					}
				}
			}
		}

		// The cache keeps null when nothing passed while the caller gets an empty list; stamping
		// cacheTicks afterwards marks this result current.
		visibleChildrenCache = visible;

		if(visible == null) {
			visible = new ArrayList();
		}

		cacheTicks = System.Convert.ToUInt32((DateTime.Now.Ticks >> 16) & 0xffffffff);

		return visible;
	}

	/// <summary>
	/// Stamps the last Filter assignment; caches stamped earlier are stale.
	/// </summary>
	public static uint filterTicks = 0;
	internal bool MatchesEntry(FilterEntry entry, string path, bool isSimple, ref TimingCounters counters) {
		bool descend = true;
		bool matches = false;

		if(!isSimple) {
			matches = this.MatchesFilter(ref entry, path, ref isSimple, ref descend);
		}
		else {
			matches = this.MatchesFilter(ref entry, null, ref isSimple, ref descend);
		}

		// Each node tested adds one tick toward progress.
		counters.ExclusiveTicks++;
		if(counters.SampleCount > 0) {
			double step = 0.02 * counters.SampleCount; // update after each 2% done
			if(counters.ExclusiveTicks - counters.InclusiveTicks >= step) {
				double progress = (double) (counters.ExclusiveTicks) / (double) (counters.SampleCount);

				counters.InclusiveTicks = counters.ExclusiveTicks;

				ProgressEventArgs args = new ProgressEventArgs();
				args.Message = "Postprocessing trace data (trace branch info) ...";
				args.Progress = progress;

				if(loadProgress != null) {
					loadProgress(this, args);
				}

				if(wasCanceled != null) {
					if(wasCanceled(this)) {
						throw new Exception("Update canceled");
					}
				}
			}
		}

		if(matches) {
			// A path match ends the test here, so this node's visible descendants are charged as
			// done.
			if(!isSimple) {
				counters.ExclusiveTicks += this.visibleChildCount;
			}
			return true;
		}

		// When the matcher clears descend, the descendants are not tested.
		if(!descend)
			return false;

		// For exclude-flagged entries, a node also matches when any descendant does, and the scan
		// stops at the first match. Simple entries pass the bare name as the path.
		if(entry.ExcludeMatches) {
			if(this.childNodes == null)
				return false;

			string childPath;
			if(!isSimple) {
				childPath = path + "{" + this.Name + "}";
			}
			else {
				childPath = this.Name;
			}

			foreach(CallTreeNode child in this.childNodes) {
				matches |= child.MatchesEntry(entry, childPath, isSimple, ref counters);

				if(matches)
					break;
			}
		}

		return matches;
	}

	internal bool MatchesEntry(FilterEntry entry, string path, bool isSimple) {
		// Tests this node alone, with no descendant check and no progress; the simple
		// PassesFilters uses it.
		bool matches = false;
		bool descend = false;

		if(!isSimple) {
			matches = this.MatchesFilter(ref entry, path, ref isSimple, ref descend);
		}
		else {
			matches = this.MatchesFilter(ref entry, null, ref isSimple, ref descend);
		}

		return matches;
	}

	private bool PassesFilters(string path, CallTreeNode child, ref TimingCounters counters) {
		// Active entries are tried in order and the first match decides. An ExcludeMatches entry
		// ends the scan keeping the child, and an entry with only IncludeMatches ends it hiding
		// the child; with no match, the child passes.
		bool matched = false;

		for(int index = 0; index < Filter.ActiveCount; index++) {
			FilterEntry entry = Filter.GetActiveEntry(index);

			if (entry.IsActive) {
				if(this == Root) {
					// Children of the root are tested with an empty path.
					path = "";
				}

				bool isSimple = !entry.IsComplexType;

				if(entry.ExcludeMatches) {
					if (child.MatchesEntry(entry, path, isSimple, ref counters))
						break;
				}
				else {
					if(entry.IncludeMatches) {
						if (child.MatchesEntry(entry, path, isSimple, ref counters))
						{
							matched = true;
							break;
						}
					}
				}
			}
		}

		return !matched;
	}

	private bool PassesFilters(string path, CallTreeNode child) {
		// Makes the same decision as the counting overload, but each entry tests only the child
		// itself.
		bool matched = false;

		for(int index = 0; index < Filter.ActiveCount; index++) {
			FilterEntry entry = Filter.GetActiveEntry(index);

			if (entry.IsActive) {
				if(this == Root) {
					path = "";
				}

				bool isSimple = !entry.IsComplexType;

				if(entry.ExcludeMatches) {
					if (child.MatchesEntry(entry, path, isSimple))
						break;
				}
				else {
					if(entry.IncludeMatches) {
						if (child.MatchesEntry(entry, path, isSimple))
						{
							matched = true;
							break;
						}
					}
				}
			}
		}

		return !matched;
	}
}
}
