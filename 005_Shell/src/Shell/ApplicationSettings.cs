/*
 * Holds the shell's window layout, last selected configuration, minimal-version flag and
 * communication protocol, and saves them as a SOAP document in the file named by settingsFile.
 * LoadSettings either reads that file back into a new instance or, when the file is absent,
 * creates its folder and writes the current values as the starting file. SaveSettings overwrites
 * the file with the current values. Both methods use the same settingsFile path, and LoadSettings
 * needs that path to include a directory part, because an empty directory name cannot be created.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Soap;
using System.Text;
using System.Windows.Forms;

namespace Shell
{
    /// <summary>
    /// Serializable because the SoapFormatter in LoadSettings and SaveSettings writes the whole
    /// instance, including every private field below.
    /// </summary>
    [Serializable]
    public class ApplicationSettings
    {
        private FormWindowState windowState;

        public FormWindowState WindowState
        {
            get { return windowState; }
            set { windowState = value; }
        }

        public string LastSelectedConfig
        {
            get { return lastSelectedConfig; }
            set { lastSelectedConfig = value; }
        }

        public FormStartPosition StartPositionFormView
        {
            get { return startPositionFormView; }
            set { startPositionFormView = value; }
        }

        public Size SizeFormView
        {
            get { return sizeFormView; }
            set { sizeFormView = value; }
        }

        public Point LocationFormView
        {
            get { return locationFormView; }
            set { locationFormView = value; }
        }

        public bool MinimalVersion
        {
            get { return minimalVersion; }
            set { minimalVersion = value; }
        }

        public CommunicationProtocol Communication
        {
            get { return communication; }
            set { communication = value; }
        }

        /// <summary>
        /// Path of the settings document, used by both LoadSettings and SaveSettings; the formatter
        /// serializes it along with the other fields.
        /// </summary>
        private string settingsFile;
        private CommunicationProtocol communication;
        private bool minimalVersion;
        private FormStartPosition startPositionFormView;
        private Size sizeFormView;
        private Point locationFormView;
        private string lastSelectedConfig;

        /// <summary>
        /// Returns the settings to use rather than filling in this instance. That is the
        /// deserialized copy when the file reads back, a default-constructed instance when reading
        /// fails, or this instance itself after it has been written out as the first file, so
        /// callers must keep the returned object.
        /// </summary>
        public virtual ApplicationSettings LoadSettings()
        {
            ApplicationSettings settings = this;
            StreamReader reader = null;
            Stream stream = null;
            if (File.Exists(settingsFile))
            {
                try
                {
                    reader = new StreamReader(settingsFile);
                    string content = reader.ReadToEnd();
                    // Before deserializing, one specific URL-encoded PublicKeyToken value in the
                    // stored text is replaced by null, so type references written with that token
                    // are read back without a key token.
                    content = content.Replace("PublicKeyToken%3D4d1d25defffc0add", "PublicKeyToken%3Dnull");
                    // The edited text is turned back into bytes in memory, because the formatter
                    // needs a stream and the file itself is left unchanged.
                    stream = new MemoryStream(Encoding.ASCII.GetBytes(content));
                    IFormatter formatter = new SoapFormatter();
                    // Any failure here, including a document whose root object is not an
                    // ApplicationSettings, is caught below.
                    settings = (ApplicationSettings)formatter.Deserialize(stream);
                    stream.Close();
                    reader.Close();
                }
                catch (Exception)
                {
                    if (stream != null)
                    {
                        stream.Close();
                    }
                    if (reader != null)
                    {
                        reader.Close();
                    }
                    // An unreadable or damaged file yields defaults instead of an error, and the
                    // file itself stays as it is until SaveSettings overwrites it.
                    settings = new ApplicationSettings();
                }
            }
            else
            {
                // When there is no file yet, its folder is created if needed and the current
                // values are written, so the next load finds them; exceptions in this branch are
                // not caught and reach the caller.
                string directory = Path.GetDirectoryName(settingsFile);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                stream = File.OpenWrite(settingsFile);
                if (stream != null)
                {
                    IFormatter formatter = new SoapFormatter();
                    formatter.Serialize(stream, this);
                    stream.Close();
                }
            }
            return settings;
        }

        /// <summary>
        /// Overwrites the settings file with this instance, and File.Create truncates any earlier
        /// content. Exceptions from creating or writing are caught here and not passed on.
        /// </summary>
        public virtual bool SaveSettings()
        {
            bool result = true;
            Stream stream = null;
            try
            {
                stream = File.Create(settingsFile);
                if (stream != null)
                {
                    IFormatter formatter = new SoapFormatter();
                    formatter.Serialize(stream, this);
                    stream.Close();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // On the exception path this closes the stream; on the normal path it repeats the
                // earlier Close, which has no further effect.
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return result;
        }
    }
}
