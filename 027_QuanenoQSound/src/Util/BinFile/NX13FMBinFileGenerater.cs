/*
 * Compiles a demo QC source into a packed binary with the QCode compiler tool. Build first checks
 * that the QLoad and QCode tools are registered at or above their minimum versions, then compiles
 * while passing the tool's progress through ProgressChange. After the tool exits, an oversize
 * message or a missing pack binary or debug file becomes an exception. The output paths are kept
 * in properties so ClearFiles can delete them later.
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
    internal class NX13FMBinFileGenerater : IBinFileGenerator
    {
        public event Action<int> ProgressChange;

        public void Build(string source)
        {
            // The temporary directory is deleted in the finally block whether the build succeeds
            // or throws.
            string clearDirectory = TempFileManager.CreateTempDirectory();
            try
            {
                IToolInfo tool;
                ToolInfoManager.TryGetInfo(ToolId.QLoad, out tool);
                // A missing QLoad tool, or one older than version 2.20, stops the build before the
                // compiler runs.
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
            // Output names come from the source path: "demo.qc" gives "demo_Pack.bin", "demo.dbg"
            // and "demo.htm". ChangeExtension adds the dot itself when it is given "htm".
            PackBIN = Path.ChangeExtension(qcPath, null) + "_Pack.bin";
            DBG = Path.ChangeExtension(qcPath, ".dbg");
            HTM = Path.ChangeExtension(qcPath, "htm");

            try
            {
                QCodeCompilerInvokeParameter param = new QCodeCompilerInvokeParameter(qcPath) { ToolName = toolName, PackSpi = true };
                bool oversize = false;
                // Compiler messages arrive while the tool is running, so this handler only records
                // the oversize case. The flag is checked after WaitForExit.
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
                if (!File.Exists(PackBIN) || !File.Exists(DBG))
                {
                    throw new Exception(MessageService.GetMessage("M0019"));
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public string PackBIN { get; private set; }

        public string DBG { get; private set; }

        public string HTM { get; private set; }
        // Clear files
        public void ClearFiles()
        {
            FileUtil.Delete(PackBIN);
            FileUtil.Delete(DBG);
            FileUtil.Delete(HTM);
        }
    }
}
