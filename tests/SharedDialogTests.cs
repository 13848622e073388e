using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Quaneno.Gui.Wpf.Core;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.File;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Option;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// The shared dialogs of 056 that the programs' jobs open (the SPI encoder's LED strip settings,
    /// hex editor and encode algorithm mapping; the Q-Code editor's PWM-IO dialogs), each through
    /// the view model its view binds. WPF does not run here: each binding of the view is resolved
    /// on the view model's types, and where these load the job's own code runs.
    /// </summary>
    public class SharedDialogTests
    {
        static readonly System.Reflection.Assembly Library = typeof(ByteProvider).Assembly;
        const string Gui = "056_QuanenoGuiWpf/src/";

        static string Root([System.Runtime.CompilerServices.CallerFilePath] string file = "") => Path.GetDirectoryName(Path.GetDirectoryName(file));

        static string View(string path) => File.ReadAllText(Path.Combine(Root(), Gui + path));

        /// <summary>Each binding of the view resolves on one of the types (the view model, its rows).</summary>
        static void AssertBound(string view, params string[] types) =>
            Assert.All(QCodeEditorWindowTests.BindingPaths(View(view)), p => Assert.True(types.Any(t => Resolves(Library.GetType(t, true), p)), view + ": " + p));

        /// <summary>
        /// Resolves a path ("A.B", "Commands[New].Title") member by member; a type that names WPF
        /// types does not load here, so its steps are looked up among the members the sources of
        /// 056 and the SPI encoder declare.
        /// </summary>
        static bool Resolves(Type type, string path)
        {
            var steps = path.Split('.');
            for (int i = 0; i < steps.Length; i++)
            {
                try
                {
                    var property = type.GetProperty(steps[i].Split('[')[0]);
                    if (property == null) return false;
                    type = steps[i].Contains("[") ? property.PropertyType.GetProperty("Item").PropertyType : property.PropertyType;
                }
                catch (Exception e) when (e is TypeLoadException || e is FileNotFoundException)
                {
                    return steps.Skip(i).All(step => Declared.Value.Contains(step.Split('[')[0]));
                }
            }
            return true;
        }

        static readonly Lazy<HashSet<string>> Declared = new Lazy<HashSet<string>>(() => new HashSet<string>(
            new[] { Gui, "088_QuanenoSpiEncoder/src/" }.SelectMany(part => Directory.GetFiles(Path.Combine(Root(), part), "*.cs", SearchOption.AllDirectories))
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"public\s+(?:virtual\s+|override\s+|abstract\s+)?[\w.<>,\[\] ]+?\s+(\w+)\s*(?:\{|=>)").Cast<Match>())
                .Select(m => m.Groups[1].Value)));

        static IEnumerable<XElement> Combo(string view, string binding) =>
            XDocument.Parse(View(view)).Descendants().Single(e => e.Name.LocalName == "ComboBox" && e.Attributes().Any(a => a.Value == "{Binding " + binding + "}")).Elements();

        [Fact]
        public void LedStripSettingsPanelsBindTheModelsTheEncodersOkWritesToTheProject()
        {
            // The SPI encoder's LED strip settings show the OptionControl over its LEDStripSettingsViewModel.
            const string led = "Quaneno.Gui.Wpf.Dialog.LEDStrip.";
            AssertBound("Dialog/LEDStrip/OptionControl.xaml", led + "OptionModel");
            foreach (var panel in new[] { "SingleString", "SyncPlay", "ScrollingText", "POVPendulum" })
                AssertBound("Dialog/LEDStrip/" + panel + "Control.xaml", led + (panel == "SingleString" ? "SingleStringModel" : panel + "Model"), led + "CSVSectionModel");

            // The scrolling text's type index, as OK converts it to the project's matrix format.
            var convert = Library.GetType("Quaneno.SpiEncoder.Gui.LEDStripSettingsViewModel+ActionEncodingMatrixFormatConverter", true)
                .GetMethod("Convert", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(int) }, null);
            var sizes = Combo("Dialog/LEDStrip/ScrollingTextControl.xaml", "SelectedIndex_Type").Select((item, index) =>
                (string)item.Attribute("Content") == ((Quaneno.Action.MatrixFormat)convert.Invoke(null, new object[] { index }) & ~Quaneno.Action.MatrixFormat.Normal).ToString().TrimStart('_'));
            Assert.Equal(new[] { true, true, true, true }, sizes);
        }

        [Fact]
        public void HexEditorOfAUserDefinedSectionEditsPadsAndSavesItsFile()
        {
            foreach (var view in new[] { "HexEditorWindow.xaml", "HexEditorToolBarPanel.xaml", "HexEditorUserControl.xaml", "HexEditorPaddingForm.xaml", "HexEditorClearForm.xaml" })
                AssertBound(view, "Quaneno.Gui.Wpf.Core.ByteProvider");

            // The provider's constructor builds its WPF command table; the file service is what the
            // encoder's open needs of it.
            var provider = (ByteProvider)FormatterServices.GetUninitializedObject(typeof(ByteProvider));
            typeof(ByteProvider).GetField("<OpenFileService>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(provider, Activator.CreateInstance(Library.GetType("Quaneno.Gui.Wpf.Core.DefaultOpenFileService", true)));
            var path = Path.Combine(Path.GetTempPath(), "hexedit-" + Guid.NewGuid().ToString("N") + ".bin");
            File.WriteAllBytes(path, new byte[] { 1, 2, 3, 4, 5 });

            // UserDefinedSection_HexEditorCommand opens the section's file; a typed byte at the caret.
            provider.OpenFile(path);
            provider.Position = 1;
            provider.WriteByte(0xAA);
            // The Padding dialog's fields, taken as its OK takes them.
            var padding = new HexEditorPaddingViewModel { Length = "8", DefaultValue = "0xFF" };
            Assert.True(Quaneno.Core.StringUtils.TryParseInteger(padding.Length, out int length, 1024));
            Assert.True(Quaneno.Core.StringUtils.TryParseInteger(padding.DefaultValue, out int value, 1024));
            provider.Padding(length, (byte)value);
            // Closing asks to keep the changes, and Yes saves them to the file.
            Assert.True((bool)typeof(ByteProvider).GetMethod("IsSave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(provider, null));
            Assert.True((bool)typeof(ByteProvider).GetMethod("Save", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(provider, new object[] { true, "" }));
            Assert.Equal(new byte[] { 1, 0xAA, 3, 4, 5, 0xFF, 0xFF, 0xFF }, File.ReadAllBytes(path));
        }

        [Fact]
        public void EncodeAlgorithmMappingWindowBindsItsRowsAndOkCancel()
        {
            // Opened by the SPI encoder's build and the Q-Code editor's melody databases.
            AssertBound("EncodeAlgorithmMappingWindow.xaml", "Quaneno.Gui.Wpf.EncodeAlgorithmMappingViewModel");
        }

        [Fact]
        public void PwmIoConfigureOffersTheRatesItsOptionModelHoldsForTheCodeGeneration()
        {
            const string view = "Dialog/PWMIO/View/IxbeZo/Option/OptionControl.xaml";
            AssertBound(view, typeof(OptionModel).FullName);
            // Each choice the view offers is what the Configure command then writes into the section.
            var option = new OptionModel();
            foreach (var (index, rate) in new[] { ("PB_Frame_Rate", "HW_PWMIO_PB_Frame_Rate"), ("PD_Frame_Rate", "HW_PWMIO_PD_Frame_Rate"), ("FreshRateIndex", "FreshRate") })
            {
                foreach (var (item, i) in Combo(view, index).Select((item, i) => (item, i)))
                {
                    typeof(OptionModel).GetProperty(index).SetValue(option, i);
                    Assert.Equal(float.Parse((string)item.Attribute("Content"), System.Globalization.CultureInfo.InvariantCulture), typeof(OptionModel).GetProperty(rate).GetValue(option));
                }
            }
            foreach (var item in Combo(view, "SW_PWMIO_Frame_Rate"))
            {
                option.SW_PWMIO_Frame_Rate = int.Parse(item.Value);
                Assert.Equal(int.Parse(item.Value), option.SW_PWMIO_Frame_Rate);
            }
            Assert.Equal(new[] { "HW", "Compact" }, Combo(view, "Mode").Select(item => Quaneno.Util.EnumEx.GetDescription((Enum)Enum.Parse(typeof(PWMMode), ((string)item.Attribute("Member")).Split('.')[1]))));
        }

        [Fact]
        public void PwmIoFilesWindowRemovesTheSelectedRowsAndHandsBackTheRest()
        {
            const string view = "Dialog/PWMIO/View/IxbeZo/File/PioFileWindow.xaml";
            AssertBound(view, typeof(VioFileViewModel).FullName, typeof(FileModel).FullName);
            // PWMIOCommand_IxbeZo_File fills the list from the section; the grid's rows hand their selection to the files.
            var files = new VioFileViewModel();
            files.Add("PIO0", "a.vio");
            files.Add("PIO1", "b.vio");
            Assert.Contains(@"<Setter Property=""IsSelected"" Value=""{Binding IsSelected, Mode=TwoWay}"" />", View(view));
            ((FileModel)files.Items[0]).IsSelected = true;
            files.DeleteFileCommand.Execute(null);
            Assert.Equal(new[] { "PIO1:b.vio" }, files.Select(file => file.Label + ":" + file.FileName));
        }

        [Fact]
        public void PwmIoMultiSignalTabBindsItsTreeGridAndCommands()
        {
            // The PWM-IO and IxbeZo action dialogs show it over their MultisignalViewModel.
            const string ixbezo = "Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.";
            AssertBound("Dialog/PWMIO/View/IxbeZo/Signal/Multi/MultiSignalControl.xaml",
                ixbezo + "Signal.Multi.MultisignalViewModel", ixbezo + "Signal.Multi.GridViewModel", ixbezo + "Cell.HeaderCell", ixbezo + "Signal.Multi.PinCell",
                ixbezo + "Cell.LabelCell", ixbezo + "Signal.Multi.PWMSignalCell", ixbezo + "TreeItem.FileNodeViewModel");
        }

        [Fact]
        public void HexEditorPastesClipboardBytesThatCarryNoLengthHeader()
        {
            // A stream format another program put on the clipboard: six plain bytes, no 4-byte header.
            var provider = (ByteProvider)FormatterServices.GetUninitializedObject(typeof(ByteProvider));
            provider.Load(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });
            typeof(ByteProvider).GetMethod("Paste", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(provider, new object[] { new MemoryStream(new byte[] { 0x10, 0x20, 0x30, 0x40, 0x50, 0x60 }), false });
            Assert.Equal(new byte[] { 0x10, 0x20, 0x30, 0x40, 0x50, 0x60, 7, 8 }, provider.Read().Item2);
        }

        class PioFile : IPIOFile
        {
            public IList<string> Signals { get; set; }
        }

        /// <summary>The signal tree's check of a grid cell's file label and signal, as the cell colours it.</summary>
        static bool TreeContains(string label, IPIOFile pio, string signal)
        {
            var tree = new Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.TreeItem.PWMSignalTreeViewModel();
            tree.GetType().GetMethod("AddFile", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tree, new object[] { label, pio });
            return (bool)tree.GetType().GetMethod("Contains", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tree, new object[] { label, signal });
        }

        [Fact]
        public void PwmIoSignalTreeFindsAFileByItsLiteralLabel()
        {
            Assert.True(TreeContains("Song(1)", new PioFile { Signals = new List<string> { "S0" } }, "S0"));
        }

        [Fact]
        public void PwmIoSignalTreeAnswersForAFileWithoutSignals()
        {
            Assert.False(TreeContains("PIO0", new PioFile(), "S0"));
        }

        [Fact]
        public void PwmIoFileNodeFindsASignalByItsLiteralName()
        {
            var node = new Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.TreeItem.FileNodeViewModel { PIO = new PioFile { Signals = new List<string> { "Ch[1]" } } };
            Assert.True(node.ContainsSignal("Ch[1]"));
            Assert.False(node.ContainsSignal("Ch1"));
        }
    }
}
