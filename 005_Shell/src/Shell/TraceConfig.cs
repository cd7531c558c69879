/*
 * A serializable record for one workspace entry: a name in Filename, a folder in Path, an Active
 * flag and a list of file references in TracesProfiles. OutputsExplorerView reads and writes these
 * through WorkspaceDescriptor, using the name "Persistent" for its archive list.
 */
using System;
using System.Collections;

namespace Shell
{
    [Serializable]
    public class TraceConfig
    {
        private bool active;

        public ArrayList TracesProfiles
        {
            get { return tracesProfiles; }
            set { tracesProfiles = value; }
        }

        public bool Active
        {
            get { return active; }
            set { active = value; }
        }

        public string Filename
        {
            get { return filename; }
            set { filename = value; }
        }

        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        private string filename = "";
        private string path = "";
        /// <summary>
        /// Starts as an empty list rather than null, so callers such as ReWriteConfig can Add
        /// entries at once.
        /// </summary>
        private ArrayList tracesProfiles = new ArrayList();

        public TraceConfig()
        {
        }
    }
}
