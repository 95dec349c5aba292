// Stand-in for Xceed's WPF toolkit, which NuGet doesn't serve here: its collection view, as a
// view of the same table as the DataView it is made from, which WPF's own DataGrid binds with
// its columns generated. It holds no WPF type, so the view models that name it load without WPF.
using System.Data;

namespace Xceed.Wpf.DataGrid
{
    public class DataGridCollectionView : DataView
    {
        public DataGridCollectionView(DataView dataView) : base(dataView.Table)
        {
        }
    }
}
