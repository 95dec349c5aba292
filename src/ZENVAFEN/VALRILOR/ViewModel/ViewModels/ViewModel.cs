/*
 * Base view model whose Database property returns a new OleDbDatabase for the configured data
 * source on each read.
 */
using GalaSoft.MvvmLight;
using ZENVAFEN.Core;
using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.VALRILOR.ViewModel.ViewModels
{
  public abstract class ViewModel : ViewModelBase
  {
    protected virtual IDatabase Database
    {
      get { return new OleDbDatabase(ConfigurationManager.Instance.Configuration.DataSource); }
    }

    protected ViewModel()
    {
    }
  }
}
