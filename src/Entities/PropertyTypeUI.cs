/*
 * Holds one data type of a property for display, with its list of allowed values beneath it in the
 * tree. The name is fixed. AvailableValues and IsExpanded raise PropertyChanged only when set to a
 * different value, so a bound tree refreshes the node or opens it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RaldaDor.bsDDEditorApplication.Entities
{
    /// <summary>
    /// Bindable data type of a property, with the allowed values shown under it in the tree.
    /// </summary>
    public class PropertyTypeUI : INotifyPropertyChanged
    {
        private List<PropertyAvailableValueUI> _availableValues;
        private bool _isExpanded;

        public event PropertyChangedEventHandler PropertyChanged;
        public string Name { get; }

        public List<PropertyAvailableValueUI> AvailableValues
        {
            get { return _availableValues; }
            set
            {
                // This compares references, not contents. Assigning a new list with the same
                // values still raises the event, while adding to or removing from the current list
                // raises nothing.
                if (_availableValues != value)
                {
                    _availableValues = value;
                    OnPropertyChanged("AvailableValues");
                }
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
            }
        }

        public PropertyTypeUI(string name, List<PropertyAvailableValueUI> availableValues)
        {
            Name = name;
            // Assigned to the field rather than the property, so building the object raises no
            // change event.
            _availableValues = availableValues;
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
