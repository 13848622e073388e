/*
 * Script parser value holder with one public field per value kind, covering numbers, strings,
 * flags, memories, segments, symbols, address sizes and option setters, so one struct can carry
 * any of them.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Script.Parser
{
  struct ValueType
  {
    public int n;
    public string s;
    public bool b;

    public ScriptMemory m;
    public List<ScriptMemory> mlist;

    public ScriptMemType mt;

    public ScriptSegment seg;
    public List<ScriptSegment> seglist;

    public List<ScriptSymbol> symlist;
    public ScriptSymbol sym;

    public ScriptAddrSize adrs;
    public ScriptSymType st;

    public IOptionSetter op;
    public OptionSetterList opList;
  }
}
