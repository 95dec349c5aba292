using System.IO;
using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.Core
{
    /// <summary>
    /// Opens a <see cref="FileStream" /> on <see cref="FileName" /> with the mode, access and
    /// sharing set on it.
    /// </summary>
    public class FileStreamProvider : IStreamProvider
    {
        public string FileName { get; set; }
        public FileMode FileMode { get; set; }
        public FileAccess FileAccess { get; set; }
        public FileShare FileShare { get; set; }

        /// <summary>
        /// Opens a new stream on each read; the caller owns it.
        /// </summary>
        public Stream Stream
        {
            get { return new FileStream(FileName, FileMode, FileAccess, FileShare); }
        }
    }
}
