namespace Pridavex.Model.MyPridavex.Messages
{
    [System.SerializableAttribute()]
    public enum MYKASEYA_MAILBOX_REQUEST_TYPES { }
}
