/*
 * Loads a trace filter from XML once its SchemaVersion is accepted, and creates empty trace
 * filters. fromXml reads the version through AppUtils, opens the file again and deserializes it
 * into TraceFilter, whose entries end up in the TraceFilterEntry array. fromObject hands the
 * instance back unchanged.
 */
using System;
using velnotec.SpeedTrace.Migration.TraceFilterV1_1;
namespace velnotec.SpeedTrace.Migration
{
    public class TraceFilterMigration
    {
        #region constructors
        /// <summary>
        /// Load a file
        /// </summary>
        /// <param name="FileName">The xml file to load</param>
        public static velnotec.SpeedTrace.Migration.TraceFilterV1_1.TraceFilter fromXml(string FileName)
        {
            // Fails with "Schema-Version not found" when no element supplies a non-empty
            // SchemaVersion.
            AppUtils pfile = new AppUtils(FileName);
            if (pfile.SchemaVersion == "1.1")
            {
                TraceFilter rProjectSchema = null;

                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(TraceFilter));
                System.IO.StreamReader fs = new System.IO.StreamReader(FileName);
                rProjectSchema = (TraceFilter)serializer.Deserialize(fs.BaseStream);
                fs.Close();

                return fromObject(rProjectSchema);
            }
            else if (pfile.SchemaVersion == AppUtils.CurrentFormatVersion)
            {
                TraceFilter rProjectSchema = null;

                System.Xml.Serialization.XmlSerializer serializer =
                    new System.Xml.Serialization.XmlSerializer(typeof(TraceFilter));
                System.IO.StreamReader fs = new System.IO.StreamReader(FileName);
                rProjectSchema = (TraceFilter)serializer.Deserialize(fs.BaseStream);
                fs.Close();

                return rProjectSchema;
            }
            else
            {
                // Reached for every SchemaVersion not matched above, so such files are never
                // deserialized.
                throw new NotImplementedException("unsupported format");
            }
        }
        /// <summary>
        /// Empty configuration
        /// </summary>
        public static velnotec.SpeedTrace.Migration.TraceFilterV1_1.TraceFilter emptyObject()
        {
            // The entry array stays null here, so code that adds entries must create it first.
            TraceFilter rProjectSchema = new TraceFilter();
            rProjectSchema.SchemaVersion = AppUtils.CurrentFormatVersion;
            string productVersion = AppUtils.GetFileVersion();
            // ProductVersion is the executable's major.minor.build, e.g. "2.3.145".
            rProjectSchema.ProductVersion = productVersion;

            return rProjectSchema;
        }
        #endregion

        private static TraceFilter fromObject(TraceFilter rProjectSchema)
        {
            return rProjectSchema;
        }

        public static string Version = "1.1";
    }
}
