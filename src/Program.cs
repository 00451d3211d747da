// Console start: a stand-in for the editor's WPF window, which is not rebuilt. It creates the view
// models as the window did, reads one command a line from standard input, calls the member the
// window's control called and prints what the window showed. Type "help" for the commands.
using RaldaDor.bsDDEditorApplication.Entities;
using RaldaDor.bsDDEditorApplication.ViewModels;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

// Each command listed here has a case in Run. The wizard commands need a wizard opened by entity
// or edit first.
const string help = "help | classes | dictionary [URI [save]] | new LOCATION NAME | open FILE | files | select N | "
    + "entity CLASS [All|Pset|Qto] | edit | delete | home | quit\n"
    + "wizard: sets | add SET... | remove SET... | properties | tick SET PROPERTY | untick SET PROPERTY | "
    + "all | none | expand 1|2 | collapse 1|2 | info SET PROPERTY | load | stop | finish | cancel";

// The start-up calls stand outside the loop's try. A failure here ends the program, for example
// the FileNotFoundException the tests expect when the class list is absent.
var main = new MainViewModel();
main.Initialize();
// This stays null until entity or edit opens a wizard. Home, cancel and a completed finish set it
// back to null, and Wizard() throws while it is null.
WizardViewModel wizard = null;
// Holds the last detail load started by load. It starts out completed, so awaiting it before the
// first command returns at once.
Task loading = Task.CompletedTask;
Console.WriteLine($"Dictionary: {main.DictionaryURI}");

string line;
// ReadLine gives null at the end of input, which leaves the loop just as quit does.
while ((line = Console.ReadLine()) != null)
{
    // Runs of spaces collapse, so words holds only the non-empty tokens. A blank line gives none
    // and is skipped.
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    // Every command except stop first waits for a running detail load to end, so no command acts
    // on a tree that is still being filled. Stop must not wait, because its job is to end that
    // load. For example, load followed by tick makes tick wait until every ticked property's
    // details are fetched.
    if (words[0] != "stop")
        await LoadingEnded();
    // A failing command prints its message and the loop goes on. Only quit or the end of input
    // leaves the loop.
    try
    {
        if (!await Run(words))
            break;
    }
    catch (Exception ex)
    {
        Console.WriteLine(ex.Message);
    }
}
// A load still running when input ends is awaited, so that its failure, if any, is printed before
// exit.
await LoadingEnded();

// Returns false only for quit. Every other command, unknown ones included, returns true so reading
// goes on.
async Task<bool> Run(string[] w)
{
    switch (w[0])
    {
        case "classes":
            Console.WriteLine(string.Join(Environment.NewLine, main.ClassNames));
            break;
        case "dictionary":
            // Without a URI, the command just prints the current dictionary. With save, the
            // setting is written so that the next start reads it, as a test checks.
            if (w.Length > 1)
                main.SetConfiguration(w[1], w.Length > 2 && w[2] == "save");
            Console.WriteLine(main.DictionaryURI);
            break;
        case "new":
            // The New Project dialog created the folders and the project file.
            main.OnNewProject(Path.GetFullPath(w[1]), w[2]);
            Directory.CreateDirectory(Path.Combine(main.PrjLocationPath, main.PsetFolder));
            Directory.CreateDirectory(Path.Combine(main.PrjLocationPath, main.QsetFolder));
            // The file name is the project name plus the extension the main view model supplies.
            // Opening a project later compares the file's content, and the tests expect even one
            // appended newline to be refused.
            File.WriteAllText(Path.Combine(main.PrjLocationPath, $"{w[2]}.{main.PrjFileExtension}"), main.PrjFileContent);
            Console.WriteLine($"Project {main.PrjName} in {main.PrjLocationPath}");
            break;
        case "open":
            main.OnOpenProject(Path.GetFullPath(w[1]));
            PrintFiles();
            break;
        case "files":
            PrintFiles();
            break;
        case "select":
            // N is 1-based, matching the numbering PrintFiles prints, hence the minus one.
            main.SelectedEntity = main.EntityInfos[int.Parse(w[1]) - 1];
            Console.WriteLine($"Selected {main.SelectedEntity.Name} ({main.SelectedEntity.DisplayType})");
            break;
        case "entity":
            // The class must be fetched before the wizard is built, because GetNewWizardViewModel
            // works from that fetch. The tests expect it to throw after a failed fetch. The filter
            // word is parsed ignoring case, and All is used when none is given.
            await main.NewEntityAsync(w[1]);
            OpenWizard(main.GetNewWizardViewModel(w.Length > 2 ? Enum.Parse<WizardViewModel.Filter>(w[2], true) : WizardViewModel.Filter.All));
            break;
        case "edit":
            // Checked before any call, so that with no row chosen the user gets this message
            // instead of a failure deeper down.
            if (main.SelectedEntity == null)
                throw new InvalidOperationException("Select a file first.");
            await main.OpenEntityAsync();
            OpenWizard(main.GetOpenWizardViewModel());
            break;
        case "delete":
            main.OnDeleteEntity();
            PrintFiles();
            break;
        case "home":
            // Dropping the wizard makes any later wizard command fail with the message from
            // Wizard().
            wizard = null;
            main.ExitCommand.Execute(null);
            Console.WriteLine("Home");
            break;
        case "quit":
            return false;
        case "sets":
            PrintSets();
            break;
        case "add":
        case "remove":
            // Names not on the matching list are dropped: add keeps only available sets and remove
            // keeps only chosen ones. For example, "add Pset_WallCommon Foo" passes just
            // Pset_WallCommon.
            var names = w.Skip(1).Where(n => (w[0] == "add" ? Wizard().PropertySetNames : Wizard().PropertySetNamesAdded).Contains(n)).ToList();
            var command = w[0] == "add" ? Wizard().AddProperySetCommand : Wizard().RemoveProperySetCommand;
            // The commands refuse an empty list, so a line whose names were all filtered out
            // changes nothing. The sets are printed either way.
            if (command.CanExecute(names))
                command.Execute(names);
            PrintSets();
            break;
        case "properties":
            // Rebuilds the tree from the chosen sets. A test shows that it keeps the ticks of sets
            // already built and drops sets no longer chosen.
            Wizard().OnProperties();
            PrintTree();
            break;
        case "tick":
        case "untick":
            // FindProperty throws when the set or the property is not in the tree, so properties
            // must run first.
            FindProperty(w).Selected = w[0] == "tick";
            PrintTree();
            break;
        case "all":
            Wizard().SelectAllCommand.Execute(null);
            PrintTree();
            break;
        case "none":
            Wizard().UnselectAllCommand.Execute(null);
            PrintTree();
            break;
        // Any second word other than 1 picks tree 2, and the same holds for collapse.
        case "expand":
            (w[1] == "1" ? Wizard().ExpandAllTree_1Command : Wizard().ExpandAllTree_2Command).Execute(null);
            PrintTree();
            break;
        case "collapse":
            (w[1] == "1" ? Wizard().CollapseAllTree_1Command : Wizard().CollapseAllTree_2Command).Execute(null);
            PrintTree();
            break;
        case "info":
            // The command makes the property the current tree item, so the details below are read
            // back from CurrentTreeSelectedItem. A test shows that passing a set instead leaves
            // that item null.
            Wizard().ChangeSelectionCommand.Execute(FindProperty(w));
            PropertyUI p = Wizard().CurrentTreeSelectedItem;
            Console.WriteLine($"{p.Name}\n  URI: {p.Uri}\n  Data type: {p.DataType.Name}\n  Value kind: {p.PropertyValueKind}\n"
                + $"  Definition: {p.Definition}\n  Description: {p.Description}\n"
                + $"  Allowed values: {string.Join(", ", p.AvailableValues.Select(v => v.Name))}");
            break;
        case "load":
            // The window's command drops the task; it is kept here to print a failed request.
            loading = Wizard().OnLoadPropertiesInfoAsync();
            break;
        case "stop":
            // Runs without waiting for the load. A test shows that the request already under way
            // still completes before loading ends.
            Wizard().TerminateCommand.Execute(null);
            break;
        case "finish":
            // OnFinal runs before AskConfirm and OnFinish. AskConfirm is true when a file of a
            // kind this wizard writes already exists.
            Wizard().OnFinal();
            if (main.AskConfirm(wizard))
            {
                Console.Write("The file exists. Overwrite it? (y/n) ");
                // Any answer other than y, including the end of input, breaks out before OnFinish.
                // Nothing is written and the wizard stays open, so finish can be run again.
                if (Console.ReadLine()?.Trim() != "y")
                    break;
            }
            main.OnFinish(wizard);
            // After the write, the wizard is dropped and the file list is printed with the new or
            // refreshed row.
            wizard = null;
            PrintFiles();
            break;
        case "cancel":
            wizard = null;
            PrintFiles();
            break;
        case "help":
            Console.WriteLine(help);
            break;
        default:
            Console.WriteLine($"Unknown command {w[0]}: help lists the commands.");
            break;
    }
    return true;
}

WizardViewModel Wizard()
{
    // Single guard for every wizard command. The exception's message is what the loop prints.
    return wizard ?? throw new InvalidOperationException("No wizard is open: use entity or edit.");
}

void OpenWizard(WizardViewModel newWizard)
{
    wizard = newWizard;
    // The handler uses newWizard rather than the wizard field, so it keeps reporting the wizard it
    // was attached to. It prints each non-empty progress text and skips the empty text set when
    // loading ends.
    wizard.PropertyChanged += (_, e) =>
    {
        if (e.PropertyName == nameof(WizardViewModel.ProcessTextProgress) && !string.IsNullOrEmpty(newWizard.ProcessTextProgress))
            Console.WriteLine($"Loading {newWizard.ProcessTextProgress}");
    };
    Console.WriteLine($"Wizard for {wizard.ClassName} ({wizard.Uri})");
    PrintSets();
}

async Task LoadingEnded()
{
    try
    {
        // A completed task returns at once. A faulted load shows its exception here, where it is
        // printed, and loading is then reset so the same failure is not printed twice.
        await loading;
    }
    catch (Exception ex)
    {
        Console.WriteLine(ex.Message);
    }
    loading = Task.CompletedTask;
}

PropertyUI FindProperty(string[] w)
{
    // Matches exact, case-sensitive names in the tree built by properties. The first set and the
    // first property with those names win.
    return Wizard().PropertySets.FirstOrDefault(s => s.Name == w[1])?.Properties.FirstOrDefault(p => p.Name == w[2])
        ?? throw new ArgumentException($"No property {w[2]} in the tree's set {w[1]}: use properties first.");
}

void PrintFiles()
{
    Console.WriteLine($"Project {main.PrjName}: {main.EntityInfos.Count} file(s)");
    int n = 0;
    // Rows are numbered from 1, which is the number select takes.
    foreach (EntityInfoUI e in main.EntityInfos)
        Console.WriteLine($"{++n}. {e.Name}  {e.DisplayType}  {e.UpdateTime:g}  {e.EllipsisFilePath}");
}

void PrintSets()
{
    Console.WriteLine($"Available: {string.Join(", ", Wizard().PropertySetNames)}");
    Console.WriteLine($"Chosen: {string.Join(", ", Wizard().PropertySetNamesAdded)}");
}

void PrintTree()
{
    // Tree 1 ticks the properties; tree 2 shows each one's type and allowed values.
    Console.WriteLine(Wizard().RootTreeText);
    foreach (PropertySetUI set in Wizard().PropertySets)
    {
        // A set collapsed in tree 1 shows only a count, for example "Pset_WallCommon (4 properties
        // hidden)".
        Console.WriteLine($"{set.Name}{(set.IsExpandedTree_1 ? "" : $" ({set.Properties.Count} properties hidden)")}");
        if (set.IsExpandedTree_1)
            foreach (PropertyUI p in set.Properties)
                Console.WriteLine($"  [{(p.Selected ? "x" : " ")}] {p.Name}: {p.DataType.Name}, {p.PropertyValueKind}");
    }
    Console.WriteLine("Details:");
    foreach (PropertySetUI set in Wizard().PropertySets)
    {
        Console.WriteLine($"{set.Name}{(set.IsExpandedTree_2 ? "" : " (hidden)")}");
        // Collapsed levels are walked as empty lists, so a level's children print only when it and
        // every level above it are expanded.
        foreach (PropertyUI p in set.IsExpandedTree_2 ? set.Properties : Enumerable.Empty<PropertyUI>())
        {
            Console.WriteLine($"  {p.Name}: {p.Definition} {p.Description}{(p.IsExpanded ? "" : " (hidden)")}");
            foreach (PropertyTypeUI type in p.IsExpanded ? p.Types : Enumerable.Empty<PropertyTypeUI>())
            {
                // A type with no allowed values is never marked hidden, since nothing under it
                // would show.
                Console.WriteLine($"    {type.Name}{(type.IsExpanded || type.AvailableValues.Count == 0 ? "" : " (hidden)")}");
                foreach (PropertyAvailableValueUI v in type.IsExpanded ? type.AvailableValues : Enumerable.Empty<PropertyAvailableValueUI>())
                    Console.WriteLine($"      {v.Name}: {v.Description}");
            }
        }
    }
}
