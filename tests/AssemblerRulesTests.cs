/*
 * Runs the Quaneno assembler's command-line Runner on small sources and checks what it produces.
 * The constructor makes a private temporary folder, and Dispose deletes it with everything in it.
 * Write puts each source file there. Assemble runs the Runner on that file with a fixed -p option
 * and human-readable errors, and collects its messages in a LineWriter. Each test then checks the
 * return code, those messages, the listing written beside the source, or the object file read back
 * through ElfFile with its sections, symbol table and expression table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.Core.Getopt;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Sections;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// The rules of the assembler (046 through 008's Runner, body NY4B105A): expressions, directives,
    /// their error messages, and the object it writes read back by 006's ELF reader.
    /// </summary>
    public class AssemblerRulesTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own folder, named with
        /// a fresh GUID, and no files are shared between tests.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "asmrules-" + Guid.NewGuid().ToString("N"));

        public AssemblerRulesTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private string Write(string name, string text)
        {
            var path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// The source path always comes last, after the fixed options and any extras. The result is
        /// the Runner's return code, which these tests expect to be 0 on success and -2 when errors
        /// were reported.
        /// </summary>
        private int Assemble(string src, LineWriter mw, params string[] options)
        {
            var args = new List<string> { "-p", "NY4B105A", "--human-read-error" };
            args.AddRange(options);
            args.Add(src);
            return new Quaneno.Assembly.Cmd.Runner(mw).Run(args.ToArray());
        }

        /// <summary>
        /// Worked values under the grammar noted below: "0x0F&amp;0x3C|1" is (0x0F &amp; 0x3C) | 1
        /// = 12 | 1 = 13, and "4|1&amp;1" is (4|1) &amp; 1 = 1, where C# would give 5. Integer
        /// division and remainder make 17%5+20/3 = 2 + 6 = 8, and 1Fh+0b11 is 31 + 3 = 34.
        /// </summary>
        [Theory]
        [InlineData("3*4+2", 14)]
        [InlineData("(3+1)*4", 16)]
        [InlineData("10-2-3", 5)]
        [InlineData("17%5+20/3", 8)]
        [InlineData("0x0F&0x3C|1", 13)]
        [InlineData("1<<3>>1", 4)]
        [InlineData("~0&0x0F", 15)]
        [InlineData("0b101^3", 6)]
        [InlineData("-2+7", 5)]
        [InlineData("1Fh+0b11", 34)]
        // The bit operators share one level above + and -, left to right (the shipped grammar).
        [InlineData("4|1&1", 1)]
        [InlineData("2+3&1", 3)]
        [InlineData("low 0x1234", 0x34)]
        [InlineData("mid 0x1234", 0x12)]
        [InlineData("3==3", 1)]
        [InlineData("2>3||1", 1)]
        public void EvaluatesExpressionsOfEqu(string expression, int value)
        {
            var src = Write("e.asm", "X\tEQU\t" + expression + "\n");
            var mw = new LineWriter();

            Assert.True(Assemble(src, mw, "-l", "-o", Path.Combine(dir, "e.o")) == 0, string.Join("\n", mw.Lines));

            // The -l option makes the Runner write the listing beside the source with the .lst
            // extension. The line for the EQU ends with ";X = " followed by the value.
            Assert.Contains(File.ReadAllLines(Path.ChangeExtension(src, ".lst")), l => l.EndsWith(";X = " + value));
        }

        [Fact]
        public void DirectivesIncludeDefineConditionalsMacroOrgAndDw()
        {
            Write("k.inc", "K\tEQU\t9\n");
            var src = Write("d.asm",
                "\tinclude\t\"k.inc\"\n#define\tTWO\t2\nN\tEQU\tK+TWO\n" +
                "\tIF\tN > 10\n\tMVLA\t1\n\tELSE\n\tMVLA\t2\n\tENDIF\n" +
                "\tIFDEF\tTWO\n\tMVLA\t3\n\tENDIF\n\tIFNDEF\tTWO\n\tMVLA\t4\n\tENDIF\n" +
                "ld\tMACRO\tv\n\tMVLA\tv\n\tMVLA\tv+1\n\tENDM\n" +
                "\tORG\t0x20\nhere:\n\tld\t5\n\tDW\t0x123, N\n\tJMP\there\n");
            var mw = new LineWriter();

            Assert.True(Assemble(src, mw, "-l", "-o", Path.Combine(dir, "d.o")) == 0, string.Join("\n", mw.Lines));

            // From each listing line that has them, keeps the leading address and the 4-character
            // words after it. A word may show r in place of hex digits.
            var code = File.ReadAllLines(Path.ChangeExtension(src, ".lst"))
                .Select(l => Regex.Match(l, @"^ +([0-9A-F]{4}(?: [0-9A-Fr]{4})*) +\d+-"))
                .Where(m => m.Success)
                .Select(m => m.Groups[1].Value)
                .ToList();
            // Traced: N is 9 + 2 = 11, so IF keeps MVLA 1 (0011 at 0000), IFDEF keeps MVLA 3 at
            // 0001, and IFNDEF drops MVLA 4. The macro definition emits nothing. After ORG, the
            // label line shows only 0020. ld 5 gives MVLA 5 and MVLA 6 at 0x20 and 0x21. DW puts
            // 0123 and 000B (N) at 0x22, and JMP here at 0x24 shows 02rr.
            Assert.Equal(new[] { "0000 0011", "0001 0013", "0020", "0020 0015", "0021 0016", "0022 0123 000B", "0024 02rr" }, code);
        }

        [Theory]
        [InlineData("A\tEQU\t1\nA\tEQU\t2\n", "E00058 bad.asm:1:", "E00058 bad.asm:2:")]
        [InlineData("lab:\nlab:\n", "E11005 bad.asm:2:")]
        [InlineData("\tORG\n", "E11227 bad.asm:1:")]
        [InlineData("\tMVLA\t1\n\tDW\n", "E11228 bad.asm:2:")]
        [InlineData("\tMVLA\t(1\n", "E00043 bad.asm:1:")]
        [InlineData("\tNOP\t3\n", "E11236 bad.asm:1:")]
        [InlineData("\tMVLA\t1/0\n", "E00020 bad.asm:1:")]
        [InlineData("\t#error \"boom\"\n", "E00047 bad.asm:1: boom")]
        [InlineData("\tinclude\t\"nofile.inc\"\n", "E10004 bad.asm:1:")]
        [InlineData("\tENDIF\n", "E00075 bad.asm:1:")]
        [InlineData("\tENDM\n", "E00022 bad.asm:1:")]
        [InlineData("\tIF\t1\n\tMVLA\t1\n\tEND\n", "E11016 bad.asm:1:")]
        // An if left open in an included file ends with that file; the main file goes on.
        [InlineData("\tinclude\t\"open.inc\"\n\tMVLA\tnowhere\n", "E11016 open.inc:1:", "E11007 bad.asm:2:")]
        public void ReportsDirectiveErrorsAtTheirLines(string source, params string[] expected)
        {
            // This file is written for every case, but only the last source includes it. Its IF 0
            // is never closed by an ENDIF.
            Write("open.inc", "\tIF\t0\n");
            var src = Write("bad.asm", source);
            var mw = new LineWriter();

            int rc = Assemble(src, mw);

            Assert.Equal(-2, rc);
            foreach (var e in expected)
            {
                // The first seven characters are the code plus the space after it, so a message
                // must start with that code. The rest, such as "bad.asm:1: boom", only has to
                // appear somewhere in the same message.
                var code = e.Substring(0, 7);
                var where = e.Substring(7);
                Assert.True(mw.Lines.Any(l => l.StartsWith(code) && l.Contains(where)), e + " not in:\n" + string.Join("\n", mw.Lines));
            }
        }

        [Fact]
        public void ObjectReadBackHoldsSectionsSymbolsAndRelocations()
        {
            var src = Write("o.asm", "\tEXTERN\tfar\nGLOB\tEQU\t7\nstart:\n\tMVLA\t5\nloop:\n\tJMP\tloop\n\tJMP\tfar\n\tORG\t0x40\ntail:\n\tNOP\n");
            var obj = Path.Combine(dir, "o.o");
            var mw = new LineWriter();
            Assert.True(Assemble(src, mw, "-o", obj) == 0, string.Join("\n", mw.Lines));

            var elf = new ElfFile(obj);

            var text = elf.GetSection(".text").Single();
            var abs = elf.GetSection("abs_code").Single();
            var textBytes = text.GetBytes();
            // MVLA 5, JMP loop and JMP far make three two-byte words in .text. The NOP after ORG
            // goes into its own abs_code section.
            Assert.Equal(6, textBytes.Length);
            Assert.Equal(0x15, BitConverter.ToUInt16(textBytes, 0)); // MVLA 5
            Assert.Equal(0x80, abs.Header.Addr); // ORG 0x40, two bytes a word
            Assert.Equal(2, abs.GetBytes().Length);

            var start = elf.Symtab.Find("start");
            var loop = elf.Symtab.Find("loop");
            var tail = elf.Symtab.Find("tail");
            // Symbol values are byte offsets inside their section: loop comes after the one-word
            // MVLA, so its value is 2, and tail starts abs_code at 0.
            Assert.Equal(new[] { text.SectIndex, 0 }, new[] { start.Shndx, start.Value });
            Assert.Equal(new[] { text.SectIndex, 2 }, new[] { loop.Shndx, loop.Value });
            Assert.Equal(new[] { abs.SectIndex, 0 }, new[] { tail.Shndx, tail.Value });
            Assert.Equal(SymbolBind.STB_GLOBAL, elf.Symtab.Find("far").Bind);
            // The EQU name GLOB is found as glob: an absolute symbol with value 7.
            Assert.Equal(new[] { (int)SpecialSectionIndexes.Abs, 7 }, new[] { elf.Symtab.Find("glob").Shndx, elf.Symtab.Find("glob").Value });

            var rel = (NyRelSection)elf.GetSection(".nyrel.text").Single();
            // Relocations sit at bytes 2 and 4, the two JMP words, while MVLA 5 at byte 0 has
            // none.
            Assert.Equal(new[] { 2, 4 }, rel.Select(r => r.Offset).ToArray());
        }

        [Fact]
        public void ExternListDeclaresTheNamesAfterOneDeclaredBefore()
        {
            // far is declared alone first, so the second EXTERN lists an already declared name
            // before near. near must still become a global symbol.
            var src = Write("x.asm", "\tEXTERN\tfar\n\tEXTERN\tfar, near\n\tJMP\tfar\n\tJMP\tnear\n");
            var obj = Path.Combine(dir, "x.o");
            var mw = new LineWriter();

            Assert.True(Assemble(src, mw, "-o", obj) == 0, string.Join("\n", mw.Lines));

            Assert.Equal(SymbolBind.STB_GLOBAL, new ElfFile(obj).Symtab.Find("near").Bind);
        }

        [Fact]
        public void ConstantOfAMacroParameterRelocatesAgainstTheArgument()
        {
            var src = Write("m.asm", "mk\tMACRO\tv\nY\tEQU\tv+1\n\tENDM\nstart:\n\tNOP\n\tmk\tstart\n\tJMP\tY\n");
            var obj = Path.Combine(dir, "m.o");
            var mw = new LineWriter();
            Assert.True(Assemble(src, mw, "-o", obj) == 0, string.Join("\n", mw.Lines));

            var elf = new ElfFile(obj);
            // The macro's EQU expands to Y = start + 1. JMP Y's relocation points by offset into
            // the expression table, and printing that expression through SymbolNames gives the
            // text asserted below.
            var exprs = (ExprTable)elf.GetSectionByType(ElfSectionType.ExprTable).Single();
            var rel = ((NyRelSection)elf.GetSection(".nyrel.text").Single()).Single();

            Assert.Equal("((start + 0x1) & 0xff)", exprs.GetExprByOffset(rel.InfoExprOffset).GetText(new SymbolNames(elf)));
        }

        /// <summary>
        /// Lets an expression print its symbols: GetSymbolValue reads a symbol table entry by
        /// index, and GetSymbolName looks up that entry's Name offset in the string table.
        /// </summary>
        private class SymbolNames : IExprSymbolFinder
        {
            private readonly ElfFile elf;

            public SymbolNames(ElfFile elf)
            {
                this.elf = elf;
            }

            public int GetSymbolValue(int symIndex) => elf.Symtab[symIndex].Value;

            public string GetSymbolName(int symIndex) => elf.Strtab[elf.Symtab[symIndex].Name];
        }
    }
}
