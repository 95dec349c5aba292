// Stand-in for the Access database engine and its OLE DB provider, which can't be had here. Its
// connections keep the database in a SQLite file and hand the work to Mono's SQLite provider.
using System.Data.Common;

namespace Stubs.AccessEngine
{
    /// <summary>
    /// The provider factory that DbProviderFactories hands out for this stand-in's invariant name.
    /// </summary>
    public sealed class AccessEngineFactory : DbProviderFactory
    {
        public static readonly AccessEngineFactory Instance = new AccessEngineFactory();

        public override DbConnection CreateConnection()
        {
            return new AccessEngineConnection();
        }
    }
}
