/*
 * Builds three location trees (states, territories, regions) and a list of location types from the
 * database, exposes what the user has selected in them, and saves or restores those selections
 * through ISerializer. Restoring turns stored IDs back into locations and types and selects root
 * entries directly. For counties and territory cities it first expands their unloaded parent nodes
 * and waits for each parent's AfterLoad before selecting the children. IsLoading stays true from
 * the start of Read until the last awaited parent has loaded, or until the end of Read when none
 * is awaited. Selection changes on location types or tree items are passed on as
 * ModificationMadeMessage through the default messenger.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ZENVAFEN.VALRILOR.Model.Objects;
using ZENVAFEN.VALRILOR.ViewModel.CustomSorters;
using ZENVAFEN.VALRILOR.ViewModel.Messages;
using ZENVAFEN.Core;
using ZENVAFEN.Core.Interfaces;
using ZENVAFEN.Core.Serialization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Data;
using System.Windows.Input;

namespace ZENVAFEN.VALRILOR.ViewModel.ViewModels
{
  public class LocationSelectorControlViewModel : ViewModel, ISerializableObject
  {
    #region Constants

    /// <summary>
    /// Written first by Serialize through SerializeVersion, ahead of the location and type IDs.
    /// </summary>
    public const UInt16 VERSION = 1;

    #endregion

    #region Static Variables

    /// <summary>
    /// Filled once by the static constructor and used as the property name when change
    /// notifications are raised.
    /// </summary>
    private static readonly string _isLoadingName;
    private static readonly string _tabsSelectedIndexName;

    #endregion

    #region Private Instance Variables

    /// <summary>
    /// Counties and territory cities read from the stream, keyed by location ID, so each is
    /// recorded once; the counter's setter selects them all and clears this when the count reaches
    /// zero.
    /// </summary>
    private readonly Dictionary<Int32, Location> _secondLevelLocationsToSelect = new Dictionary<Int32, Location>();

    private bool _isLoading;
    private Int32 _tabsSelectedIndex;

    private ListCollectionView _rootStateLocations;
    private ListCollectionView _rootTerritoryLocations;
    private ListCollectionView _rootRegionLocations;

    /// <summary>
    /// Number of distinct parent nodes Read is still waiting on; Read resets the field directly so
    /// the setter's completion logic does not run.
    /// </summary>
    private Int32 _remainingFirstLevelLocationsToLoad;

    #endregion

    #region Static Property Accessors

    public static String IsLoadingName { get { return _isLoadingName; } }
    public static String TabsSelectedIndexName { get { return _tabsSelectedIndexName; } }

    #endregion

    #region Property Accessors

    public ListCollectionView RootStateLocations { get { return _rootStateLocations; } }
    public ListCollectionView RootTerritoryLocations { get { return _rootTerritoryLocations; } }
    public ListCollectionView RootRegionLocations { get { return _rootRegionLocations; } }
    /// <summary>
    /// Raised with broadcast set to true, so MvvmLight also sends a PropertyChangedMessage through
    /// the messenger.
    /// </summary>
    public Int32 TabsSelectedIndex
    {
      get { return _tabsSelectedIndex; }
      set
      {
        Int32 oldValue = _tabsSelectedIndex;

        if (oldValue != value)
        {
          _tabsSelectedIndex = value;
          RaisePropertyChanged<Int32>(TabsSelectedIndexName, oldValue, value, true);
        }
      }
    }

    /// <summary>
    /// Every assignment checks for zero. At zero, each deferred location is looked up under state
    /// roots if it is a County and under territory roots otherwise, then selected in that parent's
    /// ChildrenView. Example: two counties under one unloaded state and one territory city under an
    /// unloaded territory give a count of 2; the two AfterLoad events take it 2→1→0, and then all
    /// three children are selected.
    /// </summary>
    private Int32 RemainingFirstLevelLocationsToLoad
    {
      get { return _remainingFirstLevelLocationsToLoad; }
      set
      {
        _remainingFirstLevelLocationsToLoad = value;

        if (_remainingFirstLevelLocationsToLoad == 0)
        {
          foreach (KeyValuePair<Int32, Location> keyValuePair in _secondLevelLocationsToSelect)
          {
            Location location = keyValuePair.Value;

            // First throws when no root matches, which includes a location whose ParentLocationID
            // is null.
            LocationTreeViewItemViewModel parentLocationTreeViewItemViewModel = 
              (location.EnumeratedLocationType == EnumeratedLocationType.County ? 
                                                  RootStateLocations.SourceCollection as IEnumerable<TreeViewItemViewModel> :
                                                  RootTerritoryLocations.SourceCollection as IEnumerable<TreeViewItemViewModel>)
                                                .Where(treeViewItemViewModel => treeViewItemViewModel is LocationTreeViewItemViewModel &&
                                                  (treeViewItemViewModel as LocationTreeViewItemViewModel).Location.ID == location.ParentLocationID.GetValueOrDefault() &&
                                                  location.ParentLocationID != null)
                                               .Cast<LocationTreeViewItemViewModel>()
                                               .First();

            SelectLocation(parentLocationTreeViewItemViewModel.ChildrenView, location);
          }

          // Cleared only after every entry has been selected, then IsLoading ends the restore.
          _secondLevelLocationsToSelect.Clear();
          
          IsLoading = false;
        }
      }
    }

    /// <summary>
    /// The setter is private: only Read, Write and the counter's completion change it.
    /// </summary>
    public Boolean IsLoading
    {
      get { return _isLoading; }

      private set
      {
        Boolean oldValue = _isLoading;

        if (oldValue != value)
        {
          _isLoading = value;
          RaisePropertyChanged<Boolean>(IsLoadingName, oldValue, value, true);
        }
      }
    }

    /// <summary>
    /// Builds a new snapshot on every read by collecting SelectedItems from each item in the three
    /// views; callers that change selections while iterating are therefore not iterating a live
    /// collection.
    /// </summary>
    public ReadOnlyCollection<LocationTreeViewItemViewModel> SelectedLocations
    {
      get
      {
        Collection<LocationTreeViewItemViewModel> selectedLocations = new Collection<LocationTreeViewItemViewModel>();

        AddSelectedLocations(selectedLocations, RootStateLocations);
        AddSelectedLocations(selectedLocations, RootTerritoryLocations);
        AddSelectedLocations(selectedLocations, RootRegionLocations);

        return new ReadOnlyCollection<LocationTreeViewItemViewModel>(selectedLocations);
      }
    }
    public ListCollectionView LocationTypes { get; private set; }
    /// <summary>
    /// A new snapshot on every read; entries that are not LocationTypeViewModel are skipped, and
    /// only those with IsSelected set are returned.
    /// </summary>
    public ReadOnlyCollection<LocationTypeViewModel> SelectedLocationTypes 
    {
      get 
      {
        Collection<LocationTypeViewModel> selectedLocationTypes = new Collection<LocationTypeViewModel>();

        foreach (ViewModel viewModel in LocationTypes)
        {
          if (viewModel is LocationTypeViewModel)
          {
            LocationTypeViewModel locationTypeViewModel = viewModel as LocationTypeViewModel;

            if (locationTypeViewModel.IsSelected)
            {
              selectedLocationTypes.Add(locationTypeViewModel);
            }
          }
        }

        return new ReadOnlyCollection<LocationTypeViewModel>(selectedLocationTypes); 
      } 
    }

    #endregion

    /// <summary>
    /// One database connection serves all three root loads and the type list, and it is disposed
    /// before the messenger registration.
    /// </summary>
    public LocationSelectorControlViewModel()
    {
      // Database returns a new connection object on each access, so this block owns it and
      // disposes it.
      using (IDatabase database = Database)
      {
        LoadRootLocations(EnumeratedLocationType.State, out _rootStateLocations, database);
        LoadRootLocations(EnumeratedLocationType.Territory, out _rootTerritoryLocations, database);
        LoadRootLocations(EnumeratedLocationType.Region, out _rootRegionLocations, database);

        ObservableCollection<ViewModel> locationTypeHiearchalData = new ObservableCollection<ViewModel>();
        
        // The select-all entry receives the same collection it sits in, and the custom sorter
        // decides where it is displayed.
        locationTypeHiearchalData.Add(new SelectAllDeselectAllLocationTypeViewModel(locationTypeHiearchalData));

        foreach (LocationTypeViewModel locationTypeViewModel in LocationType.Get(database).Select(locationType => new LocationTypeViewModel(locationType)))
        {
          locationTypeHiearchalData.Add(locationTypeViewModel);
        }

        LocationTypes = CollectionViewSource.GetDefaultView(locationTypeHiearchalData) as ListCollectionView;
        LocationTypes.CustomSort = new LocationTypeViewModelCustomSorter();
      }

      // Only Boolean messages whose sender and property name match IsSelected on a location type
      // or tree item are forwarded. IsLoading broadcasts from this class do not count as
      // modifications.
      Messenger.Default.Register<PropertyChangedMessage<Boolean>>(this, (message) =>
      {
        if ((((message.Sender is LocationTypeViewModel) && message.PropertyName == LocationTypeViewModel.IsSelectedName)) ||
            ((message.Sender is LocationTreeViewItemViewModel) && message.PropertyName == LocationTreeViewItemViewModel.IsSelectedName))
        {
          Messenger.Default.Send<ModificationMadeMessage>(new ModificationMadeMessage());
        }
      });
    }

    /// <summary>
    /// Read and Write must handle the same fields in the same order: the version, then location
    /// IDs, then location type IDs. A mode other than Read or Write handles only the version.
    /// </summary>
    public void Serialize(ISerializer serializer)
    {
      serializer.SerializeVersion(VERSION);

      switch (serializer.SerializerMode)
      {
        case SerializerMode.Read:
          Read(serializer);
          break;

        case SerializerMode.Write:
          Write(serializer);
          break;
      }
    }

    /// <summary>
    /// Existing selections and expansions are cleared first, so the restored state replaces the
    /// current one rather than merging with it.
    /// </summary>
    private void Read(ISerializer serializer)
    {
      IsLoading = true;

      ResetSelectedLocationsExecute();
      CollapseAllLocations();

      ICollection<Int32> locationIDs = new Collection<Int32>();

      serializer.Serialize(ref locationIDs);

      // The set drops duplicate IDs before the database lookup.
      HashSet<Int32> locationIDSet = new HashSet<Int32>(locationIDs);

      Dictionary<Int32, Location> locationIDToLocationMapping;

      ICollection<Int32> locationTypeIDs = new Collection<Int32>();

      serializer.Serialize(ref locationTypeIDs);

      HashSet<Int32> locationTypeIDSet = new HashSet<Int32>(locationTypeIDs);

      Dictionary<Int32, LocationType> locationTypeIDToLocationTypeMapping;

      using (IDatabase database = Database)
      {
        Collection<Location> locations = Location.GetByIDSet(locationIDSet, database);
        locationIDToLocationMapping = locations.ToDictionary(location => location.ID, location => location);
        
        Collection<LocationType> locationTypes = LocationType.GetByIDSet(locationTypeIDSet, database);
        locationTypeIDToLocationTypeMapping = locationTypes.ToDictionary(locationType => locationType.ID, locationType => locationType);
      }

      // Types are selected before locations; each type selects every entry with a matching ID.
      foreach (LocationType locationType in locationTypeIDToLocationTypeMapping.Values)
      {
        LoadLocationType(locationType);
      }

      // Deferral state is reset through the field so that the zero check in the counter's setter
      // does not fire yet.
      _secondLevelLocationsToSelect.Clear();
      _remainingFirstLevelLocationsToLoad = 0;

      Dictionary<Int32, LocationTreeViewItemViewModel> firstLevelLocationsToLoad = new Dictionary<int, LocationTreeViewItemViewModel>();

      foreach (KeyValuePair<Int32, Location> keyValuePair in locationIDToLocationMapping)
      {
        Location location = keyValuePair.Value;

        // Location types outside these five cases are ignored.
        switch (location.LocationType.EnumeratedLocationType)
        {
          case EnumeratedLocationType.Region:
            SelectRegionLocation(location);
            break;

          case EnumeratedLocationType.State:
            SelectStateLocation(location);
            break;

          case EnumeratedLocationType.County:
            AddCountyLocationToSelect(location, _secondLevelLocationsToSelect, firstLevelLocationsToLoad);
            break;

          case EnumeratedLocationType.Territory:
            SelectTerritoryLocation(location);
            break;

          case EnumeratedLocationType.TerritoryCity:
            AddTerritoryCityLocationToSelect(location, _secondLevelLocationsToSelect, firstLevelLocationsToLoad);
            break;
        }
      }

      // Pending parents are expanded here. The counter then falls only as each parent raises
      // AfterLoad, through the handler attached in AddSecondLevelLocationToSelect.
      if (firstLevelLocationsToLoad.Any())
      {
        foreach (KeyValuePair<Int32, LocationTreeViewItemViewModel> keyValuePair in firstLevelLocationsToLoad)
        {
          keyValuePair.Value.IsExpanded = true;
        }
      }
      else
      {
        // Nothing was deferred, so the restore is finished; entries recorded for already loaded
        // parents have been selected already.
        IsLoading = false;
      }
    }

    private void SelectRegionLocation(Location location)
    {
      SelectLocation(RootRegionLocations, location);
    }

    private void SelectStateLocation(Location location)
    {
      SelectLocation(RootStateLocations, location);
    }

    private void SelectTerritoryLocation(Location location)
    {
      SelectLocation(RootTerritoryLocations, location);
    }

    /// <summary>
    /// Matches by location ID among the top-level items of the view's source collection; First
    /// throws if none matches.
    /// </summary>
    private void SelectLocation(ListCollectionView locations, Location location)
    {
      LocationTreeViewItemViewModel rootLocationTreeViewItemViewModel = (locations.SourceCollection as IEnumerable<TreeViewItemViewModel>)
                                                                            .Where(treeViewItemViewModel => treeViewItemViewModel is LocationTreeViewItemViewModel &&
                                                                              (treeViewItemViewModel as LocationTreeViewItemViewModel).Location.ID == location.ID)
                                                                            .Cast<LocationTreeViewItemViewModel>() 
                                                                            .First();

      rootLocationTreeViewItemViewModel.IsSelected = true;
    }

    private void AddCountyLocationToSelect(Location location,
                                           Dictionary<Int32, Location> secondLevelLocationsToSelect,
                                           Dictionary<Int32, LocationTreeViewItemViewModel> firstLevelLocationsToLoad)
    {
      AddSecondLevelLocationToSelect(RootStateLocations, location, secondLevelLocationsToSelect, firstLevelLocationsToLoad);
    }

    private void AddTerritoryCityLocationToSelect(Location location, 
                                                  Dictionary<Int32, Location> secondLevelLocationsToSelect,
                                                  Dictionary<Int32, LocationTreeViewItemViewModel> firstLevelLocationsToLoad)
    {
      AddSecondLevelLocationToSelect(RootTerritoryLocations, location, secondLevelLocationsToSelect, firstLevelLocationsToLoad);
    }

    /// <summary>
    /// The parent root is found through ParentLocationID. If its children are not loaded, each
    /// parent is registered only once, with one decrement handler and one increment. Incrementing
    /// through the property never triggers completion because the value is at least 1 afterward. If
    /// the children are already loaded, the parent is expanded and the child is selected at once.
    /// Example: county A under unloaded state 5 brings the count from 0 to 1; county B under state
    /// 5 finds the key already present and leaves it at 1.
    /// </summary>
    private void AddSecondLevelLocationToSelect(ListCollectionView locations,
                                                Location location,
                                                Dictionary<Int32, Location> secondLevelLocationsToSelect,
                                                Dictionary<Int32, LocationTreeViewItemViewModel> firstLevelLocationsToLoad)
    {
      LocationTreeViewItemViewModel rootLocationTreeViewItemViewModel = (locations.SourceCollection as IEnumerable<TreeViewItemViewModel>)
        .Where(treeViewItemViewModel => treeViewItemViewModel is LocationTreeViewItemViewModel &&
          (treeViewItemViewModel as LocationTreeViewItemViewModel).Location.ID == location.ParentLocationID.GetValueOrDefault() &&
          location.ParentLocationID != null)
        .Cast<LocationTreeViewItemViewModel>()
        .First();

      if (!rootLocationTreeViewItemViewModel.IsLoaded)
      {
        if (!firstLevelLocationsToLoad.ContainsKey(rootLocationTreeViewItemViewModel.Location.ID))
        {
          firstLevelLocationsToLoad[rootLocationTreeViewItemViewModel.Location.ID] = rootLocationTreeViewItemViewModel;

          rootLocationTreeViewItemViewModel.AfterLoad += (sender, e) => RemainingFirstLevelLocationsToLoad--;

          RemainingFirstLevelLocationsToLoad++;
        }
      }
      else
      {
        rootLocationTreeViewItemViewModel.IsExpanded = true;
        SelectLocation(rootLocationTreeViewItemViewModel.ChildrenView, location);
      }

      // Recorded in either branch, so a child under an already loaded parent is selected again
      // when the counter reaches zero.
      if (!secondLevelLocationsToSelect.ContainsKey(location.ID))
      {
        secondLevelLocationsToSelect[location.ID] = location;
      }
    }

    /// <summary>
    /// Removes itself from the sender's AfterLoad, so it runs at most once for each subscription.
    /// </summary>
    private void LoadLocationAfterLoadOrExpand(object sender, EventArgs e)
    {
      LocationTreeViewItemViewModel locationTreeViewItemViewModel = sender as LocationTreeViewItemViewModel;
      
      locationTreeViewItemViewModel.AfterLoad -= LoadLocationAfterLoadOrExpand;
    }

    /// <summary>
    /// Marks as selected every location type entry whose type ID matches the given type.
    /// </summary>
    private void LoadLocationType(LocationType locationType)
    {
      foreach (LocationTypeViewModel locationTypeViewModel in (LocationTypes.SourceCollection as IEnumerable<ViewModel>).Where(viewModel => viewModel is LocationTypeViewModel && (viewModel as LocationTypeViewModel).LocationType.ID == locationType.ID))
      {
        locationTypeViewModel.IsSelected = true;
      }
    }

    /// <summary>
    /// IsLoading brackets the write, and Distinct removes location IDs that were collected more
    /// than once.
    /// </summary>
    private void Write(ISerializer serializer)
    {
      IsLoading = true;

      ICollection<Int32> locationIDs = SelectedLocations.Select(locationTreeViewItemViewModel => locationTreeViewItemViewModel.Location.ID).Distinct().ToArray();

      serializer.Serialize(ref locationIDs);

      ICollection<Int32> locationTypeIDs = SelectedLocationTypes.Select(locationTypeViewModel => locationTypeViewModel.LocationType.ID).ToArray();

      serializer.Serialize(ref locationTypeIDs);

      IsLoading = false;
    }

    /// <summary>
    /// The select-all item goes first and receives the collection it belongs to; each location view
    /// model gets the same collection. The default view of that collection is sorted with the
    /// children sorter.
    /// </summary>
    private void LoadRootLocations(EnumeratedLocationType enumeratedLocationType, out ListCollectionView rootLocationsView, IDatabase database)
    {
      ObservableCollection<TreeViewItemViewModel> rootLocations = new ObservableCollection<TreeViewItemViewModel>();

      rootLocations.Add(new SelectAllDeselectAllTreeViewItemViewModel(rootLocations));

      foreach (LocationTreeViewItemViewModel locationViewModel in Location.GetByEnumeratedLocationType(enumeratedLocationType, database)
                                                                          .Select(location => new LocationTreeViewItemViewModel(location, rootLocations)))
      {
        rootLocations.Add(locationViewModel);
      }

      rootLocationsView = CollectionViewSource.GetDefaultView(rootLocations) as ListCollectionView;

      rootLocationsView.CustomSort = new LocationTreeViewItemViewModelChildrenCustomSorter();
    }

    #region Reset Selected Locations Command

    /// <summary>
    /// A new RelayCommand on each read; it can always run.
    /// </summary>
    public ICommand ResetSelectedLocations
    {
      get
      {
        return new RelayCommand(() => ResetSelectedLocationsExecute(),
                                () => ResetSelectedLocationsCanExecute());
      }
    }

    /// <summary>
    /// Clearing each selection raises its IsSelected change, so the messenger handler sends one
    /// ModificationMadeMessage for every entry cleared.
    /// </summary>
    public void ResetSelectedLocationsExecute()
    {
      foreach (LocationTreeViewItemViewModel selectedLocation in SelectedLocations)
      {
        selectedLocation.IsSelected = false;
      }

      foreach (LocationTypeViewModel selectedLocationType in SelectedLocationTypes)
      {
        selectedLocationType.IsSelected = false;
      }

      CollapseAllLocations();

      SelectFirstTab();
    }

    public Boolean ResetSelectedLocationsCanExecute()
    {
      return true;
    }

    #endregion

    /// <summary>
    /// Goes through each view in its sorted order and adds every item from each node's
    /// SelectedItems, cast with as.
    /// </summary>
    private void AddSelectedLocations(Collection<LocationTreeViewItemViewModel> selectedLocations, ListCollectionView rootLocations)
    {
      foreach(object treeViewItemViewModel in rootLocations)
      {
        foreach (object locationTreeViewItemViewModel in (treeViewItemViewModel as TreeViewItemViewModel).SelectedItems)
        {
          selectedLocations.Add(locationTreeViewItemViewModel as LocationTreeViewItemViewModel);
        }
      }
    }

    private void CollapseAllLocations()
    {
      CollapseLocations(_rootStateLocations);
      CollapseLocations(_rootTerritoryLocations);
      CollapseLocations(_rootRegionLocations);
    }

    /// <summary>
    /// Recurses into ChildrenView before collapsing the node itself, so the whole subtree ends up
    /// collapsed; the recursion goes as deep as the tree.
    /// </summary>
    private void CollapseLocations(ListCollectionView locations)
    {
      foreach (TreeViewItemViewModel treeViewItemViewModel in locations)
      {
        CollapseLocations(treeViewItemViewModel.ChildrenView);
        treeViewItemViewModel.IsExpanded = false;
      }
    }

    public void SelectFirstTab()
    {
      TabsSelectedIndex = 0;
    }

    /// <summary>
    /// Takes the names from the property expressions, so they match the property identifiers used
    /// by RaisePropertyChanged.
    /// </summary>
    static LocationSelectorControlViewModel()
    {
      _isLoadingName = Utility.GetName<LocationSelectorControlViewModel, Boolean>(locationSelectorControlViewModel => locationSelectorControlViewModel.IsLoading);
      _tabsSelectedIndexName = Utility.GetName<LocationSelectorControlViewModel, Int32>(locationSelectorControlViewModel => locationSelectorControlViewModel.TabsSelectedIndex);
    }
  }
}
