/*
 * Rewrites the linked ROM program of chips with a 14-bit ROM bus. It disassembles the "program"
 * memory into a linked list of intermediate codes, runs a configured sequence of rules over that
 * list, and writes changed code and debug data back. SetupOptimizeFlag turns option strings into
 * context flags, and Optimize reads those flags to choose and order the rules. Optimize first
 * gathers symbols, the .debug_line table, the .debug_ranges items and subprogram DIEs, and hands
 * them to the disassembler. After each rule that reports a change, addresses and label references
 * are recomputed. The ROM and debug memories are rebuilt only if at least one rule changed
 * something.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Quaneno.Core;
using Quaneno.Assembly.Linker.Core;
using Quaneno.Assembly.Linker.Opt;
using Quaneno.Assembly.Linker.Opt.Rule;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.DwarfFormat;
using Quaneno.ElfFormat.Helper;
using Quaneno.ElfFormat.Sections;

namespace Quaneno.Assembly.Linker
{
    internal class NY8PostLinkOptimize
    {
        /// <summary>
        /// Returns without touching memList or debugInfoMem in three cases: there are no debug
        /// memories, the IC is not a 14-bit-bus IMicronMaskRom, or reference validation of the
        /// disassembled code fails.
        /// </summary>
        public static void Optimize(
            LinkContext context,
            List<IObjFile> objs,
            List<IMemory> memList,
            List<IMemory> debugInfoMem)
        {
			// コードのない空リンクの可能性あり
            if (debugInfoMem == null)
            {
                return;
            }

            // ROM バス幅 14bit の IC だけ対象とする。
            IMicronMaskRom ic = context.IcBody as IMicronMaskRom;
            // The as cast yields null for an IC body that does not implement IMicronMaskRom, so
            // such chips are skipped just like chips with another bus width.
            if (ic == null || ic.RomBusWidth != 14)
            {
                return;
            }

            // Resets a static counter shared by all IntermediateCode instances before any codes
            // are created in this run, so serials from an earlier link do not carry over.
            IntermediateCode.globalSerial = 0;

            // The instruction set used for disassembly comes from the embedded MCU profile (see
            // IsNY8T).
            bool ny8t = IsNY8T(context.IcBody);
            NY8Disassembler disa = new NY8Disassembler(ny8t);

            List<ISymbol> symbolList = GetAllSymbol(context, objs);
            LineNumTable2 newLineTable = GetDebugLineTable(context, debugInfoMem);
            DebugRanges newRangeSection;
            // newRangeSection keeps the whole parsed .debug_ranges section so ReplaceDebugRange
            // can write it back at the end. rangeList holds only the filtered items, sorted by
            // start address.
            List<RangeItem> rangeList = GetDebugRangeList(context, debugInfoMem, out newRangeSection);
            List<CDebugInfoSubprogram> subprogList = GetDebugSubprogram(context, debugInfoMem);

            // シンボルをセット
            disa.AddSymbolTable(symbolList);

            // debug_line、debug_range をセット
            disa.AddDebugInfo(newLineTable, rangeList);

            // ログファイルを全て削除
            context.OptimizeLogger.Cleanup();

            // Disassembly runs with disa only after its symbols and debug info were set above.
            LinkedList<IntermediateCode> codeList = DisassembleRomCodeToICode(context, memList, disa);
            // On failure, optimization stops before any rule is added, and the linked ROM and
            // debug memories stay as they were.
            if (!disa.ValidateReference(codeList))
            {
                return;
            }

            // ログのアップデート
            context.OptimizeLogger.CreateNewLog();
            // This first log holds the code exactly as disassembled, before any rule runs.
            context.OptimizeLogger.DumpICode(codeList);
            if (context.OptimalVerboseCallGraph)
            {
                CodeBlockAnalyzer.PrintCodeBlock(context.OptimizeLogger, codeList, true);
            }

            // inline-builtin2 が指定されていれば inline-builtin も有効にする。
            context.OptimalInlineBuiltinFunc |= context.OptimalInlineBuiltinFunc2;

            // ルール配置
            List<INY8OptimizeRule> ruleEntry = new List<INY8OptimizeRule>();
            // Rules are added in a fixed order, which is also the order they run: ext1 scripts,
            // inline-builtin patterns, unused-function removal, banksel rules, ext4 scripts,
            // call1, stack check, move, fgoto, then call-graph collection.
            if (context.OptimalExtRule1.Count > 0)
            {
                AppendExtRule(ruleEntry, context, context.OptimalExtRule1);
            }

            if (context.OptimalInlineBuiltinFunc)
            {
                // GPTRGET1_ROM
                ruleEntry.Add(NY8ExternalRule.FromEmbed(context,
                    "gptrget1_rom.txt",
                    "inline-builtin, 1 byte ROM ptr"));

                // GPTRGET2_ROM
                ruleEntry.Add(NY8ExternalRule.FromEmbed(context,
                    "gptrget2_rom.txt",
                    "inline-builtin, 2 byte ROM ptr"));

                // GPTRGET2_ROM_HI
                ruleEntry.Add(NY8ExternalRule.FromEmbed(context,
                    "gptrget2_rom_hi.txt",
                    "inline-builtin, 2 byte ROM ptr (hi)"));
            }

            if (context.OptimalInlineBuiltinFunc2)
            {
                // GPTRGET1_RAM
                ruleEntry.Add(NY8ExternalRule.FromEmbed(context,
                    "gptrget1_ram.txt",
                    "inline-builtin2, 1 byte RAM ptr"));

                // GPTRGET2_RAM
                ruleEntry.Add(NY8ExternalRule.FromEmbed(context,
                    "gptrget2_ram.txt",
                    "inline-builtin2, 2 byte RAM ptr"));
            }

            // Unused-subroutine removal is placed after both inline-builtin groups, so it runs on
            // code in which the pointer-read calls have already been replaced.
            if (context.OptimalInlineBuiltinFunc)
            {
                // 使われなくなったサブルーチンを削除する。
                ruleEntry.Add(new NY8RemoveUnusedFunctionRule());
            }

            // banksel4 takes precedence: when both banksel3 and banksel4 are set, only the
            // banksel4 pair is added. Both variants start with NY8Banksel3NotUseRule, built from
            // RAM usage analyzed on memList.
            if (context.OptimalBanksel4)
            {
                NY8RamUsage usage = NY8RamUsage.Analyze(memList);
                ruleEntry.Add(new NY8Banksel3NotUseRule(context, usage));
                ruleEntry.Add(new NY8Banksel4Rule(context, subprogList));
            }
            else if (context.OptimalBanksel3)
            {
                NY8RamUsage usage = NY8RamUsage.Analyze(memList);
                ruleEntry.Add(new NY8Banksel3NotUseRule(context, usage));
                ruleEntry.Add(new NY8Banksel3Rule());
            }

            if (context.OptimalExtRule4.Count > 0)
            {
                AppendExtRule(ruleEntry, context, context.OptimalExtRule4);
            }

            if (context.OptimalCall1)
            {
                ruleEntry.Add(new NY8CallToGotoRule());
            }

            if (context.OptimalCheckStk)
            {
                // The hardware stack depth comes from the IC's XML description, looked up by the
                // IC Id.
                int stacklevel = context.ny8XmlSource.LoadIc(context.IcBody.Id).Stk;
                ruleEntry.Add(new NY8HwStackCheckRule(context.Error, stacklevel));
            }

            if (context.OptimalMove)
            {
                ruleEntry.Add(new NY8MoveCodeBlock());
            }

            if (context.OptimalFgoto)
            {
                ruleEntry.Add(new NY8F9GotoRule());
            }

	        if (context.OptimalVerboseCallGraph)
	        {
		        // Call-graph collection is added last, so it sees the code after every other rule
		        // has run.
		        ruleEntry.Add(new NY8CallGraphCollect(context));
	        }

            // ルールの実行
            context.OptimizeLogger.CreateNewLog();
            // Records whether any rule changed the code. It decides at the end whether ROM and
            // debug memories are rewritten from codeList.
            bool reconstruct = false;

            // ルールを順に実行する。
            for (int i = 0; i < ruleEntry.Count; i++)
            {
                // Every rule receives the same codeList, so each one works on the result of the
                // rules before it. Only a positive return is treated as a change.
                int n = ruleEntry[i].Optimize(
                    codeList,
                    context.OptimizeLogger);

                if (n > 0)
                {
                    reconstruct = true;

                    // Addresses are reassigned first and label references relocated second, after
                    // each changing rule, so the next rule starts from a consistent layout.
                    NY8MachineCodeConverter.SetICdeAddress(context, codeList);    // アドレスの再設定
                    NY8MachineCodeConverter.RelocICodeRef(context, codeList);     // ラベルの再配置

                    // ログのアップデート
                    context.OptimizeLogger.DumpICode(codeList);
                    if (context.OptimalVerboseCallGraph)
                    {
                        CodeBlockAnalyzer.PrintCodeBlock(context.OptimizeLogger, codeList, true);
                    }
                    // A new log is opened only after a change, so each log file holds the state
                    // left by one changing rule.
                    context.OptimizeLogger.CreateNewLog();
                }
            }

            if (context.OptimalVerboseFinalRomGraph)
            {
                // The HTML is written next to the output file with ".ROM.html" appended. It is
                // drawn from the final code even when no rule changed anything.
                NY8RomLayoutHtml.WriteHtml(context.Config.OutFilePath + ".ROM.html", codeList, context.IcBody.RomSizeInWord);
            }

            context.OptimizeLogger.Close();

            // リンク後命令に変更があったので、i-Code から直接バイナリを出力する。
            if (reconstruct)
            {
                // The debug ranges are relocated from the updated code first. Then the ROM words,
                // the line table and the range section are written back into memList and
                // debugInfoMem.
                NY8MachineCodeConverter.RelocDebugRange(codeList);  // debug_ranges 再配置
                NY8MachineCodeConverter.ReplaceRomCode(context, memList, codeList);
                NY8MachineCodeConverter.ReplaceDebugLine(debugInfoMem, codeList);   // debug_line の置換
                NY8MachineCodeConverter.ReplaceDebugRange(debugInfoMem, newRangeSection);   // debug_range の置換
            }
        }

        /// <summary>
        /// to enable this optimize, use follow option(s) in c51 like language.<br/>
        /// --Source.BuildTools.optimize="banksel1"
        /// </summary>
        public static bool SetupOptimizeFlag(LinkContext context, LinkerConfig config)
        {
            // Returns false only when help was requested, after printing the option list. Flags
            // apply in order, so a later flag overrides an earlier one: "banksel3" followed by
            // "no-banksel3" leaves banksel3 off. Unknown flags add warning W20023 and processing
            // continues.
            bool helpFlag = false;
            foreach (string item in config.OptimizeFlag)
            {
                string flag = item;
                bool on = true;
                // A "no-" prefix switches the flag off: "no-fgoto" sets OptimalFgoto to false. The
                // ext1= and ext4= branches ignore it and always add the path. "no-help" still sets
                // helpFlag.
                if (flag.StartsWith("no-"))
                {
                    flag = flag.Substring("no-".Length);
                    on = false;
                }

                if (flag == "banksel1")
                {
                    context.OptimalBanksel = on;
                }
                else if (flag == "banksel2")
                {
                    context.OptimalBanksel2 = on;
                    context.OptimalBanksel = on;    // banksel2 でも banksel1 を無効にしてもうまく動かない。
                }
                else if (flag == "banksel3")
                {
                    context.OptimalBanksel3 = on;
                }
                else if (flag == "banksel4")
                {
                    context.OptimalBanksel4 = on;
                }
                else if (flag == "fgoto")
                {
                    context.OptimalFgoto = on;
                }
                else if (flag == "inline-builtin")
                {
                    context.OptimalInlineBuiltinFunc = on;
                }
                else if (flag == "inline-builtin2")
                {
                    context.OptimalInlineBuiltinFunc2 = on;
                }
                else if (flag == "move")
                {
                    context.OptimalMove = on;
                }
                else if (flag == "call1")
                {
                    context.OptimalCall1 = on;
                }
                else if (flag == "check-stk")
                {
                    context.OptimalCheckStk = on;
                }
                else if (flag.StartsWith("ext1="))
                {
                    // Everything after "ext1=" is taken as a script path. Repeating the flag adds
                    // more scripts, which AppendExtRule turns into rules in the order given.
                    context.OptimalExtRule1.Add(flag.Remove(0, "ext1=".Length));
                }
                else if (flag.StartsWith("ext4="))
                {
                    context.OptimalExtRule4.Add(flag.Remove(0, "ext4=".Length));
                }
                else if (flag == "verbose")
                {
                    context.OptimalVerboseOutput = on;
                }
                else if (flag == "v-call")
                {
                    context.OptimalVerboseCallGraph = on;
                }
                else if (flag == "v-rom-graph")
                {
                    context.OptimalVerboseFinalRomGraph = on;
                }
                else if (flag == "help")
                {
                    helpFlag = true;
                }
                else
                {
                    // The warning reports the flag with any "no-" prefix already removed.
                    context.Error.AddError(MessageCode.W20023, new[] { flag });
                }
            }

            // PIC110xx の場合は、強制的にリンク後最適化をオン
            if (context.IcBody.Family == ChipFamily.PIC110 ||
                context.IcBody.Family == ChipFamily.PIC110E)
            {
                // This is set for these families whatever flags were parsed above, and even when
                // help is requested.
                context.OptimalPostLink = true;
            }

            if (helpFlag)
            {
                Console.WriteLine(@"description for --opt option
banksel1: 1st edition of linker optimization for NY8 banksel.
banksel2: small improve of banksel1.
banksel3: re-implementation of linker optimization, disassemble whole program,
          modify, and re-assemble to NY8 machine code. there are also a big
          improve for 4-bank ic.
banksel4: improve call/ret analyze of banksel3.
fgoto: change FGOTO to LGOTO if possible. (for 4K ROM ic)
inline-builtin: change ROM pointer read from subroutine to inline TABLEA.
inline-builtin2: change RAM pointer read from subroutine to inline FSR+INDF.
                 but this work was done by DALSAFEN_NY8 1.50
move: ROM code may be fragment after optimization, if there are an absolute
      addression section. this option can move subroutine to empty area.
call1: change LCALL and RET to LGOTO, if the subroutine called once only.
check-stk: check call stack overflow
ext1=<FILE>: custom optimize script, run before any builtin rule.
ext4=<FILE>: custom optimize script, run after banksel optimize rule, and
             before fgoto rule.
verbose: show detail debug message in *.icode01.txt
v-call: draw call graph as graphviz format in *.dot file. if cygwin64/dot.exe
        is exists, also generate the *.png file.
v-rom-graph: write a html with SVG to display the ROM layout graph.
help: show this message
");
                return false;
            }

            return true;
        }

        /// <summary>
        /// A missing file adds warning W20024, and a file that FromFile returns null for adds
        /// W20025. Both kinds are skipped while the remaining files are still processed. Each rule
        /// is named by its file name without the directory.
        /// </summary>
        static void AppendExtRule(List<INY8OptimizeRule> rules, LinkContext context, List<string> fileNameList)
        {
            foreach (string fileName in fileNameList)
            {
                if (!File.Exists(fileName))
                {
                    context.Error.AddError(MessageCode.W20024, new[] { fileName });
                    continue;
                }

                NY8ExternalRule r = NY8ExternalRule.FromFile(context, fileName, Path.GetFileName(fileName));
                if (r == null)
                {
                    context.Error.AddError(MessageCode.W20025, new[] { fileName });
                    continue;
                }

                rules.Add(r);
            }
        }

        /// <summary>
        /// Only the memory named "program" is converted. Reference analysis and checksum relabeling
        /// then run on that same list, which is returned to Optimize.
        /// </summary>
        static LinkedList<IntermediateCode> DisassembleRomCodeToICode(LinkContext context, IList<IMemory> memList, NY8Disassembler disa)
        {
            // NY8A disassemble ------------------------

            LinkedList<IntermediateCode> codeList = memList.Where( x => x.Name == "program").FirstOrDefault().ConvertToIntermediateCode(context.Error,disa);

            // 参照ポイントを解析する
            disa.AnalyzeRefiCode(codeList);

            // checksum ラベルを書き直す
            disa.RenewChecksumLabel(context, codeList);

            return codeList;
        }

        /// <summary>
        /// Global symbols come first, followed by each object's defined symbols in objs order.
        /// Concat keeps duplicates, so a name can appear more than once.
        /// </summary>
        static List<ISymbol> GetAllSymbol(LinkContext context, List<IObjFile> objs)
        {
            // グローバルシンボルと各オブジェクトの定義済みシンボルを集める
            ISymbol[] globalSymbols = context.GlobalSymbol.GetDefinedSymbol();
            IEnumerable<ISymbol> objSymbols = objs.SelectMany(obj => obj.GetDefinedSymbols());
            return globalSymbols.Concat(objSymbols).ToList();
        }

        /// <summary>
        /// Returns null when debugInfoMem is null or holds no ".debug_line" memory; otherwise it
        /// parses that memory's bytes. Optimize has already returned on a null debugInfoMem.
        /// </summary>
        static LineNumTable2 GetDebugLineTable(LinkContext context, IList<IMemory> debugInfoMem)
        {
            if (debugInfoMem == null)
            {
                return null;
            }

            IMemory debugLineMem = debugInfoMem.FirstOrDefault(x => x.Name == ".debug_line");
            if (debugLineMem == null)
            {
                return null;
            }

            return DebugLine.GetLineNumberTable(debugLineMem.GetBytes(context.Error), null);
        }

        /// <summary>
        /// debug_ranges を読み込み、開始アドレス順に並べた RangeItem の一覧を返す。
        /// </summary>
        static List<RangeItem> GetDebugRangeList(LinkContext context, List<IMemory> debugInfoMem, out DebugRanges newRangeSection)
        {
			// range table の取得
            IMemory debugRangesMem = debugInfoMem.Find(x => x.Name == ".debug_ranges");	// ※マジックワード注意

            // Load で range table を開く
            newRangeSection = new DebugRanges();
            newRangeSection.LoadBytes(debugRangesMem.GetBytes(context.Error));

            // 一つずつ読み出して、range table を個々に登録。
            int rangeCount = newRangeSection.Count;
            List<RangeItem> rangeList = new List<RangeItem>();
            for (int i = 0; i < rangeCount; i++)
            {
                RangeList r = newRangeSection[i];
                int rangeItemCount = r.Count;

                for (int j = 0; j < rangeItemCount; j++)
                {
                    RangeItem t = r[j];

                    // Only items starting below 0x20000000 are listed. The others remain in
                    // newRangeSection but are not given to the disassembler.
                    if (t.StartAddr < 0x20000000)
                    {
                        rangeList.Add(t);
                    }
                }
            }

            // Sorts by start address, ascending. For example, starts 0x40 and 0x10 compare as
            // 0x30, so 0x10 comes first.
            rangeList.Sort((a, b) => a.StartAddr - b.StartAddr);

            return rangeList;
        }


        /// <summary>
        /// .debug_abbrev is loaded before .debug_info because Decode needs the abbreviation table.
        /// Both header sizes are set from the raw section lengths. A visitor then collects
        /// subprogram DIEs from every compilation unit, and the list may be empty.
        /// </summary>
        static List<CDebugInfoSubprogram> GetDebugSubprogram(LinkContext context, List<IMemory> debugInfoMem)
        {
            // debug_info の取得
            IMemory debugInfoMem2 = debugInfoMem.Find(x => x.Name == ".debug_info");
            IMemory debugAbbevMem = debugInfoMem.Find(x => x.Name == ".debug_abbrev");

            DebugAbbrev abbrev = new DebugAbbrev();
            DebugInfo info = new DebugInfo();

            byte[] abbevSectionData = debugAbbevMem.GetBytes(context.Error);
            abbrev.LoadBytes(abbevSectionData);
            abbrev.Header.Size = abbevSectionData.Length;

            byte[] debugInfoSecBytes = debugInfoMem2.GetBytes(context.Error);
            info.LoadBytes(debugInfoSecBytes);
            info.Header.Size = debugInfoSecBytes.Length;

            info.Decode(abbrev);

            // visitor で目的の DIE を取得、一個もない場合もある。
            DieSubprogramVisitor visitor = new DieSubprogramVisitor();
            foreach (CompilationUnit cu in info.CompilationUnits)
            {
                cu.Accept(visitor);
            }

            return visitor.SubProgList;
        }

        /// <summary>
        /// Looks up the inst_set attribute of the ic element whose name equals the IC Id. Returns
        /// false only when that attribute is "ISA-NY8P.xml"; an IC missing from the profile, or
        /// with any other set, counts as NY8T. Throws FileNotFoundException when the resource is
        /// absent.
        /// </summary>
        static bool IsNY8T(IMaskRom icBody)
        {
            XmlDocument mcuProfile;
            using (Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.Assembly.Resource.mcuprofile.xml"))
            {
                if (stream == null)
                {
                    throw new FileNotFoundException("cannot open embedded mcuprofile.xml");
                }

                mcuProfile = new XmlDocument();
                mcuProfile.Load(stream);
            }

            var nameSpace = new XmlNamespaceManager(mcuProfile.NameTable);
            // Binds the prefix x to the document's default namespace so the XPath below can match
            // its elements.
            nameSpace.AddNamespace("x", mcuProfile.DocumentElement.NamespaceURI);

            XmlNode nodeInstructionSet = mcuProfile.DocumentElement.SelectSingleNode(
                "x:ic[@name='" + icBody.Id + "']/@inst_set",
                nameSpace);

            if (nodeInstructionSet != null && nodeInstructionSet.Value == "ISA-NY8P.xml")
            {
                return false;
            }

            return true;
        }
    }
}
