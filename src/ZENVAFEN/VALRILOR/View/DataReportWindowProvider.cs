using System.Collections.Generic;
using ZENVAFEN.Core.Interfaces;
using ZENVAFEN.VALRILOR.ViewModel.Interfaces;
using ZENVAFEN.VALRILOR.ViewModel.ViewModels;

namespace ZENVAFEN.VALRILOR.View
{
    /// <summary>
    /// Creates a data report window on the variables, locations and location types set on it, and
    /// starts loading its report.
    /// </summary>
    public class DataReportWindowProvider : IDataReportWindowProvider
    {
        public IList<VariableViewModel> Variables { get; set; }
        public ICollection<LocationTreeViewItemViewModel> Locations { get; set; }
        public ICollection<LocationTypeViewModel> LocationTypes { get; set; }

        public IWindow Create()
        {
            DataReportWindowViewModel dataReportWindowViewModel = new DataReportWindowViewModel(Variables, Locations, LocationTypes);
            dataReportWindowViewModel.Load();
            return new DataReportWindow { DataContext = dataReportWindowViewModel };
        }
    }
}
