using System.IO;

namespace ZENVAFEN.Core.Interfaces
{
    /// <summary>
    /// Opens a text writer; the caller owns it.
    /// </summary>
    public interface ITextWriterProvider
    {
        TextWriter TextWriter { get; }
    }
}
