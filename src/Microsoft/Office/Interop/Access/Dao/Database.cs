/*
 * A DAO database seen through IDispatch. Callers close it, run a query text through Execute, or
 * open a Recordset by name. The optional arguments are marshalled as VARIANTs so they can be left
 * out.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Access.Dao
{
    /// <summary>
    /// Provides access to a Database object in DAO.DLL
    /// </summary>
    [ComImport, Guid("00000071-0000-0010-8000-00AA006D2EA4"), TypeIdentifier, DefaultMember("TableDefs"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Database : _DAO
    {
        [DispId(1610809358)]
        void Close();

        [DispId(1610809359)]
        void Execute([In, MarshalAs(UnmanagedType.BStr)] string Query, [In, MarshalAs(UnmanagedType.Struct), Optional]object Options);

        /// <summary>
        /// Returns the Recordset whose AddNew, Fields and Update calls write rows into the named
        /// table or query.
        /// </summary>
        [DispId(1610809383)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Recordset OpenRecordset([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Type, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Options, [In, Optional, MarshalAs(UnmanagedType.Struct)] object LockEdit);
    }
}
