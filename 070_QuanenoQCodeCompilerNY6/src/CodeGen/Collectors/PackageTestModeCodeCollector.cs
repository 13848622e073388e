/*
 * Builds assembler constant definitions for package test mode and its input and output pins, and
 * exposes them through the definition provider interface. Collect must run before Definitions is
 * read, and each call appends, so a second call duplicates every entry.
 */
namespace Quaneno.QCode.Compiler.NY6.CodeGen.Collectors
{
  using System;
  using System.Collections.Generic;
  using Quaneno.QCode.Compiler.CodeGen.Nyasm;
  using Quaneno.QCode.Compiler.NY6.Services;

  /// <summary>
  /// パッケージテストモード時のコード生成をします
  /// </summary>
  class PackageTestModeCodeCollector : INyasmDefinitionProvider, INyasmContentProvider
  {
    /// <summary>
    /// Filled only by Collect and returned as-is by Definitions.
    /// </summary>
    List<INyasmDefinition> defs = new List<INyasmDefinition>();

    public PackageTestModeCodeCollector()
    {
    }

    IEnumerable<INyasmDefinition> INyasmDefinitionProvider.Definitions
    {
      get { return this.defs; }
    }

    public void Collect(IServiceProvider provider)
    {
      var opt = provider.GetService<IOptionService>();

      this.AddDefine("Test", opt.PackageTestMode, "Final Test (package test mode)");

      // FT input / output
      var ift = Info.PackageTestInputPin;
      var oft = Info.PackageTestOutputPin;
      // Single-bit mask from the pin number; for example, pin 3 gives 8.
      this.AddDefine("C_FT_In", 1 << ift.Feet, "Final Test input pin");
      // Each port has two consecutive addresses starting at 0x14; port index 2 gives data 0x18,
      // and the control address is the next one.
      this.AddDefine("P_FT_InData", (int)ift.Port * 2 + 0x14, "PA~PF: 0x14, 0x16, 0x18, 0x1A, 0x1C, 0x1E");
      this.AddDefine("P_FT_InCtrl", (int)ift.Port * 2 + 0x15, "PA~PF: 0x15, 0x17, 0x19, 0x1B, 0x1D, 0x1F");
      this.AddDefine("C_FT_Out", 1 << oft.Feet, "Final Test output pin");
      this.AddDefine("P_FT_OutData", (int)oft.Port * 2 + 0x14, "PA~PF: 0x14, 0x16, 0x18, 0x1A, 0x1C, 0x1E");
      this.AddDefine("P_FT_OutCtrl", (int)oft.Port * 2 + 0x15, "PA~PF: 0x15, 0x17, 0x19, 0x1B, 0x1D, 0x1F");
    }

    void AddDefine(string name, bool value, string comment)
    {
      // The flag is stored numerically: true becomes 1 and false becomes 0.
      this.AddDefine(name, value ? 1 : 0, comment);
    }

    void AddDefine(string name, int value, string comment)
    {
      this.defs.Add(new NyasmDefinition
      {
        Name = name,
        Value = new NyasmNumberExpression(value, 16, 4),
        Comment = comment
      });
    }
  }
}
