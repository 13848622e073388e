/*
 * Resolves a register name to a Register of the program. Names of the form rN go straight to
 * registerMap, and an xN name ending in h or l maps onto one of a pair of r registers. Any other
 * name is matched without regard to case against the declared register list, and null means no
 * match.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Model;

namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    class RegisterService : IRegisterService
    {
        private QCodeProgram prog;

        public RegisterService(QCodeProgram prog)
	    {
            this.prog = prog;
	    }

        public Register GetRegisterByName(string registerName)
        {
            // Lowercasing up front means the x, h and l removal and the "r" keys built below only
            // ever see lowercase text.
            registerName = registerName.ToLower();

            System.Text.RegularExpressions.Regex rReg = 
                new System.Text.RegularExpressions.Regex("^[Rr][0-9]+$");

            System.Text.RegularExpressions.Regex xReg =
                new System.Text.RegularExpressions.Regex("[Xx][0-9]+[HhLl]");

            // The pattern is anchored, so only a whole "rN" name takes this path,
            // and it throws KeyNotFoundException if registerMap lacks that key.
            if (rReg.IsMatch(registerName))
            {
                return this.prog.registerMap[registerName.ToLower()];
            }

            if (xReg.IsMatch(registerName))
            {
                // Any exception from parsing, or a key missing from registerMap, ends in the catch
                // and gives null instead of throwing.
                try
                {
                    int index = StringUtils.ParseInteger(registerName.Replace("x", "").Replace("h", "").Replace("l", ""), 1024);

                    // Each x register covers two r registers. For example, x3h is stripped to "3";
                    // if that parses as 3, doubling gives 6 and the result is r6, while x3l gives
                    // r7.
                    index *= 2;

                    if (registerName.ToLower().EndsWith("h"))
                    {
                        return this.prog.registerMap["r" + index]; 
                    }
                    else
                    {
                        return this.prog.registerMap["r" + (index + 1)]; 
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }

            foreach (var item in this.prog.Registers)
            {
                if (item.Name.ToLower().Equals(registerName.ToLower()))
                {
                    return item;
                }
            }

            return null;
        }
    }
}
