/*
 * Reads chip and instruction-set descriptions from XML resources embedded in this assembly.
 * LoadInstructionSet turns an instruction-set file into a list of macros: each plain inst gets a
 * one-instruction macro, and each inst-macro is added after them. Load finds an ic element in
 * mcuprofile.xml by its upper-cased name and builds an IcProfile from its mask ROM, cached SFR
 * memory group and instruction set. GetAvailableChips lists every ic whose name parses as a
 * MaskRomId.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Quaneno.Assembly.Chips
{
    class XmlChipLoader
    {
        /// <summary>
        /// Opens the embedded resource Quaneno.Assembly.Resource. followed by filename, and a
        /// missing resource throws FileNotFoundException. If the root inst_array has no inst_set
        /// child, the method returns null.
        /// </summary>
        public static List<InstructionMacro> LoadInstructionSet(string filename)
        {
            XDocument xdoc;
            using (var fin = System.Reflection.Assembly.GetExecutingAssembly().
                        GetManifestResourceStream("Quaneno.Assembly.Resource." + filename))
            {
                if (fin == null)
                {
                    throw new FileNotFoundException($"instruction set miss {filename}");
                }
                xdoc = XDocument.Load(fin);
            }
            var ns = xdoc.Root.Name.Namespace;
            var wordwidth = 0;

            var instset = xdoc.Element(ns + "inst_array")
                        .Element(ns + "inst_set");
            if (instset == null)
                return null;
            // word_width is required on inst_set. It is the shift used when an opcode is split
            // into opcode1 and opcode2.
            wordwidth = int.Parse(instset.Attribute("word_width").Value);

            var instList = new List<InstructionMacro>();
            // Plain instructions come first, each in its own macro named after it, followed by
            // every inst-macro in document order.
            foreach (var instnode in instset.Elements(ns + "inst"))
            {
                var inst = LoadInstruction(ns, instnode, wordwidth);
                var macro = new InstructionMacro();
                macro.Name = inst.Name;
                macro.InstList.Add(inst);
                instList.Add(macro);
            }
            foreach (var macronode in instset.Elements(ns + "inst-macro"))
            {
                var macro = LoadInstructionMacro(ns, macronode, wordwidth);
                instList.Add(macro);
            }
            return instList;
        }

        /// <summary>
        /// Reads mcuprofile.xml again on each call and returns one entry per ic element whose name
        /// parses, ignoring case, as a MaskRomId. Other ic elements are skipped.
        /// </summary>
        public IcSupportSituation[] GetAvailableChips()
        {
            XDocument xdoc;
            using (var fin = System.Reflection.Assembly.GetExecutingAssembly().
                        GetManifestResourceStream("Quaneno.Assembly.Resource.mcuprofile.xml"))
            {
                if (fin == null)
                {
                    throw new FileNotFoundException("cannot open embedded mcuprofile.xml");
                }
                xdoc = XDocument.Load(fin);
            }
            var ns = xdoc.Root.Name.Namespace;
            var matchIcNodes = from ic in xdoc.Descendants(ns + "ic") where ic.Attribute("name") != null select ic;
            var results = new List<IcSupportSituation>();
            foreach (var ic in matchIcNodes)
            {
                // The entry starts from default, so without either attribute its SupportType keeps
                // the default value. not_open is tested after hidden, so when both are true the
                // result is NotOpen.
                IcSupportSituation situation = default;
                if (Enum.TryParse(ic.Attribute("name").Value, true, out MaskRomId body))
                {
                    if (GetDefaultFalseOption(ic.Attribute("hidden")))
                    {
                        situation.SupportType = IcSupportType.Hidden;
                    }
                    if (GetDefaultFalseOption(ic.Attribute("not_open")))
                    {
                        situation.SupportType = IcSupportType.NotOpen;
                    }
                    situation.MaskId = body;
                    results.Add(situation);
                }
            }
            return results.ToArray();
        }

        /// <summary>
        /// Memory groups already built by this loader instance, keyed by mem_group name. Every Load
        /// on the same instance shares it, so chips with the same group get the same MemGroup
        /// object.
        /// </summary>
        private Dictionary<string, MemGroup> memGroupCache = new Dictionary<string, MemGroup>();

        public IcProfile Load(string icname)
        {
            // The name is upper-cased and then compared exactly, so ic names in mcuprofile.xml
            // must be upper case to be found.
            icname = icname.ToUpper();
            XDocument xdoc;
            using (var fin = System.Reflection.Assembly.GetExecutingAssembly().
                        GetManifestResourceStream("Quaneno.Assembly.Resource.mcuprofile.xml"))
            {
                if (fin == null)
                {
                    throw new FileNotFoundException("cannot open embedded mcuprofile.xml");
                }
                xdoc = XDocument.Load(fin);
            }
            var ns = xdoc.Root.Name.Namespace;
            var matchIcNodes = from ic in xdoc.Descendants(ns + "ic") where ic.Attribute("name").Value == icname select ic;
            IEnumerable<XElement> foundNodes;
            if (matchIcNodes is IList<XElement>)
            {
                foundNodes = matchIcNodes;

            }
            else
            {
                var list = matchIcNodes.ToList();
                foundNodes = list;
            }
            // If no ic matches, the method returns null. If several match, the first in document
            // order is used.
            if (!foundNodes.Any())
            {
                return null;
            }
            var found = foundNodes.First();
            // The mask ROM is kept only if MaskRomManager returns an IMicronMaskRom; otherwise
            // MaskRom is null. The inst_set and mem_group attributes are required.
            var foundIc = new IcProfile
            {
                MaskRom = MaskRomManager.GetBody(icname) as IMicronMaskRom,
                InstGroup = found.Attribute("inst_set").Value
            };

            var memGroupName = found.Attribute("mem_group").Value;
            // Sfrs is filled before the instruction set is requested with this profile, so the set
            // can already see it. The set's Ic is then pointed back at the profile.
            foundIc.Sfrs = LoadSfrGroup(memGroupName, xdoc);
            foundIc.InstructionSet = InstructionManager.GetInstructionSetByName(foundIc.InstGroup, foundIc);
            foundIc.InstructionSet.Ic = foundIc;

            return foundIc;
        }

        /// <summary>
        /// Returns the cached group when there is one. Otherwise it finds the mem_group elements
        /// whose name matches ignoring case and builds the group from the first match. A missing
        /// group returns null and is not cached.
        /// </summary>
        private MemGroup LoadSfrGroup(string groupName, XDocument xdoc)
        {
            if (memGroupCache.ContainsKey(groupName))
                return memGroupCache[groupName];

            var ns = xdoc.Root.Name.Namespace;
            var matchMemGroupNodes = from sfr in xdoc.Descendants(ns + "mem_group") where sfr.Attribute("name") != null && sfr.Attribute("name").Value.Equals(groupName, StringComparison.OrdinalIgnoreCase) select sfr;
            IList<XElement> matchMemGroupNodesList;
            if (matchMemGroupNodes is IList<XElement>)
            {
                matchMemGroupNodesList = (IList<XElement>)matchMemGroupNodes;
            }
            else
            {
                matchMemGroupNodesList = matchMemGroupNodes.ToList();
            }
            if (matchMemGroupNodesList.Count == 0)
            {
                return null;
            }
            var foundNode = matchMemGroupNodesList[0];
            var foundGroup = new MemGroup();

            var foundName = foundNode.Attribute("name").Value;
            foundGroup.Name = foundName;
            // not_impl_mem entries are gathered from every matching mem_group, while SFRs come
            // only from the first match.
            var notImplSelect = from x in matchMemGroupNodesList.Descendants(ns + "not_impl_mem") select x;
            foreach (var notsfr in notImplSelect)
            {
                // start_addr and end_addr are required and go through StringUtils.ParseInteger
                // with 1024 as its second argument. name is optional.
                var item = new RamBlock
                {
                    Name = notsfr.Attribute("name")?.Value,
                    StartAddr = Core.StringUtils.ParseInteger(notsfr.Attribute("start_addr").Value, 1024),
                    EndAddr = Core.StringUtils.ParseInteger(notsfr.Attribute("end_addr").Value, 1024)
                };
                foundGroup.NotImplMem.Add(item);
            }

            var customSelect = from x in foundNode.Descendants(ns + "sfr") select x;
            foreach (var sfr in customSelect)
            {
                // addr and access_rule are required. Setting AccessRules also parses it into bit
                // rules, and a missing name leaves Name null.
                var item = new Sfr
                {
                    Addr = Core.StringUtils.ParseInteger(sfr.Attribute("addr").Value, 1024),
                    AccessRules = sfr.Attribute("access_rule").Value
                };
                var nameAttr = sfr.Attribute("name");
                if (nameAttr != null)
                {
                    item.Name = nameAttr.Value;
                }
                foundGroup.Sfr.Add(item);
            }

            memGroupCache[groupName] = foundGroup;
            return foundGroup;
        }

        /// <summary>
        /// name is optional and word_len defaults to 1. The opcode comes from opcode, or else from
        /// the required opcode1 with an optional opcode2. Operands from operand children come
        /// first, and the type attribute may append more.
        /// </summary>
        static Instruction LoadInstruction(XNamespace ns, XElement instNode, int wordWidth)
        {
            XAttribute attr;
            Instruction inst = new Instruction();

            attr = instNode.Attribute("name");
            if (attr != null)
            {
                inst.Name = attr.Value;
            }
            attr = instNode.Attribute("word_len");
            inst.WordLength = (attr == null) ? 1 : int.Parse(attr.Value);
            attr = instNode.Attribute("opcode");
            if (attr != null)
            {
                inst.Opcode = ParseHexLong(attr.Value);
            }
            else
            {
                attr = instNode.Attribute("opcode1");
                inst.Opcode = ParseHexLong(attr.Value);
                attr = instNode.Attribute("opcode2");
                if (attr != null)
                {
                    // opcode1 is shifted left by the word width and opcode2 is ORed in. For
                    // example, width 14, opcode1 0x1 and opcode2 0x5 give 0x4005.
                    inst.Opcode <<= wordWidth;
                    inst.Opcode |= ParseHexLong(attr.Value);
                }
            }
            // A missing or unparsable is-skip gives false.
            inst.IsSkip = GetOptionBool(instNode.Attribute("is-skip")) == true;

            foreach (var operandNode in instNode.Elements(ns + "operand"))
            {
                var operand = GetOperand(operandNode);
                if (operand != null)
                {
                    inst.Operand.Add(operand);
                }
            }

            attr = instNode.Attribute("type");
            if (attr != null)
            {
                inst.Type = attr.Value;
                AttachType(inst, attr.Value);
            }
            return inst;
        }

        /// <summary>
        /// name is required, and split-operand is true only when it parses as true. Child inst
        /// elements and operand elements fill their own lists in document order.
        /// </summary>
        static InstructionMacro LoadInstructionMacro(XNamespace ns, XElement macroNode, int wordWidth)
        {
            var macro = new InstructionMacro();
            macro.Name = macroNode.Attribute("name").Value;
            macro.SplitOperand = (GetOptionBool(macroNode.Attribute("split-operand")) == true);
            foreach (var instnode in macroNode.Elements(ns + "inst"))
            {
                macro.InstList.Add(LoadInstruction(ns, instnode, wordWidth));
            }
            foreach (var operandNode in macroNode.Elements(ns + "operand"))
            {
                var operand = GetOperand(operandNode);
                if (operand != null)
                {
                    macro.Operand.Add(operand);
                }
            }
            return macro;
        }

        /// <summary>
        /// I7R9 adds NY816_REG9. I6D1R9 adds NY816_REG9 then NY816_REGD, and I4B3R9 adds NY816_REG9
        /// then NY816_REGBIT3. I3K13 adds NY816_K13 and I6K8Z2 adds NY816_K8. I14Z2 and any other
        /// name add nothing. Each new operand sets only Type and Width.
        /// </summary>
        private static void AttachType(Instruction inst, string typeAttr)
        {
            if (typeAttr == "I14Z2")
            {
                //add nothing
                return;
            }
            if (typeAttr == "I7R9")
            {
                inst.Operand.Add(CreateReg9());
                return;
            }
            if (typeAttr == "I6D1R9")
            {
                inst.Operand.Add(CreateReg9());
                inst.Operand.Add(CreateRegD());
                return;
            }
            if (typeAttr == "I4B3R9")
            {
                inst.Operand.Add(CreateReg9());
                inst.Operand.Add(CreateRegBit3());
                return;
            }
            if (typeAttr == "I3K13")
            {
                inst.Operand.Add(CreateK13());
                return;
            }
            if (typeAttr == "I6K8Z2")
            {
                inst.Operand.Add(CreateK8());
                return;
            }
        }

        private static Operand CreateK13()
        {
            return new Operand
            {
                Type = OperandType.NY816_K13,
                Width = 13
            };
        }

        private static Operand CreateK8()
        {
            return new Operand
            {
                Type = OperandType.NY816_K8,
                Width = 8
            };
        }

        private static Operand CreateReg9()
        {
            return new Operand
            {
                Type = OperandType.NY816_REG9,
                Width = 9
            };
        }

        private static Operand CreateRegBit3()
        {
            return new Operand
            {
                Type = OperandType.NY816_REGBIT3,
                Width = 3
            };
        }
        private static Operand CreateRegD()
        {
            return new Operand
            {
                Type = OperandType.NY816_REGD,
                Width = 1
            };
        }

        /// <summary>
        /// A missing or unparsable attribute gives false.
        /// </summary>
        static bool GetDefaultFalseOption(XAttribute attr)
        {
            var value = GetOptionBool(attr);
            if (value == null) 
                return false;
            return value.Value;
        }

        static bool GetDefaultTrueOption(XAttribute attr)
        {
            var value = GetOptionBool(attr);
            if (value == null)
                return true;
            return value.Value;
        }

        /// <summary>
        /// offset, width and bank-width are optional integers that stay 0 when missing. Each Check
        /// flag and NotCheckWidth changes only when its attribute parses as a bool.
        /// </summary>
        static Operand GetOperand(XElement node)
        {
            var operand = new Operand();

            var attr = node.Attribute("offset");
            if (attr != null)
            {
                operand.Offset = int.Parse(attr.Value);
            }
            attr = node.Attribute("width");
            if (attr != null)
            {
                operand.Width = int.Parse(attr.Value);
            }
            // type is required and matched to OperandType ignoring case. An unknown name returns
            // null, and callers drop that operand. offset and width are already parsed by then, so
            // a bad integer there throws first.
            if (!Enum.TryParse(node.Attribute("type").Value, true, out OperandType opType))
            {
                return null;
            }
            operand.Type = opType;

            attr = node.Attribute("bank-width");
            if (attr != null)
            {
                operand.BankWidth = int.Parse(attr.Value);
            }

            var option = GetOptionBool(node.Attribute("CheckAllSfrUnimp"));
            if (option != null)
            {
                operand.CheckAllSfrUnimp = option.Value;
            }
            option = GetOptionBool(node.Attribute("CheckSomeSfrUnimp"));
            if (option != null)
            {
                operand.CheckSomeSfrUnimp = option.Value;
            }
            option = GetOptionBool(node.Attribute("CheckBitUnimp"));
            if (option != null)
            {
                operand.CheckBitUnimp = option.Value;
            }
            option = GetOptionBool(node.Attribute("CheckReadOnly"));
            if (option != null)
            {
                operand.CheckReadOnly = option.Value;
            }
            option = GetOptionBool(node.Attribute("CheckWriteOnly"));
            if (option != null)
            {
                operand.CheckWriteOnly = option.Value;
            }
            option = GetOptionBool(node.Attribute("CheckCrossingPage"));
            if (option != null)
            {
                operand.CheckCrossingPage = option.Value;
            }
            option = GetOptionBool(node.Attribute("NotCheckWidth"));
            if (option != null)
            {
                operand.NotCheckWidth = option.Value;
            }

            return operand;
        }

        /// <summary>
        /// Returns null for a missing attribute or for text that bool.TryParse rejects, which lets
        /// callers tell unset from false.
        /// </summary>
        static bool? GetOptionBool(XAttribute attr)
        {
            if (attr == null)
            {
                return null;
            }
            if (!bool.TryParse(attr.Value, out bool parsed))
            {
                return null;
            }
            return parsed;
        }

        /// <summary>
        /// Parses hexadecimal after a 0x or 0X prefix and decimal otherwise, so "0x1F" and "31"
        /// both give 31. A bare "1F" throws FormatException.
        /// </summary>
        static long ParseHexLong(string text)
        {
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                text = text.Substring(2);
                return long.Parse(text, NumberStyles.HexNumber);
            }
            return long.Parse(text);
        }
    }
}
