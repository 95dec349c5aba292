using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Access.Dao
{
    /// <summary>
    /// The creatable DAO engine: <c>new DBEngine()</c> creates the COM class
    /// <see cref="DBEngineClass" />
    /// </summary>
    [ComImport, Guid("00000021-0000-0010-8000-00AA006D2EA4"), CoClass(typeof(DBEngineClass)), TypeIdentifier]
    public interface DBEngine : _DBEngine
    {
    }

    /// <summary>
    /// The DAO engine's COM class, DAO.DBEngine.120
    /// </summary>
    [ComImport, Guid("CDDBCC7C-BE18-4A58-9CBF-D62A012272CE"), ClassInterface(ClassInterfaceType.None)]
    public class DBEngineClass
    {
    }
}
