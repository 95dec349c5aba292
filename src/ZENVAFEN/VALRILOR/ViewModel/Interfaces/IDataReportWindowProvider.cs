/*
 * A window provider carrying the variables, locations and location types a data report works on.
 * Each one is settable so the caller can supply it.
 */
using System.Collections.Generic;
using ZENVAFEN.Core.Interfaces;
using System.Windows;
using ZENVAFEN.VALRILOR.ViewModel.ViewModels;

namespace ZENVAFEN.VALRILOR.ViewModel.Interfaces
{
    public interface IDataReportWindowProvider : IWindowProvider
    {
        IList<VariableViewModel> Variables { get; set; }
        ICollection<LocationTreeViewItemViewModel> Locations { get; set; }
        ICollection<LocationTypeViewModel> LocationTypes { get; set; }
    }
}
