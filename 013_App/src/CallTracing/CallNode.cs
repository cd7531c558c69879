using System;
using System.Collections;
using System.Collections.Generic;

namespace CallTracing
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack =1)]
    public partial class CallNode
    {

        /// <summary>
        /// Holds the recorded counters and times; CloneSubtree copies it through hg() rather than
        /// sharing the instance.
        /// </summary>
        public global::App.ComCalls.A Data = new global::App.ComCalls.A();
        public int Id;

        private bool isBookMarked;
        public CallNode ParentNode;
        public Hashtable ChildMap;
        private bool isVisible;      
        private bool isRecursiveCall;      
        private bool isWeakVisible;     

        public ArrayList VisibleChildCache; 
  
        private DateTime visibleChildrenTimestamp = DateTime.MinValue;
        public uint VisibleChildCount;      
        public uint HitCount;       
        public uint OverheadCountA;   //!< Nr of StartTrace calls
        public uint OverheadCountB;   //!< Nr of StopTrace calls
        private long tempOwnTime;
        public long LastExitTime;

        public uint FilterList;

        /// <summary>
        /// Incremented once per node newly attached under a key that was not yet present; used as
        /// the total node count for progress steps.
        /// </summary>
        private static uint nodeCount;
        public static ulong ReservedFlags;
     
        public static event ProgressEventHandler LoadProgress;  
        public static event global::NameUtilities.CancelCheckEventHandler WasCanceled;
        /// <summary>
        /// Bookmarking adjusts HitCount on every ancestor by one so each ancestor counts bookmarked
        /// nodes below it; the node's own HitCount is left alone.
        /// </summary>
        public bool IsBookMarked
        {
            set {

                // Only a real change touches the ancestors, so setting the same value twice does
                // not count twice.
                if (value != isBookMarked)
                {
                    if (Parent != null)
                    {

                        if (value == false)
                        {
                            for (CallNode act = Parent; act != null; act = act.Parent)
                            {
                                act.HitCount--;
                            }
                        }
                        else
                        {
                            for (CallNode act = Parent; act != null; act = act.Parent)
                            {
                                act.HitCount++;
                            }
                        }
                    }
                }

                isBookMarked = value;
            }
            get { return isBookMarked; }
        }
       
        public bool IsVisible
        {
            set { isVisible = value; }
            get { return isVisible; }
        }
        public bool IsWeakVisible
        {
            set { isWeakVisible = value; }
             get { return isWeakVisible ; }
        }

        /// <summary>
        /// Lists nodes from the top down to this one, leaving out the parentless root.
        /// </summary>
        public IList Path
        {
            get {
                ArrayList p = new ArrayList();
                for (CallNode nit = this; nit.Parent != null; nit = nit.Parent)
                {
                    p.Insert(0, nit);
                }
                return p;
            }
        }

        /// <summary>
        /// Setting Parent removes this node from the old parent's children map under its thread and
        /// method key, then stores it in the new parent's map under the same key.
        /// </summary>
        public CallNode Parent
        {
            set
            {
                global::Keys.MethodKey key = new global::Keys.MethodKey(Data.ThreadKey, Data.FunctionId);
                if ((Parent !=null))
                if (Parent != value)
                {
                  // The key comes from this node's own data, so changing Data.ThreadKey or Data.FunctionId before
                  // re-parenting would leave a stale entry under the old key.
                  Parent.Children.Remove(key); 
                }

                 ParentNode = value;

                // The setter dereferences the new parent, so assigning null throws.
                if (ParentNode.Children == null)
                {
                    ParentNode.Children = new Hashtable();
                }
                // A fresh Id is handed out only when the key is new under that parent; a node
                // replacing an existing entry under the same key also gets a new Id only if that
                // entry was null.
                if (ParentNode.Children[key]==null)
                {
                    nodeCount++;
                    Id = (int)nodeCount ;
                 }
                ParentNode.Children[key]=this;
                  
            }
            get { return ParentNode; }
        }

        /// <summary>
        /// Moves every other node of the list that has the same thread value as this one under the
        /// given node; root is computed but not used.
        /// </summary>
        public void ReparentMatching(List<CallNode> tree, CallNode dblub)
        {

            CallNode root = this;

            while (root.Parent != null)
                root = root.Parent;

            foreach (var bat in tree)
            {
                if (!(bat == this))
                {

                    if (bat.Data.ThreadKey == Data.ThreadKey)
                    {
                        bat.Parent = dblub;
                    }
                }
            }
        }

        /// <summary>
        /// With deep false only the data is copied and the copy has no children; the copy never
        /// gets a parent or an Id.
        /// </summary>
        public CallNode CloneSubtree(bool deep) {
            CallNode u = new CallNode();
            if (deep && ChildMap != null && ChildMap.Count > 0) {
                u.Children = new Hashtable();
                foreach (global::Keys.MethodKey k in Children.Keys) {
                    CallNode tase = (CallNode)Children[k];
                    u.Children.Add(k, tase.CloneSubtree(deep));
                }
            }
            u.Data = Data.hg();
           
            return u;
        }

        public void WalkFromHere()
        {
            WalkDescendants(this,0);
        }

        public void WalkDescendants(CallNode th, int level)
        {
            bool uhu = th.Data.MethodTime.HasValue;
            if (th.Children != null)
            {
                foreach (CallNode c in th.Children.Values)
                {
                    WalkDescendants(c, level + 1);
                }

            }
        }
       
        /// <summary>
        /// Adds the other node's times and call counts into the matching child; returns true only
        /// if that child existed and every child of the other node was matched recursively too.
        /// </summary>
        public bool MergeNode(CallNode comreeard)
        {
            global::Keys.MethodKey key = new global::Keys.MethodKey(comreeard.Data.ThreadKey, comreeard.Data.FunctionId);
            CallNode ga = Children[key] as CallNode;
            if (ga != null)
            {
                // A timing value without a value yet is set from the source with a(); one that
                // already has a value accumulates with A().
                if (ga.Data.OwnTime.HasValue)
                {
                    ga.Data.OwnTime.A(comreeard.Data.OwnTime);
                }
                else
                {
                    ga.Data.OwnTime.a(comreeard.Data.OwnTime);

                }

                if (ga.Data.MethodTime.HasValue)
                {
                    ga.Data.MethodTime.A(comreeard.Data.MethodTime);
                }
                else
                {
                    ga.Data.MethodTime.a(comreeard.Data.MethodTime);
                }
                ga.Data.Calls += comreeard.Data.Calls;
                bool share = true;
                if (comreeard.Children != null && comreeard.Children.Count > 0)
                {
                    foreach (CallNode child in comreeard.Children.Values)
                    {
                        share &= ga.MergeNode(child);
                    }
                }
                return share;
            }
            // An unmatched branch is stored as a deep copy so later merges do not change the
            // source tree.
            Children[key] = comreeard.CloneSubtree(true);
            return false;
        }

        /// <summary>
        /// Takes the other node's times and calls away from the matching child and its matched
        /// descendants; unmatched children of the other node are skipped, not added as negatives.
        /// </summary>
        public bool SubtractNode(CallNode tt)
        {

            global::Keys.MethodKey key = new global::Keys.MethodKey(tt.Data.ThreadKey, tt.Data.FunctionId);

            CallNode ga = Children[key] as CallNode;
            if (ga != null)
            {
                if (ga.Data.OwnTime.HasValue)
                {
                    ga.Data.OwnTime.b(tt.Data.OwnTime.Value);
                }
                if (ga.Data.MethodTime.HasValue)
                {
                    ga.Data.MethodTime.b(tt.Data.MethodTime.Value);
                }
                // Calls can wrap around if the subtracted count is larger, depending on the type
                // of Calls.
                ga.Data.Calls -= tt.Data.Calls;
                if (tt.Children != null && tt.Children.Count > 0)
                {
                    foreach (CallNode child in tt.Children.Values)
                    {
                        ga.SubtractNode(child);
                    }
                }
                return true;
            }
            return false;
        }

        public Hashtable Children
        {
            set { ChildMap =value; }
            get { return ChildMap; }
        }

        /// <summary>
        /// Depth counted in parent links, so the root is level 0.
        /// </summary>
        public int Level
        {
            get
            {
                int level = 0;
                CallNode n = this;
                while (n.Parent != null)
                {
                    n = n.Parent;
                    level++;
                }
                return level;
            }
        }

        public string Name
        {
            get
            {
                string Name = global::CallTreeModel.CallTreeNode.nameCache.GetName(Data.FunctionId);
                return Name;
            }
        }

        /// <summary>
        /// Shape is "{a}{b}{name}", the ancestors from ParentPath then this node's name.
        /// </summary>
        public string FullName
        {
            get
            {
                string Name = global::CallTreeModel.CallTreeNode.nameCache.GetName(Data.FunctionId);
                return ParentPath + "{" + Name + "}";
            }
        }

        

        public bool IsRecursiveCall
        {
            set { isRecursiveCall = value; }
            get { return isRecursiveCall; }
        }

        /// <summary>
        /// Leaves out both this node and the parentless root, so a child of the root has an empty
        /// path.
        /// </summary>
        public string ParentPath
        {
            get {
                string path = "";
                for (CallNode n = Parent; n != null && n.Parent != null; n = n.Parent)
                {
                    path = "{" + n.Name + "}" + path;
                }
                return path;
            }
        }

        private static global::App.Sorting.FilterList<global::App.Filters.FilterEntry> filter = new global::App.Sorting.FilterList<global::App.Filters.FilterEntry>();
        /// <summary>
        /// Assigning the filter, even the same instance, stamps FilterTimestamp and so makes every
        /// node's cached visible children stale.
        /// </summary>
        public static global::App.Sorting.FilterList<global::App.Filters.FilterEntry> Filter
        {
            set
            {
                filter = value;
                FilterTimestamp = DateTime.Now;
            }
            get { return filter; }
        }

        public static DateTime FilterTimestamp = DateTime.MinValue;

        private static CallNode root =null;
        public static CallNode Root
        {
            get { return root; }
            set { root = value; }
        }

        /// <summary>
        /// With no active filter all children are visible; otherwise path-based (complex) filters
        /// need this node's full path, while simple ones match names only.
        /// </summary>
        public ArrayList VisibleChildren
        {
            get
            {
                if (Filter.ActiveCount == 0)
                {
                    if (ChildMap == null)
                        return new ArrayList();
                    else
                        return new ArrayList(ChildMap.Values);
                }

                if (Filter.IsComplexType)
                {
                    global::App.Filters.TimingCounters dub = new global::App.Filters.TimingCounters();
                    return this.GetVisibleChildren(ParentPath + "{" + this.Name + "}", ref dub);
                }
                else
                {
                    global::App.Filters.TimingCounters dub = new global::App.Filters.TimingCounters();
                    return this.GetVisibleChildren(null, ref dub);
                }
            }
        }

        
        public void CountOverheadA() {        
            OverheadCountA++;
        }//!< Counts StartTrace calls
        
        public void CountOverheadB() {
            OverheadCountB++;
        }  //!< Counts StopTrace calls


        public long TempOwnTime
        {
            get { return tempOwnTime; }
            set { tempOwnTime = value; }
        }

        /** Total profiler overhead since the last time this function was executed. */
        public long LastProfilerOverhead
        {
            get
            {
                long overhead = OverheadCountB * global::CallTreeModel.CallTreeNode.ProfilerOverheadTimes.TimeOverhead;
                overhead += OverheadCountA * global::CallTreeModel.CallTreeNode.ProfilerOverheadTimes.CountOverhead;
                return overhead;
            }
        }

         public long GetMethodTime(ref bool ub)
        {
            ub = Data.IsFinished;
            return Data.MethodTime.Value;
        }

         public long GetOwnTime(ref bool ub)
        {
            ub = Data.IsFinished;
            return Data.OwnTime.Value;
        }

        /// <summary>
        /// Lowercases the pattern for case-insensitive search; a pattern containing "{" is matched
        /// against the "{a}{b}{name}" path, otherwise against the bare name.
        /// </summary>
        public bool Search(string pattern, bool matchCase, int maxHits, ref global::App.ComApi.Cursor hits)
        {
            if (!matchCase) {
                pattern = pattern.ToLower();
            }

            bool nameOnly = (pattern.IndexOf("{") < 0);
            int counter = 0;
            // Nothing is searched while VisibleChildCount is 0, so totals must have been computed
            // first.
            if (VisibleChildCount > 0)
            {
                if (!nameOnly)
                    this.SearchRecursive(ParentPath, pattern, matchCase, maxHits, nameOnly, ref hits, VisibleChildCount, ref counter);
                else
                    this.SearchRecursive(null, pattern, matchCase, maxHits, nameOnly, ref hits, VisibleChildCount, ref counter);
            }

            // Always sends a final progress of 1.0, even after an empty search.
            global::CallTreeModel.ProgressEventArgs args = new global::CallTreeModel.ProgressEventArgs();
            args.Message = String.Format("Searching (Hits:{0}) ...",hits.Count);
            args.Progress = 1.0;
            if (LoadProgress != null)
                LoadProgress(this, args);

            return hits.Count > 0;
        }

        private void SearchRecursive(string parentPath, string pattern, bool matchCase, int maxHits, bool nameOnly, ref global::App.ComApi.Cursor hits, uint nri, ref int esa)
        {
            // The root itself is never tested or counted; only its visible children start the
            // search.
            if (this == Root)
            {
                ArrayList las = VisibleChildren;
                foreach (CallNode x in las)
                {
                    x.SearchRecursive(null, pattern, matchCase, maxHits, nameOnly,ref hits,nri,ref esa);
                }
            }
            else
            {

                // maxHits of -1 means no limit.
                if (maxHits != -1 && hits.Count >= maxHits)
                    return;

                string atg = Name;
                if (matchCase == false) {
                    atg = Name.ToLower();
                }


                bool nh = true;
                bool y;
                if (nameOnly == false)
                    y = global::CallTracing.PatternMatcher.Match(pattern, parentPath + "{" + atg + "}",ref nh);
                else
                    y = global::CallTracing.PatternMatcher.Match(pattern, atg,ref nh);

                if (y)
                    hits.Add(this);
                else if (nameOnly == false)
                {
                    // In path mode a miss with nh cleared by PatternMatcher.Match stops descent, so a whole branch
                    // is skipped once its prefix can no longer match.
                    if (nh == false)
                        return;
                }

                esa++;
                // Reports every 2% of the visible node count, at least every node; e.g. 5000 nodes
                // report each 100 nodes.
                uint iyt = Math.Max(1, (2 * nri) / 100);
                if (((esa) % iyt) == 0)
                {
                    global::CallTreeModel.ProgressEventArgs args = new global::CallTreeModel.ProgressEventArgs();
                    args.Message = String.Format("Searching (Hits:{0}) ...", hits.Count);
                    args.Progress = ((double)esa) / ((double)nri);
                    if (LoadProgress != null)
                        LoadProgress(this, args);

                    if (WasCanceled != null)
                        if (WasCanceled(this))
                            throw new Exception("Search canceled");
                }

                global::App.Filters.TimingCounters buvdr = new global::App.Filters.TimingCounters();
                ArrayList okc = this.GetVisibleChildren(parentPath, ref buvdr);
                foreach (CallNode baw in okc)
                {
                    if (nameOnly == false)
                        baw.SearchRecursive(parentPath + "{" + atg + "}", pattern, matchCase, maxHits, nameOnly,ref hits,nri,ref esa);
                    else
                        baw.SearchRecursive(null, pattern, matchCase, maxHits, nameOnly,ref hits,nri,ref esa); 
                }
            }
        }

      
        /// <summary>
        /// Clears the shared filter list in place and drops the root reference; the timestamp is
        /// not changed.
        /// </summary>
        public static void ResetFilter()
        {
            // this clears the filter too, which is not too nice
            filter.Clear();
            root = null;
        }

        /// <summary>
        /// Returns children to show under the active filters and caches the result until the filter
        /// timestamp changes; an include rule hides a child unless some descendant is still
        /// visible, and a highlight rule stops checking further rules.
        /// </summary>
        private ArrayList GetVisibleChildren(string clientStackName, ref global::App.Filters.TimingCounters potrDos)
        {
            
            bool t = Filter.IsComplexType;
            
            if(t==false)
            {
             // In simple mode each call counts one tick per active rule toward progress.
             potrDos.ExclusiveTicks+=(uint) Filter.ActiveCount; 
            if (potrDos.SampleCount > 0)
                {
                    double f = 0.02 * potrDos.SampleCount;
                    // Progress is reported only after another 2% of SampleCount ticks; e.g.
                    // SampleCount 1000 reports every 20 ticks.
                    if ((potrDos.ExclusiveTicks - potrDos.InclusiveTicks) >= f)
                    {
                        double cur = ((double)(potrDos.ExclusiveTicks)) / ((double)(potrDos.SampleCount));
                        potrDos.InclusiveTicks = potrDos.ExclusiveTicks;
                        global::CallTreeModel.ProgressEventArgs args = new global::CallTreeModel.ProgressEventArgs();
                        args.Message = "Postprocessing trace data (trace branch info) ...";
                        args.Progress = cur;
                        if (LoadProgress != null)
                            LoadProgress(this, args);

                        if (WasCanceled != null)
                            if (WasCanceled(this))
                                throw new Exception("Update canceled");

                    }
                }

            
            
            }

            if (ChildMap == null)
                return new ArrayList();

            // If we already computed the visible children ones, then take them now.
            if (visibleChildrenTimestamp >= FilterTimestamp)
            {
                if (VisibleChildCache == null)
                    return new ArrayList();
                else
                    return VisibleChildCache;
            }

            // Otherwise determine the visible children and update the statistics.
            ArrayList alpc = null;
            bool actHit;
            foreach (CallNode edz in ChildMap.Values)
            {
                actHit = false;
                for (int i = 0; i < Filter.ActiveCount; i++)
                {
                    global::App.Filters.FilterEntry cvF = Filter.GetActiveEntry(i);
                    if ((cvF.ExcludeMatches || cvF.IncludeMatches))
                    {
                        // Children of the root are matched against an empty path, whatever the
                        // caller passed.
                        if (this == Root)
                            clientStackName = "";

                        bool neh = (cvF.NameFilter.IndexOf("{") < 0);
                        if (t == false)
                        {
                            if (edz.MatchRule(cvF, clientStackName, neh) == false) continue;

                            if (cvF.IncludeMatches == false)
                            {
                                break;
                            }
                            else
                            {
                                actHit = true;
                                break;
                            }
                        }
                        else
                        {

                            bool scnvtr = edz.MatchRecursive(cvF, clientStackName, neh, ref potrDos);
                            if (scnvtr)
                            {
                                if (cvF.IncludeMatches == false)
                                {
                                    break;
                                }
                                else
                                {
                                    actHit = true;
                                    break;
                                }
                            }
                            
                        }
                    }
                }
                edz.IsWeakVisible = false;

                // Children with no including rule match stay visible.
                if (!actHit)
                {
                    if (alpc == null)
                        alpc = new ArrayList();
                    alpc.Add(edz);
                   edz.IsVisible = true;
                }
                else
                {
                
                    // An included child survives only as weakly visible when it has visible
                    // children of its own; in complex mode it is dropped outright.
                    if (!Filter.IsComplexType)
                    {
                        ArrayList durDetkd = edz.GetVisibleChildren(clientStackName, ref potrDos);
                        if (durDetkd.Count == 0)
                            edz.IsVisible = false;
                        else
                        {
                            edz.IsVisible = true;
                            edz.IsWeakVisible =true;
                            if (alpc == null)
                                alpc = new ArrayList();
                            alpc.Add(edz);
                        }
                    }

                  

                   
                }
            }

          

            // The cache stores null for no visible children, while callers always get a list.
            VisibleChildCache = alpc;

            if (alpc == null)
                alpc = new ArrayList();

            visibleChildrenTimestamp = DateTime.Now;

            return alpc;
        }

        /// <summary>
        /// Returns false when an include rule matches before any matching highlight rule; a
        /// matching highlight rule ends the check with true.
        /// </summary>
        private bool PassesFilter(string atd, CallNode jon)
        {
            bool xt = false;

             

            for (int i = 0; i < Filter.ActiveCount; i++)
            {
               global::App.Filters.FilterEntry rule = Filter.GetActiveEntry(i);
                if (rule.IsActive)
                {
                    if (this == Root)
                        atd = "";

                    bool ad = (rule.IsComplexType == false);

                    if (rule.ExcludeMatches)
                    {
                        if (!jon.MatchRule(rule, atd, ad)) continue;

                        break;
                    }
                    else if (rule.IncludeMatches)
                    {
                        if(jon.MatchRule(rule,atd,ad))
                        { 
                            xt = true;
                            break;
                    }  
                }
            }
            }
            
            return !xt;
        }

        
        /// <summary>
        /// Matches this node and, for highlight rules, any descendant, stopping at the first hit;
        /// each visit adds one progress tick.
        /// </summary>
        internal bool MatchRecursive(global::App.Filters.FilterEntry host, string clientPath, bool stripSignature, ref global::App.Filters.TimingCounters potrDos)
        {

            bool dzs = true;
            bool result = false;

            if (!stripSignature)
                result = MatchFilter(host, clientPath, stripSignature, ref dzs);
            else
                result = MatchFilter(host, null, stripSignature, ref dzs);

            potrDos.ExclusiveTicks++;

            if (potrDos.SampleCount > 0)
            {

                double f = 0.02 * potrDos.SampleCount;
                if ((potrDos.ExclusiveTicks - potrDos.InclusiveTicks) >= f)
                {
                    double cur = ((double)(potrDos.ExclusiveTicks)) / ((double)(potrDos.SampleCount));
                    potrDos.InclusiveTicks = potrDos.ExclusiveTicks;
                    global::CallTreeModel.ProgressEventArgs args = new global::CallTreeModel.ProgressEventArgs();
                    args.Message = "Postprocessing trace data (trace branch info) ...";
                    args.Progress = cur;
                    if (LoadProgress != null)
                        LoadProgress(this, args);

                    if (WasCanceled != null)
                        if (WasCanceled(this))
                            throw new Exception("Update canceled");
                }
            }
           

            if (result)
            {
                if (!stripSignature)
                {
                    // In path mode a hit also credits this node's visible descendants as done,
                    // keeping progress near the real share.
                    potrDos.ExclusiveTicks += VisibleChildCount ;
                }
                return true;
            }

            // If we don't need to look any further then we are done.
            if (!(dzs))
                return false;

            // Otherwise check the children possibilities.

            if (host.ExcludeMatches)
            {
                if (ChildMap == null)
                    return false;
                string ciaos;
                
                if (!stripSignature)
                    ciaos = clientPath + "{" + Name + "}";
                else
                    ciaos = Name;

                foreach (CallNode ks in ChildMap.Values)
                {
                    result |= ks.MatchRecursive(host, ciaos, stripSignature, ref potrDos);
                    if (result)
                        break;
                }
            }

            return result;
        }

        internal bool MatchRule(global::App.Filters.FilterEntry hantar, string clientPath, bool stripSignature)
        {
            bool zwum = false;
            bool bnn = false;
            if (!stripSignature)
                zwum = MatchFilter(hantar, clientPath, stripSignature, ref bnn);
            else
                zwum = MatchFilter(hantar, null, stripSignature, ref bnn);

            return zwum;
        }

        /// <summary>
        /// Adds the elapsed time less profiler overhead, clamped at 0 rather than going negative;
        /// e.g. 100 with 30 overhead records 70.
        /// </summary>
        public void RecordCall(long te)
        {
           
               if (LastProfilerOverhead > te)
                    Data.MethodTime.B(0);
                else
                    Data.MethodTime.B(te - LastProfilerOverhead);


            Data.IsFinished = true;
            Data.Calls++;
        }
        /// <summary>
        /// Subtracts the per-call overhead (TimeOverhead when FilterList is set, else CountOverhead), clamped at 0, adds
        /// pending own time, records it, then clears the pending amount.
        /// </summary>
        public void RecordOwnTime( long te)
        {
            long cni = 0;
            if (FilterList > 0)
                cni = global::CallTreeModel.CallTreeNode.ProfilerOverheadTimes.TimeOverhead;
            else
                cni = global::CallTreeModel.CallTreeNode.ProfilerOverheadTimes.CountOverhead;
            
            if (cni > te)
                te = 0;
            else
                te -= cni;
            
            TempOwnTime += te;
            Data.OwnTime.B(TempOwnTime);

            
            TempOwnTime = 0;
        }

        public struct NodeTotals
        {
            public uint ChildCount;
            public uint Hits;
        }

        public NodeTotals ComputeTotals(bool doEstimate)
        {
            // Reassigns the filter only to stamp a new FilterTimestamp and force recomputing every
            // visible-children cache.
            Filter = Filter;

            string sdeiwe = null;
            if ((this != Root) && (Filter.ActiveCount > 0) && (Filter.IsComplexType))
                sdeiwe = ParentPath + "{" + this.Name + "}";

            global::App.Filters.TimingCounters add = new global::App.Filters.TimingCounters();
            // Progress total is active rules times node count; e.g. 3 rules and 2000 nodes give
            // 6000.
            add.SampleCount = (uint)Filter.ActiveCount * nodeCount;
            NodeTotals  u = ComputeVisibleTotals(sdeiwe,ref add);
            
            global::CallTreeModel.ProgressEventArgs ospue = new global::CallTreeModel.ProgressEventArgs();
            ospue.Message = "Analyzing trace data (Updating profile branch info) ...";
            ospue.Progress =1.0;
            if (LoadProgress != null)
            {
                if (doEstimate)
                    LoadProgress(this, ospue);

            }
            return u;
        }

        /// <summary>
        /// Walks the visible tree recomputing counts and marking recursive calls, tracking the
        /// method ids on the current path.
        /// </summary>
        public void RefreshTotals() {
            FilterTimestamp = DateTime.Now;
            string ctd = "";
            if (Id > 0)
                ctd = ParentPath + "{" + this.Name + "}";

            Hashtable esr = new Hashtable();
            uint hl = 0;
            this.RefreshBranch(ctd, esr,ref hl);

        }

        private NodeTotals RefreshBranch(string root, Hashtable el,ref uint bdr) {
            ArrayList ebi = null;
            // A method id already on the current path marks this node as a recursive call and adds
            // its calls to RecursiveCalls.
            if (el[Data.FunctionId] != null)
            {
                
                isRecursiveCall = true;
                Data.RecursiveCalls += Data.Calls;
            }
            else
            {
                isRecursiveCall = false;
                el[Data.FunctionId] = this;
            }

            if (Filter.ActiveCount == 0)
            {
                if (ChildMap != null)
                {
                    ebi = new ArrayList(ChildMap.Values);
                    for (int i = 0; i < ebi.Count; i++)
                    {
                        CallNode child = (CallNode)ebi[i];
                        child.IsVisible = true;
                    }
                }
            }
            else
            {
                global::App.Filters.TimingCounters wyt = new global::App.Filters.TimingCounters();
                wyt.SampleCount = nodeCount;
                ebi = this.GetVisibleChildren(root, ref wyt);
               
            }

            NodeTotals iev;
            iev.Hits = 0;
            if (IsBookMarked)
                iev.Hits++;



             iev.ChildCount = 0;
           
            if (ebi == null)
            {
                // The id is taken off the path before every return so sibling branches are judged
                // independently; only the node that put it there takes it off.
                if (!isRecursiveCall)
                    el.Remove(Data.FunctionId);
                return iev;
            }
                
             iev.ChildCount = (uint)ebi.Count;

            if (Filter.ActiveCount > 0)
             iev.ChildCount =(uint) ebi.Count; 

            bdr += iev.ChildCount;
            if (nodeCount > 0)
            {
              // Progress every 2% of all nodes, at least each node; bdr counts visible children
              // seen so far.
              uint iyc = Math.Max(1, (2 * nodeCount) / 100);

            if ((bdr % iyc)==0)
            {
                if (LoadProgress != null)
                {
                    global::CallTreeModel.ProgressEventArgs z = new global::CallTreeModel.ProgressEventArgs();
                    z.Message = "Postprocessing trace data (profile branch info) ...";
                    z.Progress = ((double)bdr) / ((double)nodeCount);
                    LoadProgress(this, z);
                }

                if (WasCanceled != null)
                    if (WasCanceled(this))
                        throw new Exception("Update canceled");

            }
            }

            if (Filter.ActiveCount > 0 && Filter.IsComplexType)
            {
                foreach (CallNode shal in ebi)
                {
                    NodeTotals sp = shal.RefreshBranch(root + "{" + shal.Name + "}", el, ref bdr);
                    iev.Hits += sp.Hits;
                    iev.ChildCount += sp.ChildCount;
                }
            }
            else
            {
                foreach (CallNode r in ebi) {
                    NodeTotals okl = r.RefreshBranch(null, el,ref bdr);
                    iev.Hits += okl.Hits;
                    iev.ChildCount += okl.ChildCount;
                }
            }
            // Own bookmark is counted in the returned total for ancestors but not in this node's
            // HitCount.
            VisibleChildCount = iev.ChildCount;
            HitCount = iev.Hits;
            if (IsBookMarked)
                HitCount--;

            if (!isRecursiveCall)
                el.Remove(Data.FunctionId);
            return iev;
        }

        /// <summary>
        /// Same totals as RefreshBranch without the recursion marking, reporting progress each 1%
        /// of nodes.
        /// </summary>
        private NodeTotals ComputeVisibleTotals(string sdree,ref global::App.Filters.TimingCounters sew) {
            ArrayList fs = null;
            if (Filter.ActiveCount == 0)
            {
                if (ChildMap != null)
                {
                    fs = new ArrayList(ChildMap.Values);
                    for (int i = 0; i < fs.Count; i++)
                    {
                        CallNode act = (CallNode)fs[i];
                        act.IsVisible = true;

                        
                    }
                }
            }
            else
            {
             fs = GetVisibleChildren(sdree, ref sew);
            }
            NodeTotals fa;
            fa.Hits = 0;
            if (IsBookMarked)
                fa.Hits++;

            fa.ChildCount = 0;
            

            if (fs == null)
                return fa;

            fa.ChildCount = (uint) fs.Count;

            if (Filter.ActiveCount > 0)
              fa.ChildCount =(uint) fs.Count; 


            if (nodeCount > 0)
            {
             
                double f = 0.01 * nodeCount;

                if ((sew.ExclusiveTicks - sew.InclusiveTicks) >= f)
                {

                    // A SampleCount of 0 with active rules gives an infinite or NaN ratio here.
                    double cur = ((double)(sew.ExclusiveTicks)) / ((double)(sew.SampleCount));
                    sew.InclusiveTicks = sew.ExclusiveTicks;
                    global::CallTreeModel.ProgressEventArgs z = new global::CallTreeModel.ProgressEventArgs();
                    z.Message = "Postprocessing trace data (trace branch info) ...";
                    z.Progress = cur;
                    if (LoadProgress != null)
                        LoadProgress(this, z);

                    if (WasCanceled != null)
                        if (WasCanceled(this))
                            throw new Exception("Update canceled"); 

                }
            }
            if (Filter.ActiveCount > 0 && Filter.IsComplexType)
            {
                foreach(CallNode dux in fs)
                {
                    NodeTotals ouk = dux.ComputeVisibleTotals(sdree + "{" + dux.Name + "}",ref sew);
                    fa.Hits += ouk.Hits;
                    fa.ChildCount += ouk.ChildCount;
                }
            }
            else
            {
                foreach (CallNode juglst in fs)
                {
                    NodeTotals aze = juglst.ComputeVisibleTotals(null ,ref sew);
                    fa.Hits += aze.Hits;
                    fa.ChildCount += aze.ChildCount;
                }
            }
            VisibleChildCount = fa.ChildCount;
            HitCount = fa.Hits;
            if (IsBookMarked)
                HitCount--;


            return fa;
        }

        /// <summary>
        /// Closes timing for nodes still open at the end of the trace: elapsed runs from the node's
        /// start Data.StartTime, or from the trace start for id 0, less overhead and clamped at 0.
        /// </summary>
        public void ComputeTiming(long start , long stop) {
            long lala = 0;

            if (Data.FunctionId == 0)
            {
               lala=stop - start;
            }
            else
            {
                lala = stop - Data.StartTime;
            }

            long penaltyTime = LastProfilerOverhead;
            

            if (penaltyTime > lala)
                Data.MethodTime.B( 0);
            else
                Data.MethodTime.B(lala - penaltyTime);

            // Nodes not yet marked by cs get one call counted and their own time derived; open
            // children are closed recursively with the same stop time.
            if (!Data.IsFinished)
            {
                Data.Calls++;
                
                if(Parent != null)
                Parent.LastExitTime = stop ;
                if (ChildMap != null)
                {
                    bool imboo = true;
                    foreach (CallNode acht in ChildMap.Values)
                    {
                        if (!acht.Data.IsFinished)
                        {
                            imboo = false;
                            acht.ComputeTiming(start, stop);
                        }
                        else
                        {
                            if (acht.Data.FunctionId == 0)
                            {
                                acht.ComputeTiming(start, stop);
                            }
                        }
                    }
                    
                   

                     // When every child was still open, the time from the last child exit to stop
                     // counts as this node's own time.
                     if (imboo)
                     {
                       TempOwnTime +=  stop-LastExitTime ;
                     }

                     long guzi = 0;
                     if (FilterList > 0)
                         guzi = global::CallTreeModel.CallTreeNode.ProfilerOverheadTimes.TimeOverhead;
                     else
                         guzi = global::CallTreeModel.CallTreeNode.ProfilerOverheadTimes.CountOverhead;

                     if (guzi > TempOwnTime)
                         TempOwnTime = 0;
                     else
                         TempOwnTime -= guzi;

                     Data.OwnTime.B(TempOwnTime);
                }
                else
                {
                    // A leaf's own time equals its method time.
                    Data.OwnTime.a(Data.MethodTime);

                }
            }
            else
            {
                // A finished node with id 0 gets its times recomputed: method time from Data.EndTime,
                // own time as method time minus the sum of children's method times.
                if (Data.FunctionId == 0)
                {
                    Data.MethodTime.C(Data.EndTime - start);
                    long pvb = 0;
                    // Throws if such a node has no child map.
                    foreach (CallNode acht in ChildMap.Values)
                    {

                        if (acht.Data.FunctionId == 0)
                        {

                            acht.ComputeTiming(start, stop);
                        }
                        pvb += acht.Data.MethodTime.Value;

                    }
                    Data.OwnTime.C(Data.MethodTime.Value - pvb);
                }
            }
        }

        /// <summary>
        /// Visits every node except the root depth-first, reporting progress each 1% of nodes.
        /// </summary>
        public void AcceptVisitor(ref global::App.ComApi.d ao , ref int esa) {
            uint iyt = Math.Max(1, nodeCount / 100);
            if (((esa) % iyt) == 0)
            {
                if (LoadProgress != null)
                {
                    global::CallTreeModel.ProgressEventArgs z = new global::CallTreeModel.ProgressEventArgs();
                    z.Message = "Profiling (Caller/Callee etc.) ...";
                    z.Progress = ((double)esa) / ((double)nodeCount);
                    LoadProgress(this, z);
                }
            }

            
            if (Parent != null)
            {
                
                ao.A(this);
            }
            esa++;
            if (ChildMap != null)
            {
                foreach (CallNode ksmrt in ChildMap.Values)
                {
                    ksmrt.AcceptVisitor( ref ao ,ref esa);
                }
            }
        }

        /// <summary>
        /// Returns the nodes from just below the given ancestor down to this one, or null if it is
        /// not an ancestor; this node itself is never compared.
        /// </summary>
        public ArrayList PathTo(CallNode bir) {
            ArrayList gja = new ArrayList();
            gja.Add(this);
            for (CallNode gars = Parent; gars != null; gars = gars.Parent)
            {
                if (gars == bir)
                    return gja;

                gja.Insert(0, gars);
            }
            return null;
        }
    }
}
