using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Access.Dao
{
    /// <summary>
    /// Provides access to the _DAO interface in DAO.DLL, the base of the DAO objects
    /// </summary>
    [ComImport, Guid("0000000A-0000-0010-8000-00AA006D2EA4"), TypeIdentifier]
    public interface _DAO
    {
    }
}
