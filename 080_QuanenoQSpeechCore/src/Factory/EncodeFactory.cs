/*
 * Prepares and runs voice encoding for QSpeech projects. A shared static cache of raw audio
 * sources keyed by file path feeds both the support check and the encoder configuration, so a file
 * is read only once while it stays cached. The chip's family picks an NY3 or an NY4 configuration.
 * NY3 needs the encoder series from the ChipSeriesCollection table and the option from the
 * project's scale code type. EncodeVoiceFile runs the encode on a background task whose
 * continuation either reports errors to the project or hands the result to the sender's encode
 * rule.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.Audio.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Collection;

namespace Quaneno.QSpeech.Core.Factory
{
    public class EncodeFactory
    {
        /// <summary>
        /// Static cache of decoded sources shared by every caller of AudioSourceSearch.
        /// </summary>
        private static readonly ResourceLog<IRawAudioSource> AudioSourceRecord = new ResourceLog<IRawAudioSource>(500);

        /// <summary>
        /// Built once when the type initialises; read only by ConvertToChipSeries.
        /// </summary>
        private static readonly ChipSeriesCollection CHIP_SERIES_COLLECTION = new ChipSeriesCollection();

        /// <summary>
        /// Item2 of the search result is a cache hit. On a miss the file is read and stored under
        /// the entry Item1 returned. A read that does not yield an IRawAudioSource returns null and
        /// caches nothing, so the next call reads the file again.
        /// </summary>
        public static Quaneno.Audio.Core.IRawAudioSource AudioSourceSearch(string filePath)
        {
            Tuple<ResourceInformation<IRawAudioSource>, ResourceInformation<IRawAudioSource>> value = EncodeFactory.AudioSourceRecord.Search(filePath, new object[0]);
            if (value.Item2 != null)
            {
                return value.Item2.Source;
            }

            // A default token means this read cannot be cancelled from here.
            var source = Quaneno.Audio.AudioManager.Read(filePath, new Quaneno.Audio.Core.AudioReadConfigure(null, default(System.Threading.CancellationToken))).AudioSource as Quaneno.Audio.Core.IRawAudioSource;
            if (source != null)
            {
                EncodeFactory.AudioSourceRecord.Add(value.Item1, source);
                return source;
            }
            return null;
        }

        /// <summary>
        /// Builds a file config for the chip family, from the cached source when present or from
        /// the path otherwise. A series that is neither NY3 nor NY4 leaves the config null and
        /// returns false without asking the encoder.
        /// </summary>
        public static bool IsSupportFile(ChipSeries series, string filePath)
        {
            Quaneno.Audio.Core.IRawAudioSource audiosource = EncodeFactory.AudioSourceSearch(filePath);
            Quaneno.Audio.Encode.IFileConfig configure = null;

            // The IxbeZo check sits inside the NY4 branch, so ChipFactory.GetChipType must report
            // IxbeZo as NY4Series for its config to be chosen.
            if (ChipFactory.GetChipType(series) == ChipType.NY3Series)
            {
                configure = ((audiosource != null) ? new Quaneno.Audio.Encode.NY3FileConfig(audiosource) : new Quaneno.Audio.Encode.NY3FileConfig(filePath));
            }

            if (ChipFactory.GetChipType(series) == ChipType.NY4Series)
            {
                if (series == ChipSeries.IxbeZo)
                {
                    configure = ((audiosource != null) ? new Quaneno.Audio.Encode.IxbeZoFileConfig(audiosource) : new Quaneno.Audio.Encode.IxbeZoFileConfig(filePath, false));
                }
                else
                {
                    configure = ((audiosource != null) ? new Quaneno.Audio.Encode.NY4FileConfig(audiosource) : new Quaneno.Audio.Encode.NY4FileConfig(filePath, false));
                }
            }
            if (configure == null)
            {
                return false;
            }
            return Quaneno.Audio.Encode.VoiceEncodeManager.IsFileSupport(configure);
        }
        /// <summary>
        /// Replaces the section's encoding configure and starts encoding in the background,
        /// returning before the encode finishes. Virtual paths are skipped after the old configure
        /// is cancelled.
        /// </summary>
        internal static void EncodeVoiceFile(EncodeSectionConfig config, object sender, bool isChangePlaySpeed = true)
        {
            if (config.Section.Configure != null)
            {
                // Cancels the previous configure's token. The earlier encode task and its
                // continuation were both created with that token.
                config.Section.Configure.Cancel();
            }

            if (config.Section.IsVirtualPath)
            {
                return;
            }

            IRawAudioSource audiosource = AudioSourceSearch(config.Section.Path.Value);
            // Only NY3 converts series, QIO and scale code. Every other family is encoded with
            // fixed NY4 defaults and ignores QIO and AudioEncodeType.
            if (ChipFactory.GetChipType(config.Project.Chip.Series) == ChipType.NY3Series)
            {
                if (audiosource != null)
                {
                    // The option comes from the project's SCALE_CODE_TYPE as last stored, e.g. by
                    // SetScaleCodeType.
                    config.Section.Configure = new Quaneno.Audio.Encode.NY3EncodingConfigure(audiosource, ConvertToChipSeries(config.Project.Chip.Series, config.AudioEncodeType), config.Section.Factor.Value, config.QIO, EncodeFactory.ConvertToOptionType(config.Project.SCALE_CODE_TYPE));
                }
                else
                {
                    config.Section.Configure = new Quaneno.Audio.Encode.NY3EncodingConfigure(config.Section.Path.Value, ConvertToChipSeries(config.Project.Chip.Series, config.AudioEncodeType), config.Section.Factor.Value, config.QIO, EncodeFactory.ConvertToOptionType(config.Project.SCALE_CODE_TYPE));
                }
            }
            else if (audiosource != null)
            {
                config.Section.Configure = new Quaneno.Audio.Encode.NY4EncodingConfigure(audiosource, config.Section.Factor.Value, Quaneno.Core.NY4VoiceFrameSize.Default, true, false, true, Quaneno.Core.NoiseFilterEqOptimizerType.LatestDefault, new Quaneno.Audio.Encode.QioConfigure(true, null, null, false, null, null), null, default(CancellationToken));
            }
            else
            {
                config.Section.Configure = new Quaneno.Audio.Encode.NY4EncodingConfigure(config.Section.Path.Value, config.Section.Factor.Value, Quaneno.Core.NY4VoiceFrameSize.Default, true, false, true, Quaneno.Core.NoiseFilterEqOptimizerType.LatestDefault, new Quaneno.Audio.Encode.QioConfigure(true, null, null, false, null, null), null, default(CancellationToken));
            }
            // Captured on the calling thread so the pool threads running the encode and the
            // continuation format messages in the caller's culture.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Exceptions are caught and returned as Item2, so the task still runs to completion
            // and the OnlyOnRanToCompletion continuation sees the failure instead of being
            // skipped.
            Task<Tuple<Quaneno.Audio.Encode.IEncodingResult, Exception>> encodeTask = new Task<Tuple<Quaneno.Audio.Encode.IEncodingResult, Exception>>(delegate
            {
                try
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                    Thread.CurrentThread.CurrentUICulture = culture;
                    return Tuple.Create(Quaneno.Audio.Encode.VoiceEncodeManager.Encode(config.Section.Configure), null as Exception);
                }
                catch (Exception ex)
                {
                    return Tuple.Create(null as Quaneno.Audio.Encode.IEncodingResult, ex);
                }
            }, config.Section.Configure.Token);
            // Stored on the section so callers can wait for encoding plus result handling. It runs
            // only if the encode completed and the token was not cancelled.
            config.Section.EncodeTask = encodeTask.ContinueWith(delegate (Task<Tuple<Quaneno.Audio.Encode.IEncodingResult, Exception>> task)
            {
                try
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                    Thread.CurrentThread.CurrentUICulture = culture;
                    // A thrown exception is reported as E0026 with the file name and exception
                    // message, and the section path is cleared.
                    if (task.Result.Item2 != null)
                    {
                        config.Project.RunMessageChanged(sender, new MessageEventArgs<string>(ErrorCode.E0026.GetMessage(config.Section.FileName, task.Result.Item2.Message), isErrorMessage: true));
                        config.Section.Path.Value = string.Empty;
                    }
                    else if (task.Result.Item1.Code != Quaneno.Audio.Encode.EncodingResultCode.Unsupported)
                    {
                        // An Unsupported code falls through silently with the path kept. Any other
                        // nonzero code reports the encoder's message and clears the path. On
                        // success the result goes to whichever of INY3EncodeRule or INY4EncodeRule
                        // the sender implements, and to neither if it implements none.
                        if (task.Result.Item1.Code != 0)
                        {
                            config.Project.RunMessageChanged(sender, new MessageEventArgs<string>(task.Result.Item1.Message, isErrorMessage: true));
                            config.Section.Path.Value = string.Empty;
                        }
                        else
                        {
                            (sender as Rules.INY3EncodeRule)?.EncodeFinally(config.Section, task.Result.Item1 as Quaneno.Audio.Encode.NY3.NY3EncodingResult, isChangePlaySpeed, config.QIO, config.AudioEncodeType);
                            (sender as Rules.INY4EncodeRule)?.EncodeFinally(config.Section, task.Result.Item1 as Quaneno.Audio.Encode.EncodingResult, isChangePlaySpeed);
                        }
                    }
                }
                catch
                {
                }
            }, config.Section.Configure.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
            // The task is created cold and started only after its continuation is attached and
            // stored.
            encodeTask.Start();
        }
        /// <summary>
        /// Only the first sentence's steps decide the project-wide scale code type.
        /// </summary>
        public static void SetScaleCodeType(QSpeechProject project)
        {
            project.SCALE_CODE_TYPE = GetScaleCodeType(project.Sentences[0]);
        }

        /// <summary>
        /// Collects the distinct output signal types across every pin of every step, then chooses
        /// by precedence. QIO3 with QIO4 or QIO5 gives Option3, QIO3 alone gives Option1, QIO2 with
        /// QIO4 or QIO5 gives Option2 and QIO2 alone gives Option4_2. Without QIO2 or QIO3, QIO5
        /// gives Option2 and anything else gives Option4_1. Example: steps using QIO2 and QIO5 give
        /// Option2.
        /// </summary>
        public static ScaleCodeType GetScaleCodeType(NY3StepTable steps)
        {
            List<StepOutputSignalType> list = new List<StepOutputSignalType>();
            foreach (NY3Step step in steps)
            {
                foreach (PinType key in step.OutputSignal.Keys)
                {
                    if (!list.Contains(step.OutputSignal[key].Value))
                    {
                        list.Add(step.OutputSignal[key].Value);
                    }
                }
            }
            // QIO3 is tested before QIO2, so a table with both and no QIO4 or QIO5 gives Option1.
            if (list.Contains(StepOutputSignalType.QIO3))
            {
                if (list.Contains(StepOutputSignalType.QIO4) || list.Contains(StepOutputSignalType.QIO5))
                {
                    return ScaleCodeType.Option3;
                }
                return ScaleCodeType.Option1;
            }
            if (list.Contains(StepOutputSignalType.QIO2))
            {
                if (list.Contains(StepOutputSignalType.QIO4) || list.Contains(StepOutputSignalType.QIO5))
                {
                    return ScaleCodeType.Option2;
                }
                return ScaleCodeType.Option4_2;
            }
            // Here neither QIO2 nor QIO3 is present; QIO4 alone, or no QIO at all, still gives
            // Option4_1.
            if (!list.Contains(StepOutputSignalType.QIO5))
            {
                return ScaleCodeType.Option4_1;
            }
            return ScaleCodeType.Option2;
        }

        /// <summary>
        /// Maps by matching names; Option4_1 and any unlisted value take the default branch.
        /// </summary>
        public static Quaneno.Audio.Encode.NY3.OptionType ConvertToOptionType(ScaleCodeType type)
        {
            switch (type)
            {
                case ScaleCodeType.Option1:
                    return Quaneno.Audio.Encode.NY3.OptionType.Option1;
                case ScaleCodeType.Option2:
                    return Quaneno.Audio.Encode.NY3.OptionType.Option2;
                case ScaleCodeType.Option3:
                    return Quaneno.Audio.Encode.NY3.OptionType.Option3;
                case ScaleCodeType.Option4_2:
                    return Quaneno.Audio.Encode.NY3.OptionType.Option4_2;
                default:
                    return Quaneno.Audio.Encode.NY3.OptionType.Option4_1;
            }
        }

        /// <summary>
        /// Maps a project series to the encoder's series, the names the NY3 voice encoder selects
        /// its encoder by. Unmapped NY3PE depends on bit depth: BIT5 gives NY3PE5 and anything else
        /// gives NY3PE6. Every other unmapped series falls back to the DB encoder.
        /// </summary>
        public static Quaneno.Core.ChipSeries ConvertToChipSeries(ChipSeries series, AudioEncodeType audioEncodeType)
        {
            // The table is consulted first, so only series absent from it reach the NY3PE and
            // fallback rules.
            if (CHIP_SERIES_COLLECTION.ContainsKey(series))
            {
                return CHIP_SERIES_COLLECTION[series];
            }

            if (series == ChipSeries.NY3PE)
            {
                return ((audioEncodeType != AudioEncodeType.BIT5) ? Quaneno.Core.ChipSeries.NY3PE6 : Quaneno.Core.ChipSeries.NY3PE5);
            }
            return Quaneno.Core.ChipSeries.NY22V_DBL02;
        }
        /// <summary>
        /// Lookup from project series to encoder series. The indexer overwrites, so a series
        /// assigned twice keeps its last value.
        /// </summary>
        private class ChipSeriesCollection : Dictionary<ChipSeries, Quaneno.Core.ChipSeries>
        {
            internal ChipSeriesCollection()
            {

                this[ChipSeries.NY3AA] = Quaneno.Core.ChipSeries.NYN_AA;
                this[ChipSeries.NY3BA] = Quaneno.Core.ChipSeries.NYD_BA;
                this[ChipSeries.NY3CA] = Quaneno.Core.ChipSeries.NYD_CA;
                this[ChipSeries.NY3DA] = Quaneno.Core.ChipSeries.NYD_DA;
                // Chained assignment maps several project series onto one encoder series; here
                // NY3AD, NY3AD1 and NY3AC all map to the AC encoder.
                this[ChipSeries.NY3AD] = (this[ChipSeries.NY3AD1] = (this[ChipSeries.NY3AC] = Quaneno.Core.ChipSeries.NY22V_ACL02));

                // NY3AE, NY3AE1 and NY3AB all map to the AB encoder.
                this[ChipSeries.NY3AE] = (this[ChipSeries.NY3AE1] = (this[ChipSeries.NY3AB] = Quaneno.Core.ChipSeries.NY22V_ABL02));
                // NY3BC, NY3BD and NY3BB all map to the BB encoder.
                this[ChipSeries.NY3BC] = (this[ChipSeries.NY3BD] = (this[ChipSeries.NY3BB] = Quaneno.Core.ChipSeries.NY22V_BBL02));
                // NY3CC and NY3CB map to the CB encoder.
                this[ChipSeries.NY3CC] = (this[ChipSeries.NY3CB] = Quaneno.Core.ChipSeries.NY22V_CBL02);
                // This reads NY3CB's entry, so it must stay after the line that sets it; the
                // result is the CB encoder.
                this[ChipSeries.NY3BD_VIRTUAL_BODY] = this[ChipSeries.NY3CB];
                // NY3DC and NY3DB map to the DB encoder, the same series ConvertToChipSeries falls
                // back to.
                this[ChipSeries.NY3DC] = (this[ChipSeries.NY3DB] = Quaneno.Core.ChipSeries.NY22V_DBL02);

                // This copies NY3DB's entry, the DB encoder, so it depends on the line above.
                this[ChipSeries.NY3PD] = this[ChipSeries.NY3DB];
                this[ChipSeries.NY3LA] = Quaneno.Core.ChipSeries.NY22V_LAL02;
                // NY4BB and IxbeZo map to encoder series of the same name.
                this[ChipSeries.NY4BB] = Quaneno.Core.ChipSeries.NY4BB;
                this[ChipSeries.IxbeZo] = Quaneno.Core.ChipSeries.IxbeZo;
            }
        }
    }
}
