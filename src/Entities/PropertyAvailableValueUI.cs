/*
 * Holds one allowed value of a property for display. The name and description are fixed at
 * construction; only IsExpanded changes, and it raises PropertyChanged so a bound tree node opens
 * or closes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RaldaDor.bsDDEditorApplication.Entities
{
    /// <summary>
    /// Bindable allowed value of a property: its code as name, and its description.
    /// </summary>
    public class PropertyAvailableValueUI : INotifyPropertyChanged
    {
        private bool _isExpanded;

        public event PropertyChangedEventHandler PropertyChanged;
        public string Name { get; }
        public string Description { get; }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                // The guard means that setting the value it already has raises no event, so a
                // bound view is not told of a change that did not happen.
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
            }
        }

        public PropertyAvailableValueUI(string name, string description)
        {
            Name = name;
            Description = description;
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
