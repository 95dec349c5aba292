namespace ZENVAFEN.Core.Serialization
{
    /// <summary>
    /// Whether a serializer reads objects from its stream or writes them to it.
    /// </summary>
    public enum SerializerMode
    {
        Read,
        Write,
    }
}
