using System.Collections.Generic;

namespace ZENVAFEN.Core.Serialization
{
    /// <summary>
    /// Reads or writes values in order; the same calls read what they wrote.
    /// </summary>
    public interface ISerializer
    {
        SerializerMode SerializerMode { get; }

        /// <summary>
        /// Writes the version and returns it, or returns the version read.
        /// </summary>
        ushort SerializeVersion(ushort version);

        /// <summary>
        /// Writes the values, or reads them into a new collection.
        /// </summary>
        void Serialize(ref ICollection<int> values);
    }
}
