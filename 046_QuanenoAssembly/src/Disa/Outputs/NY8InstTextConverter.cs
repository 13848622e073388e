/*
 * Renders NY8 instructions with register, bit and direction names in place of numbers, using the
 * IC's register description. SingleLineToText looks up which page an instruction's first operand
 * addresses, finds the register at that page and address, and names the second operand as a
 * direction or as a bit of that register. Every name it substitutes is recorded, so
 * GetUsedDefinition, called after all lines are converted, can emit one definition per name used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaneno.Assembly.Chips;
using Quaneno.Core;

namespace Quaneno.Assembly.Disa.Outputs
{
    class NY8InstTextConverter : IInstTextConverter
    {
        /// <summary>
        /// Registers keyed by (page, address); a later register with the same key replaces an
        /// earlier one.
        /// </summary>
        private readonly Dictionary<Tuple<string, int>, NY8RegisterXmlReg> registerMap = new Dictionary<Tuple<string, int>, NY8RegisterXmlReg>();
        /// <summary>
        /// Keyed by (instruction name, operand index): index 0 maps to a register page such as F,
        /// S, T or R, index 1 to the operand kind "dir" or "bit"; instructions not listed get no
        /// naming.
        /// </summary>
        private readonly Dictionary<Tuple<string, int>, string> specialPageMap = new Dictionary<Tuple<string, int>, string>();
        /// <summary>
        /// RegDefine is a struct, so entries with equal field values collapse into one however
        /// often a name is used.
        /// </summary>
        private readonly HashSet<RegDefine> usedDefinition = new HashSet<RegDefine>();

        private struct RegDefine
        {
            public string BitName;
            public string DefineName;
            public string RegName;
            public int Value;

            public RegDefine(string regName, string bitName, string defineName, int value)
            {
                this.RegName = regName;
                this.BitName = bitName;
                this.DefineName = defineName;
                this.Value = value;
            }
        }


        public NY8InstTextConverter(MaskRomId icBody)
        {
            var source = new NY8RegisterXmlSource();
            var container = source.LoadIc(icBody);
            foreach (var item in container.Registers)
            {
                Tuple<string, int> key = Tuple.Create(item.Page, item.Address);
                this.registerMap[key] = item;
            }

            // These instructions only name their first operand; with no index-1 entry their second
            // operand stays hex.
            AddSpecialPageMap("IOST", 0, "F");
            AddSpecialPageMap("IOSTR", 0, "F");
            AddSpecialPageMap("SFUN", 0, "S");
            AddSpecialPageMap("SFUNR", 0, "S");
            AddSpecialPageMap("TFUN", 0, "T");
            AddSpecialPageMap("TFUNR", 0, "T");

            AddRPageMapWithDirection("MOVAR");
            AddRPageMapWithDirection("MOVR");
            AddRPageMapWithDirection("CLRR");
            AddRPageMapWithDirection("ADDAR");
            AddRPageMapWithDirection("SUBAR");
            AddRPageMapWithDirection("INCR");
            AddRPageMapWithDirection("DECR");
            AddRPageMapWithDirection("COMR");
            AddRPageMapWithDirection("ANDAR");
            AddRPageMapWithDirection("IORAR");
            AddRPageMapWithDirection("XORAR");
            AddRPageMapWithDirection("RRR");
            AddRPageMapWithDirection("RLR");
            AddRPageMapWithDirection("SWAPR");
            AddRPageMapWithDirection("INCRSZ");
            AddRPageMapWithDirection("DECRSZ");
            AddRPageMapWithDirection("ADCAR");
            AddRPageMapWithDirection("SBCAR");
            AddRPageMapWithDirection("CMPAR");
            AddRPageMapWithBit("BCR");
            AddRPageMapWithBit("BSR");
            AddRPageMapWithBit("BTRSC");
            AddRPageMapWithBit("BTRSS");
        }

        private void AddRPageMapWithBit(string inst)
        {
            AddSpecialPageMap(inst, 0, "R");
            AddSpecialPageMap(inst, 1, "bit");
        }

        private void AddRPageMapWithDirection(string inst)
        {
            AddSpecialPageMap(inst, 0, "R");
            AddSpecialPageMap(inst, 1, "dir");
        }

        private void AddSpecialPageMap(string inst, int argIdx, string page)
        {
            // Dictionary.Add throws on a repeated key, so each instruction and index pair may be
            // registered only once.
            this.specialPageMap.Add(Tuple.Create(inst, argIdx), page);
        }

        public string GetUsedDefinition()
        {
            var sb = new StringBuilder();
            // Sorting gives a listing that does not depend on set order, and names with an empty
            // register name, such as ToAcc or C, come first; ToAcc prints padded to 16 columns,
            // then " = 0".
            foreach (var usedDef in usedDefinition.OrderBy(reg => reg.RegName).ThenBy(reg => reg.BitName).ThenBy(reg => reg.DefineName))
            {
                sb.AppendFormat("{0,-16} = {1}", usedDef.DefineName, usedDef.Value);
                sb.AppendLine();
            }
            return sb.ToString();
        }

        public string SingleLineToText(IDisaDataImp data)
        {
            var sb = new StringBuilder();
            var name = data.GetName();
            // The name is padded to 8 columns so operands line up; TrimEnd below removes the
            // padding when there are no operands.
            sb.Append(name.PadRight(8));

            int[] args = data.GetParams();
            if (args.Length >= 1)
            {
                var register = GetReg(name, args[0]);
                sb.Append(" " + ConvertArg1ToText(register, args[0]));
                if (args.Length >= 2)
                {
                    // The register found for the first operand is passed on because bit names are
                    // looked up within it.
                    sb.Append(", " + ConvertArg2ToText(name, register, args[1]));
                }
            }
            return sb.ToString().TrimEnd();
        }

        private string ConvertArg1ToText(NY8RegisterXmlReg register, int arg1)
        {
            if (register != null)
            {
                // The register's own address is recorded as the definition value, which equals the
                // operand that matched it.
                this.usedDefinition.Add(new RegDefine(register.Name, "", register.Name, register.Address));
                return register.Name;
            }
            return string.Format("0x{0:x}", arg1);
        }

        private string ConvertArg2ToText(string instName, NY8RegisterXmlReg register, int arg2)
        {
            string specialPage = GetSpecialPageOf(instName, 1);

            // Direction values other than 0 and 1 fall through to hex, since the bit checks below
            // cannot match a "dir" operand.
            if (specialPage == "dir")
            {
                if (arg2 == 0)
                {
                    this.usedDefinition.Add(new RegDefine("", "", "ToAcc", 0));
                    return "ToAcc";
                }
                else if (arg2 == 1)
                {
                    this.usedDefinition.Add(new RegDefine("", "", "ToReg", 1));
                    return "ToReg";
                }
            }
            if (specialPage == "bit" && register != null && register.Bit != null)
            {
                // The first bit of the register whose offset equals the operand wins.
                var bit = register.Bit.Where(x => x.Offset == arg2).FirstOrDefault();
                if (bit != null)
                {
                    this.usedDefinition.Add(new RegDefine(register.Name, bit.Name, bit.Name, bit.Offset));
                    return bit.Name;
                }
            }
            // STATUS bits missing from the description fall back to C, DC and Z for 0 to 2; other
            // offsets print as hex.
            if (specialPage == "bit" && register != null && register.Name == "STATUS")
            {
                switch (arg2)
                {
                    case 0:
                        this.usedDefinition.Add(new RegDefine("", "", "C", 0));
                        return "C";
                    case 1:
                        this.usedDefinition.Add(new RegDefine("", "", "DC", 1));
                        return "DC";
                    case 2:
                        this.usedDefinition.Add(new RegDefine("", "", "Z", 2));
                        return "Z";
                }
            }

            return string.Format("0x{0:x}", arg2);
        }

        /// <summary>
        /// Returns null when the instruction has no page for its first operand or no register sits
        /// at that page and address.
        /// </summary>
        private NY8RegisterXmlReg GetReg(string instName, int arg1)
        {
            string specialPage = GetSpecialPageOf(instName, 0);
            NY8RegisterXmlReg retval;
            if (specialPage != null && this.registerMap.TryGetValue(Tuple.Create(specialPage, arg1), out retval))
            {
                return retval;
            }
            return null;
        }

        private string GetSpecialPageOf(string name, int argIdx)
        {
            string retval;
            if (this.specialPageMap.TryGetValue(Tuple.Create(name, argIdx), out retval))
            {
                return retval;
            }
            return null;
        }
    }
}
