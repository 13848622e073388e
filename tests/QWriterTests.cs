/*
 * Exercises the Q-Writer pieces that run without hardware: the bin-file check of BinFileService,
 * and the command-line path of the exe's Main, run through reflection with Console.Out captured.
 * It also covers program actions that must stop when no writer answers, plus language resources,
 * export-config formatting, the crypto round trip and the NY4 verify. Each test gets its own
 * temporary folder, created with the English culture in the constructor and deleted with its
 * contents in Dispose. The bin for the loaded-bin command-line test is built on the fly by the
 * assembler and linker runners.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Quaneno.Bin.Core;
using Quaneno.QWriter.Actions;
using Quaneno.QWriter.Core;
using Quaneno.USBClassLibrary;
using Quaneno.Web.Plugin;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// Q-Writer (084 with its start in 098_QWriter/start, Q-Writer.exe): the bin check of its
    /// BinFileService, the command-line path its Main takes with arguments, and the program actions
    /// against the USB writers, which answer "no device" here.
    /// </summary>
    public class QWriterTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets a distinct folder.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "qwriter-" + Guid.NewGuid().ToString("N"));

        public QWriterTests()
        {
            Directory.CreateDirectory(dir);
            // The culture is fixed to English before each test so that printed messages and the
            // culture test start from a known state.
            LanguageMessage.ChangeCulture(LanguageMessage.EnUs);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>Runs Q-Writer.exe's Main (built beside the tests in bin/) and returns what it printed.</summary>
        private static string RunQWriter(params string[] args)
        {
            // The exe is loaded from the test output folder. Main is static and non-public, so it
            // is found with those binding flags.
            var exe = System.Reflection.Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Q-Writer.exe"));
            var main = exe.GetType("Q_Writer.Start.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            var oldOut = Console.Out;
            var writer = new StringWriter();
            // Console.Out is process-wide, so it is swapped only for the call and restored in
            // finally. An exception from Main arrives wrapped in a TargetInvocationException.
            Console.SetOut(writer);
            try
            {
                main.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(oldOut);
            }
            return writer.ToString();
        }

        private string NotABin()
        {
            var path = Path.Combine(dir, "junk.bin");
            // Eight arbitrary bytes give a file that exists but is not a valid bin.
            File.WriteAllBytes(path, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });
            return path;
        }

        [Fact]
        public void BinCheckRefusesMissingAndForeignFiles()
        {
            var service = new BinFileService();
            var errors = new List<string>();
            var loaded = new List<bool>();
            service.ShowErrorMessage += errors.Add;
            service.ChangeBinFileEvent += loaded.Add;

            service.OpenBinFile(Path.Combine(dir, "none.bin"));
            // A missing path and a junk file fail in different ways: the first sets ErrorMessage,
            // the second BinFileErrorCode.
            Assert.Equal(MessageTable.BIN_FILE_NOT_FOUND, service.ErrorMessage);
            service.OpenBinFile(NotABin());
            Assert.Equal(BinFileErrorCode.INVALID_BIN_FILE, service.BinFileErrorCode);

            // ChangeBinFileEvent fires with false for each failed open. ShowErrorMessage is
            // expected only once, from CheckBinValid.
            Assert.Equal(new[] { false, false }, loaded);
            Assert.False(service.CheckBinValid());
            Assert.Equal(new[] { MessageTable.NO_BIN_FILE }, errors);
        }

        [Fact]
        public void CommandLineReportsAnUnreadableBinAndStops()
        {
            var output = RunQWriter(NotABin(), "/device=MCU_Writer", "/chip=Unknown", "/language=en-US", "/chiptype=otp");

            // For a bin that fails to load, Main prints one error line and goes no further.
            Assert.Equal("error: " + MessageTable.NO_BIN_FILE, output.Trim());
        }

        [Fact]
        public void CommandLineReportsNoWriterForALoadedBin()
        {
            var src = Path.Combine(dir, "t.asm");
            File.WriteAllText(src, "start:\n\tMVLA\t5\n\tJMP\tstart\n");
            var obj = Path.Combine(dir, "t.o");
            var output = Path.Combine(dir, "out");
            // Both runners return 0 on success. The linker writes out.bin, which Main then loads.
            Assert.Equal(0, new Quaneno.Assembly.Cmd.Runner(new NullWriter()).Run(new[] { "-p", "NY4B105A", "-o", obj, src }));
            Assert.Equal(0, new Quaneno.Linker.Lib.Runner(new NullWriter()).Run(new[] { "-p", "NY4B105A", "-B", "-o", output, obj }));

            var printed = RunQWriter(output + ".bin", "/device=MCU_Writer", "/chip=Unknown", "/language=en-US", "/chiptype=otp");

            // A bin that loads gets past the check, so the first failure is the absent MCU_Writer.
            Assert.Equal("error: " + MessageTable.DEVICE_NOT_CONNECT, printed.Trim());
        }

        [Fact]
        public void LanguageMenuFindsItsDictionaryAndSwitchesTheCulture()
        {
            // MainWindow's En/Tw/Ch items: LanguageService.SetLanguage loads the dictionary at
            // GetLanguageSourceString from the application's resources, then changes the culture.
            var exe = System.Reflection.Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Q-Writer.exe"));
            var keys = new List<string>();
            // WPF compiles each XAML page to BAML under a lowercase key in the g.resources stream,
            // hence the lowercasing and the extension swap below.
            using (var reader = new System.Resources.ResourceReader(exe.GetManifestResourceStream("Q-Writer.g.resources")))
            {
                foreach (System.Collections.DictionaryEntry entry in reader)
                {
                    keys.Add((string)entry.Key);
                }
            }
            foreach (var language in new[] { LanguageMessage.EnUs, LanguageMessage.ZhTw, LanguageMessage.ZhCn })
            {
                Assert.Contains(LanguageMessage.GetLanguageSourceString(language).ToLowerInvariant().Replace(".xaml", ".baml"), keys);
            }

            LanguageMessage.ChangeCulture(LanguageMessage.ZhTw);
            Assert.Equal(LanguageMessage.ZhTw, System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
            // The English culture is put back so that later tests are not affected.
            LanguageMessage.ChangeCulture(LanguageMessage.EnUs);
        }

        public static IEnumerable<object[]> ProgramActions()
        {
            // Each row pairs a label with an action and its writer; the label only appears as the
            // assertion message.
            yield return new object[] { "otp", new OtpProgramAction(new NY8OTPWriterB(new WritingTimeAction()), new OtpSelectResult(true, false, null)) };
            yield return new object[] { "eeprom", new EepromProgramAction(new MCUWriter(new WritingTimeAction())) };
            yield return new object[] { "spi", new SpiProgramAction(new SmartWriterA(new WritingTimeAction())) };
        }

        [Theory]
        [MemberData(nameof(ProgramActions))]
        public void ProgramActionsStopAtAnAbsentWriter(string kind, DeviceExecuteBase action)
        {
            ActionResult result = null;
            // With CreateThread false the test expects ActionEnded to have fired before Execute
            // returns, since result is read right after the call.
            action.CreateThread = false;
            action.ActionEnded += r => result = r;

            action.Execute(null, new WriterConfigData(new System.Threading.CancellationToken()));

            Assert.False(result.Success, kind);
            // All three kinds are expected to report the same OTP_WRITER_NOT_CONNECTED message.
            Assert.Equal(MessageTable.OTP_WRITER_NOT_CONNECTED, result.Message);
        }

        [Fact]
        public void ExportConfigKeepsATrimOffsetPointUnderACommaLocale()
        {
            // The offset shown is parsed back with the invariant culture when the file is written.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE writes 0.5 as 0,5, so the expected "+0.5" shows that the offset is formatted
            // with a point whatever the thread culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var dialog = new Q_Writer.ViewModel.ExportOtpConfigFileViewModel(new UnknownBinFile(), new ConfigData { TrimOffset = 0.5f });

                Assert.Equal("+0.5", dialog.SelectTrimOffset);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void CryptoServiceDecryptsWhatItEncrypted()
        {
            // The OTP download log is kept encrypted and read back before new lines are added.
            var plain = System.Text.Encoding.UTF8.GetBytes("\"Date\",\"Result\"\n\"2026/12/14\",\"OK\"\n");
            var encrypted = new MemoryStream();
            Assert.True(CryptoService.Encrypt(new MemoryStream(plain), encrypted));

            var decrypted = new MemoryStream();
            // Both calls report success as a bool, and the decrypted bytes must equal the input
            // exactly.
            Assert.True(CryptoService.Decrypt(encrypted, decrypted));
            Assert.Equal(plain, decrypted.ToArray());
        }

        [Fact]
        public void Ny4IceVerifyAcceptsTheHighNibbleItEncodes()
        {
            // An NY4 word keeps 4 bits in its odd byte; ConvertToICData sends all of them, so the
            // read-back of 0x0C must verify as 0x0C.
            var command = new Quaneno.USBClassLibrary.NYDevices.ICE.Command.SiliconICECommand_NY4(null);
            var image = new byte[] { 0x95, 0x0C, 0x12, 0x07 };

            // Verify compares the bytes produced for the image with the image itself, so every bit
            // ConvertToICData sends has to be accepted.
            Assert.True(command.Verify(image, command.ConvertToICData(image)));
        }
    }
}
