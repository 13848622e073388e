/*
 * Tests that bin files written by the tools here read back, render as a check list report and keep
 * their chunk and option values through a write and read, plus tests of the report's rule maps.
 * The first class builds real bins with the assembler and linker runners or the SPI encoder
 * compiler, then passes each to BinFileManager.Read and HtmlManager.GenerateHtml. Its smaller
 * tests serialize one chunk or option object into a MemoryStream and parse it back. The second
 * class drives rule maps and rules with FakePin and FakeBin, which answer options from
 * dictionaries and return null for any option that is not set. A map is initialised through NewMap
 * before it is indexed by DP.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Bin;
using Quaneno.Bin.Html;
using Quaneno.Core;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// Bin files that the tools here write (the linker's NY4 bin, the SPI encoder compiler's SPI image) are read
    /// back by 050's BinFileManager, and 051's HtmlManager writes the check list report from them.
    /// It shares the SPI encoder tests' collection: both redirect Console.Error around the compiler's Main.
    /// </summary>
    [Collection("SPI encoder compiler")]
    public class BinFileTests
    {
        /// <summary>
        /// Runs assembler, then linker, then reader, then report, then two in-place chunk rewrites;
        /// each step needs the file the one before it wrote.
        /// </summary>
        [Fact]
        public void LinkerBinIsReadAndReported()
        {
            // A GUID in "N" format (32 hex digits, no hyphens) gives each run its own directory,
            // so repeated or parallel runs do not share files.
            var dir = Path.Combine(Path.GetTempPath(), "bintest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var src = Path.Combine(dir, "t.asm");
            // The smallest program with a label: one instruction and a jump back to start.
            File.WriteAllText(src, "start:\n\tMVLA\t5\n\tJMP\tstart\n");
            var obj = Path.Combine(dir, "t.o");
            var bin = Path.Combine(dir, "out.bin");
            // The linker runs only on the object this step writes, so a nonzero exit stops the
            // test here.
            Assert.Equal(0, new Quaneno.Assembly.Cmd.Runner(new NullWriter()).Run(new[] { "-p", "NY4B105A", "-o", obj, src }));
            // The linker gets the base name "out"; the bin that is read below is expected at
            // out.bin.
            Assert.Equal(0, new Quaneno.Linker.Lib.Runner(new NullWriter()).Run(new[] { "-p", "NY4B105A", "-B", "-o", Path.Combine(dir, "out"), obj }));

            // The read reports failure through IsReadOk and BinFileErrorCode, which the next
            // assertion checks.
            var result = BinFileManager.Read(bin);

            // The error code is the assertion message, so a failed read shows why.
            Assert.True(result.IsReadOk, result.BinFileErrorCode.ToString());
            // Part NY4B105A is expected to map to series NY4BA.
            Assert.Equal(ChipSeries.NY4BA, result.BinFile.Chip.ChipSeries);
            Assert.Equal(MaskRomId.NY4B105A, result.BinFile.Chip.MaskPN);
            // The application name stored in the bin is the assembler's tool name.
            Assert.Equal("NYASM", result.BinFile.ApplicationName);

            var html = Path.Combine(dir, "out.htm");
            // GenerateHtml returns false when it cannot build the report; the heading is expected
            // to carry the mask part name.
            Assert.True(HtmlManager.GenerateHtml(bin, html));
            Assert.Contains("<h1>NY4B105A Check List</h1>", File.ReadAllText(html));

            // Bins carry one tool-version limit chunk per tool, all under one chunk id. Putting two limits into a
            // bin that has one already, in place (input and output the same path), replaces the old chunk by the two.
            Func<string, string, QuanenoRiffToolVersionLimitInfo> limit = (tool, build) =>
                new QuanenoRiffToolVersionLimitInfo { ToolName = tool, Version = new ProductVersion("1", "0", build, "0") };
            // The first change gives the bin one NYASM limit.
            Assert.True(BinFileManager.ExternalChunkChange(bin, bin, new List<IExternalRiffSerializable> { limit("NYASM", "1") }));
            // The second change passes two limits. The count of 2 checked below, not 3, shows that
            // the earlier chunk was replaced.
            Assert.True(BinFileManager.ExternalChunkChange(bin, bin, new List<IExternalRiffSerializable> { limit("NYASM", "2"), limit("Q-Writer", "3") }));
            // Reading again checks that the rewritten bin is still a valid bin file.
            Assert.True(BinFileManager.Read(bin).IsReadOk);
            // The using block closes the stream before Directory.Delete, which can fail on a file
            // that is still open.
            using (var stream = File.OpenRead(bin))
            {
                // Chunks is keyed by the four-character chunk id; each entry lists every chunk
                // with that id.
                Assert.Equal(2, RiffFileManager.ReadHeader(stream).Chunks["xtvl"].Count);
            }
            // Runs only when every assertion above passes, so a failed run leaves its directory
            // behind.
            Directory.Delete(dir, true);
        }

        [Fact]
        public void SpiEncoderImageIsReadAndReported()
        {
            // The directory, project template and compiler entry come from SpiEncoderTests, so
            // this test runs the same compiler setup as those tests.
            var dir = SpiEncoderTests.NewDir();
            var project = Path.Combine(dir, "tiny.spiprj");
            // The template takes the directory as its first argument; the second is left empty.
            File.WriteAllText(project, string.Format(SpiEncoderTests.Project, dir, ""));
            // The compiler must exit with 0 before its image is looked for.
            Assert.Equal(0, SpiEncoderTests.RunCompiler(out var error, project));
            // The image is named after the project, tiny, with "_SPI.bin" added.
            var bin = Path.Combine(dir, "tiny_SPI.bin");

            var result = BinFileManager.Read(bin);

            Assert.True(result.IsReadOk, result.BinFileErrorCode.ToString());
            // An SPI image is checked by chip family, not by series or mask part.
            Assert.Equal(ChipFamily.SPI, result.BinFile.Chip.ChipFamily);
            Assert.Equal("SPI_Encoder", result.BinFile.ApplicationName);

            var html = Path.Combine(dir, "tiny.htm");
            Assert.True(HtmlManager.GenerateHtml(bin, html));
            // The SPI report heading carries no part name, unlike the NY4 report.
            Assert.Contains("<h1>SPI Flash Check List</h1>", File.ReadAllText(html));
            Directory.Delete(dir, true);
        }

        // A Q-Speech option block keeps a test mode output pin whose code needs five bits (PE0 is 16).
        [Fact]
        public void QSpeechTestModeOutputPinKeepsItsFifthBit()
        {
            var info = new Quaneno.Bin.Core.QuanenoRiffNY4QSpeechInfo(ChipSeries.NY4BB);
            info.Option.TestMode_OutputPin.Value = Quaneno.Bin.Core.Options.PinType.PE0;

            // GenerateDatas turns the option block into data, and MicronsQSpeechOption for the
            // same series parses that data back into options keyed by OptionItem.
            var options = new Quaneno.Bin.Core.MicronsQSpeechOption(ChipSeries.NY4BB).GetOption(info.Option.GenerateDatas());

            // The parsed value is cast to Option<PinType> to read its Value.
            Assert.Equal(Quaneno.Bin.Core.Options.PinType.PE0, ((Quaneno.Bin.Core.Option<Quaneno.Bin.Core.Options.PinType>)options[Quaneno.Bin.Core.OptionItem.QSpeech_TestModeKey]).Value);
        }

        // An SPI image's speech recognition section keeps its Adapt setting when it is written and read back.
        [Fact]
        public void SpiVoiceRecognitionSectionKeepsAdapt()
        {
            var section = new Quaneno.Bin.Core.SpiCyberonVoiceRecognitionSection { FileName = "vr.bin", Adapt = Quaneno.Bin.Core.Options.SwitchType.Enabled };
            var stream = new MemoryStream();
            // The same 9 is given to the writer here and to the reader below, so both use one
            // setting for that argument.
            new Quaneno.Bin.Core.QuanenoRiffSPICyberonVoiceRecognitionSection(section, 9).Serialize(new RiffFileWriter(stream));
            // Writing leaves the position at the end, so the stream is rewound before the read.
            stream.Position = 0;

            var back = new Quaneno.Bin.Core.QuanenoRiffSPICyberonVoiceRecognitionSection(new BinaryReader(stream), 9).Section;

            Assert.Equal(Quaneno.Bin.Core.Options.SwitchType.Enabled, back.Adapt);
        }

        // A version-3 assembler info block is written back in the layout it was read in: nothing is left over as extra data.
        [Fact]
        public void OlderNyasmInfoIsWrittenInItsOwnLayout()
        {
            var info = new Quaneno.Bin.Core.NyasmBinFileInfo { NyasmBinFileFormatVer = 3, ToolName = "NYASM", Company = "Quaneno", ProgramChecksum = "1234", ExpandUsedRom = 7 };
            var stream = new MemoryStream();
            // Serialize returns how many bytes it wrote; that length sets the size of the chunk
            // that is read back.
            var length = new Quaneno.Bin.Core.QuanenoRiffNY4PlusBinFileInfo(info).Serialize(new RiffFileWriter(stream));

            // The reader takes its extent from a RiffChunk built with that length.
            var back = new Quaneno.Bin.Core.QuanenoRiffNY4PlusBinFileInfo(new BinaryReader(stream), new RiffChunk(0, (int)length, 0, false)).NyasmBinFileInfo;

            Assert.Equal("Quaneno", back.Company);
            // An empty ExtraData means the reader used every byte of the chunk, so the write kept
            // the version-3 layout.
            Assert.Empty(back.ExtraData);
        }

        // An NX1 Q-Code info block of an older version keeps an AGC setting that is changed and saved.
        [Fact]
        public void OlderNx1QCodeInfoKeepsAgc()
        {
            var info = new Quaneno.Bin.Core.QuanenoRiffNX1QCodeInformation { QCodeInformationVersion = 1, AutoGainControl = Quaneno.Bin.Core.Options.SwitchType.Enabled };
            var stream = new MemoryStream();
            // The returned length sets the size of the chunk that the constructor below reads.
            var length = info.Serialize(new RiffFileWriter(stream));

            var back = new Quaneno.Bin.Core.QuanenoRiffNX1QCodeInformation(new BinaryReader(stream), new RiffChunk(0, (int)length, 0, false));

            Assert.Equal(Quaneno.Bin.Core.Options.SwitchType.Enabled, back.AutoGainControl);
            // An empty ExtraData shows that the version-1 layout was written.
            Assert.Empty(back.ExtraData);
        }

        // An NY7 image's hardware checksum is bits 8-17 of its 18-bit sum, as its rolling-code checksum takes them:
        // one instruction 0xFFF with trim 0 sums to 0x3FFC0.
        [Fact]
        public void Ny7HardwareChecksumTakesTheHighBitsOfItsSum()
        {
            // Every byte other than the first two stays 0, so only the first word adds to the sum.
            var bytes = new byte[0x1010];
            // In little-endian order these two bytes make the word 0x0FFF, the instruction 0xFFF.
            bytes[0] = 0xFF;
            bytes[1] = 0x0F;
            var buffer = new Quaneno.Bin.Core.NY7OtpBuffer(new Quaneno.Bin.Core.ByteBuffer(bytes));

            // Trim 0. Worked: 0x3FFC0 shifted right by 8 is 0x3FF.
            Assert.Equal(0x3FF, buffer.CalculateChecksumWithRollingCode(0));
            // The HardwareChecksum property gives the same value as the call with trim 0.
            Assert.Equal(0x3FF, buffer.HardwareChecksum);
        }

        // A cloned rolling-code setting has its own custom-code address list.
        [Fact]
        public void RollingCodeCloneKeepsItsOwnAddressList()
        {
            var source = new Quaneno.Bin.Core.ConfigRollingCode();
            // Clone returns object, so it is cast back to read the custom setting.
            var clone = (Quaneno.Bin.Core.ConfigRollingCode)source.Clone();

            clone.CustomRollingCodeSetting.AddressData.Add(0x10);

            // The source's list stays empty after the clone's list changes, so the two lists are
            // separate.
            Assert.Empty(source.CustomRollingCodeSetting.AddressData);
        }

        // An NY8B060F image reads its PWM3 pin (word 12 bit 5) as its own option beside PWM2's.
        [Fact]
        public void Ny8B060FReadsPwm3ApartFromPwm2()
        {
            var items = new List<Quaneno.Bin.Core.OptionItem>();
            // Each special register is a tuple whose first item is the OptionItem it sets.
            foreach (var register in new Quaneno.Bin.Core.NY8B060F_BodyConstants().GetSpecialRegister)
                items.Add(register.Item1);

            Assert.Contains(Quaneno.Bin.Core.OptionItem.Pwm2OutputPin, items);
            Assert.Contains(Quaneno.Bin.Core.OptionItem.Pwm3OutputPin, items);
        }

        // A current-format bin of the first one-series group (NY1AA) gets the NY1AA reader, which then reads the
        // stream (an empty one it refuses); no series of that group is left without a reader.
        [Fact]
        public void FirstGroupSeriesGetsItsReader()
        {
            // Record.Exception catches the exception that the reader throws on the empty stream
            // instead of failing the test.
            var error = Record.Exception(() => Quaneno.Bin.Factory.ReaderFactory.GetBinFileReader(ChipSeries.Quaneno1A, "", new MemoryStream(), false));

            // The stack trace names the reader that threw. The ?? "" makes a missing exception
            // fail this Contains check rather than throw a NullReferenceException.
            Assert.Contains("NY1AABinFileReader", error?.StackTrace ?? "");
        }
    }
}

namespace Quaneno.Tests
{
    using System;
    using System.Collections.Generic;
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using Quaneno.Bin.Html;
    using Quaneno.Core;
    using Xunit;
    using Html = Quaneno.Bin.Html;

    /// <summary>
    /// The report's rules and conditions (051) on pins and bin files whose options are set here.
    /// </summary>
    public class BinReportRuleTests
    {
        [Fact]
        public void Ny3PinRowsAreNaOnTheSideTheIoModeDoesNotUse()
        {
            var bin = new FakeBin();
            // Builds the PinName field from the map's row for dp and reads its text. "value" is
            // the PinName text every FakePin holds; "N/A" is what the rule gives when the row does
            // not apply to the pin.
            Func<Html.Maps.AbstractRuleMap, DP, FakePin, string> text = (map, dp, pin) =>
                map[dp].Convert(new Html.OptionFields.OptionField("Item", OptionItem.PinName)).GetOption(pin, bin).GetText();
            // Both maps must pass the same four checks, one pair for each IO mode.
            var ma = NewMap(new Html.Maps.NY3MA_RuleMap());
            var pd = NewMap(new Html.Maps.NY3PD_RuleMap());
            foreach (var map in new Html.Maps.AbstractRuleMap[] { ma, pd })
            {
                Assert.Equal("N/A", text(map, DP.Pin_TriggerMode, FakePin.Io(PinType.IO1, PinIoModeType.Output)));
                Assert.Equal("value", text(map, DP.Pin_OutputType, FakePin.Io(PinType.IO1, PinIoModeType.Output)));
                Assert.Equal("value", text(map, DP.Pin_TriggerMode, FakePin.Io(PinType.IO1, PinIoModeType.Input)));
                Assert.Equal("N/A", text(map, DP.Pin_OutputType, FakePin.Io(PinType.IO1, PinIoModeType.Input)));
            }

            // An NY3PD Capacitance pin in output mode with recovery off drives its output; recovery on makes it an input.
            bin.Options[OptionItem.Oprcv] = Typed(RecoverType.Normal);
            // With recovery Normal the Capacitance pin acts as an output: trigger mode is N/A and
            // output type shows.
            Assert.Equal("N/A", text(pd, DP.Pin_TriggerMode, FakePin.Io(PinType.Capacitance, PinIoModeType.Output)));
            Assert.Equal("value", text(pd, DP.Pin_OutputType, FakePin.Io(PinType.Capacitance, PinIoModeType.Output)));
            bin.Options[OptionItem.Oprcv] = Typed(RecoverType.On);
            // With recovery On the same pin acts as an input, so the two rows swap.
            Assert.Equal("value", text(pd, DP.Pin_TriggerMode, FakePin.Io(PinType.Capacitance, PinIoModeType.Output)));
            Assert.Equal("N/A", text(pd, DP.Pin_OutputType, FakePin.Io(PinType.Capacitance, PinIoModeType.Output)));
        }

        [Fact]
        public void IxbeZoSecondTriggerItemsAreNaForAnOutputPin()
        {
            var bin = new FakeBin();
            bin.Options[OptionItem.QSO_SecondaryTrigger_OnOff] = Typed(SwitchType.ENABLE);
            // The map is built for tool Dac5_1; the other maps here use the default ToolId.None.
            var map = NewMap(new Html.Maps.IxbeZoRuleMap(), Quaneno.Tools.ToolId.Dac5_1);
            Func<PinIoModeType, string> text = mode =>
            {
                var pin = new FakePin(PinType.IO1);
                // This rule reads Pin_0_Mode, which FakePin.Io does not set, so the mode is set
                // here.
                pin.Options[OptionItem.Pin_0_Mode] = Typed(mode);
                return map[DP.QSP2_TriggerMode].Convert(new Html.OptionFields.OptionField("Item", OptionItem.PinName)).GetOption(pin, bin).GetText();
            };

            // The secondary trigger is enabled above, so an output pin gets N/A and an input pin
            // gets its value.
            Assert.Equal("N/A", text(PinIoModeType.Output));
            Assert.Equal("value", text(PinIoModeType.Input));
        }

        [Fact]
        public void AHiddenRowLeavesTheNameOfLaterRows()
        {
            var hideOutputs = Html.When.OptionEqual(OptionItem.Pin1IoMode, PinIoModeType.Output);
            // Hide takes the condition that the pin's Pin1IoMode is Output; Convert turns the rule
            // into a field over PinName.
            var field = Html.Rule.Hide(hideOutputs).Convert(new Html.OptionFields.OptionField("Item", OptionItem.PinName));

            // A hidden row gives null, and the field's id is then empty.
            Assert.Null(field.GetOption(FakePin.Io(PinType.IO1, PinIoModeType.Output), new FakeBin()));
            Assert.Equal("", field.GetId());
            // The next pin, an input, is shown, and the id and name are back, so hiding one row
            // does not clear the name for later rows.
            Assert.Equal("value", field.GetOption(FakePin.Io(PinType.IO2, PinIoModeType.Input), new FakeBin()).GetText());
            Assert.Equal("item", field.GetId());
            Assert.Equal("Item:", field.GetName());
        }

        [Fact]
        public void MissingOptionsMakeConditionsFalseInsteadOfThrowing()
        {
            var bin = new FakeBin();
            // PIN5 holds only PinName, so every option the conditions below look up is null.
            bin.Pins.Add(new FakePin(PinType.PIN5));

            // A missing pin option makes the condition false instead of throwing.
            Assert.False(Html.When.PinOptionEqual(PinType.PIN5, OptionItem.ProdPinIoMode, PinIoModeType.Output).True(bin, bin));
            Assert.False(new Html.RuleCondition.ModeSwKeyIsPin(PinType.PIN5).True(bin, bin));
            // With no AntiNoise option on the bin, the rule gives null.
            Assert.Null(new Html.Rules.Ny3.Ny3AntiNoiseDebounceRule().Convert(new Html.OptionFields.OptionField("Item", OptionItem.AntiNoise)).GetOption(bin, bin));
        }

        /// <summary>
        /// A map has to be initialised with a check list config before it is indexed; the tool
        /// defaults to ToolId.None.
        /// </summary>
        private static T NewMap<T>(T map, Quaneno.Tools.ToolId tool = Quaneno.Tools.ToolId.None) where T : Html.Maps.AbstractRuleMap
        {
            map.Init(new Html.ConfigData(new CheckListConfig(null, tool)));
            return map;
        }

        /// <summary>
        /// Wraps a value in an Option and a Result, the form the rules read options in.
        /// </summary>
        private static IResult Typed<T>(T value)
        {
            return new Html.Result<T>(new Option<T>(value));
        }

        private class FakePin : Html.IPinWarp
        {
            public readonly Dictionary<OptionItem, IResult> Options = new Dictionary<OptionItem, IResult>();
            private readonly PinType _type;

            public FakePin(PinType type)
            {
                _type = type;
                // Every pin starts with the PinName text "value", the text the tests expect when a
                // row applies.
                Options[OptionItem.PinName] = new Html.OptionFields.GeneralResult("value", 1);
            }

            public static FakePin Io(PinType type, PinIoModeType mode)
            {
                var pin = new FakePin(type);
                // Both mode items are set, so rules that read either one see the same mode.
                pin.Options[OptionItem.Pin1IoMode] = Typed(mode);
                pin.Options[OptionItem.ProdPinIoMode] = Typed(mode);
                return pin;
            }

            public bool HideOption => false;
            public string GetName() => _type.ToString();
            public string GetFullName() => _type.ToString();
            public PinType GetPinType() => _type;
            /// <summary>
            /// Any option that is not set gives null, as the missing-option test needs.
            /// </summary>
            public IResult GetOption(OptionItem option) => Options.TryGetValue(option, out var r) ? r : null;
            public IResult GetExtOption(Html.ExtOptionItem option) => null;
        }

        /// <summary>
        /// Only options and pins are answered; every other member throws NotSupportedException, so
        /// a rule that reaches one fails the test.
        /// </summary>
        private class FakeBin : Html.IBinFileWrap
        {
            public readonly Dictionary<OptionItem, IResult> Options = new Dictionary<OptionItem, IResult>();
            public readonly List<Html.IPinWarp> Pins = new List<Html.IPinWarp>();

            public IResult GetOption(OptionItem option) => Options.TryGetValue(option, out var r) ? r : null;
            public IResult GetExtOption(Html.ExtOptionItem option) => null;
            public IList<Html.IPinWarp> GetPins() => Pins;
            public IBinFile BinFile => throw new NotSupportedException();
            public string CheckSum => throw new NotSupportedException();
            public string Client => throw new NotSupportedException();
            public string FileName => throw new NotSupportedException();
            public string FileSize => throw new NotSupportedException();
            public string IcName => throw new NotSupportedException();
            public bool IsSupportOtp => throw new NotSupportedException();
            public bool IsSupportRollingCode => throw new NotSupportedException();
            public IEnumerable<QuanenoLicense> Licenses => throw new NotSupportedException();
            public double SourceFrequecny => throw new NotSupportedException();
            public string ToolName => throw new NotSupportedException();
            public string ToolVerInternal => throw new NotSupportedException();
            public string ToolVersion => throw new NotSupportedException();
            public double TrimPercentage => throw new NotSupportedException();
            public string UsedRom { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public Chip GetChip() => throw new NotSupportedException();
            public IList<Html.ISectionItem> GetMelodySection() => throw new NotSupportedException();
            public IList<Html.ISectionItem> GetMuteSection() => throw new NotSupportedException();
            public OtpId GetRecommendedOtp() => throw new NotSupportedException();
            public IList<Html.ISectionItem> GetSentences(SentencesModeType mode, StepTableType table) => throw new NotSupportedException();
            public ChipSeries GetSeries() => throw new NotSupportedException();
            public IList<Html.ISectionItem> GetSpiActionSection() => throw new NotSupportedException();
            public List<Html.ISectionItem> GetSpiResourceCvrSection() => throw new NotSupportedException();
            public List<Html.ISectionItem> GetSpiResourceLedStringSection() => throw new NotSupportedException();
            public List<Html.ISectionItem> GetSpiResourceRecordSection() => throw new NotSupportedException();
            public IList<Html.ISectionItem> GetSpiResourceSection() => throw new NotSupportedException();
            public List<Html.ISectionItem> GetSpiResourceVoiceTagSection() => throw new NotSupportedException();
            public IList<Html.ISectionItem> GetVoiceSection() => throw new NotSupportedException();
        }

        [Fact]
        public void Ny3Wa4BitNamesTheOky1PinRowsO3()
        {
            var map = NewMap(new Html.Maps.NY3WA4BitRuleMap());
            var field = map[DP.Pin_OutputType].Convert(new Html.OptionFields.OptionField("Item", OptionItem.PinName));

            // GetOption is called before GetName because the name is set by the last pin the field
            // was given; the OKY1 pin adds the "O3 " prefix.
            field.GetOption(new FakePin(PinType.OKY1), new FakeBin());
            Assert.Equal("O3 Item:", field.GetName());
        }
    }
}
