/*
 * Loads a profile filter from XML after checking its SchemaVersion, and builds empty profile
 * filters stamped with the current format and the executable's version. fromXml first lets
 * AppUtils open the file just to read the version, then opens it a second time for XmlSerializer.
 * Accepted files pass through fromObject, which returns its argument unchanged.
 */
using System;
using velnotec.SpeedTrace.Migration.ProfileFilterV1_1;
namespace velnotec.SpeedTrace.Migration
{
    public class ProfileFilterMigration
    {
        #region constructors
        /// <summary>
        /// Load a file
        /// </summary>
        /// <param name="FileName">The xml file to load</param>
        public static velnotec.SpeedTrace.Migration.ProfileFilterV1_1.ProfileFilter fromXml(string FileName)
        {
            // Throws if the file has no non-empty SchemaVersion, before any deserialization is
            // attempted.
            AppUtils pfile = new AppUtils(FileName);
            if (pfile.SchemaVersion == "1.1")
            {
                ProfileFilter rProjectSchema = null;

                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(ProfileFilter));
                System.IO.StreamReader fs = new System.IO.StreamReader(FileName);
                rProjectSchema = (ProfileFilter)serializer.Deserialize(fs.BaseStream);
                fs.Close();

                return fromObject(rProjectSchema);
            }
            else if (pfile.SchemaVersion == AppUtils.CurrentFormatVersion)
            {
                ProfileFilter rProjectSchema = null;

                System.Xml.Serialization.XmlSerializer serializer =
                    new System.Xml.Serialization.XmlSerializer(typeof(ProfileFilter));
                System.IO.StreamReader fs = new System.IO.StreamReader(FileName);
                rProjectSchema = (ProfileFilter)serializer.Deserialize(fs.BaseStream);
                fs.Close();

                return rProjectSchema;
            }
            else
            {
                // Any other SchemaVersion ends here, so such a file is rejected instead of being
                // read with a layout that does not match.
                throw new NotImplementedException("unsupported format");
            }
        }
        /// <summary>
        /// Empty configuration
        /// </summary>
        public static velnotec.SpeedTrace.Migration.ProfileFilterV1_1.ProfileFilter emptyObject()
        {
            ProfileFilter rProjectSchema = new ProfileFilter();
            rProjectSchema.SchemaVersion = AppUtils.CurrentFormatVersion;
            string productVersion = AppUtils.GetFileVersion();
            // ProductVersion is the running executable's major.minor.build, e.g. "2.3.145".
            rProjectSchema.ProductVersion = productVersion;

            return rProjectSchema;
        }
        #endregion

        private static ProfileFilter fromObject(ProfileFilter rProjectSchema)
        {
            return rProjectSchema;
        }

        public static string Version = "1.1";
    }
}
