/*
 * A window that exposes the table name the user chose.
 */
using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.VALRILOR.ViewModel.Interfaces
{
    public interface IDatabaseNewTableNameChooserWindow : IWindow
    {
        string TableName { get; }
    }
}
