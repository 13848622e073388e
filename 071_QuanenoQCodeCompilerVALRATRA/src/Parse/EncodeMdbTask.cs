/*
 * Builds a task that is not yet started and that reads an MDB file and checks that it supports the
 * NY7A chip family. It then converts the file through the resource manager and loads the result
 * back into the same MDB object. Create captures the caller's culture for the worker thread.
 * Execute reports progress 1 at start, lets the converter report within 6 to 99, and ends at 100
 * with a complete or error message. A read failure, a family mismatch or a failed conversion each
 * add an error at the MDB's location and stop the task.
 */
using System;
using System.Linq;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.QCode;
using Quaneno.Resources;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.VALRATRA.Resources;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Parse
{
    class EncodeMdbTask
    {
        private readonly BuildEnvironment context;
        private readonly IErrorCollect ec;
        private readonly IQCodeMdbFile mdb;
        private readonly IProgressHandler progress;
        private IMessageProvider messageProvider;

        private EncodeMdbTask(IErrorCollect ec, IProgressHandler progress, BuildEnvironment context, IQCodeMdbFile mdb)
        {
            this.ec = ec;
            this.progress = progress;
            this.context = context;
            this.mdb = mdb;
            this.messageProvider = context.ServiceProvider.GetService<IMessageProvider>();
        }

        public static Task Create(IErrorCollect ec, IProgressHandler progress, BuildEnvironment context, IQCodeMdbFile mdb)
        {
            // The culture is captured here and set again on the worker thread so formatted
            // messages match the caller.
            var culture = Thread.CurrentThread.CurrentCulture;
            var me = new EncodeMdbTask(ec, progress, context, mdb);

            // The task is returned unstarted; a cancellation before start keeps the body from
            // running.
            var task = new Task(new System.Action(() =>
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                me.Execute();
            }), context.CancelToken);
            return task;
        }

        private void Execute()
        {
            var provider = this.context.ServiceProvider;
            string fileName = Path.GetFileName(mdb.FileName);
            // The reader opens the user-file path found for the MDB, not the name the MDB object
            // holds.
            string originalName = context.FindUserFile(mdb.FileName);

            progress.ProgressChange(1, string.Format(this.messageProvider.GetMessage(QCodeLogId.Mdb_Start), mdb.FileName));

            var reader = provider.GetService<IQmdFileReader>();
            if (!reader.Read(originalName))
            {
                ec.Add(mdb.Location, QCodeErrorId.Mdb_ReadFailure, Path.GetFileName(fileName));
                progress.ProgressChange(100, string.Format(this.messageProvider.GetMessage(QCodeLogId.Mdb_Error), mdb.FileName));
                return;
            }
            // The file goes on only if its supported families include NY7A; the error names the
            // file's source family through its enum description.
            if (!reader.SupportedFamilies.Contains(ChipFamily.NY7A))
            {
                ec.Add(mdb.Location, QCodeErrorId.Mdb_FamilyMismatch, EnumEx.GetDescription(reader.SourceFamily));
                progress.ProgressChange(100, string.Format(this.messageProvider.GetMessage(QCodeLogId.Mdb_Error), mdb.FileName));
                return;
            }
            SingleMd3Resource sf = new SingleMd3Resource(context.FindUserFile(originalName));
            var optionService = provider.GetService<IOptionService>();
            // The format version comes from the MdbFormat option through an unboxing cast, which
            // throws if the stored value is not a boxed int.
            Md3ConvertConfig config = new Md3ConvertConfig() { FormatVersion = (int)optionService.GetValue(OptionId.MdbFormat) };
            var rc = new ConvertContext
            {
                Provider = provider,
                Cancel = context.CancelToken,
                Progress = new RangeProgressHandler(progress, 6, 99),
            };
            var result = context.ResourceManager.ConvertOrGetResult(sf, config, rc);
            if (result.Success)
            {
                // On success the converted result is loaded back into this same MDB object before
                // completion is reported.
                ResultUtil.LoadFrom(this.mdb, result, provider);
                progress.ProgressChange(100, string.Format(this.messageProvider.GetMessage(QCodeLogId.Mdb_Complete), mdb.FileName));
            }
            else
            {
                ec.Add(mdb.Location, QCodeErrorId.Mdb_ReadFailure, Path.GetFileName(fileName));
                progress.ProgressChange(100, string.Format(this.messageProvider.GetMessage(QCodeLogId.Mdb_Error), mdb.FileName));
            }
        }
    }
}
