namespace Pridavex.Model.Contexts
{
    // The contexts an AuthenticationResponse carries (ContextInstances); no code reads its content.
    [System.SerializableAttribute()]
    public class Contexts {
    }
}
