/*
 * Builds the machine code that sets RAM at startup from the data of the sections added to it, and
 * serves that code as a linker segment. GetAllRamInit turns each section into sorted bank, address
 * and value triples. WriteCinitCommand emits bank selects and store instructions through the ICpu,
 * and WriteCinitReturn ends the block. The code is generated on the first call to GetBytes,
 * GetSize or ConvertToIntermediateCode and cached with its errors, so sections added after that
 * are not included.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Assembly.Linker.Core.Segments;
using Quaneno.Assembly.Linker.AutoScript.Memorys;
using System.Diagnostics;

namespace Quaneno.Assembly.Linker.Core.Cinit
{
    /// <summary>
    /// One RAM byte to set, given as its bank, its address within the bank and its value.
    /// </summary>
    [DebuggerDisplay("RamInitValue {Address} = {Value}")]
    struct RamInitValue
    {
        public readonly int Bank;
        public readonly int Address;
        public readonly byte Value;

        public RamInitValue(int bank, int address, byte value)
        {
            this.Bank = bank;
            this.Address = address;
            this.Value = value;
        }
    }

    internal class CinitProjSegment : ISegmentImp
    {
        readonly List<ISection> _sections = new List<ISection>();
        readonly int bankSelectBeforeCinit;
        readonly ICpu cpu;
        /// <summary>
        /// When true, RAM is taken to start at zero, so zero bytes need no code, and 1 and 255 can
        /// each be reached by a single increment or decrement.
        /// </summary>
        readonly bool ramInitialToZero;

        byte[] generatedCode;
        BufferedErrorCollect generatedCodeError;

        public CinitProjSegment(ICpu cpu, bool ramInitialToZero, int bankSelectBeforeCinit)
        {
            this.cpu = cpu;
            this.ramInitialToZero = ramInitialToZero;
            this.bankSelectBeforeCinit = bankSelectBeforeCinit;

            // With a single bank no bank select is ever needed, so the bank assumed on entry is
            // forced to 0.
            if(cpu.BankCount == 1)
            {
                this.bankSelectBeforeCinit = 0;
            }

            this.ConfigSeg = new ScriptSegment("_cinit", "program", 0);
            this.Name = "code";
        }

        #region ISegment 成员

        public int Align { get; set; }

        public IScriptSegment ConfigSeg { get; private set; }

        public string Name { get; private set; }

        public int OffsetOfLoadRom { get; set; }

        public int OffsetOfRunRom { get; set; }

        #endregion ISegment 成员

        public void AddSection(ILinkerErrorCollect ec, ISection section)
        {
            this._sections.Add(section);
        }

        public int GetAlignment()
        {
            return this.Align;
        }

        public byte[] GetBytes(ILinkerErrorCollect ec)
        {
            if (generatedCode == null)
            {
                generatedCode = this.GenerateCode();
            }
            // Errors are buffered during generation and copied into each caller's collector, so
            // every GetBytes call reports them, even when the code comes from the cache.
            generatedCodeError.CopyTo(ec);
            return generatedCode;
        }

        public LinkedList<IntermediateCode> ConvertToIntermediateCode(ILinkerErrorCollect ec, IDisaICode disa)
        {
            if (generatedCode == null)
            {
                generatedCode = this.GenerateCode();
            }

            disa.SetStartAddress(this.OffsetOfLoadRom);

            return disa.ConvertToIntermediateCode(ec, this.generatedCode);
        }

        public string GetLoadMemoryName()
        {
            return this.ConfigSeg.Load;
        }

        public string GetRunMemoryName()
        {
            return this.ConfigSeg.Run;
        }

        public int GetSize()
        {
            if (generatedCode == null)
            {
                generatedCode = this.GenerateCode();
            }

            return generatedCode.Length;
        }

        public void SetOffsetOfLoadRom(int value)
        {
            this.OffsetOfLoadRom = value;
        }

        public void SetOffsetOfRunRom(int value)
        {
            this.OffsetOfRunRom = value;
        }

        public override string ToString()
        {
            return this.Name;
        }

        private byte[] GenerateCode()
        {
            this.generatedCodeError = new BufferedErrorCollect();

            var totalOpCode = new List<byte>();
            var ramInits = this.GetAllRamInit(this.generatedCodeError);

            if (ramInits.Count != 0)
            {
                this.WriteCinitCommand(totalOpCode, ramInits);
            }

            // The return is always written, so the block is never empty even when there is nothing
            // to set.
            this.WriteCinitReturn(totalOpCode);

            return totalOpCode.ToArray();
        }

        private List<RamInitValue> GetAllRamInit(ILinkerErrorCollect ec)
        {
            var result = new List<RamInitValue>();
            foreach (var section in this._sections)
            {
                // Section data holds one RAM byte per two-byte word, so the ROM byte offset is
                // halved and only the first byte of each pair is used. For example, a section at
                // offset 0x80 with bytes 5,0,7,0 yields 5 at address 0x40 and 7 at 0x41, before
                // the CPU splits each address into bank and in-bank parts.
                int address = section.OffsetOfRom / 2;
                var datas = section.GetBytes(ec);
                for (int i = 0; i < datas.Length; i += 2)
                {
                    int bank = this.cpu.GetAddressBank(address);
                    int noBank = this.cpu.GetAddressWithoutBank(address);

                    result.Add(new RamInitValue(bank, noBank, datas[i]));
                    address++;
                }
            }

            // Sorting by bank keeps bank selects rare, and sorting by value within a bank puts
            // equal values side by side so WriteCinitCommand can reuse a loaded value.
            result = result
                .OrderBy(x => this.RamInitBankOrder(x.Bank))
                .ThenBy(x => this.RamInitValueOrder(x.Value))
                .ToList();

            return result;
        }

        private int RamInitBankOrder(int bank)
        {
            // Banks are visited in the order 0, 1, 3, 2, so each step flips a single bank bit; an
            // ICpu that emits only the changed bits then needs one instruction per switch.
            switch (bank)
            {
                case 0:
                    return 0;
                case 1:
                    return 1;
                case 3:
                    return 2;
                case 2:
                    return 3;
            }

            return bank;
        }

        private int RamInitValueOrder(byte value)
        {
            // The values 0, 1 and 255 get cheap code only when RAM starts at zero, so in that case
            // they rank first (0 to 2) and every other value is shifted up by 3; for example, 5
            // ranks 8.
            if (!this.ramInitialToZero)
            {
                return value;
            }

            switch (value)
            {
                case 0:
                    return 0;
                case 1:
                    return 1;
                case 255:
                    return 2;
            }
            return value + 3;
        }

        private void WriteCinitCommand(List<byte> data, List<RamInitValue> inits)
        {
            // lastBank is the bank assumed selected on entry and lastValue is the value last
            // loaded by MOVIA. Starting lastValue at -1 forces the first store to load a value,
            // and lastValue is not reset on a bank switch.
            int lastBank = this.bankSelectBeforeCinit;
            int lastValue = -1;

            if (this.cpu.BankCount == 1)
            {
                lastBank = 0;
            }

            foreach (var init in inits)
            {
                if (lastBank != init.Bank)
                {
                    data.AddRange(cpu.InstBankSel(lastBank, init.Bank, -1));
                    lastBank = init.Bank;
                }

                if (init.Value == 0)
                {
                    // Zero-started RAM already holds 0, so zero bytes emit nothing in that case;
                    // otherwise CLRR writes them.
                    if (!ramInitialToZero)
                    {
                        data.AddRange(this.cpu.Inst("CLRR", init.Address));
                    }
                }
                else if(init.Value == 1 && ramInitialToZero)
                {
                    data.AddRange(this.cpu.Inst("INCR_R", init.Address));
                }
                else if (init.Value == 255 && ramInitialToZero)
                {
                    data.AddRange(this.cpu.Inst("DECR_R", init.Address));
                }
                else
                {
                    // For 5 at 0x10, 5 at 0x11 and 7 at 0x12 this emits MOVIA 5, MOVAR 0x10, MOVAR
                    // 0x11, MOVIA 7, MOVAR 0x12.
                    if (lastValue == init.Value)
                    {
                        data.AddRange(this.cpu.Inst("MOVAR", init.Address));
                    }
                    else
                    {
                        data.AddRange(this.cpu.Inst("MOVIA", init.Value));
                        data.AddRange(this.cpu.Inst("MOVAR", init.Address));
                        lastValue = init.Value;
                    }
                }
            }
        }

        private void WriteCinitReturn(List<byte> data)
        {
            data.AddRange(this.cpu.InstRET());
        }
    }
}
