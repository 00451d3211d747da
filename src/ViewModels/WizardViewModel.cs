/*
 * Runs a wizard for choosing property sets: names from the class info move between an available
 * list and an added list, Synchronize builds set and property nodes for the added names, and an
 * async loop fetches extended descriptions for the selected properties, reporting progress and
 * checking a stop flag. One constructor filters the available names by prefix. The other keeps
 * only names that match an opened entity's type and starts with that entity's existing sets
 * already added. Each command forwards to a private handler. PropertySets shows the added names
 * only after OnProperties has run.
 */
using RaldaDor.bsDDConnectAPI.Domain;
using RaldaDor.bsDDConnectAPI.Factories;
using RaldaDor.bsDDConnectApplication.Commands;
using RaldaDor.bsDDEditorApplication.Entities;
using RaldaDor.bsDDEditorApplication.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace RaldaDor.bsDDEditorApplication.ViewModels
{
    public class WizardViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the names that can still be added. A name sits either here or in
        /// PropertySetNamesAdded, and the add and remove handlers move it between the two.
        /// </summary>
        public ObservableCollection<string> PropertySetNames { get; private set; } = new ObservableCollection<string>();
        public ObservableCollection<string> PropertySetNamesAdded { get; private set; } = new ObservableCollection<string>();
        /// <summary>
        /// Built from PropertySetNamesAdded by Synchronize. Nodes for names that stay added are
        /// reused, so their selection and loaded data survive a rebuild.
        /// </summary>
        public ObservableCollection<PropertySetUI> PropertySets { get; private set; } = new ObservableCollection<PropertySetUI>();

        public RelayCommand AddProperySetCommand { get; private set; }
        public RelayCommand RemoveProperySetCommand { get; private set; }
        public RelayCommand ChangeSelectionCommand { get; private set; }
        public RelayCommand LoadPropertiesDataCommand { get; private set; }
        public RelayCommand TerminateCommand { get; private set; }
        public RelayCommand ExpandAllTree_1Command { get; private set; }
        public RelayCommand CollapseAllTree_1Command { get; private set; }
        public RelayCommand ExpandAllTree_2Command { get; private set; }
        public RelayCommand CollapseAllTree_2Command { get; private set; }
        public RelayCommand SelectAllCommand { get; private set; }
        public RelayCommand UnselectAllCommand { get; private set; }

        public WizardViewModel(string dictionaryURI, IfcClassInfo classInfo, Filter filter)
        {
            InitFields(dictionaryURI, classInfo, filter);
            LoadCommands();
        }

        /// <summary>
        /// Leaves _openEntityInfo set, so Synchronize can mark each property by whether the opened
        /// entity's matching set already contains it.
        /// </summary>
        public WizardViewModel(string dictionaryURI, IfcClassInfo classInfo, OpenEntityInfo entityOpened)
        {
            InitFields(dictionaryURI, classInfo, entityOpened);
            LoadCommands();
        }

        /// <summary>
        /// All keeps every set name. Pset and Qto keep only names that begin with the matching
        /// prefix, and the comparison is case-sensitive.
        /// </summary>
        public enum Filter
        {
            All,
            Pset,
            Qto
        }

        private const string k_pset_name_prefix = "Pset_";
        private const string k_qto_name_prefix = "Qto_";
        private string _dictionaryURI;
        private IfcClassInfo _ifcClassInfo;
        /// <summary>
        /// Stays null when the filter constructor is used; Synchronize checks for that before
        /// reading it.
        /// </summary>
        private OpenEntityInfo _openEntityInfo = null;
        private PropertyUI _currentTreeSelectedItem = null;
        private bool _loadingPropertyData = false;
        private String _processTextProgress;
        private int _processCounterProgress = 0;
        /// <summary>
        /// Set by TerminateCommand, read by the load loop after each property, and cleared by
        /// EndLoading so the next load starts fresh.
        /// </summary>
        private bool _terminate = false;

        public event PropertyChangedEventHandler PropertyChanged;
        public string ClassName => GetClassName() ?? string.Empty;
        public string Uri => GetUri() ?? string.Empty;

        public bool LoadingPropertiesInfo
        {
            get => _loadingPropertyData;
            set
            {
                if (_loadingPropertyData != value)
                {
                    _loadingPropertyData = value;
                    OnPropertyChanged();
                }
            }
        }

        public PropertyUI CurrentTreeSelectedItem
        {
            get => _currentTreeSelectedItem;
            set
            {
                if (value != _currentTreeSelectedItem)
                {
                    _currentTreeSelectedItem = value;
                    OnPropertyChanged();
                }
            }
        }

        public string ProcessTextProgress
        {
            get => _processTextProgress;
            set
            {
                if(_processTextProgress != value)
                {
                    _processTextProgress = value;
                    OnPropertyChanged();
                }
            }
        }

        public int ProcessCounterProgress
        {
            get => _processCounterProgress;
            set
            {
                if (_processCounterProgress != value)
                {
                    _processCounterProgress = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Computed on each read, so EndLoading raises its change notification by name.
        /// </summary>
        public bool AnyPropertyInfoToLoad => PropertyInfoToLoadCount() > 0;

        public string RootTreeText => $"{ClassName} {PropertySets.Count} Property Sets";

        /// <summary>
        /// With Filter.Qto, a name such as "Qto_WallBaseQuantities" is kept and "Pset_WallCommon"
        /// is skipped. With All, every name from GetAllSets is kept.
        /// </summary>
        private void InitFields(string dictionaryUri, IfcClassInfo classInfo, Filter filter)
        {
            _dictionaryURI = dictionaryUri;
            _ifcClassInfo = classInfo;
            foreach (var val in _ifcClassInfo.GetAllSets())
            {
                bool valid = filter == Filter.All;
                if (valid == false)
                {
                    if (filter == Filter.Pset)
                        valid = val.StartsWith(k_pset_name_prefix);
                    else if (filter == Filter.Qto)
                        valid = val.StartsWith(k_qto_name_prefix);
                }
                if (valid)
                {
                    PropertySetNames.Add(val);
                }
            }
        }

        private void InitFields(string dictionaryURI, IfcClassInfo classInfo, OpenEntityInfo entityOpened)
        {
            _dictionaryURI = dictionaryURI;
            _ifcClassInfo = classInfo;
            _openEntityInfo = entityOpened;
            foreach (var val in _ifcClassInfo.GetAllSets())
            {
                // The prefix test ignores case here, unlike the Filter path.
                if (SameType(_openEntityInfo.EntityType, val))
                {
                    PropertySetNames.Add(val);
                }
            }

            // Save the opened property sets data
            foreach (var propertySet in _openEntityInfo.EntityOpened.PropertySets)
            {
                if (PropertySetNames.Any((e) => e == propertySet.Name))
                {
                    PropertySetNamesAdded.Add(propertySet.Name);
                }
            }
            // Clears and refills the same collection instead of replacing it, because bindings
            // hold the instance; the setter is private.
            var names = PropertySetNames.ToList();
            PropertySetNames.Clear();
            names.RemoveAll(x => PropertySetNamesAdded.Contains(x));
            foreach (var val in names)
            {
                PropertySetNames.Add(val);
            }
        }

        private bool SameType(string entityType, string name)
        {
            return name.StartsWith(ToBsDDNamePrefix(entityType), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// "pset" and "qset" must match exactly. Any other type yields an empty prefix, and
        /// StartsWith("") is true, so every set name then passes SameType.
        /// </summary>
        private string ToBsDDNamePrefix(string entityType)
        {
            if (entityType == "pset")
                return k_pset_name_prefix;
            else if (entityType == "qset")
                return k_qto_name_prefix;
            return string.Empty;
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private string GetClassName()
        {
            return _ifcClassInfo?.GetCode() ?? string.Empty;
        }

        private string GetUri()
        {
            return _ifcClassInfo?.GetUri() ?? string.Empty;
        }

        private void LoadCommands()
        {
            AddProperySetCommand = new RelayCommand(OnAddPropertySet, OnCanAddPropertySet);
            RemoveProperySetCommand = new RelayCommand(OnRemovePropertySet, OnCanRemovePropertySet);
            ChangeSelectionCommand = new RelayCommand(OnTreeViewChangeSelection);
            // The returned task is discarded, so a failed request never reaches the command. The
            // finally block in OnLoadPropertiesInfoAsync still clears the loading state.
            LoadPropertiesDataCommand = new RelayCommand((e) => { _ = OnLoadPropertiesInfoAsync(); });
            TerminateCommand = new RelayCommand(OnTerminate);
            ExpandAllTree_1Command = new RelayCommand(OnExpandTree_1All);
            CollapseAllTree_1Command = new RelayCommand(OnCollapseTree_1All);
            ExpandAllTree_2Command = new RelayCommand(OnExpandTree_2All);
            CollapseAllTree_2Command = new RelayCommand(OnCollapseTree_2All);
            SelectAllCommand = new RelayCommand(OnSelectAll);
            UnselectAllCommand = new RelayCommand(OnUnselectAll);
        }

        /// <summary>
        /// Expects an IList of names; each element is cast to string, and a non-string element
        /// throws InvalidCastException. Names are added to the target first, then removed from the
        /// source list. The removal loop walks a snapshot, so it keeps working if the passed list
        /// changes as items leave the collection it reflects.
        /// </summary>
        private void OnRemovePropertySet(object e)
        {
            if (e is System.Collections.IList source)
            {
                foreach (string item in source)
                {
                    PropertySetNames.Add(item);
                }
                OrderPropertySets(PropertySetNames);
                foreach (var item in source.Cast<String>().ToList())
                {
                    PropertySetNamesAdded.Remove(item);
                }
                OrderPropertySets(PropertySetNamesAdded);
            }
        }

        /// <summary>
        /// Sorts in place with the default string comparer. Clear raises a Reset notification, then
        /// each Add raises its own, while the collection instance stays the same.
        /// </summary>
        private void OrderPropertySets(ObservableCollection<string> propertySets)
        {
            List<string> ordered = propertySets.OrderBy(e => e).ToList();
            propertySets.Clear();
            foreach (string item in ordered)
            {
                propertySets.Add(item);
            }
        }

        /// <summary>
        /// Enabled only for a non-empty list; null or any other object disables the command.
        /// </summary>
        private bool OnCanRemovePropertySet(object e)
        {
            return (e is System.Collections.IList source) && (source.Count > 0);
        }

        private void OnAddPropertySet(object e)
        {
            if (e is System.Collections.IList source)
            {
                foreach (string item in source)
                {
                    PropertySetNamesAdded.Add(item);
                }
                OrderPropertySets(PropertySetNamesAdded);
                foreach (var item in source.Cast<String>().ToList())
                {
                    PropertySetNames.Remove(item);
                }
                OrderPropertySets(PropertySetNames);
            }
        }

        private bool OnCanAddPropertySet(object e)
        {
            return (e is System.Collections.IList source) && (source.Count > 0);
        }

        private void SetInfo(object e)
        {
            // Selecting anything other than a property, such as a set node, clears the current
            // item to null.
            CurrentTreeSelectedItem = e is PropertyUI property ? property : null;
        }

        /// <summary>
        /// If the added names are {A, B} and the nodes are {A, C}, A is kept with its state, C is
        /// dropped, and a new node is built for B. Kept nodes come first, followed by new ones in
        /// the order of PropertySetNamesAdded.
        /// </summary>
        private void Synchronize()
        {
            var remaining = PropertySets.ToList();
            PropertySets.Clear();
            remaining.RemoveAll(x => PropertySetNamesAdded.Contains(x.Name) == false);
            foreach (PropertySetUI item in remaining)
            {
                PropertySets.Add(item);
            }
            foreach (var item 
                in PropertySetNamesAdded.Where(
                    p => remaining.Any(p2 => p2.Name == p) == false))
            {
                var properties = _ifcClassInfo.GetProperties(item);
                List<PropertyUI> ps = new List<PropertyUI>();

                foreach (string propertyName in properties)
                {
                    // Try to take property info
                    IfcPropertyInfo propertyInfo =  _ifcClassInfo.GetPropertyInfo(propertyName) ;
                    // Defaults to true. It turns false only when the opened entity has a set with
                    // this name that lacks the property. The result is the last PropertyUI
                    // argument.
                    bool propertyOpened = true;
                    if (_openEntityInfo != null)
                    {
                        if (_openEntityInfo.EntityOpened != null)
                        {
                            var pp = _openEntityInfo.EntityOpened.PropertySets.Where((e) => e.Name == item).FirstOrDefault();
                            if (null != pp)
                            {
                                propertyOpened = pp.Properties.Any((x) => x.Name == propertyName);
                            }
                        }
                    }
                    ps.Add(new PropertyUI(propertyName, propertyInfo?.GetDataType() ?? string.Empty, propertyInfo?.GetPropertyValueKind() ?? string.Empty, propertyInfo?.GetPropertyUri() ?? string.Empty, propertyInfo?.GetDescription() ?? string.Empty, GetPropertyAvailableValues(propertyInfo), propertyOpened));
                }
                PropertySets.Add(new PropertySetUI(item, ps));
            }
        }

        /// <summary>
        /// Returns an empty list, never null, when either the info or its value list is null.
        /// </summary>
        private List<PropertyAvailableValueUI> GetPropertyAvailableValues(IfcPropertyInfo propertyInfo)
        {
            List<IfcAllowedValue> availableValues = propertyInfo?.GetAvailableValues();
            List<PropertyAvailableValueUI> ret = new List<PropertyAvailableValueUI>();
            if (availableValues == null)
                return ret;
            foreach (var available in availableValues)
            {
                ret.Add(new PropertyAvailableValueUI(available.GetCode(), available.GetDescription()));
            }
            return ret;
        }

        private void InitLoading()
        {
            LoadingPropertiesInfo = true;
        }

        /// <summary>
        /// Resets the stop flag and progress, then lowers the loading flag.
        /// </summary>
        private void EndLoading()
        {
            _terminate = false;
            ProcessCounterProgress = 0;
            ProcessTextProgress = string.Empty;
            LoadingPropertiesInfo = false;
            OnPropertyChanged("AnyPropertyInfoToLoad");
        }

        /// <summary>
        /// Only sets the flag. The request in flight still completes and its data is added before
        /// the loop checks the flag and stops.
        /// </summary>
        private void OnTerminate(object e)
        {
            _terminate = true;
        }

        private void OnExpandTree_1All(object obj)
        {
            foreach (var item in PropertySets)
            {
                item.IsExpandedTree_1 = true;
            }
        }

        private void OnCollapseTree_1All(object obj)
        {
            foreach (var item in PropertySets)
            {
                item.IsExpandedTree_1 = false;
            }
        }

        /// <summary>
        /// Expands all four levels: set, property, type and allowed value. Each level is enumerated
        /// from a snapshot list.
        /// </summary>
        private void OnExpandTree_2All(object obj)
        {
            PropertySets.ToList().ForEach(d =>
            {
                d.IsExpandedTree_2 = true;
                d.Properties.ToList().ForEach(e =>
                {
                    e.IsExpanded = true;
                    e.Types.ToList().ForEach(f =>
                    {
                        f.IsExpanded = true;
                        f.AvailableValues.ToList().ForEach(g =>
                        {
                            g.IsExpanded = true;
                        });
                    });
                });
            });
        }

        private void OnCollapseTree_2All(object obj)
        {
            PropertySets.ToList().ForEach(d =>
            {
                d.IsExpandedTree_2 = false;
                d.Properties.ToList().ForEach(e =>
                {
                    e.IsExpanded = false;
                    e.Types.ToList().ForEach(f =>
                    {
                        f.IsExpanded = false;
                        f.AvailableValues.ToList().ForEach(g =>
                        {
                            g.IsExpanded = false;
                        });
                    });
                });
            });
        }

        /// <summary>
        /// Counts properties that are selected and not yet loaded; the load loop uses this as its
        /// progress denominator.
        /// </summary>
        private int PropertyInfoToLoadCount()
        {
            return PropertySets.SelectMany(e => e.Properties).Where(e => e.Selected == true && e.DataExtLoaded == false).Count();
        }

        private void OnSelectAll(object obj)
        {
            // Changing Selected here raises no AnyPropertyInfoToLoad notification from this class.
            PropertySets.SelectMany(e => e.Properties).ToList().ForEach(f => f.Selected = true);
        }

        private void OnUnselectAll(object obj)
        {
            PropertySets.SelectMany(e => e.Properties).ToList().ForEach(f => f.Selected = false);
        }

        #region Public
        /// <summary>
        /// Must run after the added names change, or PropertySets keeps showing the previous
        /// choice.
        /// </summary>
        public void OnProperties()
        {
            Synchronize();
        }
        #endregion

        #region Public Final
        public void OnFinal()
        {
            
        }
        #endregion

        #region Public EventHandler
        public void OnTreeViewChangeSelection(object e)
        {
            SetInfo(e);
        }

        /// <summary>
        /// Callers may await it to see a failed request. EndLoading runs even when the factory
        /// throws, so LoadingPropertiesInfo is cleared.
        /// </summary>
        public async Task OnLoadPropertiesInfoAsync()
        {
            // Runs before the try block, so the finally block always has a matching flag to clear.
            InitLoading();

            try
            {
                // Counted once before the loop, so the percentage is based on the selection at the
                // start.
                int count = PropertyInfoToLoadCount();
                int counter = 0;
                foreach (PropertySetUI item in PropertySets)
                {
                    foreach (PropertyUI property in item.Properties)
                    {
                        if (property.Selected && !property.DataExtLoaded)
                        {
                            // Requests run one at a time. Properties updated before a failing
                            // request keep their data, and the exception passes to whoever awaits
                            // this task.
                            IfcPropertyInfoEx info = await IfcPropertyInfoExFactory.CreateAsync(property.Uri, _dictionaryURI);
                            property.AddDataExt(info.GetDescription());

                            // With count 3, progress goes 33, 66, 100, because (int) truncates
                            // 33.3 and 66.7.
                            ProcessCounterProgress = (int)(++counter / (double)count * 100);
                            ProcessTextProgress = ProcessCounterProgress + "%";

                            // This break leaves only the property loop; the check after it leaves
                            // the set loop.
                            if (_terminate)
                            {
                                break;
                            }
                        }
                    }

                    if (_terminate)
                    {
                        break;
                    }
                }
            }
            finally
            {
                EndLoading();
            }
        }
        #endregion
    }
}
