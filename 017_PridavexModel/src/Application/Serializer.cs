namespace Pridavex.Model.Application
{
    /// <summary>This namespace's name for the Interaction serializer its generated classes call (.Xml and FromXml).</summary>
    public class Serializer : Pridavex.Model.Interaction.Serializer
    {
    }
}
