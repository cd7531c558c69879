/*
 * Reads the SchemaVersion and ProductVersion attributes from an XML file so the loaders can choose
 * a format, and reports the running executable's version. The constructor streams the file with
 * readers that resolve no external resources. The static version strings are what the loaders
 * compare against and stamp into new objects.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Xml;

namespace velnotec.SpeedTrace.Migration
{
	public class AppUtils
	{
		#region Schema-Version, Migration

		/// <summary>
		/// Every emptyObject method stamps this into the objects it builds, and each fromXml
		/// compares the file's SchemaVersion against it.
		/// </summary>
		public static string CurrentFormatVersion = "1.1";	// current format, others will be migrated to this version when processing
		public static string MigrationTestVersion = "1.1";	// what is tested for migration
		public static string CurrentSchemaVersion = "1.1";	// current schema version, might differ from format 

        #region File Version
        public static string GetFileVersion()
        {
            string executablePath = Application.ExecutablePath;
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(executablePath);
            string version = info.FileMajorPart + "." + info.FileMinorPart + "." + info.FileBuildPart;
            return version;
        }
        #endregion

		public string SchemaVersion; // Schema Version

		public string ProductVersion; // ProductVersion

		public AppUtils(string xmlFile)
		{
			// Prüft die File-Version
			XmlTextReader XmlTextReader1 = new XmlTextReader(xmlFile);
			XmlTextReader1.XmlResolver = null;
			XmlValidatingReader XmlValidatingReader1 = new XmlValidatingReader(XmlTextReader1);
			XmlTextReader1.Normalization = true;
			XmlTextReader1.WhitespaceHandling = WhitespaceHandling.None;
			XmlValidatingReader1 = new XmlValidatingReader(XmlTextReader1);
			XmlValidatingReader1.XmlResolver = null;
		
			try
			{
				// first xml tag is required to have the schema version as attribute
				string schemaVersion = "";
				// An element with SchemaVersion="" is skipped and the next one is tried. An
				// element without the attribute yields null, so the Length check throws and the
				// catch reports "Schema-Version not found". Reaching the end of the document
				// leaves the string empty, and the finally block throws.
				while ((schemaVersion.Length==0)&&(XmlValidatingReader1.Read()))
				{
					if (XmlValidatingReader1.NodeType == XmlNodeType.Element)
					{
						schemaVersion = XmlValidatingReader1["SchemaVersion"];
					}  
				} 
				SchemaVersion = schemaVersion;

				// The reader still sits on the element that supplied SchemaVersion, so
				// ProductVersion comes from that same element and is null if it is absent there.
				ProductVersion = XmlValidatingReader1["ProductVersion"];
			}catch(Exception e)
			{
				throw new Exception("Schema-Version not found",e);
			}
			finally
			{
				if (XmlValidatingReader1 != null)
					XmlValidatingReader1.Close();						
				if (string.IsNullOrEmpty(SchemaVersion))
					throw new Exception("Schema-Version not found");
				
			}
		}
		#endregion

        public static string ProductNameAndVersion
        {
            get
            {
                string executablePath = Application.ExecutablePath;
                FileVersionInfo info = FileVersionInfo.GetVersionInfo(executablePath);
                return String.Format("SpeedTrace Pro {0}.{1}", info.FileMajorPart, info.FileMinorPart);
            }
        }

	}
}
