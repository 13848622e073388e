using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Service;
using Quaneno.QCode.Wpf.ViewModel.DirectKey.NY4;
using Quaneno.QCode.Wpf.ViewModel.IOState;
using Quaneno.QCode.Wpf.ViewModel.Option.Reset;
using Quaneno.QCode.Wpf.ViewModel.VoiceFile;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// The Q-Code editor's section dialogs and Find/Replace through the view models their windows
    /// bind (internal types, reached by name). WPF does not run here, so the window's part is the
    /// value its control hands the view model: the Reset dialog's mode list carries the numbers
    /// 1-4 as item tags.
    /// </summary>
    public class QCodeSectionDialogTests
    {
        static Type Wpf(string name) => typeof(IoPinManager).Assembly.GetType("Quaneno.QCode.Wpf." + name, true);

        static string View(string path, [System.Runtime.CompilerServices.CallerFilePath] string test = "") =>
            File.ReadAllText(Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(test)), "076_QuanenoQCodeWpf/src/View", path));

        /// <summary>
        /// Each binding of the window resolves on one of the types (the dialog's view model, its rows).
        /// </summary>
        static void AssertBound(string xaml, params string[] types) =>
            Assert.All(QCodeEditorWindowTests.BindingPaths(xaml), p => Assert.True(types.Any(t => QCodeEditorWindowTests.Resolves("Quaneno.QCode.Wpf." + t, p)), p));

        /// <summary>The project of a script, as the editor's parse makes it.</summary>
        static Quaneno.QCode.Core.Project.IProject Project(string script) =>
            new Quaneno.QCode.Project.DefaultProject(Quaneno.QCode.ParserService.Parse(Path.Combine(Path.GetTempPath(), "test.qc"), script).ParseInfo);

        [Fact]
        public void ResetDialogChoiceBecomesTheResetStatementsOfTheOptionSection()
        {
            // As NY4ResetCommand makes it: the project's pins and its [Option] Reset text.
            new ChipService().CreateChipBody("NY4B105A", out var body);
            object vm = Activator.CreateInstance(Wpf("ViewModel.Option.Reset.NY4ResetViewModel"), new IoPinManager(body));
            object Get(string name) => vm.GetType().GetProperty(name).GetValue(vm);
            void Set(string name, object value) => vm.GetType().GetProperty(name).SetValue(vm, value);
            Set("Reset", "P:W");
            Assert.Equal(true, Get("Enabled"));
            Assert.Equal(2, Get("Mode"));

            // The window: the mode item tagged 4 (Floating) and the last pin of its list; OK.
            var pin = ((System.Collections.Generic.IEnumerable<IoPin>)Get("Pins")).LastOrDefault();
            Set("Mode", 4);
            Set("Pin", pin);
            Assert.Equal("Floating", Get("Reset"));
            Assert.Same(pin, Get("Pin"));
        }

        [Fact]
        public void FindPatternUsedLastIsFirstInTheHistory()
        {
            // What the Find/Replace view model's Find Next hands the manager before searching.
            var manager = Wpf("Editor.SearchAndReplace.SearchAndReplaceManager").GetProperty("FindPattern");
            manager.SetValue(null, "Play");
            manager.SetValue(null, "Stop");
            manager.SetValue(null, "Play");
            var history = Quaneno.QCode.ApplicationSetting.FindPatterns;
            Assert.Equal(new[] { "Play", "Stop" }, history.Cast<string>().Take(2));
            Assert.Equal(1, history.Cast<string>().Count(p => p == "Play"));
        }

        [Fact]
        public void VoiceFileDialogsBindTheirRowsAndTheirCommandsEditTheFileList()
        {
            const string option = "ViewModel.VoiceFile.OptionAudioFileCollectionViewModel", row = "ViewModel.VoiceFile.OptionAudioFileViewModel";
            foreach (var chip in new[] { "NY4", "NY5", "NY6", "NY7" })
                AssertBound(View("VoiceFile/" + chip + "QCodeFileWindow.xaml"), option, row);
            // The NY5 window serves the IxbeZo dialog too.
            AssertBound(View("VoiceFile/NY5QCodeFileWindow.xaml"), "ViewModel.VoiceFile.IxbeZo.IxbeZoAudioFileCollectionViewModel", "ViewModel.VoiceFile.IxbeZo.IxbeZoAudioFileViewModel");
            AssertBound(View("VoiceFile/NX1QCodeFileWindow.xaml"), "ViewModel.VoiceFile.NX1.NX1AudioFileCollectionViewModel", "ViewModel.VoiceFile.NX1.NX1AudioFileViewModel");

            string dir = Path.Combine(Path.GetTempPath(), "qcvoice-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                var paths = new[] { "a.wav", "b.wav", "c.wav" }.Select(n => Path.Combine(dir, n)).ToArray();
                foreach (var path in paths) TestWave.Write(path, 8000, new short[] { 0, 100, -100, 0 });
                // The NY4 dialog's rows: the project's file V0 with its encode options.
                var options = new Dictionary<string, object> { [EncodableFile.FACTOR] = VoiceEncodingFactor.Factor4_5, [EncodableFile.SPLIT] = true };
                var vm = new OptionAudioFileCollectionViewModel(new[] { Quaneno.QCode.Core.FileType.Wave, Quaneno.QCode.Core.FileType.V4X }, dir,
                    new[] { QCodeFileFactory.Create("V0", "a.wav", paths[0], options) });

                // Add (the files its open dialog hands it), Remove on the selected row, Up on the last.
                vm.AddFiles(new[] { paths[1], paths[2] });
                vm.SelectedItem = vm.Items[1];
                vm.RemoveCommand.Execute(null);
                vm.Items[1].MoveUpCommand.Execute(null);

                // The rows OK writes back, in order, V0 with the options its arguments are made from.
                Assert.Equal(new[] { "V2", "V0" }, vm.Items.Select(i => i.Label));
                Assert.Equal(new[] { paths[2], paths[0] }, vm.Items.Select(i => i.FileName));
                Assert.Equal(options, vm.Items[1].Options);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void DirectKeyGridsShowTheCellTheirClickStepsAndCountThePins()
        {
            // The cell each click handler steps (by column display index) is the column showing it.
            var ny4 = View("IO/DirectKey/ny4DirectWindow.xaml.cs");
            var order = Regex.Replace(Regex.Match(ny4, @"enum DirectColumns\s*\{(.*?)\};", RegexOptions.Singleline).Groups[1].Value, "///.*", "").Split(',').Select(n => n.Trim()).ToList();
            var ny4Steps = Regex.Matches(ny4, @"case DirectColumns\.(\w+): _direct\.(\w+)\.Next\(\)").Cast<Match>().ToDictionary(m => order.IndexOf(m.Groups[1].Value), m => m.Groups[2].Value);
            var nx1Steps = Regex.Matches(View("IO/DirectKey/nX1DirectWindow.xaml.cs"), @"case (\d+): _direct\.(\w+)\.Next\(\)").Cast<Match>().ToDictionary(m => int.Parse(m.Groups[1].Value), m => m.Groups[2].Value);
            var windows = new[]
            {
                ("ny4DirectWindow.xaml", ny4Steps, "ViewModel.DirectKey.NY4.NY4DirectViewModel"),
                ("nX1DirectWindow.xaml", nx1Steps, "ViewModel.DirectKey.NX1DirectWindowViewModel"),
                ("directWindow_nx1ef.xaml", nx1Steps, "ViewModel.DirectKey.NX1.DirectWindowViewModel_NX1EF"),
            };
            foreach (var (file, steps, model) in windows)
            {
                string xaml = View("IO/DirectKey/" + file);
                var columns = Regex.Matches(xaml, @"<DataGridTextColumn Header=""[^""]*""(?: Binding=""\{Binding ([\w.]+)\}"")?").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
                Assert.True(steps.Count >= 5);
                Assert.All(steps, step => Assert.Equal(step.Value + ".Current", columns[step.Key]));
                AssertBound(xaml, model, "ViewModel.DirectKey.IoDirectViewModel");
            }

            // The NY4 dialog of a project: a click on a pin's direction turns it and the counts follow.
            var vm = NY4DirectViewModel.CreateViewModelCollection(Project("[Option]\nICBody = NY4B105A\nClient = Quaneno\n"));
            vm.SetIOCount();
            int inputs = vm.InputCount;
            var pin = vm.Pins[0];
            bool wasInput = pin.Direct.Current == IOPinUsedType.GpioInput;
            pin.Direct.Next();
            vm.SetIOCount();
            Assert.Equal(inputs + (wasInput ? -1 : 1), vm.InputCount);
            Assert.Equal(vm.Pins.Count - vm.InputCount, vm.OutputCount);
        }

        [Fact]
        public void IOStateDialogBindsBothTablesTheCommandWrites()
        {
            string xaml = View("IOState/IOStateWindow.xaml");
            var paths = Regex.Match(xaml, @"DataContext=""\{Binding Input.PathModel\}"">.*?</TreeView>", RegexOptions.Singleline).Value;
            AssertBound(paths.Replace("{Binding Input.PathModel}", ""), "ViewModel.StateEditor.PathEditorViewModel");
            AssertBound(xaml.Replace(paths, "").Replace("{Binding Input.StateModel}", "").Replace("{Binding Output.StateModel}", ""), "ViewModel.StateEditor.IStateEditor", "ViewModel.IOState.IOStateViewModel", "ViewModel.StateEditor.QCPath");
            foreach (var context in new[] { "Input.PathModel", "Input.StateModel", "Output.StateModel" })
                Assert.True(QCodeEditorWindowTests.Resolves(typeof(IOStateViewModel), context));
            // The tables' view models hold WPF values (grid cells, event arguments) and do not load
            // here; the command writes each table's rows (IOStateCommand.SectionGenerate).
        }

        [Fact]
        public void ResetWindowMessageShowsWhileTheResetIsOffForBothItsViewModels()
        {
            string xaml = View("Option/Reset/NX1ResetWindow.xaml");
            AssertBound(xaml, "ViewModel.Option.Reset.NX1ResetViewModel");
            AssertBound(xaml, "ViewModel.Option.Reset.NX1EFResetViewModel");

            new ChipService().CreateChipBody("NX1", out var body);
            var vm = new NX1ResetViewModel(new IoPinManager(body));
            var raised = new List<string>();
            vm.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            vm.Enabled = false;
            Assert.True(vm.MessageVisible);
            vm.Enabled = true;
            Assert.False(vm.MessageVisible);
            Assert.Contains(nameof(vm.MessageVisible), raised);
        }
    }
}
