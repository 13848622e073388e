using Quaneno.Bin;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.BelnoRen.Core.Holychip;
using Quaneno.BelnoRen.Core.Microchip;
using Quaneno.BelnoRen.Core.Rules;
using Quaneno.BelnoRen.Core.Sinomcu;
using Quaneno.Tools;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// One conversion: the opened source image, the chosen target chip, the conversion options and
    /// the messages shown to the user. Convert writes the converted program next to the source as
    /// NY8 assembly, with the target's config block beside it, and assembles it when the assembler
    /// is installed.
    /// </summary>
    public class CodeConverterProject : NotifyData
    {
        #region Constructor

        public CodeConverterProject()
        {
            var rulesTable = new RulesTable(this);
            OptimizationCodeSize = new RuleOption<bool>(false, true, ItemType.OptimizationCodeSize, rulesTable);
            OneToOneConvert = new RuleOption<bool>(false, true, ItemType.OneToOneConvert, rulesTable);
            DeleteLastJump = new RuleOption<bool>(false, true, ItemType.DeleteLastJump, rulesTable);
            RetiaNotLabel = new RuleOption<bool>(false, true, ItemType.RetiaNotLabel, rulesTable);
            UnlimitedRegisterOfTargetBody = new RuleOption<bool>(false, true, ItemType.UnlimitedRegisterOfTargetBody, rulesTable);
            UnlimitedRegisterOfSourceBody = new RuleOption<bool>(false, true, ItemType.UnlimitedRegisterOfSourceBody, rulesTable);
        }

        #endregion

        #region Properties

        public ObservableCollection<MessageInformation> Messages { get; } = new ObservableCollection<MessageInformation>();

        /// <summary>
        /// Path of the opened source file, as shown to the user.
        /// </summary>
        public OptionBase<string> FilePath { get; } = new OptionBase<string>(string.Empty, true);

        /// <summary>
        /// Customer name the assembler stamps into the converted image.
        /// </summary>
        public OptionBase<string> Client { get; } = new OptionBase<string>(string.Empty, true);

        public RuleOption<bool> OptimizationCodeSize { get; }

        public RuleOption<bool> OneToOneConvert { get; }

        public RuleOption<bool> DeleteLastJump { get; }

        /// <summary>
        /// Set: a jump target holding a RETIA gets no label, and jumps to it keep their address.
        /// </summary>
        public RuleOption<bool> RetiaNotLabel { get; }

        public RuleOption<bool> UnlimitedRegisterOfTargetBody { get; }

        public RuleOption<bool> UnlimitedRegisterOfSourceBody { get; }

        /// <summary>
        /// Set: every converted source instruction carries its original text as a comment.
        /// </summary>
        public OptionBase<bool> DisplaySourceInstruction { get; } = new OptionBase<bool>(false, true);

        /// <summary>
        /// Set: the assembler adds the code checksum to the converted image.
        /// </summary>
        public OptionBase<bool> CodeChecksum { get; } = new OptionBase<bool>(false, true);

        public IBinFile BinFile { get; private set; }

        private IMicronMaskRom _targetIcBody;

        /// <summary>
        /// The target chip with its mask options. Setting it carries the source file's settings
        /// over onto the options, so the option window opens with them.
        /// </summary>
        public IMicronMaskRom TargetIcBody
        {
            get => _targetIcBody;
            set
            {
                _targetIcBody = value;
                if (value != null) BinFile?.SetConfig(value);
                ClearConvertResult();
                OnPropertyChanged(nameof(TargetIcBody));
            }
        }

        public bool QuanenoEngineeringUnlock { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Opens a source file with the reader of its type. An empty name closes the current file.
        /// Item2 tells why nothing could be opened.
        /// </summary>
        public Tuple<bool, ErrorCode> Open(string fileName)
        {
            BinFile = null;
            OnPropertyChanged(nameof(BinFile));
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return Tuple.Create(false, ErrorCode.E0001);
            }

            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".bin":
                    // An image the bin library reads as an NY8 chip is converted between NY8
                    // bodies; any other .bin is an Alpha image when it carries its tagged settings,
                    // else a plain Micon Design image.
                    var result = BinFileManager.Read(fileName);
                    if (result.IsReadOk && BinFileUtility.NY8ChangeBodyList(result.BinFile.Chip.OtpPN).Count != 0)
                    {
                        BinFile = new QuanenoBinFile(fileName, result.BinFile);
                    }
                    else
                    {
                        var alphaFile = new BinFile(fileName);
                        BinFile = alphaFile.HasConfig ? (IBinFile)alphaFile : new MiconDesignFile(fileName);
                    }
                    break;
                case ".cds":
                    BinFile = new CdsFile(fileName);
                    break;
                case ".hex":
                    BinFile = new Microchip_HexFile(fileName);
                    break;
                case ".s19":
                    BinFile = new S19File(fileName);
                    break;
                default:
                    return Tuple.Create(false, ErrorCode.E0001);
            }

            OnPropertyChanged(nameof(BinFile));
            return Tuple.Create(true, ErrorCode.NoError);
        }

        /// <summary>
        /// Chooses the source chip among the bodies the file allows. A HEX image is read again by
        /// the reader of the chosen body's vendor.
        /// </summary>
        public void ChangeIcBody(string icBody)
        {
            if (BinFile == null || string.IsNullOrEmpty(icBody) || BinFile.IcBody == icBody) return;

            if (BinFile is AbstractHexFile hexFile)
            {
                var body = Enum.GetValues(typeof(Microchip.IcBodyTypes)).Cast<Microchip.IcBodyTypes>().FirstOrDefault(type => IConstant.ToFirstString(type) == icBody);
                var family = IConstant.ToFamilyType(body);
                if (family == FamilyType.Holychip && !(hexFile is Holychip_HexFile))
                    BinFile = new Holychip_HexFile(hexFile);
                else if (family == FamilyType.Microchip && !(hexFile is Microchip_HexFile))
                    BinFile = new Microchip_HexFile(hexFile);
            }

            BinFile.IcBody = icBody;
            if (_targetIcBody != null) BinFile.SetConfig(_targetIcBody);
            ClearConvertResult();
            OnPropertyChanged(nameof(BinFile));
        }

        /// <summary>
        /// Drops the converted program, so the next Convert runs again with the current options.
        /// </summary>
        internal void ClearConvertResult()
        {
            BinFile?.OriginalInstructions?.ClearQuanenoInstruction(true);
        }

        /// <summary>
        /// Converts the source to the target chip and writes the result. Without a destination,
        /// the output goes to the folder "name-NY" beside the source, as name.nya; the assembly
        /// source (name.asm), the config block (name.cb) and the listing of the source program
        /// (name_source.txt) are written beside it.
        /// </summary>
        public void Convert(bool isDestinationPath, string destinationPath)
        {
            try
            {
                if (BinFile?.OriginalInstructions == null)
                {
                    Show(MessageType.Error, ErrorCode.E0004);
                    return;
                }
                if (_targetIcBody == null)
                {
                    Show(MessageType.Error, ErrorCode.E0005);
                    return;
                }

                var name = Path.GetFileNameWithoutExtension(BinFile.FileName);
                var outputPath = isDestinationPath
                    ? destinationPath
                    : Path.Combine(Path.GetDirectoryName(BinFile.FolderFileName) ?? string.Empty, name + "-" + EnumEx.Replace("NY"),
                        Path.ChangeExtension(name, Quaneno.Util.EnumEx.GetFileTypeExtension(FileType.nya)));
                var folder = Path.GetDirectoryName(outputPath) ?? string.Empty;
                var baseName = Path.Combine(folder, Path.GetFileNameWithoutExtension(outputPath));

                var config = new ConvertConfig
                {
                    OptimizationCodeSize = OptimizationCodeSize.Value,
                    OneToOneConvert = OneToOneConvert.Value,
                    DeleteLastJump = DeleteLastJump.Value,
                    IcMaxRomSize = (uint)_targetIcBody.ProgramRomSizeInWord,
                    // Data registers start at 0x10, after the sixteen special registers.
                    IcMaxRegister = (byte)Math.Min(byte.MaxValue, 0x10 + _targetIcBody.RamSize),
                    TempFilePath = folder,
                    TargetIcBody = _targetIcBody.Id,
                    UnlimitedRegisterOfTargetBody = UnlimitedRegisterOfTargetBody.Value,
                    UnlimitedRegisterOfSourceBody = UnlimitedRegisterOfSourceBody.Value,
                };
                var result = BinFile.Convert(config);
                foreach (var message in result.Item2.Concat(BinFile.OriginalInstructions.Where(instruction => instruction.Message != null).Select(instruction => instruction.Message)))
                {
                    Show(message);
                }
                if (!result.Item1)
                {
                    Show(MessageType.Error, ErrorCode.E0006);
                    return;
                }

                Directory.CreateDirectory(folder);
                var asmFile = baseName + ".asm";
                using (var sw = new StreamWriter(asmFile, false, Encoding.UTF8))
                {
                    WriteAssembly(sw);
                }
                File.WriteAllBytes(baseName + ".cb", ConfigBlockConverter.ConvertTo(_targetIcBody));
                using (var sw = new StreamWriter(baseName + "_source.txt", false, Encoding.UTF8))
                {
                    GetAsm().Generate(sw);
                }
                Show(MessageType.Information, ErrorCode.I0001, asmFile);

                Assemble(asmFile, outputPath);
            }
            catch (Exception ex)
            {
                Show(MessageType.Error, ErrorCode.E0007, ex.Message);
            }
        }

        /// <summary>
        /// Posts a message to the window. Where WPF cannot be loaded (Mono) the dispatcher is out of
        /// reach, and the message is dropped as it is when no WPF application runs.
        /// </summary>
        private void Show(MessageType type, ErrorCode code, params object[] parameter)
        {
            Show(new MessageInformation(type, code, parameter));
        }

        private void Show(MessageInformation message)
        {
            try
            {
                this.ShowMessage(message);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs the assembler on the converted source; its errors and warnings become messages.
        /// </summary>
        private void Assemble(string asmFile, string outputPath)
        {
            if (!ToolInfoManager.TryGetInfo(ToolId.NYASM, out var info))
            {
                Show(MessageType.Warning, ErrorCode.W000A);
                return;
            }

            var assemblyConfig = new AssemblyConfig(asmFile, Client.Value, ToolId.CodeConverter.GetDescription())
            {
                CodeChecksum = CodeChecksum.Value
            };
            assemblyConfig.ErrorOrWarning += (sender, error) =>
                Show(error.IsError ? MessageType.Error : MessageType.Warning, ErrorCode.E0009, error.MsgCode, error.MsgText);
            var parameter = assemblyConfig.ToToolsParameter();
            parameter.OutBinFileName = outputPath;
            if (info.Invoke(parameter))
            {
                info.WaitForExit();
            }
            if (File.Exists(outputPath))
            {
                Show(MessageType.Information, ErrorCode.I0001, outputPath);
            }
        }

        /// <summary>
        /// The listing writer of the source vendor.
        /// </summary>
        private IAsm GetAsm()
        {
            switch (BinFile)
            {
                case QuanenoBinFile _: return new QuanenoAsm();
                case BinFile _: return new AlphaAsm(BinFile);
                case CdsFile _: return new ElanAsm(BinFile);
                case S19File _: return new SinomcuAsm(BinFile);
                case AbstractHexFile _: return new MicrochipAsm(BinFile);
                case MiconDesignFile _: return new MiconDesignAsm(BinFile);
                default: return new UnknownAsm();
            }
        }

        /// <summary>
        /// Writes the converted program in word order. A jump target gets the label L_xxxx of its
        /// word address and the jumps name it. On a long-address target LCALL and LGOTO take two
        /// words, so the NOP the conversion counted for the second word is not written.
        /// </summary>
        private void WriteAssembly(StreamWriter sw)
        {
            var instructions = BinFile.OriginalInstructions;
            var isLongAddress = BodyConstantService.GetMaskRomIsLongAddress(_targetIcBody.Id);
            var jumps = new[] { IrType.CALL, IrType.GOTO, IrType.LCALL, IrType.LGOTO };
            var asm = GetAsm();

            // Word address of every converted instruction, in output order.
            var lines = new List<Tuple<int, Instruction, QuanenoInstruction>>();
            var address = 0;
            foreach (var instruction in instructions)
            {
                foreach (var quanenoInstruction in instruction.QuanenoInstructions)
                {
                    lines.Add(Tuple.Create(address, instruction, quanenoInstruction));
                    address++;
                }
            }

            var retiaAddresses = new HashSet<int>(lines.Where(line => line.Item3.IrType == IrType.RETIA).Select(line => line.Item1));
            var labels = new HashSet<int>(lines
                .Where(line => jumps.Contains(line.Item3.IrType) && line.Item3.Constant != null)
                .Select(line => (int)line.Item3.Constant.Value)
                .Where(target => !(RetiaNotLabel.Value && retiaAddresses.Contains(target))));

            sw.WriteLine($"; {ToolId.CodeConverter.GetDescription()}: {BinFile.FileName} ({BinFile.IcBody}) -> {_targetIcBody.Id.GetDescription()}");
            QuanenoInstruction previous = null;
            foreach (var line in lines)
            {
                var quanenoInstruction = line.Item3;
                var skip = isLongAddress && quanenoInstruction.IrType == IrType.NOP && previous != null
                    && (previous.IrType == IrType.LCALL || previous.IrType == IrType.LGOTO)
                    && line.Item2.QuanenoInstructions.Contains(previous);
                previous = quanenoInstruction;
                if (skip) continue;

                if (labels.Contains(line.Item1))
                {
                    sw.WriteLine($"L_{line.Item1:X4}:");
                }

                var operands = new List<string>();
                if (jumps.Contains(quanenoInstruction.IrType) && quanenoInstruction.Constant != null)
                {
                    var target = (int)quanenoInstruction.Constant.Value;
                    operands.Add(labels.Contains(target) ? $"L_{target:X4}" : $"0x{target:X4}");
                }
                else
                {
                    if (quanenoInstruction.Register != null) operands.Add($"0x{quanenoInstruction.Register:X2}");
                    if (quanenoInstruction.Constant != null) operands.Add($"0x{quanenoInstruction.Constant:X2}");
                    if (quanenoInstruction.Bit != null) operands.Add($"{quanenoInstruction.Bit}");
                }

                var comments = new List<string>(quanenoInstruction.Comment);
                if (quanenoInstruction.ShowOriginalInstruction || (DisplaySourceInstruction.Value && quanenoInstruction.IsMainInstruction))
                {
                    var original = asm.GenerateInstructionString(line.Item2);
                    if (!string.IsNullOrEmpty(original)) comments.Insert(0, original);
                }

                var text = $"\t{quanenoInstruction.IrType}\t{string.Join(", ", operands)}";
                sw.WriteLine(comments.Count == 0 ? text : $"{text}\t; {string.Join(" ", comments)}");
            }
        }

        #endregion
    }
}
