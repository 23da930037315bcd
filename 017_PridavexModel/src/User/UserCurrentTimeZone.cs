namespace Pridavex.Model.User
{
    // No code names a member; XmlSerializer cannot reflect an enum without one, so it holds NONE.
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum UserCurrentTimeZone { NONE }
}
