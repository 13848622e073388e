using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using Quaneno.Core;
using Quaneno.QFan.Converter;
using Quaneno.QFan.Wpf.Command.Menu;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.ViewModel;
using Quaneno.QFan.Wpf.ViewModel.Menu;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// Q-Fan's build (078 BuildService) as it hands a project to the converter (077): the model
    /// made as CreateModel makes it (chip, name, LEDs, resolution), one mono picture made by the
    /// ConverterFactory as MonoPictureConverter draws it, one sentence with a static action, then
    /// QFanConverter.Convert with the ConvertConfig the build fills in. The converter first asks
    /// for an installed assembler (a portable NYASM folder beside the library, registered here);
    /// the chip kernels it unpacks next are not in the tree, so the run ends there.
    /// </summary>
    [Collection("NYASM portable install")]
    public class QFanTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "qfan-" + Guid.NewGuid().ToString("N"));
        private readonly IDisposable nyasm;

        public QFanTests()
        {
            Directory.CreateDirectory(dir);
            nyasm = PortableNyasm.Install("Version = 2.23\nExecutableName = nyasm.exe\n");
        }

        public void Dispose()
        {
            nyasm.Dispose();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void NY5PlusProjectIsCheckedAndStopsAtTheMissingKernel()
        {
            var chip = MaskRomManager.GetBody(MaskRomId.NY5Q026A) as IMicronMaskRom;
            var model = new QFanModel { ClientName = "ACME", Chip = chip, LedCount = 4, Resolution = 128 };
            model.PinMapping = new MonoPinMapping(new[] { PinId.PA0, PinId.PA1, PinId.PA2, PinId.PA3 });
            model.ColorScheme = ColorScheme.IXBEZO_MONO;
            var factory = new ConverterFactory(model);
            IPicture picture = factory.CreatePicture();
            picture[0, 0] = MonoPictureDot.LIGHT;
            var sentence = new SubActionCollection();
            sentence.Add(factory.CreateStaticAction(picture, 1000));
            model.ActionTable.Add(sentence);
            model.Pictures.Add(picture);
            string source = Path.Combine(dir, "Demo.qfp");

            var config = new ConvertConfig
            {
                GenerateResource = true,
                SourceFileName = source,
                Model = model,
                ToolName = "Q-Fan 3.30"
            };

            // The build shows the exception's message in its error dialog.
            var error = Assert.Throws<MissingManifestResourceException>(() => new QFanConverter().Convert(config));
            Assert.Contains("Quaneno.QFan.Converter.Properties.Resources", error.Message);
            // The IxbeZo steps before the kernel (assembler check, model check, model info that
            // numbers the pictures, old results) have run; no result was written.
            Assert.Equal(ChipFamily.IxbeZo, model.ChipFamily);
            Assert.Equal(1, picture.Id);
            Assert.False(File.Exists(Path.ChangeExtension(source, ".bin")));
        }
    }

    /// <summary>
    /// What the converter (077) writes for a chip's kernel from the model the build hands it.
    /// </summary>
    public class QFanConverterOutputTests
    {
        [Fact]
        public void Nx1PictureDataCarriesTheLastBitOfEveryLedString()
        {
            // Two LED strings as LedStringPinConverter maps them: LED 1 on PA0, LED 2 on PA1.
            var mapping = new LedStringPinMapping();
            mapping.Add(PinId.PA0, new[] { 1 });
            mapping.Add(PinId.PA1, new[] { 2 });
            var picture = new ColorPicture { Id = 1, Resolution = 128, LedCount = 2 };
            picture[127, 1] = new ColorPictureDot { B = 255 };
            var config = new Quaneno.QFan.Converter.NX1.ConvertSteps.Converters.Nx1PictureDataConvertConfig(mapping)
            {
                Resolution = 128,
                Direction = RotationDirection.CLOCKWISE,
                LedValueMapping = new Quaneno.QFan.Converter.Services.impl.NX1NullColorLedMapping(),
                BrightnessPercent = 100,
                LEDType = ColorLEDType.R_G_B,
            };

            byte[] data = new Quaneno.QFan.Converter.NX1.ConvertSteps.Converters.Nx1PictureDataConverter().Convert(picture, config);

            // 128 columns of 24 bits on each string, the strings' bits taken in turn from bit 0 up:
            // PA1's blue of the last column is bits 1, 3, 5 and 7 of the last two bytes.
            Assert.Equal(128 * 24 * 2 / 8, data.Length);
            Assert.Equal(new byte[] { 0, 0xAA, 0xAA }, data.Skip(data.Length - 3));
            Assert.All(data.Take(data.Length - 2), b => Assert.Equal(0, b));
        }

        [Fact]
        public void NY8ActionTableGivesEachSentenceItsOwnLabelsAndLoop()
        {
            // An NY8A054E project (QFanConverter's own NY8 converter) of two sentences, the second
            // one looping.
            var chip = MaskRomManager.GetBody(MaskRomId.NY8A054E) as IMicronMaskRom;
            var model = new QFanModel { ClientName = "ACME", Chip = chip, LedCount = 4, Resolution = 128 };
            model.ColorScheme = ColorScheme.IXBEZO_MONO;
            var factory = new ConverterFactory(model);
            IPicture picture = factory.CreatePicture();
            picture.Id = 1;
            model.Pictures.Add(picture);
            foreach (var durations in new[] { new[] { 1000, 500 }, new[] { 2000, 300 } })
            {
                var sentence = new SubActionCollection { Loop = model.ActionTable.Count == 1 };
                foreach (int duration in durations)
                {
                    sentence.Add(factory.CreateStaticAction(picture, duration));
                }
                model.ActionTable.Add(sentence);
            }

            string asm = new Quaneno.QFan.Converter.NY8.ConvertSteps.Converters.NY8ActionConverter().Convert(model);

            // The assembler refuses a label defined twice.
            var labels = Regex.Matches(asm, @"^(\w+):", RegexOptions.Multiline).Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            Assert.Equal(labels.Distinct(), labels);
            // The second sentence loops back to its own first step (2000 ms, 20 ticks of 100 ms).
            string target = Regex.Match(asm, @"DW\t\(\(Mid\((\w+)\)").Groups[1].Value;
            string loopStart = asm.Substring(asm.IndexOf(target + ":", StringComparison.Ordinal));
            Assert.Equal("0x0014", Regex.Match(loopStart, @"DW\t0x\w+, (0x\w+)").Groups[1].Value);
        }
    }

    /// <summary>
    /// Jobs of Q-Fan's window that run without WPF: New's chip, the History list, and the menu's
    /// Recent Files, Language and Engineer Mode items through the menu view model the window binds.
    /// </summary>
    public class QFanWindowTests
    {
        /// <summary>The binding paths QFanWindow gives its menu (from the window's DataContext, MainViewModel, or a recent-file item).</summary>
        static List<string> MenuBindings([System.Runtime.CompilerServices.CallerFilePath] string test = "") =>
            Regex.Matches(File.ReadAllText(Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(test)), "078_QuanenoQFanWpf/src/View/QFanWindow.cs")),
                @"(?:SetBinding\([\w.]+, |new Binding\(|CreateCheck\(""[^""]*"", )""([\w.]+)""").Cast<Match>().Select(m => m.Groups[1].Value).ToList();

        [Fact]
        public void RecentFilesMenuListsTheExistingFilesEachWithItsOpenCommand()
        {
            Assert.Contains("Menu.RecentFiles", MenuBindings());
            Assert.True(QCodeEditorWindowTests.Resolves(typeof(MainViewModel), "Menu.RecentFiles"));
            Assert.True(QCodeEditorWindowTests.Resolves(typeof(RecentFileViewModel), "Header"));
            Assert.True(QCodeEditorWindowTests.Resolves(typeof(RecentFileViewModel), "OpenCommand"));

            var recent = new RecentFileService();
            var menu = new QFanMenuViewModel(new DataService(), new BuildService(), recent);
            var raised = new List<string>();
            menu.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            string project = Path.GetTempFileName();
            try
            {
                // Open and Save put the file first in the list; a file gone from the disk is left out.
                recent.InsertRecentFile(project + ".gone");
                recent.InsertRecentFile(project);
                Assert.Contains("RecentFiles", raised);
                var item = Assert.Single(menu.RecentFiles);
                Assert.Equal(Path.GetFileName(project), item.Header);
                // The item's command opens its own file (FileCommand_Open.Open, which loads the project
                // behind WPF's progress dialog).
                Assert.Equal(project, Assert.IsType<FileCommand_RecentFile>(item.OpenCommand).FileName);
                Assert.True(item.OpenCommand.CanExecute(null));
            }
            finally
            {
                File.Delete(project);
            }
        }

        [Fact]
        public void LanguageItemsSwitchTheCultureAsARadioGroup()
        {
            var menu = new QFanMenuViewModel(new DataService(), new BuildService(), new RecentFileService());
            foreach (var path in new[] { "Menu.EnUS", "Menu.ZhTW", "Menu.ZhCN" })
            {
                Assert.Contains(path, MenuBindings());
                Assert.True(QCodeEditorWindowTests.Resolves(typeof(MainViewModel), path));
            }
            var culture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                menu.ZhCN = true;
                Assert.Equal("zh-CN", Thread.CurrentThread.CurrentUICulture.Name);
                Assert.Equal("zh_CN", Quaneno.QFan.Wpf.Properties.Settings.Default.Culture);
                Assert.False(menu.EnUS);
                // Unticking the ticked item keeps the language.
                menu.ZhCN = false;
                Assert.True(menu.ZhCN);
            }
            finally
            {
                menu.EnUS = true;
                Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void EngineerModeIsRefusedByTheLocker()
        {
            var builder = new BuildService();
            var menu = new QFanMenuViewModel(new DataService(), builder, new RecentFileService());
            menu.EngineerModeCommand.Execute(null);
            Assert.False(menu.Engineer);
            Assert.False(builder.Engineer);
            // Outside engineer mode the build keeps its fixed speed.
            Assert.Equal(3500, builder.RPM);
        }

        [Fact]
        public void UserAssemblyCanBeTickedBeforeAProjectIsLoaded()
        {
            // The window shows the option panel before File > New or Open has loaded a project.
            var path = new ViewModel_ExrernalPath(new DataService());
            path.Enable_External_Path = true;
            path.External_Path = "user.asm";
            Assert.True(path.Enable_External_Path);
            Assert.Equal("user.asm", path.External_Path);
        }

        [Fact]
        public void SentenceCanBeInsertedBeforeTheLastOne()
        {
            var actions = new ActionService();
            var changes = 0;
            actions.Changed += changed => changes++;
            var last = new Sentence(null);
            actions.AddSentence(last);
            // SentenceTableViewModel.InsertCommand inserts before the selected sentence, here the only (so last) one.
            var inserted = new Sentence(null);
            Assert.True(actions.InsertSentence(0, inserted));
            Assert.Equal(new[] { inserted, last }, actions.Sentences);
            Assert.Equal(2, changes);
        }

        [Fact]
        public void NewMakesItsProjectOnAKnownChip()
        {
            // FileCommand_New makes its project on this chip.
            var chip = new ChipBody(MaskRomId.Rom64k);
            Assert.Equal(ChipFamily.NY4A, chip.Family);
            Assert.Equal(65536, chip.RomSize);
            Assert.Equal(7, chip.MaxLEDCount);
        }

        [Fact]
        public void HistoryListIsAResourceOfTheLibrary()
        {
            // HelpService.ShowHistory: pack://application:,,,/Quaneno;component/078_QuanenoQFanWpf/src/Service/Help/History.xml
            var library = typeof(ChipBody).Assembly;
            using (var reader = new ResourceReader(library.GetManifestResourceStream("Quaneno.g.resources")))
            {
                foreach (DictionaryEntry entry in reader)
                {
                    if ((string)entry.Key == "078_quanenoqfanwpf/src/service/help/history.xml")
                    {
                        var doc = new XmlDocument();
                        doc.Load((Stream)entry.Value);
                        Assert.Equal("history_list", doc.DocumentElement.Name);
                        // RevisionHistoryWpf.LoadHistory inserts the contact elements after the
                        // list's first child.
                        Assert.NotNull(doc.DocumentElement.FirstChild);
                        Assert.Empty(doc.DocumentElement.GetElementsByTagName("history_item"));
                        return;
                    }
                }
            }
            Assert.Fail("History.xml is not in Quaneno.g.resources");
        }
    }
}