using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Access.Dao
{
    /// <summary>
    /// Provides access to the Fields object in DAO.DLL
    /// </summary>
    [Guid("00000053-0000-0010-8000-00AA006D2EA4"), ComImport, TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Fields : _DynaCollection, _Collection
    {
        /// <summary>
        /// The indexer takes a variant, so a field can be looked up by name or by position.
        /// </summary>
        new Field this[[In, MarshalAs(UnmanagedType.Struct)]object Item] { [DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
