/*
 * Describes one entity file for display in a data-bound list: its creation and update times, name,
 * full path, a shortened path, and the file extension as Type. Every settable property raises
 * PropertyChanged only when the new value differs from the stored one, and passes the property
 * name as a literal string. DisplayType turns the extension into a short label on each read. The
 * shortened path is computed once in the constructor and is otherwise independent of FilePath.
 */
using RaldaDor.bsDDEditorApplication.Utils;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;

namespace RaldaDor.bsDDEditorApplication.Entities
{
    public class EntityInfoUI : INotifyPropertyChanged
    {
        private DateTime _creationTime;
        public DateTime CreationTime
        {
            get { return _creationTime; }
            set
            {
                // Equal values are skipped, so a repeated assignment raises no event and bound
                // views refresh only on a real change; every setter below follows the same
                // pattern.
                if (_creationTime != value)
                {
                    _creationTime = value;
                    OnPropertyChanged("CreationTime");
                }
            }
        }
        private DateTime _updateTime;
        public DateTime UpdateTime
        {
            get { return _updateTime; }
            set
            {
                if (_updateTime != value)
                {
                    _updateTime = value;
                    OnPropertyChanged("UpdateTime");
                }
            }
        }
        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                if (value != _name)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        private string _filePath;
        public string FilePath
        {
            get { return _filePath; }
            set
            {
                if (_filePath != value)
                {
                    _filePath = value;
                    OnPropertyChanged("FilePath");
                }
            }
        }
        /// <summary>
        /// Only the constructor derives this from FilePath. Assigning FilePath later leaves this
        /// value unchanged, so a caller that changes the path must update both.
        /// </summary>
        private string _ellipsisFilePath;
        public string EllipsisFilePath
        {
            get { return _ellipsisFilePath; }
            set
            {
                if (_ellipsisFilePath != value)
                {
                    _ellipsisFilePath = value;
                    OnPropertyChanged("EllipsisFilePath");
                }
            }
        }

        private string _type;
        public string Type
        {
            get { return _type; }
            set
            {
                if (value != _type)
                {
                    _type = value;
                    OnPropertyChanged("Type");
                }
            }
        }

        /// <summary>
        /// Read-only and recomputed from _type on every get. The Type setter raises no event for
        /// DisplayType, so a binding to it is not told when Type changes.
        /// </summary>
        public string DisplayType
        {
            get { return ToDisplayType(); }
        }

        /// <summary>
        /// The constructor writes the backing fields directly, so no PropertyChanged events fire
        /// during construction. filePath must not be null because it is shortened here to 50
        /// characters using the system's directory separator.
        /// </summary>
        public EntityInfoUI(DateTime creationTime, DateTime updateTime, string name, string filePath, string type)
        {
            _creationTime = creationTime;
            _updateTime = updateTime;
            _name = name;
            _filePath = filePath;
            _ellipsisFilePath = filePath.EllipsisString(50, Path.DirectorySeparatorChar);
            _type = type;
        }

        /// <summary>
        /// Matches the stored extension case-sensitively: ".pset" gives "Pset" and ".qset" gives
        /// "Qto". Null, empty or any other value, such as ".PSET", gives an empty string.
        /// </summary>
        private string ToDisplayType()
        {
            if (string.IsNullOrEmpty(_type)) return string.Empty;
            
            if(_type == ".pset")
            {
                return "Pset";
            }
            else if(_type == ".qset")
            {
                return "Qto";
            }
            return string.Empty;

        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
    }
}
