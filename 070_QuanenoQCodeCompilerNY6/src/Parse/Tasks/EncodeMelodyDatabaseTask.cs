/*
 * Converts the program's MD3 melody database into NY6 form and records the outcome in the
 * converted-result service. Execute first runs cheap checks and returns without any message when
 * there is nothing to do: no MD3 file, the file is missing on disk, or the database is placed on
 * SPI. It then validates the file with the QMD reader before calling Encode, which runs the shared
 * resource converter. Progress opens at 0 with a begin message and closes at 100 with either an
 * end or a failure message. Every failure also adds an error at the MD3 file's source location.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Resources;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Resources;
using Quaneno.Util;

namespace Quaneno.QCode.Compiler.NY6.Parse.Tasks
{
    using QCodeMd3File = Quaneno.QCode.Compiler.Model.QCodeMd3File;

    internal class EncodeMelodyDatabaseTask : IPostParsingTask
    {
        private IServiceProvider provider = null;
        private IResourceConverter converter = null;
        /// <summary>
        /// Passed into the converter's context so that a long conversion can be cancelled.
        /// </summary>
        private CancellationToken cancel = default(CancellationToken);
        public IProgressHandler Progress { get; set; } = new NullProgressHandler();

        public EncodeMelodyDatabaseTask(IServiceProvider provider, IResourceConverter converter, CancellationToken cancel)
        {
            this.provider = provider;
            this.converter = converter;
            this.cancel = cancel;
        }

        public void Execute()
        {
            var find = provider.GetService<IFindUserFileService>();
            var mdb = provider.GetService<IMelodyDatabaseService>();
            var msgProvider = provider.GetService<IMessageProvider>();
            var ec = provider.GetService<IErrorCollect>();

            // These checks run before the begin message is sent, so a skipped database produces no
            // progress output at all.
            if (mdb.AsMd3() == null) return;
            var filePath = find.FindUserFile(mdb.AsMd3().FileName);
            if (!File.Exists(filePath)) return;
            if (mdb.QmdOnSpi) return;

            var mdbFile = mdb.AsMd3();

            Progress.ProgressChange(0, string.Format(msgProvider.GetMessage(QCodeLogId.LP_MDB_CONVERT_BEG), mdbFile.FileName));

            var qmdReader = provider.GetService<IQmdFileReader>();
            // Read must succeed before SupportedFamilies is consulted. A file that cannot be read
            // is reported as not being QMD format.
            if (!qmdReader.Read(filePath))
            {
                ec.Add(mdbFile.Location, QCodeErrorId.QCodeNY6Compiler_FileIsNotQmdFormat, Path.GetFileName(filePath));
                Progress.ProgressChange(100, string.Format(msgProvider.GetMessage(QCodeLogId.LP_MDB_CONVERT_FAL), mdbFile.FileName));
                return;
            }
            // A readable file built for other chip families is rejected, and the error names the
            // file's own source family.
            if (!qmdReader.SupportedFamilies.Contains(Quaneno.Core.ChipFamily.NY6))
            {
                ec.Add(mdbFile.Location, QCodeErrorId.IdTagUnssuporetedByFamily, qmdReader.SourceFamily.GetDescription());
                Progress.ProgressChange(100, string.Format(msgProvider.GetMessage(QCodeLogId.LP_MDB_CONVERT_FAL), mdbFile.FileName));
                return;
            }

            // A failed conversion is reported with the same not-QMD error as an unreadable file.
            if (!Encode(mdbFile))
            {
                ec.Add(mdbFile.Location, QCodeErrorId.QCodeNY6Compiler_FileIsNotQmdFormat, Path.GetFileName(filePath));
                Progress.ProgressChange(100, string.Format(msgProvider.GetMessage(QCodeLogId.LP_MDB_CONVERT_FAL), mdbFile.FileName));
                return;
            }

            Progress.ProgressChange(100, string.Format(msgProvider.GetMessage(QCodeLogId.LP_MDB_CONVERT_END), mdbFile.FileName));
        }

        /// <summary>
        /// Returns the converter's Success flag. The converted info is stored in the result service
        /// keyed by mdbFile even when Success is false.
        /// </summary>
        private bool Encode(QCodeMd3File mdbFile)
        {
            var find = provider.GetService<IFindUserFileService>();
            var svc = provider.GetService<IProgramConfigService>();

            var source = new Md6Source(find.FindUserFile(mdbFile.FileName));
            // One-key-one-note mode is turned on if any of the foreground, BG1 or BG2 settings
            // enables it.
            var okon = svc.IsAnySet(
                ConfigId.FG_ONEKEY_ONENOTE,
                ConfigId.BG1_ONEKEY_ONENOTE,
                ConfigId.BG2_ONEKEY_ONENOTE);
            // OnSpi stays false because Execute has already returned when the database is placed
            // on SPI.
            var config = new Md6ConvertConfig() { OnSpi = false, OKON = okon };

            var context = new ConvertContext()
            {
                Provider = provider,
                Cancel = cancel,
                Progress = new RangeProgressHandler(Progress, 1, 99)
            };

            // The cast assumes this converter returns an Md6ConvertResult for an Md6Source.
            var result = (Md6ConvertResult)converter.ConvertOrGetResult(source, config, context);

            var service = provider.GetService<IConvertedResultService>();
            var info = new Infos.ConvertedMdbInfo()
            {
                InternalFileName = result.InternalFileName,
                FullResult = result.ConvertResult,
            };
            info.AddDrums(result.Drums);
            info.AddInstruments(result.Instruments);
            // Entries are indexed by label so later stages can look a melody entry up by name.
            foreach (var t in result.Entries)
                info.Entries.Add(t.Label, t);
            service[mdbFile] = info;

            return result.Success;
        }
    }
}
