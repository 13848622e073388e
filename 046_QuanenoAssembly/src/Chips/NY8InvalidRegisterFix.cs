/*
 * Adds a register-address check to a wrapped NY8 instruction. The first Validate that passes the
 * base checks has LoadRegisterList pick the allowed addresses by mnemonic. The result is cached
 * even when it is null, and later calls reuse it. GetRelocInfo separately narrows the first
 * operand's relocation width on chips with little user RAM.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using QUT;
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.ElfFormat;
using Quaneno.Assembly.Chips;
using Quaneno.Tools;
using Quaneno.Assembly.Asm;

namespace Quaneno.Assembly.Chips
{
    class NY8InvalidRegisterFix : AbstractRiscInstructionFix
    {
        private bool initial;
        private List<int> registerList;
        private readonly MaskRomId body;
        private readonly NY8RegisterXmlSource xmlSource;
        /// <summary>
        /// Addresses above this bound are not checked. For general-register instructions,
        /// LoadRegisterList lowers it to the chip's MaxSfr before the first check runs.
        /// </summary>
        private int maxCheckAddr = 0xFF;
        private bool fix6bitRamReloc;

        public NY8InvalidRegisterFix(MaskRomId body, IRiscInstImpl inst, NY8RegisterXmlSource xmlSource) : base(inst)
        {
            this.body = body;
            this.xmlSource = xmlSource;
        }

        public override bool Validate(IErrorCollect ec, ISrcLoc loc, int[] parameters, bool hasRelocation)
        {
            if(!base.Validate(ec, loc, parameters, hasRelocation))
            {
                return false;
            }

            if(!initial)
            {
                initial = true;
                registerList = LoadRegisterList();
            }

            // A mnemonic with no register list skips the address check.
            if (registerList == null)
            {
                return true;
            }

            // Example: with the default bound 0xFF, an operand of 0x40 missing from the list is
            // rejected, while 0x120 passes unchecked.
            if(!hasRelocation && parameters[0] <= maxCheckAddr && !registerList.Contains(parameters[0]))
            {
                ec.AddMessage(MessageCode.E00123, new string[]{string.Format("0x{0:X}", parameters[0])});
                return false;
            }

            return true;
        }

        static string[] gprInsts = new string[]
        {
            "movar","movr","clrr",
            "addar","subar","incr","decr","comr",
            "andar","iorar","xorar","rrr","rlr","swapr","incrsz",
            "decrsz","adcar","sbcar","cmpar","bsr",
            "bcr","btrsc","btrss"
        };

        /// <summary>
        /// The check runs once, whatever operandIndex is asked for. It changes the RiscRelocInfo
        /// object held by the wrapped instruction, so the 6-bit width stays for every later user of
        /// that object.
        /// </summary>
        public override IRelocInfo GetRelocInfo(int operandIndex)
        {
            if (!fix6bitRamReloc)
            {
                fix6bitRamReloc = true;
                NY8RegisterXmlIc ic = xmlSource.LoadIc(body);
                if (ic.MaxUserRam <= 63 && gprInsts.Contains(Target.Mnemonic))
                {
                    //这段代碼的作用是让gpr类指令校验地址时使用6bit(0-63)进行校验,而不是7bit(0-127)
                    RiscRelocInfo reloc = Target.GetRelocInfo(0) as RiscRelocInfo;
                    if (reloc != null && reloc.Width == 7)
                    {
                        reloc.Width = 6;
                    }
                }
            }

            return base.GetRelocInfo(operandIndex);
        }


        /// <summary>
        /// Mnemonics are matched case-sensitively. sfun/sfunr use the S page list, tfun/tfunr the T
        /// page list and iost/iostr the F page list. General-register mnemonics use the addresses
        /// of R-page registers, and any other mnemonic gets null.
        /// </summary>
        private List<int> LoadRegisterList()
        {
            if (Target.Mnemonic == "sfun" || Target.Mnemonic == "sfunr")
            {
                return xmlSource.GetSPageList(body);
            }
            if (Target.Mnemonic == "tfun" || Target.Mnemonic == "tfunr")
            {
                return xmlSource.GetTPageList(body);
            }
            if (Target.Mnemonic == "iost" || Target.Mnemonic == "iostr")
            {
                return xmlSource.GetFPageList(body);
            }
            if(gprInsts.Contains(Target.Mnemonic))
            {
                NY8RegisterXmlIc ic = xmlSource.LoadIc(body);
                this.maxCheckAddr = ic.MaxSfr;
                return ic.Registers.Where(reg => reg.Page == "R").Select(reg => reg.Address).ToList();
            }

            return null;
        }
    }
}
