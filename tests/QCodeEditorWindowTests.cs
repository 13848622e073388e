using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Service;
using Quaneno.QCode.Wpf.Command;
using Quaneno.QCode.Wpf.Service.Template;
using Quaneno.QCode.Wpf.ViewModel.Menu;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// The Q-Code editor's main window jobs without WPF: the menu the window's XAML binds, the list
    /// bar and highlighting the chip of an opened file loads (read from the library's WPF resources
    /// under the pack paths the view models ask for), the section dialog a list-bar item runs, and
    /// the template File > New writes.
    /// </summary>
    public class QCodeEditorWindowTests
    {
        static readonly System.Reflection.Assembly Library = typeof(ChipService).Assembly;
        const string Part = "076_QuanenoQCodeWpf/src/";

        static Stream PackResource(string path)
        {
            using (var set = new ResourceSet(Library.GetManifestResourceStream("Quaneno.g.resources")))
            {
                var stream = (Stream)set.GetObject(path.ToLowerInvariant());
                var copy = new MemoryStream();
                stream.CopyTo(copy);
                copy.Position = 0;
                return copy;
            }
        }

        static string Root([System.Runtime.CompilerServices.CallerFilePath] string file = "") => Path.GetDirectoryName(Path.GetDirectoryName(file));

        [Fact]
        public void EveryMenuItemOfTheWindowReachesACommandOfTheMenuViewModel()
        {
            string xaml = File.ReadAllText(Path.Combine(Root(), Part + "View/MainWindow.xaml"));
            var paths = Regex.Matches(xaml, @"Command=""\{Binding Menu\.(\w+)\}""").Cast<Match>().Select(m => m.Groups[1].Value).Distinct().ToList();
            Assert.Contains("BuildCommand", paths);
            Assert.All(paths, p => Assert.True(typeof(System.Windows.Input.ICommand).IsAssignableFrom(typeof(MenuViewModel).GetProperty(p)?.PropertyType), p));
        }

        [Fact]
        public void OpenedFileChipFindsItsListBarAndHighlighting()
        {
            Assert.True(new ChipService().CreateChipBody("NY4B105A", out ChipBody body));
            var sections = XDocument.Load(PackResource(Part + "ViewModel/ListBar/Resource/" + body.Template.ListBar + ".xml")).Root.Elements();
            Assert.Equal("Option", (string)sections.First().Attribute("Text"));
            IHighlightingDefinition highlighting = HighlightingLoader.Load(new XmlTextReader(PackResource(Part + "Editor/Highlighting/" + body.Template.Highlight + ".xshd")), HighlightingManager.Instance);
            Assert.Equal("NY4", highlighting.Name);
        }

        [Fact]
        public void ListBarItemsCreateTheirSectionCommands()
        {
            // As ListBarViewModel does: the entry's Command under Quaneno.QCode.Wpf.Command.
            foreach (var list in new[] { "NY4", "NY5", "IxbeZo", "NY6", "NY7", "NY9T", "NX1", "NX1EF" })
            {
                foreach (var entry in XDocument.Load(PackResource(Part + "ViewModel/ListBar/Resource/" + list + ".xml")).Root.Descendants())
                {
                    var type = Library.GetType("Quaneno.QCode.Wpf.Command." + (string)entry.Attribute("Command"));
                    Assert.IsAssignableFrom<SectionCommandBase>(Activator.CreateInstance(type));
                }
            }
        }

        /// <summary>
        /// Resolves a binding path ("A.B", "Options[FACTOR].C") member by member from a type; false
        /// when a step names no public property. A type holding WPF values does not load here
        /// (no WPF on Mono): its steps are then looked up by name among the part's property
        /// declarations.
        /// </summary>
        internal static bool Resolves(Type type, string path)
        {
            var steps = path.Split('.');
            for (int i = 0; i < steps.Length; i++)
            {
                var name = steps[i].Split('[')[0];
                try
                {
                    var property = type.GetProperty(name) ?? type.GetInterfaces().Select(t => t.GetProperty(name)).FirstOrDefault(p => p != null);
                    if (property == null) return false;
                    type = property.PropertyType;
                    if (steps[i].Contains("[")) type = type.GetProperty("Item").PropertyType;
                }
                catch (Exception e) when (e is TypeLoadException || e is FileNotFoundException)
                {
                    return steps.Skip(i).All(step => Declared.Value.Contains(step.Split('[')[0]));
                }
            }
            return true;
        }

        internal static bool Resolves(string typeName, string path)
        {
            Type type;
            try
            {
                type = Library.GetType(typeName, true);
            }
            catch (Exception e) when (e is TypeLoadException || e is FileNotFoundException)
            {
                return path.Split('.').All(step => Declared.Value.Contains(step.Split('[')[0]));
            }
            return Resolves(type, path);
        }

        static readonly Lazy<System.Collections.Generic.HashSet<string>> Declared = new Lazy<System.Collections.Generic.HashSet<string>>(() =>
            new System.Collections.Generic.HashSet<string>(Directory.GetFiles(Path.Combine(Root(), Part), "*.cs", SearchOption.AllDirectories)
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"public\s+(?:virtual\s+|override\s+)?[\w.<>,\[\] ]+?\s+(\w+)\s*(?:\{|=>)").Cast<Match>())
                .Select(m => m.Groups[1].Value)));

        /// <summary>
        /// The paths of a XAML text's bindings to its data context (not those to an element or
        /// another source).
        /// </summary>
        internal static string[] BindingPaths(string xaml) => Regex.Matches(xaml, @"\{Binding ([^}]*)\}").Cast<Match>()
            .Select(m => m.Groups[1].Value)
            .Where(b => !b.Contains("RelativeSource") && !b.Contains("ElementName") && !b.Contains("Source="))
            .Select(b => b.Split(',')[0].Replace("Path=", "").Trim()).Distinct().ToArray();

        [Fact]
        public void NewHasATemplateForEveryBodyTheChooserListsThatMakesAProjectOfThatBody()
        {
            string examples = Path.Combine(Root(), "076_QuanenoQCodeWpf/examples");
            // The service's own constructor reads the folder of the entry program, which a test run has none of.
            var service = (TemplateService)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(TemplateService));
            var collection = typeof(TemplateService).GetField("<Collection>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance);
            collection.SetValue(service, Activator.CreateInstance(collection.FieldType));
            service.Load(Path.Combine(examples, "examples.xml"));

            // The chooser's chip lists: the series view models of the IC body grid ask ChipService for these tags.
            var tags = Directory.GetFiles(Path.Combine(Root(), Part + "ViewModel/Option/ICBody"), "*.cs")
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"GetBodies\(new string\[\] \{ ""(\w+)"" \}\)").Cast<Match>())
                .Select(m => m.Groups[1].Value).ToArray();
            var bodies = new ChipService().GetBodies(tags).Distinct().ToList();
            Assert.Contains(Quaneno.Core.MaskRomId.NX1, bodies);
            Assert.True(bodies.Count > 50);

            var models = Library.GetType("Quaneno.QCode.Wpf.ViewModel.Template.TemplateModelCollection");
            foreach (var id in bodies)
            {
                // The chip's template panel: its category, whose first template is marked selected
                // (the panel's list binds that mark), is what OK writes from.
                var categories = (IList)typeof(TemplateService).GetMethod("GetTemplates", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, new object[] { id });
                Assert.True(categories?.Count > 0, id.ToString());
                object category = Activator.CreateInstance(models, categories[0]);
                object template = ((IEnumerable)models.GetProperty("Collecition").GetValue(category)).Cast<object>()
                    .Single(t => (bool)t.GetType().GetProperty("IsSelected").GetValue(t));
                object info = template.GetType().GetProperty("Info").GetValue(template);
                string file = Path.Combine(examples, (string)info.GetType().GetProperty("FileName").GetValue(info));

                // As ExportContent and the project load then read it: the new project's chip.
                var parsed = Quaneno.QCode.ParserService.Parse(file, File.ReadAllText(file));
                Assert.Equal(id, new Quaneno.QCode.Project.DefaultProject(parsed.ParseInfo).CurrentChip.ChipType);
            }

            // The template panel binds the selection the view model marks.
            string panel = File.ReadAllText(Path.Combine(Root(), Part + "View/Template/TemplatePanel.xaml"));
            Assert.Contains(@"<Setter Property=""IsSelected"" Value=""{Binding IsSelected, Mode=TwoWay}"" />", panel);
        }

        [Fact]
        public void HistoryBesideTheProgramTakesTheHistoryWindowsLines()
        {
            // HelpService.ShowHistory reads History.xml in the program's folder (the library's).
            var doc = new XmlDocument();
            doc.Load(Path.Combine(Path.GetDirectoryName(new Uri(Library.CodeBase).LocalPath), "History.xml"));
            var navigator = doc.CreateNavigator();
            navigator.MoveToRoot();
            navigator.MoveToFirstChild();
            navigator.MoveToFirstChild();
            navigator.InsertElementAfter(string.Empty, "toolname", string.Empty, "tool");

            Assert.Equal("history_list", doc.DocumentElement.Name);
            Assert.Empty(doc.GetElementsByTagName("history_item"));
        }

        [Fact]
        public void PanesOfTheLocatorArePlacedAndBoundToTheirViewModels()
        {
            string xaml = File.ReadAllText(Path.Combine(Root(), Part + "View/MainWindow.xaml"));
            string code = File.ReadAllText(Path.Combine(Root(), Part + "View/MainWindow.cs"));
            var wpf = "Quaneno.QCode.Wpf.ViewModel.";
            // Each pane MainWindow.cs places shows its locator view model through its template.
            foreach (var pane in new[] { "MemoryInfo", "ResourceInfo", "PinMapping" })
                Assert.Contains($@"Pane(locator.{pane}, ""{pane}Pane"")", code);
            Assert.Contains(@"Pane(locator.WatchWindow, ""WatchPane"")", code);
            // Each template's bindings, on the model (or row) it shows.
            var templates = new (string Key, string[] Types)[]
            {
                ("MemoryInfoPane", new[] { wpf + "MemoryInfoViewModel" }),
                ("MemoryRow", new[] { wpf + "Infoamtion.Chip.MemoryModel" }),
                ("DetailRows", new[] { wpf + "Infoamtion.ROM.DetailMemoryModel" }),
                ("ResourceInfoPane", new[] { wpf + "Infoamtion.ResourceInfoViewModel", wpf + "Infoamtion.IResourceItem" }),
                ("PinMappingPane", new[] { wpf + "PinMappingViewModel", wpf + "PinModel" }),
                ("WatchPane", new[] { wpf + "WatchWindowViewModel", wpf + "WatchItemModel" }),
            };
            foreach (var template in templates)
            {
                var text = Regex.Match(xaml, $@"<DataTemplate x:Key=""{template.Key}"">(.*?)</DataTemplate>", RegexOptions.Singleline).Groups[1].Value;
                Assert.NotEmpty(text);
                Assert.All(BindingPaths(text), p => Assert.True(template.Types.Any(t => Resolves(t, p)), template.Key + ": " + p));
            }
            var status = Regex.Match(xaml, "<StatusBar .*?</StatusBar>", RegexOptions.Singleline).Value;
            Assert.Contains(@"DataContext=""{Binding Status, Source={StaticResource Locator}}""", status);
            Assert.All(BindingPaths(status), p => Assert.True(Resolves(typeof(Quaneno.QCode.Wpf.ViewModel.StatusbarViewModel), p), p));
            // The register tree: its rows are the register model's children of each table the debugger hands over.
            Assert.Contains(@"FindResource(""RegisterItem"")", code);
            var register = Regex.Match(xaml, @"<HierarchicalDataTemplate x:Key=""RegisterItem"".*?</HierarchicalDataTemplate>", RegexOptions.Singleline).Value;
            Assert.All(BindingPaths(register), p => Assert.True(Resolves(wpf + "RegisterItemViewModel", p), p));
        }
    }
}
