namespace Pridavex.Model.Interaction
{
    using System.IO;
    using System.Xml.Serialization;

    /// <summary>Turns the generated model classes into XML text and back (.Xml and FromXml); the other namespaces' Serializer derive from it.</summary>
    public class Serializer
    {
        public static string ToXml(object obj, System.Type type)
        {
            StringWriter writer = new StringWriter();
            new XmlSerializer(type).Serialize(writer, obj);
            return writer.ToString();
        }

        public static object FromXml(string xml, System.Type type)
        {
            return new XmlSerializer(type).Deserialize(new StringReader(xml));
        }
    }
}
