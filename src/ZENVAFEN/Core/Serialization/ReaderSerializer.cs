using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ZENVAFEN.Core.Serialization
{
    /// <summary>
    /// Reads what <see cref="WriterSerializer" /> wrote. The stream is left open.
    /// </summary>
    public class ReaderSerializer : ISerializer
    {
        private readonly BinaryReader _reader;

        public ReaderSerializer(Stream stream)
        {
            _reader = new BinaryReader(stream, Encoding.UTF8, true);
        }

        public SerializerMode SerializerMode
        {
            get { return SerializerMode.Read; }
        }

        /// <summary>
        /// Returns the version read; the version passed is not used.
        /// </summary>
        public ushort SerializeVersion(ushort version)
        {
            return _reader.ReadUInt16();
        }

        public void Serialize(ref ICollection<int> values)
        {
            int count = _reader.ReadInt32();
            values = new List<int>(count);
            for (int i = 0; i < count; i++)
            {
                values.Add(_reader.ReadInt32());
            }
        }
    }
}
