/*
 * Compiles a demo QC source with the QCode compiler tool, with SPI packing enabled. Build requires
 * QLoad 2.20, SpiPackTool 1.92 and QCode 6.60 or later, checked in that order. The first tool that
 * is missing or too old throws its own message-service error before anything is compiled. Compiler
 * progress is forwarded through ProgressChange. After the tool exits, an oversize report or a
 * missing binary or debug file raises an error.
 */
using System;
using System.IO;

using Quaneno.Util;
using Quaneno.Tools;
using Quaneno.QSound.Service;
using Quaneno.Tools.QCode;
using Quaneno.Core;

namespace Quaneno.QSound.Util.BinFile
{
    internal class NX1BinFileGenerater : IBinFileGenerator
    {
        public event Action<int> ProgressChange;

        public void Build(string source)
        {
            // The temporary directory is deleted in the finally block, whichever way Build ends.
            string clearDirectory = TempFileManager.CreateTempDirectory();
            try
            {
                IToolInfo tool;
                ToolInfoManager.TryGetInfo(ToolId.QLoad, out tool);
                if (tool == null || tool.Version.CompareTo(2, 20) < 0)
                {
                    throw new Exception(MessageService.GetMessage("M0034"));
                }
                // The same tool variable is reused for each check, so after the last check it
                // holds the QCode tool that QCodeBuild runs.
                ToolInfoManager.TryGetInfo(ToolId.SpiPackTool, out tool);
                if (tool == null || tool.Version.CompareTo(1, 92) < 0)
                {
                    throw new Exception(MessageService.GetMessage("M0038"));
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
            // For "demo.qc" the paths are "demo.bin", "demo.dbg", "demo.htm", "demo_Pack.bin" and
            // "demo_SPI.bin". ChangeExtension with null strips the extension before the suffix is
            // added.
            BIN = Path.ChangeExtension(qcPath, ".bin");
            DBG = Path.ChangeExtension(qcPath, ".dbg");
            HTM = Path.ChangeExtension(qcPath, "htm");
            PackBIN = Path.ChangeExtension(qcPath, null) + "_Pack.bin";
            SPIBIN = Path.ChangeExtension(qcPath, null) + "_SPI.bin";

            try
            {
                QCodeCompilerInvokeParameter param = new QCodeCompilerInvokeParameter(qcPath) { ToolName = toolName, PackSpi = true };
                bool oversize = false;
                // Messages arrive while the compiler runs, and the handler only records an
                // oversize report. The check happens after WaitForExit.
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

        public string PackBIN { get; private set; }

        public string SPIBIN { get; private set; }

        // Clear files
        public void ClearFiles()
        {
            // Deletes every output path that QCodeBuild set, so ClearFiles should be called only
            // after a build has named them.
            FileUtil.Delete(BIN);
            FileUtil.Delete(DBG);
            FileUtil.Delete(HTM);
            FileUtil.Delete(PackBIN);
            FileUtil.Delete(SPIBIN);
        }
    }
}
