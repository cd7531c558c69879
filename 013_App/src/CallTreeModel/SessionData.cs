using System.Collections;
using System.Data;

using App.ComApi;
using App.ComCalls;
using CallTracing;

namespace CallTreeModel
{
    /// <summary>
    /// results of processing a trace session
    /// </summary>
    public class SessionData
    {
        /// <summary>
        /// root node of the call tree
        /// </summary>
        public CallTreeNode CallTreeNode;

        /// <summary>
        /// the calltree
        /// </summary>
        public CallNode CallTree;

        /// <summary>
        /// Filled in by code outside this class; this class holds results only.
        /// </summary>
        public ModuleData Module;

        public ThreadData ThreadInfo;

        public System.Data.DataTable SamplesTable;

        public System.Data.DataTable CallsTable;

        /// <summary>
        /// Untyped Hashtable; the key and value types are set by the code that fills it.
        /// </summary>
        public System.Collections.Hashtable SymbolCache;

        public System.Collections.Hashtable NameTable;

        public SessionData()
        {
        }
    }
}
