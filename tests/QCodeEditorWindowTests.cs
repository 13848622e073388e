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

        [Fact]
        public void NewTemplateOfAChipIsListedWithItsScript()
        {
            string examples = Path.Combine(Root(), "076_QuanenoQCodeWpf/examples");
            // The service's own constructor reads the folder of the entry program, which a test run has none of.
            var service = (TemplateService)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(TemplateService));
            var collection = typeof(TemplateService).GetField("<Collection>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance);
            collection.SetValue(service, Activator.CreateInstance(collection.FieldType));
            service.Load(Path.Combine(examples, "examples.xml"));
            var template = ((IList)typeof(TemplateService).GetMethod("GetTemplates", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, new object[] { Quaneno.Core.MaskRomId.NY4B105A })).Cast<IEnumerable>().Single().Cast<object>().Single();
            string file = (string)template.GetType().GetProperty("FileName").GetValue(template);
            Assert.Contains("ICBody = NY4B105A", File.ReadAllText(Path.Combine(examples, file)));
        }
    }
}
