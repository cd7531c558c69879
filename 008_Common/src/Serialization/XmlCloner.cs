/*
 * Deep-copies an object by writing it to XML in memory and reading it back.
 */
namespace Serialization
{
    using System.IO;
    using System.Xml.Serialization;

    public class XmlCloner
    {

            public object SerializeRoundTrip(object obj)
            {
                MemoryStream writer = new MemoryStream();
                XmlSerializer serializer = new XmlSerializer(obj.GetType());
                serializer.Serialize(writer, obj);
                // Rewinds the stream so Deserialize reads from the start rather than the end.
                writer.Position = 0L;
                return serializer.Deserialize(writer);
            }
    }
}
