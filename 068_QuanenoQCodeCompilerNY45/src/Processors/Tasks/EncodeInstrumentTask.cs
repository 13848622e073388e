/*
 * Converts one instrument file through the shared resource manager and loads the result back into
 * the instrument model. Create wraps the work in an unstarted Task that restores the caller's
 * culture. Execute asks the resource factory for a resource and a config, calls
 * ConvertOrGetResult, and then either calls ResultUtil.LoadFrom or records CannotPerseInstrument
 * in the error collector. Progress moves from 0 to 100 in each path.
 */
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Resources;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Core;
using Quaneno.Resources;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Quaneno.QCode.Compiler.NY45.Processors.Tasks
{
    class EncodeInstrumentTask
    {
        readonly BuildEnvironmentOld context;
        readonly IErrorCollect ec;
        readonly IProgressHandler progress;
        readonly IResourceFactory resourceFactory;
        readonly IQCodeInstrumentFile instrument;
        IMessageProvider messageProvider;

        private EncodeInstrumentTask(
            IErrorCollect ec, IProgressHandler progress, BuildEnvironmentOld context, IResourceFactory resourceFactory,
            IQCodeInstrumentFile instrument)
        {
            this.ec = ec;
            this.progress = progress;
            this.context = context;
            this.resourceFactory = resourceFactory;
            this.instrument = instrument;

            this.messageProvider = this.context.ServiceProvider.GetService<IMessageProvider>();
        }

        /// <summary>
        /// Returns an unstarted Task bound to the cancel token; the body reapplies the captured
        /// culture before Execute runs.
        /// </summary>
        internal static Task Create(IErrorCollect ec, IProgressHandler progress, BuildEnvironmentOld context, IResourceFactory resourceFactory, IQCodeInstrumentFile instrument)
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            var me = new EncodeInstrumentTask(ec, progress, context, resourceFactory, instrument);


            return new Task(() =>
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                me.Execute();
            }, context.CancelToken);
        }

        /// <summary>
        /// Returns true only when conversion succeeds and the result is loaded. Create's task body
        /// ignores this value, so failures reach the caller only through ec and progress.
        /// </summary>
        private bool Execute()
        {
            // The path is resolved before the try block, so an exception from FindUserFile is not
            // caught below. The resolved path is used only for the file name in the catch branch.
            string filepath = context.ServiceProvider.GetService<IFindUserFileService>().FindUserFile(instrument.FileName);

            try
            {
                var provider = context.ServiceProvider;


                var resource = resourceFactory.CreateResource(instrument);
                var config = resourceFactory.CreateConfig(instrument);

                var convContext = new ConvertContext { Provider = provider, Cancel = context.CancelToken };
                var converted = context.ResourceManager.ConvertOrGetResult(resource, config, convContext);
                // The start message is sent after ConvertOrGetResult has returned, so it arrives
                // just before the end message.
                progress.ProgressChange(0, string.Format(messageProvider.GetMessage(QCodeLogId.StartEncodeInstrument), instrument.FileName));

                if (!converted.Success)
                {
                    progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.EndEncodeInstrumentNG), instrument.FileName));
                    ec.Add(instrument.Location, QCodeErrorId.CannotPerseInstrument, instrument.FileName);
                    return false;
                }

                progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.EndEncodeInstrument), instrument.FileName));
                // Runs only after a successful result, and after the 100% progress message.
                ResultUtil.LoadFrom(instrument, converted, provider);
                return true;
            }
            catch
            {
                progress.ProgressChange(100, string.Format(messageProvider.GetMessage(QCodeLogId.EndEncodeInstrumentNG), instrument.FileName));
                // Any exception from resource creation, conversion or loading lands here. The
                // error shows only the file name of the resolved path, while the non-exception
                // failure shows instrument.FileName as written.
                ec.Add(instrument.Location, QCodeErrorId.CannotPerseInstrument, Path.GetFileName(filepath));
                return false;
            }
        }
    }
}
