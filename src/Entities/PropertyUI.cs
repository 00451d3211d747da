/*
 * Holds one property for editing in a bound view: name, URI, value kind, definition, description,
 * a selection flag, and its data type together with allowed values. The constructor wraps the
 * data-type string in a PropertyTypeUI that receives the same available-values list, and seeds
 * Types with that one type. Description is not given to the constructor. AddDataExt supplies it
 * later and sets DataExtLoaded, which tells consumers whether that extra data has arrived. Setters
 * raise PropertyChanged only when the value differs, and they name the property explicitly.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RaldaDor.bsDDEditorApplication.Entities
{
    public class PropertyUI : INotifyPropertyChanged
    {
        private string _name;
        private bool _selected;
        private string _uri;
        private PropertyTypeUI _dataType;
        private string _propertyValueKind;
        private string _description;
        private string _definition;
        /// <summary>
        /// The constructor does not set this, so DataTypeSpec stays null until something assigns
        /// it.
        /// </summary>
        private PropertyTypeUI _dataTypeSpec;
        /// <summary>
        /// Starts as a one-element list holding the constructor's data type, so that type stays
        /// among the choices until Types is replaced.
        /// </summary>
        private List<PropertyTypeUI> _types;
        private List<PropertyAvailableValueUI> _availableValues;
        private bool _dataExtLoaded;
        private bool _isExpanded;

        public event PropertyChangedEventHandler PropertyChanged;
        public string Name {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public PropertyTypeUI DataType
        {
            get { return _dataType; }
            set
            {
                if (_dataType != value)
                {
                    _dataType = value;
                    OnPropertyChanged("DataType");
                }
            }
        }

        public string PropertyValueKind
        {
            get
            {
                return _propertyValueKind;
            }
            set
            {
                if (_propertyValueKind != value)
                {
                    _propertyValueKind = value;
                    OnPropertyChanged("PropertyValueKind");
                }
            }
        }

        public string Uri
        {
            get { return _uri; }
            set
            {
                if (value != _uri)
                {
                    _uri = value;
                    OnPropertyChanged("Uri");
                }
            }
        }
        
        public string Description {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        public string Definition
        {
            get { return _definition; }
            set
            {
                if (_definition != value)
                {
                    _definition = value;
                    OnPropertyChanged("Definition");
                }
            }
        }

        /// <summary>
        /// Replacing the list raises PropertyChanged. Adding to or removing from the current
        /// List&lt;T&gt; raises nothing, since List&lt;T&gt; has no change events.
        /// </summary>
        public List<PropertyTypeUI> Types
        {
            get { return _types; }
            set
            {
                if (_types != value)
                {
                    _types = value;
                    OnPropertyChanged("Types");
                }
            }
        }

        /// <summary>
        /// There is no setter. The list is fixed at construction and is the same instance handed to
        /// DataType, so editing its items changes what both expose. It is null if null was passed
        /// in.
        /// </summary>
        public List<PropertyAvailableValueUI> AvailableValues
        {
            get { return _availableValues; }
        }

        public PropertyTypeUI DataTypeSpec
        {
            get { return _dataTypeSpec; }
            set
            {
                if (_dataTypeSpec != value)
                {
                    _dataTypeSpec = value;
                    OnPropertyChanged("DataTypeSpec");
                }
            }
        }

        /// <summary>
        /// Defaults to true through the constructor's optional parameter.
        /// MapperService.Map(PropertySetUI) exports only properties where this is true.
        /// </summary>
        public bool Selected
        {
            get { return _selected; }
            set
            {
                if (_selected != value)
                {
                    _selected = value;
                    OnPropertyChanged("Selected");
                }
            }
        }

        public bool DataExtLoaded
        {
            get { return _dataExtLoaded; }
            set
            {
                if(_dataExtLoaded != value)
                {
                    _dataExtLoaded = value;
                    OnPropertyChanged("DataExtLoaded");
                }
            }
        }

        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
            }
        }

        public PropertyUI(string name, string dataType , string propertyValueKind, string uri, string definition, List<PropertyAvailableValueUI> availableValues, bool selected = true)
        {
            InitFields(name, dataType, propertyValueKind, uri, definition, availableValues, selected);
        }
        private void InitFields(string name, string dataType, string propertyValueKind,  string uri, string definition,  List<PropertyAvailableValueUI> availableValues, bool selected)
        {
            _name = name;
            // PropertyTypeUI receives availableValues here. The later assignments give the same
            // list to its AvailableValues property and to _availableValues, so all three share one
            // reference.
            _dataType = new PropertyTypeUI(dataType, availableValues);
            _propertyValueKind = propertyValueKind;
            _dataType.AvailableValues = availableValues;
            _uri = uri;
            _definition = definition;
            _availableValues = availableValues;
            _types = new List<PropertyTypeUI> { _dataType };
            _selected = selected;
            
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Sets Description before DataExtLoaded, so listeners see the description event first. A
        /// second call updates Description but raises no DataExtLoaded event, because the flag is
        /// already true.
        /// </summary>
        public void AddDataExt(string description)
        {
            Description = description;
            DataExtLoaded = true;
        }
    }
}
