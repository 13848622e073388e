/*
 * Builds the list of instruction decoders for one chip and picks a decoder for the bytes at an
 * offset. Load wraps each instruction definition of the chip in a matching decoder class, chooses
 * a fallback data decoder, reorders NY8 entries and, for NY8 bin or raw input, wraps everything in
 * InvertInst. GetInst returns the first decoder in list order that matches, so list order is match
 * priority, and Load must run before either getter is used.
 */
using Quaneno.Assembly.Chips;
using Quaneno.Core;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Assembly.Disa.Insts
{
    class InstSet
    {
        readonly List<IInst> _instList = new List<IInst>();
        /// <summary>
        /// Used for bytes no decoder matches and for bytes DisAsm treats as data; null until Load
        /// runs.
        /// </summary>
        IInst _dataInst;

        public IInst GetDataInst()
        {
            return _dataInst;
        }

        public IInst GetInst(byte[] data, int offset)
        {
            foreach (IInst inst in _instList)
            {
                if (inst.Match(data, offset))
                {
                    return inst;
                }
            }
            return _dataInst;
        }

        public void Load(MaskRomId body, InputSectionType stype)
        {
            IcProfile chipProfile = MicronChipManager.GetChip(body);
            foreach (IInstruction inst in GetInstList(chipProfile))
            {

                // Definitions that are neither a macro, a RISC instruction nor a TelteNix
                // instruction are left out of the list.
                if (inst is RiscInstructionMacro macro)
                {
                    _instList.Add(new RiscInstMacro(macro));
                }
                else if (inst is IRiscInstruction riscInst)
                {
                    if (body == MaskRomId.ID_NY9UP02A) //マスクコードだけでは判別できないためIDで判別
                    {
                        this._instList.Add(new RiscInstNY9UP02A(riscInst, chipProfile));
                    }
                    else
                    {
                        this._instList.Add(new RiscInst(riscInst, chipProfile));
                    }
                }
                else if (inst is ITelteNixInstruction ny8Inst)
                {
                    _instList.Add(new TelteNixInst(ny8Inst));
                }
            }
            // The data decoder follows the kind of the instruction set, not the per-instruction
            // types above.
            if (chipProfile.InstructionSet is RiscInstructionSet)
            {
                _dataInst = new RiscDataInst(chipProfile);
            }
            else
            {
                _dataInst = new TelteNixDataInst();
            }

            // Sorting happens before the InvertInst wrapping below, which replaces items in place
            // and so keeps the sorted order.
            SortInstList(_instList, chipProfile.MaskRom);

            if (IsNY8(chipProfile.MaskRom.Family))
            {
                // The assembler's and linker's ELF code is stored as-is; a bin file or raw image
                // of these chips holds the inverted words.
                if (stype == InputSectionType.RiffBin || stype == InputSectionType.RawData)
                {
                    //NY8Bでは反転バイナリであり、逆アセンブルできないため反転する命令クラスでラップする
                    for (int i = 0; i < _instList.Count; ++i)
                    {
                        _instList[i] = new InvertInst(_instList[i]);
                    }
                    _dataInst = new InvertInst(_dataInst);
                }
            }
        }

        private IList<IInstruction> GetInstList(IcProfile chipProfile)
        {
            // SONSEMI505 takes its definitions from its own instruction set; every other family
            // loads the RISC list for its instruction group.
            if (chipProfile.MaskRom.Family == ChipFamily.SONSEMI505)
            {
                return chipProfile.InstructionSet.GetAll();
            }
            else
            {
                return InstructionManager.LoadRiscInstList(chipProfile.InstGroup).Cast<IInstruction>().ToList();
            }
        }

        private bool IsNY8(ChipFamily family)
        {
            return family == ChipFamily.MICRONNY8A || family == ChipFamily.MICRONNY8B;
        }

        /// <summary>
        /// NY8 6bitはLGOTO(GOTO on NY8)と、LJUMP(FGOTO on NY8)が似ており、
        /// LGOTOの16bitパターンにLJUMPが吸い込まれる。
        /// そのためFGOTOを先に判定するようにSortする。
        /// </summary>
        private void SortInstList(List<IInst> instList, IMicronMaskRom maskRom)
        {
            if (IsNY8(maskRom.Family))
            {
                // Each found entry is moved to index 0, so FCALL ends up first and FGOTO second,
                // ahead of every other decoder; a missing one is skipped.
                var fgoto = instList.FirstOrDefault(inst => inst.Name == "FGOTO");
                var fcall = instList.FirstOrDefault(inst => inst.Name == "FCALL");

                if (fgoto != null)
                {
                    instList.Remove(fgoto);
                    instList.Insert(0, fgoto);
                }
                if (fcall != null)
                {
                    instList.Remove(fcall);
                    instList.Insert(0, fcall);
                }
            }
        }
    }
}
