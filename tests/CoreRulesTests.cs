/*
 * Checks, through xUnit theories and facts, the shared parsing, file and table code: two
 * command-line readers, a RIFF writer and reader with a checked and encrypted header, chip-body
 * lookup and port names, tool command lines and version files, a legacy build's failure rule,
 * history resource lists, and config blocks saved from a chip body and read back into it. Most
 * tests build their input in memory or in a temporary file or folder, run one piece of production
 * code and compare its output with a literal. Small helper classes stand in for options, a Getopt
 * model, RIFF subclasses and a console tool, so each test controls what the code under test sees.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Quaneno.CommandLine;
using Quaneno.Core;
using Quaneno.Core.Getopt;
using Quaneno.Tools;
using Quaneno.Tools.QWriter;
using Quaneno.Util;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// Rules of the core parts the jobs rest on: 020's command-line parser (041's IDE start, the old
    /// CmdReaders), 055's Getopt reader (nyasm, ar, readelf, resource converter), 055's RIFF reader and
    /// writer with the Quaneno header, chip table lookups and port names, and 093's tool command lines
    /// and version files.
    /// </summary>
    public class CoreRulesTests
    {
        #region 020 CommandLineParser

        /// <summary>
        /// Minimal option record for the parser. An option whose ShortName stays at '\0' has only a
        /// long name, as HasShortName reports, so the list option below can be given only as
        /// --list.
        /// </summary>
        private class Opt : ICmdOption
        {
            public string LongName { get; set; }
            public char ShortName { get; set; }
            public string Description => "";
            public string ArgTypeDescription => "";
            public IClCommand Cmd { get; set; }
            public bool HasShortName => ShortName != '\0';
        }

        /// <summary>Runs the parser as 041's CommandLineReader does and logs each command run, in order.</summary>
        private static string ParseWith020(params string[] args)
        {
            // Every command appends to this shared list, so the joined string records which
            // commands ran, in what order and with which argument.
            var log = new List<string>();
            var parser = new CommandLineParser(args);
            parser.AddOptions(new[]
            {
                new Opt { ShortName = 'o', Cmd = new ArgCmd(a => log.Add("o=" + (a ?? "null"))) },
                new Opt { ShortName = 'g', LongName = "debug", Cmd = new NoArgCmd(() => log.Add("g")) },
                new Opt { LongName = "list", Cmd = new ArgCmd(a => log.Add("list=" + (a ?? "null"))) },
            });
            // Each word that matches no option and is not taken as an option's value goes to this
            // command, one call per word.
            parser.DefaultCommand = new ArgCmd(a => log.Add("src=" + a));
            parser.Start();
            // The entries are joined with '|'. When no command runs the result is the empty
            // string, which is what the first case expects.
            return string.Join("|", log);
        }

        /// <summary>
        /// Trace of the second case, -o out.bin a.asm: -o takes the next word as its value, which
        /// leaves a.asm for the default command, giving o=out.bin|src=a.asm. The third case shows
        /// that a value may contain spaces, as in my list.lst.
        /// </summary>
        [Theory]
        [InlineData(new string[0], "")]
        [InlineData(new[] { "-o", "out.bin", "a.asm" }, "o=out.bin|src=a.asm")]
        [InlineData(new[] { "a.asm", "--list", "my list.lst", "b.asm" }, "src=a.asm|list=my list.lst|src=b.asm")]
        [InlineData(new[] { "--debug", "a.asm" }, "g|src=a.asm")] // a flag takes no value: the word is a source
        [InlineData(new[] { "-g", "-o" }, "g|o=null")]           // missing value: the command gets null
        [InlineData(new[] { "-o", "-g" }, "o=null|g")]           // an option is never taken as a value
        [InlineData(new[] { "-x", "say \"hi\"\\" }, "src=-x|src=say \"hi\"\\")] // unknown option and quotes go whole to the default
        public void CommandLineParser_RunsCommandsInOrder(string[] args, string expected)
        {
            Assert.Equal(expected, ParseWith020(args));
        }

        #endregion

        #region 055 Getopt CommandLineReader

        private class GetoptModel : ICLIModelSupportDefaultOption
        {
            /// <summary>
            /// The two attributes map the long and the short spelling onto one field, so either
            /// spelling sets Debug.
            /// </summary>
            [CmdArg("--debug")]
            [CmdArg("-g")]
            public bool Debug;

            [CmdArg("-l")]
            public bool List;

            /// <summary>
            /// Invert makes the option clear the field. Warn therefore starts true, and --nowarn
            /// turns it off.
            /// </summary>
            [CmdArg("--nowarn", Invert = true)]
            public bool Warn = true;

            /// <summary>
            /// The -gl case splits into -g and -l, yet -Wa is matched as a whole word and sets
            /// WarnAll.
            /// </summary>
            [CmdArg("-Wa")]
            public bool WarnAll;

            /// <summary>
            /// The second attribute argument names a value, so -o consumes the word that follows
            /// it.
            /// </summary>
            [CmdArg("-o", "FILE")]
            public string Output;

            [CmdArg("--maxerr", "VALUE")]
            [CmdArg("-e", "VALUE")]
            public int MaxErr = -1;

            /// <summary>
            /// A list field collects every occurrence of the option: -I p1 -I p2 gives p1,p2.
            /// </summary>
            [CmdArg("-I", "PATH")]
            public List<string> Include = new List<string>();

            /// <summary>
            /// This field has no attribute and is filled only through AddDefaultOption.
            /// </summary>
            public string Input;

            /// <summary>
            /// Called for each word that is not an option. It accepts the first such word and
            /// returns false for a second one, and the reader reports that as the 'not allow
            /// argument' error.
            /// </summary>
            public bool AddDefaultOption(string value)
            {
                if (Input != null)
                {
                    return false;
                }
                Input = value;
                return true;
            }

            public override string ToString()
            {
                // Prints every field in a fixed text form, so a single string comparison checks
                // the whole model. Null strings print as null.
                return string.Format("g={0} l={1} warn={2} wa={3} o={4} e={5} I={6} in={7}", Debug, List, Warn, WarnAll,
                    Output ?? "null", MaxErr, string.Join(",", Include), Input ?? "null");
            }
        }

        /// <summary>
        /// The -e 0x10 case shows that hex values parse, so MaxErr becomes 16. A bare -o is only a
        /// warning and leaves Output empty rather than null. A non-integer --maxerr, an unknown
        /// long option or flag, and a second input all fail. After --nope the -g is not applied, so
        /// reading stops at the first error.
        /// </summary>
        [Theory]
        [InlineData(new[] { "-o", "x.o", "--debug", "a.asm" }, true, "g=True l=False warn=True wa=False o=x.o e=-1 I= in=a.asm", "")]
        [InlineData(new[] { "-gl", "--nowarn", "-Wa" }, true, "g=True l=True warn=False wa=True o=null e=-1 I= in=null", "")]
        [InlineData(new[] { "-e", "0x10", "-I", "p1", "-I", "p2" }, true, "g=False l=False warn=True wa=False o=null e=16 I=p1,p2 in=null", "")]
        [InlineData(new[] { "-o" }, true, "g=False l=False warn=True wa=False o= e=-1 I= in=null", "warning: option -o need an argument.")]
        [InlineData(new[] { "--maxerr", "x" }, false, null, "error: option --maxerr need an integer as argument.")]
        [InlineData(new[] { "--nope", "-g" }, false, "g=False l=False warn=True wa=False o=null e=-1 I= in=null", "error: unknown option nope")]
        [InlineData(new[] { "-gz" }, false, null, "error: unknown option flag z")]
        [InlineData(new[] { "a.asm", "b.asm" }, false, null, "error: not allow argument 'b.asm'")]
        public void Getopt_FillsModelOrReportsError(string[] args, bool ok, string model, string message)
        {
            // Collects the reader's messages so warnings and errors can be checked as text. An
            // expected empty string means nothing was written.
            var writer = new LineWriter();
            var cmdModel = new GetoptModel();
            Assert.Equal(ok, new CommandLineReader(typeof(GetoptModel)).Getopt(writer, cmdModel, args));
            // Cases that fail partway through pass null here and check only the result and the
            // message.
            if (model != null)
            {
                Assert.Equal(model, cmdModel.ToString());
            }
            Assert.Equal(message, string.Join("\n", writer.Lines));
        }

        #endregion

        #region 055 RIFF reader and writer

        [Fact]
        public void RiffFile_WrittenChunksAndListsReadBack()
        {
            var stream = new MemoryStream();
            var writer = new RiffFileWriter(stream);
            // The 12-byte RIFF header (id, size, form type) comes first, so the first chunk's data
            // starts at 12 + 8 = 20, as asserted below.
            writer.WriteRiffHeaderChunk(0, "WAVE");
            // The returned count is the chunk's 8-byte header plus its 5 data bytes: 13.
            Assert.Equal(13, writer.WriteChunkBy("data", new QuanenoRiffBytes(new byte[] { 1, 2, 3, 4, 5 })));
            // A second writer builds the list body in its own stream: one abcd chunk of 8 + 2 = 10
            // bytes.
            var inner = new MemoryStream();
            var innerWriter = new RiffFileWriter(inner);
            innerWriter.WriteChunkBy("abcd", new QuanenoRiffBytes(new byte[] { 9, 9 }));
            innerWriter.Flush();
            var listBytes = new QuanenoRiffBytes(inner.ToArray());
            // A list adds the LIST id, a size and the four-character type to the 10-byte body: 4 +
            // 4 + 4 + 10 = 22.
            Assert.Equal(22, writer.WriteListChunkBy("lst1", listBytes));
            // Writes the same body again, this time under a type that begins with x.
            writer.WriteListChunkBy("xenc", listBytes);
            writer.Flush();

            // ReadHeader is given the stream just written, and the chunks come back in the order
            // they were written.
            var header = RiffFileManager.ReadHeader(stream);
            Assert.Equal("WAVE", header.FormatId);
            Assert.Equal(new[] { "data", "lst1", "xenc" }, header.Chunks.Select(c => c.IdentifierAsString).ToArray());
            RiffChunk data, list, encrypted;
            Assert.True(header.Chunks.TryGetChunk("data", out data));
            Assert.Equal(5, data.Length);
            Assert.Equal(20, data.StreamPosition);
            Assert.True(header.Chunks.TryGetChunk("lst1", out list));
            Assert.True(list.IsListChunk);
            // A list's Length is its body after the type field, 10, not the 22 bytes written.
            Assert.Equal(10, list.Length);
            Assert.Equal("abcd", list.Chunks.Single().IdentifierAsString);
            Assert.Equal(2, list.Chunks.Single().Length);
            // An encrypted list ("x") keeps its inner chunks unread until a reader decrypts it.
            Assert.True(header.Chunks.TryGetChunk("xenc", out encrypted));
            Assert.Empty(encrypted.Chunks);

            RiffFileHeader none;
            // Sixteen zero bytes lack the RIFF id, so the Try form returns false instead of
            // throwing.
            Assert.False(RiffFileManager.TryGetRiffFileHeader(new MemoryStream(new byte[16]), out none));
            // Cut to 36 bytes, the file ends inside lst1, which starts at 12 + 13 = 25 or later
            // and runs for 22 bytes, so ReadHeader throws.
            Assert.Throws<FormatException>(() => RiffFileManager.ReadHeader(new MemoryStream(stream.ToArray().Take(36).ToArray())));
        }

        /// <summary>
        /// Opens the protected WriteChunkBy and WriteListChunkBy methods to the test.
        /// </summary>
        private class TestRiffWriter : QuanenoRiffFileWriter
        {
            public TestRiffWriter(Stream stream, QuanenoRiffFileInfo info) : base(stream, info)
            {
            }

            public void Chunk(string id, byte[] bytes)
            {
                WriteChunkBy(id, new QuanenoRiffBytes(bytes));
            }

            public void List(string type, byte[] bytes)
            {
                WriteListChunkBy(type, new QuanenoRiffBytes(bytes));
            }
        }

        /// <summary>
        /// Passes false to the base constructor and overrides Init with an empty body. Data and
        /// Inner look a chunk up by id and return null when it is absent.
        /// </summary>
        private class TestRiffReader : QuanenoRiffFileReader
        {
            public TestRiffReader(Stream stream) : base(stream, false)
            {
            }

            protected override void Init()
            {
            }

            public byte[] Data(string id)
            {
                RiffChunk chunk;
                return Chunks.TryGetChunk(id, out chunk) ? GetChunkData(chunk) : null;
            }

            public RiffChunkCollection Inner(string id)
            {
                RiffChunk chunk;
                return Chunks.TryGetChunk(id, out chunk) ? chunk.Chunks : null;
            }
        }

        [Fact]
        public void QuanenoRiffFile_HeaderAndEncryptedChunkRoundTrip()
        {
            // Body of the xlst list: one abcd chunk with three data bytes.
            var inner = new MemoryStream();
            new RiffFileWriter(inner).WriteChunkBy("abcd", new QuanenoRiffBytes(new byte[] { 7, 7, 7 }));
            var stream = new MemoryStream();
            // The info holds the BIN file type, the true flag that HasChunkEncrypt later reports,
            // a product name that the reader returns as ToolName, and version 1.2.3.4.
            var info = new QuanenoRiffFileInfo(new QuanenoRiffFileInfo.QuanenoRiffFileType(FileType.BIN), true,
                product: new AssemblyProductAttribute("Core Test"),
                version: new QuanenoRiffFileInfo.QuanenoRiffFileVersion(1, 2, 3, 4));
            // The file is read back only after the using block disposes the writer.
            using (var writer = new TestRiffWriter(stream, info))
            {
                writer.List("xlst", inner.ToArray());
                writer.Chunk("xdat", new byte[] { 10, 20, 30, 40, 50, 60, 70, 80 });
                writer.Chunk("plan", new byte[] { 1, 2, 3 });
            }
            byte[] file = stream.ToArray();
            // The RIFF size field at offset 4 counts every byte after the first 8.
            Assert.Equal(file.Length - 8, BitConverter.ToInt32(file, 4));
            // The test takes plan as the last 8 + 3 = 11 bytes. The 8 bytes before it are then
            // xdat's stored data, which must not equal the plain values.
            Assert.NotEqual(new byte[] { 10, 20, 30, 40, 50, 60, 70, 80 }, file.Skip(file.Length - 11 - 8).Take(8).ToArray());

            using (var reader = new TestRiffReader(new MemoryStream(file)))
            {
                Assert.Equal(FileType.BIN, reader.Info.FileType.FileType);
                Assert.Equal("Core Test", reader.Info.ToolName);
                // Version 1,2,3,4 prints with a two-digit minor part, a six-digit build part and a
                // two-digit last part.
                Assert.Equal("1.02.000003.04", reader.Info.Version.ToString());
                Assert.True(reader.Info.HasChunkEncrypt);
                // xdat reads back as the plain bytes, even though the stored bytes differ from
                // them.
                Assert.Equal(new byte[] { 10, 20, 30, 40, 50, 60, 70, 80 }, reader.Data("xdat"));
                Assert.Equal(new byte[] { 1, 2, 3 }, reader.Data("plan"));
                // The list's data begins with abcd's 8-byte header, so skipping that header leaves
                // the three data bytes.
                Assert.Equal(new byte[] { 7, 7, 7 }, reader.Data("xlst").Skip(8).ToArray());
                // This reader does list the x list's abcd chunk, unlike the plain RiffFileManager
                // read earlier.
                Assert.Equal("abcd", reader.Inner("xlst").Single().IdentifierAsString);
            }

            // A changed header byte fails the checksum: the file is refused.
            file[15 + 8] ^= 1;
            // The check runs inside the constructor, so no reader is ever built from the changed
            // bytes.
            Assert.Throws<FormatException>(() => new TestRiffReader(new MemoryStream(file)));
        }

        #endregion

        #region 055 chip table and port names

        [Fact]
        public void MaskRomManager_FindsKnownBodiesOnly()
        {
            // Lookup by name ignores case. An unknown name returns a body whose Id is UNKNOWN,
            // while an enum value that is not in the table returns null.
            Assert.Equal(MaskRomId.NY8A051A, MaskRomManager.GetBody("NY8A051A").Id);
            Assert.Equal(MaskRomId.NY8A051A, MaskRomManager.GetBody("ny8a051a").Id);
            Assert.Equal(MaskRomId.NY8A051A, MaskRomManager.GetBody(MaskRomId.NY8A051A).Id);
            Assert.Equal(MaskRomId.UNKNOWN, MaskRomManager.GetBody("NOSUCHBODY").Id);
            Assert.Null(MaskRomManager.GetBody((MaskRomId)0x7FFFFF01));
        }

        /// <summary>
        /// Each port, however its member is spelt (PORTA, P1, Port2), writes as P plus a letter
        /// counted from A for port 0. Unknown writes as UNKNOWN.
        /// </summary>
        [Theory]
        [InlineData(MicronPort.PORTA, "PA")]
        [InlineData(MicronPort.P1, "PB")]
        [InlineData(MicronPort.Port2, "PC")]
        [InlineData(MicronPort.PORT3, "PD")]
        [InlineData(MicronPort.P4, "PE")]
        [InlineData(MicronPort.PORT5, "PF")]
        [InlineData(MicronPort.P6, "PG")]
        [InlineData(MicronPort.Port7, "PH")]
        [InlineData(MicronPort.Unknown, "UNKNOWN")]
        public void MicronPort_WritesPortNames(MicronPort port, string name)
        {
            Assert.Equal(name, port.ToString());
        }

        #endregion

        #region 093 tool command lines and version files

        /// <summary>
        /// QWriter 5.50 gets only the quoted bin path. At 5.51 the switches follow the path, with
        /// TargetDeviceName passed as /device.
        /// </summary>
        [Theory]
        [InlineData("5", "50", "\"C:\\a b.bin\"")]
        [InlineData("5", "51", "\"C:\\a b.bin\" /show /device=W1 /chip=Unknown /language=en-US /chiptype=fdb")]
        public void QWriterInvokeParameter_CommandLineByToolVersion(string major, string minor, string expected)
        {
            var parameter = new QWriterInvokeParameter("C:\\a b.bin") { TargetDeviceName = "W1" };
            Assert.Equal(expected, parameter.GetCmdParam(ToolId.QWriter, new ProductVersion(major, minor, "0", "00")));
        }

        [Fact]
        public void DefaultInvokeParameter_QuotesEachArgument()
        {
            // Each argument is wrapped in double quotes, and a quote inside an argument gets a
            // backslash. No arguments give the empty string.
            Assert.Equal("\"a\" \"b c\" \"q\\\"\"", new DefaultInvokeParameter("a", "b c", "q\"").GetCmdParam(ToolId.None, new ProductVersion()));
            Assert.Equal("", new DefaultInvokeParameter().GetCmdParam(ToolId.None, new ProductVersion()));
        }

        [Fact]
        public void PortableTool_VersionFileRead()
        {
            // The tool folder is looked for beside the library assembly, under the name that
            // ToolId.Q_Remote's description gives.
            var library = typeof(ToolInfoManager).Assembly;
            var dir = Path.Combine(Path.GetDirectoryName(new Uri(library.CodeBase).LocalPath), ToolId.Q_Remote.GetDescription());
            Assert.False(Directory.Exists(dir)); // a real tool folder there is left alone
            Directory.CreateDirectory(dir);
            try
            {
                // The line starting with # is skipped, so the version read is 4.70, not 9.99.
                // FullVersion joins Version and BuildDate, and ExecutableName is combined with the
                // folder path.
                File.WriteAllLines(Path.Combine(dir, "version.txt"), new[]
                {
                    "# Version = 9.99", "Version = 4.70", "BuildDate = 241122.03", "ReleaseType = Beta", "ExecutableName = QRemote.exe",
                });
                Assert.True(ToolInfoManager.CheckToolInstalled(ToolId.Q_Remote));
                var info = ToolInfoManager.GetInfo(ToolId.Q_Remote);
                Assert.Equal("4.70.241122.03", info.Version.FullVersion);
                Assert.Equal(ProductReleaseType.Beta, info.Version.ReleaseType);
                Assert.Equal(Path.Combine(dir, "QRemote.exe"), info.ExecutableName);
                // CompareTo with two numbers checks only the major and minor parts, so 4.70
                // compares equal. The full comparison ranks build 241122.03 above 241122.02.
                Assert.True(info.Version.CompareTo(4, 70) == 0 && info.Version.CompareTo(new ProductVersion("4", "70", "241122", "02")) > 0);
            }
            finally
            {
                // The recursive delete removes the folder and version.txt even when an assert has
                // failed.
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void CocInfoFile_ReadsListsUnderADefaultNamespace()
        {
            var path = Path.GetTempFileName();
            try
            {
                // Both lists sit under the default namespace urn:coc, and the reader must still
                // find them and keep them in document order.
                File.WriteAllText(path, "<coc xmlns=\"urn:coc\"><jmp-table><func name=\"main\"/><func name=\"isr\"/></jmp-table>"
                    + "<otp-func><func name=\"boot\"/></otp-func></coc>");
                var info = Quaneno.Tools.DALSAFEN_NX1.Details.CocInfoFileReader.ReadCocInfoXml(path);
                Assert.Equal(new[] { "main", "isr" }, info.JumpTable);
                Assert.Equal(new[] { "boot" }, info.OtpFuncCalledByXip);
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>Stands in for the Q-Code compiler: writes the given console lines, then exits.</summary>
        private class ConsoleLinesTool : IToolInfo
        {
            private readonly string[] _lines;
            public ConsoleLinesTool(params string[] lines) { _lines = lines; }
            public event EventHandler ProcessExited { add { } remove { } }
            public string ExecutableName => "qcode.exe";
            public ToolId Id => ToolId.QCode;
            public string InstallDir => "";
            public ProductVersion Version => new ProductVersion();
            public bool HasExited => true;
            public bool Invoke() => Invoke(new DefaultInvokeParameter());
            /// <summary>
            /// Sends each line to the parameter's StdOut handler, then one null line after the
            /// last. No process is started, and HasExited is always true.
            /// </summary>
            public bool Invoke(AbstractInvokeParameter config)
            {
                foreach (var line in _lines) config.StdOut(null, line);
                config.StdOut(null, null);
                return true;
            }
            public void Kill() { }
            public void WaitForExit() { }
        }

        [Fact]
        public void QCodeLegacyBuild_OverRomSizeFollowedByOtherMessagesFails()
        {
            // The OVER_ROM_SIZE message is not the last line, so the build must fail because the
            // message appeared at all, not because it ended the output.
            var tool = new ConsoleLinesTool(new Quaneno.Tools.QCode.QCodeConsoleMessage("OVER_ROM_SIZE").GetConsoleText(),
                new Quaneno.Tools.QCode.QCodeConsoleMessage("done").GetConsoleText());
            var build = new Quaneno.Tools.QCode.BuildService.QCodeBuildLegacyImpl(tool);
            Assert.False(build.Build(new Quaneno.Tools.QCode.QCodeCompilerInvokeParameter("a.prj")));
        }

        [Fact]
        public void NycIdeInvokeParameter_BelowVersion472GivesNoCommandLine()
        {
            var parameter = new Quaneno.Tools.VALNEBEX.VALNEBEXCompilerInvokeParameter("C:\\a.nyprj");
            // 4.71 is below 4.72, so GetCmdParam returns null instead of a command line.
            Assert.Null(parameter.GetCmdParam(ToolId.NYCIDE, new ProductVersion("4", "71", "0", "00")));
        }

        #endregion

        #region Revision history lists

        /// <summary>
        /// The History commands hand these lists to the history window (056 RevisionHistoryWpf), which
        /// steps onto the list's first child, inserts the tool's lines after it and rewrites each
        /// history_item: each list loads that way, with no entry of its own.
        /// </summary>
        [Theory]
        [InlineData("Quaneno.BelnoRen.Properties.Resources", "HistoryData")]
        [InlineData("Quaneno.CALVAVO.Properties.Resources", "HistoryData")]
        [InlineData("Quaneno.SpiEncoder.Properties.Resources", "HistoryData")]
        [InlineData("Quaneno.Quick_IO.Properties.Resources", "HistoryData")]
        [InlineData("Quaneno.VoiceEncoder.Properties.Resources", "HistoryData")]
        [InlineData("Mp3Like.Properties.Resources", "History")]
        public void HistoryListTakesTheHistoryWindowsLines(string resources, string key)
        {
            // Each resource is a byte array of XML, read from ChipSeries' assembly under the given
            // resource name and key.
            var data = (byte[])new System.Resources.ResourceManager(resources, typeof(ChipSeries).Assembly).GetObject(key);
            var doc = new System.Xml.XmlDocument();
            doc.Load(new MemoryStream(data));
            var navigator = doc.CreateNavigator();
            navigator.MoveToRoot();
            navigator.MoveToFirstChild();
            navigator.MoveToFirstChild();
            // The insert places a sibling after the document element's first child, so it relies
            // on history_list having a child. Otherwise the navigator would stay on the document
            // element, where no sibling can be added.
            navigator.InsertElementAfter(string.Empty, "toolname", string.Empty, "tool");

            // After the insert, the root is still history_list and it contains no history_item.
            Assert.Equal("history_list", doc.DocumentElement.Name);
            Assert.Empty(doc.GetElementsByTagName("history_item"));
        }

        #endregion

        #region 055 config blocks read back

        /// <summary>
        /// A block the mask option window saves (ConfigBlockConverter.ConvertTo, body header of 8
        /// bytes) is read back into the body when a project or bin file opens (LoadFrom).
        /// </summary>
        private static T ReadBack<T>(byte[] block, T body) where T : class, IMicronMaskRom
        {
            // LoadFrom takes the body by ref, so the result is cast from read rather than from
            // body.
            IMicronMaskRom read = body;
            // 8 is the length of the block's header, which is skipped before the options are read.
            Assert.True(ConfigBlockConverter.LoadFrom(block, ref read, 8));
            return (T)read;
        }

        [Theory]
        [InlineData(MicronPinType.RESET)]
        [InlineData(MicronPinType.GPIO_PD_50K)]
        public void Nx1EfBlock_ReadsTheResetPinBack(MicronPinType type)
        {
            // PA0 of this body can act as reset, so its type can switch between RESET and a
            // pulled-down GPIO.
            var body = (Nx1MaskRom)MaskRomManager.GetBody(MaskRomId.NX11FS20A);
            var pin = (Nx1MicronPin)body.GetPin(MicronPort.PA, 0);
            Assert.True(pin.Supports(MicronPinFunction.RESET));
            pin.Type = type;
            var block = ConfigBlockConverter.ConvertTo(body);
            Assert.True(block.Length > 8);

            // The opposite type is set before reading, so the assert shows that the block restores
            // the saved type.
            pin.Type = type == MicronPinType.RESET ? MicronPinType.GPIO_PD_50K : MicronPinType.RESET;
            Assert.Equal(type, ((Nx1MicronPin)ReadBack(block, body).GetPin(MicronPort.PA, 0)).Type);
        }

        [Theory]
        [InlineData(LvrVoltage.V24, LvrVoltage.V30)]
        [InlineData(LvrVoltage.V30, LvrVoltage.V18)]
        public void Nx1Block_ReadsTheLvrVoltageBack(LvrVoltage saved, LvrVoltage before)
        {
            var body = (Nx1MaskRom)MaskRomManager.GetBody(MaskRomId.NX11P22A);
            body.LvrVoltage = saved;
            var block = ConfigBlockConverter.ConvertTo(body);
            Assert.True(block.Length > 8);

            // A different voltage is set first, so a read that did nothing would fail the assert.
            body.LvrVoltage = before;
            Assert.Equal(saved, ReadBack(block, body).LvrVoltage);
        }

        [Fact]
        public void IxbeZoBlock_IsMadeWithAPwmPinAtItsResetType()
        {
            var body = (IxbeZoMaskRom)MaskRomManager.GetBody(MaskRomId.NY5Q026A);
            // A PWM function is added to PC0 before ResetMaskOptions runs, and making the block
            // must still succeed after that.
            body.GetPin(MicronPort.PC, 0).AddFunction(MicronPinFunction.PWM_OUTPUT);
            body.ResetMaskOptions();
            Assert.True(ConfigBlockConverter.ConvertFrom(body).Success);
        }

        [Fact]
        public void NY8F2241Block_ReadsTheNY8BE64APwmPinBack()
        {
            // A profile of 8 PA pins and 6 PB pins, 14 in all, for a body built by hand.
            var profile = new MicronMaskRomProfileBase(ChipFamily.NY8A, new NY8MicronPin());
            foreach (var port in new[] { MicronPort.PA, MicronPort.PB })
                for (var feet = 0; feet < (port == MicronPort.PA ? 8 : 6); feet++)
                    profile.AddPin(profile.CreatePin(port, feet));
            var body = new NY8MaskRom(MaskRomId.NY8F2241, ChipSeries.NY8AA, profile) { ConfigSizeInWord = 32 };
            // The newly built body starts with its PWM mapping set to NY8BE64A.
            Assert.Equal(MaskRomId.NY8BE64A, body.PwmMappingBody);
            // Only PB3 is left enabled, so a read-back that drops or moves it will show up.
            foreach (NY8MicronPin pin in body.Pins)
                pin.PwmOutput = OptionSwitch.DISABLE;
            ((NY8MicronPin)body.GetPin(MicronPort.PB, 3)).PwmOutput = OptionSwitch.ENABLE;
            var block = ConfigBlockConverter.ConvertTo(body);
            Assert.True(block.Length > 8);

            // The mapping is changed before reading. Given the NY8 convert config, LoadFrom
            // restores both the mapping and PB3, while PA4 stays disabled.
            body.PwmMappingBody = MaskRomId.NY8BM62D;
            IMicronMaskRom read = body;
            Assert.True(ConfigBlockConverter.LoadFrom(block, ref read, 8, new NY8ConfigBlockConvertConfig()));
            Assert.Equal(MaskRomId.NY8BE64A, body.PwmMappingBody);
            Assert.Equal(OptionSwitch.ENABLE, ((NY8MicronPin)body.GetPin(MicronPort.PB, 3)).PwmOutput);
            Assert.Equal(OptionSwitch.DISABLE, ((NY8MicronPin)body.GetPin(MicronPort.PA, 4)).PwmOutput);
        }

        #endregion
    }
}
