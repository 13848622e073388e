/*
 * Compiles a source file to .bin with the QCode compiler. It first checks that the MakeMessage
 * tool and the compiler are installed at required minimum versions, and it forwards compiler
 * progress through ProgressChange. Failures surface as exceptions carrying MessageService text.
 * ClearFiles removes the .bin and .htm paths recorded by the last QCodeBuild.
 */
using Quaneno.Core;
using Quaneno.QSound.Service;
using Quaneno.Tools;
using Quaneno.Tools.Nyasm;
using Quaneno.Tools.QCode;
using Quaneno.Util;

using System;
using System.IO;

namespace Quaneno.QSound.Util
{
    class NY6BinFileGenerater : IBinFileGenerator
    {
        public event Action<int> ProgressChange;

        public string BIN { get; private set; }
        public string HTM { get; private set; }

        public void Build(string source)
        {
            // The finally block removes this directory whether the build succeeds or throws.
            var tempDirectory = TempFileManager.CreateTempDirectory();
            try
            {
                IToolInfo info;
                ToolInfoManager.TryGetInfo(ToolId.MakeMessage, out info);
                // Throws M0013 when MakeMessage is absent or its version compares lower than (2,
                // 30). The compiler check below uses (6, 60) and M0015.
                if (info == null || info.Version.CompareTo(2, 30) < 0)
                    throw new Exception(MessageService.GetMessage("M0013"));
                //載入cqc的工具

                ToolInfoManager.TryGetInfo(ToolId.QCodeCompiler, out info);
                if (info == null || info.Version.CompareTo(6, 60) < 0)
                    throw new Exception(MessageService.GetMessage("M0015"));
                QCodeBuild(info, source, "Q-Sound " + QSoundAssemblyInfo.MainVersion);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                IOUtils.SafeDeleteDirectory(tempDirectory);
            }
            
            
        }
        private void QCodeBuild(IToolInfo toolInfo, String qcPath , string toolName )
        {
            this.BIN = Path.ChangeExtension(qcPath, ".bin");
            // ChangeExtension adds the dot itself, so "x.txt" gives "x.htm" just as ".bin" gives
            // "x.bin".
            this.HTM = Path.ChangeExtension(qcPath, "htm");
            try
            {
                
                QCodeCompilerInvokeParameter invokeParameter = new QCodeCompilerInvokeParameter(qcPath) { ToolName = toolName };
                bool oversize = false;
                invokeParameter.Message += delegate(object sender, QCodeConsoleMessage message)
                {

                    // A message containing OVER_ROM_SIZE or Overrun sets oversize; a null message
                    // counts as no match.
                    if (message?.MsgText.Contains("OVER_ROM_SIZE") == true || message?.MsgText.Contains("Overrun") == true)
                        oversize = true;
                };

                invokeParameter.ProgressChange += (sender, e) =>
                {
                    this.ProgressChange?.Invoke(e.Progress);
                };

                toolInfo.Invoke(invokeParameter);
                toolInfo.WaitForExit();
                // Oversize is checked first, so an oversized build reports M0011 even if a .bin
                // exists. Otherwise a missing .bin gives M0019.
                if (oversize)
                    throw new Exception(MessageService.GetMessage("M0011"));
                if (!File.Exists(this.BIN))
                    throw new Exception(MessageService.GetMessage("M0019"));
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void ClearFiles()
        {
            FileUtil.Delete(this.BIN);
            FileUtil.Delete(this.HTM);
        }
    }
}
