/*
 * Computes the storage folders the program uses, all derived from the executable's folder except
 * when an environment variable overrides the output root. Each getter below the root checks its
 * folder and creates it, parent folders included, so every read may touch the file system.
 */
namespace ProjectStorage
{
    using System;
    using System.IO;
    using System.Windows.Forms;

    public class StoragePaths
    {
        public StoragePaths()
        {
        }

        public static string ConfigDefaultDir
        {
            get
            {
                string directoryName = Path.GetDirectoryName(Application.ExecutablePath);
                return directoryName;
            }
        }
        public static string ConfigDir
        {
            get
            {
                string root = StorageDirectoryRoot;
                // The appended separator keeps a trailing slash: on Windows, for an executable in
                // folder X this gives X\Config\, and ProjectDir then gives X\Config\Projects\.
                string path = Path.Combine(root, "Config" + Path.DirectorySeparatorChar);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }
        public static string OutputDir
        {
            get
            {
                // A non-empty SPEEDTRACE_OUTPUT_ROOT is used as it stands, with no trailing
                // separator added, and TemporaryOutputDir is then built beneath it.
                string path = Environment.GetEnvironmentVariable("SPEEDTRACE_OUTPUT_ROOT");
                if (path == string.Empty || path == null)
                    path = Path.Combine(StorageDirectoryRoot, "Outputs" + Path.DirectorySeparatorChar);
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                return path;
            }
        }
        public static string ProjectDir
        {
            get
            {
                string path = Path.Combine(ConfigDir, "Projects" + Path.DirectorySeparatorChar);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }
        /// <summary>
        /// The folder under which Config and Outputs lie: the executable's folder.
        /// </summary>
        public static string StorageDirectoryRoot
        {
            // Read-only with an initializer, so it is fixed when the class initializes and cannot
            // be reassigned.
            get;
        } = ConfigDefaultDir;
        public static string TemporaryOutputDir
        {
            get
            {
                string path = Path.Combine(OutputDir, "Temp" + Path.DirectorySeparatorChar);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }
    }
}
