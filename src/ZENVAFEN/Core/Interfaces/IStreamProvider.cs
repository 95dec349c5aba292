using System.IO;

namespace ZENVAFEN.Core.Interfaces
{
    /// <summary>
    /// Opens a stream; the caller owns it.
    /// </summary>
    public interface IStreamProvider
    {
        Stream Stream { get; }
    }
}
