/*
 * Holds a named property set for a bound tree view: an observable collection of PropertyUI items
 * and two independent expansion flags. The constructor copies the given list's items into a new
 * ObservableCollection, so adding to or removing from the caller's list afterwards has no effect
 * here, while the items themselves are shared. Setters raise PropertyChanged only on a real
 * change.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;


namespace RaldaDor.bsDDEditorApplication.Entities
{
    public class PropertySetUI : INotifyPropertyChanged
    {
        private string _name;
        /// <summary>
        /// Both flags start true, so the set shows expanded in each tree until collapsed.
        /// </summary>
        private bool _isExpandedTree_1 = true;
        private bool _isExpandedTree_2 = true;

        private ObservableCollection<PropertyUI> _properties;

        public event PropertyChangedEventHandler PropertyChanged;
        public string Name {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public ObservableCollection<PropertyUI> Properties {
            get { return _properties; }
            set
            {
                // Compares by reference, so assigning a different collection raises the event even
                // when it holds the same items.
                if (_properties != value)
                {
                    _properties = value;
                    OnPropertyChanged("Properties");
                }
            }
        }

        public bool IsExpandedTree_1
        {
            get { return _isExpandedTree_1; }
            set
            {
                if (_isExpandedTree_1 != value)
                {
                    _isExpandedTree_1 = value;
                    OnPropertyChanged("IsExpandedTree_1");
                }
            }
        }
        public bool IsExpandedTree_2
        {
            get { return _isExpandedTree_2; }
            set
            {
                if (_isExpandedTree_2 != value)
                {
                    _isExpandedTree_2 = value;
                    OnPropertyChanged("IsExpandedTree_2");
                }
            }
        }

        public PropertySetUI(string name, List<PropertyUI> properties)
        {
            InitFields(name, properties);
        }

        /// <summary>
        /// properties must not be null because the loop reads it. An empty list gives an empty
        /// collection.
        /// </summary>
        private void InitFields(string name, List<PropertyUI> properties)
        {
            _name = name;
            _properties = new ObservableCollection<PropertyUI>();
            foreach (var p in properties)
            {
                _properties.Add(p);
            }
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

}
