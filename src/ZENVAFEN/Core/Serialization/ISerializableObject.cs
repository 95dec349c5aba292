namespace ZENVAFEN.Core.Serialization
{
    /// <summary>
    /// An object that reads and writes its state through one method, in the serializer's mode.
    /// </summary>
    public interface ISerializableObject
    {
        void Serialize(ISerializer serializer);
    }
}
