/*
 * Lays out the firmware build tree in the working directory. It unpacks the NX1 zip embedded in
 * the assembly resources and, for FM-series bodies, swaps in the NX13FM5x configuration header. It
 * then turns encrypted sources and libraries into the file names the build uses. In
 * NX1StepCollection it comes before CodeGenerator and InvokeDALSAFEN, and the latter builds this
 * working directory. A missing file or failed decryption surfaces as an exception, and the step
 * itself always returns true.
 */
using System;
using System.IO;
using Ionic.Zip;
using Quaneno.Core;
using Quaneno.Library;
using Quaneno.Library.Core;
using Quaneno.QFan.Converter.Properties;
using Quaneno.QFan.Converter.Services;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps
{
    class KernelExtractor : IConvertStep
    {
        #region IConvertStep members

        public int ProgressFactor
        {
            get { return 2; }
        }

        public bool Execute(IServiceProvider provider, IProgressHandler progress, ConvertResult result)
        {
            progress.ProgressChange(0, "Preparing build files.");
            
            string body = ServiceProviderHelper.GetService<IConvertConfig>(provider).Model.IcBody;
            // Prefixes are compared case-insensitively, so both "nx12fm…" and "NX13FM…" bodies
            // count. The check reads the IcBody string, not the mask-ROM lookup that
            // CollectDefaultLvr uses.
            bool isNX13FMBody = body.StartsWith("NX13FM", StringComparison.OrdinalIgnoreCase)
                || body.StartsWith("NX12FM", StringComparison.OrdinalIgnoreCase);

            var files = ServiceProviderHelper.GetService<IFileService>(provider);

            // extract all files from resource.
            using (ZipFile zp = ZipFile.Read(new MemoryStream(Properties.Resources.NX1)))
            {
                zp.ExtractAll(files.WorkingDirectory);
            }
            if (isNX13FMBody)
            {
                string nx1_config_hFile = Path.Combine(files.WorkingDirectory, "src", "nx1_config.h");
                string nx1_config_NX13FM5x_hFile = Path.Combine(files.WorkingDirectory, "src", "nx1_config_NX13FM5x.h");
                // The generic config header is replaced by the FM variant under the generic name,
                // so anything referring to nx1_config.h gets the variant's contents. File.Move
                // throws if the variant is absent from the archive.
                if (File.Exists(nx1_config_hFile)) File.Delete(nx1_config_hFile);
                File.Move(nx1_config_NX13FM5x_hFile, nx1_config_hFile);
            }

            // decrypt files
            // crt0.S
            string encFileName = Path.Combine(files.WorkingDirectory, "src", "crt0.enc");
            string decFileName = Path.Combine(files.WorkingDirectory, "src", "crt0.S");
            // Each pair of paths in this method follows the same pattern: Cryptor decrypts a .enc
            // file in src into the source or header name used by the build.
            Cryptor.DecryptFile(encFileName, decFileName);

            // crt0_NX1F.S
            encFileName = Path.Combine(files.WorkingDirectory, "src", "crt0_NX1F.enc");
            decFileName = Path.Combine(files.WorkingDirectory, "src", "crt0_NX1F.S");
            Cryptor.DecryptFile(encFileName, decFileName);
                      
            // NVR_HHG_CP.h
            encFileName = Path.Combine(files.WorkingDirectory, "src", "NVR_HHG_CP_H.enc");
            decFileName = Path.Combine(files.WorkingDirectory, "src", "NVR_HHG_CP.h");
            Cryptor.DecryptFile(encFileName, decFileName);
            
            // NVR_NY_CP.h
            encFileName = Path.Combine(files.WorkingDirectory, "src", "NVR_NY_CP_H.enc");
            decFileName = Path.Combine(files.WorkingDirectory, "src", "NVR_NY_CP.h");
            Cryptor.DecryptFile(encFileName, decFileName);
            
            // interrupt.h
            encFileName = Path.Combine(files.WorkingDirectory, "src", "interrupt_h.enc");
            decFileName = Path.Combine(files.WorkingDirectory, "src", "interrupt.h");
            Cryptor.DecryptFile(encFileName, decFileName);
                      
            // init-default.c
            encFileName = Path.Combine(files.WorkingDirectory, "src", "init-default.enc");
            decFileName = Path.Combine(files.WorkingDirectory, "src", "init-default.c");
            Cryptor.DecryptFile(encFileName, decFileName);
            
            // security_empty.c
            encFileName = Path.Combine(files.WorkingDirectory, "src", "security_empty.enc");
            decFileName = Path.Combine(files.WorkingDirectory, "src", "security_empty.c");
            Cryptor.DecryptFile(encFileName, decFileName);
           
            // lib
            foreach (string library in new string[] { "MathLib.a", "Nx1Lib.a", "spi_eeprom.a", "StorageModuleLib.a", "touch.a" })
            {
                // Libraries live under src/Library and go through decryptLib rather than Cryptor.
                string path = Path.Combine(files.WorkingDirectory, "src", "Library", library);
                decryptLib(path);
            }

            progress.ProgressChange(100);

            return true;
        }

        #endregion
        
        /// <summary>
        /// For "Nx1Lib.a", this reads src/Library/Nx1Lib.a through LibraryFileManager.Read and
        /// writes the returned LibraryFile.Data bytes to src/Library/Nx1Lib.enc, replacing that
        /// file if present. The .a file itself is not modified here.
        /// </summary>
        private void decryptLib(string source)
        {
            string target = Path.ChangeExtension(source, ".enc");

            // read original file.
            LibraryFileResult result;
            result = LibraryFileManager.Read(source);
            
            // write content to target file.
            File.WriteAllBytes(target, result.LibraryFile.Data);
        }
    }
}
