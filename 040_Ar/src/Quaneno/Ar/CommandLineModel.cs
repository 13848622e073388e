/*
 * Holds the parsed command-line options. Flags are set through the CmdArg attributes, and each
 * positional argument goes through AddDefaultOption: the first becomes the output file and the
 * rest become inputs.
 */
using System.Collections.Generic;
using Quaneno.Assembly;
using Quaneno.Core.Getopt;

namespace Quaneno.Ar
{
    class CommandLineModel : ICLIModelSupportDefaultOption
    {
        public string OutputFileName;
        [CmdArg("--help"), CmdArg("-h"), CmdHelp("print this help message.")]
        public bool ShowHelp;
        [CmdArg("--version"), CmdArg("-v"), CmdHelp("show tool version")]
        public bool ShowVersion;
        public List<string> InputFileList = new List<string>();

        #region ICLIModelSupportDefaultOption 成員

        /// <summary>
        /// Always returns true, so no positional argument is rejected; for "out.a x.o y.o",
        /// OutputFileName is out.a and InputFileList is x.o, y.o.
        /// </summary>
        public bool AddDefaultOption(string value)
        {
            if (this.OutputFileName == null)
            {
                this.OutputFileName = value;
                return true;
            }

            this.InputFileList.Add(value);
            return true;
        }

        #endregion ICLIModelSupportDefaultOption 成員
    }
}
