/*
 * A DAO recordset from Database.OpenRecordset. A row is added by calling AddNew, setting values
 * through Fields, then calling Update to store it, and Close ends use of the recordset.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Access.Dao
{
    /// <summary>
    /// Provides access to the Recordset object in DAO.DLL
    /// </summary>
    [Guid("00000031-0000-0010-8000-00AA006D2EA4"), ComImport, TypeIdentifier, DefaultMember("Fields"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Recordset : _DAO
    {
        Fields Fields { [DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(132)]
        void AddNew();

        [DispId(133)]
        void Close();

        [DispId(168)]
        void Update([In] int UpdateType = 1, [In] bool Force = false);
    }
   
}
