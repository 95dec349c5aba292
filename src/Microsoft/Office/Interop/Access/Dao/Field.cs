using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Access.Dao
{
    /// <summary>
    /// Provides access to a Field object in DAO.DLL
    /// </summary>
    [ComImport, Guid("00000051-0000-0010-8000-00AA006D2EA4"), TypeIdentifier, DefaultMember("Value"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Field : _DAO
    {
        /// <summary>
        /// Value is the default member, so its dispatch id is 0; it is a variant.
        /// </summary>
        object Value { [DispId(0)] [return: MarshalAs(UnmanagedType.Struct)] get; [DispId(0)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }
    }
}
