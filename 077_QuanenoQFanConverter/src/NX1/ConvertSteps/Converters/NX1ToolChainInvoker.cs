/*
 * Produces the final firmware images. make in the work directory compiles VALNEBEX.elf, and its
 * raw OTP data becomes the XIP bin written by Nx1BinFileWriter. The bytes of SPI.bin are saved as
 * demo-int_flash.bin, exported raw and merged into a _Pack.bin. Result paths are left in the
 * IFileService Working*FileName properties. Build sets the toolchain and model fields before it
 * calls makeElf, which reads both.
 */
using Quaneno.Configure;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Html;
using Quaneno.Core;
using Quaneno.QFan.Converter.Services;
using Quaneno.Tools.DALSAFEN_NX1;
using System;
using System.IO;
using System.Threading;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps.Converters {
    /// <summary>
    /// 透過Toolchain編譯產生的機械碼嵌入靜態特效與設定資料，產生最終的XIP+SPI Bin檔。
    /// </summary>
    class NX1ToolChainInvoker {
        INDS32Toolchain toolchain;
        QFanModel model;

        public bool Build(string workdir, IServiceProvider provider, IProgressHandler progress) {
            // Progress moves through fixed checkpoints: make reports inside the range 20 to 73,
            // then progress is set to 79, 96, 97, 98 and 100 as each later stage finishes.
            progress.ProgressChange(0);
            #region var inits
            IConvertConfig config = ServiceProviderHelper.GetService<IConvertConfig>(provider);
            IFileService fileService = ServiceProviderHelper.GetService<IFileService>(provider);
            this.model = config.Model;

            // The chip body's Family decides the make arguments and whether the NVR block is
            // added, and its Id feeds the writer and the MCP check.
            var icbody = MaskRomManager.GetBody(model.IcBody) as IMicronMaskRom;

            toolchain = new NDS32Toolchain();
            string spifile = String.Empty;
            spifile = Path.Combine(fileService.WorkingDirectory, "SPI.bin");
            fileService.WorkingSpiBinFileName = spifile; //暫存檔工作目錄

            RangeProgressHandler pg = new RangeProgressHandler(progress, 20, 73);
            #endregion
            string const_elf_name = "VALNEBEX.elf";
            string elf = Path.Combine(workdir, const_elf_name);
            string binFile = Path.ChangeExtension(elf, ".bin");
            fileService.WorkingBinFileName = binFile; // binary檔工作目錄

            if (!makeElf(workdir, pg)) {
                return false;
            }
            progress.ProgressChange(79);

            byte[] otpdata = toolchain.ReadRawOTPDataFromElf(elf);
            progress.ProgressChange(96);
            // With xipData null and spifile set, getSpiData takes its last branch and just returns
            // the bytes of SPI.bin, so that file must already exist.
            byte[] spi = getSpiData(icbody, null, ref spifile);
            progress.ProgressChange(97);

            int prog_size = otpdata.Length;
            if (icbody.Family == ChipFamily.NX1EF) {
                otpdata = addNvrBlock(otpdata, fileService, out prog_size);
            }

            BinFileWriterArg arg = new BinFileWriterArg();
            arg.HostToolName = this.getToolName();
            arg.IcBody = icbody.Id;
            arg.Clock = this.model.OSC;
            arg.LVR = this.model.LvrVoltage;
            arg.ClientName = this.model.ClientName;
            arg.OutputFilename = binFile;
            arg.RomData = otpdata;
            arg.CbFileName = Path.Combine(fileService.WorkingDirectory, "VALNEBEX.cb");
            Nx1BinFileWriter writer = new Nx1BinFileWriter();
            bool bResult = writer.Write(provider, arg);
            if (!bResult) {
                return false;
            }

            progress.ProgressChange(98);
            fileService.WorkingSpiBinFileName = Path.Combine(workdir, "demo-int_flash.bin");
            fileService.WorkingSpiRawFileName = Path.Combine(workdir, "demo-int_flash_raw.bin");
            if (spifile != null) {
                File.WriteAllBytes(fileService.WorkingSpiBinFileName, spi);
                BinFileManager.ExportRawDataSPIBinFile(fileService.WorkingSpiBinFileName, fileService.WorkingSpiRawFileName);
            }
            //將spi資料烙到nx1f的xip bin
            fileService.WorkingPackBinFileName = Path.Combine(workdir, Path.GetFileNameWithoutExtension(fileService.WorkingBinFileName) + "_Pack.bin");
            // An existing pack file is deleted before BinFileSPIDataChange writes a new one; if
            // the delete fails, Build returns false.
            if (spi != null) {
                if (File.Exists(fileService.WorkingPackBinFileName)) {
                    try {
                        File.Delete(fileService.WorkingPackBinFileName);

                    } catch {
                        return false;
                    }
                }
                if (!writer.BinFileSPIDataChange(fileService.WorkingBinFileName, fileService.WorkingSpiBinFileName, fileService.WorkingPackBinFileName)) {
                    return false;
                }
            }
            // For MCP bodies the separate bin, SPI and raw paths are cleared, which leaves the
            // pack file as the only output path.
            if (IsMCP_Body(icbody) && !String.IsNullOrEmpty(fileService.WorkingPackBinFileName)) {
                fileService.WorkingBinFileName = String.Empty;
                fileService.WorkingSpiBinFileName = String.Empty;
                fileService.WorkingSpiRawFileName = String.Empty;
            }
            progress.ProgressChange(100);
            return true;
        }

        /// <summary>
        /// Runs make with -j and adds CPU=NX1F for the NX1EF family. Compiler messages go to a
        /// handler that discards them, and the default CancellationToken means the build cannot be
        /// cancelled.
        /// </summary>
        private bool makeElf(string workdir, IProgressHandler progress) {
            string arg = "-j";
            if (MaskRomManager.GetBody(this.model.IcBody).Family == ChipFamily.NX1EF) {
                arg += " CPU=NX1F";
            }
            NullNDS32MsgHandler handler = new NullNDS32MsgHandler();
            progress = new MessageFilterProgressHandler(progress);
            if (!this.toolchain.InvokeMakeInDirectory(workdir, arg, handler, progress,default(CancellationToken))) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Chooses among cases by which inputs are null. If neither is given, it returns null
        /// unless the body is MCP, which substitutes a one-byte XIP buffer. XIP data without a file
        /// writes a new spi_xip.bin and points spifile at it. When both are given, the XIP data is
        /// patched into a copy named spi_xip.bin. A file alone is read as it is.
        /// </summary>
        private byte[] getSpiData(IMicronMaskRom icbody, byte[] xipData, ref string spifile) {
            if (spifile == null && xipData == null) {
                if (this.IsMCP_Body(icbody)) {
                    xipData = new byte[1];//fake
                } else {
                    return null;
                }
            }
            string dir = Path.GetDirectoryName(spifile);
            if (spifile == null && xipData != null) {
                NX1SPIBinFile bin = new NX1SPIBinFile();
                bin.XIPData = xipData;
                string spi_xip_tmp = Path.Combine(dir, "spi_xip.bin");
                BinFileManager.Write(spi_xip_tmp, bin);
                spifile = spi_xip_tmp;
                return File.ReadAllBytes(spi_xip_tmp);
            } else if (spifile != null && xipData != null) {
                string spi_bin = Path.Combine(dir, "spi_xip.bin");
                BinFileManager.BinFileXIPDataChange(spifile, spi_bin, xipData, true);
                return File.ReadAllBytes(spi_bin);
            } else {
                return File.ReadAllBytes(spifile);
            }
        }

        /// <summary>
        /// Returns a buffer 1536 bytes longer than source, with the program at offset 1536. NVR.bin
        /// from the src folder fills the head, then the configuration data from VALNEBEX.cb is
        /// copied at offset 1504 over whatever NVR.bin put there, so the two copies must stay in
        /// this order. A 10000-byte program gives 11536 bytes, and prog_size reports 10000.
        /// </summary>
        private byte[] addNvrBlock(byte[] source, IFileService files, out int prog_size) {
            //拼上NVR前1536個bytes 
            byte[] dest;
            dest = new byte[source.Length + 1536];
            Array.Copy(source, 0, dest, 1536, source.Length);

            //copy NVR.bin to the head
            byte[] nvt = File.ReadAllBytes(Path.Combine(files.WorkingDirectory, "src", "NVR.bin"));
            Array.Copy(nvt, dest, nvt.Length);

            //copy the CB data into the NVR block
            var cb = ConfigureFileManager.Read(Path.Combine(files.WorkingDirectory, "VALNEBEX.cb"));
            byte[] wcb = cb.ConfigureFile.Data;
            Array.Copy(wcb, 0, dest, 1504, wcb.Length);
            prog_size = source.Length;
            return dest;
        }

        private bool IsMCP_Body(IMicronMaskRom body) {
            Otp otp = OtpManager.GetBody(body.Id.ToString());
            return otp != null && otp.IsMCP;
        }

        /// <summary>
        /// Uses the product name from the entry assembly's QuanenoProductNameAttribute, and falls
        /// back to Q-Fan Demo when there is no entry assembly or no such attribute.
        /// </summary>
        private string getToolName() {
            var asm = System.Reflection.Assembly.GetEntryAssembly();
            if (asm == null) {
                return "Q-Fan Demo";
            }
            object[] attrs = asm.GetCustomAttributes(typeof(QuanenoProductNameAttribute), true);
            if (attrs != null && attrs.Length > 0) {
                QuanenoProductNameAttribute prodAttr = attrs[0] as QuanenoProductNameAttribute;
                if (prodAttr != null)
                    return prodAttr.ProductName;
            }

            return "Q-Fan Demo";
        }
    }

    /// <summary>
    /// Ignores every toolchain message, so make output is neither logged nor shown.
    /// </summary>
    class NullNDS32MsgHandler : INDS32MsgHandler {

        #region INDS32MsgHandler Members

        public void OnMessage(NDS32MsgSource src, MessageSeverity level, string filename, int line_number, string message) {

        }
        #endregion
    }
}
