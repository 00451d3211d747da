/*
 * Backs a two-state editor window: a home state and an edit-project state, switched through
 * CurrentAppState. Creating or opening a project sets the path properties and enters the edit
 * state, and opening also lists the project's .pset and .qset files in EntityInfos. NewEntityAsync
 * or OpenEntityAsync fetch class info into _classInfo, so one of them must finish before
 * GetNewWizardViewModel or GetOpenWizardViewModel hands that info to a wizard. OnFinish turns the
 * wizard's data into ClassData and writes up to two files, then updates EntityInfos. Initialize
 * reads the class-name list and dictionary URI from the ExternData folder.
 */
using RaldaDor.bsDDConnectAPI.Domain;
using RaldaDor.bsDDConnectAPI.Factories;
using RaldaDor.bsDDConnectApplication.Commands;
using RaldaDor.bsDDEditorApplication.Entities;
using RaldaDor.bsDDEditorApplication.Services;
using RaldaDor.bsDDEditorDomain.Entities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ClassData = RaldaDor.bsDDEditorDomain.Entities.ClassData;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Newtonsoft.Json;

namespace RaldaDor.bsDDEditorApplication.ViewModels
{
    /// <summary>
    /// Each property setter raises PropertyChanged only when the new value differs from the stored
    /// one.
    /// </summary>
    public class MainViewModel : INotifyPropertyChanged
    {
        public string PrjFileExtension = "bsj";
        public string PrjFileContent = "Digi_Eng_2024";

        #region Constants

        /// <summary>
        /// Resolved against the process's current working directory, not the executable's folder,
        /// by Initialize and SetConfiguration.
        /// </summary>
        const string k_extern_data_folder = "ExternData";
        const string k_ifc_classes_file = "clss.json";
        const string k_config_file = "config.json";
        const string k_pset_ext = "pset";
        const string k_qset_ext = "qset";
        const string k_prj_file_extension = "bsj";
        const string k_pset_folder = "PropertySets";
        const string k_qset_folder = "QuantitySets";
        /// <summary>
        /// CheckPrjFile accepts a project file only if its entire text equals this value, with no
        /// extra whitespace or newline.
        /// </summary>
        const string k_prj_file_content = "Digi_Eng_2024";
        /// <summary>
        /// AskConfirm uses these name prefixes to tell whether the wizard holds property sets or
        /// quantity sets.
        /// </summary>
        const string k_pset_prefix = "Pset_";
        const string k_qto_prefix = "Qto_";

        #endregion

        #region Set Folders

        public string PsetFolder { get { return k_pset_folder; } }
        public string QsetFolder { get { return k_qset_folder; } }
        #endregion

        #region Application States

        /// <summary>
        /// The view compares CurrentAppState against HomeAppState and EditPrjAppState to pick which
        /// screen to show.
        /// </summary>
        const int k_home_app_state = 1;       //Splash Screen
        const int k_edit_prj_app_state = 2;   //Project New or Edit

        public int HomeAppState { get { return k_home_app_state; } } //Splash Screen
        public int EditPrjAppState { get { return k_edit_prj_app_state; } }   //Project New or Edit
        /// <summary>
        /// The setter is private, so the state changes only through OnHomeAppState and
        /// OnEditPrjAppState.
        /// </summary>
        public int CurrentAppState
        {
            get { return _currentAppState; }
            private set
            {
                if (_currentAppState != value)
                {
                    _currentAppState = value;
                    OnPropertyChanged("CurrentAppState");
                }
            }
        }

        private int _currentAppState;

        #endregion

        #region PrjPath

        private string _prjLocationPath;

        /// <summary>
        /// Folder that holds the project's PropertySets and QuantitySets subfolders, and the base
        /// for every file this class writes or checks.
        /// </summary>
        public string PrjLocationPath
        {
            get => _prjLocationPath;
            set
            {
                if (_prjLocationPath != value)
                {
                    _prjLocationPath = value;
                    OnPropertyChanged("PrjLocationPath");
                }
            }
        }
        #endregion


        #region Project Info

        private string _prjLocation;
        private string _prjName;

        public string PrjLocation
        {
            get => _prjLocation;
            set
            {
                if (_prjLocation != value)
                {
                    _prjLocation = value;
                    OnPropertyChanged("PrjLocation");
                }
            }
        }
        public string PrjName
        {
            get => _prjName;
            set
            {
                if (_prjName != value)
                {
                    _prjName = value;
                    OnPropertyChanged("PrjName");
                }
            }
        }

        /// <summary>
        /// One entry per .pset or .qset file. It is filled when a project opens, extended by
        /// ManageFileInfo after a save, and cleared on returning home.
        /// </summary>
        public ObservableCollection<EntityInfoUI> EntityInfos { get; private set; } = new ObservableCollection<EntityInfoUI>();

        private EntityInfoUI _selectedEntity;

        public EntityInfoUI SelectedEntity
        {
            get => _selectedEntity;
            set
            {
                if (_selectedEntity != value)
                {
                    _selectedEntity = value;
                    OnPropertyChanged("SelectedEntity");
                }
            }
        }

        #endregion

        #region Class Names

        /// <summary>
        /// Stays null until Initialize has read clss.json.
        /// </summary>
        public List<string> ClassNames { get; private set; }
        #endregion
        #region Classes Info (bsdd)

        private string _dictionaryURI;
        private IfcClassInfo _classInfo;
        private OpenEntityInfo _openEntityInfo;
        private bool _loadingClassInfo;

        public string DictionaryURI 
        { 
            get { return _dictionaryURI; } 
            set 
            {   
                if(_dictionaryURI != value)
                {
                    _dictionaryURI = value;
                    OnPropertyChanged("DictionaryURI");
                }
            } 
        }

        /// <summary>
        /// True only while LoadClassInfoAsync awaits the class-info fetch.
        /// </summary>
        public bool LoadingClassInfo
        {
            get { return _loadingClassInfo; }
            set
            {
                if (_loadingClassInfo != value)
                {
                    _loadingClassInfo = value;
                    OnPropertyChanged("LoadingClassInfo");
                }
            }
        }
        #endregion

        //commands
        public RelayCommand ExitCommand { get; private set; }

        /// <summary>
        /// Starts in the home state and creates ExitCommand. The ExternData files are read only
        /// when Initialize is called.
        /// </summary>
        public MainViewModel()
        {
            _currentAppState = k_home_app_state;
            LoadCommands();
        }

        /// <summary>
        /// Sets only the dictionary URI field, without raising PropertyChanged and without creating
        /// commands.
        /// </summary>
        public MainViewModel(string dictionaryURI)
        {
            _dictionaryURI = dictionaryURI;
        }

        /// <summary>
        /// Class names load first. If clss.json is missing, the FileNotFoundException stops
        /// Initialize before the configuration is read.
        /// </summary>
        public void Initialize()
        {
            LoadIfcClasses();
            LoadConfiguration();
        }

        private void LoadIfcClasses()
        {
            string filePath = Path.Combine(Directory.GetCurrentDirectory(), k_extern_data_folder, k_ifc_classes_file);
            if (File.Exists(filePath))
            {
                ClassNames = new List<string>(SerializeService.Deserialize<List<string>>(filePath));
            }
            else
            {
                throw new FileNotFoundException();
            }
        }

        /// <summary>
        /// A missing config.json is not an error: DictionaryURI keeps whatever value it already
        /// had.
        /// </summary>
        private void LoadConfiguration()
        {
            string filePath = Path.Combine(Directory.GetCurrentDirectory(), k_extern_data_folder, k_config_file);
            if (File.Exists(filePath))
            {
                DictionaryURI = SerializeService.Deserialize<string>(filePath);
            }
        }

        private void LoadCommands() 
        {
            // The command parameter is ignored.
            ExitCommand = new RelayCommand((_) => { OnExit(); });
        }
        private void OnExit()
        {
            OnHomeAppState();
        }

        /// <summary>
        /// Only the entity list is cleared. PrjLocation, PrjName and PrjLocationPath keep their
        /// values.
        /// </summary>
        private void ResetEditPrjState ()
        {
            EntityInfos.Clear();
        }
        private void OnHomeAppState()
        {
            ResetEditPrjState();
            CurrentAppState = k_home_app_state;
        }

        private void OnEditPrjAppState()
        {
            CurrentAppState = k_edit_prj_app_state;
        }

        /// <summary>
        /// _classInfo receives the factory result only after the await completes.
        /// </summary>
        private async Task LoadClassInfoAsync(string className)
        {
            LoadingClassInfo = true;
            // If the fetch throws, LoadingClassInfo is still cleared and no earlier class's info
            // is left for the wizard.
            _classInfo = null;
            try
            {
                _classInfo = await IfcClassInfoFactory.CreateAsync(className, DictionaryURI);
            }
            finally
            {
                LoadingClassInfo = false;
            }
        }

        /// <summary>
        /// The same ClassData is mapped twice, once in property mode and once in quantity mode.
        /// Each result is written only if it has property sets, so a class whose mapping yields
        /// only property sets produces just PropertySets/&lt;ClassName&gt;.pset.
        /// </summary>
        private void Serialize(WizardViewModel wizardViewModel)
        {
            ClassData classData = GetClassData(wizardViewModel);
            ClassToJson psetClassToJson = MapperService.Map(classData, MapperService.ClassToJsonMode.Properties);
            if (psetClassToJson.HasPropertySets())
            {
                // This path matches the one AskConfirm checks and the pattern LoadProjEntityInfos
                // scans, so saved files reappear when the project is reopened.
                string filePath = Path.Combine(PrjLocationPath, PsetFolder, wizardViewModel.ClassName + ".pset");
                SerializeService.Serialize(filePath, psetClassToJson);
                ManageFileInfo(filePath);
            }
            ClassToJson qsetClassToJson = MapperService.Map(classData, MapperService.ClassToJsonMode.Quantities);
            if (qsetClassToJson.HasPropertySets())
            {
                string filePath = Path.Combine(PrjLocationPath, QsetFolder, wizardViewModel.ClassName + ".qset");
                SerializeService.Serialize(filePath, qsetClassToJson);
                ManageFileInfo(filePath);
            }
        }

        private void ManageFileInfo(string filePath)
        {
            // Entries are matched by exact string equality of the path. A match only has its
            // update time refreshed, and any other path gets a new entry.
            EntityInfoUI entityInfo = EntityInfos.Where(e=>e.FilePath == filePath).FirstOrDefault();
            if(entityInfo != null)
            {
                UpdateFileInfo(entityInfo, filePath);
            }
            else
            {
                AddFileInfo(filePath);
            }
        }

        private ClassToJson Deserialize(string filePath)
        {
            return SerializeService.Deserialize<ClassToJson>(filePath);
        }

        private void AddFileInfo(string filePath)
        {
            FileInfo fileInfo = new FileInfo(filePath);
            // The arguments are creation time, last write time, the file name without extension
            // (the class name), the full path, and the extension with its leading dot.
            EntityInfos.Add(new EntityInfoUI(fileInfo.CreationTime, fileInfo.LastWriteTime, Path.GetFileNameWithoutExtension(fileInfo.Name),
                fileInfo.FullName, Path.GetExtension(fileInfo.FullName)));
        }

        private void UpdateFileInfo(EntityInfoUI entityInfo, string filePath)
        {
            FileInfo fileInfo = new FileInfo(filePath);
            entityInfo.UpdateTime = fileInfo.LastWriteTime;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Project
        /// <summary>
        /// Example: prjLocation "C:\Work" and prjName "Tower" give PrjLocationPath "C:\Work\Tower".
        /// No folders are created here.
        /// </summary>
        public void OnNewProject(string prjLocation, string prjName)
        {
            PrjLocation = prjLocation;
            PrjName = prjName;
            PrjLocationPath = Path.Combine(prjLocation, prjName);
            OnEditPrjAppState();
        }

        /// <summary>
        /// Clearing _openEntityInfo means a later open-wizard call carries no content from a
        /// previously opened file.
        /// </summary>
        public async Task NewEntityAsync(string className)
        {
            _openEntityInfo = null;
            await LoadClassInfoAsync(className);
        }

        /// <summary>
        /// A file whose contents fail CheckPrjFile raises FileLoadException before any property
        /// changes. Example: "C:\Work\Tower\Tower.bsj" sets PrjLocationPath and PrjLocation to
        /// "C:\Work\Tower" and PrjName to "Tower".
        /// </summary>
        public void OnOpenProject(string prjFileName)
        {
            if(!CheckPrjFile(prjFileName))
            {
                throw new FileLoadException(prjFileName);
            }
            PrjLocationPath = Path.GetDirectoryName(prjFileName);
            PrjLocation = PrjLocationPath;
            PrjName = Path.GetFileName(PrjLocation);
            LoadProjEntityInfos(PrjLocationPath);
            
            OnEditPrjAppState();
        }

        private bool CheckPrjFile(string prjFileName)
        {
            // The using block disposes the reader even though the comparison returns from inside
            // it.
            using (StreamReader sr = new StreamReader(prjFileName))
            {
                return sr.ReadToEnd() == k_prj_file_content;
            }
        }

        /// <summary>
        /// The entity Name is the file name without extension, so it serves as the class name for
        /// the fetch. If the fetch throws, _openEntityInfo is not set.
        /// </summary>
        public async Task OpenEntityAsync()
        {
            if (SelectedEntity != null)
            {
                await LoadClassInfoAsync(SelectedEntity.Name);
                // The dot is stripped from the extension, so the wizard receives "pset" or "qset".
                _openEntityInfo = new OpenEntityInfo(Deserialize(SelectedEntity.FilePath), Path.GetExtension(SelectedEntity.FilePath).Replace(".", ""));
            }
        }

        /// <summary>
        /// A missing PropertySets or QuantitySets folder is skipped. OrderBy is stable and .pset
        /// paths are added first, so for the same class name its .pset entry precedes its .qset
        /// entry.
        /// </summary>
        private void LoadProjEntityInfos(string prjLocationPath)
        {
            List<string> filePaths = new List<string>();
            if (Directory.Exists(Path.Combine(prjLocationPath, k_pset_folder)))
            {
                filePaths.AddRange(Directory.GetFiles(Path.Combine(prjLocationPath, k_pset_folder), $"*.{k_pset_ext}"));
            }
            if (Directory.Exists(Path.Combine(prjLocationPath, k_qset_folder)))
            {
                filePaths.AddRange(Directory.GetFiles(Path.Combine(prjLocationPath, k_qset_folder), $"*.{k_qset_ext}"));
            }
            filePaths.OrderBy(e => Path.GetFileNameWithoutExtension(e)).ToList().ForEach(e => AddFileInfo(e));
        }
        #endregion

        /// <summary>
        /// Both wizard factories pass the _classInfo from the most recent load, which is null if
        /// that fetch threw.
        /// </summary>
        public WizardViewModel GetNewWizardViewModel(WizardViewModel.Filter filter)
        {
            return new WizardViewModel(_dictionaryURI, _classInfo, filter);
        }

        public WizardViewModel GetOpenWizardViewModel()
        {
            return new WizardViewModel(_dictionaryURI, _classInfo, _openEntityInfo);
        }

        /// <summary>
        /// Returns true when a save would land on a file that already exists. Example: a set named
        /// "Pset_Common" while PropertySets/IfcWall.pset exists for class IfcWall gives true.
        /// </summary>
        public bool AskConfirm(WizardViewModel wizardViewModel)
        {
            bool psetPresent = wizardViewModel.PropertySets.Any(e => e.Name.StartsWith(k_pset_prefix));
            bool qsetPresent = wizardViewModel.PropertySets.Any(e => e.Name.StartsWith(k_qto_prefix));

            if(psetPresent && File.Exists(Path.Combine(PrjLocationPath, PsetFolder, wizardViewModel.ClassName + ".pset")))
            {
                return true;
            }
            if (qsetPresent && File.Exists(Path.Combine(PrjLocationPath, QsetFolder, wizardViewModel.ClassName + ".qset")))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The file is deleted only if it exists, but the list entry is removed and the selection
        /// cleared in either case.
        /// </summary>
        public void OnDeleteEntity()
        {
            if (SelectedEntity != null)
            {
                if (File.Exists(SelectedEntity.FilePath))
                {
                    File.Delete(SelectedEntity.FilePath);
                }
                EntityInfos.Remove(SelectedEntity);
                SelectedEntity = null;
            }
        }


        /// <summary>
        /// With serialize true, the URI is written to config.json, where LoadConfiguration picks it
        /// up on the next Initialize.
        /// </summary>
        public void SetConfiguration(string dictionaryURI, bool serialize = false)
        {
            DictionaryURI = dictionaryURI;
            if (serialize)
            {
                SerializeService.Serialize(Path.Combine(Directory.GetCurrentDirectory(), k_extern_data_folder, k_config_file), DictionaryURI);
            }
        }
        public void OnFinish(WizardViewModel wizardViewModel)
        {
            Serialize(wizardViewModel);
        }

        /// <summary>
        /// Each wizard property set is mapped one by one, keeping the wizard's order.
        /// </summary>
        public ClassData GetClassData(WizardViewModel wizardViewModel)
        {
            ClassData classData = new ClassData();
            classData.Name = wizardViewModel.ClassName;
            classData.Uri = wizardViewModel.Uri;
            classData.PropertySets = new List<PropertySet>();

            foreach (var pset in wizardViewModel.PropertySets)
            {
                classData.PropertySets.Add(MapperService.Map(pset));
            }
            return classData;
        }
    }

}
