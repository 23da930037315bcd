namespace Pridavex.Model.DataTypes
{
    // One entry of DataTypeConfigurations; no code reads its content.
    [System.SerializableAttribute()]
    public class DataTypeConfiguration {
    }
}
