/*
 * Wraps the conversion of one melody database file in a Task that the caller must start. The task
 * finds the file and, when a QMD reader is registered, checks it with that reader. It then runs
 * the resource converter, loads the result into the QCodeMd3File under a lock and stores a
 * ConvertedMdbInfo in the converted result service. Errors found by the code go to the shared
 * IErrorCollect and finish progress at 100 with an error message, while cancellation leaves by
 * exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.Core;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.IxbeZo.Infos;
using Quaneno.QCode.Compiler.IxbeZo.Resources;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors.EncodeTasks
{
    /// <summary>
    /// Converts the melody database (QMD) as a task: the file must be readable and made for the
    /// IxbeZo family; the songs are converted into the kernel's song data, loaded back into the
    /// MD3 model and recorded as the converted melody database.
    /// </summary>
    internal class EncodeMdbTask
    {
        private readonly IErrorCollect ec;
        private readonly IServiceProvider provider;
        private readonly CancellationToken cancel;
        private readonly IProgressHandler progress;
        private readonly QCodeMd3File mdb;
        private readonly IMessageProvider messageProvider;

        private EncodeMdbTask(IErrorCollect ec, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress, QCodeMd3File mdb)
        {
            this.ec = ec;
            this.provider = provider;
            this.cancel = cancel;
            // A null handler is replaced so the rest of the class can report progress without null
            // checks.
            this.progress = progress ?? new NullProgressHandler();
            this.mdb = mdb;
            this.messageProvider = provider.GetService<IMessageProvider>();
        }

        /// <summary>
        /// Returns an unstarted task. The caller's culture is captured here and set on the worker
        /// thread, so messages formatted inside follow it. Because cancel is passed in, a token
        /// cancelled before the task runs cancels it without calling Execute.
        /// </summary>
        public static Task Create(IErrorCollect ec, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress, QCodeMd3File mdb)
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            var me = new EncodeMdbTask(ec, provider, cancel, progress, mdb);
            return new Task(() =>
            {
                Thread.CurrentThread.CurrentCulture = culture;
                me.Execute();
            }, cancel);
        }

        private string message(QCodeLogId id)
        {
            return string.Format(messageProvider.GetMessage(id), mdb.FileName);
        }

        /// <summary>
        /// Records the error at the database's location and still reports 100, so a failed
        /// conversion finishes its progress.
        /// </summary>
        private void fail(QCodeErrorId id, params object[] args)
        {
            ec.Add(mdb.Location, id, args);
            progress.ProgressChange(100, message(QCodeLogId.Mdb_Error));
        }

        private void Execute()
        {
            var fileName = Path.GetFileName(mdb.FileName);
            var path = provider.GetService<IFindUserFileService>().FindUserFile(mdb.FileName);
            progress.ProgressChange(1, message(QCodeLogId.Mdb_Start));

            var reader = provider.GetService<IQmdFileReader>();
            // Without a registered reader both checks are skipped and the file goes straight to
            // the converter.
            if (reader != null)
            {
                if (!reader.Read(path))
                {
                    fail(QCodeErrorId.Mdb_ReadFailure, fileName);
                    return;
                }
                // The file is accepted if it lists either IxbeZo or IxbeZoVirtual among its
                // supported families; the error names the file's source family.
                if (!reader.SupportedFamilies.Contains(ChipFamily.IxbeZo) && !reader.SupportedFamilies.Contains(ChipFamily.IxbeZoVirtual))
                {
                    fail(QCodeErrorId.Mdb_FamilyMismatch, reader.SourceFamily.ToString());
                    return;
                }
            }
            // This check is outside the try, so a cancellation here leaves the task as cancelled.
            cancel.ThrowIfCancellationRequested();

            var config = new QmdConvertConfig { NY5Compatible = provider.GetService<IOptionService>().NY5Compatible };
            var cctx = new ConvertContext { Provider = provider, Cancel = cancel, Progress = new RangeProgressHandler(progress, 6, 99) };
            try
            {
                var result = provider.GetService<IResourceConverter>().ConvertOrGetResult(new QmdSource(path), config, cctx) as QmdConvertResult;
                // A result of another type counts as a failure, just like null; any converter
                // messages are added before the general read failure.
                if (result == null || !result.Success)
                {
                    if (result != null)
                    {
                        foreach (var m in result.ErrorMessages)
                            ec.Add(mdb.Location, QCodeErrorId.CONVERSION_FAILED, m);
                    }
                    fail(QCodeErrorId.Mdb_ReadFailure, fileName);
                    return;
                }

                lock (mdb)
                {
                    mdb.LoadFrom(result);
                }
                var info = new ConvertedMdbInfo
                {
                    IsCompactMdb = result.IsReducedMdb,
                    InternalFileName = result.InternalFileName,
                    PitchShiftRange = result.PitchShiftRange,
                    FullResult = result.ConvertResult,
                };
                info.AddInstruments(result.Instruments);
                info.AddDrums(result.Drums);
                foreach (var entry in result.Entries)
                    info.Entries[entry.Label] = entry;
                provider.GetService<IConvertedResultService>().Set(info);

                progress.ProgressChange(100, message(QCodeLogId.Mdb_Complete));
            }
            catch (OperationCanceledException)
            {
                // Rethrown so that cancellation is not recorded as a conversion error by the
                // handler below.
                throw;
            }
            catch (Exception err)
            {
                // Any other exception becomes a CONVERSION_FAILED error prefixed with the bare
                // file name, for example "songs.qmd: " followed by the exception message.
                ec.Add(mdb.Location, QCodeErrorId.CONVERSION_FAILED, fileName + ": " + err.Message);
                progress.ProgressChange(100, message(QCodeLogId.Mdb_Error));
            }
        }
    }
}
