using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ZENVAFEN.Core.Serialization
{
    /// <summary>
    /// Writes binary values to a stream and flushes after each, so that the file is complete while
    /// the stream stays open. The stream is left open.
    /// </summary>
    public class WriterSerializer : ISerializer
    {
        private readonly BinaryWriter _writer;

        public WriterSerializer(Stream stream)
        {
            _writer = new BinaryWriter(stream, Encoding.UTF8, true);
        }

        public SerializerMode SerializerMode
        {
            get { return SerializerMode.Write; }
        }

        public ushort SerializeVersion(ushort version)
        {
            _writer.Write(version);
            _writer.Flush();
            return version;
        }

        /// <summary>
        /// Writes the count, then the values.
        /// </summary>
        public void Serialize(ref ICollection<int> values)
        {
            _writer.Write(values.Count);
            foreach (int value in values)
            {
                _writer.Write(value);
            }
            _writer.Flush();
        }
    }
}
