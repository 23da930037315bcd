namespace Pridavex.Model.MyPridavex.Messages
{
    // No code names a member; XmlSerializer cannot reflect an enum without one, so it holds NONE.
    [System.SerializableAttribute()]
    public enum MYKASEYA_MAILBOX_REQUEST_TYPES { NONE }
}
