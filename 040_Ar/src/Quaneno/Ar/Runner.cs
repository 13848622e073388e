/*
 * Drives one archiver run: it parses arguments into CommandLineModel, handles help or version,
 * validates the model, then builds an ArFile with one ArSubFile per input and writes it to the
 * output path. Returns 0 on success and -1 on a parse or validation failure.
 */
using System.IO;
using Quaneno.Assembly;
using Quaneno.Assembly.Files;
using Quaneno.Core.Getopt;

namespace Quaneno.Ar
{
  public class Runner
    {
        private readonly IMessageWriter _mw;

        public Runner(IMessageWriter mw)
        {
            this._mw = mw;
        }

        public int Run(string[] args)
        {
            CommandLineModel cmdModel = new CommandLineModel();
            CommandLineReader reader = new CommandLineReader(typeof(CommandLineModel));
            IMessageWriter output = new ConsoleMessageWriter();

            if (!reader.Getopt(output, cmdModel, args))
                return -1;

            // Help is checked before version and before validation, so "-h" alone returns 0 with
            // no files given.
            if (cmdModel.ShowHelp)
            {
                CommandLineUtil.PrintHelp(output, reader);
                return 0;
            }

            if (cmdModel.ShowVersion)
            {
                CommandLineUtil.PrintVersion(output);
                return (int)ErrorCode.Success;
            }

            if (!CommandLineUtil.SetDepandentData(output, cmdModel))
                return -1;

            return (int)Execute(cmdModel);
        }

        ErrorCode Execute(CommandLineModel cmdModel)
        {
            ArFile ar = new ArFile();

            // Sub-files are added in the command-line order of the inputs.
            foreach (string filePath in cmdModel.InputFileList)
            {
                ar.SubFiles.Add(new ArSubFile(filePath));
            }

            // 要輸出到的檔案的資料夾，不存在就建一個
            string dirPath = Path.GetDirectoryName(cmdModel.OutputFileName);
            // For a bare name such as lib.a, GetDirectoryName gives an empty string, so no folder
            // is created.
            if (!string.IsNullOrEmpty(dirPath) && !Directory.Exists(dirPath))
                Directory.CreateDirectory(dirPath);

            // 輸出檔案
            ArFileWriter.Write(ar, cmdModel.OutputFileName);
            return ErrorCode.Success;
        }

    }
}
