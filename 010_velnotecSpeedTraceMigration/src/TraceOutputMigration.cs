/*
 * Loads trace output from XML after checking its SchemaVersion, and creates empty trace output
 * objects stamped with the current format and the executable's version. It follows the same path
 * as the other loaders: AppUtils opens the file to read the version, then XmlSerializer reads the
 * file again into a TraceOutput. fromObject passes the result through unchanged. The type is
 * written with its full namespace throughout because no using directive imports it.
 */
using System;

namespace velnotec.SpeedTrace.Migration
{
    public class TraceOutputMigration
    {
        #region constructors
        /// <summary>
        /// Load a file
        /// </summary>
        /// <param name="FileName">The xml file to load</param>
        public static velnotec.SpeedTrace.Migration.TraceOutputV1_1.TraceOutput fromXml(string FileName)
        {
            // Construction throws when no non-empty SchemaVersion is found, so the branches below
            // always see a non-empty string.
            AppUtils pfile = new AppUtils(FileName);
            if (pfile.SchemaVersion == "1.1")
            {
                velnotec.SpeedTrace.Migration.TraceOutputV1_1.TraceOutput rTraceOutputSchema = null;

                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(velnotec.SpeedTrace.Migration.TraceOutputV1_1.TraceOutput));
                System.IO.StreamReader fs = new System.IO.StreamReader(FileName);
                // Deserializing from BaseStream bypasses the StreamReader's text decoding, and the
                // XML reader determines the encoding from the stream itself.
                rTraceOutputSchema = (velnotec.SpeedTrace.Migration.TraceOutputV1_1.TraceOutput)serializer.Deserialize(fs.BaseStream);
                fs.Close();

                return fromObject(rTraceOutputSchema);
            }
            else if (pfile.SchemaVersion == AppUtils.CurrentFormatVersion)
            {
                velnotec.SpeedTrace.Migration.TraceOutputV1_1.TraceOutput rTraceOutputSchema = null;

                System.Xml.Serialization.XmlSerializer serializer =
                    new System.Xml.Serialization.XmlSerializer(typeof(velnotec.SpeedTrace.Migration.TraceOutputV1_1.TraceOutput));
                System.IO.StreamReader fs = new System.IO.StreamReader(FileName);
                rTraceOutputSchema = (velnotec.SpeedTrace.Migration.TraceOutputV1_1.TraceOutput)serializer.Deserialize(fs.BaseStream);
                fs.Close();

                return rTraceOutputSchema;
            }
            else
            {
                // Every other version is rejected.
                throw new NotImplementedException("unsupported format");
            }
        }
        /// <summary>
        /// Empty configuration
        /// </summary>
        public static velnotec.SpeedTrace.Migration.TraceOutputV1_1.TraceOutput emptyObject()
        {
            velnotec.SpeedTrace.Migration.TraceOutputV1_1.TraceOutput rTraceOutputSchema = new velnotec.SpeedTrace.Migration.TraceOutputV1_1.TraceOutput();
            // A file written from this object carries a version that fromXml accepts.
            rTraceOutputSchema.SchemaVersion = AppUtils.CurrentFormatVersion;
            string productVersion = AppUtils.GetFileVersion();
            rTraceOutputSchema.ProductVersion = productVersion;
            return rTraceOutputSchema;
        }
        #endregion

        private static velnotec.SpeedTrace.Migration.TraceOutputV1_1.TraceOutput fromObject(velnotec.SpeedTrace.Migration.TraceOutputV1_1.TraceOutput rTraceOutputSchema)
        {
            return rTraceOutputSchema;
        }

        public static string Version = "1.1";
    }
}
