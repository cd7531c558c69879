/*
 * Keeps four recent-entry string lists: computers, processes, trigger starts and trigger stops.
 * Each list is mirrored into a combo box and saved as a SOAP-serialized ArrayList in its own file.
 * The file names are relative, so they resolve against the process's current directory. A Load
 * method reads a list from disk, or starts an empty one when the file is absent, and copies its
 * entries into the given combo box. An Add method takes the combo box's current text and ignores
 * it if it is already present; otherwise it appends the text to the list, the combo box and the
 * file. Reading goes through RecentListBinder, which accepts only the types an ArrayList of
 * strings needs.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Soap;
using System.Windows.Forms;

namespace Shell
{
    public class RecentHistory
    {
        /// <summary>
        /// Each list stays null until its Load method runs. AddRecentComputer and AddRecentProcess
        /// loop over their list without a null check, so their Load method must be called first.
        /// </summary>
        private System.Collections.ArrayList recentComputers;
        private string recentComputersFile = "recentComputers.ice";
        private System.Collections.ArrayList recentProcesses;
        private string recentProcessesFile = "recentProcesses.ice";

        private System.Collections.ArrayList recentTriggerStarts;
        private string recentTriggerStartFile = "recentTriggerStart.ice";

        private System.Collections.ArrayList recentTriggerStops;
        private string recentTriggerStopFile = "recentTriggerStop.ice";

        public RecentHistory()
        {
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "Host" and "host" become two entries. Empty
        /// text is not rejected and is stored like any other value. When the text matches an
        /// existing entry, nothing is written.
        /// </summary>
        public void AddRecentProcess(System.Windows.Forms.ComboBox comboBox)
        {
            string text = comboBox.Text;
            foreach (string item in recentProcesses)
            {
                if (text == item) return;
            }
            recentProcesses.Add(text);

            comboBox.Items.Add(text);
            
            {
                // The whole list is serialized again on every addition, not just the new item.
                System.IO.Stream stream = System.IO.File.OpenWrite(recentProcessesFile);
                if (stream != null)
                {
                    System.Runtime.Serialization.IFormatter formatter = new SoapFormatter();

                    formatter.Serialize(stream, recentProcesses);
                    stream.Close();
                }
            }
        }

        public void AddRecentComputer(System.Windows.Forms.ComboBox comboBox)
        {
            string text = comboBox.Text;
            foreach (string item in recentComputers)
            {
                if (text == item) return;
            }
            recentComputers.Add(text);
            
            comboBox.Items.Add(text);

            {
                System.IO.Stream stream = System.IO.File.OpenWrite(recentComputersFile);
                if (stream != null)
                {
                    System.Runtime.Serialization.IFormatter formatter = new SoapFormatter();

                    formatter.Serialize(stream, recentComputers);
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Replaces the in-memory list with the file's contents. It then appends each entry to the
        /// combo box without clearing the box's existing items, so calling it twice on the same
        /// combo box lists every entry twice.
        /// </summary>
        public void LoadRecentComputers(System.Windows.Forms.ComboBox comboBox)
        {
            if (System.IO.File.Exists(recentComputersFile))
            {
                System.IO.Stream stream = System.IO.File.OpenRead(recentComputersFile);
                System.Runtime.Serialization.IFormatter formatter = new SoapFormatter();
                formatter.Binder = new RecentListBinder();
                
                // The binder rejects any type other than ArrayList, string or object[], so a file
                // holding anything else fails here with a SerializationException.
                recentComputers = (ArrayList)formatter.Deserialize(stream);   
                stream.Close();
             }
            else
            {
                recentComputers = new ArrayList();
            }

            foreach (string item in recentComputers)
                comboBox.Items.Add(item);

        }

        public void LoadRecentProcesses(System.Windows.Forms.ComboBox comboBox)
        {
            if (System.IO.File.Exists(recentProcessesFile))
            {
                System.IO.Stream stream = System.IO.File.OpenRead(recentProcessesFile);
                System.Runtime.Serialization.IFormatter formatter = new SoapFormatter();
                formatter.Binder = new RecentListBinder();

                recentProcesses = (ArrayList)formatter.Deserialize(stream);
                stream.Close();
            }
            else
            {
                recentProcesses = new ArrayList();
            }

            foreach (string item in recentProcesses)
                comboBox.Items.Add(item);
        }

        public void LoadRecentTriggerStarts(System.Windows.Forms.ComboBox comboBox)
        {
            if (System.IO.File.Exists(recentTriggerStartFile))
            {
                System.IO.Stream stream = System.IO.File.OpenRead(recentTriggerStartFile);
                System.Runtime.Serialization.IFormatter formatter = new SoapFormatter();
                formatter.Binder = new RecentListBinder();

                recentTriggerStarts = (ArrayList)formatter.Deserialize(stream);
                stream.Close();
            }
            else
            {
                recentTriggerStarts = new ArrayList();
            }

            foreach (string item in recentTriggerStarts)
                comboBox.Items.Add(item);
        }

        public void LoadRecentTriggerStops(System.Windows.Forms.ComboBox comboBox)
        {
            if (System.IO.File.Exists(recentTriggerStopFile))
            {
                System.IO.Stream stream = System.IO.File.OpenRead(recentTriggerStopFile);
                System.Runtime.Serialization.IFormatter formatter = new SoapFormatter();
                formatter.Binder = new RecentListBinder();

                recentTriggerStops = (ArrayList)formatter.Deserialize(stream);
                stream.Close();
            }
            else
            {
                recentTriggerStops = new ArrayList();
            }

            foreach (string item in recentTriggerStops)
                comboBox.Items.Add(item);
        }

        public void AddRecentTriggerStart(System.Windows.Forms.ComboBox comboBox)
        {
            string text = comboBox.Text;

            // Unlike the computer and process variants, this method loads the list on first use.
            // That load also fills the combo box with the saved entries before the new text is
            // checked and added.
            if (recentTriggerStarts == null) this.LoadRecentTriggerStarts(comboBox);

            foreach (string item in recentTriggerStarts)
            {
                if (text == item) return;
            }
            recentTriggerStarts.Add(text);

            comboBox.Items.Add(text);

            {
                System.IO.Stream stream = System.IO.File.OpenWrite(recentTriggerStartFile);
                if (stream != null)
                {
                    System.Runtime.Serialization.IFormatter formatter = new SoapFormatter();

                    formatter.Serialize(stream, recentTriggerStarts);
                    stream.Close();
                }
            }
        }

        public void AddRecentTriggerStop(System.Windows.Forms.ComboBox comboBox)
        {
            string text = comboBox.Text;

            // Uses the same lazy load as AddRecentTriggerStart, so this method may be called
            // before LoadRecentTriggerStops has run.
            if (recentTriggerStops == null) this.LoadRecentTriggerStops(comboBox);

            foreach (string item in recentTriggerStops)
            {
                if (text == item) return;
            }
            recentTriggerStops.Add(text);
           
            comboBox.Items.Add(text);

            {
                System.IO.Stream stream = System.IO.File.OpenWrite(recentTriggerStopFile);
                if (stream != null)
                {
                    System.Runtime.Serialization.IFormatter formatter = new SoapFormatter();

                    formatter.Serialize(stream, recentTriggerStops);
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Limits SOAP deserialization of the history files to ArrayList, string and object[]. The
        /// object[] entry is needed because a serialized ArrayList holds its items in an object
        /// array.
        /// </summary>
        private sealed class RecentListBinder : System.Runtime.Serialization.SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // throwOnError is false, so an unknown type name yields null. Null matches none of
                // the allowed types and falls through to the exception.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == typeof(ArrayList) || type == typeof(string) || type == typeof(object[]))
                    return type;
                throw new SerializationException("Unexpected type in recent list: " + typeName);
            }
        }
    }
}
