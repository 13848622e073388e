/*
 * Finds operation implementations, tracks signals per pin, exposes action-file and channel state,
 * and converts resources into NY9T output files. Each variable-operation service hands a fixed
 * list of candidate commands, shared by all its instances, to a resolver that does the matching
 * against an expression. VdxService keeps a per-pin list of labels with their locations, and
 * VioFileService reads and writes state held on the QCodeProgram it was given. The converter
 * configs define value equality over their fields. The S9x and T9x converters each copy their
 * source into a requested resource slot, transform it there, and return a result that points at
 * the new file.
 */
namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl;
    using Quaneno.QCode.Compiler.Service;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Each call builds a fresh binary resolver and passes it the shared candidate list, so no
    /// state survives between calls.
    /// </summary>
    internal class VariableLeftShiftImplementService : IVariableLeftShiftImplementService
    {
        /// <summary>
        /// Static and built once, so every instance of this service offers the same four command
        /// objects to the resolver, in this order.
        /// </summary>
        private static IEnumerable<IOperandCommand> impls = new IOperandCommand[] { new AssignReg8LeftShiftDataToReg8(), new AssignReg8LeftShiftRegToReg8(), new AssignRegLeftShiftDataToReg(), new AssignRegLeftShiftRegToReg() };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr) => 
            new NY9TBinaryVarOpImplementResolver().FindImplements(provider, expr, impls);
    }

    internal class VariableMultiplyImplementService : IVariableMultiplyImplementService
    {
        /// <summary>
        /// Same pattern as left shift, but matched by a multiply-specific resolver rather than the
        /// generic binary one.
        /// </summary>
        private static IEnumerable<IOperandCommand> impls = new IOperandCommand[] { new AssignRegMulRegToRegReg(), new AssignRegMulDataToRegReg(), new AssignReg8MulReg8ToReg8Reg8(), new AssignReg8MulDataToReg8Reg8() };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr) => 
            new NY9TVariableMultiplyImplementResolver().FindImplements(provider, expr, impls);
    }

    internal class VariableDivideImplementService : IVariableDivideImplementService
    {
        /// <summary>
        /// Six candidates, including variants whose names put the data operand on the left of the
        /// division, which the multiply list has no counterpart for.
        /// </summary>
        private static IEnumerable<IOperandCommand> impls = new IOperandCommand[] { new AssignRegDivRegToRegReg(), new AssignRegDivDataToRegReg(), new AssignDataDivRegToRegReg(), new AssignReg8DivReg8ToReg8Reg8(), new AssignReg8DivDataToReg8Reg8(), new AssignDataDivReg8ToReg8Reg8() };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr) => 
            new NY9TVariableDivideImplementResolver().FindImplements(provider, expr, impls);
    }

    internal class VariableModuloImplementService : IVariableModuloImplementService
    {
        /// <summary>
        /// Unlike the other services here, no candidate list is passed; the modulo resolver is
        /// called with only the provider and expression.
        /// </summary>
        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr) => 
            new ModuloVarOpImplementResolver().FindImplements(provider, expr);
    }

    internal class VariableDecreaseImplementService : IVariableDecreaseImplementService
    {
        /// <summary>
        /// Two candidates, matched by the unary resolver that increase and not also use.
        /// </summary>
        private static IEnumerable<IOperandCommand> impls = new IOperandCommand[] { new RegDec(), new Reg8Dec() };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr) => 
            new NY9TUnaryVarOpImplementResolver().FindImplements(provider, expr, impls);
    }

    internal class VariableIncreaseImplementService : IVariableIncreaseImplementService
    {
        private static IEnumerable<IOperandCommand> impls = new IOperandCommand[] { new RegInc(), new Reg8Inc() };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression ex) => 
            new NY9TUnaryVarOpImplementResolver().FindImplements(provider, ex, impls);
    }

    internal class VariableNotImplementService : IVariableNotImplementService
    {
        /// <summary>
        /// Six candidates for the unary resolver, more than any other unary list here.
        /// </summary>
        private static IEnumerable<IOperandCommand> impls = new IOperandCommand[] { new NotPin(), new NotPort(), new NotReg(), new NotReg8(), new NotReg8Bit(), new NotRegBit() };

        public IEnumerable<IOperandCommand> FindImplements(IServiceProvider provider, IExpression expr) => 
            new NY9TUnaryVarOpImplementResolver().FindImplements(provider, expr, impls);
    }
}
namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    using Quaneno.Core;
    using Quaneno.QCode;
    using Quaneno.QCode.Compiler.NY9T.Model;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// One label recorded on a pin, plus the source location that set it; equality drives
    /// de-duplication in VdxService.SetPinSignal.
    /// </summary>
    internal class VdxEntry
    {
        /// <summary>
        /// Labels compare case-insensitively while locations must be the same object: "Walk" and
        /// "WALK" with one shared location are equal, but two separately created locations never
        /// match, even if they hold the same position.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is VdxEntry))
            {
                return false;
            }
            VdxEntry entry = obj as VdxEntry;
            return (string.Compare(this.Label, entry.Label, true) == 0) && ReferenceEquals(this.Location, entry.Location);
        }

        /// <summary>
        /// Combines label, location and a fixed constant through the shared helper, so the hash
        /// follows the same two members that Equals compares.
        /// </summary>
        public override int GetHashCode() => 
            Quaneno.HashCodeHelper.GetHashCode(new object[] { this.Label, this.Location, 1083484711 });

        public string Label { get; set; }

        public Quaneno.Core.ITextLocation Location { get; set; }
    }

    internal class VdxService : IVdxService
    {
        /// <summary>
        /// Each list keeps entries in insertion order; the first one is the label GetPinSignal
        /// reports.
        /// </summary>
        private Dictionary<PinName, List<VdxEntry>> values = new Dictionary<PinName, List<VdxEntry>>();
        private QCodeProgram prog;

        public VdxService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        /// <summary>
        /// Yields an empty string when nothing is recorded at all, when the pin is absent, or when
        /// its list is empty; otherwise the first label ever set on the pin wins, and later labels
        /// never replace it.
        /// </summary>
        public string GetPinSignal(PinName pin) => 
            (this.values.Count == 0) ? string.Empty : ((!this.values.ContainsKey(pin) || !this.values[pin].Any<VdxEntry>()) ? string.Empty : this.values[pin].First<VdxEntry>().Label);

        /// <summary>
        /// The first signal for a pin creates its list; later calls append only if no equal entry
        /// exists. Setting "Run" twice with the same location object stores one entry, while a
        /// different location object stores a second.
        /// </summary>
        public void SetPinSignal(PinName pin, string actionLabel, Quaneno.Core.ITextLocation location)
        {
            if (this.values.ContainsKey(pin))
            {
                List<VdxEntry> entries = this.values[pin];
                VdxEntry item = new VdxEntry {
                    Label = actionLabel,
                    Location = location
                };
                if (!entries.Contains(item))
                {
                    entries.Add(item);
                }
            }
            else
            {
                this.values[pin] = new List<VdxEntry>();
                this.values[pin].Add(new VdxEntry { 
                    Label = actionLabel,
                    Location = location
                });
            }
        }

        /// <summary>
        /// A pin with no entries gives an empty array; otherwise the projection is lazy over the
        /// live list, so entries added later show up, and adding while enumerating makes List throw
        /// InvalidOperationException.
        /// </summary>
        public IEnumerable<Tuple<string, Quaneno.Core.ITextLocation>> SignalsOnPin(PinName pin) => 
            !this.values.ContainsKey(pin) ? new Tuple<string, Quaneno.Core.ITextLocation>[0] : this.values[pin].Select<VdxEntry, Tuple<string, Quaneno.Core.ITextLocation>>(o => new Tuple<string, Quaneno.Core.ITextLocation>(o.Label, o.Location));

        /// <summary>
        /// Returns the dictionary's live key collection, so pins added after this call appear in
        /// it.
        /// </summary>
        public IEnumerable<PinName> VdxPins =>
            this.values.Keys;
    }
}
namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    using Quaneno.QCode.Compiler.NY9T.Model;
    using Quaneno.QCode.Compiler.NY9T.Model.Files;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Holds no state of its own; every member reads or changes fields on the program passed to the
    /// constructor.
    /// </summary>
    internal class VioFileService : IVioFileService
    {
        private QCodeProgram prog;

        public VioFileService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        /// <summary>
        /// An iterator, so the action-file list is read only when enumerated, and each enumeration
        /// reflects its contents at that moment.
        /// </summary>
        public IEnumerable<Tuple<string, NY9TQCodeActionFile>> AllVioFiles
        {
            get
            {
                foreach (KeyValuePair<string, NY9TQCodeActionFile> pair in this.prog.ActionFileList)
                {
                    yield return new Tuple<string, NY9TQCodeActionFile>(pair.Key, pair.Value);
                }
            }
        }

        /// <summary>
        /// Membership test on the program's set of used channel numbers, filled through
        /// SetChannelUsed.
        /// </summary>
        public bool IsChannelUsed(int channel) => 
            this.prog.actionChannels.Contains(channel);

        public void SetChannelUsed(int channel)
        {
            this.prog.actionChannels.Add(channel);
        }

        /// <summary>
        /// Marks a channel as looping by index into ActionLoop; nothing here clears the flag once
        /// set.
        /// </summary>
        public void SetLoopFlag(int channelIdx)
        {
            this.prog.ActionLoop[channelIdx] = true;
        }
    }
}
namespace Quaneno.QCode.Compiler.NY9T.Resources
{
    using Quaneno.Resources;
    using System;

    /// <summary>
    /// Settings for the S9x conversion; two configs are equal when both PWMCount and
    /// EnableExtension match.
    /// </summary>
    internal class S9xConvertConfigure : ResourceConvertConfig
    {
        public bool EnableExtension;
        public int PWMCount;

        public override bool Equals(object obj)
        {
            // The as-cast makes a null argument or any other type compare unequal rather than
            // throw.
            S9xConvertConfigure configure = obj as S9xConvertConfigure;
            return ((configure != null) && ((this.PWMCount == configure.PWMCount) && (this.EnableExtension == configure.EnableExtension)));
        }

        /// <summary>
        /// The type-name hash is mixed in so this config hashes differently from other config types
        /// with similar fields.
        /// </summary>
        public override int GetHashCode() => 
            Quaneno.HashCodeHelper.GetHashCode(new object[] { this.PWMCount, this.EnableExtension, "S9xConvertConfigure".GetHashCode() });
    }

    internal class T9xConvertConfigure : ResourceConvertConfig
    {
        public string TargetBody;

        public override bool Equals(object obj)
        {
            T9xConvertConfigure configure = obj as T9xConvertConfigure;
            // Body names compare case-insensitively, so "Body" and "BODY" give equal configs.
            return ((configure != null) && (string.Compare(this.TargetBody, configure.TargetBody, true) == 0));
        }

        public override int GetHashCode() => 
            Quaneno.HashCodeHelper.GetHashCode(new object[] { this.TargetBody, "T9xConvertConfigure".GetHashCode() });
    }
}
namespace Quaneno.QCode.Compiler.NY9T.Resources
{
    using Quaneno.QCode.Compiler.Resources;
    using System;

    internal class NY9TVdxConvertConfig : VdxConvertConfig
    {
        public bool EnableExtension;

        public override bool Equals(object obj)
        {
            NY9TVdxConvertConfig config = obj as NY9TVdxConvertConfig;
            // Requires the extension flag to match and then defers to the base config's equality
            // for the inherited settings.
            return ((config != null) && (this.EnableExtension == config.EnableExtension) && base.Equals(obj));
        }

        public override int GetHashCode() => 
            Quaneno.HashCodeHelper.GetHashCode(new object[] { base.GetHashCode(), this.EnableExtension, "NY9TVdxConvertConfig".GetHashCode() });
    }

    internal class NY9TVixConvertConfig : VixConvertConfig
    {
        public bool EnableExtension;

        public override bool Equals(object obj)
        {
            NY9TVixConvertConfig config = obj as NY9TVixConvertConfig;
            // Compression is compared here explicitly as well as through base.Equals, and the hash
            // below includes it too.
            return ((config != null) && ((this.EnableExtension == config.EnableExtension) && ((base.Compression == config.Compression) && base.Equals(obj))));
        }

        public override int GetHashCode() => 
            Quaneno.HashCodeHelper.GetHashCode(new object[] { base.GetHashCode(), this.EnableExtension, base.Compression, "NY9TVixConvertConfig".GetHashCode() });
    }
}
namespace Quaneno.QCode.Compiler.NY9T.Resources
{
    using Quaneno.ActionConverter;
    using Quaneno.ActionConverter.Action;
    using Quaneno.Action;
    using Quaneno.Action.Core;
    using Quaneno.QCode.Compiler;
    using Quaneno.QCode.Compiler.Resources;
    using Quaneno.Resources;
    using Quaneno.Signal;
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Turns a single VIO resource into an S9x file by running its channels through the PWM
    /// converter.
    /// </summary>
    internal class S9xConverter : AbstractResourceConverter
    {
        protected override IResourceConvertResult Convert(Quaneno.Resources.Resource src, ResourceConvertConfig cfg, ConvertContext context)
        {
            // Convert throws ArgumentException for a resource or config type that Support would
            // reject.
            if (!(src is SingleVioResource))
            {
                throw new ArgumentException("not vio resource");
            }
            if (!(cfg is S9xConvertConfigure))
            {
                throw new ArgumentException("not s9x configure");
            }
            SingleVioResource resource = src as SingleVioResource;
            S9xConvertConfigure configure = cfg as S9xConvertConfigure;
            ResourceSlot slot = context.Provider.GetService<IResourceSlotProvider>().Request();
            // A random name with a .vio extension inside the slot, so a copy never collides with
            // the source or other outputs.
            string destFileName = Path.Combine(slot.Path, Path.ChangeExtension(Path.GetRandomFileName(), "vio"));
            File.Copy(resource.SourceFileName, destFileName);
            context.Progress?.ProgressChange(5);
            VioFile vioFile = new VioFile(destFileName);
            List<IChannel> channels = vioFile.Channels;
            // Keeps only the first PWMCount channels: six channels with PWMCount 4 pass channels 0
            // to 3; when PWMCount is at least the count, all are kept.
            if (channels.Count > configure.PWMCount)
            {
                channels = channels.GetRange(0, configure.PWMCount);
            }
            NY9TPwmConverter converter = new NY9TPwmConverter {
                OutputListFile = false,
                Encrypt = true
            };
            // Extension is 2 with the extension option enabled and 1 without it.
            Ny9TSection section = new Ny9TSection {
                Channels = channels,
                Name = "NY9T",
                Text = "NY9T",
                Extension = configure.EnableExtension ? 2 : 1
            };
            List<byte> romData = new List<byte>();
            // An Inferior result ends the conversion at once with Success false and no output
            // file, though progress is still driven to 100.
            if (converter.Convert(section, out romData).Result == ConverterResults.Inferior)
            {
                context.Progress?.ProgressChange(100);
                return new S9xConvertResult(slot) { Success = false };
            }
            context.Progress?.ProgressChange(50);
            // Swaps only the extension of the copied file, so "abc.vio" in the slot becomes
            // "abc.s9x" in the same folder.
            string s9xFileName = Path.ChangeExtension(destFileName, ".s9x");
            // Any leftover file of that name is removed before the S9x data is written.
            if (File.Exists(s9xFileName))
            {
                File.Delete(s9xFileName);
            }
            S9xFile s9xFile = new S9xFile {
                Datas = romData.ToArray()
            };
            SignalFileManager.Write(s9xFileName, s9xFile);
            context.Progress?.ProgressChange(100);
            // RomSizeInByte is the length of the data the converter produced, the same bytes
            // written to the S9x file.
            return new S9xConvertResult(slot) { 
                Success = true,
                OutputFileName = s9xFileName,
                RomSizeInByte = romData.Count
            };
        }

        /// <summary>
        /// Accepts exactly the pairing that Convert checks for, a single VIO resource with an S9x
        /// config.
        /// </summary>
        protected override bool Support(Quaneno.Resources.Resource src, ResourceConvertConfig config) => 
            (src is SingleVioResource) && (config is S9xConvertConfigure);
    }
}
namespace Quaneno.QCode.Compiler.NY9T.Resources
{
    using Quaneno.Core;
    using Quaneno.QCode;
    using Quaneno.QCode.Compiler;
    using Quaneno.QCode.Compiler.Resources;
    using Quaneno.Resources;
    using Quaneno.QFile;
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Normalizes a T9x file: fills missing GUI settings, trims and masks its data arrays, writes a
    /// new copy into the slot, then reads that copy back to report its properties.
    /// </summary>
    internal class T9xConverter : AbstractResourceConverter
    {
        protected override IResourceConvertResult Convert(Quaneno.Resources.Resource s, ResourceConvertConfig c, ConvertContext context)
        {
            if (!(s is SingleT9xResource))
            {
                throw new ArgumentException("not t9x resource");
            }
            if (!(c is T9xConvertConfigure))
            {
                throw new ArgumentException("not t9x convert config");
            }
            SingleT9xResource resource = s as SingleT9xResource;
            T9xConvertConfigure configure = c as T9xConvertConfigure;
            context.Progress?.ProgressChange(0);
            ResourceSlot slot = context.Provider.GetService<IResourceSlotProvider>().Request();
            // The source is always copied under the fixed name src.t9x, so a given slot holds one
            // such copy.
            string sourceFileName = Path.Combine(slot.Path, "src.t9x");
            File.Copy(resource.SourceFileName, sourceFileName);
            context.Progress?.ProgressChange(10);
            T9xFileReader reader = new T9xFileReader(sourceFileName);
            // The config's target body is used only when the file names none; a body already in
            // the file is kept.
            if (reader.GuiInfo.BodyName == null)
            {
                reader.GuiInfo.BodyName = configure.TargetBody;
            }
            context.Progress?.ProgressChange(20);
            byte[] evDatas = reader.EvDatas;
            byte[] otpDatas = reader.OtpDatas;
            // Drops the first 8 bytes of the EV and OTP arrays; a null array stays null and is
            // written as such.
            if (reader.EvDatas != null)
            {
                evDatas = new byte[reader.EvDatas.Length - 8];
                Array.Copy(reader.EvDatas, 8, evDatas, 0, evDatas.Length);
            }
            if (reader.OtpDatas != null)
            {
                otpDatas = new byte[reader.OtpDatas.Length - 8];
                Array.Copy(reader.OtpDatas, 8, otpDatas, 0, otpDatas.Length);
            }
            // Keeps only the low two bits of every odd-index byte, leaving even-index bytes as
            // they are: 0x5E at index 1 becomes 0x02. The arrays are changed in place before they
            // are written.
            Action<byte[]> action = delegate (byte[] lst) {
                for (int i = 1; i < lst.Length; i += 2)
                {
                    lst[i] = (byte) (lst[i] & 3);
                }
            };
            if (reader.Datas != null)
            {
                action(reader.Datas);
            }
            if (evDatas != null)
            {
                action(evDatas);
            }
            if (otpDatas != null)
            {
                action(otpDatas);
            }
            // With no flags present, sixteen false entries are created, so the later scan for
            // manual edits finds none.
            if (reader.GuiInfo.IsManualEditDiffCount == null)
            {
                int diffCount = 0x10;
                reader.GuiInfo.IsManualEditDiffCount = new bool[diffCount];
                for (int i = 0; i < diffCount; i++)
                {
                    reader.GuiInfo.IsManualEditDiffCount[i] = false;
                }
            }
            // When no group list is present, one default GroupInfo is added per touch key, so a
            // program with 4 touch keys ends up with 4 groups. A null list is first replaced by an
            // empty one, which then gets filled here.
            if ((reader.GuiInfo.GroupInfoList == null) || (reader.GuiInfo.GroupInfoList.Count == 0))
            {
                if (reader.GuiInfo.GroupInfoList == null)
                {
                    reader.GuiInfo.GroupInfoList = new List<GroupInfo>();
                }
                int keyCount = reader.GuiInfo.TouchKeyNumber;
                for (int i = 0; i < keyCount; i++)
                {
                    reader.GuiInfo.GroupInfoList.Add(new GroupInfo());
                }
            }
            context.Progress?.ProgressChange(50);
            // The reader is closed before the new file is written, and later reopened on that new
            // file.
            reader.Close();
            string internalFileName = Path.Combine(slot.Path, Path.ChangeExtension(Path.GetRandomFileName(), ".t9x"));
            // The writer gets a new file stream and is closed immediately, so the file is complete
            // before it is read back.
            new T9xFileWriter(new FileStream(internalFileName, FileMode.Create, FileAccess.ReadWrite), reader.Datas, evDatas, otpDatas, reader.GuiInfo).Close();
            context.Progress?.ProgressChange(80);
            // Reported values come from the rewritten file, not from the in-memory settings
            // changed above.
            reader = new T9xFileReader(internalFileName);
            bool edited = false;
            // Any true diff-count flag marks the file as manually edited; the background flag is
            // consulted only when the flag array is absent.
            if (reader.GuiInfo.IsManualEditDiffCount != null)
            {
                Array.ForEach<bool>(reader.GuiInfo.IsManualEditDiffCount, delegate (bool o) {
                    if (o)
                    {
                        edited = true;
                    }
                });
            }
            else
            {
                edited = reader.GuiInfo.IsManualEditBackground;
            }
            // An enlarged scan time is reported only in automatic scan mode with enlargement
            // enabled; other modes always report false.
            bool scanTimeEnlarged = (reader.GuiInfo.ScanMode == ScanMode.Auto) && reader.GuiInfo.EnlargeEnable;
            ScanMode scanMode = reader.GuiInfo.ScanMode;
            string bodyName = reader.GuiInfo.BodyName;
            int touchKeyNumber = reader.GuiInfo.TouchKeyNumber;
            // Every value the result needs is copied out before the reader is closed.
            reader.Close();
            context.Progress?.ProgressChange(100);
            return new T9xConvertResult(slot) { 
                Success = true,
                InternalFileName = internalFileName,
                ManualEdited = edited,
                ScanTimeEnlarged = scanTimeEnlarged,
                ScanMode = scanMode,
                TouchkeyCount = touchKeyNumber,
                TargetBodyName = bodyName
            };
        }

        /// <summary>
        /// Mirrors Convert's checks: a single T9x resource with a T9x config.
        /// </summary>
        protected override bool Support(Quaneno.Resources.Resource src, ResourceConvertConfig config) => 
            (src is SingleT9xResource) && (config is T9xConvertConfigure);
    }
}
