using System;
using System.IO;
using System.Linq;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Parser;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// The Q-Code parser (074) as MP3-Like's project save runs it: a script is parsed into a
    /// compile unit whose statements carry the locations the save edits the text at.
    /// </summary>
    public class QCodeParserTests
    {
        [Fact]
        public void ScriptIsParsedIntoSectionsWithLocations()
        {
            var parser = new QCodeParser("[Option]\nICBody = NY4B105A\nClient = Quaneno\nVoltage = 3.0V\nPWM Current = Large\n\n[Path]\nPowerOn: PowerOn\n");
            parser.Parse();

            var unit = (QCodeCodeCompilationUnit)parser.CompileUnit;
            Assert.True(unit.TryGetSection("Option", out CodeSection option));
            var assigns = option.Statements.Cast<CodeVariableAssignStatement>().ToList();
            Assert.Equal(new[] { "ICBody", "Client", "Voltage", "PWM Current" }, assigns.Select(a => a.Name));
            Assert.Equal(new[] { "NY4B105A", "Quaneno", "3.0V", "Large" }, assigns.Select(a => a.InitExpression.ToString()));
            Assert.Equal(3, assigns[1].StartLocation.Line);
            Assert.Equal(0, assigns[1].StartLocation.Column);
            Assert.Equal("Quaneno".Length + "Client = ".Length, assigns[1].EndLocation.Column);

            Assert.True(unit.TryGetSection("Path", out CodeSection path));
            var powerOn = Assert.IsType<CodePathStatement>(Assert.Single(path.Statements));
            Assert.Equal("PowerOn", powerOn.Name);
        }

        [Fact]
        public void InputStateCountsTheInputPinsOfTheIOSection()
        {
            var parser = new QCodeParser("[Option]\nICBody = NY4B105A\nClient = Quaneno\nVoltage = 3.0V\n\n[I/O]\n"
                + "PA.0 = [Direction: Input, InputType: pull-high]\nPA.1 = [Direction: Input, InputType: pull-high]\n\n"
                + "[Input State]\nKey1:\tTR1    TR2/TR2F\n\n[Path]\nPowerOn: Key1\nTR1: Key1\nTR2: Key1\nTR2F: Key1\n");
            var info = parser.Parse();

            Assert.Empty(parser.Errors);
            var key1 = (Quaneno.QCode.Core.State<Quaneno.QCode.Core.InputState>)Assert.Single(info.InputStates);
            Assert.Equal("TR2", key1.Pathes[1].FallingPath);
            Assert.Equal("TR2F", key1.Pathes[1].RisingPath);
        }

        /// <summary>
        /// Only the whole word "switch" is the switch keyword: a state and path name that merely
        /// contains it stays a name.
        /// </summary>
        [Fact]
        public void NameContainingSwitchIsNotTheSwitchKeyword()
        {
            var parser = new QCodeParser("[Option]\nICBody = NY4B105A\nClient = Quaneno\nVoltage = 3.0V\n\n[I/O]\n"
                + "PA.0 = [Direction: Input, InputType: pull-high]\n\n[Input State]\nKeySwitch:\tTR1\n\n[Path]\nPowerOn: KeySwitch\nTR1: KeySwitch\n");
            parser.Parse();

            Assert.Empty(parser.Errors);
        }

        [Fact]
        public void BadOptionNameIsReportedWithItsMessage()
        {
            var parser = new QCodeParser("[Option]\nIC-Body = NY4B105A\nClient = Quaneno\n");
            parser.Parse();

            var error = Assert.Single(parser.Errors, e => e.StartLocation.Line == 2);
            Assert.Equal("Unknown option name.", error.Description);
            Assert.True(((QCodeCodeCompilationUnit)parser.CompileUnit).TryGetSection("Option", out CodeSection option));
            Assert.Equal("Client", Assert.IsType<CodeVariableAssignStatement>(Assert.Single(option.Statements)).Name);
        }

        /// <summary>
        /// A voice line with its options after the file behind " /", as the tree's writers put it,
        /// parses in the editor (as ParserService parses) with no message, and the voice visitor
        /// takes each option.
        /// </summary>
        [Fact]
        public void VoiceOptionsAfterTheFileReachTheVoiceVisitor()
        {
            string dir = Path.Combine(Path.GetTempPath(), "qc-voice-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            TestWave.Write(Path.Combine(dir, "x.wav"), 16000, new short[8000]);
            var parser = new QCodeParser("[Option]\nICBody = NY4B105A\nClient = Quaneno\nVoltage = 3.0V\n\n[Voice File]\nV0 = x.wav /5 /i=-3 /s\n\n[Path]\nPowerOn: PowerOn\n", Path.Combine(dir, "Song.qc"));
            var info = parser.Parse();
            Directory.Delete(dir, true);

            Assert.Empty(parser.Errors);
            var options = ((Quaneno.QCode.Core.EncodableFile)Assert.Single(info.VoiceFiles.Files)).EncodeOptions;
            Assert.Equal((Quaneno.Core.VoiceEncodingFactor)5, options["FACTOR"]);
            Assert.Equal(Quaneno.Core.NoiseFilterEqOptimizerType.Level7, options["OPTIMIZER"]);
            Assert.Equal(true, options["SPLIT"]);

            // The NX1 dialog writes the subband algorithm by its name, "SBC-1".
            TestWave.Write(Path.Combine(Directory.CreateDirectory(dir).FullName, "x.wav"), 16000, new short[8000]);
            parser = new QCodeParser("[Option]\nICBody = NX11FS23A\nClient = Quaneno\nVoltage = 3.0V\n\n[Voice File]\nV0 = x.wav /algorithm=SBC-1\n\n[Path]\nPowerOn: PowerOn\n", Path.Combine(dir, "Song.qc"));
            info = parser.Parse();
            Directory.Delete(dir, true);
            Assert.Empty(parser.Errors);
            Assert.Equal(Quaneno.Core.VoiceEncodingAlgorithm.SBC1, ((Quaneno.QCode.Core.EncodableFile)Assert.Single(info.VoiceFiles.Files)).EncodeOptions["ALGORITHM"]);
        }

        /// <summary>
        /// A voice line as the editor's voice dialogs and MP3-Like's export write it, each option
        /// after the file name behind " /", goes through the NY5+ compiler (QCodeBuilder, as the
        /// editor builds) as far as the same line with its option after a comma: the file name ends
        /// before the options, so the voice is opened and its factor taken to the encoder.
        /// </summary>
        [Fact]
        public void VoiceLineWithSlashOptionsCompilesAsItsCommaForm()
        {
            Func<string, string[]> build = line =>
            {
                string dir = Path.Combine(Path.GetTempPath(), "qc-voice-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                TestWave.Write(Path.Combine(dir, "x.wav"), 16000, new short[8000]);
                string file = Path.Combine(dir, "Song.qc");
                File.WriteAllText(file, "[Option]\nICBody = NY5Q026A\nClient = Quaneno\nVoltage = 3.0V\n\n[Voice File]\n" + line + "\n\n[Path]\nPowerOn: PowerOn\n");
                using (PortableNyasm.Install("Version = 2.23\nExecutableName = nyasm.exe\n"))
                {
                    var result = new Quaneno.QCode.Compiler.QCodeBuilder().Build(file, PortableNyasm.DebugConfig(dir));
                    Directory.Delete(dir, true);
                    return result.Messages.Select(m => m.Location.StartLine + ": " + m.Message).ToArray();
                }
            };

            string[] slash = build("V0 = x.wav /5");

            Assert.DoesNotContain(slash, m => m.Contains("Invalid open file") || m.Contains("Parse error"));
            Assert.Equal(build("V0 = x.wav, 5"), slash);
        }

        /// <summary>
        /// The NY7 clock is the "Clock" line the NY7 oscillator dialog writes: it is a known
        /// option and its value reaches the project options.
        /// </summary>
        [Fact]
        public void NY7ClockOptionReachesTheOptions()
        {
            var parser = new QCodeParser("[Option]\nICBody = NY7C520A\nClient = Quaneno\nVoltage = 3.0V\nClock = 2MHz\n\n[Path]\nPowerOn: PowerOn\n");
            var info = parser.Parse();

            Assert.Empty(parser.Errors);
            Assert.Equal(Quaneno.QCode.Core.ClockMode.C_2MHz, info.Options.OSC.Clock);
        }

        /// <summary>
        /// An Input_Resistor line before a pin's option list does not make the pin count as
        /// already defined.
        /// </summary>
        [Fact]
        public void InputResistorBeforeThePinKeepsThePinDefinition()
        {
            var parser = new QCodeParser("[Option]\nICBody = NY5Q026A\nClient = Quaneno\nVoltage = 3.0V\n\n[I/O]\n"
                + "Input_Resistor = [PA.0:strong]\nPA.0 = [Direction: Input]\n\n[Path]\nPowerOn: PowerOn\n");
            parser.Parse();

            Assert.Empty(parser.Errors);
        }

        /// <summary>
        /// A 2 x 2 key matrix on a 16-pin chip takes two inputs and two outputs with no message.
        /// </summary>
        [Fact]
        public void TwoByTwoMatrixOnASixteenPinChipIsPlaced()
        {
            var parser = new QCodeParser("[Option]\nICBody = NY5Q026A\nClient = Quaneno\nVoltage = 3.0V\n\n[I/O Pin]\nMatrix = 2*2\n\n[Path]\nPowerOn: PowerOn\n");
            var info = parser.Parse();

            Assert.Empty(parser.Errors);
            Assert.Equal(2, info.IoPinManager.MatrixInputs.Count);
            Assert.Equal(2, info.IoPinManager.MatrixOutputs.Count);
        }

        /// <summary>
        /// The UserDefine echo preset takes its delay and repeat from the user-defined entries it
        /// asks for.
        /// </summary>
        [Fact]
        public void UserDefinedEchoDelayAndRepeatAreTaken()
        {
            var parser = new QCodeParser("[Option]\nICBody = NX12P88A\nClient = Quaneno\nVoltage = 3.0V\n"
                + "SFX_ADPCM_Echo_Delay = UserDefine\nSFX_ADPCM_Echo_UD_Delay = 300ms\nSFX_ADPCM_Echo_UD_Repeat = 3\n\n[Path]\nPowerOn: PowerOn\n");
            var info = parser.Parse();

            Assert.Empty(parser.Errors);
            Assert.Equal(300, info.Options.SoundEffect.ADPCM_CH1_Echo.DelayTime);
            Assert.Equal(3, info.Options.SoundEffect.ADPCM_CH1_Echo.RepeatTimes);

            // Beside a preset other than UserDefine the user-defined entries still clash.
            parser = new QCodeParser("[Option]\nICBody = NX12P88A\nClient = Quaneno\nVoltage = 3.0V\n"
                + "SFX_ADPCM_Echo_Delay = Short\nSFX_ADPCM_Echo_UD_Delay = 300ms\nSFX_ADPCM_Echo_UD_Repeat = 3\n\n[Path]\nPowerOn: PowerOn\n");
            info = parser.Parse();
            Assert.Equal(new[] { 6, 7 }, parser.Errors.Select(e => e.StartLocation.Line).OrderBy(l => l));
            Assert.Equal(160, info.Options.SoundEffect.ADPCM_CH1_Echo.DelayTime);
        }

        /// <summary>
        /// The compilers' own parser (066) keeps every value of an option value list that uses a
        /// plus before a comma.
        /// </summary>
        [Fact]
        public void OptionValueListWithPlusThenCommaKeepsEveryValue()
        {
            var ec = new Quaneno.QCode.Compiler.BufferedErrorCollect();
            var tree = new Quaneno.QCode.Syntax.QcParser(ec).Parse(new MemoryStream(System.Text.Encoding.ASCII.GetBytes("[Option]\nPins = PA0+PA1,PA2\n")));

            var statement = tree.Sections.Single().Statements.Single();
            var texts = statement.Descendant().OfType<Quaneno.QCode.Syntax.IToken>().Select(t => t.OriginalText).ToList();
            Assert.Contains("PA1", texts);
            Assert.Contains("PA2", texts);
        }

        /// <summary>
        /// The port-to-pin remapping rewrites a register read of a whole port into bit copies, and
        /// leaves a later register assignment from one pin as it is.
        /// </summary>
        [Fact]
        public void PortToPinRemappingLeavesALaterPinAssignmentAlone()
        {
            var transformer = new Quaneno.QCode.Syntax.Transform.details.SyntaxTransformer();
            transformer.AddRule(new Quaneno.QCode.Syntax.Transform.details.IoRemappingPortToPinTransform(new Quaneno.QCode.Syntax.Transform.SimplePinRemappingService()));

            string text = transformer.Transform("[Path]\nPowerOn: R1 = PA, R2 = PA.1\n");

            Assert.Contains("R2 = PA.1", text);
            Assert.DoesNotContain("R2 = 0", text);
        }

        /// <summary>
        /// A whole port set from a number is rewritten into one assignment per pin, each pin
        /// written as the Q-Code pin name.
        /// </summary>
        [Fact]
        public void PortToPinRemappingWritesPinNames()
        {
            var transformer = new Quaneno.QCode.Syntax.Transform.details.SyntaxTransformer();
            transformer.AddRule(new Quaneno.QCode.Syntax.Transform.details.IoRemappingPortToPinTransform(new Quaneno.QCode.Syntax.Transform.SimplePinRemappingService()));

            Assert.Equal("[Path]\nPowerOn: PA.0 = 1, PA.1 = 0, PA.2 = 1, PA.3 = 0\n", transformer.Transform("[Path]\nPowerOn: PA = 5\n"));
        }

        /// <summary>
        /// Decimal time and frequency literals, and a debounce time with its unit in capitals, read
        /// the same on a machine whose culture writes decimals with a comma.
        /// </summary>
        [Fact]
        public void DecimalLiteralsAndUnitsReadTheSameInACommaCulture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var ec = new Quaneno.QCode.Compiler.BufferedErrorCollect();
                var loc = new Quaneno.QCode.Syntax.Location(1, 0, 1, 5);
                Assert.Equal(1.5, Quaneno.QCode.Syntax.TimeMsToken.CreateToken(ec, "1.5ms", loc).TimeInMs);
                Assert.Equal(2.5, Quaneno.QCode.Syntax.FrequencyKHzToken.CreateToken(ec, "2.5kHz", loc).ValueInKHz);

                object value;
                Assert.True(new Quaneno.QCode.Compiler.Options.Converters.DebounceTimeConverter().TryConvertFrom("20MS", loc, ec, out value));
                Assert.Equal(20, value);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }

    /// <summary>
    /// Variable steps of the compilers' shared code (066), built for an NY4 body through
    /// QCodeBuilder as the editor builds.
    /// </summary>
    [Collection("NYASM portable install")]
    public class QCodeSharedVariableStepTests
    {
        private static string[] Build(string rest, out Quaneno.QCode.Compiler.IBuildingResult result)
        {
            string dir = Path.Combine(Path.GetTempPath(), "qcshared-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "Song.qc");
            File.WriteAllText(file, "[Option]\nICBody = NY4B105A\nClient = Quaneno\nVoltage = 3.0V\n\n" + rest);
            var config = new Quaneno.QCode.Compiler.QCodeBuildConfig
            {
                GenerateChecklist = false,
                ShowNYASMDialog = false,
                PackSpiFlashData = true,
                KeepIntermediateFiles = true,
                BuildingDirectory = dir,
            };
            config.ServiceInstance.Add(new Tuple<Type, object>(typeof(Quaneno.QCode.Compiler.Service.IBodyFilter), new Quaneno.QCode.Core.Service.ChipService()));
            using (PortableNyasm.Install("Version = 2.23\nExecutableName = nyasm.exe\n"))
            {
                result = new Quaneno.QCode.Compiler.QCodeBuilder().Build(file, config);
            }
            string asm = Directory.GetFiles(dir, "*.asm", SearchOption.AllDirectories).SingleOrDefault();
            string[] lines = asm == null ? new string[0] : File.ReadAllLines(asm)
                .Select(l => (l.IndexOf(';') >= 0 ? l.Substring(0, l.IndexOf(';')) : l).Trim())
                .Where(l => l.Length > 0).ToArray();
            Directory.Delete(dir, true);
            return lines;
        }

        private static string Show(string[] lines, Quaneno.QCode.Compiler.IBuildingResult result)
        {
            return string.Join("\n", result.Messages.Select(m => m.Location.StartLine + ": " + m.Message)) + "\n--\n" + string.Join("\n", lines);
        }

        /// <summary>
        /// A difference of two numbers is loaded as the number it is.
        /// </summary>
        [Fact]
        public void DifferenceOfTwoNumbersIsLoadedAsItsValue()
        {
            Quaneno.QCode.Compiler.IBuildingResult result, expected;
            string[] lines = Build("[Path]\nPowerOn: R4 = 7 - 5\n", out result);
            string[] reference = Build("[Path]\nPowerOn: R4 = 2\n", out expected);

            string[] loads = lines.Where(l => l.StartsWith("Ri_Data", StringComparison.OrdinalIgnoreCase)).ToArray();
            Assert.True(loads.Any(), Show(lines, result));
            Assert.Equal(reference.Where(l => l.StartsWith("Ri_Data", StringComparison.OrdinalIgnoreCase)), loads);
        }
    }
}
