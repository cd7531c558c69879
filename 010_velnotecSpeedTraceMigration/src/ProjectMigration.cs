/*
 * Loads a project from XML after checking its SchemaVersion, and creates new empty projects.
 * fromXml reads the version through AppUtils, then deserializes the whole file into Project with
 * XmlSerializer. All three emptyObject overloads end in the Guid overload, which stamps the
 * current format version, the executable's file version and a GUID.
 */
using System;
using velnotec.SpeedTrace.Migration.TraceOutputV1_1;


namespace velnotec.SpeedTrace.Migration
{
    public class ProjectMigration
    {
        #region constructors
        /// <summary>
        /// Load a file
        /// </summary>
        /// <param name="FileName">The xml file to load</param>
        public static velnotec.SpeedTrace.Migration.TraceOutputV1_1.Project fromXml(string FileName)
        {
            // Opens and closes the file once just to read SchemaVersion. The file is opened again
            // below for deserialization.
            AppUtils pfile = new AppUtils(FileName);
            // Version 1.0 is accepted here, unlike the filter loaders. Its data is read as a
            // Project and handed to fromObject.
            if (pfile.SchemaVersion == "1.0")
            {
                Project rProjectSchema = null;

				System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Project));
                System.IO.StreamReader fs = new System.IO.StreamReader(FileName);
                rProjectSchema = (Project)serializer.Deserialize(fs.BaseStream);
                fs.Close();

                // fromObject returns the same instance without changes, so a 1.0 file comes back
                // with SchemaVersion still "1.0".
                return fromObject(rProjectSchema);
            }
            else if (pfile.SchemaVersion == AppUtils.CurrentFormatVersion)
            {
                Project rProjectSchema = null;

                System.Xml.Serialization.XmlSerializer serializer =
		            new System.Xml.Serialization.XmlSerializer(typeof(Project));
                System.IO.StreamReader fs = new System.IO.StreamReader(FileName);
                rProjectSchema = (Project)serializer.Deserialize(fs.BaseStream);
                fs.Close();

                return rProjectSchema;
            }
            else
            {
                // Any other version, including one newer than CurrentFormatVersion, is rejected.
                throw new NotImplementedException("unsupported format");
            }
        }
        /// <summary>
        /// Empty configuration
        /// </summary>
        public static velnotec.SpeedTrace.Migration.TraceOutputV1_1.Project emptyObject(string name)
        {
            // Passing Guid.Empty makes the Guid overload generate a fresh GUID before the name is
            // set.
            Project rProjectSchema = emptyObject(System.Guid.Empty);
            rProjectSchema.Name = name;

            return rProjectSchema;
        }
        /// <summary>
        /// Empty configuration
        /// </summary>
        public static velnotec.SpeedTrace.Migration.TraceOutputV1_1.Project emptyObject()
        {
            return emptyObject(System.Guid.Empty);
        }
        /// <summary>
        /// Empty configuration
        /// </summary>
        public static velnotec.SpeedTrace.Migration.TraceOutputV1_1.Project emptyObject(System.Guid projectuid)
        {
            // Guid.Empty means no id was supplied, so every project built here gets a generated
            // GUID unless the caller passes one.
            if (projectuid == System.Guid.Empty)
                projectuid = System.Guid.NewGuid();

            Project rProjectSchema = new Project();
            rProjectSchema.SchemaVersion = AppUtils.CurrentFormatVersion;
            string productVersion = AppUtils.GetFileVersion();
            rProjectSchema.ProductVersion = productVersion;
            // Stored as text in the default hyphenated form, e.g.
            // "0f8fad5b-d9cb-469f-a165-70867728950e".
            rProjectSchema.GUID = projectuid.ToString();

            return rProjectSchema;
        }
        #endregion

        private static Project fromObject(Project rProjectSchema)
        {
            return rProjectSchema;
        }

        public static string Version = "1.1";
    }
}
