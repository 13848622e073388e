/*
 * Builds per-chip-family lookup tables from two embedded XML resources: instruction definitions,
 * with each family's destination-address bit and register limit, from "IrSet", and named registers
 * with their named bits from "Register". The static constructor runs both loaders once, before
 * first use, and the tables are then exposed read-only through static properties. A required
 * element or attribute that is absent makes loading throw, which the runtime surfaces as a
 * TypeInitializationException on first access to the class. Register tables exist only for the
 * NY8A families, and several mask ROM keys can point at one shared inner dictionary.
 */
using Quaneno.Core;
using Quaneno.BelnoRen.Core.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Quaneno.BelnoRen.Core
{
    internal static class InstructionService
    {
        #region InternalProperties

        /// <summary>
        /// Nested lookup: family, then mask ROM id, then register type, then register number,
        /// giving a Register. Only the families seeded in InitializeRegistersBodies have entries,
        /// and different mask ROM keys may refer to the same inner dictionary object, so a change
        /// through one key is visible through the others.
        /// </summary>
        internal static Dictionary<FamilyType, Dictionary<MaskRomId, Dictionary<RegisterTypes, Dictionary<int, Register>>>> Registers
        {
            get;
            private set;
        }

        /// <summary>
        /// Per-family value read from the family's destination_address attribute; families absent
        /// from the XML keep 0.
        /// </summary>
        internal static Dictionary<FamilyType, byte> RegisterBit
        {
            get;
            private set;
        }

        /// <summary>
        /// Per-family value read from the family's max_register attribute; families absent from the
        /// XML keep 0.
        /// </summary>
        internal static Dictionary<FamilyType, byte> MaxRegister
        {
            get;
            private set;
        }

        /// <summary>
        /// Instruction definitions per family, in the order their ir elements appear in the
        /// resource; a family absent from the XML has an empty list rather than no key.
        /// </summary>
        internal static Dictionary<FamilyType, List<InstructionDefinition>> InstructionDefinitions
        {
            get;
            private set;
        }

        #endregion InternalProperties

        #region StaticConstructor

        /// <summary>
        /// <c>InstructionService</c> 的靜態建構式。
        /// </summary>
        static InstructionService()
        {
            // Each loader reads its own resource and fills its own properties, so neither depends
            // on the other's result.
            InitializeInstructionBodies();
            InitializeRegistersBodies();
        }

        #endregion StaticConstructor

        private static void InitializeInstructionBodies()
        {
            // If the resource is missing, both guards return early and InstructionDefinitions,
            // RegisterBit and MaxRegister stay null.
            var irs = (string)Properties.Resources.ResourceManager.GetObject("IrSet");
            if (InstructionDefinitions != null || irs == null)
            {
                return;
            }
            InstructionDefinitions = new Dictionary<FamilyType, List<InstructionDefinition>>();
            RegisterBit = new Dictionary<FamilyType, byte>();
            MaxRegister = new Dictionary<FamilyType, byte>();
            // Every FamilyType is seeded first, so indexing by any family succeeds even if the XML
            // never mentions it.
            foreach (FamilyType type in Enum.GetValues(typeof(FamilyType)))
            {
                InstructionDefinitions.Add(type, new List<InstructionDefinition>());
                RegisterBit.Add(type, 0x00);
                MaxRegister.Add(type, 0x00);
            }
            using (var memStream = new MemoryStream(Encoding.UTF8.GetBytes(irs)))
            {
                var xml = new XmlDocument();
                xml.Load(memStream);
                // Matches family elements that are children of an irs element anywhere in the
                // document.
                var irTables = xml.SelectNodes("//irs/family");
                if (irTables == null)
                {
                    throw new ArgumentNullException(string.Format("ir familyNodes not found"));
                }
                foreach (XmlNode irTable in irTables)
                {
                    if (irTable.Attributes == null)
                    {
                        throw new ArgumentNullException(string.Format("ir Attributes not found"));
                    }
                    var familyAttr = irTable.Attributes["id"];
                    var destinationAddressAttr = irTable.Attributes["destination_address"];
                    var maxregisterAttr = irTable.Attributes["max_register"];
                    if (familyAttr == null)
                    {
                        throw new ArgumentNullException(string.Format("family Attr not found"));
                    }
                    if (destinationAddressAttr == null)
                    {
                        throw new ArgumentNullException(string.Format("destination address Attr not found"));
                    }
                    if (maxregisterAttr == null)
                    {
                        throw new ArgumentNullException(string.Format("max register Attr not found"));
                    }
                    // Enum.Parse is case-sensitive here and throws ArgumentException for a name
                    // that is not a FamilyType member.
                    var type = (FamilyType)Enum.Parse(typeof(FamilyType), familyAttr.Value);
                    // The attribute is parsed as a decimal string, for example "7" gives 7.
                    RegisterBit[type] = Convert.ToByte(destinationAddressAttr.Value);
                    MaxRegister[type] = (byte)StringUtils.ParseInteger(maxregisterAttr.Value, 1024);
                    // Only direct ir children are read; a later family element with the same id
                    // appends to the same list and overwrites RegisterBit and MaxRegister.
                    var irNodes = irTable.SelectNodes("ir");
                    if (irNodes == null)
                    {
                        throw new ArgumentNullException(string.Format("ir irNodes not found"));
                    }
                    foreach (XmlNode irNode in irNodes)
                    {
                        if (irNode == null)
                        {
                            throw new ArgumentNullException(string.Format("ir irNode not found"));
                        }
                        if (irNode.Attributes == null)
                        {
                            throw new ArgumentNullException(string.Format("ir Attributes not found"));
                        }
                        var codeAttr = irNode.Attributes["id"];
                        // The element name is matched literally as cheak_code, so the resource
                        // must use that spelling.
                        var checkCode = irNode.SelectSingleNode("cheak_code");
                        var codeSize = irNode.SelectSingleNode("code_size");
                        var destination = irNode.SelectSingleNode("destination");
                        var destinationSize = irNode.SelectSingleNode("destination_size");
                        var constant = irNode.SelectSingleNode("constant");
                        var constantSize = irNode.SelectSingleNode("constant_size");
                        var register = irNode.SelectSingleNode("register");
                        var registerSize = irNode.SelectSingleNode("register_size");
                        if (checkCode == null)
                        {
                            throw new ArgumentNullException(string.Format("ir cheak_code not found"));
                        }
                        if (codeSize == null)
                        {
                            throw new ArgumentNullException(string.Format("ir code_size not found"));
                        }
                        if (destination == null)
                        {
                            throw new ArgumentNullException(string.Format("ir destination not found"));
                        }
                        if (destinationSize == null)
                        {
                            throw new ArgumentNullException(string.Format("ir destination_size not found"));
                        }
                        if (constant == null)
                        {
                            throw new ArgumentNullException(string.Format("ir constant not found"));
                        }
                        if (constantSize == null)
                        {
                            throw new ArgumentNullException(string.Format("ir constant_size not found"));
                        }
                        if (register == null)
                        {
                            throw new ArgumentNullException(string.Format("ir register not found"));
                        }
                        if (registerSize == null)
                        {
                            throw new ArgumentNullException(string.Format("ir register_size not found"));
                        }
                        // The check code is hex with an optional 0x prefix: "0x1F" becomes "1F"
                        // and parses to 31. The boolean fields accept "true" or "false" in any
                        // case and throw FormatException otherwise; the size fields are decimal
                        // bytes.
                        InstructionDefinitions[type].Add(new InstructionDefinition(
                            codeAttr.Value, type,
                            Convert.ToUInt16(checkCode.FirstChild.Value.Replace("0x", ""), 16),
                            Convert.ToByte(codeSize.FirstChild.Value),
                            Convert.ToBoolean(destination.FirstChild.Value),
                            Convert.ToByte(destinationSize.FirstChild.Value),
                            Convert.ToBoolean(constant.FirstChild.Value),
                            Convert.ToByte(constantSize.FirstChild.Value),
                            Convert.ToBoolean(register.FirstChild.Value),
                            Convert.ToByte(registerSize.FirstChild.Value)
                        ));
                    }
                }
            }
        }

        private static void InitializeRegistersBodies()
        {
            var registers = (string)Properties.Resources.ResourceManager.GetObject("Register");
            if (Registers != null || registers == null)
            {
                return;
            }
            Registers = new Dictionary<FamilyType, Dictionary<MaskRomId, Dictionary<RegisterTypes, Dictionary<int, Register>>>>();
            foreach (FamilyType type in Enum.GetValues(typeof(FamilyType)))
            {
                // The condition is true only when type is Quaneno_NY8A or Quaneno_NY8A050D, so
                // only these two families get register tables and all others are skipped.
                if (!new[] { FamilyType.Quaneno_NY8A, FamilyType.Quaneno_NY8A050D }.All(family => family != type))
                {
                    Registers.Add(type, new Dictionary<MaskRomId, Dictionary<RegisterTypes, Dictionary<int, Register>>>());
                    // MaskRomId.None is added first and holds the default register set that
                    // unfilled mask ROMs fall back to.
                    List<MaskRomId> maskRomIds = new List<MaskRomId>() { MaskRomId.None };
                    // Both families get the same mask ROM keys, the ids of the NY8A054A bodies,
                    // and each gets one empty dictionary per RegisterTypes value.
                    maskRomIds.AddRange(MaskRomManager.GetBodies(ChipFamily.NY8A054A).Select(maskRom => maskRom.Id));
                    foreach (var maskRomId in maskRomIds)
                    {
                        Registers[type].Add(maskRomId, new Dictionary<RegisterTypes, Dictionary<int, Register>>());
                        foreach (RegisterTypes registerType in Enum.GetValues(typeof(RegisterTypes)))
                        {
                            Registers[type][maskRomId].Add(registerType, new Dictionary<int, Register>());
                        }
                    }
                }
            }
            using (var memStream = new MemoryStream(Encoding.UTF8.GetBytes(registers)))
            {
                var xml = new XmlDocument();
                xml.Load(memStream);
                var familyNodes = xml.SelectNodes("//registers/family");
                if (familyNodes == null)
                {
                    throw new ArgumentNullException(string.Format("registers familyNodes not found"));
                }
                foreach (XmlNode familyNode in familyNodes)
                {
                    if (familyNode.Attributes == null)
                    {
                        throw new ArgumentNullException(string.Format("registers Attributes not found"));
                    }
                    var familyAttr = familyNode.Attributes["id"];
                    if (familyAttr == null)
                    {
                        throw new ArgumentNullException(string.Format("family Attr not found"));
                    }
                    var familyType = (FamilyType)Enum.Parse(typeof(FamilyType), familyAttr.Value);
                    // Families without a prepared table, that is all but the two NY8A ones, are
                    // ignored even if the XML describes them.
                    if (!Registers.ContainsKey(familyType))
                    {
                        continue;
                    }
                    foreach (XmlNode maskRomNode in familyNode.ChildNodes)
                    {
                        // Each child element's name picks the mask ROM whose table it fills; when
                        // the resolved Id is None, the registers go into the default table.
                        var maskRom = MaskRomManager.GetBody(maskRomNode.Name);
                        // A mask ROM element whose id attribute names another known mask ROM
                        // reuses that mask ROM's dictionary by reference instead of reading its
                        // own regs. Registers loaded into the referenced entry later therefore
                        // appear under both keys.
                        if (maskRom.Id != MaskRomId.None && maskRomNode.Attributes != null)
                        {
                            var shareAttr = maskRomNode.Attributes["id"];
                            if (shareAttr != null)
                            {
                                var share = MaskRomManager.GetBody(shareAttr.Value);
                                if (share.Id != MaskRomId.None)
                                {
                                    Registers[familyType][maskRom.Id] = Registers[familyType][share.Id];
                                    continue;
                                }
                            }
                        }
                        var regsNodes = maskRomNode.SelectNodes("regs");
                        if (regsNodes == null)
                        {
                            throw new ArgumentNullException(string.Format("regs regsNodes not found"));
                        }
                        foreach (XmlNode regsNode in regsNodes)
                        {
                            if (regsNode == null)
                            {
                                throw new ArgumentNullException(string.Format("regs regsNode not found"));
                            }
                            if (regsNode.Attributes == null)
                            {
                                throw new ArgumentNullException(string.Format("regs Attributes not found"));
                            }
                            var typesAttr = regsNode.Attributes["type"];
                            // The type attribute selects which RegisterTypes dictionary receives
                            // the reg elements below it.
                            var types = (RegisterTypes)Enum.Parse(typeof(RegisterTypes), typesAttr.Value);
                            var regNodes = regsNode.SelectNodes("reg");
                            if (regNodes == null)
                            {
                                throw new ArgumentNullException(string.Format("reg regNodes not found"));
                            }
                            foreach (XmlNode regNode in regNodes)
                            {
                                if (regNode == null)
                                {
                                    throw new ArgumentNullException(string.Format("reg regNode not found"));
                                }
                                if (regNode.Attributes == null)
                                {
                                    throw new ArgumentNullException(string.Format("reg Attributes not found"));
                                }
                                var numberAttr = regNode.Attributes["number"];
                                var nameAttr = regNode.Attributes["name"];
                                if (numberAttr == null)
                                {
                                    throw new ArgumentNullException(string.Format("number Attr not found"));
                                }
                                if (nameAttr == null)
                                {
                                    throw new ArgumentNullException(string.Format("name Attr not found"));
                                }
                                // Registers are keyed by their numeric number attribute;
                                // Dictionary.Add throws ArgumentException if the same number
                                // appears twice within one type and mask ROM.
                                Registers[familyType][maskRom.Id][types].Add(
                                    Convert.ToInt16(numberAttr.Value),
                                    new Register(Convert.ToInt16(numberAttr.Value), nameAttr.Value)
                                );
                                // Bits are optional: a reg with no bit children gets none, and a
                                // bit missing its number or name is skipped without error.
                                var bitNodes = regNode.SelectNodes("bit");
                                if (bitNodes != null)
                                {
                                    foreach (XmlNode bitNode in bitNodes)
                                    {
                                        if (bitNode?.Attributes != null)
                                        {
                                            var bitNumberAttr = bitNode.Attributes["number"];
                                            var bitNameAttr = bitNode.Attributes["name"];
                                            if (bitNumberAttr != null && bitNameAttr != null)
                                            {
                                                Registers[familyType][maskRom.Id][types][Convert.ToInt16(numberAttr.Value)].Bits.Add(
                                                    Convert.ToInt16(bitNumberAttr.Value),
                                                    bitNameAttr.Value
                                                );
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Fallback pass: a non-None mask ROM whose register types hold zero entries in total
            // is repointed to the None table. For example, a mask ROM that the XML never mentions
            // ends up sharing the default registers.
            foreach (var item in Registers)
            {
                foreach (var regs in item.Value.Where(regs => regs.Key != MaskRomId.None && regs.Value.Sum(reg => reg.Value.Count) == 0).Select(regs => regs.Key).ToList())
                {
                    item.Value[regs] = item.Value[MaskRomId.None];
                }
            }
        }

    }
}
