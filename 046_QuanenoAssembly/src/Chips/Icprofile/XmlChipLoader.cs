/*
 * Reads the embedded mcuprofile XML to build chip profiles and to list selectable chips, and reads
 * per-set instruction XML resources into Instruction objects. Load finds the ic element, attaches
 * the mask ROM, loads its register group through LoadSfrGroup, and then asks InstructionManager
 * for the instruction set. For RISC sets, InstructionManager in turn calls LoadInstruction. The
 * XML is reparsed from the resource string on every call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Quaneno.Assembly.Chips.Resources;
using Quaneno.Core;
using Quaneno.Util;
using System.Xml.Serialization;
using System.Xml.Linq;
using Quaneno.Assembly.Chips.Micron;
using Quaneno.Assembly.Chips.Micron.Instructions;


namespace Quaneno.Assembly.Chips.Icprofile
{
  /// <summary>
  /// mcuProfile.xml loader
  /// </summary>
  internal class XmlChipLoader
  {
    /// <summary>
    /// 取得ic規格資訊
    /// </summary>
    public static IcProfile Load(MaskRomId icname)
    {
      // The enum's description text is used as the ic name, so it must equal the XML name
      // attribute after upper-casing.
      return Load(icname.GetDescription());
    }

    /// <summary>
    /// 取得ic規格資訊
    /// </summary>
    /// <param name="icname">由使用者借定義的晶片型號</param>
    public static IcProfile Load(string icname)
    {
      // The ic match below is exact and case-sensitive on the upper-cased name, so XML ic names
      // must be upper case to be found. The same upper-cased name also goes to MaskRomManager.
      icname = icname.ToUpper();

      XDocument xdoc = XDocument.Load(new StringReader(InstructionRes.mcuprofile));

      XNamespace ns = xdoc.Root.Name.Namespace;

      var ics =
          from ic in xdoc.Descendants(ns + "ic")
          where ic.Attribute("name").Value == icname
          select ic;

      // An unknown chip gives null. If several ic elements share the name, the first in document
      // order is used.
      if (!ics.Any()) return null;
      var icEle = ics.First();
      // MaskRom and InstGroup are filled first because the instruction-set lookup below needs
      // both. The as-cast leaves MaskRom null when the body is not an IMicronMaskRom.
      var profile = new IcProfile
                      {
                        MaskRom = MaskRomManager.GetBody(icname) as IMicronMaskRom,
                        InstGroup = icEle.Attribute("inst_set").Value,
                      };

      //載入記憶體mapping表
      var mempName = icEle.Attribute("mem_group")
          .Value;
      // Sfrs stays null when no mem_group matches the name.
      profile.Sfrs = LoadSfrGroup(mempName, xdoc);

      // Throws if the instruction-set lookup returns null, which the teltenix path can do.
      profile.InstructionSet = InstructionManager.GetInstructionSetByName(profile.InstGroup, profile.MaskRom);
      profile.InstructionSet.Ic = profile;
      return profile;
    }

    /// <summary>
    /// Lists chips whose ic element has a name, is not marked hidden as true, and, unless
    /// enableNotOpen is set, is not marked not_open as true; missing or unparsable flags count as
    /// false.
    /// </summary>
    public static MaskRomId[] GetAvailableChips(bool enableNotOpen)
    {
      var xdoc = XDocument.Load(new StringReader(InstructionRes.mcuprofile));
      XNamespace ns = xdoc.Root.Name.Namespace;

      var ics =
          from ic in xdoc.Descendants(ns + "ic")
          where ic.Attribute("name") != null
          && GetDefaultFalseOption(ic.Attribute("hidden")) == false
          && (enableNotOpen ||GetDefaultFalseOption(ic.Attribute("not_open")) == false)
          select ic;

      var list = new List<MaskRomId>();
      foreach (var ic in ics)
      {
        MaskRomId id;
        // Names are matched to MaskRomId ignoring case; names with no enum member are skipped
        // silently.
        if (Enum.TryParse(ic.Attribute("name").Value, true, out id))
        {
          list.Add(id);
        }
      }
      return list.ToArray();
    }

    /// <summary>
    /// Finds the first mem_group whose name matches sfrName ignoring case, then copies every sfr
    /// element beneath it, at any depth, into a MemGroup in document order. Returns null when no
    /// group matches.
    /// </summary>
    private static MemGroup LoadSfrGroup(string sfrName, XDocument xdoc)
    {
      //< mem_group, 尋找指定名稱
      XNamespace ns = xdoc.Root.Name.Namespace;
      var sfrGroup = from sfr in xdoc.Descendants(ns + "mem_group")
                     where sfr.Attribute("name") != null && sfr.Attribute("name").Value.Equals(sfrName, StringComparison.OrdinalIgnoreCase)
                     select sfr;
      var sfrGroups = sfrGroup.ToList();
      if (sfrGroups.Count == 0) return null;

      var firstSfrGroup = sfrGroups[0];
      var memGroup = new MemGroup();
      var mem_group_name = firstSfrGroup.Attribute("name").Value;
      memGroup.Name = mem_group_name;

      //< sfr
      foreach (var sfr in from sfr in firstSfrGroup.Descendants(ns + "sfr")
                          select sfr)
      {
        // addr and access_rule are required here; the AccessRules setter also decodes the rule
        // into per-bit flags.
        var tSfr = new Sfr
        {
          Addr = StringUtils.ParseInteger(sfr.Attribute("addr").Value),
          AccessRules = sfr.Attribute("access_rule").Value,
        };
        // name is optional, so an unnamed register keeps a null Name.
        var nameAttr = sfr.Attribute("name");
        if (nameAttr != null)
          tSfr.Name = nameAttr.Value;
        memGroup.Sfr.Add(tSfr);
      }

      return memGroup;
    }


    /// <summary>
    /// Builds the instruction list for the instruction-set resource named filename; a missing
    /// resource throws FileNotFoundException.
    /// </summary>
    public static List<Instruction> LoadInstruction(string filename)
    {
      var content = InstructionRes.ResourceManager.GetString(filename);
      if (content == null)
      {
        throw new FileNotFoundException("instruction set miss " + filename);
      }
      var xdoc = XDocument.Load(new StringReader(content));

      XNamespace ns = xdoc.Root.Name.Namespace;
      // Stays 0 when the resource has no inst_set element, which makes a two-part opcode below a
      // plain OR of its halves.
      int instSetWordWidth = 0;
      var instSets = from iset in xdoc.Descendants(ns + "inst_set")
                     select iset;
      if (instSets.ToList().Count > 0)
      {
        instSetWordWidth = int.Parse(instSets.ToList()[0].Attribute("word_width").Value);
      }

      var insts = from inst in xdoc.Descendants(ns + "inst")
                  select inst;

      List<Instruction> instList = new List<Instruction>();
      
      foreach (var inst in insts)
      {
        var stdMnemonic = inst.Attribute("name").Value;
        var temp = new Instruction
                     {
                       Name = stdMnemonic,
                       WordLength = int.Parse(inst.Attribute("word_len").Value)
                     };
       
        var opcodeAttr = inst.Attribute("opcode");

        // A single opcode attribute wins; otherwise opcode1 is required and opcode2 is optional.
        if (opcodeAttr != null)
        {
          temp.Opcode = ParseHexLong(opcodeAttr.Value);
        }
        else
        {
          opcodeAttr = inst.Attribute("opcode1");

          temp.Opcode = ParseHexLong(opcodeAttr.Value);

          opcodeAttr = inst.Attribute("opcode2");
          if (opcodeAttr != null)
          {
            // Two-word opcodes put opcode1 in the high word: with word_width 14, opcode1 0x1 and
            // opcode2 0x2 give (1 << 14) | 2 = 0x4002.
            temp.Opcode <<= instSetWordWidth;
            temp.Opcode |= ParseHexLong(opcodeAttr.Value);
          }
        }
        
          
       
        // The instruction is added before its operands are parsed; the list holds the same object,
        // so the operands added below still appear in it.
        instList.Add(temp);

        var operands = from arg in inst.Descendants(ns + "operand")
                       select arg;

        foreach (var operand in operands)
        {
          
          var _temp = GetOperand(operand);
          // Operands whose type is not an OperandType name are dropped instead of failing the
          // load.
          if (_temp != null)
            temp.Operand.Add(_temp);
        }
      }
      
      return instList;
    }

    /// <summary>
    /// Only a lower-case 0x prefix selects hex. So 0x1F gives 31 and 31 gives 31, while 0X1F goes
    /// to decimal parsing and throws FormatException.
    /// </summary>
    private static long ParseHexLong(string text)
    {
      if (text.StartsWith("0x"))
      {
        text = text.Substring(2);
        return long.Parse(text, NumberStyles.HexNumber);
      }

      return long.Parse(text);
    }

    /// <summary>
    /// Builds an Operand from width, offset, type and the optional check attributes. Returns null
    /// when type is not an OperandType name, matched ignoring case.
    /// </summary>
    private static Operand GetOperand(XElement node)
    {
      var o = new Operand
      {
        Width = int.Parse(node.Attribute("width").Value),
        Offset = int.Parse(node.Attribute("offset").Value)
      };

      OperandType t;
      if (!Enum.TryParse(node.Attribute("type").Value, true, out t))
      {
        return null;
      }
      o.Type = t;

      // Each check keeps its constructor default unless the attribute is present and parses as a
      // bool.
      var ass = GetOptionBool(node.Attribute("CheckAllSfrUnimp"));
      if (ass.HasValue) o.CheckAllSfrUnimp = ass.Value;

      var sss = GetOptionBool(node.Attribute("CheckSomeSfrUnimp"));
      if (sss.HasValue) o.CheckSomeSfrUnimp = sss.Value;

      var bu = GetOptionBool(node.Attribute("CheckBitUnimp"));
      if (bu.HasValue) o.CheckBitUnimp = bu.Value;

      var cr = GetOptionBool(node.Attribute("CheckReadOnly"));
      if (cr.HasValue) o.CheckReadOnly = cr.Value;

      var cw = GetOptionBool(node.Attribute("CheckWriteOnly"));
      if (cw.HasValue) o.CheckWriteOnly = cw.Value;

      var cc = GetOptionBool(node.Attribute("CheckCrossingPage"));
      if (cc.HasValue) o.CheckCrossingPage = cc.Value;

      var ncw = GetOptionBool(node.Attribute("NotCheckWidth"));
      if (ncw.HasValue) o.NotCheckWidth = ncw.Value;

      return o;
    }

    

    /// <summary>
    /// Yields null for a missing attribute or one that bool.TryParse rejects, such as 1 or yes;
    /// true and false are accepted in any letter case.
    /// </summary>
    private static bool? GetOptionBool(XAttribute attr)
    {
      if (attr == null) return null;
      bool parsed;
      if (!bool.TryParse(attr.Value, out parsed)) return null;
      
      return parsed;
    }

    private static bool GetDefaultFalseOption(XAttribute attr)
    {
      var temp = GetOptionBool(attr);
      if (!temp.HasValue) return false;
      return temp.Value;
    }


    private static bool GetDefaultTrueOption(XAttribute attr)
    {
      var temp = GetOptionBool(attr);
      if (!temp.HasValue) return true;
      return temp.Value;
    }
  }
}
