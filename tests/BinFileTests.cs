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
        [Fact]
        public void LinkerBinIsReadAndReported()
        {
            var dir = Path.Combine(Path.GetTempPath(), "bintest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var src = Path.Combine(dir, "t.asm");
            File.WriteAllText(src, "start:\n\tMVLA\t5\n\tJMP\tstart\n");
            var obj = Path.Combine(dir, "t.o");
            var bin = Path.Combine(dir, "out.bin");
            Assert.Equal(0, new Quaneno.Assembly.Cmd.Runner(new NullWriter()).Run(new[] { "-p", "NY4B105A", "-o", obj, src }));
            Assert.Equal(0, new Quaneno.Linker.Lib.Runner(new NullWriter()).Run(new[] { "-p", "NY4B105A", "-B", "-o", Path.Combine(dir, "out"), obj }));

            var result = BinFileManager.Read(bin);

            Assert.True(result.IsReadOk, result.BinFileErrorCode.ToString());
            Assert.Equal(ChipSeries.NY4BA, result.BinFile.Chip.ChipSeries);
            Assert.Equal(MaskRomId.NY4B105A, result.BinFile.Chip.MaskPN);
            Assert.Equal("NYASM", result.BinFile.ApplicationName);

            var html = Path.Combine(dir, "out.htm");
            Assert.True(HtmlManager.GenerateHtml(bin, html));
            Assert.Contains("<h1>NY4B105A Check List</h1>", File.ReadAllText(html));

            // Bins carry one tool-version limit chunk per tool, all under one chunk id. Putting two limits into a
            // bin that has one already, in place (input and output the same path), replaces the old chunk by the two.
            Func<string, string, QuanenoRiffToolVersionLimitInfo> limit = (tool, build) =>
                new QuanenoRiffToolVersionLimitInfo { ToolName = tool, Version = new ProductVersion("1", "0", build, "0") };
            Assert.True(BinFileManager.ExternalChunkChange(bin, bin, new List<IExternalRiffSerializable> { limit("NYASM", "1") }));
            Assert.True(BinFileManager.ExternalChunkChange(bin, bin, new List<IExternalRiffSerializable> { limit("NYASM", "2"), limit("Q-Writer", "3") }));
            Assert.True(BinFileManager.Read(bin).IsReadOk);
            using (var stream = File.OpenRead(bin))
            {
                Assert.Equal(2, RiffFileManager.ReadHeader(stream).Chunks["xtvl"].Count);
            }
            Directory.Delete(dir, true);
        }

        [Fact]
        public void SpiEncoderImageIsReadAndReported()
        {
            var dir = SpiEncoderTests.NewDir();
            var project = Path.Combine(dir, "tiny.spiprj");
            File.WriteAllText(project, string.Format(SpiEncoderTests.Project, dir, ""));
            Assert.Equal(0, SpiEncoderTests.RunCompiler(out var error, project));
            var bin = Path.Combine(dir, "tiny_SPI.bin");

            var result = BinFileManager.Read(bin);

            Assert.True(result.IsReadOk, result.BinFileErrorCode.ToString());
            Assert.Equal(ChipFamily.SPI, result.BinFile.Chip.ChipFamily);
            Assert.Equal("SPI_Encoder", result.BinFile.ApplicationName);

            var html = Path.Combine(dir, "tiny.htm");
            Assert.True(HtmlManager.GenerateHtml(bin, html));
            Assert.Contains("<h1>SPI Flash Check List</h1>", File.ReadAllText(html));
            Directory.Delete(dir, true);
        }

        // A Q-Speech option block keeps a test mode output pin whose code needs five bits (PE0 is 16).
        [Fact]
        public void QSpeechTestModeOutputPinKeepsItsFifthBit()
        {
            var info = new Quaneno.Bin.Core.QuanenoRiffNY4QSpeechInfo(ChipSeries.NY4BB);
            info.Option.TestMode_OutputPin.Value = Quaneno.Bin.Core.Options.PinType.PE0;

            var options = new Quaneno.Bin.Core.MicronsQSpeechOption(ChipSeries.NY4BB).GetOption(info.Option.GenerateDatas());

            Assert.Equal(Quaneno.Bin.Core.Options.PinType.PE0, ((Quaneno.Bin.Core.Option<Quaneno.Bin.Core.Options.PinType>)options[Quaneno.Bin.Core.OptionItem.QSpeech_TestModeKey]).Value);
        }

        // An SPI image's speech recognition section keeps its Adapt setting when it is written and read back.
        [Fact]
        public void SpiVoiceRecognitionSectionKeepsAdapt()
        {
            var section = new Quaneno.Bin.Core.SpiCyberonVoiceRecognitionSection { FileName = "vr.bin", Adapt = Quaneno.Bin.Core.Options.SwitchType.Enabled };
            var stream = new MemoryStream();
            new Quaneno.Bin.Core.QuanenoRiffSPICyberonVoiceRecognitionSection(section, 9).Serialize(new RiffFileWriter(stream));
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
            var length = new Quaneno.Bin.Core.QuanenoRiffNY4PlusBinFileInfo(info).Serialize(new RiffFileWriter(stream));

            var back = new Quaneno.Bin.Core.QuanenoRiffNY4PlusBinFileInfo(new BinaryReader(stream), new RiffChunk(0, (int)length, 0, false)).NyasmBinFileInfo;

            Assert.Equal("Quaneno", back.Company);
            Assert.Empty(back.ExtraData);
        }

        // An NX1 Q-Code info block of an older version keeps an AGC setting that is changed and saved.
        [Fact]
        public void OlderNx1QCodeInfoKeepsAgc()
        {
            var info = new Quaneno.Bin.Core.QuanenoRiffNX1QCodeInformation { QCodeInformationVersion = 1, AutoGainControl = Quaneno.Bin.Core.Options.SwitchType.Enabled };
            var stream = new MemoryStream();
            var length = info.Serialize(new RiffFileWriter(stream));

            var back = new Quaneno.Bin.Core.QuanenoRiffNX1QCodeInformation(new BinaryReader(stream), new RiffChunk(0, (int)length, 0, false));

            Assert.Equal(Quaneno.Bin.Core.Options.SwitchType.Enabled, back.AutoGainControl);
            Assert.Empty(back.ExtraData);
        }
    }
}
