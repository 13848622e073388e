using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Quaneno.CALVAVO.Core;
using Quaneno.CALVAVO.Core.Util;
using Quaneno.CALVAVO.Device;
using Quaneno.Windows;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// CALVAVO (062 GUI over 063 core and 064 device layer), driven the way its view model and
    /// commands drive the project: open a download file, export the update package, edit the
    /// download steps and actions, and look for a device (the stand-ins answer that none is there).
    /// </summary>
    public class CalvavoTests
    {
        /// <summary>
        /// OpenCommand: Project.Open returns the message to show, and a refused file leaves no path.
        /// A bin file of a chip CALVAVO does not download (the linker's NY4 bin) is refused by chip.
        /// </summary>
        [Theory]
        [InlineData("missing", ErrorCode.E0001)]
        [InlineData("text", ErrorCode.E0003)]
        [InlineData("ny4bin", ErrorCode.E0004)]
        public void OpenRefusesFilesItCannotDownload(string kind, ErrorCode expected)
        {
            var dir = Path.Combine(Path.GetTempPath(), "calvavo-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, "in.bin");
            if (kind == "text")
            {
                File.WriteAllText(path, "not a bin file");
            }
            else if (kind == "ny4bin")
            {
                var src = Path.Combine(dir, "t.asm");
                File.WriteAllText(src, "start:\n\tMVLA\t5\n\tJMP\tstart\n");
                var obj = Path.Combine(dir, "t.o");
                Assert.Equal(0, new Quaneno.Assembly.Cmd.Runner(new NullWriter()).Run(new[] { "-p", "NY4B105A", "-o", obj, src }));
                Assert.Equal(0, new Quaneno.Linker.Lib.Runner(new NullWriter()).Run(new[] { "-p", "NY4B105A", "-B", "-o", Path.Combine(dir, "in"), obj }));
            }
            using (var project = new CALVAVODeviceProject(() => { }))
            {
                var message = project.Open(path);

                Assert.Equal(expected.GetMaessage(), message);
                Assert.NotEqual(string.Empty, message);
                Assert.Equal(string.Empty, project.DownloadFile.Value);
                Assert.Null(project.DownloadFile.BinFile);
                Assert.False(project.Memory.Enabled || project.SPIFlash.Enabled || project.MultiTimeProgramble.Enabled);
            }
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// ExportCommand with no file loaded: neither memory is enabled, so no package is built.
        /// </summary>
        [Fact]
        public void ExportWithoutFileBuildsNothing()
        {
            var target = Path.Combine(Path.GetTempPath(), "calvavo-" + Guid.NewGuid().ToString("N") + ".bin");
            using (var project = new CALVAVODeviceProject(() => { }))
            {
                Assert.Equal(ErrorCode.E0006.GetMaessage(), project.Export(target, false));
                Assert.False(File.Exists(target));
            }
        }

        /// <summary>
        /// The download step dialog: picking a type for the last selected step appends a blank step,
        /// a type picked for one selected step goes to every selected step, and the tooltip lists
        /// the steps without the trailing blank one.
        /// </summary>
        [Fact]
        public void StepSettingsFollowTheRules()
        {
            var project = new CALVAVOProject();
            var update = project.Memory.Update;
            Assert.Equal("Voice,0,0", update.ToolTipText);

            var last = update.Steps.Value[1];
            last.IsSelected.Value = true;
            last.Value = SectionType.MIDI;
            Assert.Equal(3, update.Steps.Value.Count);
            Assert.Equal(SectionType.Unknown, update.Steps.Value[2].Value);

            update.Steps.Value[0].IsSelected.Value = true;
            update.Steps.Value[0].Value = SectionType.Action;
            Assert.Equal(SectionType.Action, update.Steps.Value[1].Value);
            Assert.Equal(3, update.Steps.Value.Count);

            update.Steps.Value[2].StartIndex.Value = 2;
            update.Steps.Value[2].EndIndex.Value = 5;
            update.Move(2, 0);
            Assert.Equal(",2,5|Action,0,0|Action,0,0", update.ToolTipText);
            update.RemoveStep(0);
            Assert.Equal(new[] { "1", "2" }, update.Steps.Value.Select(step => step.Label));
            Assert.True(update.Steps.Value[1].Last);
        }

        /// <summary>
        /// The action check boxes: Program turns Erase on; Update switches between the source
        /// (All) and the step list (Custom); each change selects its memory.
        /// </summary>
        [Fact]
        public void ActionOptionsFollowTheRules()
        {
            var project = new CALVAVOProject();
            project.Memory.Erase.Value = false;
            project.Memory.Value = false;
            project.Memory.Program.Value = false;
            Assert.False(project.Memory.Erase.Value);
            project.Memory.Program.Value = true;
            Assert.True(project.Memory.Erase.Value);
            Assert.True(project.Memory.Value);

            project.SPIFlash.Value = false;
            project.SPIFlash.Update.Value = UpdateType.Custom;
            Assert.False(project.SPIFlash.Update.Source.Enabled);
            Assert.True(project.SPIFlash.Update.Steps.Enabled);
            Assert.True(project.SPIFlash.Value);
            Assert.True(project.Memory.Update.Source.Enabled);
        }

        /// <summary>
        /// The device path as the main window starts it: the device manager lists the serial ports,
        /// paired Bluetooth devices and writers; the stand-ins answer that no writer and no paired
        /// device is there, so those selectors stay off and nothing can be run on a device.
        /// </summary>
        [Fact]
        public void NoDeviceIsListed()
        {
            using (var project = new CALVAVODeviceProject(() => { }))
            {
                Assert.Empty(project.Connection.SolsaTiaice.List);
                Assert.False(project.Connection.SolsaTiaice.Enabled);
                Assert.Null(project.Connection.SolsaTiaice.Value);
                Assert.Empty(project.Connection.BluetoothDevice.List);
                Assert.False(project.Connection.BluetoothDevice.Enabled);
                Assert.False(project.Connection.IsBusy);
            }
        }
        [Fact]
        public void AboutReadsNameVersionAndCopyrightOfTheExe()
        {
            // AboutCommand opens AboutDialogWpf, and CheckUpdatesCommand builds the updater's request,
            // from these attributes of the entry assembly, CALVAVO.exe.
            var exe = System.Reflection.Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CALVAVO.exe"));

            var name = (Quaneno.Core.QuanenoProductNameAttribute)exe.GetCustomAttributes(typeof(Quaneno.Core.QuanenoProductNameAttribute), true)[0];
            var version = (Quaneno.Core.QuanenoProductVersionAttribute)exe.GetCustomAttributes(typeof(Quaneno.Core.QuanenoProductVersionAttribute), true)[0];
            var copyright = (Quaneno.Core.QuanenoCopyrightAttribute)exe.GetCustomAttributes(typeof(Quaneno.Core.QuanenoCopyrightAttribute), true)[0];

            Assert.Equal("CALVAVO 1.40", name.ProductName);
            Assert.Equal("1.40.250904", version.Version.BuildVersion);
            Assert.Equal("Copyright (C) 2025 Quaneno", copyright.ToString());
        }

        static string Root([System.Runtime.CompilerServices.CallerFilePath] string file = "") => Path.GetDirectoryName(Path.GetDirectoryName(file));

        /// <summary>
        /// Help > Language sets ViewModel.CultureInfo, which saves the choice; its type holds WPF
        /// fields that do not load under Mono, so the save is taken as its source writes it. The
        /// start (CALVAVO.exe's Main) then takes that language before it opens the WPF window.
        /// </summary>
        [Fact]
        public void LanguageTheMenuSavesIsTheOneTheStartReads()
        {
            var source = File.ReadAllText(Path.Combine(Root(), "062_QuanenoCALVAVO/src/Core/ViewModel.cs"));
            var save = Regex.Match(source, @"Registry\.SetValue\(RegistryLocation\.(\w+), \$@""(.+?)"", ""Language""");
            Registry.SetValue((RegistryLocation)Enum.Parse(typeof(RegistryLocation), save.Groups[1].Value), save.Groups[2].Value, "Language", "zh-TW");
            var culture = Thread.CurrentThread.CurrentCulture;
            var uiCulture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                var exe = System.Reflection.Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CALVAVO.exe"));
                exe.GetType("Startup.Startup").GetMethod("Main").Invoke(null, new object[] { new string[0] });

                Assert.Equal("zh-TW", Thread.CurrentThread.CurrentUICulture.Name);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(save.Groups[2].Value, false);
            }
        }

        /// <summary>
        /// Whole-image download (DownloadAction_NX1.AllAction): the block goes to its write
        /// address, so that address plus the length must fit the device body, whatever the block's
        /// offset in the image. A block for 0x8000 does not fit a 0x4000 body and nothing is
        /// written; a block that sits at image offset 0x9000 but goes to address 0 fits.
        /// </summary>
        [Theory]
        [InlineData(0x20u, 0x8000u, false)]
        [InlineData(0x9000u, 0x0u, true)]
        public void WholeImageMustFitTheBodyAtItsWriteAddress(uint imageOffset, uint address, bool fits)
        {
            using (var project = new CALVAVODeviceProject(() => { }))
            {
                var device = new FakeWriter { BodySize = 0x4000 };
                var information = Tuple.Create<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>(imageOffset, 0x1000, address, null);
                var args = new object[] { project.TotalProgress, device, new List<byte>(), (Action<System.Action>)(a => a()),
                    (Func<byte[]>)UARTCommand.GenerateSPIFlashModeCommand, new OptionBase<bool>(true, true), "SPI Flash",
                    new byte[0xA000], information, 4096, false, false };

                var result = (bool)typeof(DownloadAction_NX1).GetMethod("AllAction", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(new DownloadAction_NX1(project.Connection, project), args);

                Assert.Equal(fits, result);
                Assert.Equal(fits ? 0x1000 : 0, device.Written.Count(b => b.Key >= address && b.Key < address + 0x1000));
                Assert.Equal(!fits, project.Messages.Any(m => m.Code == ErrorCode.OperatingRangeGreatertThanMaximum));
            }
        }

        /// <summary>
        /// XIP erase (DownloadAction_NX1.XIPAction) on a device whose header reports an area end of
        /// 0, which the header checks let through: the header sector is written back with the XIP
        /// fields cleared and nothing further is erased.
        /// </summary>
        [Fact]
        public void XipEraseWithAreaEndZeroRewritesTheHeaderOnly()
        {
            using (var project = new CALVAVODeviceProject(() => { }))
            {
                var device = new FakeWriter();
                BitConverter.GetBytes(0x1234u).CopyTo(device.Memory, 1008);
                BitConverter.GetBytes(1230217836u).CopyTo(device.Memory, 996);
                BitConverter.GetBytes(0x800u).CopyTo(device.Memory, 1012);
                BitConverter.GetBytes(0u).CopyTo(device.Memory, 1020);
                device.Memory[0x800] = 0x11;
                var information = Tuple.Create<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>(0, 0x100, 0, null);
                var args = new object[] { project.TotalProgress, device, new List<byte>(), (Action<System.Action>)(a => a()),
                    (Func<byte[]>)UARTCommand.GenerateSPIFlashModeCommand, new OptionBase<bool>(false, true), "SPI Flash",
                    new byte[0x100], information, 0u, 0u, false, false };

                var result = (bool)typeof(DownloadAction_NX1).GetMethod("XIPAction", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(new DownloadAction_NX1(project.Connection, project), args);

                Assert.True(result);
                Assert.False((bool)args[args.Length - 1]);
                Assert.Equal(4096, device.Written.Count);
                Assert.Equal(0u, BitConverter.ToUInt32(device.Memory, 1008));
                Assert.Equal(0xFF, device.Memory[0x800]);
                Assert.Empty(device.Erased);
            }
        }

        /// <summary>
        /// A writer on the serial link, answering the commands DownloadAction_NX1 sends as a device
        /// does: mode change, body size, read, write and sector erase.
        /// </summary>
        private sealed class FakeWriter : IConnectionElement
        {
            private readonly Queue<byte> replies = new Queue<byte>();

            public uint BodySize { get; set; }

            public byte[] Memory { get; } = Enumerable.Repeat((byte)0xFF, 0x10000).ToArray();

            public Dictionary<uint, byte> Written { get; } = new Dictionary<uint, byte>();

            public List<uint> Erased { get; } = new List<uint>();

            public int DataTimeOutMillisecond => 2000;

            public int WriteTimeout { get; set; }

            public bool IsOpen => true;

            public int BytesToRead => replies.Count;

            public void Open() { }

            public void Close(int timeout) { }

            public void Reconnect() { }

            public void Dispose() { }

            public int Read(byte[] buffer, int offset, int count)
            {
                var n = 0;
                for (; n < count && replies.Count > 0; n++)
                {
                    buffer[offset + n] = replies.Dequeue();
                }
                return n;
            }

            public void Write(byte[] buffer, int offset, int count)
            {
                var key = System.Text.Encoding.ASCII.GetString(buffer, offset, 7);
                var at = offset + 14;
                switch (key)
                {
                    case "NYISPEF":
                    case "NYISPSF":
                        Reply(0x02, new byte[0]);
                        break;
                    case "NYISPGS":
                        Reply(0x07, BitConverter.GetBytes(BodySize));
                        break;
                    case "NYISPRD":
                        {
                            var address = BitConverter.ToUInt32(buffer, at + 1);
                            var length = BitConverter.ToUInt16(buffer, at + 5);
                            var payload = new List<byte>(BitConverter.GetBytes((ushort)address));
                            payload.AddRange(BitConverter.GetBytes(length));
                            payload.AddRange(Memory.Skip((int)address).Take(length));
                            payload.AddRange(BitConverter.GetBytes((uint)payload.Sum(b => (int)b)));
                            replies.Enqueue((byte)'N');
                            replies.Enqueue((byte)'Y');
                            replies.Enqueue(0x85);
                            replies.Enqueue(0);
                            replies.Enqueue(8);
                            foreach (var b in payload)
                            {
                                replies.Enqueue(b);
                            }
                            break;
                        }
                    case "NYISPWR":
                        {
                            var source = BitConverter.ToUInt32(buffer, at + 1);
                            var size = BitConverter.ToUInt16(buffer, at + 5);
                            var target = BitConverter.ToUInt32(buffer, at + 7);
                            for (var i = 0; i < size; i++)
                            {
                                Written[(uint)(target + i)] = buffer[at + 11 + i];
                                if (target + i < Memory.Length)
                                {
                                    Memory[target + i] = buffer[at + 11 + i];
                                }
                            }
                            Reply(0x03, BitConverter.GetBytes((ushort)source));
                            break;
                        }
                    case "NYISPSE":
                        {
                            var address = BitConverter.ToUInt32(buffer, at + 1);
                            Erased.Add(address);
                            Reply(0x06, BitConverter.GetBytes((ushort)address));
                            break;
                        }
                }
            }

            private void Reply(byte type, byte[] payload)
            {
                foreach (var b in new byte[] { (byte)'N', (byte)'Y', type, 0, (byte)payload.Length }.Concat(payload))
                {
                    replies.Enqueue(b);
                }
            }
        }
    }
}
