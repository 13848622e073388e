/*
 * Runs voice encoding and ramp-up/down for a VoiceEncoderProject, one Task per voice section, with
 * chip-specific subclasses supplying the per-section work. The public Encode and RampUpDown entry
 * points store the project, pick the sections to process and give each one its own wrapper
 * progress handler from a MultiTaskProgressProvider. They copy the caller's culture into each task
 * and, when a handler is given and nothing is cancelled yet, block until the tasks end. The NY4,
 * IxbeZo and NY5 actions build an encoding configure from the section's options, relay its
 * progress and pass it to VoiceEncodeManager.Encode. They then write back the section's status
 * text, ROM size and section data and ask the project to recompute its total. GenerateStatus maps
 * a result to status text, GenerateSplitHtm writes an HTML split report for NYW4 sources, and
 * DirectoryFileOutputStreamProvider opens output files relative to the input file's directory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Nyw;
using Quaneno.Audio.Split;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.VoiceEncoder.Core.Factory;
using Quaneno.VoiceEncoder.Core.Rules;

namespace Quaneno.VoiceEncoder.Core
{
    internal abstract class AbstractEncodeGenerater : IEncodeGenerater
    {
        /// <summary>
        /// Opens output streams in the directory of the section's input file; fileName is taken as
        /// a path relative to that directory, and any subfolders in it are created on demand.
        /// </summary>
        internal class DirectoryFileOutputStreamProvider : IOutputStreamProvider
        {
            /// <summary>
            /// Matches a run of leading backslashes. A new Regex is built on every read of this
            /// property.
            /// </summary>
            protected Regex RegexDirectory
            {
                get => new Regex(@"^\\+");
            }

            protected string RootDirectory { get; private set; }

            public DirectoryFileOutputStreamProvider(string filePath)
            {
                RootDirectory = Path.GetDirectoryName(filePath);
            }

            public Stream Open(string fileName)
            {
                // Leading backslashes are stripped because Path.Combine returns its second
                // argument unchanged when that argument is rooted, and on Windows a path starting
                // with a backslash counts as rooted. Example: with a root of C:\data,
                // "\\out\a.bin" becomes "out\a.bin" and then "C:\data\out\a.bin".
                var modifiedPath = Path.Combine(RootDirectory, RegexDirectory.Replace(fileName, string.Empty));

                // CreateDirectory also creates any missing parent folders.
                if (!Directory.Exists(Path.GetDirectoryName(modifiedPath))) Directory.CreateDirectory(Path.GetDirectoryName(modifiedPath));

                // FileMode.Create truncates an existing file. An IOException, such as the file
                // still being held open elsewhere, is retried up to 100 times with a 100 ms pause,
                // about ten seconds in all; other exception types are not caught and leave at
                // once.
                for (var i=0; i<100; i++) {
                    try {
                        return new FileStream(modifiedPath, FileMode.Create, FileAccess.ReadWrite);
                    }
                    catch (IOException) {
                        Thread.Sleep(100);
                    }
                }
                // Last attempt outside the loop, so if the file still cannot be opened its
                // IOException reaches the caller instead of a null stream.
                return new FileStream(modifiedPath, FileMode.Create, FileAccess.ReadWrite);
            }
        }


        /// <summary>
        /// Set by each public entry point before its tasks start, so the actions can call
        /// Project.CaculateTotalRomSize after a section's ROM size changes; all tasks of one call
        /// share it.
        /// </summary>
        protected VoiceEncoderProject Project { get; private set; }

        /// <summary>
        /// Per-section ramp-up/down work, run on its own task; the handler is that task's own
        /// wrapper handler.
        /// </summary>
        protected abstract void RampUpDownAction(IGuiVoiceSection section, CancellationToken cancellationToken, IProgressHandler handler);

        protected abstract void EncodeAction(IGuiVoiceSection section, CancellationToken cancellationToken, IProgressHandler handler);


        /// <summary>
        /// Re-encodes each project section whose status is not OK; sections already OK are skipped
        /// and keep their ROM size.
        /// </summary>
        public void Encode(VoiceEncoderProject project, CancellationToken cancellationToken, RelayProgressHandler handler)
        {
            Project = project;
            // Deferred query: it is enumerated again by the clearing loop, by Count and when the
            // task list is built, each time reading the statuses as they then stand.
            var targetSectionList = project.VoiceSection.Where(section => section.Status.Value != OptionFactory.GetOptionText(StatusType.OK));
            foreach (var section in targetSectionList) GlobalRule.ClearSectionStatus(section);
            var provider = new MultiTaskProgressProvider(targetSectionList.Count(), handler);
            // Also deferred: the wrapper handlers are created only when the task list below is
            // materialized by ToList, one per target section.
            var taskList = targetSectionList.Select(item => new Tuple<IGuiVoiceSection, IProgressHandler>(item, provider.CreateWrapperHandlerForTask()));

            handler?.ProgressChange(0, OptionFactory.GetOptionText(project.Info.Chip.Value, BuildStatusTypes.Encode));
            // Tasks run on thread-pool threads, whose culture is not the caller's; capturing it
            // here and setting both CurrentCulture and CurrentUICulture inside each task makes
            // culture-dependent formatting and resource lookup match the calling thread.
            var ci = Thread.CurrentThread.CurrentCulture;
            // The token given to the Task constructor only stops a task that has not begun; once
            // EncodeAction runs, cancellation is left to the encoder through the configure's
            // token.
            var tasks = taskList.Select(list => new Task(() =>
            {
                Thread.CurrentThread.CurrentCulture = ci;
                Thread.CurrentThread.CurrentUICulture = ci;
                EncodeAction(list.Item1, cancellationToken, list.Item2);
            }, cancellationToken)).ToList();
            // All tasks are started at once; scheduling is left to the default task scheduler.
            foreach (var task in tasks) task.Start();
            
            // Without a handler, or when cancellation was already requested, the method returns
            // while the tasks may still be running.
            if (handler != null && !cancellationToken.IsCancellationRequested)
            {
                try
                {
                    // WaitAll throws an AggregateException if any task faulted or was cancelled;
                    // it is discarded, and the section statuses carry the outcome instead.
                    Task.WaitAll(tasks.ToArray());
                }
                catch { }
            }
        }

        /// <summary>
        /// Encodes exactly the given sections, whatever their current status, and does not clear
        /// their status first; otherwise it follows the same steps as the other overload.
        /// </summary>
        public void Encode(VoiceEncoderProject project, IList<IGuiVoiceSection> sections, CancellationToken cancellationToken, IProgressHandler handler)
        {
            Project = project;
            var provider = new MultiTaskProgressProvider(sections.Count(), handler);
            var taskList = sections.Select(item => new Tuple<IGuiVoiceSection, IProgressHandler>(item, provider.CreateWrapperHandlerForTask()));

            handler?.ProgressChange(0, OptionFactory.GetOptionText(project.Info.Chip.Value, BuildStatusTypes.Encode));
            var ci = Thread.CurrentThread.CurrentCulture;
            var tasks = taskList.Select(list => new Task(() =>
            {
                Thread.CurrentThread.CurrentCulture = ci;
                Thread.CurrentThread.CurrentUICulture = ci;
                EncodeAction(list.Item1, cancellationToken, list.Item2);
            }, cancellationToken)).ToList();
            foreach (var task in tasks) task.Start();
            
            if (handler != null && !cancellationToken.IsCancellationRequested)
            {
                try
                {
                    Task.WaitAll(tasks.ToArray());
                }
                catch { }
            }
        }

        /// <summary>
        /// Runs RampUpDownAction on each given section that is not already in the ramp-up/down
        /// status, without clearing statuses; the initial progress message is the same Encode text
        /// that encoding uses.
        /// </summary>
        public void RampUpDown(VoiceEncoderProject project, IList<IGuiVoiceSection> sections, CancellationToken cancellationToken, RelayProgressHandler handler)
        {
            Project = project;
            var targetSectionList = sections.Where(section => section.Status.Value != OptionFactory.GetOptionText(StatusType.RampUpDown));
            var provider = new MultiTaskProgressProvider(targetSectionList.Count(), handler);
            var taskList = targetSectionList.Select(item => new Tuple<IGuiVoiceSection, IProgressHandler>(item, provider.CreateWrapperHandlerForTask()));

            handler?.ProgressChange(0, OptionFactory.GetOptionText(project.Info.Chip.Value, BuildStatusTypes.Encode));
            var ci = Thread.CurrentThread.CurrentCulture;
            var tasks = taskList.Select(list => new Task(() =>
            {
                Thread.CurrentThread.CurrentCulture = ci;
                Thread.CurrentThread.CurrentUICulture = ci;
                RampUpDownAction(list.Item1, cancellationToken, list.Item2);
            }, cancellationToken)).ToList();
            foreach (var task in tasks) task.Start();

            if (handler != null && !cancellationToken.IsCancellationRequested)
            {
                try
                {
                    Task.WaitAll(tasks.ToArray());
                }
                catch { }
            }
        }

        /// <summary>
        /// Sums RomSize over all project sections starting from zero; an empty section list gives
        /// 0.
        /// </summary>
        public virtual long CalculateTotalRomSize(VoiceEncoderProject project)
            => project.VoiceSection.Aggregate(0L, (current, section) => (int)(current + section.RomSize));



        /// <summary>
        /// Writes a report only for NYW4 sources with Split set and at least two split sections.
        /// The report goes next to the first voice section (the split sections that have a file),
        /// as "&lt;voice name&gt;_Report.htm".
        /// </summary>
        protected void GenerateSplitHtm(IRawAudioSource audioSource, IGuiVoiceSection section, FileType fileType)
        {
            var voiceFile = audioSource as NywFile;
            // The check is on the source's own FileType, not the fileType argument, which only
            // supplies the extension passed to ReportHtm.
            if (audioSource.FileType == FileType.NYW4 && section.Split.Value)
            {
                if (voiceFile != null && voiceFile.SplitSection != null && voiceFile.SplitSection.Length >= 2)
                {
                    var controlDirectory = string.Empty;
                    var voiceFileName = Path.GetFileNameWithoutExtension(audioSource.FilePath);

                    foreach (var split in voiceFile.SplitSection.Where(split => split.Type == Quaneno.Audio.Nyw.SectionType.Voice))
                    {
                        // Path.GetDirectoryName gives an empty string for a bare file name, which
                        // also leads to no report below.
                        controlDirectory = Path.GetDirectoryName(split.FilePath);
                        break;
                    }
                    // Without a voice section there is no directory to write to, so no report is
                    // produced.
                    if (!string.IsNullOrEmpty(controlDirectory))
                    {
                        voiceFile.ReportHtm(Path.Combine(controlDirectory, voiceFileName + "_Report.htm"), fileType.GetFileTypeExtension(), "Voice_Encoder 4.17");
                    }
                }
            }
        }

        /// <summary>
        /// Null or any code other than Success or Cancel gives Fail, Cancel gives Cancel, and
        /// Success gives defaultStatusType. Example: NY5 ramp-up/down passes RampUpDown, so a
        /// successful ramp yields the RampUpDown text, which the caller then tests before keeping
        /// the ROM size.
        /// </summary>
        protected string GenerateStatus(EncodingResult result, StatusType defaultStatusType=StatusType.OK)
        {
            if (result == null) return OptionFactory.GetOptionText(StatusType.Fail);
            if (result.Code == EncodingResultCode.Cancel) return OptionFactory.GetOptionText(StatusType.Cancel);
            if (result.Code != EncodingResultCode.Success) return OptionFactory.GetOptionText(StatusType.Fail);
            return OptionFactory.GetOptionText(defaultStatusType);
        }
    }
    /// <summary>
    /// Both actions do nothing, so the entry points start tasks that finish at once and leave
    /// section statuses and progress untouched.
    /// </summary>
    internal class NullEncodeGenerater : AbstractEncodeGenerater
    {
        protected override void RampUpDownAction(IGuiVoiceSection section, CancellationToken cancellationToken, IProgressHandler handler)
        {
        }

        protected override void EncodeAction(IGuiVoiceSection section, CancellationToken cancellationToken, IProgressHandler handler)
        {
        }
    }
    /// <summary>
    /// Encoding performs no work here: EncodeAction only reports completion, and ramp-up/down does
    /// nothing.
    /// </summary>
    internal class NY2EncodeGenerater : AbstractEncodeGenerater
    {
        protected override void RampUpDownAction(IGuiVoiceSection section, CancellationToken cancellationToken, IProgressHandler handler)
        {
        }

        protected override void EncodeAction(IGuiVoiceSection section, CancellationToken cancellationToken, IProgressHandler handler)
        {
            try
            {

            }
            finally
            {
                // Reported in finally so each task's wrapper handler reaches 100 even though no
                // encoding happens.
                if (handler != null) handler.ProgressChange(100);
            }
        }

        /// <summary>
        /// Seeds the sum with an int 0, so the accumulation is done in int and widened to long only
        /// on return.
        /// </summary>
        public override long CalculateTotalRomSize(VoiceEncoderProject project)
           => project.VoiceSection.Aggregate(0, (current, item) => (int)(current + item.RomSize));
    }
    /// <summary>
    /// Same behaviour as the NY2 generator: encoding only reports completion, ramp-up/down does
    /// nothing.
    /// </summary>
    internal class NY3EncodeGenerater : AbstractEncodeGenerater
    {
        protected override void RampUpDownAction(IGuiVoiceSection section, CancellationToken cancellationToken, IProgressHandler handler)
        {
        }

        protected override void EncodeAction(IGuiVoiceSection section, CancellationToken cancellationToken, IProgressHandler handler)
        {
            try
            {

            }
            finally
            {
                if (handler != null) handler.ProgressChange(100);
            }
        }

        public override long CalculateTotalRomSize(VoiceEncoderProject project)
           => project.VoiceSection.Aggregate(0, (current, item) => (int)(current + item.RomSize));
    }
    /// <summary>
    /// Encodes one section through NY4EncodingConfigure; ramp-up/down does nothing.
    /// </summary>
    internal class NY4EncodeGenerater : AbstractEncodeGenerater
    {
        protected override void RampUpDownAction(IGuiVoiceSection section, CancellationToken cancellationToken, IProgressHandler handler)
        {
        }

        protected override void EncodeAction(IGuiVoiceSection section, CancellationToken cancellationToken, IProgressHandler handler)
        {
            // The QioConfigure flag below is true when an enabled QioSignal is non-zero or an
            // enabled Mark is set; disabled options are ignored whatever their value. Any
            // exception from building the configure or encoding is caught below and marks the
            // section Fail.
            try
            {
                // outputStreamProvider is null here, unlike IxbeZo, which passes a directory
                // provider.
                var configure = new NY4EncodingConfigure(
                section.Path.Value,
                section.Factor.Value,
                section.FrameSize.Value,
                section.NoiseFilter.Value,
                section.Split.Value,
                section.NoiseFilter.Value,
                section.Optimizer.Value,
                new QioConfigure((section.QioSignal.Enabled && section.QioSignal.Value != 0) || (section.Mark.Enabled && section.Mark.Value)),
                outputStreamProvider: null,
                cancellationToken: cancellationToken);
                // Relays the encoder's percentage to this section's wrapper handler; it is
                // unsubscribed right after Encode returns.
                EventHandler<ProgressChangedEventArgs> ProgressChange = (sender, e) =>
                {
                    if (handler != null) handler.ProgressChange(e.ProgressPercentage);
                };
                configure.ProgressChange += ProgressChange;
                var result = VoiceEncodeManager.Encode(configure);
                configure.ProgressChange -= ProgressChange;
                // A result that is not an EncodingResult becomes null here, which GenerateStatus
                // turns into Fail.
                var encodingResult = result as EncodingResult;
                section.Status.Value = GenerateStatus(encodingResult);
                // The ROM size is kept only for an OK status; on Fail or Cancel it is set to 0 so
                // the project total no longer counts the section. Example: a successful result
                // with SizeInWord 1200 sets RomSize to 1200, a cancelled one sets 0.
                section.RomSize = encodingResult != null && section.Status.Value == OptionFactory.GetOptionText(StatusType.OK) ? encodingResult.SizeInWord : 0;
                // Recomputed after each section as its task finishes, so the project total is
                // updated step by step while other tasks still run.
                Project.CaculateTotalRomSize();
                // Section data and the split report are updated for any non-null result, including
                // a cancelled or failed one.
                if (encodingResult != null)
                {
                    section.ModifySectionData(encodingResult.Info);
                    GenerateSplitHtm(encodingResult.Info, section, FileType.NY4);
                }
            }
            catch
            {
                // A failure while encoding or writing the report overrides any status already set
                // above.
                section.Status.Value = OptionFactory.GetOptionText(StatusType.Fail);
            }
            finally
            {
                // Progress ends at 100 in finally, so the task reads as finished whatever the
                // outcome.
                if (handler != null) handler.ProgressChange(100);
            }
        }
    }
    /// <summary>
    /// Encodes a section through IxbeZoEncodingConfigure with fixed options: no AD5, automatic gain
    /// adjustment, and both QIO configurations disabled; only path, factor, split and optimizer
    /// come from the section.
    /// </summary>
    internal class IxbeZoEncodeGenerater : AbstractEncodeGenerater
    {
        protected override void RampUpDownAction(IGuiVoiceSection section, CancellationToken cancellationToken, IProgressHandler handler)
        {
        }

        protected override void EncodeAction(IGuiVoiceSection section, CancellationToken cancellationToken, IProgressHandler handler)
        {
            try
            {
                var path = section.Path.Value;
                var factor = section.Factor.Value;
                var isSplit = section.Split.Value;
                var isAD5 = false;
                var filter = section.Optimizer.Value;
                var isAutoAdjustGain = true;
                var dummyQio = new QioConfigure(false);
                var dummyPct = new QioConfigure(false);

                // Output files are written under the input file's directory by
                // DirectoryFileOutputStreamProvider, which retries when a file cannot be opened.
                var configure = new IxbeZoEncodingConfigure(
                path,
                factor,
                isSplit,
                isAD5,
                filter,
                isAutoAdjustGain,
                outputStreamProvider: new DirectoryFileOutputStreamProvider(section.Path.Value),
                cancellationToken: cancellationToken,
                softwareQIOConfigure: dummyQio,
                hardwareQIOConfigure: dummyPct);

                EventHandler<ProgressChangedEventArgs> ProgressChange = (sender, e) =>
                {
                    if (handler != null) handler.ProgressChange(e.ProgressPercentage);
                };
                configure.ProgressChange += ProgressChange;
                var result = VoiceEncodeManager.Encode(configure);
                configure.ProgressChange -= ProgressChange;
                var encodingResult = result as EncodingResult;
                // Same write-back as the NY4 generator; the split report is requested with the
                // IXBEZO file type, which only changes the extension passed on, and still needs an
                // NYW4 source.
                section.Status.Value = GenerateStatus(encodingResult);
                section.RomSize = encodingResult != null && section.Status.Value == OptionFactory.GetOptionText(StatusType.OK) ? encodingResult.SizeInWord : 0;
                Project.CaculateTotalRomSize();
                if (encodingResult != null)
                {
                    section.ModifySectionData(encodingResult.Info);
                    GenerateSplitHtm(encodingResult.Info, section, FileType.IXBEZO);
                }
            }
            catch
            {
                section.Status.Value = OptionFactory.GetOptionText(StatusType.Fail);
            }
            finally
            {
                if (handler != null) handler.ProgressChange(100);
            }
        }
    }
    /// <summary>
    /// Supports both ramp-up/down and encoding; encoding picks one of four configure kinds from the
    /// section's options.
    /// </summary>
    internal class NY5EncodeGenerater : AbstractEncodeGenerater
    {
        protected override void RampUpDownAction(IGuiVoiceSection section, CancellationToken cancellationToken, IProgressHandler handler)
        {
            try
            {
                // Ramp processing uses only the section path and token; no progress events are
                // relayed, so the handler sees only the final 100.
                var result = VoiceEncodeManager.Encode(new NY5MakeRampEncodingConfigure(section.Path.Value, cancellationToken: cancellationToken)) as EncodingResult;
                // Success maps to the RampUpDown status rather than OK, and the ROM size test
                // below compares against that same text.
                section.Status.Value = GenerateStatus(result, StatusType.RampUpDown);
                section.RomSize = result != null && section.Status.Value == OptionFactory.GetOptionText(StatusType.RampUpDown) ? result.SizeInWord : 0;
                Project.CaculateTotalRomSize();
                // No split report is generated for ramp processing.
                if (result != null) section.ModifySectionData(result.Info);
            }
            catch
            {
                section.Status.Value = OptionFactory.GetOptionText(StatusType.Fail);
            }
            finally
            {
                if (handler != null) handler.ProgressChange(100);
            }
        }

        protected override void EncodeAction(IGuiVoiceSection section, CancellationToken cancellationToken, IProgressHandler handler)
        {
            try
            {
                AbstractNY5EncodingConfigure configure;

                // Options are checked in priority order: an enabled, set AD5 wins over an enabled,
                // set PCT, which wins over a non-zero enabled QioSignal; only when none applies is
                // the plain configure used.
                if (section.AD5.Enabled && section.AD5.Value)
                    configure = new NY5MakeAD5EncodingConfigure(section.Path.Value, cancellationToken: cancellationToken);
                else if (section.PCT.Enabled && section.PCT.Value)
                    configure = new NY5MakePctEncodingConfigure(section.Path.Value, cancellationToken: cancellationToken);
                else if (section.QioSignal.Enabled && section.QioSignal.Value != 0)
                {
                    // Lists QIO signal numbers from 0 up to one below QioSignal. Example:
                    // QioSignal 3 gives [0, 1, 2].
                    var signalList = new List<int>();
                    for (var qioNo = 0; qioNo < section.QioSignal.Value; qioNo++) { signalList.Add(qioNo); }

                    configure = new NY5EncodingConfigure(
                        section.Path.Value,
                        section.Factor.Value,
                        section.Split.Value,
                        outputStreamProvider: null,
                        cancellationToken: cancellationToken,
                        qioConfigure: new QioConfigure(true, signalList, null, false)
                        );
                }
                else configure = new NY5EncodingConfigure(
                        section.Path.Value,
                        section.Factor.Value,
                        section.Split.Value,
                        outputStreamProvider: null,
                        cancellationToken: cancellationToken,
                        qioConfigure: new QioConfigure((section.QioSignal.Enabled && section.QioSignal.Value != 0) || (section.Mark.Enabled && section.Mark.Value)));

                // In the fallback configure above, the QioSignal test in the QioConfigure flag is
                // already known false, so the flag reduces to an enabled, set Mark. Progress
                // events are relayed the same way as in the NY4 generator.
                EventHandler<ProgressChangedEventArgs> ProgressChange = (sender, e) =>
                {
                    if (handler != null) handler.ProgressChange(e.ProgressPercentage);
                };
                configure.ProgressChange += ProgressChange;
                var result = VoiceEncodeManager.Encode(configure);
                configure.ProgressChange -= ProgressChange;
                var encodingResult = result as EncodingResult;
                // Same write-back as the NY4 generator; the split report is requested with the NY5
                // file type.
                section.Status.Value = GenerateStatus(encodingResult, StatusType.OK);
                section.RomSize = encodingResult != null && section.Status.Value == OptionFactory.GetOptionText(StatusType.OK) ? encodingResult.SizeInWord : 0;
                Project.CaculateTotalRomSize();
                if (encodingResult != null)
                {
                    section.ModifySectionData(encodingResult.Info);
                    GenerateSplitHtm(encodingResult.Info, section, FileType.NY5);
                }
            }
            catch
            {
                section.Status.Value = OptionFactory.GetOptionText(StatusType.Fail);
            }
            finally
            {
                if (handler != null) handler.ProgressChange(100);
            }
        }
    }
}
