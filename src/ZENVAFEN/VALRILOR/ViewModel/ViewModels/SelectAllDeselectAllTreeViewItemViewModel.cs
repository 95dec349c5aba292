/*
 * A bare tree node under the given parent, passing false and null to the base constructor.
 */
using GalaSoft.MvvmLight.Command;

namespace ZENVAFEN.VALRILOR.ViewModel.ViewModels
{
    public class SelectAllDeselectAllTreeViewItemViewModel : TreeViewItemViewModel
    {
        #region Public Constructors

        public SelectAllDeselectAllTreeViewItemViewModel(object parent)
            : base(parent, false, null)
        {
        }
        #endregion
    }
}
