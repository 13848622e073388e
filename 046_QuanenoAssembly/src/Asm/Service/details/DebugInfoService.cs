/*
 * Turns debug-info directive text into DWARF DIE objects under CompilationDie. ParseText matches
 * each line against anchored patterns and dispatches: a subprogram line opens a SubprogramDie that
 * later variable and subprogram-attr lines attach to, while gvariable and complex-type lines
 * attach to the compilation unit itself. Complex types are evaluated by a small Lisp interpreter
 * into C type objects, which CreateCTypeDie converts recursively into DIEs. Symbol indexes come
 * from BinfileGenerator: a positive index yields a located DIE, otherwise a no-location DIE.
 * CompilationDie must be set first, since most handlers return without effect while it is null.
 */
namespace Quaneno.Assembly.Asm.Service.details {
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using Quaneno.Assembly.Asm.BinFile;
    using Quaneno.Assembly.Asm.BinFile.DwarfDie;
    using Quaneno.Core;
    using Quaneno.ElfFormat;
    using Quaneno.ElfFormat.CDebugType;
    using Quaneno.ElfFormat.DwarfFormat;

    /// <summary>
    /// Result of a local-sym expression: MyLocalSymCtor sets Register for the link form and
    /// RegisterList for the other form, never both.
    /// </summary>
    internal class AsmSymbol {
        public string Register;
        public List<String> RegisterList;
        public CSymbol Symbol;
    }

    /// <summary>
    /// デバッグ情報用の型表現を分解する
    /// </summary>
    internal class DebugInfoComplexTypeParser {
        /// <summary>
        /// Bound to the Lisp symbols link and split and read back as the marker argument of
        /// local-sym; only TAG_LINK is compared, so any other marker value selects the
        /// register-list form.
        /// </summary>
        private const int TAG_LINK = 0x10;
        private const int TAG_SPLIT = 0x11;

        /// <summary>
        /// Lisp Virtual Machine
        /// </summary>
        private LispInterpreter lisp;

        /// <summary>
        /// These bindings form the whole vocabulary a type description can use; every constructor
        /// reads positional arguments only and ignores named ones, and a wrong argument type makes
        /// its cast throw.
        /// </summary>
        public DebugInfoComplexTypeParser() {
            this.lisp = new LispInterpreter(new LispCallbackApiEmpty());
            lisp.AddSymbol("signed", CVariableEncoding.Signed);
            lisp.AddSymbol("unsigned", CVariableEncoding.Unsigned);
            lisp.AddSymbol("float", CVariableEncoding.Float);

            // Passed as the isExtern argument of a symbol expression.
            lisp.AddSymbol("global", true);
            lisp.AddSymbol("local", false);

            lisp.AddSymbol("rom", CPointerType.Rom);
            lisp.AddSymbol("ram", CPointerType.Ram);
            lisp.AddSymbol("gptr", CPointerType.Gptr);

            lisp.AddSymbol("link", TAG_LINK);
            lisp.AddSymbol("split", TAG_SPLIT);

            lisp.AddFunction("symbol", new MySymbolCtor());
            lisp.AddFunction("member", new MyMemberCtor());
            lisp.AddFunction("struct", new MyStructCtor());
            lisp.AddFunction("array", new MyArrayCtor());
            lisp.AddFunction("pointer", new MyPointerCtor());
            lisp.AddFunction("bit", new MyBitCtor());
            lisp.AddFunction("basetype", new MyBaseTypeCtor());

            lisp.AddFunction("local-sym", new MyLocalSymCtor());
        }

        /// <summary>
        /// Returns whatever the expression evaluates to; AddComplexType tests the result with as,
        /// so any unexpected result type is ignored there rather than failing.
        /// </summary>
        public object Parse(string typeDescription) {
            return lisp.Eval(typeDescription);
        }

        private class MyArrayCtor : LispFuncEvalAllArg {
            protected override object EvalWithArg(LispInterpreter me, int line, List<object> noNameArgList, SortedList<string, object> namedArgs) {
                // Arguments: element count, then element type; for example (array 4 T) yields a
                // CArray of 4 elements of T.
                int count = (int)noNameArgList[0];
                CType inner = (CType)noNameArgList[1];
                return new CArray(count, inner);
            }
        }

        private class MyBitCtor : LispFuncEvalAllArg {
            protected override object EvalWithArg(LispInterpreter me, int line, List<object> noNameArgList, SortedList<string, object> namedArgs) {
                // Arguments: bit size first, then the starting bit offset.
                int bitSize = (int)noNameArgList[0];
                int startBitOfset = (int)noNameArgList[1];
                return new CBitField(bitSize, startBitOfset);
            }
        }

        private class MyBaseTypeCtor : LispFuncEvalAllArg {
            protected override object EvalWithArg(LispInterpreter me, int line, List<object> noNameArgList, SortedList<string, object> namedArgs) {
                // Arguments: byte size, then an encoding value cast to CVariableEncoding.
                int byteSize = (int)noNameArgList[0];
                int encodingInt = (int)noNameArgList[1];
                return new CBaseType(byteSize, (CVariableEncoding)encodingInt);
            }
        }

        private class MyLocalSymCtor : LispFuncEvalAllArg {
            protected override object EvalWithArg(LispInterpreter me, int line, List<object> noNameArgList, SortedList<string, object> namedArgs) {
                // current walks the positional arguments in order: name, size, file, line, type,
                // marker, then register names.
                int current = 0;
                string name = (string)noNameArgList[current++];
                int size_in_byte = (int)noNameArgList[current++];
                string fileName = (string)noNameArgList[current++];
                int lineNum = (int)noNameArgList[current++];
                CType type = (CType)noNameArgList[current++];

                // A local symbol is always created with the extern flag false.
                CSymbol sym = new CSymbol(name, size_in_byte, false, fileName, lineNum, type);

                int marker = (int)noNameArgList[current++];
                // The link form reads exactly one register and ignores anything after it;
                // otherwise every remaining argument becomes a register name, possibly none.
                if (marker == DebugInfoComplexTypeParser.TAG_LINK) {
                    string reg = (string)noNameArgList[current++];
                    return new AsmSymbol() { Symbol = sym, Register = reg };
                } else {
                    List<String> registers = new List<string>();
                    while (current < noNameArgList.Count) {
                        registers.Add((string)noNameArgList[current]);
                        current++;
                    }

                    return new AsmSymbol() { Symbol = sym, RegisterList = registers };
                }
            }
        }

        private class MyMemberCtor : LispFuncEvalAllArg {
            protected override object EvalWithArg(LispInterpreter me, int line, List<object> noNameArgList, SortedList<string, object> namedArgs) {
                // Arguments: name, offset, file, line, type.
                string name = (string)noNameArgList[0];
                int offset = (int)noNameArgList[1];
                string fileName = (string)noNameArgList[2];
                int lineNum = (int)noNameArgList[3];
                CType type = (CType)noNameArgList[4];
                return new CMember(name, offset, fileName, lineNum, type);
            }
        }

        private class MyPointerCtor : LispFuncEvalAllArg {
            protected override object EvalWithArg(LispInterpreter me, int line, List<object> noNameArgList, SortedList<string, object> namedArgs) {
                // Arguments: address class (rom, ram or gptr), byte size, target type.
                CPointerType pType = (CPointerType)noNameArgList[0];
                int byteSize = (int)noNameArgList[1];
                CType targetType = (CType)noNameArgList[2];
                return new CPointer(pType, byteSize, targetType);
            }
        }

        private class MyStructCtor : LispFuncEvalAllArg {
            protected override object EvalWithArg(LispInterpreter me, int line, List<object> noNameArgList, SortedList<string, object> namedArgs) {
                // Arguments: the struct name followed by any number of members; with no members an
                // empty CStruct results.
                string name = (string)noNameArgList[0];
                List<CMember> members = new List<CMember>();
                for (int i = 1; i < noNameArgList.Count; i++) {
                    members.Add((CMember)noNameArgList[i]);
                }
                return new CStruct(name, members);
            }
        }

        private class MySymbolCtor : LispFuncEvalAllArg {
            protected override object EvalWithArg(LispInterpreter me, int line, List<object> noNameArgList, SortedList<string, object> namedArgs) {
                // Arguments: name, size, extern flag (global or local), file, line, type.
                string name = (string)noNameArgList[0];
                int size_in_byte = (int)noNameArgList[1];
                bool isExtern = (bool)noNameArgList[2];
                string fileName = (string)noNameArgList[3];
                int lineNum = (int)noNameArgList[4];
                CType type = (CType)noNameArgList[5];
                return new CSymbol(name, size_in_byte, isExtern, fileName, lineNum, type);
            }
        }
    }

    /// <summary>
    /// アセンブリの過程で利用する、NYASM-DBGディレクティブ対応サービスの具象化。
    /// </summary>
    internal class DebugInfoService : IDebugInfoService {
        private readonly IAssemblingContext _context;
        /// <summary>
        /// The most recent subprogram entered; variable and subprogram-attr lines attach to it
        /// until the next subprogram line replaces it.
        /// </summary>
        private SubprogramDie _current_subprogram = null;
        /// <summary>
        /// Shares one BaseTypeDie per (size, array flag, encoding) among all global variables, so
        /// each distinct base type is added to CompilationDie only once.
        /// </summary>
        private SortedDictionary<BaseTypeIndex, BaseTypeDie> baseTypeMap = new SortedDictionary<BaseTypeIndex, BaseTypeDie>();
        private DebugInfoComplexTypeParser compleTypeParser = new DebugInfoComplexTypeParser();
        private Regex re_comple_type = new Regex(@"^complex-type (\(.+\))");
        /// <summary>
        /// Numbered groups 1 to 5 are name, size, array flag, entry size and extern flag; for
        /// example "gvariable name=cnt, 2byte,array=0,entsize=0,ext=1" gives cnt, 2, 0, 0, 1 with
        /// encoding defaulting to unsigned.
        /// </summary>
        private Regex re_gvariable = new Regex(@"^gvariable name=(\w+),\s*(\d+)byte,array=(\d+),entsize=(\d+),ext=(\d+)(,enc=(?<E>\w+))?");
        private Regex re_language_c = new Regex(@"^language (\w+)");
        private Regex re_line_tag = new Regex(@"^linetag (\d+)");
        private Regex re_min_asm_version = new Regex(@"^min_asm_ver (\d+)\.(\d+)");
        private Regex re_subprogram = new Regex(@"^subprogram (\w+)");
        private Regex re_subprogram_attr = new Regex(@"^subprogram-attr (.+)");
        /// <summary>
        /// N1 is the source-level name, which may carry an index such as "buf[4]", and N2 the
        /// assembler symbol.
        /// </summary>
        private Regex re_variable = new Regex(@"^variable (?<N1>\w+(\[\d+\])?)=(?<N2>\w+)(,enc=(?<E>\w+))?");

        public DebugInfoService(IAssemblingContext context) {
            this._context = context;
        }

        public CompilationUnitDie CompilationDie {
            get; set;
        }

        /// <summary>
        /// The patterns are anchored at the start and tried in this order; the first match wins,
        /// and text matching none is ignored without a message.
        /// </summary>
        public void ParseText(string text) {
            Match match;
            if ((match = re_subprogram.Match(text)).Success) {
                EnterSubroutine(match.Groups[1].Value);
            } else if ((match = re_variable.Match(text)).Success) {
                string encoding;
                if (match.Groups["E"].Success) {
                    encoding = match.Groups["E"].Value;
                } else {
                    // An absent enc field means unsigned.
                    encoding = "unsigned";
                }
                AddVariable(match.Groups["N1"].Value, match.Groups["N2"].Value, encoding);
            } else if ((match = re_comple_type.Match(text)).Success) {
                AddComplexType(match.Groups[1].Value);
            } else if ((match = re_gvariable.Match(text)).Success) {
                string encoding;
                if (match.Groups["E"].Success) {
                    encoding = match.Groups["E"].Value;
                } else {
                    encoding = "unsigned";
                }
                // int.Parse throws on a digit string too large for an int.
                AddGlobalVariable(match.Groups[1].Value,
                    int.Parse(match.Groups[2].Value),
                    int.Parse(match.Groups[3].Value),
                    int.Parse(match.Groups[4].Value),
                    int.Parse(match.Groups[5].Value),
                    encoding);
            } else if ((match = re_line_tag.Match(text)).Success) {
                AddLineTag(int.Parse(match.Groups[1].Value));
            } else if ((match = re_subprogram_attr.Match(text)).Success) {
                AddSubprogramAttr(match.Groups[1].Value);
            } else if ((match = re_language_c.Match(text)).Success) {
                SetLanguage(match.Groups[1].Value);
            } else if ((match = re_min_asm_version.Match(text)).Success) {
                // "min_asm_ver 2.5" passes major 2 and minor 5.
                CheckMinVersion(int.Parse(match.Groups[1].Value), int.Parse(match.Groups[2].Value));
            }
        }

        /// <summary>
        /// A plain CSymbol is located by its own name; for an AsmSymbol only the register names are
        /// looked up, one index per register in the list or the single linked register, and the
        /// symbol's own name is not.
        /// </summary>
        private void AddComplexType(string typeDescription) {
            if (CompilationDie == null) return;
            var parsed = this.compleTypeParser.Parse(typeDescription);
            CSymbol ss;
            AsmSymbol asmSym;
            var symbols = new List<int>();
            if ((ss = parsed as CSymbol) != null) {
                var indexNr = this._context.BinfileGenerator.GetSymbolIndex(ss.Name);
                symbols.Add(indexNr);
            } else if ((asmSym = parsed as AsmSymbol) != null) {
                ss = asmSym.Symbol;
                if (asmSym.RegisterList != null) {
                    foreach (var reg in asmSym.RegisterList) {
                        var regIndexNr = this._context.BinfileGenerator.GetSymbolIndex(reg);
                        symbols.Add(regIndexNr);
                    }
                } else {
                    var regIndexNr = this._context.BinfileGenerator.GetSymbolIndex(asmSym.Register);
                    symbols.Add(regIndexNr);
                }
            } else {
                // Results other than CSymbol or AsmSymbol add nothing.
                return;
            }

            // Only the first index decides whether the symbol is located; an empty register list
            // falls through to the no-location branch.
            if (symbols.Count > 0 && symbols[0] > 0) {
                var symDwarfDie = new CSymbolDie();
                symDwarfDie.DeclFile = ss.FileName;
                symDwarfDie.DeclLine = ss.LineNum;
                symDwarfDie.External = ss.External ? (byte)0x01 : (byte)0x00;
                symDwarfDie.LinkageName = ss.Name;
                symDwarfDie.Size = (byte)ss.Size;
                symDwarfDie.Name = ss.Name;
                symDwarfDie.SymbolIndexList = symbols;
                // A null or unrecognised CType yields no type child.
                var outType = CreateCTypeDie(ss.CType);
                if (outType != null) {
                    symDwarfDie.Add(outType);
                }
                this.CompilationDie.Add(symDwarfDie);
            } else {
                // 明示的に割り当てられた記号のみ可変を認める。
                // 非割付の場合（NoLocationを含む)、固定定義として組み込む
                var nosymDwarfDie = new VariableNoLocationDie();
                nosymDwarfDie.Name = ss.Name;
                nosymDwarfDie.LinkageName = ss.Name;
                this.CompilationDie.Add(nosymDwarfDie);
            }
        }

        private void AddGlobalVariable(string name, int sizeInByte,
                int isArray, int arrayEntSize, int isExtern, string encoding) {

            if (CompilationDie == null) return;

            // A non-positive index means no symbol of that name, giving a no-location DIE with no
            // type.
            int variableSymbolIndex = _context.BinfileGenerator.GetSymbolIndex(name);
            if (variableSymbolIndex > 0) {
                VariableDie varNode = new VariableDie();
                varNode.Name = name;
                varNode.LinkageName = name;
                varNode.SymbolIndex = variableSymbolIndex;
                varNode.ByteSize = (byte)sizeInByte;
                varNode.Extern = (byte)isExtern;

                BaseTypeIndex baseTypeIndex;
                baseTypeIndex.IsArray = isArray != 0 ? true : false;
                baseTypeIndex.EncodingType = ParseEncoding(encoding);
                // Arrays with a positive entry size are typed by element: size 8, array=1,
                // entsize=2, signed gives key (2, true, 5) named "int16[]"; otherwise the whole
                // size is used, so a 1-byte unsigned scalar is "uint8".
                if (isArray != 0 && arrayEntSize > 0) {
                    baseTypeIndex.ByteSize = (byte)arrayEntSize;
                } else {
                    baseTypeIndex.ByteSize = (byte)sizeInByte;
                }

                BaseTypeDie baseType;
                // A new base type is added to CompilationDie and cached, so later variables with
                // the same key point at that same DIE.
                if (!baseTypeMap.TryGetValue(baseTypeIndex, out baseType)) {
                    baseType = new BaseTypeDie();
                    baseType.ByteSize = baseTypeIndex.ByteSize;
                    baseType.EncodingType = baseTypeIndex.EncodingType;
                    baseType.Name = baseTypeIndex.GetName();
                    CompilationDie.Add(baseType);
                    baseTypeMap[baseTypeIndex] = baseType;
                }
                varNode.TypeDie = baseType;

                CompilationDie.Add(varNode);
            } else {
                VariableNoLocationDie varNode = new VariableNoLocationDie();
                varNode.Name = name;
                varNode.LinkageName = name;
                CompilationDie.Add(varNode);
            }
        }

        private void AddLineTag(int number) {
            // The number is cast straight to the enum without a range check; the tag applies to
            // the next instruction the generator emits.
            NyasmLineNumberTag tag = (NyasmLineNumberTag)number;
            _context.BinfileGenerator.SetTagForNextInst(tag);
        }

        private void AddSubprogramAttr(string text) {
            // Attribute lines before any subprogram are dropped.
            if (_current_subprogram == null) return;

            SubprogramAttrDie attrdie = new SubprogramAttrDie(text);
            _current_subprogram.Add(attrdie);
        }

        /// <summary>
        /// Unlike global variables, locals get only an encoding and no type DIE, and they attach to
        /// the current subprogram rather than the compilation unit.
        /// </summary>
        private void AddVariable(string user_name, string instance_name, string encoding) {
            if (_current_subprogram == null) return;

            int variableSymbolIndex =
                _context.BinfileGenerator.GetSymbolIndex(instance_name);

            if (variableSymbolIndex > 0) {
                VariableDie varNode = new VariableDie();
                varNode.Name = user_name;
                varNode.LinkageName = instance_name;
                varNode.SymbolIndex = variableSymbolIndex;
                varNode.EncodingType = ParseEncoding(encoding);

                _current_subprogram.Add(varNode);
            } else {
                VariableNoLocationDie varNode = new VariableNoLocationDie();
                varNode.Name = user_name;
                varNode.LinkageName = instance_name;
                _current_subprogram.Add(varNode);
            }
        }

        /// <summary>
        /// このNyasmがソースコードのバイナリ変換が可能であることを確認する
        /// </summary>
        private void CheckMinVersion(int major_version, int minor_version) {
            // Compares major first, then minor only when the majors are equal: running 1.10, a
            // required 1.9 passes while a required 2.0 is reported.
            var thisVersion = _context.Config.NYASM_Version;
            if (thisVersion.MajorNumber < major_version
                || (thisVersion.MajorNumber == major_version
                    && thisVersion.MinorNumber < minor_version)) {
                // The minor part is padded to two digits, so a required 2.5 appears as "2.05".
                string txtver = string.Format("{0}.{1:D2}", major_version, minor_version);
                this._context.AddMessage(MessageCode.E13020, txtver);
            }
        }

        /// <summary>
        /// Recursive: base types and bit fields are leaves, arrays and pointers add one child for
        /// their inner type when present, and structs add one member DIE per field that has a type,
        /// skipping fields whose type is null.
        /// </summary>
        private DieWriter CreateCTypeDie(CType cType) {
            CBaseType baseType;
            CBitField bitType;
            CArray arrayType;
            CPointer pointerType;
            CStruct structType;

            if ((baseType = cType as CBaseType) != null) {
                var o = new CBaseTypeDie() { ByteSize = (byte)baseType.Size, Encoding = (byte)baseType.Encoding };
                return o;
            }
            if ((bitType = cType as CBitField) != null) {
                var o = new CBitFieldDie() { BitOffset = (byte)bitType.BitStart, BitSize = (byte)bitType.BitLength };
                return o;
            }
            if ((arrayType = cType as CArray) != null) {
                var o = new CArrayDie();
                o.ElementCount = arrayType.Count;
                if (arrayType.InnerType != null) {
                    var GenTypeDie = CreateCTypeDie(arrayType.InnerType);
                    o.Add(GenTypeDie);
                }
                return o;
            }
            if ((pointerType = cType as CPointer) != null) {
                var o = new CPointerDie();
                o.AddressClass = pointerType.AddressClass;
                o.ByteSize = (byte)pointerType.Size;
                if (pointerType.TargetType != null) {
                    var GenTypeDie = CreateCTypeDie(pointerType.TargetType);
                    o.Add(GenTypeDie);
                }
                return o;
            }
            if ((structType = cType as CStruct) != null) {
                var o = new CStructDie();
                o.Name = structType.Name;

                foreach (var mem in structType.Fields) {
                    if (mem.CType != null) {
                        var m = new CMemberDie();
                        m.Name = mem.Name;
                        m.MemberOffset = (byte)mem.Offset;
                        m.DeclFile = mem.FileName;
                        m.DeclLine = mem.LineNum;
                        var genDie = CreateCTypeDie(mem.CType);
                        m.Add(genDie);
                        o.Add(m);
                    }
                }
                return o;
            }

            // Reached for null or any other CType subclass.
            return null;
        }

        /// <summary>
        /// Each subprogram line replaces the current subprogram; the text section is captured at
        /// the moment the directive is read.
        /// </summary>
        private void EnterSubroutine(string name) {
            if (CompilationDie == null) return;

            _current_subprogram = new SubprogramDie();
            CompilationDie.Add(_current_subprogram);

            _current_subprogram.Name = name;
            _current_subprogram.TextSection = _context.BinfileGenerator.GetCurrentTextSection();
        }

        /// <summary>
        /// DWARF規約へのエンコードへ解釈
        /// </summary>
        private byte ParseEncoding(string encoding) {
            if (encoding == "float") {
                return 4;
            } else if (encoding == "signed") {
                return 5;
            } else if (encoding == "unsigned") {
                return 7;
            } else {
                return 0;
            }
        }

        /// <summary>
        /// The comparison is case-sensitive, and any other name leaves Language unchanged.
        /// </summary>
        private void SetLanguage(string lang_name) {
            if (CompilationDie == null) return;

            if (lang_name == "C") {
                CompilationDie.Language = DwarfLang.C;
            } else if (lang_name == "C89") {
                CompilationDie.Language = DwarfLang.C89;
            } else if (lang_name == "C99") {
                CompilationDie.Language = DwarfLang.C99;
            }
        }

        /// <summary>
        /// Key for baseTypeMap; CompareTo orders by byte size, then array flag, then encoding, so
        /// keys equal in all three share one entry.
        /// </summary>
        private struct BaseTypeIndex : IComparable<BaseTypeIndex> {
            public byte ByteSize;
            public byte EncodingType;
            public bool IsArray;

            public BaseTypeIndex(byte byteSize, bool isArray, byte encodingType) {
                ByteSize = byteSize;
                IsArray = isArray;
                EncodingType = encodingType;
            }

            public int CompareTo(BaseTypeIndex other) {
                int compResult = ByteSize.CompareTo(other.ByteSize);
                if (compResult != 0) {
                    return compResult;
                }
                compResult = IsArray.CompareTo(other.IsArray);
                if (compResult != 0) {
                    return compResult;
                }
                compResult = EncodingType.CompareTo(other.EncodingType);
                return compResult;
            }

            /// <summary>
            /// (4, false, 7) gives "uint32"; encoding 4 returns "float" whatever the size or array
            /// flag; an encoding of 0 gives only the bit count, such as "16".
            /// </summary>
            public String GetName() {
                String sResult = "";
                if (EncodingType == 7) {
                    sResult += "uint";
                } else if (EncodingType == 4) {
                    return "float";
                } else if (EncodingType == 5) {
                    sResult += "int";
                }
                sResult += (ByteSize * 8).ToString();
                if (IsArray) {
                    sResult += "[]";
                }
                return sResult;
            }
        }
    }
}
