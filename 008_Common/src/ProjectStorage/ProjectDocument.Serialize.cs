namespace ProjectStorage
{
    using System.IO;
    using System.Xml.Serialization;

    public partial class ProjectDocument
    {
        /// <summary>
        /// The project as XML text, as SaveToFile writes it; the shell compares these texts to
        /// tell a changed project from its saved one.
        /// </summary>
        public virtual string Serialize()
        {
            StringWriter writer = new StringWriter();
            new XmlSerializer(typeof(velnotec.SpeedTrace.Migration.TraceOutputV1_1.Project)).Serialize(writer, this.Project);
            return writer.ToString();
        }

        /// <summary>
        /// Stores the project in the given file (its name becomes the project's name).
        /// </summary>
        public virtual bool SaveAs(string fileName)
        {
            return this.SaveToFile(fileName);
        }
    }
}
