/*
 * A list entry that lets the user tick or untick every location type beside it at once. It keeps
 * the collection it sits in as Parent. Its two commands walk that collection and set IsSelected on
 * each LocationTypeViewModel, skipping every other item, this entry included. Both commands can
 * always run.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;

namespace ZENVAFEN.VALRILOR.ViewModel.ViewModels
{
    public class SelectAllDeselectAllLocationTypeViewModel : ViewModel
    {
        public object Parent { get; private set; }

        public SelectAllDeselectAllLocationTypeViewModel(object parent)
        {
            this.Parent = parent;
        }

        #region SelectAllSiblings

        public ICommand SelectAllSiblings
        {
            get
            {
                // A new RelayCommand is built on every read of this property, and it only forwards
                // to the Execute and CanExecute methods below.
                return new RelayCommand
                (
                    () => this.SelectAllSiblingsExecute(),
                    () => this.SelectAllSiblingsCanExecute()
                );
            }
        }

        public void SelectAllSiblingsExecute()
        {
            // When Parent is not an enumerable of ViewModel, or is null, the command does nothing.
            if (this.Parent is IEnumerable<ViewModel>)
            {
                foreach (var item in (this.Parent as IEnumerable<ViewModel>).Where(item => item is LocationTypeViewModel))
                    (item as LocationTypeViewModel).IsSelected = true;
            }
        }

        public bool SelectAllSiblingsCanExecute()
        {
            return true;
        }

        #endregion

        #region DeselectAllSiblings

        public ICommand DeselectAllSiblings
        {
            get
            {
                return new RelayCommand
                (
                    () => this.DeselectAllSiblingsExecute(),
                    () => this.DeselectAllSiblingsCanExecute()
                );
            }
        }

        /// <summary>
        /// Mirror of SelectAllSiblingsExecute that clears IsSelected instead of setting it.
        /// </summary>
        public void DeselectAllSiblingsExecute()
        {
            if (this.Parent is IEnumerable<ViewModel>)
            {
                foreach (var item in (this.Parent as IEnumerable<ViewModel>).Where(item => item is LocationTypeViewModel))
                    (item as LocationTypeViewModel).IsSelected = false;
            }
        }

        public bool DeselectAllSiblingsCanExecute()
        {
            return true;
        }

        #endregion
    }
}
