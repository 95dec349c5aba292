using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Access.Dao
{
    /// <summary>
    /// Provides access to the _DynaCollection interface in DAO.DLL, a collection that objects can be
    /// appended to
    /// </summary>
    [ComImport, Guid("000000A2-0000-0010-8000-00AA006D2EA4"), TypeIdentifier]
    public interface _DynaCollection : _Collection
    {
    }
}
