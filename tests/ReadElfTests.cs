/*
 * Each test builds a small ELF object with the ELF writer, saves it to a temporary .o file, and
 * then inspects it. Most tests run the readelf program's Main through ConsoleRun, which captures
 * what it prints, and then match that text. One test instead loads the saved file again with
 * ElfFile and checks a note's raw bytes. UdataDie adds a DWARF entry whose byte size is
 * ULEB128-encoded. ConsoleRun replaces Console.Out, so the class joins the xUnit "Console"
 * collection, which keeps it from running in parallel with other members of that collection.
 */
using System;
using System.IO;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Core;
using Quaneno.ElfFormat.DwarfFormat;
using Quaneno.ElfFormat.Sections;
using Quaneno.ElfFormat.Sections.Note;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// The ELF reader (readelf) as its Main runs it, on an object written by the ELF writer of 006.
    /// </summary>
    [Collection("Console")]
    public class ReadElfTests
    {
        [Fact]
        public void MainPrintsFileHeaderAndSymbolsOfAnObject()
        {
            // A random file name keeps the objects of different tests apart.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".o");
            var file = new ElfFile();
            var section = new TextSection("resource", true);
            file.Add(section);
            section.AddData(new byte[] { 1, 2, 3, 4 });
            // Shndx ties the symbol to the text section just added.
            file.Symtab.Add("lbl", new SymbolEntry
            {
                Shndx = section.SectIndex,
                Type = ElfSymbolType.STT_OBJECT,
                Bind = SymbolBind.STB_GLOBAL
            });
            file.Save(path);

            string output = ConsoleRun.Main("readelf", "Quaneno.ReadElf.Program", "-h", "-s", path);

            Assert.Contains("ELF Header:", output);
            Assert.Contains("ET_REL", output);
            // The type and bind columns come first, then a numeric column, then the symbol's name.
            Assert.Matches(@"OBJECT +GLOBAL +\d+ lbl", output);
        }

        [Fact]
        public void MainPrintsDebugInfoAttributesAfterAnUdataValue()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".o");
            var file = new ElfFile();
            var info = new DebugInfo();
            var abbrev = new DebugAbbrev();
            file.Add(info);
            file.Add(abbrev);
            // The info section takes each DIE's abbreviation from the linked abbrev table.
            info.DebugAbbrev = abbrev;
            info.AddCompilationUnit(new CompilationUnit());
            info.Add(new UdataDie());
            file.Save(path);

            string output = ConsoleRun.Main("readelf", "Quaneno.ReadElf.Program", "-w", path);

            // 0x12c is 300, decoded from AC 02: 0xAC & 0x7F = 44, plus 0x02 << 7 = 256.
            Assert.Matches(@"byte_size +: 0x12c", output);
            // The name is found only if readelf skipped exactly the two udata bytes.
            Assert.Matches(@"name +: wide", output);
        }

        [Fact]
        public void MainPrintsTheHeadersForTheShortHeadersOption()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".o");
            var file = new ElfFile();
            file.Add(new TextSection("resource", true));
            file.Save(path);

            // As in GNU readelf, -e prints the file, program and section headers, and a
            // relocatable object has no program headers.
            string output = ConsoleRun.Main("readelf", "Quaneno.ReadElf.Program", "-e", path);

            Assert.Contains("ELF Header:", output);
            Assert.Contains("There are no program headers in this file.", output);
            Assert.Contains("resource", output);
        }

        [Fact]
        public void NoteOfAnUnknownTypeKeepsItsTypeCodeWhenSavedAgain()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".o");
            var file = new ElfFile();
            var note = new NoteSection();
            file.Add(note);
            note.Add(new StringNoteItem { Name = "vendor", Description = "x", Type = 7 });
            file.Save(path);

            byte[] again = ((NoteSection)new ElfFile(path).GetSection(SectionName.Note)[0]).GetBytes();

            // An ELF note starts with namesz, descsz and type as 4-byte words, so the type sits at
            // offset 8.
            Assert.Equal(7, BitConverter.ToInt32(again, 8));
        }

        /// <summary>
        /// A base type whose byte size is written as ULEB128 (300 = AC 02), then its name.
        /// </summary>
        private class UdataDie : DieWriter
        {
            public override AbbrevItem CreateAbbrevItem()
            {
                var item = new AbbrevItem { Tag = DwarfTag.DW_TAG_base_type };
                item.Add(DwarfAttrName.DW_AT_byte_size, DwarfForm.udata);
                item.Add(DwarfAttrName.DW_AT_name, DwarfForm.String);
                return item;
            }

            protected override int GetDataLength()
            {
                // 2 ULEB128 bytes plus "wide" and its terminating zero byte, as DW_FORM_string is
                // null-terminated.
                return 2 + 5;
            }

            protected override void WriteData(BinaryWriter writer)
            {
                // 300 in ULEB128: the low 7 bits (44) with the continuation bit set give 0xAC, and
                // the remaining 2 follows.
                writer.Write(new byte[] { 0xAC, 0x02 });
                WriteString(writer, "wide");
            }
        }
    }

    /// <summary>
    /// Runs a start's Main (internal in its exe) and returns what it printed and its exit code.
    /// </summary>
    static class ConsoleRun
    {
        /// <summary>
        /// Holds Main's return value: the exit code for an int Main, null for a void one.
        /// </summary>
        public static object LastResult;

        public static string Main(string assembly, string type, params string[] args)
        {
            // NonPublic is included because Main may be internal, and GetType(..., true) throws
            // when the type is missing.
            var main = System.Reflection.Assembly.Load(assembly).GetType(type, true).GetMethod("Main",
                System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            TextWriter saved = Console.Out;
            var sw = new StringWriter();
            Console.SetOut(sw);
            try
            {
                // The args array is wrapped as a single element so it binds to Main's string[]
                // parameter.
                LastResult = main.Invoke(null, new object[] { args });
            }
            finally
            {
                // Restored in finally so that a throwing Main does not leave later tests writing
                // into this StringWriter.
                Console.SetOut(saved);
            }
            return sw.ToString();
        }
    }
}
