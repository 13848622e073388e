/*
 * Builds an instruction set by name. The name teltenix selects the TelteNix set parsed from its
 * own resource. Any other name loads a RISC set through XmlChipLoader.LoadInstruction, with every
 * instruction wrapped for the given mask ROM. TelteNix instructions are created by addressing
 * mode, one class per mode. Malformed TelteNix definitions throw, while a missing matching
 * instruction_set yields null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Quaneno.Assembly.Chips.Icprofile;
using Quaneno.Assembly.Chips.Resources;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
  internal static class InstructionManager
  {
    /// <summary>
    /// The match is exact and case-sensitive, and body is used only on the RISC path.
    /// </summary>
    public static IInstructionSet GetInstructionSetByName(string name, IMaskRom body)
    {
      if (name == "teltenix")
      {
        return LoadTelteNixInstructionSet(InstructionRes.teltenix);  
      }
      else
      {
        return LoadRiscInstructionSet(name, body);
      }
    }

    /// <summary>
    /// Each instruction is wrapped by RiscInstructionFixFactory before being added, so the set
    /// holds wrappers rather than raw RiscInstruction objects when the chip needs fixes.
    /// </summary>
    private static IInstructionSet LoadRiscInstructionSet(string name, IMaskRom body)
    {
      List<Instruction> instInfoList = XmlChipLoader.LoadInstruction(name);
      var instSet = new RiscInstructionSet(name);
      foreach (Instruction instInfo in instInfoList)
      {
        IRiscInstImpl inst = new RiscInstruction(instInfo);
        inst = RiscInstructionFixFactory.Wrapper(body,inst);
        instSet.Add(inst);
      }

      return instSet;
    }
    

    private static IInstructionSet LoadTelteNixInstructionSet(string xmlText)
    {
      var xdoc = XDocument.Load(new System.IO.StringReader(xmlText));

      var ns = xdoc.Root.Name.Namespace;

      // Both name and type must equal teltenix; otherwise null is returned.
      var instSetNodes = (from instSetNode in xdoc.Descendants(ns + "instruction_set")
                    where instSetNode.Attribute("name") != null && instSetNode.Attribute("name").Value == "teltenix"
                          && instSetNode.Attribute("type") != null && instSetNode.Attribute("type").Value == "teltenix"
                    select instSetNode).ToList();
      // No matching set gives null, which GetInstructionSetByName passes back unchanged.
      if (instSetNodes.Count == 0) return null;

      // Only the first matching instruction_set is used; instruction elements at any depth beneath
      // it are parsed in document order.
      XElement specifiedInstSetNode = instSetNodes[0];
      var instSet = new TelteNixInstructionSet(specifiedInstSetNode.Attribute("name").Value);
      foreach (var instructionNode in specifiedInstSetNode.Descendants(ns + "instruction"))
      {
        instSet.Add(ParseTelteNixInstructions(instructionNode));
      }
      return instSet;
    }

    /// <summary>
    /// Builds one TelteNix instruction from its mnemonic, addressing and opcode attributes; all
    /// three are required, and a missing one throws.
    /// </summary>
    private static ITelteNixInstruction ParseTelteNixInstructions(XElement instructionNode)
    {
      #region 取出指令屬性
      var mnemonicAttr = instructionNode.Attribute("mnemonic");
      var addressingAttr = instructionNode.Attribute("addressing");
      var opcodeAttr = instructionNode.Attribute("opcode");

      if (mnemonicAttr == null || addressingAttr == null || opcodeAttr == null)
      {
        throw new Exception("teltenix <instruction> error");
      }

      string mnemonic = mnemonicAttr.Value;
      string addressing = addressingAttr.Value;
      int opcode = ParseInt(opcodeAttr.Value);
      #endregion

      ITelteNixInstruction inst = null;

      #region 實例化指令物件
      // Addressing names must match exactly, including case; an unlisted name leaves inst null and
      // is reported below.
      switch (addressing)
      {
        case "ACCUMULATOR":
          inst = new TelteNixAccumulatorInstruction(mnemonic, opcode);
          break;
        case "ABSOLUTE":
          inst = new TelteNixAbsoluteInstruction(mnemonic, opcode);
          break;
        case "ABSOLUTE_INDIRECT":
          inst = new TelteNixAbsoluteIndirectInstruction(mnemonic, opcode);
          break;
        case "ABSOLUTE_X_INDEXED":
          inst = new TelteNixAbsoluteXIndexedInstruction(mnemonic, opcode);
          break;
        case "ABSOLUTE_X_INDEXED_INDIRECT":
          inst = new TelteNixAbsoluteXIndexedIndirectInstruction(mnemonic, opcode);
          break;
        case "ABSOLUTE_Y_INDEXED":
          inst = new TelteNixAbsoluteYIndexedInstruction(mnemonic, opcode);
          break;
        case "IMMEDIATE":
          inst = new TelteNixImmediateInstruction(mnemonic, opcode);
          break;
        case "IMPLIED":
          inst = new TelteNixImpliedInstruction(mnemonic, opcode);
          break;
        case "ZEROPAGE":
          inst = new TelteNixZeropageInstruction(mnemonic, opcode);
          break;
        case "ZEROPAGE_INDIRECT":
          inst = new TelteNixZeropageIndirectInstruction(mnemonic, opcode);
          break;
        case "ZEROPAGE_X_INDEXED":
          inst = new TelteNixZeropageXIndexedInstruction(mnemonic, opcode);
          break;
        case "ZEROPAGE_Y_INDEXED":
          inst = new TelteNixZeropageYIndexedInstruction(mnemonic, opcode);
          break;
        case "ZEROPAGE_X_INDEXED_INDIRECT":
          inst = new TelteNixZeropageXIndexedIndirectInstruction(mnemonic, opcode);
          break;
        case "ZEROPAGE_INDIRECT_Y_INDEXED":
          inst = new TelteNixZeropageIndirectYIndexedInstruction(mnemonic, opcode);
          break;
        // Mapped to the zero-page indirect Y-indexed class, the same as ZEROPAGE_INDIRECT_Y_INDEXED.
        case "INDIRECT_Y_INDEXED":
          inst = new TelteNixZeropageIndirectYIndexedInstruction(mnemonic, opcode);
          break;
        case "RELATIVE":
          inst = new TelteNixRelativeInstruction(mnemonic, opcode);
          break;
      }
      #endregion

      if (inst == null)
      {
        throw new Exception(string.Format("instruction {0} has invalid addressing mode: {1}", mnemonic, addressing));
      }
      return inst;
    }

    /// <summary>
    /// Hex needs a 0x prefix in either case: 0X1F becomes 0x1f, then 1f, which parses to 31. Other
    /// text parses as decimal.
    /// </summary>
    private static int ParseInt(string str)
    {
      if (str.ToLower().StartsWith("0x"))
      {
        return int.Parse(str.Trim().ToLower().Replace("0x", ""), NumberStyles.HexNumber);
      }
      else
      {
        return int.Parse(str);
      }
    }
    
  }
}
