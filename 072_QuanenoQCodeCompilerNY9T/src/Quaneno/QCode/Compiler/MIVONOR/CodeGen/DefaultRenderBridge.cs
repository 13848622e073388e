/*
 * Writes assembly source text to a StreamWriter that the caller supplies. Commands are upper-cased
 * and tab-aligned, aliases become EQU lines, labels get a trailing colon, and comments become ';'
 * lines. Each public IRenderBridge method builds one text line and passes it to one of three
 * formatters: outputText indents the line and aligns operands, outputTextRaw indents only when a
 * ';' is present, and outputNonIndent keeps text at column zero. IncludeResource can also extract
 * an embedded resource to disk before including it, and it records each written path in
 * GeneratedResources. The writer is never closed here, and only outputTextRaw flushes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.NY9T.CodeGen
{
    internal class DefaultRenderBridge : IRenderBridge
    {
        private BuildEnvironment context;
        private System.IO.StreamWriter output;
        private string workDir = "";
        /// <summary>
        /// Copied from the build context. When true, IncludeResource extracts the resource to disk;
        /// when false, it only emits an include for the path it was given.
        /// </summary>
        private bool genRes = true;
        /// <summary>
        /// Full paths of the resource files written by IncludeResource, in call order, exposed
        /// through GeneratedResources.
        /// </summary>
        private List<string> resources = new List<string>();

        public DefaultRenderBridge(BuildEnvironment context, StreamWriter output)
        {
            this.output = output;
            this.context = context;
            this.workDir = context.TargetDirectory;
            this.genRes = context.GenerateResources;
        }

        public List<string> GeneratedResources { get { return resources; } }

        /// <summary>
        /// Directives go through outputTextRaw, so they are neither upper-cased nor column-aligned;
        /// a ';' in the text splits off a trailing comment.
        /// </summary>
        public void OutputDirective(string directive)
        {
            outputTextRaw(directive);
        }

        #region IRenderBridge interface

        public void IncludeFile(string path)
        {
            OutputDirective("#include \"" + path + "\"");
        }

        public void IncludeData(string path)
        {
            OutputDirective("#includata \"" + path + "\"");
        }

        public void IncludeResource(string id, string path)
        {
            if (this.genRes)
            {
                string fullpath = "";
                if (System.IO.Path.IsPathRooted(path))
                {
                    fullpath = path;
                }
                else
                {
                    // A relative path is joined to the target directory with the platform
                    // separator, so 'out' and 'a.inc' give 'out', the separator, then 'a.inc'.
                    fullpath = context.TargetDirectory + System.IO.Path.DirectorySeparatorChar + path;
                }

                //remove existing file if it is there
                if (System.IO.File.Exists(fullpath))
                    System.IO.File.Delete(fullpath);


                // The resource is looked up by id. A byte array is written verbatim and pulled in
                // as data with #includata; any other object is written as text through a
                // StreamWriter and pulled in as source with #include.
                var resObj = Properties.Resources.ResourceManager.GetObject(id);
                if (resObj is byte[])
                {
                    var fs = new System.IO.FileStream(fullpath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                    byte[] bin = (byte[])resObj;
                    fs.Write(bin, 0, bin.Length);
                    fs.Close();
                    OutputDirective("#includata \"" + fullpath + "\"");
                }
                else
                {
                    var fs = new System.IO.FileStream(fullpath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                    var src = new System.IO.StreamWriter(fs);
                    src.Write(resObj);
                    src.Close();
                    fs.Close();
                    OutputDirective("#include \"" + fullpath + "\"");
                }

                // Paths are added only on this branch, so GeneratedResources stays empty when
                // resource generation is off.
                resources.Add(fullpath);
            }
            else
            {
                // Without generation the path is emitted unchanged. The listed extensions, matched
                // case-insensitively, choose #includata, and every other path gets #include.
                if (path.ToLower().EndsWith(".v5x", StringComparison.OrdinalIgnoreCase) || path.EndsWith(".v4x", StringComparison.OrdinalIgnoreCase) || path.EndsWith(".v7x", StringComparison.OrdinalIgnoreCase) || path.EndsWith(".t9x", StringComparison.OrdinalIgnoreCase) || path.EndsWith(".bin", StringComparison.OrdinalIgnoreCase))
                    OutputDirective("#includata \"" + path + "\"");
                else
                    OutputDirective("#include \"" + path + "\"");
            }

        }

        /// <summary>
        /// Emits 'KEY&lt;tab&gt;EQU&lt;tab&gt;VALUE' with the key upper-cased, so ('speed', 16)
        /// becomes 'SPEED\tEQU\t0x10'. The line is written directly, so no indentation is added.
        /// </summary>
        public void OutputAlias(string key, object value)
        {
            output.WriteLine(key.ToUpperInvariant() + "\t" + "EQU" + "\t" + convertParams(value));
        }

        public void OutputAlias(string key, object value, string comment)
        {
            output.WriteLine(key.ToUpperInvariant() + "\t" + "EQU" + "\t" + convertParams(value) + "\t; " + comment);
        }

        public void OutputCommand(string name)
        {
            outputText(name.ToUpperInvariant());
        }

        /// <summary>
        /// The mnemonic is upper-cased and the parameters are joined by convertParams, so ('mov',
        /// 'a', 5) gives 'MOV A,0x5'. outputText then aligns it as '\tMOV\t\t\tA,0x5'.
        /// </summary>
        public void OutputCommand(string name, params object[] param)
        {
            outputText(name.ToUpperInvariant() + " " + convertParams(param));
        }

        /// <summary>
        /// The comment argument comes first. It is appended after a tab and ';', and outputText
        /// then splits it off again at the first ';' and places it after the operands.
        /// </summary>
        public void OutputCommandWithComment(string comment, string name)
        {
            outputText(name.ToUpperInvariant() + "\t" + "; " + comment);
        }

        public void OutputCommandWithComment(string comment, string name, params object[] param)
        {
            outputText(name.ToUpperInvariant() + " " + convertParams(param) + "\t" + "; " + comment);
        }

        /// <summary>
        /// Labels are trimmed, upper-cased and written at column zero with a trailing colon, so '
        /// loop ' becomes 'LOOP:'.
        /// </summary>
        public void OutputLabel(string label)
        {
            output.WriteLine(label.Trim().ToUpperInvariant() + ":");
        }

        /// <summary>
        /// Each '\n'-separated piece becomes its own '; ' line at column zero. A '\r' left at the
        /// end of a piece is removed by the Trim in outputNonIndent.
        /// </summary>
        public void OutputComment(string comment)
        {
            if (comment.IndexOf('\n') != -1)
            {
                string[] comments = comment.Split('\n');
                foreach (string line in comments)
                    outputNonIndent("; " + line);
            }
            else
                outputNonIndent("; " + comment);
        }

        /// <summary>
        /// Writes a blank line, a rule line, the comment lines and a closing rule; for a one-line
        /// comment that makes four lines.
        /// </summary>
        public void OutputBlockComment(string comment)
        {
            OutputBlankLine();
            outputNonIndent("; -------------------------------------------------------------");
            if (comment.IndexOf('\n') != -1)
            {
                string[] comments = comment.Split('\n');
                foreach (string line in comments)
                    outputNonIndent("; " + line);
            }
            else
                outputNonIndent("; " + comment);
            outputNonIndent("; -------------------------------------------------------------");
        }

        public void OutputBlankLine()
        {
            output.WriteLine();
        }

        /// <summary>
        /// Writes the text verbatim with no formatting. Null or empty input writes nothing, not
        /// even a blank line.
        /// </summary>
        public void Output(string command)
        {
            if (!string.IsNullOrEmpty(command))
                output.WriteLine(command);
        }

        #endregion IRenderBridge interface

        #region IRenderBridge Utility Method

        /// <summary>
        /// Matches runs of spaces and tabs so outputNonIndent can collapse each run into a single
        /// tab.
        /// </summary>
        private static Regex stripSpace = new Regex(@"[\t ]+");

        /// <summary>
        /// Splits off everything from the first ';' as a comment, then re-emits the remaining words
        /// after a leading tab, separated by single tabs. The gap after the first word depends on
        /// its length: three tabs under 4 characters, two tabs for 4 to 7, one tab for 8 or more,
        /// which lines the operands up at one tab stop. For example, 'mov a, 5 ; set' becomes
        /// '\tmov\t\t\ta,\t5\t; set'.
        /// </summary>
        private void outputText(string t)
        {
            string str = t.Trim();
            string comment = "";

            if (str.LastIndexOf(';') != -1)
            {
                int i = str.IndexOf(';');
                comment = str.Substring(i);
                str = str.Substring(0, i);
            }

            str = str.Trim();

            // Input that is empty after trimming, with no comment, gives a blank line; a comment
            // alone is written indented by one tab.
            if (string.IsNullOrEmpty(str) && string.IsNullOrEmpty(comment))
            {
                output.WriteLine(); return;
            }

            if (string.IsNullOrEmpty(str))
            {
                output.WriteLine("\t" + comment); return;
            }

            string[] parts = str.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

            StringBuilder sb = new StringBuilder();
            sb.Append("\t");
            sb.Append(parts[0]);

            // Tabs are added only when operands follow, so a lone mnemonic gets no trailing gap.
            if (parts[0].Length < 4 && parts.Length > 1)
                sb.Append("\t\t\t");
            else if (parts[0].Length >= 4 && parts[0].Length < 8 && parts.Length > 1)
                sb.Append("\t\t");
            else if (parts[0].Length >= 8 && parts.Length > 1)
                sb.Append("\t");

            for (int i = 1; i < parts.Length; i++)
            {
                if (i == parts.Length - 1)
                    sb.Append(parts[i]);
                else
                    sb.Append(parts[i] + "\t");
            }

            if (!string.IsNullOrEmpty(comment))
                sb.Append("\t" + comment);

            //output
            output.WriteLine(sb.ToString());
        }

        /// <summary>
        /// A line without ';' is written trimmed and unindented, and this is the only place the
        /// writer is flushed. With a ';', the part before it is indented by a tab and the first
        /// comment piece follows '\t; '. Later ';' separators are dropped and the remaining pieces
        /// are appended untrimmed, so 'a;b;c' gives '\ta\t; bc'.
        /// </summary>
        public void outputTextRaw(string t)
        {
            string str = t.Trim();

            //find out if there is a ;
            if (str.LastIndexOf(';') == -1)
            {
                output.WriteLine(str);
                output.Flush();
                return;
            }

            string[] parts = str.Split(';');
            StringBuilder sb = new StringBuilder();
            sb.Append("\t");
            sb.Append(parts[0].Trim());
            sb.Append("\t; ");
            sb.Append(parts[1].Trim());
            for (int i = 2; i < parts.Length; i++)
                sb.Append(parts[i]);

            output.WriteLine(sb.ToString());
        }

        /// <summary>
        /// Writes at column zero. Without a ';', every run of spaces or tabs becomes one tab.
        /// Otherwise the code before the first ';' is tab-normalised and followed by '\t; ', or the
        /// line starts with '; ' when there is no code. The comment text is left as it is, and
        /// later ';' separators are dropped as in outputTextRaw.
        /// </summary>
        public void outputNonIndent(string t)
        {
            string str = t.Trim();

            //find out if there is a ;
            if (str.LastIndexOf(';') == -1)
            {
                output.WriteLine(stripSpace.Replace(str, "\t"));
                return;
            }

            // The prefix test is case-sensitive and runs only once a ';' has been found.
            if (str.Trim().StartsWith("list")) // if the string is a list directive, dont use the ; for comments...
            {
                output.WriteLine(str.Trim());
                return;
            }

            string[] parts = str.Split(';');
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(parts[0].Trim()))
            {
                sb.Append(stripSpace.Replace(parts[0].Trim(), "\t"));
                sb.Append("\t; ");
            }
            else
                sb.Append("; ");

            sb.Append(parts[1].Trim());
            for (int i = 2; i < parts.Length; i++)
                sb.Append(parts[i]);

            output.WriteLine(sb.ToString());
        }

        /// <summary>
        /// Formats as upper-case hex with a 0x prefix, so 255 gives '0xFF'.
        /// </summary>
        private string convertNumber(int i)
        {
            return "0x" + i.ToString("X");
        }

        /// <summary>
        /// Maps PortA through PortF to 0 through 5; any other value gives 6.
        /// </summary>
        private int convertPort(Quaneno.Core.MicronPort p)
        {
            switch (p)
            {
                case Quaneno.Core.MicronPort.PortA:
                    return 0;

                case Quaneno.Core.MicronPort.PortB:
                    return 1;

                case Quaneno.Core.MicronPort.PortC:
                    return 2;

                case Quaneno.Core.MicronPort.PortD:
                    return 3;

                case Quaneno.Core.MicronPort.PortE:
                    return 4;

                case Quaneno.Core.MicronPort.PortF:
                    return 5;

                default:
                    return 6;
            }
        }

        /// <summary>
        /// Joins the values with commas. Strings are upper-cased, ints become 0x-prefixed
        /// upper-case hex, and other values use ToString upper-cased. Each item is prefixed with
        /// ',', and Substring(1) drops the first one, so ('r1', 10, 'x') gives 'R1,0xA,X'. A
        /// negative int prints in two's-complement form, so -1 gives 0xFFFFFFFF.
        /// </summary>
        private string convertParams(params object[] param)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < param.Length; i++)
            {
                if (param[i] is string)
                {
                    sb.Append("," + ((string)param[i]).ToUpperInvariant());
                    continue;
                }
                if (param[i] is int)
                {
                    sb.Append(",0x" + ((int)param[i]).ToString("X"));
                    continue;
                }

                sb.Append("," + param[i].ToString().ToUpperInvariant());
            }

            return sb.ToString().Substring(1);
        }

        #endregion IRenderBridge Utility Method
    }
}
