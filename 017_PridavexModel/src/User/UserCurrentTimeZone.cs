namespace Pridavex.Model.User
{
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum UserCurrentTimeZone { }
}
