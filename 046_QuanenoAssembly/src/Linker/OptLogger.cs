/*
 * Two optimizer loggers implement IOptimizeLogger: one writes numbered dump files next to the
 * output path, and the other discards everything. In the file logger, CreateNewLog must run before
 * Print or DumpICode because it opens the writer they use. Each call to it closes the previous
 * file, which appends the insert and delete totals, and then opens <outFilePath>.icodeNN.txt with
 * the next serial. Close may be called repeatedly, since it does nothing once the writer is
 * released.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Quaneno.Assembly.Linker
{
    class UserProjectOptimizeLogger : IOptimizeLogger
    {
        private readonly string outFilePath;
        private int serial_number;
        private StreamWriter writer;

        public UserProjectOptimizeLogger(string outFilePath)
        {
            this.outFilePath = outFilePath;
        }

        public int DeleteCount { get; set; }
        public int InsertCount { get; set; }

        public void Cleanup()
        {
            // Matches the numbered dumps, e.g. out.hex.icode01.txt; an empty directory part means
            // the current directory.
            string pattern = string.Format("{0}.icode*.txt", Path.GetFileName(outFilePath));
            string workDir = Path.GetDirectoryName(outFilePath);
            if (workDir.Length == 0)
            {
                workDir = ".";
            }
            foreach (var filename in Directory.EnumerateFiles(workDir, pattern))
            {
                File.Delete(filename);
            }
        }

        public void Close()
        {
            if (this.writer != null)
            {
                // The counters hold bytes and are halved for the word totals; the closing block
                // sets Emacs file-local variables.
                writer.WriteLine("; insert {0} word, delete {1} word",
                    this.InsertCount / 2, this.DeleteCount / 2);
                writer.WriteLine();
                writer.WriteLine("; Local Variables:");
                writer.WriteLine("; mode: asm");
                writer.WriteLine("; eval: (auto-revert-mode)");
                writer.WriteLine("; End:");
                this.writer.Dispose();
                this.writer = null;
            }
        }

        public void DumpICode(LinkedList<IntermediateCode> iCodeList)
        {
            writer.WriteLine(IntermediateCodeUtil.DebugDumpICode(iCodeList));
        }

        public void CreateNewLog()
        {
            ++this.serial_number;
            // D2 pads the serial to two digits, e.g. the third log becomes
            // <outFilePath>.icode03.txt.
            string filename = string.Format("{0}.icode{1:D2}.txt", this.outFilePath, this.serial_number);
            this.Close();
            this.writer = new StreamWriter(filename);
            writer.WriteLine("; intermediate code dump from optimizer");
        }

        public void Print(int level, string fmt, params object[] objs)
        {
            // The level sets how many semicolons prefix the line, e.g. level 2 gives ';; '; a
            // level of 0 or less writes the text bare.
            if (level > 0)
            {
                writer.Write(new string(';', level) + " ");
            }
            writer.WriteLine(fmt, objs);
        }

        public TextWriter Create(string name, out string maybeFilename)
        {
            // Uses the current serial, so the side file is named after the log opened most
            // recently; the caller owns the returned writer and disposes it.
            string filename = string.Format("{0}.icode{1:D2}.{2}", this.outFilePath, serial_number, name);
            maybeFilename = filename;
            return new StreamWriter(filename);
        }
    }

    class NullOptimizeLogger : IOptimizeLogger
    {
        public int DeleteCount { get; set; }
        public int InsertCount { get; set; }
        public void Cleanup() { }
        public void Close() { }
        public void DumpICode(LinkedList<IntermediateCode> iCodeList) { }
        public void CreateNewLog() { }
        public void Print(int level, string fmt, params object[] objs) { }
        /// <summary>
        /// Returns an in-memory writer and no file name, so callers can write without checking and
        /// the text is simply dropped.
        /// </summary>
        public TextWriter Create(string name, out string maybeFilename)
        {
            maybeFilename = null;
            return new StringWriter();
        }
    }
}
