using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.BelnoRen.Core;
using Quaneno.Core;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// The NY8 Code Converter (019 start, 022 window, 023 core) as its convert command runs it:
    /// open the source image, choose the source body (the window's body list), take the target the
    /// window picks (the source's recommended body, NY8A051S for a PIC12F508), enter the customer
    /// name, then
    /// CodeConverterProject.Convert(false, null), which writes beside the source.
    /// </summary>
    public class NY8CodeConverterTests : IDisposable
    {
        // 12-bit program words: MOVLW 0; TRIS 6; CLRF 0x10; CALL 8; MOVWF 6; DECFSZ 0x10,1;
        // GOTO 3; SLEEP; BSF 3,0; RETLW 0x55. The second record starts at byte 0x10 (word 8).
        private const string Program =
            ":10000000000C0600700008092600F002030A030035\n" +
            ":040010000305550887\n" +
            ":00000001FF\n";

        private readonly string dir = Path.Combine(Path.GetTempPath(), "ny8cc-" + Guid.NewGuid().ToString("N"));

        public NY8CodeConverterTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private static string Root([System.Runtime.CompilerServices.CallerFilePath] string file = "") => Path.GetDirectoryName(Path.GetDirectoryName(file));

        private string Write(string name, string text)
        {
            var path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        private static CodeConverterProject Open(string path, string sourceBody)
        {
            var project = new CodeConverterProject();
            Assert.True(project.Open(path).Item1);
            project.ChangeIcBody(sourceBody);
            project.TargetIcBody = MaskRomManager.GetBody(MaskRomId.NY8A051S) as IMicronMaskRom;
            project.Client.Value = "ACME";
            return project;
        }

        [Fact]
        public void MicrochipHexIsConvertedToNY8Assembly()
        {
            var project = Open(Write("p.hex", Program), "PIC12F508");

            project.Convert(false, null);

            var asm = File.ReadAllText(Path.Combine(dir, "p-NY", "p.asm"));
            // Words expand (MOVWF to the port keeps the top two bits), so the jumps name the new
            // addresses: CALL 8 lands on word 0x1E, GOTO 3 on word 0x0C.
            Assert.Contains("\tCALL\tL_001E", asm);
            Assert.Contains("L_001E:\n\tBSR\t0x03, 0\n\tRETIA\t0x55", asm.Replace("\r", ""));
            Assert.Contains("L_000C:", asm);
            Assert.Contains("\tIOST\t0x06", asm);
            Assert.Contains("\tDECRSZ\t0x10, 1\n\tGOTO\tL_000C", asm.Replace("\r", ""));
            Assert.True(File.Exists(Path.Combine(dir, "p-NY", "p.cb")));
            Assert.Contains("0908\t\t;CALL 0x008", File.ReadAllText(Path.Combine(dir, "p-NY", "p_source.txt")));
        }

        [Fact]
        public void PanelShowsTheRecommendedBodyByItsName()
        {
            // The constructor builds the menu's WPF images, which do not load under Mono; the panel
            // reads the project. OpenCommand opens the file, then sets the source body it names.
            var viewModel = (Quaneno.BelnoRen.Gui.ViewModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Quaneno.BelnoRen.Gui.ViewModel));
            typeof(Quaneno.BelnoRen.Gui.ViewModel).GetField("<CodeConverterProject>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(viewModel, new CodeConverterProject());
            Assert.True(viewModel.CodeConverterProject.Open(Write("p.hex", Program)).Item1);
            viewModel.IcBody = "PIC12F508";

            // NY8A051S, the recommended body, is NY8A051A's value, whose declared name the target
            // list shows too; ToString gave any name of the value.
            Assert.Equal("NY8A051A", viewModel.RecommendedIc);
        }

        [Fact]
        public void EveryTargetTheWindowOffersOpensItsOptionControlAndConverts()
        {
            var project = Open(Write("p.hex", Program), "PIC12F508");
            // The window's target list (ViewModel.MaskRomIdsChange): the shown bodies of the
            // source's group and the recommended one.
            var offered = BodyConstantService.BodyList(project.BinFile).Where(BodyConstantService.GetMaskRomDisplay)
                .Concat(new[] { project.BinFile.RecommendedIc }).Distinct().ToList();
            // The ids MaskOptionWindowManager.GetNy8UserControl opens a control for.
            var source = File.ReadAllText(Path.Combine(Root(), "053_QuanenoChipsGuiMaskOptionWindows/src/Quaneno/Chips/Gui/Microns/MaskOptionWindowManager.cs"));
            var ny8 = source.Substring(source.IndexOf("GetNy8UserControl(IMicronMaskRom"));
            var controlIds = Regex.Matches(ny8.Substring(0, ny8.IndexOf("default:")), @"case MaskRomId\.(\w+):").Cast<Match>()
                .Select(m => (MaskRomId)Enum.Parse(typeof(MaskRomId), m.Groups[1].Value)).ToList();

            Assert.Equal(6, offered.Count);
            foreach (var id in offered)
            {
                // ConverterCommand opens MaskOptionWindowManager.CreateWindow on the target body.
                var body = MaskRomManager.GetBody(id) as NY8MaskRom;
                Assert.NotNull(body);
                Assert.Equal(ChipFamily.NY8A, body.Family);
                Assert.Contains(body.Id, controlIds);

                project.TargetIcBody = body;
                var folder = Path.Combine(dir, ((int)id).ToString("X"));
                project.Convert(true, Path.Combine(folder, "p.nya"));

                Assert.Contains("\tCALL\tL_001E", File.ReadAllText(Path.Combine(folder, "p.asm")));
                Assert.Equal(ConfigBlockConverter.ConvertTo(body), File.ReadAllBytes(Path.Combine(folder, "p.cb")));
            }
        }

        [Theory]
        [InlineData("HwOptionNy8A050DControl", "HwOptionNy8A050DViewModel")]
        [InlineData("HwOptionNy8A051EControl", "HwOptionNy8A051EViewModel")]
        [InlineData("HwOptionNy8A051_053AControl", "HwOptionNy8ViewModelBase")]
        [InlineData("HwOptionNy8A052EControl", "HwOptionNy8A052EViewModel")]
        [InlineData("HwOptionNy8A053EControl", "HwOptionNy8A053EViewModel")]
        [InlineData("HwOptionNy8A053BDControl", "HwOptionNy8A053BDViewModel")]
        [InlineData("HwOptionNy8A056AControl", "HwOptionNy8A056AViewModel")]
        public void OptionControlOfAnOfferedBodyBindsEachOptionToItsViewModel(string control, string viewModel)
        {
            // Each view the control places takes a view model of the control's view model, and
            // each binding of that view names a member of it.
            const string View = "053_QuanenoChipsGuiMaskOptionWindows/src/HWOptionsNY8/View/";
            var placed = Regex.Matches(File.ReadAllText(Path.Combine(Root(), View + control + ".xaml")), @"<uc:(\w+) x:Name=""\w+"" DataContext=""\{Binding (\w+)\}""").Cast<Match>().ToList();
            Assert.NotEmpty(placed);
            foreach (Match view in placed)
            {
                var part = PropertyType(viewModel, view.Groups[2].Value);
                Assert.True(part != null, view.Groups[2].Value);
                var paths = Regex.Matches(File.ReadAllText(Path.Combine(Root(), View + "UserControls/" + view.Groups[1].Value + ".xaml")), @"\{Binding (\w+)").Cast<Match>().Select(m => m.Groups[1].Value).Where(p => p != "Source").ToList();
                Assert.NotEmpty(paths);
                Assert.All(paths, p => Assert.True(PropertyType(part, p) != null, view.Groups[1].Value + "." + p));
            }
        }

        /// <summary>
        /// The type name of a public property of a view model class or of its bases, read from the
        /// part's sources: the view models hold WPF types, which do not load under Mono.
        /// </summary>
        private static string PropertyType(string type, string property)
        {
            var sources = Directory.GetFiles(Path.Combine(Root(), "053_QuanenoChipsGuiMaskOptionWindows/src"), "*.cs", SearchOption.AllDirectories).Select(File.ReadAllText).ToList();
            while (type != null)
            {
                var files = sources.Where(text => Regex.IsMatch(text, @"\bclass " + type + @"\b")).ToList();
                var match = files.Select(text => Regex.Match(text, @"public (?:override |virtual )?([\w.]+) " + property + @"\s*(?:\{|=>)")).FirstOrDefault(m => m.Success);
                if (match != null) return match.Groups[1].Value.Split('.').Last();
                type = files.Select(text => Regex.Match(text, @"\bclass " + type + @"\s*:\s*([\w.]+)")).Where(m => m.Success).Select(m => m.Groups[1].Value.Split('.').Last()).FirstOrDefault();
            }
            return null;
        }

        [Fact]
        public void SourceWithNoTableForTheTargetWritesNothing()
        {
            // PIC16F54 converts only to the NY8A051A_* bodies its register table lists, so its
            // recommended NY8A056H has no table: the conversion reports it and writes no file.
            var project = Open(Write("p.hex", Program), "PIC16F54");
            project.TargetIcBody = MaskRomManager.GetBody(project.BinFile.RecommendedIc) as IMicronMaskRom;
            Assert.Equal(MaskRomId.NY8A056H, project.TargetIcBody.Id);

            project.Convert(false, null);

            Assert.False(Directory.Exists(Path.Combine(dir, "p-NY")));
        }

        [Theory]
        [InlineData("p.txt", true)]
        [InlineData("missing.hex", false)]
        public void OpenRefusesUnknownTypesAndMissingFiles(string name, bool create)
        {
            var path = create ? Write(name, Program) : Path.Combine(dir, name);

            var result = new CodeConverterProject().Open(path);

            Assert.False(result.Item1);
            Assert.Equal(ErrorCode.E0001, result.Item2);
        }

        [Fact]
        public void MovedCodeJumpsBackToTheWordsAfterTheSkippedInstruction()
        {
            // MOVWF 6; BTFSC 3,0; DECFSZ 6,1; SLEEP; RETLW 0x55. The skipped DECFSZ expands and
            // ends in a bit test, so its moved block jumps back to SLEEP and, skipping, to RETLW.
            var project = Open(Write("d.hex", ":0A00000026000306E602030055087F\n:00000001FF\n"), "PIC12F508");

            project.Convert(false, null);

            var asm = File.ReadAllText(Path.Combine(dir, "d-NY", "d.asm")).Replace("\r", "");
            Assert.Contains("L_0010:\n\tSLEEP\t\nL_0011:\n\tRETIA\t0x55\n", asm);
            Assert.EndsWith("\tLGOTO\tL_0010\n\tLGOTO\tL_0011\n", asm);
        }

        [Fact]
        public void AlphaImageWithInternalRcSystemClockOpens()
        {
            // An AM8EC704X image (1024 words of 0x3FFF), its DEVC tag and its CNFG: system clock
            // code 2 (IRC2, for which Osc has no value) and clock source "And" (bit 6 clear).
            var image = new System.Collections.Generic.List<byte>();
            for (var i = 0; i < 1024; i++) image.AddRange(new byte[] { 0xFF, 0x3F });
            image.AddRange(System.Text.Encoding.ASCII.GetBytes("DEVC"));
            image.AddRange(new byte[] { 0, 0, 0, 3, 0x02, 0x01, 0x05 });
            image.AddRange(System.Text.Encoding.ASCII.GetBytes("CNFG"));
            image.AddRange(new byte[] { 0, 0, 0, 0, 0x82, 0x0E });
            var path = Path.Combine(dir, "a.bin");
            File.WriteAllBytes(path, image.ToArray());

            var project = new CodeConverterProject();

            Assert.True(project.Open(path).Item1);
            Assert.Equal("AM8EC704X", project.BinFile.IcBody);
        }

        [Fact]
        public void CdsWithSettingsButNoBodyEntryOffersTheBodiesOfItsSize()
        {
            // 0x400 words, then the memo: its length field and two settings, no MICRO/MCU entry.
            var memo = System.Text.Encoding.ASCII.GetBytes("CLOCK:1\0WATCHDOG:0\0");
            var image = new System.Collections.Generic.List<byte> { 0x00, 0x04 };
            image.AddRange(new byte[0x800]);
            var length = memo.Length + 2 + image.Count + 4;
            image.AddRange(new byte[] { 0, 0, (byte)(length >> 8), (byte)length });
            image.AddRange(memo);
            var path = Path.Combine(dir, "e.cds");
            File.WriteAllBytes(path, image.ToArray());

            var project = new CodeConverterProject();

            Assert.True(project.Open(path).Item1);
            Assert.NotEmpty(project.BinFile.IcBody);
        }

        [Fact]
        public void HexWithBadChecksumIsNotConverted()
        {
            // The window leaves the body list empty after a read error, so no body is chosen.
            var project = Open(Write("p.hex", Program.Replace("0887", "0888")), string.Empty);

            project.Convert(false, null);

            Assert.Equal(Quaneno.Bin.Core.BinBufferErrorCode.ParseError, project.BinFile.ErrorCode);
            Assert.False(Directory.Exists(Path.Combine(dir, "p-NY")));
        }

        [Fact]
        public void ConvertWritesTheConfigBlockOfTheOptionsChosenInItsWindow()
        {
            var project = Open(Write("p.hex", Program), "PIC12F508");
            var body = (NY8MaskRom)project.TargetIcBody;
            var before = ConfigBlockConverter.ConvertTo(body);
            // OK in the option window (OkCommand) saves its choices into the target body, here the
            // watchdog turned off, before the conversion runs.
            body.Wdt = OptionSwitch.DISABLE;

            project.Convert(false, null);

            var cb = File.ReadAllBytes(Path.Combine(dir, "p-NY", "p.cb"));
            Assert.NotEqual(before, cb);
            Assert.Equal(ConfigBlockConverter.ConvertTo(body), cb);
        }

        [Fact]
        public void ConvertAsWritesBesideTheChosenFile()
        {
            var project = Open(Write("p.hex", Program), "PIC12F508");

            // Convert As hands the file chosen in its save dialog to the convert command.
            project.Convert(true, Path.Combine(dir, "out", "q.nya"));

            Assert.Contains("\tCALL\tL_001E", File.ReadAllText(Path.Combine(dir, "out", "q.asm")));
            Assert.True(File.Exists(Path.Combine(dir, "out", "q.cb")));
            Assert.False(Directory.Exists(Path.Combine(dir, "p-NY")));
        }

        [Fact]
        public void AboutReadsNameVersionAndCopyrightOfTheExe()
        {
            // The About dialog reads these three attributes of the entry assembly, BelnoRen.exe.
            var exe = System.Reflection.Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BelnoRen.exe"));

            var name = (QuanenoProductNameAttribute)exe.GetCustomAttributes(typeof(QuanenoProductNameAttribute), true)[0];
            var version = (QuanenoProductVersionAttribute)exe.GetCustomAttributes(typeof(QuanenoProductVersionAttribute), true)[0];
            var copyright = (QuanenoCopyrightAttribute)exe.GetCustomAttributes(typeof(QuanenoCopyrightAttribute), true)[0];

            Assert.Equal("NY8 Code Converter 3.20", name.ProductName);
            Assert.Equal("3.20.250904", version.Version.BuildVersion);
            Assert.Equal("Copyright (C) 2025 Quaneno", copyright.ToString());
        }
    }
}
