/*
 * Compiles a demo QC source into a plain binary by running the QCode compiler tool. Build requires
 * QLoad at version 2.20 or later and QCode at 6.60 or later, and throws a message-service error
 * before compiling if either is missing or older. Compiler progress is passed on through
 * ProgressChange. After the tool exits, an oversize report or a missing binary or debug file
 * raises an error. The output paths stay in properties so ClearFiles can delete them.
 */
using System;
using System.IO;

using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Tools.QCode;
using Quaneno.Util;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Util.BinFile
{
    internal class NX13FSBinFileGenerater : IBinFileGenerator
    {
        public event Action<int> ProgressChange;

        public void Build(string source)
        {
            // This directory is removed in the finally block on both success and failure.
            string clearDirectory = TempFileManager.CreateTempDirectory();
            try
            {
                IToolInfo tool;
                ToolInfoManager.TryGetInfo(ToolId.QLoad, out tool);
                if (tool == null || tool.Version.CompareTo(2, 20) < 0)
                {
                    throw new Exception(MessageService.GetMessage("M0034"));
                }
                ToolInfoManager.TryGetInfo(ToolId.QCode, out tool);
                if (tool == null || tool.Version.CompareTo(6, 60) < 0)
                {
                    throw new Exception(MessageService.GetMessage("M0015"));
                }
                QCodeBuild(tool, source, "Q-Sound 2.20");
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                IOUtils.SafeDeleteDirectory(clearDirectory);
            }
        }

        void QCodeBuild(IToolInfo toolInfo, string qcPath, string toolName)
        {
            // For "demo.qc" the outputs are "demo.bin", "demo.dbg" and "demo.htm". The names are
            // set before compiling, so ClearFiles has paths to delete even when the build throws.
            BIN = Path.ChangeExtension(qcPath, ".bin");
            DBG = Path.ChangeExtension(qcPath, ".dbg");
            HTM = Path.ChangeExtension(qcPath, "htm");
            try
            {
                QCodeCompilerInvokeParameter param = new QCodeCompilerInvokeParameter(qcPath) { ToolName = toolName, PackSpi = true };
                bool oversize = false;
                // The handler runs during compilation and only sets a flag. The exception is
                // raised after WaitForExit, once all messages have arrived.
                param.Message += (sender, message) =>
                {
                    if (message.MsgText.Contains("OVER_ROM_SIZE"))
                    {
                        oversize = true;
                    }
                };
                param.ProgressChange += (sender, e) => ProgressChange?.Invoke(e.Progress);
                toolInfo.Invoke(param);
                toolInfo.WaitForExit();
                if (oversize)
                {
                    throw new Exception(MessageService.GetMessage("M0011"));
                }
                // Only the binary and debug file are required; a missing htm file is not treated
                // as an error.
                if (!File.Exists(BIN) || !File.Exists(DBG))
                {
                    throw new Exception(MessageService.GetMessage("M0019"));
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public string BIN { get; private set; }

        public string DBG { get; private set; }

        public string HTM { get; private set; }
        // Clear files
        public void ClearFiles()
        {
            FileUtil.Delete(BIN);
            FileUtil.Delete(DBG);
            FileUtil.Delete(HTM);
        }
    }
}
