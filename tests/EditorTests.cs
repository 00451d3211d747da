/*
 * Drives the main and wizard view models end to end and checks the files, lists and states they
 * produce. Helpers make a project in a fresh temp folder, open an IfcWall wizard with the chosen
 * sets and build its tree; the tests then act on that. Tests that need ExternData run through
 * InWorkingDirectory, which restores the working directory afterwards. Tests in the same xUnit
 * collection are not run in parallel.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RaldaDor.bsDDConnectAPI.Domain;
using RaldaDor.bsDDEditorApplication.Entities;
using RaldaDor.bsDDEditorApplication.Services;
using RaldaDor.bsDDEditorApplication.Utils;
using RaldaDor.bsDDEditorApplication.ViewModels;
using RaldaDor.bsDDEditorDomain.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;
using Filter = RaldaDor.bsDDEditorApplication.ViewModels.WizardViewModel.Filter;

namespace RaldaDor.bsDDEditor.Tests
{
    /// <summary>
    /// A test for each of the editor's jobs, in their order, then the rules they rest on. The view
    /// models are joined as the console start joins them, against the stand-in service.
    /// </summary>
    [Collection("Editor")]
    public class EditorTests
    {
        /// <summary>
        /// Dictionary URI for every project. The assertions expect class and property URIs in the
        /// answers to begin with it.
        /// </summary>
        const string Dictionary = "https://identifier.buildingsmart.org/uri/buildingsmart/ifc/4.3";

        // The window's part of a new project: the folders and the marked project file.
        private static MainViewModel NewProject()
        {
            var main = new MainViewModel();
            main.SetConfiguration(Dictionary);
            // Each call makes a new temp folder, so tests never see each other's project files.
            // The project path is that folder joined with the name.
            main.OnNewProject(Directory.CreateTempSubdirectory("bsDDEditorTests").FullName, "Tower");
            Directory.CreateDirectory(Path.Combine(main.PrjLocationPath, main.PsetFolder));
            Directory.CreateDirectory(Path.Combine(main.PrjLocationPath, main.QsetFolder));
            // The project file must hold PrjFileContent exactly, because opening refuses a file
            // with anything appended.
            File.WriteAllText(Path.Combine(main.PrjLocationPath, "Tower." + main.PrjFileExtension), main.PrjFileContent);
            return main;
        }

        /// <summary>
        /// Fetches IfcWall, opens a new wizard with the filter, adds the given sets and builds the
        /// tree. Execute is called without CanExecute, so with no sets an empty list goes straight
        /// to the command's action.
        /// </summary>
        private static async Task<WizardViewModel> NewWizard(MainViewModel main, Filter filter, params string[] sets)
        {
            await main.NewEntityAsync("IfcWall");
            WizardViewModel wizard = main.GetNewWizardViewModel(filter);
            wizard.AddProperySetCommand.Execute(sets.ToList());
            wizard.OnProperties();
            return wizard;
        }

        private static PropertyUI Find(WizardViewModel wizard, string name)
        {
            // Single throws when the name is absent or appears in more than one set, so a test
            // using Find fails at once in either case.
            return wizard.PropertySets.SelectMany(e => e.Properties).Single(e => e.Name == name);
        }

        private static async Task Load(WizardViewModel wizard)
        {
            // Execute returns nothing to await, so the helper polls LoadingPropertiesInfo every 20
            // ms until it drops.
            wizard.LoadPropertiesDataCommand.Execute(null);
            while (wizard.LoadingPropertiesInfo)
                await Task.Delay(20);
        }

        private static void InWorkingDirectory(Action<string> test)
        {
            // Saved so that the finally below can put it back. Otherwise a failing assertion would
            // leave later tests running in the temp folder.
            string before = Directory.GetCurrentDirectory();
            string dir = Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(Path.Combine(dir, "ExternData"));
            // The class list is written, but no config.json, so the first start keeps the URI
            // passed to the constructor.
            File.WriteAllText(Path.Combine(dir, "ExternData", "clss.json"), "[\"IfcSlab\", \"IfcWall\"]");
            Directory.SetCurrentDirectory(dir);
            try { test(dir); }
            finally { Directory.SetCurrentDirectory(before); }
        }

        [Fact]
        public void Start_ReadsClassListAndDictionary_MissingConfigKeepsUri_MissingListThrows()
        {
            InWorkingDirectory(dir =>
            {
                // The constructor's argument is the URI kept when no configuration file is found.
                var main = new MainViewModel("kept");
                main.Initialize();
                Assert.Equal(new[] { "IfcSlab", "IfcWall" }, main.ClassNames);
                Assert.Equal("kept", main.DictionaryURI);

                // The configuration holds the URI as a JSON string, hence the quotes around it.
                File.WriteAllText(Path.Combine(dir, "ExternData", "config.json"), "\"" + Dictionary + "\"");
                main.Initialize();
                Assert.Equal(Dictionary, main.DictionaryURI);

                File.Delete(Path.Combine(dir, "ExternData", "clss.json"));
                // Without the class list, Initialize throws instead of starting with an empty
                // list.
                Assert.Throws<FileNotFoundException>(() => new MainViewModel().Initialize());
            });
        }

        [Fact]
        public void DictionarySetting_SavedIsReadByNextStart_UnsavedIsNot()
        {
            InWorkingDirectory(dir =>
            {
                // Only the call with true writes the configuration. The unsaved call changes its
                // own instance alone, so the next start reads the saved value.
                new MainViewModel().SetConfiguration("http://saved", true);
                new MainViewModel().SetConfiguration("http://unsaved");
                var next = new MainViewModel();
                next.Initialize();
                Assert.Equal("http://saved", next.DictionaryURI);
            });
        }

        [Fact]
        public void NewProject_SetsPathAndEditState()
        {
            var main = new MainViewModel();
            // The location is relative and nothing exists on disk. Only the resulting state is
            // checked, and the path is the location joined with the name.
            main.OnNewProject("projects", "Tower");
            Assert.Equal(Path.Combine("projects", "Tower"), main.PrjLocationPath);
            Assert.Equal("Tower", main.PrjName);
            Assert.Equal(main.EditPrjAppState, main.CurrentAppState);
        }

        [Fact]
        public void OpenProject_ListsSetFilesSortedByName_WrongMarkerThrows()
        {
            string prjPath = NewProject().PrjLocationPath;
            // Mixes both folders, names out of order, and a .txt file that the list must skip.
            foreach (string file in new[] { "PropertySets/IfcWall.pset", "QuantitySets/IfcDoor.qset", "PropertySets/IfcSlab.pset", "PropertySets/notes.txt" })
                File.WriteAllText(Path.Combine(prjPath, file), "{}");

            var main = new MainViewModel();
            main.OnOpenProject(Path.Combine(prjPath, "Tower.bsj"));
            // Sorted by name across both folders whatever the kind, so IfcDoor from QuantitySets
            // comes before the two Pset files.
            Assert.Equal(new[] { "IfcDoor", "IfcSlab", "IfcWall" }, main.EntityInfos.Select(e => e.Name));
            Assert.Equal(new[] { "Qto", "Pset", "Pset" }, main.EntityInfos.Select(e => e.DisplayType));
            // The shortened path stays under 47 characters and ends with the file name and its
            // extension.
            Assert.All(main.EntityInfos, e => Assert.True(e.EllipsisFilePath.Length < 47 && e.EllipsisFilePath.EndsWith(e.Name + e.Type)));
            Assert.Equal("Tower", main.PrjName);
            Assert.Equal(main.EditPrjAppState, main.CurrentAppState);

            // One trailing newline is enough to fail the marker check.
            File.AppendAllText(Path.Combine(prjPath, "Tower.bsj"), "\n");
            Assert.Throws<FileLoadException>(() => new MainViewModel().OnOpenProject(Path.Combine(prjPath, "Tower.bsj")));
        }

        [Fact]
        public async Task NewEntity_OffersTheClassSetsByFilter_FailedFetchLeavesNoClass()
        {
            var main = NewProject();
            await main.NewEntityAsync("IfcWall");
            // The filter goes by set name: Pset keeps the Pset_ sets, Qto keeps the Qto_ sets, and
            // All keeps both.
            Assert.Equal(new[] { "Pset_WallCommon", "Qto_WallBaseQuantities" }, main.GetNewWizardViewModel(Filter.All).PropertySetNames);
            Assert.Equal(new[] { "Pset_WallCommon" }, main.GetNewWizardViewModel(Filter.Pset).PropertySetNames);
            WizardViewModel qto = main.GetNewWizardViewModel(Filter.Qto);
            Assert.Equal(new[] { "Qto_WallBaseQuantities" }, qto.PropertySetNames);
            Assert.Equal("IfcWall", qto.ClassName);
            Assert.Equal(Dictionary + "/class/IfcWall", qto.Uri);

            // The service's error answer for an unknown class comes out as HttpRequestException.
            // The loading flag must still end, and no wizard can be made from the failed fetch.
            await Assert.ThrowsAsync<HttpRequestException>(() => main.NewEntityAsync("IfcUnknown"));
            Assert.False(main.LoadingClassInfo);
            Assert.ThrowsAny<Exception>(() => main.GetNewWizardViewModel(Filter.All));
        }

        [Fact]
        public async Task ChooseSets_MovesSelectionBothWaysSorted_EmptySelectionCannotExecute()
        {
            WizardViewModel wizard = await NewWizard(NewProject(), Filter.All);
            // An empty list and null both report that they cannot execute, so nothing moves when
            // nothing is selected.
            Assert.False(wizard.AddProperySetCommand.CanExecute(new List<string>()));
            Assert.False(wizard.RemoveProperySetCommand.CanExecute(null));

            // Names go in out of order and come back sorted on the chosen side. The reverse move
            // sorts the available side the same way.
            wizard.AddProperySetCommand.Execute(new List<string> { "Qto_WallBaseQuantities", "Pset_WallCommon" });
            Assert.Empty(wizard.PropertySetNames);
            Assert.Equal(new[] { "Pset_WallCommon", "Qto_WallBaseQuantities" }, wizard.PropertySetNamesAdded);

            wizard.RemoveProperySetCommand.Execute(new List<string> { "Qto_WallBaseQuantities", "Pset_WallCommon" });
            Assert.Equal(new[] { "Pset_WallCommon", "Qto_WallBaseQuantities" }, wizard.PropertySetNames);
            Assert.Empty(wizard.PropertySetNamesAdded);
        }

        [Fact]
        public async Task PropertyTree_BuildsTickedPropertiesAndAnswersTheTreeCommands()
        {
            WizardViewModel wizard = await NewWizard(NewProject(), Filter.All, "Pset_WallCommon");
            // The root text is the class name, the count of sets in the tree, then "Property
            // Sets"; one set gives "IfcWall 1 Property Sets".
            Assert.Equal("IfcWall 1 Property Sets", wizard.RootTreeText);
            Assert.Equal(new[] { "IsExternal", "LoadBearing", "FireRating", "Status" }, wizard.PropertySets[0].Properties.Select(e => e.Name));
            // A newly built set starts with every property ticked.
            Assert.All(wizard.PropertySets[0].Properties, e => Assert.True(e.Selected));
            PropertyUI status = Find(wizard, "Status");
            // Status carries the data type, value kind and a URI under the dictionary, and its
            // allowed values come in the service's order.
            Assert.Equal(("String", "Single", Dictionary + "/prop/Status"), (status.DataType.Name, status.PropertyValueKind, status.Uri));
            Assert.StartsWith("Status of the element", status.Definition);
            Assert.Equal(new[] { "NEW", "EXISTING", "DEMOLISH", "TEMPORARY" }, status.AvailableValues.Select(e => e.Name));

            wizard.UnselectAllCommand.Execute(null);
            Assert.All(wizard.PropertySets[0].Properties, e => Assert.False(e.Selected));
            wizard.SelectAllCommand.Execute(null);
            Assert.All(wizard.PropertySets[0].Properties, e => Assert.True(e.Selected));

            // Each tree's commands act on that tree alone. Collapsing tree 1 leaves tree 2 alone,
            // and expanding tree 2 opens every level down to the allowed values.
            wizard.CollapseAllTree_1Command.Execute(null);
            wizard.ExpandAllTree_2Command.Execute(null);
            Assert.False(wizard.PropertySets[0].IsExpandedTree_1);
            Assert.True(status.IsExpanded && status.Types[0].IsExpanded && status.AvailableValues.All(e => e.IsExpanded));
            wizard.ExpandAllTree_1Command.Execute(null);
            // Collapsing tree 2 closes every level again, from the set down to the values.
            wizard.CollapseAllTree_2Command.Execute(null);
            Assert.True(wizard.PropertySets[0].IsExpandedTree_1);
            Assert.False(wizard.PropertySets[0].IsExpandedTree_2 || status.IsExpanded || status.Types[0].IsExpanded || status.AvailableValues[0].IsExpanded);

            // Only a property becomes the current item; selecting a set clears it to null rather
            // than keeping the last property.
            wizard.ChangeSelectionCommand.Execute(status);
            Assert.Same(status, wizard.CurrentTreeSelectedItem);
            wizard.ChangeSelectionCommand.Execute(wizard.PropertySets[0]);
            Assert.Null(wizard.CurrentTreeSelectedItem);
        }

        [Fact]
        public async Task PropertyTree_KeepsBuiltSetsAndDropsUnchosenOnes()
        {
            WizardViewModel wizard = await NewWizard(NewProject(), Filter.All, "Pset_WallCommon");
            // Rebuilding after a set is added keeps the untick on the set already built. Removing
            // a set and rebuilding drops it from the tree.
            Find(wizard, "Status").Selected = false;
            wizard.AddProperySetCommand.Execute(new List<string> { "Qto_WallBaseQuantities" });
            wizard.OnProperties();
            Assert.False(Find(wizard, "Status").Selected);
            wizard.RemoveProperySetCommand.Execute(new List<string> { "Pset_WallCommon" });
            wizard.OnProperties();
            Assert.Equal(new[] { "Qto_WallBaseQuantities" }, wizard.PropertySets.Select(e => e.Name));
        }

        [Fact]
        public async Task LoadDetails_FetchesTickedPropertiesWithProgress_FailedRequestEndsLoading()
        {
            WizardViewModel wizard = await NewWizard(NewProject(), Filter.All, "Pset_WallCommon");
            // With FireRating unticked, three properties are left to fetch, so progress goes 33%,
            // 66%, 100%, then the empty text that ends the load. 66% for two of three shows the
            // percentage is cut off, not rounded.
            Find(wizard, "FireRating").Selected = false;
            var progress = new List<string>();
            wizard.PropertyChanged += (_, e) => { if (e.PropertyName == "ProcessTextProgress") progress.Add(wizard.ProcessTextProgress); };

            await Load(wizard);
            Assert.Equal(new[] { "33%", "66%", "100%", "" }, progress);
            Assert.StartsWith("Status of the element", Find(wizard, "Status").Description);
            // Unticked properties are not fetched. AnyPropertyInfoToLoad turns false once every
            // ticked property is loaded.
            Assert.False(Find(wizard, "FireRating").DataExtLoaded);
            Assert.False(wizard.AnyPropertyInfoToLoad);

            Find(wizard, "FireRating").Selected = true;
            // A URI the service does not hold makes this property's request fail.
            Find(wizard, "FireRating").Uri = Dictionary + "/prop/Unknown";
            // The failure comes out of OnLoadPropertiesInfoAsync, yet loading is marked ended and
            // FireRating still counts as to load, so a later load can fetch it.
            await Assert.ThrowsAsync<HttpRequestException>(() => wizard.OnLoadPropertiesInfoAsync());
            Assert.False(wizard.LoadingPropertiesInfo);
            Assert.True(wizard.AnyPropertyInfoToLoad);
        }

        [Fact]
        public async Task LoadDetails_StopEndsAfterTheRequestUnderWay_NextLoadGoesOn()
        {
            WizardViewModel wizard = await NewWizard(NewProject(), Filter.All, "Pset_WallCommon");
            // Stop is pressed as loading starts: the first request still completes, then loading ends.
            System.ComponentModel.PropertyChangedEventHandler stop = null;
            // The handler removes itself, so stop runs just once, on the first change the load
            // raises.
            stop = (_, e) => { wizard.TerminateCommand.Execute(null); wizard.PropertyChanged -= stop; };
            wizard.PropertyChanged += stop;
            await Load(wizard);
            // Exactly one property has its details: the request under way finished before stop
            // took effect.
            Assert.Equal(1, wizard.PropertySets[0].Properties.Count(e => e.DataExtLoaded));
            Assert.True(wizard.AnyPropertyInfoToLoad);

            // A second load picks up the properties still without details and finishes them all.
            await Load(wizard);
            Assert.False(wizard.AnyPropertyInfoToLoad);
        }

        [Fact]
        public async Task Finish_WritesTickedPropertiesPerKind_AndAddsOrRefreshesTheRow()
        {
            var main = NewProject();
            WizardViewModel wizard = await NewWizard(main, Filter.All, "Pset_WallCommon", "Qto_WallBaseQuantities");
            // With no files yet, AskConfirm is false. Finishing writes one file for each kind of
            // chosen set.
            Find(wizard, "FireRating").Selected = false;
            Assert.False(main.AskConfirm(wizard));
            main.OnFinish(wizard);

            string psetPath = Path.Combine(main.PrjLocationPath, "PropertySets", "IfcWall.pset");
            JObject pset = JObject.Parse(File.ReadAllText(psetPath));
            Assert.Equal(("IfcWall", Dictionary + "/class/IfcWall"), ((string)pset["ClassName"], (string)pset["ClassUri"]));
            Assert.Equal("Pset_WallCommon", (string)pset["PropertySets"].Single()["Name"]);
            // Only ticked properties are written, in tree order, with allowed values by name. The
            // file is indented JSON, hence the newline followed by two spaces.
            Assert.Equal(new[] { "IsExternal", "LoadBearing", "Status" }, pset["PropertySets"][0]["Properties"].Select(e => (string)e["Name"]));
            Assert.Equal("NEW", (string)pset["PropertySets"][0]["Properties"][2]["AvailableValues"][0]["Name"]);
            Assert.Contains("\n  ", File.ReadAllText(psetPath));
            JObject qset = JObject.Parse(File.ReadAllText(Path.Combine(main.PrjLocationPath, "QuantitySets", "IfcWall.qset")));
            Assert.Equal("Qto_WallBaseQuantities", (string)qset["PropertySets"].Single()["Name"]);
            // Both files become rows, the Pset file first.
            Assert.Equal(new[] { "Pset", "Qto" }, main.EntityInfos.Select(e => e.DisplayType));

            // Finishing again asks to confirm because the files now exist. The rows are refreshed,
            // not doubled, and the update time is read back from the file, which the MinValue set
            // beforehand proves.
            Assert.True(main.AskConfirm(wizard));
            main.EntityInfos[0].UpdateTime = DateTime.MinValue;
            main.OnFinish(wizard);
            Assert.Equal(2, main.EntityInfos.Count);
            Assert.Equal(File.GetLastWriteTime(psetPath), main.EntityInfos[0].UpdateTime);
        }

        [Fact]
        public async Task AskConfirm_AsksOnlyForTheKindThatExists()
        {
            var main = NewProject();
            // Only the Pset file exists, so a wizard with just a Qto set needs no confirmation,
            // while one that also chooses Pset_WallCommon does.
            main.OnFinish(await NewWizard(main, Filter.All, "Pset_WallCommon"));
            Assert.False(main.AskConfirm(await NewWizard(main, Filter.All, "Qto_WallBaseQuantities")));
            Assert.True(main.AskConfirm(await NewWizard(main, Filter.All, "Qto_WallBaseQuantities", "Pset_WallCommon")));
        }

        [Fact]
        public async Task OpenEntity_ChoosesTheFileSetsAndTicksOnlyItsProperties_FinishOverwrites()
        {
            var main = NewProject();
            WizardViewModel wizard = await NewWizard(main, Filter.All, "Pset_WallCommon");
            Find(wizard, "FireRating").Selected = false;
            main.OnFinish(wizard);

            // Opening the saved file puts its set on the chosen side. A Pset file is offered only
            // Pset sets, and the class's one Pset set is already chosen, so nothing is left
            // available.
            main.SelectedEntity = main.EntityInfos.Single();
            await main.OpenEntityAsync();
            WizardViewModel opened = main.GetOpenWizardViewModel();
            Assert.Empty(opened.PropertySetNames);
            Assert.Equal(new[] { "Pset_WallCommon" }, opened.PropertySetNamesAdded);
            opened.OnProperties();
            // Ticks come from the file: FireRating was not saved and is unticked, while the saved
            // properties are ticked.
            Assert.False(Find(opened, "FireRating").Selected);
            Assert.True(Find(opened, "Status").Selected);

            Find(opened, "Status").Selected = false;
            // Editing an existing file asks to confirm. Finishing overwrites that same file and
            // adds no row.
            Assert.True(main.AskConfirm(opened));
            main.OnFinish(opened);
            string saved = File.ReadAllText(main.SelectedEntity.FilePath);
            Assert.DoesNotContain("Status", saved);
            Assert.Single(main.EntityInfos);
        }

        [Fact]
        public void OpenWizard_OffersOnlyTheFileKind_CaseInsensitive_NewWizardFilterIsCaseSensitive()
        {
            // Built from JSON without the service; Newtonsoft accepts the unquoted names and
            // single quotes used here.
            var classInfo = JsonConvert.DeserializeObject<IfcClassInfo>(
                "{ code: 'IfcWall', classProperties: [ { name: 'A', propertySet: 'pset_lower' }, { name: 'B', propertySet: 'Pset_Upper' }, { name: 'C', propertySet: 'Qto_Q' } ] }");
            var file = new ClassToJson { PropertySets = new[] { new PropertySetToJson { Name = "Pset_Upper", Properties = new PropertyToJson[0] } } };
            // Opened as kind "pset", the wizard offers sets named pset in any case and no Qto set.
            // A new wizard with the Pset filter matches case, so it offers Pset_Upper and not
            // pset_lower.
            var opened = new WizardViewModel(Dictionary, classInfo, new OpenEntityInfo(file, "pset"));
            Assert.Equal(new[] { "pset_lower" }, opened.PropertySetNames);
            Assert.Equal(new[] { "Pset_Upper" }, opened.PropertySetNamesAdded);
            Assert.Equal(new[] { "Pset_Upper" }, new WizardViewModel(Dictionary, classInfo, Filter.Pset).PropertySetNames);
        }

        [Fact]
        public async Task DeleteEntity_RemovesFileAndRow()
        {
            var main = NewProject();
            main.OnFinish(await NewWizard(main, Filter.All, "Pset_WallCommon"));
            // The path is taken before deletion, because the row goes away with the file.
            string path = main.EntityInfos.Single().FilePath;
            main.SelectedEntity = main.EntityInfos.Single();
            main.OnDeleteEntity();
            Assert.False(File.Exists(path));
            Assert.Empty(main.EntityInfos);
            // The selection is cleared along with the row.
            Assert.Null(main.SelectedEntity);
        }

        [Fact]
        public async Task BackHome_ClearsTheListAndReturnsHome()
        {
            var main = NewProject();
            main.OnFinish(await NewWizard(main, Filter.All, "Pset_WallCommon"));
            // ExitCommand empties the file list and returns to the home state.
            main.ExitCommand.Execute(null);
            Assert.Empty(main.EntityInfos);
            Assert.Equal(main.HomeAppState, main.CurrentAppState);
        }

        [Fact]
        public void Mapper_KeepsTickedPropertiesAndAllowedValueNames_PrefixIsCaseSensitive()
        {
            var values = new List<PropertyAvailableValueUI> { new PropertyAvailableValueUI("NEW", "new") };
            // The seventh argument false leaves Dropped unticked. Kept uses the default, and the
            // mapping keeps it as ticked.
            var set = new PropertySetUI("Pset_A", new List<PropertyUI>
            {
                new PropertyUI("Kept", "String", "Single", "u1", "d1", values),
                new PropertyUI("Dropped", "String", "Single", "u2", "d2", values, false),
            });
            // The second set has no properties and a lower-case name, and only Pset_A survives the
            // Properties mode.
            var classData = new ClassData { Name = "IfcWall", PropertySets = new List<PropertySet> { MapperService.Map(set), new PropertySet("pset_b", new List<Property>()) } };

            ClassToJson json = MapperService.Map(classData, MapperService.ClassToJsonMode.Properties);
            Assert.Equal("Pset_A", json.PropertySets.Single().Name);
            Assert.Equal("Kept", json.PropertySets[0].Properties.Single().Name);
            Assert.Equal("NEW", json.PropertySets[0].Properties[0].AvailableValues.Single().Name);
            // Quantities mode keeps none of these sets, so the result reports no property sets.
            Assert.False(MapperService.Map(classData, MapperService.ClassToJsonMode.Quantities).HasPropertySets());
        }

        [Fact]
        public void SerializeService_MissingFileThrows()
        {
            // Deserializing a file that does not exist throws FileNotFoundException rather than
            // returning null.
            Assert.Throws<FileNotFoundException>(() => SerializeService.Deserialize<ClassToJson>(Path.Combine(Path.GetTempPath(), "missing.pset")));
        }

        [Fact]
        public void EllipsisString_ShortensMiddleSegments()
        {
            // A path within the limit comes back unchanged. The 46-character path is cut to its
            // first segment, "..." and the file name, 22 characters. When even that is too long,
            // only the 29-character file name is left, which still exceeds the limit of 20.
            Assert.Equal("a/b/c", "a/b/c".EllipsisString(50, '/'));
            Assert.Equal("/home/.../IfcWall.pset", "/home/projects/tower/PropertySets/IfcWall.pset".EllipsisString(30, '/'));
            Assert.Equal("IfcWallWithAVeryLongName.pset", "/x/IfcWallWithAVeryLongName.pset".EllipsisString(20, '/'));
        }

        [Fact]
        public void DisplayType_NamesOnlyTheTwoExactExtensions()
        {
            // Only the exact lower-case .pset and .qset map to Pset and Qto. Upper case and any
            // other extension give an empty name.
            Assert.Equal(new[] { "Pset", "Qto", "", "" }, new[] { ".pset", ".qset", ".PSET", ".txt" }
                .Select(e => new EntityInfoUI(DateTime.Now, DateTime.Now, "n", "f", e).DisplayType));
        }
    }
}
