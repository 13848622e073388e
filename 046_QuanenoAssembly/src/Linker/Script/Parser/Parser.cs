using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Globalization;
using QUT.Gppg;
namespace Quaneno.Assembly.Linker.Script.Parser {
[GeneratedCodeAttribute("Gardens Point Parser Generator", "1.5.2")]
internal class Parser: ShiftReduceParser<ValueType, LexLocation>
{
    private readonly LinkScript _linkScript;
  // Verbatim content from Linker.Script.Parser.Parser.cs
  static Dictionary<int, string> aliases;

  // End verbatim content from Linker.Script.Parser.Parser.cs
  private static Rule[] rules;
  private static State[] states;
  private static string[] nonTerms;
#pragma warning disable 162
#pragma warning disable 219

  public Parser(Lexer scanner, LinkScript linkScript) : base(scanner) {
      _linkScript = linkScript;
      scanner.Init();
  }

  static Parser() {
    rules = new Rule[71];
    states = new State[134];
    nonTerms = new string[] {"boolean", "number", "memory", "memory_smt", "mem_type", "option_item", 
      "symbol_option", "option_list", "symbol_options", "segments", "segment_smt", "addrsize", 
      "symbols", "symbols_smt", "sym_type", "config_sections", "$accept", "statement", "features", 
      "features_smt", "features_condes_options", "features_condes_option", "condes_type"};
    states[0] = new State(-2,new int[]{-16,1});
    states[1] = new State(new int[]{128,2,129,4,130,65,132,74,131,106},new int[]{-18,3});
    states[2] = new State(-1);
    states[3] = new State(-3);
    states[4] = new State(new int[]{123,5});
    states[5] = new State(-17,new int[]{-3,6});
    states[6] = new State(new int[]{125,7,133,9},new int[]{-4,8});
    states[7] = new State(-4);
    states[8] = new State(-18);
    states[9] = new State(new int[]{162,10});
    states[10] = new State(new int[]{141,15,142,20,138,23,139,26,144,30,146,33,147,36,143,39,145,42,137,45,136,48,140,51,148,60,133,63},new int[]{-8,11,-6,64});
    states[11] = new State(new int[]{163,12,161,13});
    states[12] = new State(-19);
    states[13] = new State(new int[]{141,15,142,20,138,23,139,26,144,30,146,33,147,36,143,39,145,42,137,45,136,48,140,51,148,60,133,63},new int[]{-6,14});
    states[14] = new State(-24);
    states[15] = new State(new int[]{160,16});
    states[16] = new State(new int[]{158,18,159,19},new int[]{-1,17});
    states[17] = new State(-25);
    states[18] = new State(-8);
    states[19] = new State(-9);
    states[20] = new State(new int[]{160,21});
    states[21] = new State(new int[]{134,22});
    states[22] = new State(-26);
    states[23] = new State(new int[]{160,24});
    states[24] = new State(new int[]{158,18,159,19},new int[]{-1,25});
    states[25] = new State(-27);
    states[26] = new State(new int[]{160,27});
    states[27] = new State(new int[]{135,29},new int[]{-2,28});
    states[28] = new State(-28);
    states[29] = new State(-10);
    states[30] = new State(new int[]{160,31});
    states[31] = new State(new int[]{133,32});
    states[32] = new State(-29);
    states[33] = new State(new int[]{160,34});
    states[34] = new State(new int[]{135,29},new int[]{-2,35});
    states[35] = new State(-30);
    states[36] = new State(new int[]{160,37});
    states[37] = new State(new int[]{158,18,159,19},new int[]{-1,38});
    states[38] = new State(-31);
    states[39] = new State(new int[]{160,40});
    states[40] = new State(new int[]{135,29},new int[]{-2,41});
    states[41] = new State(-32);
    states[42] = new State(new int[]{160,43});
    states[43] = new State(new int[]{133,44});
    states[44] = new State(-33);
    states[45] = new State(new int[]{160,46});
    states[46] = new State(new int[]{135,29},new int[]{-2,47});
    states[47] = new State(-34);
    states[48] = new State(new int[]{160,49});
    states[49] = new State(new int[]{135,29},new int[]{-2,50});
    states[50] = new State(-35);
    states[51] = new State(new int[]{160,52});
    states[52] = new State(new int[]{156,54,154,55,153,56,155,57,157,58,133,59},new int[]{-5,53});
    states[53] = new State(-36);
    states[54] = new State(-11);
    states[55] = new State(-12);
    states[56] = new State(-13);
    states[57] = new State(-14);
    states[58] = new State(-15);
    states[59] = new State(-16);
    states[60] = new State(new int[]{160,61});
    states[61] = new State(new int[]{158,18,159,19},new int[]{-1,62});
    states[62] = new State(-37);
    states[63] = new State(-38);
    states[64] = new State(-23);
    states[65] = new State(new int[]{123,66});
    states[66] = new State(-20,new int[]{-10,67});
    states[67] = new State(new int[]{125,68,133,70},new int[]{-11,69});
    states[68] = new State(-5);
    states[69] = new State(-21);
    states[70] = new State(new int[]{162,71});
    states[71] = new State(new int[]{141,15,142,20,138,23,139,26,144,30,146,33,147,36,143,39,145,42,137,45,136,48,140,51,148,60,133,63},new int[]{-8,72,-6,64});
    states[72] = new State(new int[]{163,73,161,13});
    states[73] = new State(-22);
    states[74] = new State(new int[]{123,75});
    states[75] = new State(-39,new int[]{-13,76});
    states[76] = new State(new int[]{125,77,133,79},new int[]{-14,78});
    states[77] = new State(-6);
    states[78] = new State(-40);
    states[79] = new State(new int[]{162,80});
    states[80] = new State(new int[]{167,85,140,95,177,101,133,104},new int[]{-9,81,-7,105});
    states[81] = new State(new int[]{163,82,161,83});
    states[82] = new State(-41);
    states[83] = new State(new int[]{167,85,140,95,177,101,133,104},new int[]{-7,84});
    states[84] = new State(-43);
    states[85] = new State(new int[]{160,86});
    states[86] = new State(new int[]{155,88,169,89,172,90,173,91,171,92,170,93,168,94},new int[]{-12,87});
    states[87] = new State(-44);
    states[88] = new State(-48);
    states[89] = new State(-49);
    states[90] = new State(-50);
    states[91] = new State(-51);
    states[92] = new State(-52);
    states[93] = new State(-53);
    states[94] = new State(-54);
    states[95] = new State(new int[]{160,96});
    states[96] = new State(new int[]{174,98,175,99,176,100},new int[]{-15,97});
    states[97] = new State(-45);
    states[98] = new State(-55);
    states[99] = new State(-56);
    states[100] = new State(-57);
    states[101] = new State(new int[]{160,102});
    states[102] = new State(new int[]{135,29},new int[]{-2,103});
    states[103] = new State(-46);
    states[104] = new State(-47);
    states[105] = new State(-42);
    states[106] = new State(new int[]{123,107});
    states[107] = new State(-58,new int[]{-19,108});
    states[108] = new State(new int[]{125,109,149,111},new int[]{-20,110});
    states[109] = new State(-7);
    states[110] = new State(-59);
    states[111] = new State(new int[]{162,112});
    states[112] = new State(new int[]{150,117,140,120,151,127,152,130},new int[]{-21,113,-22,133});
    states[113] = new State(new int[]{163,114,161,115});
    states[114] = new State(-60);
    states[115] = new State(new int[]{150,117,140,120,151,127,152,130},new int[]{-22,116});
    states[116] = new State(-62);
    states[117] = new State(new int[]{160,118});
    states[118] = new State(new int[]{133,119});
    states[119] = new State(-63);
    states[120] = new State(new int[]{160,121});
    states[121] = new State(new int[]{164,124,165,125,166,126,135,29},new int[]{-23,122,-2,123});
    states[122] = new State(-64);
    states[123] = new State(-65);
    states[124] = new State(-68);
    states[125] = new State(-69);
    states[126] = new State(-70);
    states[127] = new State(new int[]{160,128});
    states[128] = new State(new int[]{133,129});
    states[129] = new State(-66);
    states[130] = new State(new int[]{160,131});
    states[131] = new State(new int[]{133,132});
    states[132] = new State(-67);
    states[133] = new State(-61);

    for (int sNo = 0; sNo < states.Length; sNo++) states[sNo].number = sNo;

    rules[1] = new Rule(-17, new int[]{-16,128});
    rules[2] = new Rule(-16, new int[]{});
    rules[3] = new Rule(-16, new int[]{-16,-18});
    rules[4] = new Rule(-18, new int[]{129,123,-3,125});
    rules[5] = new Rule(-18, new int[]{130,123,-10,125});
    rules[6] = new Rule(-18, new int[]{132,123,-13,125});
    rules[7] = new Rule(-18, new int[]{131,123,-19,125});
    rules[8] = new Rule(-1, new int[]{158});
    rules[9] = new Rule(-1, new int[]{159});
    rules[10] = new Rule(-2, new int[]{135});
    rules[11] = new Rule(-5, new int[]{156});
    rules[12] = new Rule(-5, new int[]{154});
    rules[13] = new Rule(-5, new int[]{153});
    rules[14] = new Rule(-5, new int[]{155});
    rules[15] = new Rule(-5, new int[]{157});
    rules[16] = new Rule(-5, new int[]{133});
    rules[17] = new Rule(-3, new int[]{});
    rules[18] = new Rule(-3, new int[]{-3,-4});
    rules[19] = new Rule(-4, new int[]{133,162,-8,163});
    rules[20] = new Rule(-10, new int[]{});
    rules[21] = new Rule(-10, new int[]{-10,-11});
    rules[22] = new Rule(-11, new int[]{133,162,-8,163});
    rules[23] = new Rule(-8, new int[]{-6});
    rules[24] = new Rule(-8, new int[]{-8,161,-6});
    rules[25] = new Rule(-6, new int[]{141,160,-1});
    rules[26] = new Rule(-6, new int[]{142,160,134});
    rules[27] = new Rule(-6, new int[]{138,160,-1});
    rules[28] = new Rule(-6, new int[]{139,160,-2});
    rules[29] = new Rule(-6, new int[]{144,160,133});
    rules[30] = new Rule(-6, new int[]{146,160,-2});
    rules[31] = new Rule(-6, new int[]{147,160,-1});
    rules[32] = new Rule(-6, new int[]{143,160,-2});
    rules[33] = new Rule(-6, new int[]{145,160,133});
    rules[34] = new Rule(-6, new int[]{137,160,-2});
    rules[35] = new Rule(-6, new int[]{136,160,-2});
    rules[36] = new Rule(-6, new int[]{140,160,-5});
    rules[37] = new Rule(-6, new int[]{148,160,-1});
    rules[38] = new Rule(-6, new int[]{133});
    rules[39] = new Rule(-13, new int[]{});
    rules[40] = new Rule(-13, new int[]{-13,-14});
    rules[41] = new Rule(-14, new int[]{133,162,-9,163});
    rules[42] = new Rule(-9, new int[]{-7});
    rules[43] = new Rule(-9, new int[]{-9,161,-7});
    rules[44] = new Rule(-7, new int[]{167,160,-12});
    rules[45] = new Rule(-7, new int[]{140,160,-15});
    rules[46] = new Rule(-7, new int[]{177,160,-2});
    rules[47] = new Rule(-7, new int[]{133});
    rules[48] = new Rule(-12, new int[]{155});
    rules[49] = new Rule(-12, new int[]{169});
    rules[50] = new Rule(-12, new int[]{172});
    rules[51] = new Rule(-12, new int[]{173});
    rules[52] = new Rule(-12, new int[]{171});
    rules[53] = new Rule(-12, new int[]{170});
    rules[54] = new Rule(-12, new int[]{168});
    rules[55] = new Rule(-15, new int[]{174});
    rules[56] = new Rule(-15, new int[]{175});
    rules[57] = new Rule(-15, new int[]{176});
    rules[58] = new Rule(-19, new int[]{});
    rules[59] = new Rule(-19, new int[]{-19,-20});
    rules[60] = new Rule(-20, new int[]{149,162,-21,163});
    rules[61] = new Rule(-21, new int[]{-22});
    rules[62] = new Rule(-21, new int[]{-21,161,-22});
    rules[63] = new Rule(-22, new int[]{150,160,133});
    rules[64] = new Rule(-22, new int[]{140,160,-23});
    rules[65] = new Rule(-22, new int[]{140,160,-2});
    rules[66] = new Rule(-22, new int[]{151,160,133});
    rules[67] = new Rule(-22, new int[]{152,160,133});
    rules[68] = new Rule(-23, new int[]{164});
    rules[69] = new Rule(-23, new int[]{165});
    rules[70] = new Rule(-23, new int[]{166});
  }

  protected override void Initialize() {
    this.InitSpecialTokens((int)Token.error, (int)Token.EOF);
    this.InitStates(states);
    this.InitRules(rules);
    this.InitNonTerminals(nonTerms);
  }

  protected override void DoAction(int action)
  {
    switch (action)
    {
      case 4: // statement -> MEMORY, '{', memory, '}'
{
                _linkScript.SetMemorys(ValueStack[ValueStack.Depth-2].mlist);
                break;
            }
      case 5: // statement -> SEGMENTS, '{', segments, '}'
{
                _linkScript.SetSegments(ValueStack[ValueStack.Depth-2].seglist);
                break;
            }
      case 6: // statement -> SYMBOLS, '{', symbols, '}'
{
                _linkScript.SetSymbols(ValueStack[ValueStack.Depth-2].symlist);
                break;
            }
      case 8: // boolean -> '+'
{
                CurrentSemanticValue.b = true;
                break;
            }
      case 9: // boolean -> '-'
{
                CurrentSemanticValue.b = false;
                break;
            }
      case 11: // mem_type -> BSS
{
                CurrentSemanticValue.mt = ScriptMemType.Bss;
                break;
            }
      case 12: // mem_type -> RO
{
                CurrentSemanticValue.mt = ScriptMemType.Ro;
                break;
            }
      case 13: // mem_type -> RW
{
                CurrentSemanticValue.mt = ScriptMemType.Rw;
                break;
            }
      case 14: // mem_type -> ZP
{
                CurrentSemanticValue.mt = ScriptMemType.Zp;
                break;
            }
      case 15: // mem_type -> SCALE
{
                CurrentSemanticValue.mt = ScriptMemType.Scale;
                break;
            }
      case 16: // mem_type -> identifier
{
                throw new UnknownMemTypeException(LocationStack[LocationStack.Depth-1], ValueStack[ValueStack.Depth-1].s);
            }
      case 17: // memory -> // empty
{
                CurrentSemanticValue.mlist = new List<ScriptMemory>();
                break;
            }
      case 18: // memory -> memory, memory_smt
{
                CurrentSemanticValue.mlist = ValueStack[ValueStack.Depth-2].mlist;
                CurrentSemanticValue.mlist.Add(ValueStack[ValueStack.Depth-1].m);
                break;
            }
      case 19: // memory_smt -> label, '{', option_list, '}'
{
                CurrentSemanticValue.m = new ScriptMemory(ValueStack[ValueStack.Depth-4].s);
                ValueStack[ValueStack.Depth-2].opList.Apply(CurrentSemanticValue.m);
                break;
            }
      case 20: // segments -> // empty
{
                CurrentSemanticValue.seglist = new List<ScriptSegment>();
                break;
            }
      case 21: // segments -> segments, segment_smt
{
                CurrentSemanticValue.seglist = ValueStack[ValueStack.Depth-2].seglist;
                CurrentSemanticValue.seglist.Add(ValueStack[ValueStack.Depth-1].seg);
                break;
            }
      case 22: // segment_smt -> label, '{', option_list, '}'
{
                CurrentSemanticValue.seg = new ScriptSegment(ValueStack[ValueStack.Depth-4].s);
                ValueStack[ValueStack.Depth-2].opList.Apply(CurrentSemanticValue.seg);
                if (!String.IsNullOrEmpty(CurrentSemanticValue.seg.Load))
                {
                    _linkScript.GetMemory(CurrentSemanticValue.seg.Load).AddSegment(CurrentSemanticValue.seg);
                }

                if (!String.IsNullOrEmpty(CurrentSemanticValue.seg.Run) && CurrentSemanticValue.seg.Run != CurrentSemanticValue.seg.Load)
                {
                    _linkScript.GetMemory(CurrentSemanticValue.seg.Run).AddSegment(CurrentSemanticValue.seg);
                }

                if (String.IsNullOrEmpty(CurrentSemanticValue.seg.Run))
                {
                    CurrentSemanticValue.seg.Run = CurrentSemanticValue.seg.Load;
                }

                break;
            }
      case 23: // option_list -> option_item
{
                CurrentSemanticValue.opList = new OptionSetterList();
                CurrentSemanticValue.opList.Add(ValueStack[ValueStack.Depth-1].op);
                break;
            }
      case 24: // option_list -> option_list, ',', option_item
{
                CurrentSemanticValue.opList = ValueStack[ValueStack.Depth-3].opList;
                CurrentSemanticValue.opList.Add(ValueStack[ValueStack.Depth-1].op);
                break;
            }
      case 25: // option_item -> DEFINE, ':', boolean
{
                CurrentSemanticValue.op = new BooleanOption(CurrentLocationSpan, ScriptOptionType.Define, ValueStack[ValueStack.Depth-1].b);
                break;
            }
      case 26: // option_item -> FILE, ':', string
{
                CurrentSemanticValue.op = new StringOption(CurrentLocationSpan, ScriptOptionType.File, ValueStack[ValueStack.Depth-1].s);
                break;
            }
      case 27: // option_item -> FILL, ':', boolean
{
                CurrentSemanticValue.op = new BooleanOption(CurrentLocationSpan, ScriptOptionType.Fill, ValueStack[ValueStack.Depth-1].b);
                break;
            }
      case 28: // option_item -> FILLVAL, ':', number
{
                CurrentSemanticValue.op = new IntOption(CurrentLocationSpan, ScriptOptionType.FillVal, ValueStack[ValueStack.Depth-1].n);
                break;
            }
      case 29: // option_item -> LOAD, ':', identifier
{
                CurrentSemanticValue.op = new StringOption(CurrentLocationSpan, ScriptOptionType.Load, ValueStack[ValueStack.Depth-1].s);
                break;
            }
      case 30: // option_item -> OFFSET, ':', number
{
                CurrentSemanticValue.op = new IntOption(CurrentLocationSpan, ScriptOptionType.Offset, ValueStack[ValueStack.Depth-1].n);
                break;
            }
      case 31: // option_item -> OUTPUT, ':', boolean
{
                CurrentSemanticValue.op = new BooleanOption(CurrentLocationSpan, ScriptOptionType.Output, ValueStack[ValueStack.Depth-1].b);
                break;
            }
      case 32: // option_item -> PAGESIZE, ':', number
{
                CurrentSemanticValue.op = new IntOption(CurrentLocationSpan, ScriptOptionType.PageSize, ValueStack[ValueStack.Depth-1].n);
                break;
            }
      case 33: // option_item -> RUN, ':', identifier
{
                CurrentSemanticValue.op = new StringOption(CurrentLocationSpan, ScriptOptionType.Run, ValueStack[ValueStack.Depth-1].s);
                break;
            }
      case 34: // option_item -> SIZE, ':', number
{
                CurrentSemanticValue.op = new IntOption(CurrentLocationSpan, ScriptOptionType.Size, ValueStack[ValueStack.Depth-1].n);
                break;
            }
      case 35: // option_item -> START, ':', number
{
                CurrentSemanticValue.op = new IntOption(CurrentLocationSpan, ScriptOptionType.Start, ValueStack[ValueStack.Depth-1].n);
                break;
            }
      case 36: // option_item -> TYPE, ':', mem_type
{
                CurrentSemanticValue.op = new MemTypeOption(CurrentLocationSpan, ScriptOptionType.Type, ValueStack[ValueStack.Depth-1].mt);
                break;
            }
      case 37: // option_item -> OPTIONAL, ':', boolean
{
                CurrentSemanticValue.op = new BooleanOption(CurrentLocationSpan, ScriptOptionType.Omission, ValueStack[ValueStack.Depth-1].b);
                break;
            }
      case 38: // option_item -> identifier
{
                throw new UnknownOptionException(LocationStack[LocationStack.Depth-1], ValueStack[ValueStack.Depth-1].s);
            }
      case 39: // symbols -> // empty
{
                CurrentSemanticValue.symlist = new List<ScriptSymbol>();
                break;
            }
      case 40: // symbols -> symbols, symbols_smt
{
                CurrentSemanticValue.symlist = ValueStack[ValueStack.Depth-2].symlist;
                CurrentSemanticValue.symlist.Add(ValueStack[ValueStack.Depth-1].sym);
                break;
            }
      case 41: // symbols_smt -> label, '{', symbol_options, '}'
{
                CurrentSemanticValue.sym = new ScriptSymbol(ValueStack[ValueStack.Depth-4].s);
                ValueStack[ValueStack.Depth-2].opList.Apply(CurrentSemanticValue.sym);
                break;
            }
      case 42: // symbol_options -> symbol_option
{
                CurrentSemanticValue.opList = new OptionSetterList();
                CurrentSemanticValue.opList.Add(ValueStack[ValueStack.Depth-1].op);
                break;
            }
      case 43: // symbol_options -> symbol_options, ',', symbol_option
{
                CurrentSemanticValue.opList = ValueStack[ValueStack.Depth-3].opList;
                CurrentSemanticValue.opList.Add(ValueStack[ValueStack.Depth-1].op);
                break;
            }
      case 44: // symbol_option -> ADDRSIZE, ':', addrsize
{
                CurrentSemanticValue.op = new AddrSizeOption(CurrentLocationSpan, ScriptOptionType.AddrSize, ValueStack[ValueStack.Depth-1].adrs);
                break;
            }
      case 45: // symbol_option -> TYPE, ':', sym_type
{
                CurrentSemanticValue.op = new SymTypeOption(CurrentLocationSpan, ScriptOptionType.Type, ValueStack[ValueStack.Depth-1].st);
                break;
            }
      case 46: // symbol_option -> VALUE, ':', number
{
                CurrentSemanticValue.op = new IntOption(CurrentLocationSpan, ScriptOptionType.Value, ValueStack[ValueStack.Depth-1].n);
                break;
            }
      case 47: // symbol_option -> identifier
{
                throw new UnknownOptionException(LocationStack[LocationStack.Depth-1], ValueStack[ValueStack.Depth-1].s);
            }
      case 48: // addrsize -> ZP
{
                CurrentSemanticValue.adrs = ScriptAddrSize.Zeropage;
                break;
            }
      case 49: // addrsize -> DIRECT
{
                CurrentSemanticValue.adrs = ScriptAddrSize.Direct;
                break;
            }
      case 50: // addrsize -> ABSOLUTE
{
                CurrentSemanticValue.adrs = ScriptAddrSize.Absolute;
                break;
            }
      case 51: // addrsize -> NEAR
{
                CurrentSemanticValue.adrs = ScriptAddrSize.Near;
                break;
            }
      case 52: // addrsize -> FAR
{
                CurrentSemanticValue.adrs = ScriptAddrSize.Far;
                break;
            }
      case 53: // addrsize -> LONG
{
                CurrentSemanticValue.adrs = ScriptAddrSize.Long;
                break;
            }
      case 54: // addrsize -> DWORD
{
                CurrentSemanticValue.adrs = ScriptAddrSize.Dword;
                break;
            }
      case 55: // sym_type -> EXPORT
{
                CurrentSemanticValue.st = ScriptSymType.Export;
                break;
            }
      case 56: // sym_type -> IMPORT
{
                CurrentSemanticValue.st = ScriptSymType.Import;
                break;
            }
      case 57: // sym_type -> WEAK
{
                CurrentSemanticValue.st = ScriptSymType.Weak;
                break;
            }
      case 7: // statement -> FEATURES, '{', features, '}'
      case 10: // number -> NUMBER
        break;
    }
  }

  protected override string TerminalToString(int terminal)
  {
    if (aliases != null && aliases.ContainsKey(terminal))
        return aliases[terminal];
    else if (((Token)terminal).ToString() != terminal.ToString(CultureInfo.InvariantCulture))
        return ((Token)terminal).ToString();
    else
        return CharToString((char)terminal);
  }
#pragma warning restore 162
#pragma warning restore 219
}
}
