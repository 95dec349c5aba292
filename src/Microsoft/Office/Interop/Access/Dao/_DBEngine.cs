/*
 * The entry point into DAO. OpenDatabase takes a database file name and returns a Database whose
 * Execute and OpenRecordset reach its data. The other three arguments are VARIANTs and may be
 * omitted.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;


namespace Microsoft.Office.Interop.Access.Dao
{
    /// <summary>
    /// Provides access to the _DBEngine in DAO.DLL
    /// </summary>
    [ComImport, Guid("00000021-0000-0010-8000-00AA006D2EA4"), DefaultMember("Workspaces"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DBEngine : _DAO
    {
        [DispId(1610809358)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Database OpenDatabase([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.Struct), Optional] object Options, [In, MarshalAs(UnmanagedType.Struct), Optional] object ReadOnly, [In, MarshalAs(UnmanagedType.Struct), Optional] object Connect);
    }
    

}
