/*
 * Converts a melody database file and publishes what the conversion found into the shared
 * IMelodyDatabaseConfig service. Encode resolves the user file, runs ConvertOrGetResult with a
 * default Md2ConvertConfig, and on success loads the result into the model and copies counts and
 * feature flags into the database config. Execute runs Encode inside the Task built by Create,
 * records CannotPerseMdb when Encode returns false, and always ends with a 100% progress report.
 * Other code can read the database config after this task has completed.
 */
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Resources;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Core;
using Quaneno.Resources;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Quaneno.QCode.Compiler.NY45.Processors.Tasks
{
    class EncodeMdbTask
    {
        readonly BuildEnvironmentOld context;
        readonly IErrorCollect ec;
        readonly IProgressHandler progress;
        readonly IResourceFactory resourceFactory;
        readonly IQCodeMdbFile mdb;
        IMessageProvider messageProvider;

        private EncodeMdbTask(
            IErrorCollect ec, IProgressHandler progress, BuildEnvironmentOld context, IResourceFactory resourceFactory,
            IQCodeMdbFile mdb)
        {
            this.ec = ec;
            this.progress = progress;
            this.context = context;
            this.resourceFactory = resourceFactory;
            this.mdb = mdb;

            this.messageProvider = this.context.ServiceProvider.GetService<IMessageProvider>();
        }

        public static Task Create(IErrorCollect ec, IProgressHandler progress, BuildEnvironmentOld context, IResourceFactory resourceFactory, IQCodeMdbFile mdb)
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            var me = new EncodeMdbTask(ec, progress, context, resourceFactory, mdb);


            return new Task(() =>
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                me.Execute();
            }, context.CancelToken);
        }

        /// <summary>
        /// Returns true only on a successful conversion. Exceptions thrown inside the try block are
        /// swallowed and turn into false.
        /// </summary>
        private bool Encode()
        {
            var provider = context.ServiceProvider;
            var filepath = provider.GetService<IFindUserFileService>().FindUserFile(mdb.FileName);
            var filename = Path.GetFileName(filepath);

            var resource = new SingleMd2Resource(filepath);
            var config = new Md2ConvertConfig();
            var db = provider.GetService<IMelodyDatabaseConfig>();

            // The file lookup and service fetches above sit outside this try, so their exceptions
            // escape Encode and fault the task.
            try
            {
                progress.ProgressChange(0, string.Format(messageProvider.GetMessage(QCodeLogId.StartEncodeMdb), mdb.FileName));

                var convContext = new ConvertContext { Provider = provider, Cancel = context.CancelToken };
                var result = context.ResourceManager.ConvertOrGetResult(resource, config, convContext);
                if (result.Success)
                {
                    ResultUtil.LoadFrom(mdb, result, provider);

                    // The result must be an Md2ConvertResult, because its fields are read directly
                    // below.
                    var info = result as Md2ConvertResult;
                    
                    db.InstrumentCount = info.InstrumentCount;
                    // The flag is only ever set here, never cleared. A count of 20 sets it to
                    // true, while a count of 12 leaves any earlier value in place. The same rule
                    // holds for hasMelodyMarkOver16, hasAdSmooth and hasTempo below.
                    if (info.InstrumentCount > 16) db.hasInstrumentOver16 = true;

                    // Every successful encode marks the database as M5x V2. The mode flags, maxCh,
                    // mark and tenuto fields are overwritten with this result's values.
                    db.isM5xV2 = true;
                    db.hasAdsrMode = info.EnableAdsrMode;
                    db.hasV5xMode = info.EnableV5xMode;
                    db.hasPctMode = info.EnablePctMode;

                    db.maxCh = info.MaxChannel;
                    db.mdbContainsMark = info.EnableMelodyMark;
                    // The mark-over-16 flag is based on MaxMelodyMark, while mdbContainsMark comes
                    // from EnableMelodyMark.
                    if (info.MaxMelodyMark > 16) db.hasMelodyMarkOver16 = true;

                    db.hasTenuto = info.EnableTenuto;

                    if (info.EnableAdSmooth) db.hasAdSmooth = true;
                    if (info.EnableTempoMessage) db.hasTempo = true;

                    progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.EndEncodeMdb), mdb.FileName));
                    return true;
                }
                else
                {
                    progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.EndEncodeMdbFailed), mdb.FileName));
                    return false;
                }
            }
            catch(Exception)
            {
                progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.EndEncodeMdbFailed), mdb.FileName));
                return false;
            }
        }

        /// <summary>
        /// Sends a final bare 100% progress report on both paths, after any message Encode already
        /// sent.
        /// </summary>
        private void Execute()
        {
            if (Encode())
            {
                progress.ProgressChange(100);
            }
            else
            {
                // Path.GetFileName strips any directory part of the name written in the source
                // before it is reported.
                ec.Add(mdb.Location, QCodeErrorId.CannotPerseMdb, Path.GetFileName(mdb.FileName));
                progress.ProgressChange(100);
            }
        }
    }
}
