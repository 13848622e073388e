/*
 * Turns each action file into one or two cold tasks (VIX, VDX or both, decided by how the script
 * plays it), then adds one task per action IO config that drives any output. Execute runs them in
 * that order on the calling thread. Errors go to a thread-safe wrapper of the error collector.
 * Each task reports through its own slice of a shared multi-task progress provider.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.Core;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.IxbeZo.Processors.EncodeTasks;
using Quaneno.QCode.Compiler.IxbeZo.Resources;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    /// <summary>
    /// Build step that converts the action files and the action IO configs. An action file played
    /// in the foreground (PlayA) becomes VIX data, one played in the background or with button
    /// hold becomes VDX data, both at the action frame rate and compression, on the time base of
    /// the kernel. The action IO configs are then converted one by one (single configs take the
    /// signal of their only pin, multi configs one signal per pin). The tasks run one after the
    /// other on this thread; a failure is reported per file.
    /// </summary>
    internal class EncodeActionFileTask : IProcessor
    {
        public int ProgressFactor
        {
            get { return 10; }
        }

        public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null)
        {
            var ec = new ThreadSafeErrorCollect(provider.GetService<IErrorCollect>());
            // Without a caller's handler, progress goes to a null handler, so the tasks and encode
            // never have to check for null.
            var progressManager = new MultiTaskProgressProvider(progress ?? new NullProgressHandler());

            var tasks = new List<Task>();
            tasks.AddRange(actionFileTasks(ec, provider, cancel, progressManager));
            tasks.AddRange(aioTasks(ec, provider, cancel, progressManager));

            // Tasks are cold and run one at a time in list order: action files first, then multi
            // configs, then single configs. Once cancellation is requested, the remaining tasks
            // are never started.
            foreach (var t in tasks)
            {
                if (cancel.IsCancellationRequested) break;
                try
                {
                    // A task created with a token that is already cancelled is no longer in the
                    // created state, so RunSynchronously throws InvalidOperationException. That
                    // exception is caught below.
                    t.RunSynchronously();
                }
                catch (InvalidOperationException)
                {
                    // A task that was not in the created state is skipped.
                }
                finally
                {
                    // Only finished tasks are disposed; disposing a task that has not completed
                    // throws.
                    if (t.IsCompleted) t.Dispose();
                }
            }
        }

        private IEnumerable<Task> actionFileTasks(IErrorCollect ec, IServiceProvider provider, CancellationToken cancel, MultiTaskProgressProvider progress)
        {
            var finder = provider.GetService<IFindUserFileService>();
            var files = provider.GetService<IActionFileService>();
            var tasks = new List<Task>();
            foreach (var item in files.ActionFiles)
            {
                // Item2 of each entry is the action file model; Item1 is not read here.
                var file = item.Item2;
                var path = finder.FindUserFile(file.FileName);
                // A missing file has been reported by the action file validator.
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                    continue;

                var mode = file.UserPlayMode;
                // Any background, VDX or button-hold flag needs VDX data. For example, a file with
                // only the Bg flag gets a single VDX task, and one with Fg and Bg gets both a VIX
                // and a VDX task.
                var vdx = mode.HasFlag(QCodeActionFile.ActionPlayMode.Bg)
                    || mode.HasFlag(QCodeActionFile.ActionPlayMode.VDX)
                    || mode.HasFlag(QCodeActionFile.ActionPlayMode.PlayVdx)
                    || mode.HasFlag(QCodeActionFile.ActionPlayMode.BTN_HOLD);
                // Files not played by a step are still converted as VIX, so their signals can be
                // checked and sized.
                var vix = !vdx || mode.HasFlag(QCodeActionFile.ActionPlayMode.Fg)
                    || mode.HasFlag(QCodeActionFile.ActionPlayMode.PlayVix);

                // A file with no flags at all takes this branch, since vdx is false and therefore
                // vix is true.
                if (vix)
                    tasks.Add(create(ec, provider, cancel, progress.CreateWrapperHandlerForTask(), file, path, false));
                if (vdx)
                    tasks.Add(create(ec, provider, cancel, progress.CreateWrapperHandlerForTask(), file, path, true));
            }
            return tasks;
        }

        private IEnumerable<Task> aioTasks(IErrorCollect ec, IServiceProvider provider, CancellationToken cancel, MultiTaskProgressProvider progress)
        {
            var aio = provider.GetService<IActionService>();
            var tasks = new List<Task>();
            // A multi config is encoded when at least one of its items has an output. A single
            // config is encoded only when its first item has one, and is skipped when it has no
            // items.
            foreach (var cfg in aio.Configs.Where(c => aio.IsMulti(c)))
            {
                if (cfg.Items.Any(i => i.HasOutput()))
                    tasks.Add(EncodeAioMultiTask.Create(ec, progress.CreateWrapperHandlerForTask(), provider, cfg, cancel));
            }
            foreach (var cfg in aio.Configs.Where(c => aio.IsSingle(c)))
            {
                if (cfg.Items.Any() && cfg.Items.First().HasOutput())
                    tasks.Add(EncodeAioSingleTask.Create(ec, progress.CreateWrapperHandlerForTask(), provider, cfg, cancel));
            }
            return tasks;
        }

        private static Task create(IErrorCollect ec, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress, QCodeActionFile file, string path, bool vdx)
        {
            // The caller's culture is captured here and set inside the task, so encode formats its
            // log messages in that culture whichever thread runs it.
            var culture = Thread.CurrentThread.CurrentCulture;
            return new Task(() =>
            {
                Thread.CurrentThread.CurrentCulture = culture;
                encode(ec, provider, cancel, progress, file, path, vdx);
            }, cancel);
        }

        private static void encode(IErrorCollect ec, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress, QCodeActionFile file, string path, bool vdx)
        {
            var messages = provider.GetService<IMessageProvider>();
            var name = Path.GetFileName(file.FileName);
            // Step 0 announces the start. The converter below reports inside 1 to 90, and this
            // method reports 100 on every outcome except cancellation.
            progress.ProgressChange(0, string.Format(messages.GetMessage(vdx ? QCodeLogId.ENCODE_VDX_START : QCodeLogId.ENCODE_VIX_START), name));

            var action = provider.GetService<IActionService>();
            var timebase = provider.GetService<IOptionService>().TimebaseInUs;
            ResourceConvertConfig config;
            // Both configs take the same frame rate, compression and kernel timebase. The VDX
            // config names the timebase property TimebaseInUs and the VIX config names it
            // Timebase.
            if (vdx)
                config = new VdxConvertConfig { Resolution = action.FrameRate, TimebaseInUs = timebase, Compression = action.Compression };
            else
                config = new VixConvertConfig { Resolution = action.FrameRate, Timebase = timebase, Compression = action.Compression };

            var cctx = new ConvertContext { Provider = provider, Cancel = cancel, Progress = new RangeProgressHandler(progress, 1, 90) };
            try
            {
                var result = provider.GetService<IResourceConverter>().ConvertOrGetResult(new SingleVioResource(path), config, cctx);
                // A null result and an unsuccessful one are treated alike. Both report
                // VIX_ENCODE_FAILED, which is the error id used for VDX as well, with the file
                // name.
                if (result == null || !result.Success)
                {
                    ec.Add(file.Location, QCodeErrorId.VIX_ENCODE_FAILED, name);
                    progress.ProgressChange(100, string.Format(messages.GetMessage(vdx ? QCodeLogId.ENCODE_VDX_FAILED : QCodeLogId.ENCODE_VIX_FAILED), name));
                    return;
                }
                // Only a successful conversion is loaded into the file model, so later code can
                // read the encoded data from the file.
                file.LoadFrom(result);
                progress.ProgressChange(100, string.Format(messages.GetMessage(vdx ? QCodeLogId.ENCODE_VDX_COMPLETED : QCodeLogId.ENCODE_VIX_COMPLETED), name));
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown so it ends the task instead of being logged as an
                // encode failure for this file.
                throw;
            }
            catch (Exception err)
            {
                // Any other exception is reported against the file's script location, with the
                // exception message appended to the file name.
                ec.Add(file.Location, QCodeErrorId.VIX_ENCODE_FAILED, name + ": " + err.Message);
                progress.ProgressChange(100, string.Format(messages.GetMessage(vdx ? QCodeLogId.ENCODE_VDX_FAILED : QCodeLogId.ENCODE_VIX_FAILED), name));
            }
        }
    }
}
