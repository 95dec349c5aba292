using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Access.Dao
{
    /// <summary>
    /// Provides access to the _Collection interface in DAO.DLL
    /// </summary>
    [ComImport, Guid("000000A0-0000-0010-8000-00AA006D2EA4"), TypeIdentifier]
    public interface _Collection
    {
    }
}
