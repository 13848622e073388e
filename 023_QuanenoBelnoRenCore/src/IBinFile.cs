/*
 * Reads fields from a byte buffer and rewrites a list of instructions for a target mask ROM body.
 * IBinFile holds a config dictionary and the InfoData buffer. ReadFrame, ReadString and ReadData
 * take bytes off the front of that buffer, so fields must be read in file order. IcBody.Convert
 * stores the conversion config, builds register-use flags and rule tables, then calls the
 * subclass's ConvertAction. ConvertAction can run BaseConvertAction's fixed chain of passes over
 * each instruction's expanded QuanenoInstructions list, and the chain stops at the first pass that
 * returns false.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.BelnoRen.Core.Collection;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Quaneno.BelnoRen.Core
{

    /// <summary>
    /// Base for a parsed binary file: the abstract members describe the IC bodies and conversion,
    /// and the protected readers decode InfoData front to back.
    /// </summary>
    public abstract class IBinFile
    {
        protected Dictionary<Enum, object> Config;

        public abstract bool HasConfig { get; protected set; }

        public abstract string IcBody { get; set; }

        public abstract MaskRomId RecommendedIc { get; }

        internal Instructions OriginalInstructions { get; set; }

        public string FileName { get; protected set; }

        public string FolderFileName { get; protected set; }

        public uint FileSize { get; protected set; }

        public Bin.Core.BinBufferErrorCode ErrorCode { get; protected set; }

        /// <summary>
        /// Bytes still waiting to be parsed; ReadFrame, ReadString and ReadData remove what they
        /// return, so the count shrinks as fields are read.
        /// </summary>
        protected List<byte> InfoData;

        public virtual bool IsQuaneno => false;

        public bool OptimizationCodeSize { get; set; }

        public bool DeleteLastJump { get; set; }

        protected MaskRomId ConvertBody { get; set; }

        internal abstract ushort InstructionSize { get; }

        public abstract FamilyType Family { get; }

        public abstract bool SelectBody { get; }

        public abstract string Client { get; }

        public abstract System.Collections.Generic.IComparer<string> BodyComparer { get; }

        /// <summary>
        /// Takes the first index bytes off InfoData and returns them; when fewer bytes remain it
        /// returns null and leaves the buffer untouched.
        /// </summary>
        protected List<byte> ReadFrame(ushort index)
        {
            if (InfoData.Count < index)
            {
                return null;
            }
            List<byte> Answer = InfoData.GetRange(0, index);
            InfoData.RemoveRange(0, index);
            return Answer;
        }

        /// <summary>
        /// Decodes the next index bytes as UTF-8; a short buffer yields an empty string with
        /// nothing consumed.
        /// </summary>
        protected string ReadString(byte index)
        {
            List<byte> bytes = ReadFrame(index);
            if (bytes != null)
            {
                return Encoding.UTF8.GetString(bytes.ToArray());
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads index bytes big-endian and consumes them, e.g. bytes 0x12 0x34 with index 2 give
        /// 0x1234; returns -1 without consuming when too few bytes remain.
        /// </summary>
        protected int ReadData(byte index)
        {
            uint Answer = 0;
            if (InfoData.Count < index)
            {
                return -1;
            }
            for (byte i = 0; i < index; i++)
            {
                Answer += ((uint)(InfoData[0] << ((index - 1 - i) * 8)));
                InfoData.RemoveAt(0);
            }
            return (int)Answer;
        }

        protected byte ReadBitData(byte data, byte index) => ReadBitData(data, 0, index);

        /// <summary>
        /// Extracts index bits starting at bit start: data 0xB6 (1011 0110) with start 2 and index
        /// 3 builds mask 0001 1100 and gives 101, i.e. 5; a field running past bit 7 returns 0.
        /// </summary>
        protected byte ReadBitData(byte data, byte start, byte index)
        {
            if (index + start > 8)
            {
                return 0;
            }
            byte mask = 0;
            for (byte i = start; i < start + index; i++)
            {
                mask += ((byte)(1 << i));
            }
            return (byte)((data & mask) >> start);
        }

        protected ushort ReadBitData(ushort data, byte index) => ReadBitData(data, 0, index);

        /// <summary>
        /// Packs several bit fields into one value, the first tuple in the lowest bits:
        /// (0x0003,0,2) then (0x0001,0,1) give 3 | 1&lt;&lt;2 = 7. Each tuple is (data, start,
        /// width).
        /// </summary>
        protected ushort ReadBitData(params Tuple<ushort, byte, byte>[] options)
        {
            ushort answer = 0;
            int index = 0;
            foreach (var option in options)
            {
                answer |= ((ushort)(ReadBitData(option.Item1, option.Item2, option.Item3) << index));
                index += option.Item3;
            }
            return answer;
        }

        /// <summary>
        /// Same extraction as the byte overload over 16 bits; a field running past bit 15 returns
        /// 0.
        /// </summary>
        protected ushort ReadBitData(ushort data, byte start, byte index)
        {
            if (index + start > 16)
            {
                return 0;
            }
            ushort mask = 0;
            for (ushort i = start; i < start + index; i++)
            {
                mask += ((ushort)(1 << i));
            }
            return (ushort)((data & mask) >> start);
        }

        protected abstract void Instructions(string fileName);

        public System.Collections.Generic.List<string> IcBodys { get; protected set; }

        protected abstract bool ReadConfig(string fileName);

        internal abstract Tuple<bool, List<MessageInformation>> Convert(ConvertConfig config);

        public abstract void SetConfig(Quaneno.Core.IMaskRom maskRom);

        public abstract List<MessageInformation> GenerateConvertWarningMessage(MaskRomId targetIcBody);

        /// <summary>
        /// Default for files with no options: value is null and the result is false.
        /// </summary>
        public virtual bool TryGetOption<T>(OptionItem optionItem, out Bin.Core.Option<T> value)
        {
            value = null;
            return false;
        }
    }

    /// <summary>
    /// Converts instructions for one IC body; subclasses supply the register and instruction rule
    /// tables, the move IR list and ConvertAction.
    /// </summary>
    internal abstract class IcBody
    {
        protected internal Dictionary<MaskRomId, AbstractConversionDefinition> RegisterCollection { get; private set; }

        protected abstract Dictionary<MaskRomId, AbstractConversionDefinition> ConvertRegisterRuleCollections { get; }

        protected Dictionary<IrType, Rule.IConvertRule> InstructionCollection { get; private set; }

        protected abstract Dictionary<IrType, Rule.IConvertRule> ConvertInstructionRuleCollection(ConvertConfig config);

        protected ConvertConfig Config { get; private set; }

        /// <summary>
        /// Per register type, one flag per register number where true means the register is taken;
        /// ReadNewRegisters picks only false entries.
        /// </summary>
        protected Dictionary<RegisterTypes, List<bool>> RegisterStatus = new Dictionary<RegisterTypes, List<bool>>();

        /// <summary>
        /// Read by OverRegister, which formats each entry's key and its first two bytes as hex into
        /// an I0007 message.
        /// </summary>
        protected readonly List<KeyValuePair<RegisterTypes, List<byte>>> MoveRegisterTable = new List<KeyValuePair<RegisterTypes, List<byte>>>();

        /// <summary>
        /// Config must be set first because InitializeRegisterStatus reads it; the rule tables are
        /// then built for this config before ConvertAction runs.
        /// </summary>
        internal bool Convert(Instructions instructions, ConvertConfig config)
        {
            Config = config;
            InitializeRegisterStatus(instructions);
            RegisterCollection = ConvertRegisterRuleCollections;
            InstructionCollection = ConvertInstructionRuleCollection(config);
            return ConvertAction(instructions, BodyConstantService.GetMaskRomIsLongAddress(config.TargetIcBody), config.TargetIcBody);
        }

        protected abstract bool ConvertAction(Instructions instructions, bool isLongAddress, MaskRomId id);

        /// <summary>
        /// Rebuilds the flags from scratch on each conversion, so values from an earlier run are
        /// not kept.
        /// </summary>
        protected void InitializeRegisterStatus(System.Collections.Generic.IEnumerable<Instruction> instructions)
        {
            if (RegisterStatus.Count != 0)
            {
                RegisterStatus = new Dictionary<RegisterTypes, List<bool>>();
            }
            foreach (RegisterTypes type in (RegisterTypes[])Enum.GetValues(typeof(RegisterTypes)))
            {
                RegisterStatus.Add(type, new List<bool>());
            }
            // R gets IcMaxRegister slots, or 255 when the target has no register limit; registers
            // 0 to 15 start out taken.
            for (int i = 0; i < (!Config.UnlimitedRegisterOfTargetBody ? Config.IcMaxRegister : byte.MaxValue); i++)
            {
                RegisterStatus[RegisterTypes.R].Add(i < 16);
            }
            for (int i = 0; i < 16; i++)
            {
                RegisterStatus[RegisterTypes.F].Add(true);
                RegisterStatus[RegisterTypes.S].Add(true);
            }
            // Marks each register an instruction uses as taken, except for IOST, condition IRs,
            // IOW_R and IOR_R, and register numbers beyond the R slots.
            foreach (var instruction in instructions)
            {
                if (instruction.Register != null && instruction.IrType != IrType.IOST && !IrTypeConstantService.IsConditionIrs(instruction.IrType) && instruction.IrType != IrType.IOW_R && instruction.IrType != IrType.IOR_R && instruction.Register < RegisterStatus[RegisterTypes.R].Count)
                {
                    RegisterStatus[RegisterTypes.R][instruction.Register.Value] = true;
                }
            }
        }

        /// <summary>
        /// Returns whether the instruction's register could be mapped for the target body; a null
        /// register or any exception gives false.
        /// </summary>
        protected bool RegisterChange(Instruction instruction, RegisterTypes type, MaskRomId targetBody)
        {
            try
            {
                if (instruction.Register == null)
                {
                    return false;
                }
                if (IsFunctionRegister(instruction.Register.Value))
                {
                    // Function registers go through the target body's rule for this type and
                    // number; a number with no rule gives false.
                    return RegisterCollection[targetBody][type].ContainsKey(instruction.Register.Value) ? RegisterCollection[targetBody][type][instruction.Register.Value].Excuse(instruction) : false;
                }
                else
                {
                    // Other registers are copied unchanged into the expansion, with NewIrType and
                    // NewBit used in place of IrType and Bit when set.
                    instruction.QuanenoInstructions.Add(instruction.NewIrType ?? instruction.IrType, instruction.Register, instruction.Constant, instruction.NewBit ?? instruction.Bit, true, false);
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// By default registers 0 to 15 count as function registers; subclasses can override this.
        /// </summary>
        protected internal virtual bool IsFunctionRegister(byte register) => register < 16;

        /// <summary>
        /// Order matters: LongAddress and MoveInstruction change expansion sizes before MoveAddress
        /// turns jump indices into word addresses from those sizes, and the last three passes only
        /// add comments and messages.
        /// </summary>
        protected bool BaseConvertAction(Instructions instructions, bool isLongAddress, MaskRomId id) => LongAddress(instructions, isLongAddress) && MoveInstruction(instructions) && MoveAddress(instructions) && OverRegister(instructions) && DAA_Instruction(instructions, id) && OverRegisterOriginalInstruction(instructions);

        /// <summary>
        /// Only for long-address targets: puts a NOP right after each LGOTO or LCALL in every
        /// expansion.
        /// </summary>
        protected bool LongAddress(Instructions instructions, bool isLongAddress)
        {
            if (!isLongAddress)
            {
                return true;
            }
            try
            {
                Dictionary<int, List<KeyValuePair<int, QuanenoInstruction>>> parseList = new Dictionary<int, List<KeyValuePair<int, QuanenoInstruction>>>();
                foreach (var Instruction in instructions)
                {
                    int QuanenoInstructionIndex = 0;
                    foreach (var nyqustInstruction in Instruction.QuanenoInstructions)
                    {
                        if (new[] { IrType.LGOTO, IrType.LCALL }.Any(ir => ir == nyqustInstruction.IrType))
                        {
                            if (!parseList.ContainsKey(Instruction.Index))
                            {
                                parseList.Add(Instruction.Index, new List<KeyValuePair<int, QuanenoInstruction>>());
                            }
                            // The stored position is one past the jump's position in the expansion
                            // at the time of the scan.
                            parseList[Instruction.Index].Add(new KeyValuePair<int, QuanenoInstruction>(QuanenoInstructionIndex + 1, new QuanenoInstruction(IrType.NOP, default, default, default, "", true, false)));
                        }
                        QuanenoInstructionIndex++;
                    }
                }
                foreach (var outInstruction in parseList)
                {
                    // Inserting from the highest position down keeps earlier positions valid:
                    // jumps at 0 and 2 insert at 3 and then at 1.
                    outInstruction.Value.Reverse();
                    foreach (var inInstruction in outInstruction.Value)
                    {
                        instructions[outInstruction.Key].QuanenoInstructions.Insert(inInstruction.Key, inInstruction.Value);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// A skip instruction (BTRSC, BTRSS, INCRSZ, DECRSZ) followed by a multi-word expansion has
        /// that expansion moved to a free NOP slot, so the next instruction becomes one LGOTO and
        /// the skip passes over a single word.
        /// </summary>
        protected bool MoveInstruction(Instructions instructions)
        {
            try
            {
                for (int i = 0; i < instructions.Count - 2; i++)
                {
                    if (new[] { IrType.BTRSC, IrType.BTRSS, IrType.INCRSZ, IrType.DECRSZ }.Any(ir => instructions[i].IsInstruction(ir)) && instructions[i + 1].QuanenoInstructions.Count > 1)
                    {
                        // A result equal to Count means no slot is free, and the whole pass fails.
                        uint target = FirstAddress(instructions);
                        if (target != instructions.Count)
                        {
                            instructions[(int)target].NewAddress = -1;
                            instructions[(int)target].QuanenoInstructions.Clear();
                            instructions[(int)target].QuanenoInstructions.AddRange(instructions[i + 1].QuanenoInstructions);
                            // After the moved code, jump back to the instruction after i+1; jump
                            // targets here are instruction indices that MoveAddress later
                            // converts.
                            instructions[(int)target].QuanenoInstructions.Add(IrType.LGOTO, default, (ushort)(i + 2), default, false, false);
                            var goToIrType = instructions[(int)target].QuanenoInstructions[instructions[(int)target].QuanenoInstructions.Count - 2].IrType;
                            // If the moved code ends in a bit skip, that skip can jump over the
                            // first LGOTO, so a second LGOTO to i+3 is added for that case.
                            if (new[] { IrType.BTRSC, IrType.BTRSS }.Any(ir => ir == goToIrType))
                            {
                                instructions[(int)target].QuanenoInstructions.Add(IrType.LGOTO, default, (ushort)(i + 3), default, false, false);
                            }
                            // NewAddress records the relocation: -1 on the slot, the slot's index
                            // on the instruction that now jumps to it.
                            instructions[i + 1].NewAddress = (int)target;
                            instructions[i + 1].QuanenoInstructions.Clear();
                            instructions[i + 1].QuanenoInstructions.Add(IrType.LGOTO, default, (ushort)target, default, true, false);
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finds a free slot for relocated code: the first instruction after the last real one
        /// whose expansion is a single uncommented NOP. Returns Count when there is none.
        /// </summary>
        private uint FirstAddress(Instructions instructions)
        {
            try
            {
                uint target = (uint)instructions.Count;
                // Scans backward for the last non-NOP instruction with no comment; target becomes
                // the index after it, and setting i to 1 ends the loop. Example: with the last
                // real instruction at 6, target is 7.
                for (uint i = (uint)(instructions.Count - 1); i > 0; i--)
                {
                    if (instructions[(int)i - 1].IrType != IrType.NOP && instructions[(int)i - 1].Comment.Count == 0)
                    {
                        target = i;
                        i = 1;
                    }
                }
                // From target on, returns the first instruction whose expansion is one bare NOP.
                for (uint i = target; i < instructions.Count; i++)
                {
                    if (instructions[(int)i].QuanenoInstructions.Count == 1 && instructions[(int)i].QuanenoInstructions[0].IrType == IrType.NOP && instructions[(int)i].QuanenoInstructions[0].Comment.Count == 0)
                    {
                        return i;
                    }
                }
            }
            catch
            {
                return (uint)instructions.Count;
            }
            // While the program is below IcMaxRomSize, appends a NOP instruction and searches
            // again; at the ROM limit it returns Count.
            if (instructions.Count < Config.IcMaxRomSize)
            {
                instructions.AddNopInstruction();
                uint result = FirstAddress(instructions);
                return result != instructions.Count ? result : (uint)instructions.Count;
            }
            return (uint)instructions.Count;
        }

        /// <summary>
        /// Rewrites the constant of each move IR in place from an instruction index to a word
        /// address. Example: if instructions 0 and 1 expand to 2 and 1 words, constant 2 becomes 3.
        /// Because it overwrites the constant, it must run only once per conversion.
        /// </summary>
        protected bool MoveAddress(System.Collections.Generic.IList<Instruction> instructions)
        {
            try
            {
                foreach (var Instruction in instructions)
                {
                    foreach (var nyqustInstruction in Instruction.QuanenoInstructions)
                    {
                        if (IsMoveIr(nyqustInstruction.IrType))
                        {
                            uint Offset = 0;
                            // Turns an original instruction index into a word address by adding up
                            // the expanded sizes of all earlier instructions. Indices past the end
                            // count one word each. Every move instruction in each expansion is
                            // adjusted.
                            for (int i = 0; i < nyqustInstruction.Constant; i++)
                            {
                                Offset += (uint)(instructions.Count <= i ? 1 : instructions[i].QuanenoInstructions.Count);
                            }
                            nyqustInstruction.Constant = (ushort)Offset;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A null IR type, or any exception while checking MoveIr, gives false.
        /// </summary>
        protected bool IsMoveIr(IrType? irType)
        {
            try
            {
                return irType != null && MoveIr.Any(type => irType == type);
            }
            catch
            {
                return false;
            }
        }

        abstract protected System.Collections.Generic.List<IrType> MoveIr { get; }

        /// <summary>
        /// Collects number free R registers, searching from the highest down to 1; if fewer are
        /// free, or on any exception, it returns an empty list.
        /// </summary>
        protected System.Collections.Generic.List<byte> ReadNewRegisters(int number)
        {
            try
            {
                List<byte> Answer = new List<byte>();
                if (RegisterStatus[RegisterTypes.R].Count == 0)
                {
                    return new List<byte>();
                }
                for (byte i = (byte)(RegisterStatus[RegisterTypes.R].Count - 1); i > 0; i--)
                {
                    if (!RegisterStatus[RegisterTypes.R][i])
                    {
                        Answer.Add(i);
                        if (Answer.Count == number)
                        {
                            return Answer;
                        }
                    }
                }
                return new List<byte>();
            }
            catch
            {
                return new List<byte>();
            }
        }

        /// <summary>
        /// Runs only when the target has no register limit. Each expanded instruction using a
        /// register at or above IcMaxRegister gets an E0014 comment, and each such register is
        /// listed once.
        /// </summary>
        protected bool OverRegister(Instructions instructions)
        {
            if (!Config.UnlimitedRegisterOfTargetBody)
            {
                return true;
            }
            List<byte> overRegister = new List<byte>();
            foreach (var Instruction in instructions)
            {
                foreach (var nyqustInstruction in Instruction.QuanenoInstructions)
                {
                    if (nyqustInstruction.Register != null && nyqustInstruction.Register >= Config.IcMaxRegister)
                    {
                        nyqustInstruction.Comment.Add(MessageFactory.GetMaessage(ErrorCode.E0014));
                        if (overRegister.IndexOf(nyqustInstruction.Register.Value) == -1)
                        {
                            overRegister.Add(nyqustInstruction.Register.Value);
                        }
                    }
                }
            }
            // Each table entry puts an I0007 message on the first instruction that has no message
            // yet, so entries go to successive instructions. The message is an error when the
            // second byte is over the limit, otherwise a warning, and that register is then
            // dropped from the list.
            foreach (var outEnum in MoveRegisterTable)
            {
                foreach (var Instruction in instructions)
                {
                    if (Instruction.Message == null)
                    {
                        Instruction.Message = new MessageInformation(outEnum.Value[1] >= Config.IcMaxRegister ? MessageType.Error : MessageType.Warning, ErrorCode.I0007, $"{outEnum.Key}", $"{outEnum.Value[0]:X2}", $"{outEnum.Value[1]:X2}");
                        if (overRegister.IndexOf(outEnum.Value[1]) != -1)
                        {
                            overRegister.Remove(outEnum.Value[1]);
                        }
                        break;
                    }
                }
            }
            // Each register still listed gets an E0015 error message on the next instruction that
            // has no message.
            foreach (var register in overRegister)
            {
                foreach (var Instruction in instructions)
                {
                    if (Instruction.Message == null)
                    {
                        Instruction.Message = new MessageInformation(MessageType.Error, ErrorCode.E0015, $"{register:X2}");
                        break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Runs only when the target body is a MicronMaskRomBase with hardware bug LS63. Across all
        /// expansions in order, each DAA whose previous instruction is not ADDIA, ADCIA, ADDAR or
        /// ADCAR gets a W000F comment on that previous instruction. A DAA at the very start is
        /// skipped.
        /// </summary>
        protected bool DAA_Instruction(Instructions instructions, MaskRomId id)
        {
            if ((MaskRomManager.GetBody(id) as MicronMaskRomBase)?.ContainsBug(HardwareBug.LS63) != true)
            {
                return true;
            }
            QuanenoInstruction previousInstruction = null;
            foreach (QuanenoInstruction instruction in instructions.SelectMany(instruction => instruction.QuanenoInstructions))
            {
                if (instruction.IrType == IrType.DAA && previousInstruction != null)
                {
                    if ((new IrType[] { IrType.ADDIA, IrType.ADCIA, IrType.ADDAR, IrType.ADCAR }).All(type => type != previousInstruction.IrType))
                    {
                        previousInstruction.Comment.Add(MessageFactory.GetMaessage(ErrorCode.W000F));
                    }
                }
                previousInstruction = instruction;
            }
            return true;
        }

        /// <summary>
        /// For each instruction flagged as using too many registers, the first expanded instruction
        /// gets a W0010 comment with the highest register, MaxRegister-1 in hex. Any message
        /// already on the instruction is replaced by a W0011 warning. Each flagged instruction must
        /// have at least one expanded instruction.
        /// </summary>
        protected bool OverRegisterOriginalInstruction(Instructions instructions)
        {
            foreach (Instruction instruction in instructions.Where(instruction => instruction.OverRegisterInstruction.Item1))
            {
                instruction.QuanenoInstructions[0].Comment.Add(MessageFactory.GetMaessage(ErrorCode.W0010, $"0x{instruction.MaxRegister - 1:X2}", instruction.OverRegisterInstruction.Item2 ?? ""));
                instruction.Message = new MessageInformation(MessageType.Warning, ErrorCode.W0011, instruction.Index);
            }
            return true;
        }
    }
}
