/*
 * Warns when a program writes the low-byte registers of a 10-bit timer group but never writes that
 * group's high-bits register. For the configured IC body, the constructor builds up to three
 * groups. Each group pairs a high register, found under the first existing of several names, with
 * its low-byte registers. Validate marks groups touched by R-page writes, or by sfun on the S
 * page. Finish runs after the whole program and warns W32771 at the last low-byte write of any
 * group without a high write.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Quaneno.Assembly.Chips;

namespace Quaneno.Assembly.Asm.Service.details.AbsInstValidate
{
    internal class NY8_10bitTimerRule: IAbsInstValidateRule
    {
        readonly IAssemblingContext context;
        readonly List<CompositeTimer> compositeTimerList = new List<CompositeTimer>();
        readonly HashSet<string> instWriteR = new HashSet<string>();

        public NY8_10bitTimerRule(IAssemblingContext context)
        {
            this.context = context;
            var mrid = context.Config.IcBody;
            var regSource = new NY8RegisterXmlSource();
            
            var cntReg = regSource.GetRegister(mrid,"TMRH");
            if (cntReg != null)
            {
                var t1 = new CompositeTimer(cntReg);
                t1.LowByteList.AddRange(regSource.GetRegisters(mrid, "PWM1DUTY", "PWM2DUTY", "TMR1", "TMR2"));
                compositeTimerList.Add(t1);
            }
            
            cntReg = regSource.GetRegister(mrid,"TM3RH");
            // These are fallback names: the first one the register table has for this body becomes
            // the high register. If none exist, the group is left out entirely.
            if (cntReg == null) cntReg = regSource.GetRegister(mrid,"TM34RH");
            if (cntReg == null) cntReg = regSource.GetRegister(mrid,"PWM3RH");
            if (cntReg != null)
            {
                var t2 = new CompositeTimer(cntReg);
                t2.LowByteList.AddRange(regSource.GetRegisters(mrid, "PWM3DUTY", "PWM4DUTY", "TMR3", "TMR4"));
                compositeTimerList.Add(t2);
            }
            
            cntReg = regSource.GetRegister(mrid, "TM5RH");
            if (cntReg == null) cntReg = regSource.GetRegister(mrid,"PWM5RH");
            if (cntReg != null)
            {
                var t3 = new CompositeTimer(cntReg);
                t3.LowByteList.AddRange(regSource.GetRegisters(mrid, "PWM5DUTY", "TMR5"));
                compositeTimerList.Add(t3);
            }
            
            // Lower-case mnemonics that are treated as writing the R-page register given in
            // args[0]. Validate lowercases the mnemonic before the lookup, so matching is
            // case-insensitive.
            instWriteR.Add("movar");
            instWriteR.Add("clrr");
            instWriteR.Add("addar");
            instWriteR.Add("subar");
            instWriteR.Add("incr");
            instWriteR.Add("decr");
            instWriteR.Add("comr");
            instWriteR.Add("andar");
            instWriteR.Add("iorar");
            instWriteR.Add("xorar");
            instWriteR.Add("rrr");
            instWriteR.Add("rlr");
            instWriteR.Add("swapr");
            instWriteR.Add("incrsz");
            instWriteR.Add("decrsz");
            instWriteR.Add("adcar");
            instWriteR.Add("sbcar");
            instWriteR.Add("bsr");
            instWriteR.Add("bcr");
        }

        [DebuggerDisplay("CompositeTimer {Hi2BitRegister.Name}")]
        class CompositeTimer
        {
            public readonly NY8RegisterXmlReg Hi2BitRegister;
            /// <summary>
            /// Once set, this stays true for the rest of the run, so one high write anywhere in the
            /// program covers every low write.
            /// </summary>
            public bool Hi2BitHasAccess;
            public readonly List<NY8RegisterXmlReg> LowByteList = new List<NY8RegisterXmlReg>();
            public bool Low8bitHasAccess;
            /// <summary>
            /// Location and name of the most recent matching low-byte write. Each match overwrites
            /// them, and Finish reports the final one.
            /// </summary>
            public ISrcLoc Low8BitAccessInstructionLoc;
            public string Low8BitName;

            public CompositeTimer(NY8RegisterXmlReg hi2byteRegister)
            {
                Hi2BitRegister = hi2byteRegister;
            }
        }
        
        public void Finish()
        {
            // A group with no low-byte write, or with any high write, gives no warning. The
            // relative order of high and low writes does not matter.
            foreach (var t in compositeTimerList)
            {
                if (t.Low8bitHasAccess && !t.Hi2BitHasAccess)
                {
                    context.AddMessage(t.Low8BitAccessInstructionLoc, MessageCode.W32771, t.Low8BitName);
                }
            }
        }

        public void Validate(ISrcLoc srcLoc, IRiscInstruction inst, int[] args, IExpression[] expressions)
        {
            if (instWriteR.Contains(inst.Mnemonic.ToLower()) && args.Length>0)
            {
                CheckRegisterAccess("R", args[0], srcLoc);
            }
            else if (inst.Mnemonic.Equals("SFUN", System.StringComparison.OrdinalIgnoreCase))
            {
                // Addresses are compared per page, so the same number refers to different
                // registers on the R and S pages.
                CheckRegisterAccess("S", args[0], srcLoc);
            }
        }

        void CheckRegisterAccess(string page, int address, ISrcLoc srcLoc)
        {
            foreach (var t in compositeTimerList)
            {
                // Every group is scanned, so an address listed in more than one group marks each
                // of those groups.
                if (t.Hi2BitRegister.Page == page && t.Hi2BitRegister.Address == address)
                {
                    t.Hi2BitHasAccess = true;
                }

                foreach (var low8 in t.LowByteList)
                    if (low8.Page == page && low8.Address == address)
                    {
                        t.Low8bitHasAccess = true;
                        t.Low8BitAccessInstructionLoc = srcLoc;
                        t.Low8BitName = low8.Name;
                    }
            }
        }
    }
}
