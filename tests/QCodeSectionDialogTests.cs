using System;
using System.Linq;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Service;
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
    }
}
