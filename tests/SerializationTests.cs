/*
 * Checks that a query file written with WriterSerializer reads back the same through
 * ReaderSerializer. The test writes a version and then the ID collections in the order a query
 * file holds them, rewinds the same stream and reads them back in that order. The second test
 * shows that reading returns the version stored in the stream.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;
using ZENVAFEN.Core.Serialization;

namespace ZENVAFEN.VALRILOR.Tests
{
    public class SerializationTests
    {
        [Fact]
        public void AQueryFileReadsBackAsWritten()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // As DataOptionsWindowViewModel.Serialize and the two selectors write a query file.
                WriterSerializer writer = new WriterSerializer(stream);
                writer.SerializeVersion(1);
                // The IDs are not sorted, so the comparison below also checks that their order is
                // kept.
                ICollection<int> variableIDs = new[] { 1001, 7, 3 };
                writer.Serialize(ref variableIDs);
                // An empty collection must read back as empty, not as null.
                ICollection<int> locationIDs = new int[0];
                writer.Serialize(ref locationIDs);
                // The writer leaves the stream open, so the same stream can be read back.
                Assert.True(stream.CanRead);

                stream.Seek(0, SeekOrigin.Begin);
                ReaderSerializer reader = new ReaderSerializer(stream);
                Assert.Equal(SerializerMode.Read, reader.SerializerMode);
                // In read mode, SerializeVersion returns the version read from the stream, here 1.
                Assert.Equal(1, reader.SerializeVersion(1));
                // The reader fills these null references through ref.
                ICollection<int> readVariableIDs = null;
                reader.Serialize(ref readVariableIDs);
                ICollection<int> readLocationIDs = null;
                reader.Serialize(ref readLocationIDs);
                Assert.Equal(variableIDs, readVariableIDs);
                Assert.Empty(readLocationIDs);
            }
        }

        [Fact]
        public void AFileOfAnotherVersionReadsBackThatVersion()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new WriterSerializer(stream).SerializeVersion(2);
                stream.Seek(0, SeekOrigin.Begin);
                // The argument is 1, but the call returns the 2 that was written, so the caller
                // sees the file's version and not its own.
                Assert.Equal(2, new ReaderSerializer(stream).SerializeVersion(1));
            }
        }
    }
}
