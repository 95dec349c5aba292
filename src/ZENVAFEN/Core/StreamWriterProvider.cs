using System.IO;
using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.Core
{
    /// <summary>
    /// Opens a <see cref="StreamWriter" /> that creates or overwrites <see cref="FileName" />.
    /// </summary>
    public class StreamWriterProvider : ITextWriterProvider
    {
        public string FileName { get; set; }

        /// <summary>
        /// Opens a new writer on each read; the caller owns it.
        /// </summary>
        public TextWriter TextWriter
        {
            get { return new StreamWriter(FileName); }
        }
    }
}
