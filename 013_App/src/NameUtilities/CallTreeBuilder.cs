/*
 * Turns a stream of function entry and exit samples into two linked views: a call tree with one
 * CallTreeNode per call, and a call graph whose CallNode children are keyed by thread and
 * function, so repeated calls share a node. A sample with a non-zero FunctionId is an entry and
 * pushes a node on that thread's stack. A zero FunctionId is an exit and pops one. Add gives each
 * sample to the tree step first and the graph step second, and only the graph step records the new
 * section index, so the tree step can still detect a section change. Placeholder nodes with
 * function id UInt32.MaxValue stand in for callers that never appeared as entries. Finish
 * publishes both roots after the last sample.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using CallTracing;
using CallTreeModel;
using Keys;

namespace NameUtilities
{

    /// <summary>
    /// builds the call tree and the call graph from the function samples
    /// </summary>
    public class CallTreeBuilder
    {
        #region Processing InterVars
        /// <summary>
        /// running number of the call tree nodes
        /// </summary>
        private int nodeCount_;

        /// <summary>
        /// timestamp at which the current section started
        /// </summary>
        private long bSorted_start_offset;

        private long __TraceFrom;
        private long __TraceTill;

        /// <summary>
        /// call tree nodes that are still open
        /// </summary>
        List<CallTreeNode> re_ = new List<CallTreeNode>();

        /// <summary>
        /// call graph nodes that are still open
        /// </summary>
        List<CallNode> openCallNodes_ = new List<CallNode>();

        /// <summary>
        /// index of the section currently processed
        /// </summary>
        private int CurrentSession = -1;

        /// <summary>
        /// call tree nodes per function id
        /// </summary>
        private Hashtable sessions = new Hashtable();

        /// <summary>
        /// call tree nodes linked to each call graph node
        /// </summary>
        private Hashtable ProcessesTempIds = new Hashtable();

        /// <summary>
        /// last call tree node taken from each thread's stack
        /// </summary>
        private Hashtable ThreadsTempIds = new Hashtable();

        /// <summary>
        /// last call graph node taken from each thread's stack
        /// </summary>
        private Hashtable ModulesTempIds = new Hashtable();

        /// <summary>
        /// call tree stack per thread
        /// </summary>
        private Hashtable ProcessesLinks = new Hashtable();

        /// <summary>
        /// call graph stack per thread
        /// </summary>
        private Hashtable ThreadsLinks = new Hashtable();

        /// <summary>
        /// root node of the call tree
        /// </summary>
        private CallTreeNode root_ = new CallTreeNode();

        /// <summary>
        /// root node of the call graph
        /// </summary>
        private CallNode call_icskip_root_ = new CallNode();

        /// <summary>
        /// end time given to nodes left open when a section changes
        /// </summary>
        private long aSorted_start_offset = Int64.MinValue;
        #endregion Processing InterVars


        public long TraceFrom
        {
            get
            {
                return __TraceFrom;
            }
            set
            {
                __TraceFrom = value;
            }
        }
        public long TraceTill
        {
            get
            {
                return __TraceTill;
            }
            set
            {
                __TraceTill = value;
            }
        }

        /// <summary>
        /// Registers the "&lt;...&gt;" name under UInt32.MaxValue, the function id every
        /// placeholder carries. It also gives the tree root id -1 and zero times, which sets it
        /// apart from real nodes (ids from 1) and placeholders (id 0).
        /// </summary>
        public CallTreeBuilder()
        {
            CallTreeNode.nameCache.Add(UInt32.MaxValue, "<...>", true);
            root_.nodeData.StartTicks = 0L;
            root_.nodeData.EndTicks = 0L;
            root_.NodeId = -1;
            call_icskip_root_.Data.FunctionId = UInt32.MaxValue;
        }

        /// <summary>
        /// adds a function entry or exit to the call tree and then to the call graph
        /// </summary>
        public void Add(SampleEvent sample)
        {
            // AddToCallTree sets created only for an entry. The graph step then links that tree
            // node to the CallNode it lands in.
            CallTreeNode created = null;
            // Must run before AddToCallGraph: it compares SectionIndex with CurrentSession, which
            // the graph step overwrites. It also reads aSorted_start_offset while that still holds
            // the previous sample's timestamp.
            AddToCallTree(sample, ref created);
            AddToCallGraph(created != null, sample, created);
        }

        /// <summary>
        /// makes the two roots the models' roots and returns them
        /// </summary>
        public SessionData Finish()
        {
            // Roots go into static members of the node classes, so each Finish call replaces what
            // all readers of those members see. Only the two root fields of SessionData are
            // filled; the others stay null.
            CallTreeNode.Root = root_;
            CallNode.Root = call_icskip_root_;
            SessionData data = new SessionData();
            data.CallTreeNode = root_;
            data.CallTree = call_icskip_root_;
            return data;
        }

        /// <summary>
        /// drops the open call tree nodes of the node's thread
        /// </summary>
        private void RemoveOpenNodes(CallTreeNode node)
        {
            // Builds a new list rather than removing in place. Every node on the given node's
            // thread is dropped, and the rest keep their order.
            List<CallTreeNode> remaining = new List<CallTreeNode>();
            for (int i = 0; i < re_.Count; i++)
            {
                CallTreeNode open = re_[i];
                if (open.nodeData.Thread != node.nodeData.Thread)
                {
                    remaining.Add(open);
                }
            }
            re_ = remaining;
        }

        /// <summary>
        /// drops the open call graph nodes of the node's thread
        /// </summary>
        private void RemoveOpenCallNodes(CallNode node)
        {
            // Same pruning as RemoveOpenNodes, comparing ThreadKey on call graph nodes.
            List<CallNode> remaining = new List<CallNode>();
            for (int i = 0; i < openCallNodes_.Count; i++)
            {
                CallNode open = openCallNodes_[i];
                if (open.Data.ThreadKey != node.Data.ThreadKey)
                {
                    remaining.Add(open);
                }
            }
            openCallNodes_ = remaining;
        }

        /// <summary>
        /// adds a function entry or exit to the call tree
        /// </summary>
        private void AddToCallTree(SampleEvent sample, ref CallTreeNode created)
        {
            // CurrentSession starts at -1, so the first sample is also treated as a section
            // change.
            if (sample.SectionIndex != CurrentSession)
            {
                re_.Clear();
                foreach (Stack stack in ProcessesLinks.Values)
                {
                    CallTreeNode open = null;
                    while (stack.Count > 0)
                    {
                        open = (CallTreeNode)stack.Pop();
                        if (open != null)
                        {
                            open.nodeData.EndTicks = aSorted_start_offset;
                        }
                    }
                }
                ProcessesLinks.Clear();
                // Placeholder chains built later in this section use the section's first timestamp
                // as their start.
                bSorted_start_offset = sample.Timestamp;
            }

            // depth is the number of calls still open on this thread before the sample. A missing
            // stack counts as depth 0.
            int depth = -1;
            Stack threadStack = (Stack)ProcessesLinks[sample.ThreadKey];
            if (threadStack == null)
            {
                depth = 0;
            }
            else
            {
                depth = threadStack.Count;
            }

            if (sample.FunctionId > 0u)
            {
                CallTreeNode node = new CallTreeNode();
                node.nodeData.StartTicks = sample.Timestamp;
                // Pre-increment numbers real nodes from 1 upward.
                node.NodeId = ++nodeCount_;
                // Section parity: section 3 gives true and section 2 gives false. A negative odd
                // index yields -1 from % and so gives false.
                node.IsSectionOddNumber = sample.SectionIndex % 2 == 1;
                node.nodeData.Thread = sample.ThreadKey;
                node.nodeData.NameId = sample.FunctionId;
                node.FunctionArguments = sample.Arguments;
                node.FunctionResult = sample.Result;
                if (threadStack == null)
                {
                    threadStack = new Stack();
                    ProcessesLinks[sample.ThreadKey] = threadStack;
                }
                // An entry with no open call on its thread becomes a child of the tree root and is
                // tracked in re_ as an open top-level node.
                if (depth == 0)
                {
                    // sessions maps each function id to a list of its tree nodes, created on first
                    // use.
                    ArrayList nodes = sessions[node.nodeData.NameId] as ArrayList;
                    if (nodes == null)
                    {
                        nodes = new ArrayList();
                        sessions[node.nodeData.NameId] = nodes;
                    }
                    nodes.Add(node);
                    created = node;
                    node.Parent = root_;
                    threadStack.Push(node);
                    re_.Add(node);
                    return;
                }

                CallTreeNode parent = null;
                if (threadStack.Count > 0)
                {
                    parent = (CallTreeNode)threadStack.Peek();
                }
                // Taken only when the stack top is null. A chain of depth placeholders is pushed
                // and its outermost node is hung under the root. The thread's old top-level
                // entries are then pruned from re_ and the new top is added.
                if (parent == null)
                {
                    CallTreeNode placeholder = new CallTreeNode();
                    placeholder.nodeData.Thread = sample.ThreadKey;
                    placeholder.IsSectionOddNumber = sample.SectionIndex % 2 == 1;
                    parent = CreatePlaceholderChain(bSorted_start_offset, placeholder, depth, ref threadStack);
                    parent.IsSectionOddNumber = placeholder.IsSectionOddNumber;
                    placeholder.SetParentForSameThread(re_, parent);
                    parent.Parent = root_;
                    RemoveOpenNodes(placeholder);
                    re_.Add(parent);
                }
                if (node.Parent != null)
                {
                    ArrayList previous = sessions[node.nodeData.NameId] as ArrayList;
                    if (previous != null)
                    {
                        previous.Remove(node);
                    }
                }
                // The new node becomes a child of the innermost open call and is pushed as the new
                // innermost call.
                node.Parent = parent;
                threadStack.Push(node);
                ArrayList functionNodes = sessions[node.nodeData.NameId] as ArrayList;
                if (functionNodes == null)
                {
                    functionNodes = new ArrayList();
                    sessions[node.nodeData.NameId] = functionNodes;
                }
                functionNodes.Add(node);
                created = node;
                return;
            }

            // An exit on a thread that has no stack in this section is ignored.
            if (threadStack == null)
            {
                return;
            }

            CallTreeNode finished = null;
            // An exit with an empty stack means the caller of the last finished top-level call was
            // never seen. That call, saved in ThreadsTempIds, is hung under one new placeholder.
            // The placeholder is pushed here and popped just below as the call this exit closes.
            if (threadStack.Count <= 0)
            {
                finished = (CallTreeNode)ThreadsTempIds[sample.ThreadKey];
                if (finished != null)
                {
                    CallTreeNode top = CreatePlaceholderChain(bSorted_start_offset, finished, 1, ref threadStack);
                    top.IsSectionOddNumber = sample.SectionIndex % 2 == 1;
                    finished.SetParentForSameThread(re_, top);
                    finished.Parent = top;
                    top.Parent = root_;
                    RemoveOpenNodes(finished);
                    re_.Add(top);
                }
            }
            // Popping the thread's last open call saves it, so a later unmatched exit can rebuild
            // its caller as above.
            if (threadStack.Count > 1)
            {
                finished = (CallTreeNode)threadStack.Pop();
            }
            else if (threadStack.Count == 1)
            {
                finished = (CallTreeNode)threadStack.Pop();
                ThreadsTempIds[sample.ThreadKey] = finished;
            }
            if (finished != null)
            {
                // A null Result on the exit keeps the result captured at entry.
                if (sample.Result != null)
                {
                    finished.FunctionResult = sample.Result;
                }
                finished.nodeData.EndTicks = sample.Timestamp;
                // Calls that gained children take IncrementOverheadTime. Leaf calls take
                // IncrementOverheadCount.
                if (finished.Children != null && finished.Children.Count > 0)
                {
                    finished.IncrementOverheadTime();
                    return;
                }
                finished.IncrementOverheadCount();
            }
        }

        /// <summary>
        /// adds a function entry or exit to the call graph
        /// </summary>
        private void AddToCallGraph(bool linkTree, SampleEvent sample, CallTreeNode treeNode)
        {
            // This step owns the section counter. It stores the new index, closes every open graph
            // node at the previous sample's timestamp through CloseCallNode, and drops all stacks.
            // Closing that way also feeds parent counters and the root merge.
            bool sectionChanged = false;
            if (sample.SectionIndex != CurrentSession)
            {
                sectionChanged = true;
                CurrentSession = sample.SectionIndex;
                foreach (Stack stack in ThreadsLinks.Values)
                {
                    openCallNodes_.Clear();
                    CallNode open = null;
                    while (stack.Count > 0)
                    {
                        open = (CallNode)stack.Pop();
                        if (open != null)
                        {
                            open.Data.EndTime = aSorted_start_offset;
                            CloseCallNode(aSorted_start_offset, false, open);
                        }
                    }
                }
                ThreadsLinks.Clear();
                bSorted_start_offset = sample.Timestamp;
            }
            // Set on every sample, so at the next section change it holds the last timestamp of
            // the previous section.
            aSorted_start_offset = sample.Timestamp;

            // Children are keyed by thread and function. Repeated calls of one function under one
            // parent on one thread therefore reuse a single CallNode.
            object key = new MethodKey(sample.ThreadKey, sample.FunctionId);
            int depth = -1;
            Stack threadStack = (Stack)ThreadsLinks[sample.ThreadKey];
            if (threadStack == null)
            {
                depth = 0;
            }
            else
            {
                depth = threadStack.Count;
            }

            if (sample.FunctionId > 0u)
            {
                if (threadStack == null)
                {
                    threadStack = new Stack();
                    ThreadsLinks[sample.ThreadKey] = threadStack;
                }
                if (depth == 0)
                {
                    if (call_icskip_root_.Children == null)
                    {
                        call_icskip_root_.Children = new Hashtable();
                    }
                    // A top-level entry reuses the root's child for this key if one exists. Its
                    // per-call fields are reset below so the new call starts from zero.
                    CallNode node = (CallNode)call_icskip_root_.Children[key];
                    if (node == null)
                    {
                        node = new CallNode();
                        node.Data.ThreadKey = sample.ThreadKey;
                    }
                    // linkTree is true only when the tree step created a node. ProcessesTempIds
                    // collects every tree node that points at this graph node.
                    if (linkTree)
                    {
                        treeNode.CallTreeNodeLink = node;
                        ArrayList linked = ProcessesTempIds[node] as ArrayList;
                        if (linked == null)
                        {
                            linked = new ArrayList();
                            ProcessesTempIds[node] = linked;
                        }
                        linked.Add(treeNode);
                    }
                    node.Data.FunctionId = sample.FunctionId;
                    node.Data.StartTime = sample.Timestamp;
                    node.Data.IsFinished = false;
                    node.Parent = call_icskip_root_;
                    // Top-level graph nodes are kept in openCallNodes_ so an unmatched exit can
                    // later move them under a placeholder.
                    threadStack.Push(node);
                    openCallNodes_.Add(node);
                    node.LastExitTime = node.Data.StartTime;
                    node.OverheadCountB = 0u;
                    node.OverheadCountA = 0u;
                    node.FilterList = 0u;
                    return;
                }

                CallNode parent = null;
                if (threadStack.Count > 0)
                {
                    parent = (CallNode)threadStack.Peek();
                }
                if (parent == null)
                {
                    // Mirrors the tree step: only a null stack top leads to a placeholder chain
                    // under the graph root.
                    CallNode placeholder = new CallNode();
                    placeholder.Data.ThreadKey = sample.ThreadKey;
                    parent = CreatePlaceholderChain(bSorted_start_offset, placeholder, depth, ref threadStack);
                    parent.Parent = call_icskip_root_;
                }
                // FilterList counts the children entered during the parent's current call.
                // CloseCallNode uses it to choose between the two overhead counters.
                parent.FilterList++;
                if (parent.Children == null)
                {
                    parent.Children = new Hashtable();
                }
                CallNode child = (CallNode)parent.Children[key];
                if (child == null)
                {
                    child = new CallNode();
                    child.Data.ThreadKey = sample.ThreadKey;
                }
                if (linkTree)
                {
                    treeNode.CallTreeNodeLink = child;
                    ArrayList linked = ProcessesTempIds[child] as ArrayList;
                    if (linked == null)
                    {
                        linked = new ArrayList();
                        ProcessesTempIds[child] = linked;
                    }
                    linked.Add(treeNode);
                }
                child.Data.FunctionId = sample.FunctionId;
                child.Data.StartTime = sample.Timestamp;
                child.Data.IsFinished = false;
                if (linkTree && child.Parent != null && child.Parent != parent)
                {
                    ArrayList previous = sessions[child] as ArrayList;
                    if (previous != null)
                    {
                        previous.Remove(child);
                    }
                }
                child.Parent = parent;
                threadStack.Push(child);
                // The parent's own time gains the gap from its LastExitTime (its start or its last
                // child exit) to this entry, clamped at 0. Example: parent starts at 100 and the
                // child enters at 120, adding 20.
                child.Parent.TempOwnTime += Math.Max(0L, sample.Timestamp - child.Parent.LastExitTime);
                // Own-time measurement for the child starts at its entry. The counters are zeroed
                // because a reused node still holds values from its earlier calls.
                child.LastExitTime = child.Data.StartTime;
                child.TempOwnTime = 0L;
                child.FilterList = 0u;
                child.OverheadCountB = 0u;
                child.OverheadCountA = 0u;
                return;
            }

            // An exit on a thread without a graph stack is ignored.
            if (threadStack == null)
            {
                return;
            }

            CallNode finished = null;
            bool rebuilt = false;
            if (threadStack.Count <= 0)
            {
                finished = (CallNode)ModulesTempIds[sample.ThreadKey];
                if (finished != null)
                {
                    // Same rebuild as in the tree step, using ModulesTempIds. rebuilt records that
                    // this exit made the placeholder.
                    CallNode top = CreatePlaceholderChain(bSorted_start_offset, finished, 1, ref threadStack);
                    top.LastExitTime = sample.Timestamp;
                    finished.ReparentMatching(openCallNodes_, top);
                    finished.Parent = top;
                    top.Parent = call_icskip_root_;
                    RemoveOpenCallNodes(finished);
                    openCallNodes_.Add(top);
                    rebuilt = true;
                }
            }
            if (threadStack.Count > 1)
            {
                finished = (CallNode)threadStack.Pop();
            }
            else if (threadStack.Count == 1)
            {
                finished = (CallNode)threadStack.Pop();
                // Saved so a later unmatched exit on this thread can be given a placeholder
                // caller.
                ModulesTempIds[sample.ThreadKey] = finished;
            }
            if (finished != null)
            {
                // cloneToRoot is requested only for a placeholder that this very exit rebuilt, and
                // only when the sample did not start a new section.
                CloseCallNode(sample.Timestamp, !sectionChanged && rebuilt, finished);
            }
        }

        /// <summary>
        /// closes a call graph node and records its times
        /// </summary>
        private void CloseCallNode(long exitTime, bool cloneToRoot, CallNode node)
        {
            node.Data.EndTime = exitTime;
            // A node that had children during this call uses CountOverheadB, and a leaf call uses
            // CountOverheadA. Its counters are then added into its parent's.
            if (node.FilterList > 0u)
            {
                node.CountOverheadB();
            }
            else
            {
                node.CountOverheadA();
            }
            if (node.Parent != null)
            {
                // Moving the parent's LastExitTime here makes the parent's next own-time gap start
                // at this exit.
                node.Parent.LastExitTime = exitTime;
                node.Parent.OverheadCountB += node.OverheadCountB;
                node.Parent.OverheadCountA += node.OverheadCountA;
            }
            // Own time is measured since the last child exit or the node's start, and total time
            // is end minus start; both are clamped at 0. Example: start 100, child from 120 to
            // 150, exit 170. Own time recorded here is 20, the other 20 went to TempOwnTime at the
            // child's entry, and the total is 70.
            long time = Math.Max(0L, exitTime - node.LastExitTime);
            node.RecordOwnTime(time);
            time = Math.Max(0L, node.Data.EndTime - node.Data.StartTime);
            node.RecordCall(time);
            // Only placeholders are merged into the graph root.
            if (node.Data.FunctionId == UInt32.MaxValue)
            {
                CallNode merged = null;
                if (cloneToRoot)
                {
                    // With cloneToRoot, the result of CloneSubtree(true) is merged, and the root's
                    // existing placeholder for this thread is subtracted first. Otherwise the node
                    // itself is merged.
                    merged = node.CloneSubtree(true);
                    CallNode existing = (CallNode)call_icskip_root_.Children[new MethodKey(node.Data.ThreadKey, UInt32.MaxValue)];
                    if (existing != null)
                    {
                        call_icskip_root_.SubtractNode(existing);
                    }
                }
                else
                {
                    merged = node;
                }
                // If MergeNode returns false, the node is hung directly under the root.
                if (!call_icskip_root_.MergeNode(merged))
                {
                    node.Parent = call_icskip_root_;
                }
            }
        }

        /// <summary>
        /// pushes a chain of placeholder call tree nodes and returns its top
        /// </summary>
        private static CallTreeNode CreatePlaceholderChain(long startTime, CallTreeNode template, int depth, ref Stack stack)
        {
            // depth must be at least 1, since chain[0] is returned and depth 0 throws. Each
            // placeholder gets id 0, function id UInt32.MaxValue, the template's thread and the
            // section start time.
            CallTreeNode[] chain = new CallTreeNode[depth];
            for (int i = 0; i < depth; i++)
            {
                CallTreeNode placeholder = new CallTreeNode();
                chain[i] = placeholder;
                placeholder.NodeId = 0;
                placeholder.nodeData.NameId = UInt32.MaxValue;
                placeholder.nodeData.Thread = template.nodeData.Thread;
                placeholder.nodeData.StartTicks = startTime;
            }
            // Links run from outer to inner, and the nodes are pushed outer first so the innermost
            // ends on top. Example with depth 3: the stack from bottom to top is p0, p1, p2, with
            // p2.Parent = p1 and p1.Parent = p0. p0 is returned for the caller to attach to a
            // root.
            for (int i = 0; i < depth; i++)
            {
                CallTreeNode current = chain[i];
                if (i < depth - 1)
                {
                    chain[i + 1].Parent = current;
                }
                stack.Push(current);
            }
            return chain[0];
        }

        /// <summary>
        /// pushes a chain of placeholder call graph nodes and returns its top
        /// </summary>
        private static CallNode CreatePlaceholderChain(long startTime, CallNode template, int depth, ref Stack stack)
        {
            // Same layout as the call tree version, filling the CallNode's FunctionId, ThreadKey
            // and StartTime instead.
            CallNode[] chain = new CallNode[depth];
            for (int i = 0; i < depth; i++)
            {
                CallNode placeholder = new CallNode();
                chain[i] = placeholder;
                placeholder.Data.FunctionId = UInt32.MaxValue;
                placeholder.Data.ThreadKey = template.Data.ThreadKey;
                placeholder.Data.StartTime = startTime;
            }
            for (int i = 0; i < depth; i++)
            {
                CallNode current = chain[i];
                if (i < depth - 1)
                {
                    chain[i + 1].Parent = current;
                }
                stack.Push(current);
            }
            return chain[0];
        }
    }
}
