/*
 * Holds the shared state of an audio-to-ROM tool and raises the events the UI listens to. That
 * state is the loaded tool settings, the observable list of audio files, the selected OTP chip id
 * with the ROM sizes derived from it, and the NX1 volume, gain and flash settings. Audio list
 * edits, quality or loudness changes, chip switches, optimize requests and setting changes all
 * lead to ImmediateUpdateAudio. That method stops running workers, deletes queued temp files and
 * starts one background thread per chip family to re-encode the audio and report ROM usage.
 * Download and try-me requests either send an existing bin through UsbDeviceService on a worker
 * thread, or first export waves, a project file and a bin through BuildBin and then download it.
 * Workers share the Garbage list of temp paths, are tracked in CurrentThreads so ClearThreads can
 * cancel them, and post results through Dispatcher.BeginInvoke on the dispatcher captured at
 * construction.
 */
using Mp3Like.Data.DownloadInfo;
using Mp3Like.Data.ExportInfo;
using Mp3Like.Dictionary;
using Mp3Like.Model.Audio;
using Mp3Like.Project;
using Mp3Like.Utils;
using Quaneno.Audio.Encode.Util;
using Quaneno.Bin;
using Quaneno.Core;
using Quaneno.Mp3Like.Core.Build.BuildError;
using Quaneno.Mp3Like.Core.Build.BuildResult;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Dictionary;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Project.ProjectOtpion;
using Quaneno.Mp3Like.Core.Utils;
using Quaneno.QSpeech.Domain;
using Quaneno.QTone.Domain;
using Quaneno.SpiEncoder.Domain;
using Quaneno.Tools;
using Quaneno.USBClassLibrary;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using ToolConfigFile = Quaneno.Mp3Like.Core.Data.ToolConfigFile;
using DMessageDictionary = Quaneno.Mp3Like.Core.Dictionary.MessageDictionary;
using DeviceType = Quaneno.Mp3Like.Core.Enums.DeviceType;

namespace Mp3Like.Service
{
    /// <summary>
    /// Must be created on the UI thread, because the constructor captures that thread's dispatcher
    /// and every worker posts its ROM, progress and finish events through it.
    /// </summary>
    public class DataService
    {
        #region Property

        #region global property
        /// <summary>
        /// 設定檔(和Model.ToolConfig同類別)
        /// </summary>
        public ToolConfigFile ToolConfig { get; private set; } = new ToolConfigFile();
        /// <summary>
        /// 錄音檔檔案
        /// </summary>
        public ObservableCollection<AudioFileModel> AudioFiles { get; set; } = new ObservableCollection<AudioFileModel>();
        /// <summary>
        /// MP3編碼選項
        /// </summary>
        public bool IsOptimize { get; private set; } = false;
        /// <summary>
        /// MP3區的ROM Size
        /// </summary>
        public long ProgramRomSize { get; private set; }
        /// <summary>
        /// MP3編碼相關資料
        /// </summary>     
        public NyOtpId OtpId { get; private set; } = NyOtpId.Nx11P21A;
        /// <summary>
        /// OTP Size
        /// </summary>
        public long OtpRomSize { get; private set; }
        /// <summary>
        /// Copied into the export ProjectConfig by GetExportProjectConfig; with EndUser,
        /// GetBinFilePath places the built bin in the application folder instead of next to the
        /// temp project file.
        /// </summary>
        public AccountTypes Account { get; set; } = AccountTypes.EndUser;
        #endregion

        #region NX1
        /// <summary>
        /// 主音量大小
        /// </summary>
        public int MainVolumeValue { get; private set; }
        /// <summary>
        /// 喇叭值大小
        /// </summary>
        public int PpGainValue { get; private set; }
        /// <summary>
        /// IS是否變更
        /// </summary>
        public int SpiFlashSize { get; private set; } = 16;
        #endregion

        #endregion

        /// <summary>
        /// bin檔案路徑
        /// </summary>
        public string BinFilePath { get; private set; }
        /// <summary>
        /// 取消下載
        /// </summary>
        private bool IsDownloadCancel { get; set; }
        /// <summary>
        /// Temp file paths waiting to be deleted; ClearGarbage deletes them and empties the list.
        /// The UI thread and the worker threads add to this same list, and workers also call
        /// ClearGarbage from their finally blocks.
        /// </summary>
        public List<string> Garbage { get; } = new List<string>();

        /// <summary>
        /// Manage thread
        /// </summary>
        private Dictionary<Thread, CancellationTokenSource> CurrentThreads { get; } = new Dictionary<Thread, CancellationTokenSource>();
        /// <summary>
        /// ComWorker
        /// </summary>
        private List<IDisposable> DomainApi { get; } = new List<IDisposable>();
        /// <summary>
        /// Every AudioUpate worker body runs inside a lock on this object, so the encoder calls of
        /// two encoding passes never run at the same time even if an older thread is still alive
        /// when a new one starts.
        /// </summary>
        private object LockAudioUpateObject { get; } = new object();

        /// <summary>
        /// 跨執行續必備
        /// </summary>
        private Dispatcher Dispatcher { get; set; }

        #region constructor

        public DataService()
        {
            OtpId = NyOtpId.Nx11P21A;
            // Initialization reads OtpId to compute the ROM sizes, so the chip must be chosen
            // before it runs.
            Initialization();
        }

        #endregion

        #region method

        /// <summary>
        /// Loads the saved settings, hooks the collection, computes ROM sizes and captures the
        /// dispatcher; it must run once from the constructor before any worker is started.
        /// </summary>
        private void Initialization()
        {
            // A null result from Load is replaced by a fresh config, so ToolConfig is never null
            // after construction.
            ToolConfig = new ToolConfigService().Load() ?? new ToolConfigFile();
            var audios = AudioFiles.Select(i => i.AudioFile).ToList();
            // AudioFiles is still empty here, so the program ROM size is computed for the chip
            // alone; ChangeIc recomputes it once files exist.
            SetDefaultProgramRomSize(OtpId, audios, ToolConfig);
            SetOtpRomSize(OtpId);

            // Hooking before any file is added means every model added later gets its
            // PropertyChanged handler attached through AudioFiles_CollectionChanged.
            AudioFiles.CollectionChanged += AudioFiles_CollectionChanged;
            // Dispatcher.CurrentDispatcher returns the dispatcher of the constructing thread;
            // callbacks posted to it run only while that thread pumps messages, which is the UI
            // thread in normal use.
            Dispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Keeps the PropertyChanged subscriptions in step with the list: added models are hooked
        /// and removed models are unhooked, so an edit to a model no longer in the list triggers no
        /// re-encode. Reset, Replace and Move actions are not handled here.
        /// </summary>
        private void AudioFiles_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var newItem in e.NewItems)
                    {
                        var newModel = (AudioFileModel)newItem;
                        newModel.PropertyChanged += Item_PropertyChanged;
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (var oldItem in e.OldItems)
                    {
                        var oldModel = (AudioFileModel)oldItem;
                        oldModel.PropertyChanged -= Item_PropertyChanged;
                    }
                    break;
            }
        }

        /// <summary>
        /// Only LoudnessValue and QualityType edits restart work; any other property change on a
        /// model is ignored.
        /// </summary>
        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(AudioFileModel.LoudnessValue) || e.PropertyName == nameof(AudioFileModel.QualityType))
            {
                // An edit turns optimization off, so earlier optimized factors are not reused and
                // the user must call AudiosOptimize again.
                ChagedOptimize(this, false);
                ProgressChanged(this, 0);
                // Ending the try-me state also clears BinFilePath, so a bin built from the old
                // settings is not downloaded after the edit.
                TryMeErrorEnd(false, string.Empty);
                ImmediateUpdateAudio();
            }
        }

        /// <summary>
        /// Switches the target chip. It resets each audio's encoding factor to the new family's
        /// default, marks every audio for rebuild, recomputes the program and OTP ROM sizes, turns
        /// optimization off and zeroes progress. It then raises ChangeIcSeries with the new id,
        /// ends any try-me state and starts a new encoding pass.
        /// </summary>
        public void ChangeIc(object sender, NyOtpId id)
        {
            OtpId = id;
            var toolConfig = ToolConfig;
            var audios = AudioFiles.Select(i => i.AudioFile).ToList();
            // The family must come from the already updated OtpId, because the default factors and
            // the encoder path both depend on the new chip.
            var chipFamily = new ChipService().GetNyChipFamily(OtpId);
            SetDefaultVoiceFactor(chipFamily, audios, toolConfig);
            foreach (var audio in audios)
            {
                audio.IsNeedToRebuilded = true;
            }
            // Uses the current audio list, unlike the empty list seen at construction.
            SetDefaultProgramRomSize(OtpId, audios, ToolConfig);
            SetOtpRomSize(OtpId);
            ChagedOptimize(this, false);
            ProgressChanged(this, 0);
            ChangeIcSeries?.Invoke(sender, id);
            TryMeErrorEnd(false, string.Empty);
            ImmediateUpdateAudio();
        }

        /// <summary>
        /// Changing the account starts no re-encode; the value is read only when an export config
        /// is built.
        /// </summary>
        public void ChangeAccount(object sender, AccountTypes accountTypes)
        {
            Account = accountTypes;
            ChangeAccountTypes?.Invoke(sender, accountTypes);
        }

        public void RefreshBrowsers(object sender)
        {
            RefreshFileBrowsers?.Invoke(sender);
        }

        /// <summary>
        /// Turns byte counts into a fraction rounded up to hundredths. For example 1500 of 10000
        /// gives ceil(15.0) / 100 = 0.15, 1 of 10000 gives ceil(0.01) = 1, so 0.01, and 12000 of
        /// 10000 gives 1.2, so values above 1 mean the data does not fit.
        /// </summary>
        public void ChangedRomSize(object sender, long totalRomSize, long otpRomSize)
        {
            var romSizePercentage = Math.Ceiling((double)totalRomSize / otpRomSize * 100) / 100;
            // A non-zero total that still comes out as zero is raised to 0.01, so used ROM is not
            // shown as empty.
            if (totalRomSize != 0 && Math.Abs(romSizePercentage) <= 0)
            {
                romSizePercentage = 0.01;
            }
            ChangedRomSize(sender, romSizePercentage);
        }

        /// <summary>
        /// Forwards the fraction unchanged to RomSizeChanged handlers on whatever thread calls it.
        /// </summary>
        public void ChangedRomSize(object sender, double romSizePercentage)
        {
            RomSizeChanged?.Invoke(sender, romSizePercentage);
        }

        /// <summary>
        /// Stores the flag that the next encoding pass reads, and raises OptimizeChanged on every
        /// call, even when the value is unchanged.
        /// </summary>
        public void ChagedOptimize(object sender, bool isOptimize)
        {
            IsOptimize = isOptimize;
            OptimizeChanged?.Invoke(sender, IsOptimize);
        }

        /// <summary>
        /// Raises ProgressValueChanged on the calling thread. DownloadBinFile(object) and BuildBin
        /// call it directly from worker threads, so handlers must not assume the UI thread.
        /// </summary>
        public void ProgressChanged(object sender, double value)
        {
            ProgressValueChanged?.Invoke(sender, value);
        }

        public void TryMeFinish(object sender, bool isFine, string message)
        {
            TryMeFinishEvent?.Invoke(sender, isFine, message);
        }

        public void DownloadFinish(object sender, DeviceType deviceType, bool isFine, string message)
        {
            DownloadFinishEvent?.Invoke(sender, deviceType, isFine, message);
        }

        /// <summary>
        /// 開始下載時、結束下載時會去呼叫         
        /// IsDownloading = true; Finish_MethodName
        /// IsDownloading = false; Finsih_MethodName
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="isFine"></param>
        /// <param name="message"></param>
        public void Downloading(object sender, DeviceType deviceType, bool isDownloading, string methodName)
        {
            DownloadingEvent?.Invoke(sender, deviceType, isDownloading, methodName);
        }

        /// <summary>
        /// 關閉時的紀錄
        /// </summary>
        public void CloseMethod()
        {
            // Threads are stopped before the temp files are deleted, so a worker is not left
            // writing files that have just been removed.
            ClearThreads();
            ClearGarbage();
        }

        /// <summary>
        /// Writes the given id and password and a fixed version string into the in-memory config,
        /// then saves the whole config to storage.
        /// </summary>
        public void SaveToolConfig(string username, string password)
        {
            var toolConfig = ToolConfig;
            toolConfig.ProductVersion = "Build 250829.809";
            toolConfig.Id = username;
            toolConfig.Password = password;
            SaveToolConfig();
        }

        /// <summary>
        /// 目前NX1專用，需要發連線，會影響MainVolume的值(按下退回時)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="value"></param>
        public void SetMainVolumeValue(object sender, int value)
        {
            // The volume is only read when an export config is built, so no re-encode is started;
            // ending try-me state drops the bin built with the old volume.
            MainVolumeValue = value;
            TryMeErrorEnd(false, string.Empty);
        }

        /// <summary>
        /// 目前NX1專用，需要發連線，會影響PpGain的值(按下退回時)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="value"></param>
        public void SetPpGainValue(object sender, int value)
        {
            // Same handling as the main volume: no re-encode, but the last built bin is dropped.
            PpGainValue = value;
            TryMeErrorEnd(false, string.Empty);
        }

        /// <summary>
        /// Saves whatever ToolConfig currently holds through a new ToolConfigService.
        /// </summary>
        public void SaveToolConfig() => new ToolConfigService().Save(ToolConfig);

        /// <summary>
        /// 錄音檔最佳化
        /// </summary>
        public void AudiosOptimize()
        {
            // The flag is set before the re-encode starts, so the new worker reads IsOptimize as
            // true and runs its optimize step.
            ChagedOptimize(this, true);
            TryMeErrorEnd(false, string.Empty);
            ImmediateUpdateAudio();
        }

        /// <summary>
        /// 當CORE目前設定改變時
        /// </summary>
        public void SettingChanged()
        {
            // Re-encodes with the current settings without touching the optimize flag.
            TryMeErrorEnd(false, string.Empty);
            ImmediateUpdateAudio();
        }

        /// <summary>
        /// 當IS改變時(NX1專用)        
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="value"></param>
        /// <param name="isChangeValueOnly">只是改變目前SpiFlashSize的值,不影響全域性連動</param>
        public void SetSpiFlash(object sender, int value, bool isChangeValueOnly = false)
        {
            // SpiFlashSize is read by AudioUpateNx1 and by the Nx1 export options. With
            // isChangeValueOnly the stored size changes, but the shown ROM usage stays as last
            // computed until something else calls ImmediateUpdateAudio.
            SpiFlashSize = value;
            if (isChangeValueOnly)
            {
                return;
            }
            TryMeErrorEnd(false, string.Empty);
            ChagedOptimize(this, false);
            ImmediateUpdateAudio();
        }

        /// <summary>
        /// Each Remove raises a Remove notification that unhooks the model; the encoding pass then
        /// runs once for the whole batch.
        /// </summary>
        public void RemoveAudios(List<AudioFileModel> audios)
        {
            ChagedOptimize(this, false);
            foreach (var audio in audios)
            {
                AudioFiles.Remove(audio);
            }
            TryMeErrorEnd(false, string.Empty);
            ImmediateUpdateAudio();
        }

        /// <summary>
        /// Adds audio files in this order: it refuses when the list already holds 255 entries,
        /// checks the paths against the existing files, shows one message box for each rejected
        /// entry, adds the accepted paths with the chip family's default settings, and then
        /// re-encodes once.
        /// </summary>
        public void AddAudio(List<string> paths)
        {
            var audioService = new AudioService();
            var dialogService = new DialogService();
            var chipService = new ChipService();
            var chipFamily = chipService.GetNyChipFamily(OtpId);

            // The limit counts only files already in the list, so every accepted path in the same
            // call is still added, even when that takes the total past 255.
            if (AudioFiles.Count == byte.MaxValue)
            {
                var message = DMessageDictionary.GetMessage(2);
                dialogService.ShowMessageBox(this, message, ToolConfig.ToolName, MessageBoxButton.OK, MessageBoxImage.Hand, true);
                return;
            }

            var audios = AudioFiles.Select(i => i.AudioFile).ToList();
            // Each string in the returned list is shown as its own message box, and the accepted
            // paths come back through acceptPaths.
            var verfiedPaths = audioService.VerifyAudioFiles(audios, paths, out var acceptPaths);
            if (verfiedPaths.Count != 0)
            {
                foreach (var path in verfiedPaths)
                {
                    dialogService.ShowMessageBox(this, path, ToolConfig.ToolName, MessageBoxButton.OK, MessageBoxImage.Hand, true);
                }
            }

            // When nothing is accepted, the optimize flag, try-me state and encoding are left as
            // they were.
            if (acceptPaths.Count == 0)
            {
                return;
            }

            ChagedOptimize(this, false);
            foreach (var acceptPath in acceptPaths)
            {
                AddAuido(acceptPath, chipFamily);
            }
            TryMeErrorEnd(false, string.Empty);
            ImmediateUpdateAudio();
        }

        /// <summary>
        /// Builds an AudioFile with the chip family's default factor, wraps it in a model and adds
        /// it; the Add notification hooks its PropertyChanged.
        /// </summary>
        private void AddAuido(string path, NyChipFamily chipFamily)
        {
            AudioFile audioFile;

            // Valratra uses its own default factor. Every other family starts at MediumQuality, and Nx1
            // factors are replaced later by SetNx1DefaultFactor.
            if (chipFamily == NyChipFamily.Ny7A)
            {
                audioFile = GetNy7AudioFile(path);
            }
            else
            {
                audioFile = GetDefaultAudioFile(path);
            }
            var model = new AudioFileModel(audioFile);
            AudioFiles.Add(model);
        }

        /// <summary>
        /// 依巨集方式取得AudioFile
        /// </summary> 
        /// <param name="path"></param>
        /// <returns></returns>
        private AudioFile GetDefaultAudioFile(string path)
        {
            // The audio type comes from the extension text in the path; quality always starts at
            // High.
            return new AudioFile
            {
                FilePath = path,
                AudioType = GetAudioType(path),
                // 設定值調整巨集時，更改此處
                VoiceEncodingFactor = VoiceEncodingFactor.MediumQuality,
                Quality = QualityTypes.High,
            };
        }

        /// <summary>
        /// 依巨集方式取得AudioFile
        /// </summary>
        /// <param name="path"></param>/// 
        /// <returns></returns>
        private AudioFile GetNy7AudioFile(string path)
        {
            return new AudioFile
            {
                FilePath = path,
                AudioType = GetAudioType(path),
                VoiceEncodingFactor = VoiceEncodingFactor.VALRATRA_QUAL,
                Quality = QualityTypes.High,
            };
        }

        /// <summary>
        /// 即時更新Rom Size、Format用
        /// </summary>
        public void ImmediateUpdateAudio()
        {
            // Stops every tracked worker, including a download that is running, and deletes queued
            // temp files before starting one new encoding thread, so an older pass does not keep
            // reporting over a newer one.
            ClearThreads();
            ClearGarbage();
            var icBody = OtpId;
            var chipFamily = new ChipService().GetNyChipFamily(icBody);
            // Ny3B, Ny2A and the two Nx1 families have their own encoder tool paths; every other
            // family goes through AudioUpate.
            switch (chipFamily)
            {
                case NyChipFamily.Ny3B:
                    Ny3BAudioUpdate();
                    break;
                case NyChipFamily.Ny2A:
                    Ny2AAudioUpdate();
                    break;
                case NyChipFamily.Nx1A:
                case NyChipFamily.Nx1EF:
                    Nx1AudioUpdate();
                    break;
                default:
                    DefaultAudioUpdate();
                    break;
            }
        }

        /// <summary>
        /// 單獨Nx1的錄音檔編碼更新
        /// </summary>
        private void Nx1AudioUpdate()
        {
            // The quality-based bandwidths and factors are set on the calling thread before the
            // worker starts, so the worker reads values that match the current settings.
            var toolConfig = ToolConfig;
            //借用BaseBand、Bandwidth做更改
            var audios = AudioFiles.Select(i => i.AudioFile).ToList();
            SetNx1DefaultFactor(audios, toolConfig);
            var tokenSource = new CancellationTokenSource();
            var token = tokenSource.Token;
            // Each worker thread gets en-US culture for both formatting and resource lookup,
            // whatever the user's locale is.
            var thread = new Thread(AudioUpateNx1)
            {
                CurrentUICulture = new CultureInfo("en-US"),
                CurrentCulture = new CultureInfo("en-US")
            };
            // Registering the thread with its token source lets ClearThreads cancel and abort it;
            // the token is passed as the start argument, which the worker checks before doing
            // anything.
            CurrentThreads.Add(thread, tokenSource);
            thread.Start(token);
        }

        /// <summary>
        /// 單獨Ny3B的錄音檔編碼更新
        /// </summary>
        private void Ny3BAudioUpdate()
        {
            var toolConfig = ToolConfig;
            //借用BaseBand、Bandwidth做更改
            var audios = AudioFiles.Select(i => i.AudioFile).ToList();
            // Resets every audio to MediumQuality before encoding, so a factor from an earlier
            // optimize is dropped; the worker's optimize step, when enabled, computes a new one.
            SetDefaultFactor(audios);
            var tokenSource = new CancellationTokenSource();
            var token = tokenSource.Token;
            var thread = new Thread(AudioUpateNy3B)
            {
                CurrentUICulture = new CultureInfo("en-US"),
                CurrentCulture = new CultureInfo("en-US")
            };
            CurrentThreads.Add(thread, tokenSource);
            thread.Start(token);
        }

        /// <summary>
        /// 單獨Ny2A的錄音檔編碼更新
        /// </summary>
        private void Ny2AAudioUpdate()
        {
            var toolConfig = ToolConfig;
            //借用BaseBand、Bandwidth做更改
            var audios = AudioFiles.Select(i => i.AudioFile).ToList();
            // Same factor reset as for Ny3B before the tone encoder worker starts.
            SetDefaultFactor(audios);
            var tokenSource = new CancellationTokenSource();
            var token = tokenSource.Token;
            var thread = new Thread(AudioUpateNy2A)
            {
                CurrentUICulture = new CultureInfo("en-US"),
                CurrentCulture = new CultureInfo("en-US")
            };
            CurrentThreads.Add(thread, tokenSource);
            thread.Start(token);
        }
        /// <summary>
        /// No factors are reset here; AudioUpate sets them itself after encoding when optimization
        /// is off.
        /// </summary>
        private void DefaultAudioUpdate()
        {
            var tokenSource = new CancellationTokenSource();
            var token = tokenSource.Token;
            var thread = new Thread(AudioUpate)
            {
                CurrentUICulture = new CultureInfo("en-US"),
                CurrentCulture = new CultureInfo("en-US")
            };
            CurrentThreads.Add(thread, tokenSource);
            thread.Start(token);
        }

        /// <summary>
        /// Picks the default factor rule for a chip family: Ny7A and Ny6A have fixed factors, both
        /// Nx1 families take quality-based values from the config, and every other family uses
        /// MediumQuality.
        /// </summary>
        private void SetDefaultVoiceFactor(NyChipFamily chipFamily, List<AudioFile> audioFiles, ToolConfigFile toolConfig)
        {
            switch (chipFamily)
            {
                case NyChipFamily.Ny7A:
                    SetNy7DefaultFactor(audioFiles);
                    break;
                case NyChipFamily.Ny6A:
                    SetNy6DefaultFactor(audioFiles);
                    break;
                case NyChipFamily.Nx1A:
                case NyChipFamily.Nx1EF:
                    SetNx1DefaultFactor(audioFiles, toolConfig);
                    break;
                default:
                    SetDefaultFactor(audioFiles);
                    break;
            }
        }

        /// <summary>
        /// Only files whose factor differs are written, so at the end every file holds
        /// MediumQuality.
        /// </summary>
        private void SetDefaultFactor(List<AudioFile> audioFiles)
        {
            foreach (var audioFile in audioFiles)
            {
                if (audioFile.VoiceEncodingFactor != VoiceEncodingFactor.MediumQuality)
                {
                    audioFile.VoiceEncodingFactor = VoiceEncodingFactor.MediumQuality;
                }
            }
        }

        private void SetNy7DefaultFactor(List<AudioFile> audioFiles)
        {
            foreach (var audioFile in audioFiles)
            {
                if (audioFile.VoiceEncodingFactor != VoiceEncodingFactor.VALRATRA_QUAL)
                {
                    audioFile.VoiceEncodingFactor = VoiceEncodingFactor.VALRATRA_QUAL;
                }
            }
        }

        private void SetNy6DefaultFactor(List<AudioFile> audioFiles)
        {
            foreach (var audioFile in audioFiles)
            {
                if (audioFile.VoiceEncodingFactor != VoiceEncodingFactor.NY6_QUAL)
                {
                    audioFile.VoiceEncodingFactor = VoiceEncodingFactor.NY6_QUAL;
                }
            }
        }

        /// <summary>
        /// Converts the config's High, Middle and Low bandwidth settings through AudioService and
        /// asks Rule for the recommended Huffman-code factor for each one. It then gives each audio
        /// the pair that matches its Quality; for example, a Middle file gets middleBandwidth and
        /// middleFactor. A file whose Quality is none of the three keeps its values.
        /// </summary>
        private void SetNx1DefaultFactor(List<AudioFile> audioFiles, ToolConfigFile toolConfig)
        {
            var service = new AudioService();
            var highBandwidth = service.GetVoiceEncodingBandwidth(toolConfig.HighBandwidth);
            var middleBandwidth = service.GetVoiceEncodingBandwidth(toolConfig.MiddleBandwidth);
            var lowBandwidth = service.GetVoiceEncodingBandwidth(toolConfig.LowBandwidth);

            var highFactor = Rule.GetNX1AlgorithmRecommendFactor(VoiceEncodingAlgorithm.HuffmanCode, highBandwidth);
            var middleFactor = Rule.GetNX1AlgorithmRecommendFactor(VoiceEncodingAlgorithm.HuffmanCode, middleBandwidth);
            var lowFactor = Rule.GetNX1AlgorithmRecommendFactor(VoiceEncodingAlgorithm.HuffmanCode, lowBandwidth);

            foreach (var audioFile in audioFiles)
            {
                //key is QualityTypes
                switch (audioFile.Quality)
                {
                    case QualityTypes.High:
                        audioFile.VoiceEncodingBandwidth = highBandwidth;
                        audioFile.VoiceEncodingFactor = highFactor;
                        break;
                    case QualityTypes.Middle:
                        audioFile.VoiceEncodingBandwidth = middleBandwidth;
                        audioFile.VoiceEncodingFactor = middleFactor;
                        break;
                    case QualityTypes.Low:
                        audioFile.VoiceEncodingBandwidth = lowBandwidth;
                        audioFile.VoiceEncodingFactor = lowFactor;
                        break;
                }
            }           
        }

        /// <summary>
        /// 取得錄音檔Ram size
        /// </summary>       
        private void AudioUpate(object token)
        {
            // The start argument must be a boxed CancellationToken; anything else ends the thread
            // without doing any work or posting any event.
            if (token is CancellationToken == false)
            {
                return;
            }

            // This is the shared Garbage list itself, so wave files that GetOutputWaveFiles queues
            // are deleted by the ClearGarbage call in finally.
            var waveFileGarbages = Garbage;
            var cancellationToken = (CancellationToken)token;
            long? usedRomSize = null;
            // After GetTotalRomSize runs, this holds the chip's OTP ROM size from its out
            // parameter. If the pass throws first, usedRomSize stays null and no ROM event is
            // posted.
            long calUsedRomSize = 1;
            var errorMessages = new List<string>();
            var icBody = OtpId;
            // The list is new but the AudioFile objects are the ones inside the UI models, so the
            // factor and RomSize writes below show up in the models.
            var audios = AudioFiles.Select(i => i.AudioFile).ToList();
            lock (LockAudioUpateObject)
            {
                try
                {
                    var toolConfig = ToolConfig;
                    var chipFamily = new ChipService().GetNyChipFamily(icBody);
                    var projectConfig = new ProjectConfig
                    {
                        ToolConfig = toolConfig,
                        AudioFiles = audios,
                        OtpId = icBody,
                    };
                    var audioService = new AudioService();
                    var programRomSize = ProgramRomSize;
                    var isOptimize = IsOptimize;
                    //留時間umount
                    Thread.Sleep(1500);
                    // Returns a map from each source path to its output wave path. This is the
                    // only worker that passes the real IsOptimize here; the others always pass
                    // true.
                    var outputWaves = audioService.GetOutputWaveFiles(projectConfig, isOptimize, cancellationToken, ref errorMessages, ref waveFileGarbages);

                    foreach (var audio in projectConfig.AudioFiles)
                    {
                        // An audio with no output wave keeps its previous RomSize, which still
                        // counts toward the total.
                        if (outputWaves.ContainsKey(audio.FilePath) == false)
                        {
                            continue;
                        }
                        var outputWave = outputWaves[audio.FilePath];
                        audioService.SetVoiceRomsize(audio, outputWave, chipFamily);
                    }

                    // With optimization on, OptimizeVoiceEncode sets the factors from the waves
                    // and the program ROM size; otherwise every audio goes back to the family
                    // default below.
                    if (isOptimize == true)
                    {
                        audioService.OptimizeVoiceEncode(projectConfig, outputWaves, programRomSize, ref waveFileGarbages);
                    }
                    else
                    {
                        var factor = VoiceEncodingFactor.MediumQuality;
                        // Ny7A uses its own default factor here too, matching GetNy7AudioFile.
                        if (chipFamily == NyChipFamily.Ny7A)
                        {
                            factor = VoiceEncodingFactor.VALRATRA_QUAL;
                        }

                        foreach (var audio in audios)
                        {
                            audio.VoiceEncodingFactor = factor;
                        }
                    }
                    // rom size調整到剛好
                    usedRomSize = GetTotalRomSize(icBody, audios, toolConfig, programRomSize, out calUsedRomSize);
                }
                catch (Exception ex)
                {
                    var message = ex.Message;
                }
                finally
                {
                    // Runs after success, failure or cancellation: it raises a Duration change on
                    // every model so bound views refresh, then deletes the queued temp files.
                    foreach (var i in AudioFiles)
                    {
                        i.RaisePropertyChanged(nameof(i.Duration));
                    }

                    ClearGarbage();
                    // The ROM event is posted only when the total was computed; the long overload
                    // on the UI thread turns it into a fraction.
                    if (usedRomSize != null)
                    {
                        // calUsedRomSize is the OTP ROM size here, so it becomes the denominator,
                        // and the summed audio and program size becomes the numerator.
                        var maxOtp = Convert.ToInt64(calUsedRomSize);
                        var totalRom = Convert.ToInt64(usedRomSize);
                        Dispatcher?.BeginInvoke(new Action<object, long, long>(ChangedRomSize), this, totalRom, maxOtp);
                    }
                }
            }
        }

        /// <summary>
        /// 取得錄音檔Ram size
        /// </summary>       
        private void AudioUpateNx1(object token)
        {
            // Sends the whole audio list to the SPI encoder tool, runs its optimizer when enabled,
            // copies each file's ROM size and factor back, and reports used ROM against the
            // maximum the tool returns.
            var derbies = Garbage;
            if (token is CancellationToken == false)
            {
                return;
            }

            var waveFileGarbages = Garbage;
            var cancellationToken = (CancellationToken)token;
            long? usedRomSize = null, maxOtpSize = null;
            var errorMessages = new List<string>();
            var icBody = OtpId;
            var audios = AudioFiles.Select(i => i.AudioFile).ToList();
            var spiRomSize = SpiFlashSize;
            // With no audio, it reports zero usage of the SPI flash without starting the tool. For
            // example, 16 gives 1024 * 1024 * 16 = 16,777,216 bytes. This return happens before
            // the lock, so the finally block below does not run.
            if (audios.Count == 0)
            {
                var maxOtp = 1024 * 1024 * spiRomSize;
                Dispatcher?.BeginInvoke(new Action<object, long, long>(ChangedRomSize), this, 0, maxOtp);
                return;
            }

            // GetTempFileName creates an empty file, so both it and the .spiprj name derived from
            // it are queued for deletion.
            var prjPath = System.IO.Path.GetTempFileName();
            derbies.Add(prjPath);
            prjPath = System.IO.Path.ChangeExtension(prjPath, ".spiprj");
            derbies.Add(prjPath);
            lock (LockAudioUpateObject)
            {
                try
                {
                    var toolConfig = ToolConfig;
                    var chipService = new ChipService();
                    var chipFamily = chipService.GetNyChipFamily(icBody);
                    var chip = chipService.ConvertChipFamily(chipFamily);

                    var projectConfig = new ProjectConfig
                    {
                        ToolConfig = toolConfig,
                        AudioFiles = audios,
                        OtpId = icBody,
                    };
                    var audioService = new AudioService();
                    var programRomSize = ProgramRomSize;
                    var isOptimize = IsOptimize;
                    //留時間umount
                    Thread.Sleep(1500);
                    // Always asks for optimized wave output; the encoder's own Optimize call below
                    // is what follows IsOptimize.
                    var outputWaves = audioService.GetOutputWaveFiles(projectConfig, true, cancellationToken, ref errorMessages, ref waveFileGarbages);   
                    var sections = new List<Quaneno.SpiEncoder.Domain.VoiceSectionInformation>();

                    foreach (var audio in audios)
                    {
                        // The indexer throws if a file got no output wave; the catch below absorbs
                        // it, and no ROM event is posted for that pass.
                        var wavePath = outputWaves[audio.FilePath];
                        var section = new Quaneno.SpiEncoder.Domain.VoiceSectionInformation
                        {
                            Bandwidth = audio.VoiceEncodingBandwidth,
                            Factor = audio.VoiceEncodingFactor,
                            FilePath = wavePath,
                        };
                        sections.Add(section);
                    }

                    // While in use, the tool wrapper is listed in DomainApi so ClearThreads can
                    // dispose it from another thread. It is removed only on the path that reaches
                    // the end of this block; ClearThreads empties the list in every case.
                    using (var worker = new Quaneno.SpiEncoder.Domain.DomainApi_MP3Like(PathInfoUtils.GetToolPath(ToolId.SPI_ENCODER_NX)))
                    {
                        DomainApi.Add(worker);
                        // If the tool fails to load, the method returns; finally still refreshes
                        // durations and deletes temp files, but usedRomSize is null, so no ROM
                        // event is posted.
                        var errorCode = worker.Load();
                        if (errorCode != Quaneno.SpiEncoder.Domain.LoadErrorCode.Success)
                        {
                            return;
                        }

                        // Nx1EF always uses 48; other families use the configured high clock
                        // frequency, which Convert.ToByte rejects above 255.
                        var clockFrequency = Convert.ToByte(chipFamily == NyChipFamily.Nx1EF ? 48 : (int)toolConfig.HighClockFrequency);
                        var result = worker.GenerateDefaultProject(prjPath, chip, spiRomSize, clockFrequency, sections, true);
                        // Cancellation is checked only between tool calls, so a call that has
                        // already started runs to its end.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            return;
                        }
                        if (isOptimize == true)
                        {
                            result = worker.Optimize(prjPath);
                        }
                        if (cancellationToken.IsCancellationRequested)
                        {
                            return;
                        }
                        var resultSection = result.VoiceSectionInformation;

                        foreach (var audio in audios)
                        {
                            // The tool keys its results by file name without folder, so each
                            // output wave is matched by name. An audio with no match keeps its
                            // previous ROM size and factor.
                            var wavePath = System.IO.Path.GetFileName(outputWaves[audio.FilePath]);
                            Quaneno.SpiEncoder.Domain.VoiceSectionInformation found = null;
                            foreach (var sectionPair in resultSection)
                            {
                                if (sectionPair.Key != wavePath)
                                {
                                    continue;
                                }
                                found = sectionPair.Value;
                                break;
                            }
                            if (found != null)
                            {
                                audio.RomSize = found.RomSize;
                                audio.VoiceEncodingFactor = found.Factor;
                            }
                        }

                        // rom size調整到剛好
                        usedRomSize = result.UsedRomSize;
                        // The maximum comes from the tool's result, not from OtpRomSize, so the
                        // ROM fraction is based on the SPI layout.
                        maxOtpSize = result.MaxRomSize;
                        DomainApi.Remove(worker);
                    }
                }
                catch (Exception ex)
                {
                    var message = ex.Message;
                }
                finally
                {
                    foreach (var i in AudioFiles)
                    {
                        i.RaisePropertyChanged(nameof(i.Duration));
                    }

                    ClearGarbage();
                    // Example: 3,000,000 used of 16,777,216 posts those two values, and the long
                    // overload turns them into ceil(17.88) / 100 = 0.18.
                    if (usedRomSize != null && maxOtpSize != 0)
                    {
                        var maxOtp = Convert.ToInt64(maxOtpSize);
                        var totalRom = Convert.ToInt64(usedRomSize);
                        Dispatcher?.BeginInvoke(new Action<object, long, long>(ChangedRomSize), this, totalRom, maxOtp);
                    }
                }
            }
        }

        /// <summary>
        /// 取得錄音檔Ram size
        /// </summary>       
        private void AudioUpateNy3B(object token)
        {
            // Follows the same flow as AudioUpateNx1, but with the speech encoder tool, a .prj
            // project, a play speed per file from ProjectNy3B and the chip passed as a string
            // code. Optimize writes to a separate temp project, and no cancellation checks follow
            // the tool calls.
            var derbies = Garbage;
            if (token is CancellationToken == false)
            {
                return;
            }

            var waveFileGarbages = Garbage;
            var cancellationToken = (CancellationToken)token;
            long? usedRomSize = null, maxOtpSize = null;
            var errorMessages = new List<string>();
            var icBody = OtpId;
            var audios = AudioFiles.Select(i => i.AudioFile).ToList();
            var prjPath = System.IO.Path.GetTempFileName();
            derbies.Add(prjPath);
            prjPath = System.IO.Path.ChangeExtension(prjPath, ".prj");
            derbies.Add(prjPath);
            lock (LockAudioUpateObject)
            {
                try
                {
                    var toolConfig = ToolConfig;
                    var chipService = new ChipService();
                    var chipFamily = chipService.GetNyChipFamily(icBody);
                    var projectConfig = new ProjectConfig
                    {
                        ToolConfig = toolConfig,
                        AudioFiles = audios,
                        OtpId = icBody,
                    };
                    var audioService = new AudioService();
                    var projectService = new ProjectService();
                    // If the project service returns some other type, project is null, the first
                    // GetPlaySpeedValue call throws, and the catch below ends the pass without a
                    // ROM event.
                    var project = projectService.GetImportExportFile(chipFamily) as ProjectNy3B;
                    var programRomSize = ProgramRomSize;
                    var isOptimize = IsOptimize;
                    //留時間umount
                    Thread.Sleep(1500);
                    var outputWaves = audioService.GetOutputWaveFiles(projectConfig, true, cancellationToken, ref errorMessages, ref waveFileGarbages);
                    var sections = new List<Quaneno.QSpeech.Domain.VoiceSectionInformation>();

                    foreach (var audio in audios)
                    {
                        var wavePath = outputWaves[audio.FilePath];
                        // The play speed depends on the file's quality level and the tool config.
                        var playSpeed = project.GetPlaySpeedValue(audio.Quality, projectConfig.ToolConfig);

                        var section = new Quaneno.QSpeech.Domain.VoiceSectionInformation
                        {
                            Factor = audio.VoiceEncodingFactor,
                            FilePath = wavePath,
                            PlaySpeed = playSpeed,
                        };
                        sections.Add(section);
                    }

                    using (var worker = new Quaneno.QSpeech.Domain.DomainApi_MP3Like(PathInfoUtils.GetToolPath(ToolId.QSPEECH_QD11)))
                    {
                        DomainApi.Add(worker);
                        var errorCode = worker.Load();
                        if (errorCode != Quaneno.QSpeech.Domain.LoadErrorCode.Success)
                        {
                            return;
                        }
                        // This tool takes the chip as the string EnumUtils gives for the OTP id
                        // rather than a chip enum and flash size.
                        var icCode = EnumUtils.GetString(projectConfig.OtpId);
                        var result = worker.GenerateDefaultProject(prjPath, icCode, sections);

                        if (isOptimize == true)
                        {
                            // The optimized project goes to a second temp file, which is also
                            // queued for deletion.
                            var optPrjPath = System.IO.Path.GetTempFileName();
                            derbies.Add(optPrjPath);
                            result = worker.Optimize(prjPath, optPrjPath);
                        }
                        var resultSection = result.VoiceSectionInformation;

                        foreach (var audio in audios)
                        {
                            var wavePath = System.IO.Path.GetFileName(outputWaves[audio.FilePath]);
                            Quaneno.QSpeech.Domain.VoiceSectionInformation found = null;
                            foreach (var sectionPair in resultSection)
                            {
                                if (sectionPair.Key != wavePath)
                                {
                                    continue;
                                }
                                found = sectionPair.Value;
                                break;
                            }
                            if (found != null)
                            {
                                audio.RomSize = found.RomSize;
                                audio.VoiceEncodingFactor = found.Factor;
                            }
                        }

                        // rom size調整到剛好
                        usedRomSize = result.UsedRomSize;
                        maxOtpSize = result.MaxRomSize;
                        DomainApi.Remove(worker);
                    }
                }
                catch (Exception ex)
                {
                    var message = ex.Message;
                }
                finally
                {
                    foreach (var i in AudioFiles)
                    {
                        // This path asks each model to recompute its duration, where the Nx1 and
                        // default paths only raise the Duration change.
                        i.UpdateDuration();
                    }

                    ClearGarbage();
                    if (usedRomSize != null && maxOtpSize != 0)
                    {
                        var maxOtp = Convert.ToInt64(maxOtpSize);
                        var totalRom = Convert.ToInt64(usedRomSize);
                        Dispatcher?.BeginInvoke(new Action<object, long, long>(ChangedRomSize), this, totalRom, maxOtp);
                    }
                }
            }
        }

        /// <summary>
        /// 取得錄音檔Ram size
        /// </summary>       
        private void AudioUpateNy2A(object token)
        {
            // Follows the same flow as AudioUpateNy3B, using the tone encoder tool and the play
            // speed index that ProjectNy2A gives for each quality level.
            var derbies = Garbage;
            if (token is CancellationToken == false)
            {
                return;
            }

            var waveFileGarbages = Garbage;
            var cancellationToken = (CancellationToken)token;
            long? usedRomSize = null, maxOtpSize = null;
            var errorMessages = new List<string>();
            var icBody = OtpId;
            var audios = AudioFiles.Select(i => i.AudioFile).ToList();
            var prjPath = System.IO.Path.GetTempFileName();
            derbies.Add(prjPath);
            prjPath = System.IO.Path.ChangeExtension(prjPath, ".prj");
            derbies.Add(prjPath);
            lock (LockAudioUpateObject)
            {
                try
                {
                    var toolConfig = ToolConfig;
                    var chipService = new ChipService();
                    var chipFamily = chipService.GetNyChipFamily(icBody);
                    var projectConfig = new ProjectConfig
                    {
                        ToolConfig = toolConfig,
                        AudioFiles = audios,
                        OtpId = icBody,
                    };
                    var audioService = new AudioService();
                    var projectService = new ProjectService();
                    // A project of another type gives null here, and the catch absorbs the
                    // exception that GetVoiceFilePlaySpeedIndex then raises.
                    var project = projectService.GetImportExportFile(chipFamily) as ProjectNy2A;
                    var programRomSize = ProgramRomSize;
                    var isOptimize = IsOptimize;
                    //留時間umount
                    Thread.Sleep(1500);
                    var outputWaves = audioService.GetOutputWaveFiles(projectConfig, true, cancellationToken, ref errorMessages, ref waveFileGarbages);
                    var sections = new List<Quaneno.QTone.Domain.VoiceSectionInformation>();

                    foreach (var audio in audios)
                    {
                        var wavePath = outputWaves[audio.FilePath];
                        var playSpeed = project.GetVoiceFilePlaySpeedIndex(audio.Quality, projectConfig.ToolConfig);

                        var section = new Quaneno.QTone.Domain.VoiceSectionInformation
                        {
                            Factor = audio.VoiceEncodingFactor,
                            FilePath = wavePath,
                            PlaySpeed = playSpeed,
                        };
                        sections.Add(section);
                    }

                    using (var worker = new Quaneno.QTone.Domain.DomainApi_MP3Like(PathInfoUtils.GetToolPath(ToolId.QTONE_QD08)))
                    {
                        DomainApi.Add(worker);
                        var errorCode = worker.Load();
                        if (errorCode != Quaneno.QTone.Domain.LoadErrorCode.Success)
                        {
                            return;
                        }
                        var icCode = EnumUtils.GetString(projectConfig.OtpId);
                        var result = worker.GenerateDefaultProject(prjPath, icCode, sections);

                        if (isOptimize == true)
                        {
                            var optPrjPath = System.IO.Path.GetTempFileName();
                            derbies.Add(optPrjPath);
                            result = worker.Optimize(prjPath, optPrjPath);
                        }
                        var resultSection = result.VoiceSectionInformation;

                        foreach (var audio in audios)
                        {
                            var wavePath = System.IO.Path.GetFileName(outputWaves[audio.FilePath]);
                            Quaneno.QTone.Domain.VoiceSectionInformation found = null;
                            foreach (var sectionPair in resultSection)
                            {
                                if (sectionPair.Key != wavePath)
                                {
                                    continue;
                                }
                                found = sectionPair.Value;
                                break;
                            }
                            if (found != null)
                            {
                                audio.RomSize = found.RomSize;
                                audio.VoiceEncodingFactor = found.Factor;
                            }
                        }

                        // rom size調整到剛好
                        usedRomSize = result.UsedRomSize;
                        maxOtpSize = result.MaxRomSize;
                        DomainApi.Remove(worker);
                    }
                }
                catch (Exception ex)
                {
                    var message = ex.Message;
                }
                finally
                {
                    foreach (var i in AudioFiles)
                    {
                        i.UpdateDuration();
                    }

                    ClearGarbage();
                    if (usedRomSize != null && maxOtpSize != 0)
                    {
                        var maxOtp = Convert.ToInt64(maxOtpSize);
                        var totalRom = Convert.ToInt64(usedRomSize);
                        Dispatcher?.BeginInvoke(new Action<object, long, long>(ChangedRomSize), this, totalRom, maxOtp);
                    }
                }
            }
        }
        /// <summary>
        /// 取得錄音檔Total ROM size
        /// </summary>
        /// <param name="audios"></param>
        /// <returns></returns>
        private long GetTotalRomSize(NyOtpId otpId, List<AudioFile> audioFiles, ToolConfigFile config, long programRomSize, out long otpRomsize)
        {
            // Returns the summed audio and program size, and gives the chip's OTP ROM size through
            // otpRomsize for use as the denominator.
            var chip = new ChipService();
            var chipFamily = chip.GetNyChipFamily(otpId);
            otpRomsize = chip.GetOtpRomsize(otpId);
            var romSize = programRomSize;
            var projectConfig = new ProjectConfig
            {
                OtpId = otpId,
                AudioFiles = audioFiles,
                ToolConfig = config,
            };
            var defaultRomSize = GetDefaultRomSize(projectConfig, romSize);
            return defaultRomSize;
        }

        /// <summary>
        /// Adds up the RomSize of every audio and adds the program size only when that sum is not
        /// zero. For example, files of 1000, 2000 and 0 bytes with a program of 4096 give 7096,
        /// while all-zero files give 0 whatever the program size is.
        /// </summary>
        private long GetDefaultRomSize(ProjectConfig config, long programRomSize)
        {
            var projectConfig = config;
            long defaultRomSize = 0;
            foreach (var audioFile in projectConfig.AudioFiles)
            {
                defaultRomSize += audioFile.RomSize;
            }
            defaultRomSize = defaultRomSize != 0 ? defaultRomSize + programRomSize : 0;
            return defaultRomSize;
        }

        /// <summary>
        /// 去副檔名判斷檔案是不是Wav or Mp3
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private AudioTypes GetAudioType(string filePath)
        {
            // Matches with Contains on the lower-cased path, not on the ending, and checks .wav
            // first, so "a.wav.mp3" is typed as Wave.
            if (filePath.ToLower().Contains(".wav"))
            {
                return AudioTypes.Wave;
            }
            else if (filePath.ToLower().Contains(".mp3"))
            {
                return AudioTypes.Mp3;
            }
            else
            {
                return AudioTypes.Unknow;
            }
        }

        /// <summary>
        /// ProgramRomSize預設值
        /// </summary>
        /// <param name="nyOtpId"></param>
        /// <param name="audioFiles"></param>
        /// <param name="config"></param>
        private void SetDefaultProgramRomSize(NyOtpId nyOtpId, List<AudioFile> audioFiles, ToolConfigFile config)
        {
            // Asks ProjectService for the program size of this chip and audio list and stores it
            // in ProgramRomSize.
            var projectConfig = new ProjectConfig
            {
                OtpId = nyOtpId,
                AudioFiles = audioFiles,
                ToolConfig = config,
            };
            var projectService = new ProjectService();
            var romSize = projectService.GetProgramRomSize(projectConfig);
            ProgramRomSize = romSize;
        }

        #region op-rom ui data

        /// <summary>
        /// 設定MP3使用的ROM SIZE(因為結果回傳的類別型態不同，所以分開設定)
        /// </summary>
        /// <param name="buildResult"></param>
        private void SetProgramRomSize(AbstractBuildResult buildResult, NyChipFamily chipFamily)
        {
            // A null result leaves ProgramRomSize unchanged, while any result that is not a QCode
            // build sets it to 0.
            if (buildResult == null)
            {
                return;
            }

            if (buildResult is QCodeBuildResult)
            {
                int programRomSize = (buildResult as QCodeBuildResult).UsedProgramRomSize;
                if (chipFamily == NyChipFamily.Ny7A)
                {
                    // Valratra reserves 2048 extra bytes on top of the reported program size. For
                    // example, 10000 becomes 12048.
                    programRomSize += 2048;
                }
                ProgramRomSize = programRomSize;
            }
            else
            {
                ProgramRomSize = 0;
            }
        }

        /// <summary>
        /// 依IC型號設定OTP Size
        /// </summary>
        /// <param name="otpId"></param>
        private void SetOtpRomSize(NyOtpId otpId)
        {
            // Stores the chip's OTP capacity from ChipService.
            var chipService = new ChipService();
            var romSize = chipService.GetOtpRomsize(otpId);
            OtpRomSize = romSize;
        }
        #endregion

        /// <summary>
        /// 取消下載bin檔
        /// </summary>
        public void CancelDownload()
        {
            // Only sets a flag. Download workers check it at fixed points before and between
            // steps, so a device transfer already under way is not stopped by it.
            IsDownloadCancel = true;
        }

        /// <summary>
        /// Runs on the caller's thread, including the confirmation dialog. It posts Downloading
        /// true first, and each early exit posts DownloadFinish false and then Downloading false.
        /// It builds first only when no bin file exists, the chip is an Nx1 family and try-me is
        /// off; otherwise it downloads the existing bin.
        /// </summary>
        public void DownloadToOtp(UsbDeviceService deviceService, DeviceType deviceType, DownloadActionType downLoadType)
        {
            var icBody = OtpId;
            var service = deviceService;
            var type = deviceType;
            var bin = BinFilePath;
            var actionType = downLoadType;
            var dialogService = new DialogService();
            // Resets the base that device progress is scaled from.
            ProgressBarValue = 0;
            Dispatcher?.BeginInvoke(new Action<object, DeviceType, bool, string>(Downloading), this, type, true, nameof(Mp3Like.Service.DataService.DownloadToOtp));

            if (actionType == DownloadActionType.UnKnow)
            {
                Dispatcher?.BeginInvoke(new Action<object, DeviceType, bool, string>(DownloadFinish), this, type, false, string.Empty);
                Dispatcher?.BeginInvoke(new Action<object, DeviceType, bool, string>(Downloading), this, type, false, nameof(Mp3Like.Service.DataService.DownloadToOtp));
                return;
            }
            // DownloadForce skips the yes/no prompt; every other action asks before anything is
            // written to the device.
            if (actionType == DownloadActionType.DownloadForce == false)
            {
                var message = string.Format(DMessageDictionary.GetMessage(23), deviceService.GetDeviceName(deviceType));
                var result = dialogService.ShowMessageBox(this, message, ToolConfig.ToolName, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, true);
                if (result == MessageBoxResult.No)
                {
                    Dispatcher?.BeginInvoke(new Action<object, DeviceType, bool, string>(DownloadFinish), this, type, false, string.Empty);
                    Dispatcher?.BeginInvoke(new Action<object, DeviceType, bool, string>(Downloading), this, type, false, nameof(Mp3Like.Service.DataService.DownloadToOtp));
                    return;
                }
            }
            var chipFamily = (new ChipService()).GetNyChipFamily(OtpId);
            if (System.IO.File.Exists(bin) == false && (chipFamily == NyChipFamily.Nx1A || chipFamily == NyChipFamily.Nx1EF) && ToolConfig.IsTryMeEnable == false)
            {
                // With no audio there is nothing to build, so it reports message 7 as a failed
                // download.
                if (AudioFiles.Count == 0)
                {
                    var message = DMessageDictionary.GetMessage(7);
                    Dispatcher?.BeginInvoke(new Action<object, DeviceType, bool, string>(DownloadFinish), this, type, false, message);
                    Dispatcher?.BeginInvoke(new Action<object, DeviceType, bool, string>(Downloading), this, type, false, nameof(Mp3Like.Service.DataService.DownloadToOtp));
                    return;
                }
                var config = GetExportProjectConfig();
                var info = new DownloadWithBuildConfig
                {
                    DeviceService = deviceService,
                    DeviceType = deviceType,
                    ProjectConfig = config,
                    Garbage = Garbage,
                    DownloadAction = actionType,
                };
                DownloadWithBuild(info);
            }
            else
            {
                // This branch is also taken for non-Nx1 chips with no bin file;
                // DownloadWithoutBuild then reports the missing file.
                var config = new DownloadConfig
                {
                    DeviceService = service,
                    DeviceType = type,
                    BinFilePath = bin,
                    OtpId = icBody,
                    DownloadAction = actionType
                };
                DownloadWithoutBuild(config);
            }
        }

        /// <summary>
        /// 使用Build 功能執行下載
        /// </summary>
        /// <param name="config"></param>
        private void DownloadWithBuild(DownloadWithBuildConfig config)
        {
            // Stops running workers and deletes queued temp files before starting the build
            // thread. The method group binds to the object overload, because Thread needs a single
            // object parameter.
            ClearThreads();
            ClearGarbage();
            var tokenSource = new CancellationTokenSource();
            config.Token = tokenSource.Token;
            var thread = new Thread(DownloadWithBuild)
            {
                CurrentUICulture = new CultureInfo("en-US"),
                CurrentCulture = new CultureInfo("en-US")
            };
            CurrentThreads.Add(thread, tokenSource);
            thread.Start(config);
            return;
        }

        /// <summary>
        /// 不使用Build功能執行下載
        /// </summary>
        /// <param name="config"></param>
        private void DownloadWithoutBuild(DownloadConfig config)
        {
            var info = config;
            // The file check runs on the caller's thread; a missing bin ends try-me with message
            // 22 and posts a failed finish without starting a thread.
            if (System.IO.File.Exists(info.BinFilePath) == false)
            {
                var message = DMessageDictionary.GetMessage(22);
                TryMeErrorEnd(false, message);
                Dispatcher?.BeginInvoke(new Action<object, DeviceType, bool, string>(DownloadFinish), this, info.DeviceType, false, string.Empty);
                Dispatcher?.BeginInvoke(new Action<object, DeviceType, bool, string>(Downloading), this, info.DeviceType, false, nameof(Mp3Like.Service.DataService.DownloadToOtp));
                return;
            }
            // Running workers are stopped, but queued temp files are kept, unlike the build path.
            ClearThreads();
            var tokenSource = new CancellationTokenSource();
            info.Token = tokenSource.Token;
            // Binds to the object overload of DownloadBinFile, since the other overload has an out
            // parameter and cannot serve as a thread start.
            var thread = new Thread(DownloadBinFile)
            {
                CurrentUICulture = new CultureInfo("en-US"),
                CurrentCulture = new CultureInfo("en-US")
            };
            CurrentThreads.Add(thread, tokenSource);
            thread.Start(info);
            return;
        }

        /// <summary>
        /// 不使用Build功能執行下載(實驗功能)
        /// </summary>
        /// <param name="service"></param>
        /// <param name="type"></param>
        public void TryMeWithoutBuild(UsbDeviceService service, DeviceType type)
        {
            // Downloads the current BinFilePath with action All. A missing file ends try-me with
            // message 22 and posts Downloading false, without a DownloadFinish event.
            var bin = BinFilePath;
            Dispatcher?.BeginInvoke(new Action<object, DeviceType, bool, string>(Downloading), this, type, true, nameof(Mp3Like.Service.DataService.TryMeWithoutBuild));
            if (System.IO.File.Exists(bin) == false)
            {
                var message = DMessageDictionary.GetMessage(22);
                TryMeErrorEnd(false, message);
                Dispatcher?.BeginInvoke(new Action<object, DeviceType, bool, string>(Downloading), this, type, false, nameof(Mp3Like.Service.DataService.TryMeWithoutBuild));
                return;
            }
            var config = new DownloadConfig
            {
                DeviceService = service,
                DeviceType = type,
                BinFilePath = BinFilePath,
                OtpId = OtpId,
                DownloadAction = DownloadActionType.All,
            };
            ClearThreads();
            var tokenSource = new CancellationTokenSource();
            config.Token = tokenSource.Token;
            var thread = new Thread(DownloadBinFile)
            {
                CurrentUICulture = new CultureInfo("en-US"),
                CurrentCulture = new CultureInfo("en-US")
            };
            CurrentThreads.Add(thread, tokenSource);
            thread.Start(config);
            return;
        }

        /// <summary>
        ///  下載Mp3實際判斷方法，有不等於的都會寫入流水號，下載要檢查所有內容
        /// </summary>
        /// <param name="downloadConfig"></param>
        private void DownloadBinFile(object downloadConfig)
        {
            // Worker body for downloading an existing bin: progress goes to 1 and then 10, the
            // device's own progress is scaled from 10 up to 99, and 100 is sent at the end on
            // every outcome.
            var info = downloadConfig as DownloadConfig;
            DeviceServiceProgressValue = 0;
            var service = info.DeviceService;
            var deviceType = info.DeviceType;
            var icBody = info.OtpId;
            var binFilePath = info.BinFilePath;
            var downloadAcType = info.DownloadAction;
            try
            {
                // ProgressChanged is called directly, so these progress events are raised on the
                // worker thread.
                ProgressBarValue = 1;
                ProgressChanged(this, ProgressBarValue);

                // USB準備command前是否取消
                if (IsDownloadCancel)
                {
                    // A cancel seen at this point is reported as a successful finish with an empty
                    // message.
                    ProgressBarValue = 100;
                    ProgressChanged(this, ProgressBarValue);
                    SendDownloadMessage(deviceType, true, string.Empty);
                    return;
                }
                ProgressBarValue = 10;
                ProgressChanged(this, ProgressBarValue);
                // USB準備command前是否取消
                if (IsDownloadCancel)
                {
                    ProgressBarValue = 100;
                    ProgressChanged(this, ProgressBarValue);
                    SendDownloadMessage(deviceType, true, string.Empty);
                    return;
                }
                // The handler is attached only around the transfer, so device progress is mapped
                // into the range above the current base of 10.
                service.ProgressValueChanged += DeviceService_ProgressValueChanged;
                var result = service.Download(deviceType, binFilePath, downloadAcType);
                service.ProgressValueChanged -= DeviceService_ProgressValueChanged;
                if (result.Success == false)
                {
                    ProgressBarValue = 100;
                    ProgressChanged(this, ProgressBarValue);
                    SendDownloadMessage(deviceType, false, result.Messages);
                    return;
                }
                else
                {
                    var deviceName = service.GetDeviceName(deviceType);
                    var message = string.Format(DMessageDictionary.GetMessage(25), deviceName);
                    ProgressBarValue = 100;
                    ProgressChanged(this, ProgressBarValue);
                    SendDownloadMessage(deviceType, true, message);
                    IsDownloadCancel = false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // Logged and reported as a failed download. The finally block still sends the end
                // signal.
                ProgressBarValue = 100;
                ProgressChanged(this, ProgressBarValue);
                SendDownloadMessage(deviceType, false, ex.Message);
            }
            finally
            {
                // The flag is cleared on every exit so the next download starts uncancelled.
                // Downloading false is posted with the DownloadToOtp name even when the call came
                // from a try-me method.
                IsDownloadCancel = false;
                Dispatcher?.BeginInvoke(new Action<object, DeviceType, bool, string>(Downloading), this, deviceType, false, nameof(Mp3Like.Service.DataService.DownloadToOtp));
            }
        }

        /// <summary>
        /// Finish events depend on the device type: Romter, QFdb, Fdb and NxProgrammerToFdb report
        /// through TryMeFinish, the writer types through DownloadFinish, and any other type gets no
        /// finish event.
        /// </summary>
        private void SendDownloadMessage(DeviceType type, bool isFine, string message)
        {
            switch (type)
            {
                case DeviceType.Romter:
                case DeviceType.QFdb:
                case DeviceType.Fdb:
                case DeviceType.NxProgrammerToFdb:
                    Dispatcher?.BeginInvoke(new Action<object, bool, string>(TryMeFinish), this, isFine, message);
                    break;
                case DeviceType.OtpWriter:
                case DeviceType.OtpWriterC:
                case DeviceType.SmartWriterA:
                case DeviceType.NxProgrammerToOtp:
                    Dispatcher?.BeginInvoke(new Action<object, DeviceType, bool, string>(DownloadFinish), this, type, isFine, message);
                    break;
            }
        }

        /// <summary>
        /// Percentage reached by the last completed stage; DeviceService_ProgressValueChanged
        /// scales device progress into the range between it and 99.
        /// </summary>
        private double ProgressBarValue { get; set; }

        /// <summary>
        /// Try me Mp3正版(DX+XON)
        /// </summary>
        /// <param name="service"></param>
        /// <param name="type"></param>
        public void TryMeWithBuild(UsbDeviceService service, DeviceType type)
        {
            // Always builds before downloading, with action All. The export config is taken on the
            // caller's thread before ClearThreads, so the worker uses the audio list as it is at
            // this moment.
            var deviceType = type;
            var deviceService = service;
            Dispatcher?.BeginInvoke(new Action<object, DeviceType, bool, string>(Downloading), this, type, true, nameof(Mp3Like.Service.DataService.TryMeWithoutBuild));
            var config = GetExportProjectConfig();
            var info = new DownloadWithBuildConfig
            {
                DeviceService = deviceService,
                DeviceType = deviceType,
                ProjectConfig = config,
                Garbage = Garbage,
                DownloadAction = DownloadActionType.All,
            };
            ClearThreads();
            ClearGarbage();
            var tokenSource = new CancellationTokenSource();
            info.Token = tokenSource.Token;
            var thread = new Thread(DownloadWithBuild)
            {
                CurrentUICulture = new CultureInfo("en-US"),
                CurrentCulture = new CultureInfo("en-US")
            };
            CurrentThreads.Add(thread, tokenSource);
            thread.Start(info);
            return;
        }

        /// <summary>
        /// 取得匯出的專案設定
        /// </summary>
        /// <returns></returns>
        private ProjectConfig GetExportProjectConfig()
        {
            // Copies the current chip, audio list, tool config and account into a new
            // ProjectConfig, and fills in the family-specific option fields from the stored
            // volume, gain and flash values.
            var icBody = OtpId;
            var audios = AudioFiles.Select(i => i.AudioFile).ToList();
            var mainVolumeValue = MainVolumeValue;
            var ppGain = PpGainValue;
            var flashSize = SpiFlashSize;
            var toolConfig = ToolConfig;
            var account = Account;
            var chipFamily = (new ChipService()).GetNyChipFamily(icBody);
            // For Ny4A, Ny5A, IxbeZo and Ny6A the option must be an AbstractQcOption, or the
            // direct cast below throws; Ny7A and the Nx1 families use pattern checks instead.
            var option = (new ProjectService()).GetProjectOption(chipFamily);
            switch (chipFamily)
            {
                case NyChipFamily.Ny4A:
                case NyChipFamily.Ny5A:
                case NyChipFamily.IxbeZo:
                case NyChipFamily.Ny6A:
                    ((AbstractQcOption)option).MainVolume = mainVolumeValue;
                    break;
                case NyChipFamily.Ny7A:
                    // Valratra and Nx1 use pattern checks instead, so an unexpected option type is left
                    // unchanged.
                    if (option is Ny7AProjectOption optionValratra)
                    {
                        optionValratra.MainVolume = mainVolumeValue;
                        optionValratra.PpGainValue = ppGain;
                    }
                    break;
                // Nx1A gets volume, gain, flash size and the fixed temp SPI project path that
                // BuildBin later builds; Nx1EF gets the same settings except gain.
                case NyChipFamily.Nx1A:
                    if (option is Nx1AProjectOption optionNx1A)
                    {
                        optionNx1A.MainVolume = mainVolumeValue;
                        optionNx1A.PpGainValue = ppGain;
                        optionNx1A.SpiFlashSize = flashSize;
                        optionNx1A.IsSpiBuildBin = true;
                        optionNx1A.SpiProjectPath = System.IO.Path.GetTempPath() + "MP3Demo_SPI.spiprj";// 設為tool預設值
                    }
                    break;
                case NyChipFamily.Nx1EF:
                    if (option is Nx1EFProjectOption optionNx1EF)
                    {
                        optionNx1EF.MainVolume = mainVolumeValue;
                        optionNx1EF.SpiFlashSize = flashSize;
                        optionNx1EF.IsSpiBuildBin = true;
                        optionNx1EF.SpiProjectPath = System.IO.Path.GetTempPath() + "MP3Demo_SPI.spiprj";// 設為tool預設值
                    }
                    break;
            }
            var config = new ProjectConfig
            {
                OtpId = icBody,
                AudioFiles = audios,
                ToolConfig = toolConfig,
                Account = account,
                Option = option,
            };
            return config;
        }

        /// <summary>
        /// 執行下載
        /// </summary>
        /// <param name="config"></param>
        private void DownloadWithBuild(object config)
        {
            // Worker body for build-then-download. It checks the cancel flag, runs BuildBin,
            // downloads the new bin with the synchronous DownloadBinFile overload, and posts
            // TryMeOkEnd or TryMeErrorEnd. A config of another type ends the thread without any
            // event.
            var info = config as DownloadWithBuildConfig;
            if (info == null)
            {
                return;
            }
            var icBody = info.ProjectConfig.OtpId;
            var chipService = new ChipService();

            DeviceServiceProgressValue = 0;
            var garbages = info.Garbage;
            var deviceType = info.DeviceType;
            var config2 = info.ProjectConfig;
            var deviceService = info.DeviceService;
            var chip = chipService.GetNyChipFamily(config2.OtpId);
            // The project file is a fixed name in the temp folder for each family, and the bin
            // path is derived from it, so each build overwrites the previous one.
            var projectPath = GetProjectPath(chip);
            var binFilePath = GetBinFilePath(config2, projectPath);
            var downloadType = info.DownloadAction;
            var token = info.Token;

            try
            {
                if (IsDownloadCancel)
                {
                    Dispatcher?.BeginInvoke(new Action<bool, string>(TryMeErrorEnd), true, string.Empty);
                    return;
                }
                var isCancel = false;
                string buildErrorMessage = string.Empty;
                var tempGarbageList = new List<string>();
                // BuildBin reports the cancel flag, error text and temp files through the callback
                // before it returns, so these locals hold its values on the next line.
                var isProjectBuiled = BuildBin(
                    (isDownloadCancel, errorMsg, tempGarbage) =>
                    {
                        isCancel = isDownloadCancel;
                        buildErrorMessage = errorMsg;
                        tempGarbageList = tempGarbage;
                    },
                    config2, projectPath, binFilePath, token);
                // The build's temp files join the shared Garbage list and are deleted by the next
                // ClearGarbage.
                garbages.AddRange(tempGarbageList);
                if (isProjectBuiled == false)
                {
                    // Build failure and cancellation both end through TryMeErrorEnd, which reports
                    // try-me as not successful either way.
                    Dispatcher?.BeginInvoke(new Action<bool, string>(TryMeErrorEnd), isCancel, buildErrorMessage);
                    return;
                }
                if (IsDownloadCancel)
                {
                    garbages.Add(binFilePath);
                    Dispatcher?.BeginInvoke(new Action<bool, string>(TryMeErrorEnd), true, string.Empty);
                    return;
                }

                var config3 = new DownloadConfig
                {
                    BinFilePath = binFilePath,
                    DeviceService = deviceService,
                    DeviceType = deviceType,
                    DownloadAction = downloadType,
                    OtpId = icBody,
                };

                var isDownload = DownloadBinFile(config3, out var downloadList);

                if (isDownload == false)
                {
                    var errorMessage = GetCombineErrorMessage(downloadList);
                    garbages.Add(binFilePath);
                    Dispatcher?.BeginInvoke(new Action<bool, string>(TryMeErrorEnd), false, errorMessage);
                }
                else
                {
                    // On success, the other temp files are deleted first and only the bin is
                    // queued. It therefore stays until the next ClearGarbage, while TryMeOkEnd
                    // stores its path in BinFilePath.
                    var deviceName = deviceService.GetDeviceName(deviceType);
                    ClearGarbage();
                    garbages.Add(binFilePath);
                    Dispatcher.BeginInvoke(new Action<string, string>(TryMeOkEnd), deviceName, binFilePath);
                }
            }
            catch (Exception ex)
            {
                // An exception here posts no try-me result; only the Downloading false from
                // finally reaches the UI.
                var message = ex.Message;
                return;
            }
            finally
            {
                // 可能會重複發送，是為了讓UI端block用，但還是要接受error message
                Dispatcher?.BeginInvoke(new Action<object, DeviceType, bool, string>(Downloading), this, deviceType, false, nameof(Mp3Like.Service.DataService.DownloadWithBuild));
            }
        }
        /// <summary>
        /// 一般下載
        /// </summary>
        /// <param name="path"></param>
        /// <param name="message"></param>
        private void TryMeErrorEnd(bool isCancel, string message)
        {
            // Resets the try-me state: it clears the cancel flag, deletes queued temp files, sets
            // progress to 0, forgets BinFilePath and raises TryMeFinish as not successful. Setters
            // and edits call it directly so that any change drops the bin built from the old
            // settings.
            IsDownloadCancel = false;
            ClearGarbage();
            ProgressBarValue = 0;
            ProgressChanged(this, ProgressBarValue);
            BinFilePath = string.Empty;
            TryMeFinish(this, false, message);
        }

        /// <summary>
        /// Runs on the UI thread through the dispatcher; it keeps the built bin's path so a later
        /// download without build can reuse it.
        /// </summary>
        private void TryMeOkEnd(string deviceName, string binFilePath)
        {
            IsDownloadCancel = false;
            var message = string.Format(DMessageDictionary.GetMessage(25), deviceName);
            ProgressBarValue = 100;
            ProgressChanged(this, ProgressBarValue);
            BinFilePath = binFilePath;
            TryMeFinish(this, true, message);
        }

        /// <summary>
        /// 實驗，QCP轉MP3，發行Bin時須使用專案名稱
        /// </summary>
        /// <param name="config"></param>
        /// <param name="prjPath"></param>
        /// <returns></returns>
        private string GetBinFilePath(ProjectConfig config, string prjPath)
        {
            // For EndUser the bin goes into the application folder under the project's name; for
            // example a temp demo.qc gives demo.bin there. Other accounts get demo.bin next to the
            // temp project.
            var projectConfig = config;
            var projectPath = prjPath;
            if (projectConfig.Account == AccountTypes.EndUser)
            {
                return AppDomain.CurrentDomain.BaseDirectory + System.IO.Path.GetFileNameWithoutExtension(projectPath) + ".bin";
            }
            // 原本實作，和代理商測試使用
            return System.IO.Path.ChangeExtension(projectPath, ".bin");
        }

        /// <summary>
        /// Build bin實際判斷方法
        /// </summary>
        /// <param name="info"></param>
        /// <param name="isDownloadCancel"></param>
        /// <param name="errorMsg"></param>
        private bool BuildBin(Action<bool, string, List<string>> action,
            ProjectConfig config, string prjPath, string binPath, CancellationToken token)
        {
            // Builds a bin in stages: it exports waves with progress 0 to 50, exports the project
            // file, builds the SPI project for Nx1 chips, sets progress to 60, builds the bin and
            // sets progress to 70. Each return calls the callback once with the cancel flag, the
            // error text and every temp file created so far.
            var config2 = config;
            var token3 = token;
            var chip = new ChipService().GetNyChipFamily(config2.OtpId);
            var projectPath = prjPath;
            var binFilePath = binPath;
            var waveFileGarbages = new List<string>();

            #region better to do invoke here,but it"s has low priorty
            // The cancel flag is checked before the wave export, after it, and before the bin
            // build; a cancel at any of these points reports true with no message.
            if (IsDownloadCancel)
            {
                action(true, string.Empty, waveFileGarbages);
                return false;
            }
            // Use Thread.Sleep instead of Thread.Join, because Try me & USB, layout will be lag for a while
            Thread.Sleep(3000);
            // Starts from an empty info object, so the fields below read whatever the wave export
            // handed to the callback, or the object's defaults if it never ran.
            var exportAudioInfo = new ExportAudioInfo();
            var isExportBuildWaveFiles = ExportBuildWaveFiles((info) =>
            {
                exportAudioInfo = info;
            }, config2, token3);
            var waveErrors = exportAudioInfo.ErrorMessages;
            var dic = exportAudioInfo.WaveFiles;
            waveFileGarbages.AddRange(exportAudioInfo.Garbage);

            // Duration notifications are raised from this worker thread for every model after the
            // waves are exported.
            foreach (var i in AudioFiles)
            {
                i.RaisePropertyChanged(nameof(i.Duration));
            }

            // The exported wave files are queued for deletion as well as the export's own temp
            // files.
            waveFileGarbages.AddRange(dic.Select(wave => wave.Value));
            if (isExportBuildWaveFiles == false)
            {
                var errorMessage = GetCombineErrorMessage(waveErrors);
                action(false, errorMessage, waveFileGarbages);
                return false;
            }
            if (IsDownloadCancel)
            {
                action(true, string.Empty, waveFileGarbages);
                return false;
            }

            // Files written by the project export are queued, and the project file itself is added
            // after a successful export.
            var isExportProject = ExportProjectFile(config2, projectPath, out var exportErrors, out var exportFiles);
            waveFileGarbages.AddRange(exportFiles);
            if (isExportProject == false)
            {
                var errorMessage = DMessageDictionary.GetMessage(21);
                action(false, errorMessage, waveFileGarbages);
                return false;
            }
            waveFileGarbages.Add(projectPath);
            #endregion
            if (chip == NyChipFamily.Nx1A || chip == NyChipFamily.Nx1EF)
            {
                // For Nx1 chips, the SPI project at the path set by GetExportProjectConfig is
                // built into a bin beside it before the main build; a null option leaves
                // flashBinPath null, and the path calls below then throw into the catch.
                var options = config2.Option as ISpiProjectOption;
                var installPath = PathInfoUtils.GetToolPath(ToolId.SPI_ENCODER_NX);
                var flashBinPath = options?.SpiProjectPath;
                try
                {
                    // Despite its name, this variable holds the .bin path next to the SPI project.
                    var flashProjectPath = System.IO.Path.ChangeExtension(flashBinPath, ".bin");
                    using (var worker = new Quaneno.SpiEncoder.Domain.DomainApi_MP3Like(installPath))
                    {
                        DomainApi.Add(worker);
                        worker.Load();
                        var result = worker.BuildProject(flashBinPath, flashProjectPath);
                        if (result.UsedRomSize != 0)
                        {
                            // ROM usage from the SPI build is raised directly on this worker
                            // thread whenever the used size is not zero, including when the build
                            // fails.
                            ChangedRomSize(this, result.UsedRomSize, result.MaxRomSize);
                        }

                        if (result.Success == false)
                        {
                            // Over-capacity failures get message 38; any other SPI build failure
                            // gets message 20.
                            if (result.OverRomSize == true)
                            {
                                var errorMessage = DMessageDictionary.GetMessage(38);
                                action(false, errorMessage, waveFileGarbages);
                                return false;
                            }
                            else
                            {
                                var errorMessage = DMessageDictionary.GetMessage(20);
                                action(false, errorMessage, waveFileGarbages);
                                return false;
                            }
                        }
                        DomainApi.Remove(worker);
                    }
                    waveFileGarbages.Add(flashBinPath);
                    waveFileGarbages.Add(flashProjectPath);
                }
                catch (Exception ex)
                {
                    var errorMessage = ex.Message;
                    action(false, errorMessage, waveFileGarbages);
                    return false;
                }
                finally
                {
                    // The SPI_Encoder_Resources folder next to the SPI project is deleted after
                    // success or failure.
                    var deleteFolder = System.IO.Path.GetDirectoryName(flashBinPath) + "\\SPI_Encoder_Resources";
                    DirectoryUtils.DeleteDirectory(deleteFolder);
                }
            }
            ProgressBarValue = 60;
            ProgressChanged(this, ProgressBarValue);

            // USB operator end & 檢查目前圖片下載stop
            if (IsDownloadCancel)
            {
                action(true, string.Empty, waveFileGarbages);
                return false;
            }

            // ProgramRomSize is updated from the build result even when the build fails. Non-Nx1
            // chips also refresh the ROM display from it, because Nx1 already reported SPI usage
            // above.
            var isProjectBuiled = BuildBinFile(config2.OtpId, projectPath, binFilePath, out var buildResult, out var buildErrors);
            SetProgramRomSize(buildResult, chip);
            if (chip != NyChipFamily.Nx1A && chip != NyChipFamily.Nx1EF)
            {
                SetRomSize(buildResult, config2.OtpId);
            }

            if (isProjectBuiled == false)
            {
                var errorMessage = GetCombineErrorMessage(buildErrors);
                action(false, errorMessage, waveFileGarbages);
                return false;
            }

            ProgressBarValue = 70;
            ProgressChanged(this, ProgressBarValue);
            // Success still calls the callback, with an empty message, so the caller receives the
            // temp file list.
            action(false, string.Empty, waveFileGarbages);
            return true;
        }

        /// <summary>
        /// 抓取錯誤字併
        /// </summary>
        /// <param name="errorMessages"></param>
        /// <returns></returns>
        private string GetCombineErrorMessage(List<string> errorMessages)
        {
            // Ends each message with a newline: ["A","B"] gives "A\nB\n", and an empty list gives
            // an empty string.
            string messages = errorMessages.Aggregate(string.Empty, (current, errorMessage) => current + errorMessage + "\n");
            return messages;
        }

        /// <summary>
        /// 取得OTP ROM裡，DATA區和Program區使用空間大小，並使用OtpRomSize來計算RomSize百分比
        /// </summary>
        /// <param name="buildResult"></param>
        /// <param name="otpId"></param>
        private void SetRomSize(AbstractBuildResult buildResult, NyOtpId otpId)
        {
            // Reports ROM usage from a build result. A QCode result adds the program size to the
            // used data size and divides by the chip's OTP size; for example 6000 + 2048 of 32768
            // gives 0.25. QTone and QSpeech results carry their own used and total values.
            if (buildResult == null)
            {
                return;
            }
            if (buildResult is QCodeBuildResult)
            {
                var qcodeBuildResult = (buildResult as QCodeBuildResult);
                var usedDataRomSize = qcodeBuildResult.UsedDataRomSize + ProgramRomSize;
                if (usedDataRomSize != 0)
                {
                    var otpRomSize = (new ChipService()).GetOtpRomsize(otpId);
                    ChangedRomSize(this, usedDataRomSize, otpRomSize);
                }
            }
            else if (buildResult is QToneBuildResult)
            {
                var buildResultQTone = (buildResult as QToneBuildResult);
                // Used only as a positivity check. For example, 300 of 2048 gives ceil(14.65) =
                // 15, so the raw byte counts are forwarded.
                var otpUse = Math.Ceiling((double)buildResultQTone.OtpRomUse / buildResultQTone.OtpRomSize * 100);
                if (otpUse > 0)
                {
                    ChangedRomSize(this, (long)buildResultQTone.OtpRomUse, (long)buildResultQTone.OtpRomSize);
                }
            }
            else if (buildResult is QSpeechBuildResult)
            {
                var buildResultQSpeech = (buildResult as QSpeechBuildResult);
                var otpUse = Math.Ceiling((double)buildResultQSpeech.OtpRomUse / buildResultQSpeech.OtpRomSize * 100);
                if (otpUse > 0)
                {
                    ChangedRomSize(this, (long)buildResultQSpeech.OtpRomUse, (long)buildResultQSpeech.OtpRomSize);
                }
            }
        }

        /// <summary>
        /// 錄音檔輸出
        /// </summary>
        /// <param name="action"></param>
        /// <param name="config"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        private bool ExportBuildWaveFiles(Action<ExportAudioInfo> action, ProjectConfig config, CancellationToken token)
        {
            // Wave export progress is mapped to 0 to 50 while it runs; an exception gives false,
            // and the callback may not have run.
            var service = new AudioService();
            try
            {
                var projectConfig = config;
                service.ProgressValueChanged += AudioService_ProgressValueChanged;
                return service.GetBuildWaveFiles(action, projectConfig, token);
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                return false;
            }
            finally
            {
                service.ProgressValueChanged -= AudioService_ProgressValueChanged;
            }
        }

        /// <summary>
        /// 匯出專案檔
        /// </summary>
        /// <param name="config"></param>
        /// <param name="projectFilePath"></param>
        /// <param name="errorMessages"></param>
        /// <param name="sourceFilePath"></param>
        /// <returns></returns>
        private bool ExportProjectFile(ProjectConfig config, string projectFilePath, out List<string> errorMessages
            , out List<string> sourceFile)
        {
            // errorMessages is always returned empty; failures show up only as false, and the
            // caller then uses message 21.
            errorMessages = new List<string>();
            sourceFile = new List<string>();
            try
            {
                var projectConfig = config;
                var exportPrdPath = projectFilePath;
                var service = new ProjectService();
                return service.ExportProject(projectConfig, exportPrdPath, out sourceFile);
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 匯出bin檔
        /// </summary>
        /// <param name="icBody"></param>
        /// <param name="projectPath"></param>
        /// <param name="binFilePath"></param>
        /// <param name="buildResult"></param>
        /// <param name="errorMessages"></param>
        /// <returns></returns>
        private bool BuildBinFile(NyOtpId icBody, string projectPath, string binFilePath
            , out AbstractBuildResult buildResult, out List<string> errorMessages)
        {
            // Returns false on any result other than Success, with at most one message from
            // GetBuildErrorMessage; an exception gives false, no messages and possibly a null
            // buildResult.
            var chipFamily = (new ChipService()).GetNyChipFamily(icBody);
            errorMessages = new List<string>();
            buildResult = null;
            try
            {
                var buildConfig = new BuildConfig
                {
                    ProjectFilePath = projectPath,
                    BinFilePath = binFilePath,
                    NyChipFamily = chipFamily,
                    IcBody = icBody,
                };
                var service = new BuildService();
                buildResult = service.Build(buildConfig);
                if (buildResult.Result != ResultType.Success)
                {
                    string errorMessage = GetBuildErrorMessage(chipFamily, buildResult);
                    if (string.IsNullOrEmpty(errorMessage) == false)
                    {
                        errorMessages.Add(errorMessage);
                    }
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 驗證設備是否可以使用
        /// </summary>
        /// <param name="deviceService"></param>
        /// <param name="deviceType"></param>
        /// <param name="nyOtpId"></param>
        /// <param name="errorMessages"></param>
        /// <returns></returns>
        private bool ValidateDevice(UsbDeviceService deviceService, DeviceType deviceType, NyOtpId nyOtpId, out List<string> errorMessages)
        {
            // Wraps the device service's check; an exception gives false with no message.
            errorMessages = new List<string>();
            try
            {
                var result = deviceService.ValidateDevice(deviceType, nyOtpId);
                if (result.Success == false)
                {
                    errorMessages.Add(result.Messages);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 下載Bin實際字
        /// </summary>
        /// <param name="deviceService"></param>
        /// <param name="deviceType"></param>
        /// <param name="binFilePath"></param>
        /// <param name="downloadActionType"></param>
        /// <param name="errorMessages"></param>
        /// <returns></returns>
        private bool DownloadBinFile(DownloadConfig config, out List<string> errorMessages)
        {
            // Synchronous download used by the build path. The progress handler is attached only
            // for the transfer and detached in finally, whatever the outcome.
            errorMessages = new List<string>();
            var service = config.DeviceService;
            var type = config.DeviceType;
            var binFilePath = config.BinFilePath;
            var downloadActionType = config.DownloadAction;
            try
            {
                service.ProgressValueChanged += DeviceService_ProgressValueChanged;
                var result = service.Download(type, binFilePath, downloadActionType);
                if (result.Success == false)
                {
                    errorMessages.Add(result.Messages);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                return false;
            }
            finally
            {
                service.ProgressValueChanged -= DeviceService_ProgressValueChanged;
            }
        }

        /// <summary>
        /// 取得編譯Bin檔時的錯誤訊息
        /// </summary>
        /// <param name="chipFamily"></param>
        /// <param name="buildResult"></param>
        /// <returns></returns>
        private string GetBuildErrorMessage(NyChipFamily chipFamily, AbstractBuildResult buildResult)
        {
            // Picks the error text for a failed build by chip family: an assembler error gives its
            // first message, over capacity gives message 30, and the other failures give the
            // family's generic message. A result of an unexpected type or an unknown family gives
            // an empty string.
            if (buildResult.Result == ResultType.Success)
            {
                return string.Empty;
            }
            switch (chipFamily)
            {
                case NyChipFamily.Ny2A:
                    var qToneBuildResult = buildResult as QToneBuildResult;
                    if (qToneBuildResult == null)
                    {
                        return string.Empty;
                    }
                    if (qToneBuildResult.IsOverRomSize)
                    {
                        return DMessageDictionary.GetMessage(30);
                    }
                    return DMessageDictionary.GetMessage(19);
                case NyChipFamily.Ny3B:
                    var qSpeechBuildResult = buildResult as QSpeechBuildResult;
                    if (qSpeechBuildResult == null)
                    {
                        return string.Empty;
                    }
                    if (qSpeechBuildResult.IsOverRomSize)
                    {
                        return DMessageDictionary.GetMessage(30);
                    }
                    return DMessageDictionary.GetMessage(18);
                case NyChipFamily.Ny6A:
                case NyChipFamily.Ny4A:
                case NyChipFamily.Ny5A:
                case NyChipFamily.IxbeZo:
                case NyChipFamily.Ny7A:
                case NyChipFamily.Nx1A:
                case NyChipFamily.Nx1EF:
                    var qCodeBuildResult = buildResult as QCodeBuildResult;
                    if (qCodeBuildResult == null)
                    {
                        return string.Empty;
                    }
                    // When IsNyAsmError is set, Errors must hold at least one entry, or First
                    // throws.
                    if (qCodeBuildResult.IsNyAsmError)
                    {
                        return qCodeBuildResult.Errors.First().Message;
                    }
                    if (qCodeBuildResult.IsOverRomSize)
                    {
                        return DMessageDictionary.GetMessage(30);
                    }
                    return DMessageDictionary.GetMessage(20);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 取得專案暫存路徑
        /// </summary>
        /// <param name="chip"></param>
        /// <returns></returns>
        private string GetProjectPath(NyChipFamily chip)
        {
            // Chooses the fixed temp project name for the family, demo.prj or demo.qc; an unknown
            // family gives an empty path.
            switch (chip)
            {
                case NyChipFamily.Ny2A:
                case NyChipFamily.Ny3B:
                    return System.IO.Path.Combine(System.IO.Path.GetTempPath(), "demo.prj");
                case NyChipFamily.Ny6A:
                case NyChipFamily.Ny4A:
                case NyChipFamily.Ny5A:
                case NyChipFamily.IxbeZo:
                case NyChipFamily.Ny7A:
                case NyChipFamily.Nx1A:
                case NyChipFamily.Nx1EF:
                    return System.IO.Path.Combine(System.IO.Path.GetTempPath(), "demo.qc");
                default:
                    return string.Empty;
            }
        }

        private void AudioService_ProgressValueChanged(object sender, int value)
        {
            // Maps wave export progress from 0 to 100 onto 0 to 50, rounding up; for example 33
            // becomes ceil(16.5) = 17.
            ProgressBarValue = Math.Ceiling(value * 50.0 / 100);
            ProgressChanged(sender, ProgressBarValue);
        }

        /// <summary>
        /// 雖然有取Base Percent，但是遇到最後有取消下載時，會延遲下載timeout秒數(即使已經Task.Cancel了)，所以不能單純用ProgressValueChanged設計，必須紀錄DeviceProgressValueChanged顯示比較大的值(避免相衝)
        /// </summary>
        private double DeviceServiceProgressValue { get; set; }
        private void DeviceService_ProgressValueChanged(object sender, int value)
        {
            // Scales device progress into the range from the base to 99. With a base of 10 the
            // range is 89, so device 50 gives 10 + ceil(44.95) = 55, and device 100 gives 100,
            // which is above 99 and dropped.
            var modPercent = 100 - ProgressBarValue - 1;
            var currentPercent = ProgressBarValue + Math.Ceiling(value * modPercent / (100 - 1));
            if (currentPercent > 100 - 1)
            {
                return;
            }

            // A value lower than one already shown is ignored, so the bar does not move backwards
            // when late events arrive out of order.
            if (DeviceServiceProgressValue > currentPercent)
            {
                return;
            }
            DeviceServiceProgressValue = currentPercent;
            ProgressChanged(sender, currentPercent);
        }

        public void ClearGarbage()
        {
            // Deletes every queued path through FileUtility and then empties the list.
            var info = Garbage;
            FileUtility.DeleteFiles(info);
            info.Clear();
        }

        public void ClearThreads()
        {
            // Encoder tool wrappers are disposed before the threads are stopped, so workers
            // waiting on a tool call are released; each failure is absorbed so the rest are still
            // handled.
            foreach (var domain in DomainApi)
            {
                try
                {
                    domain.Dispose();
                }
                catch (Exception ex)
                {
                    var message = ex.Message;
                }
            }
            // For each worker, the token is cancelled, the thread is aborted and then joined, so
            // this call waits until each thread ends. Aborted workers still run their finally
            // blocks, which can delete temp files and post events.
            foreach (var thread in CurrentThreads)
            {
                try
                {
                    var currentThread = thread.Key;
                    thread.Value.Cancel();
                    currentThread.Abort();
                    currentThread.Join();
                }
                catch (Exception ex)
                {
                    var message = ex.Message;
                }
            }
            CurrentThreads.Clear();
            DomainApi.Clear();
        }
        #endregion

        #region event

        public event ChangeIcSeriesEventHandler ChangeIcSeries;
        public delegate void ChangeIcSeriesEventHandler(object sender, NyOtpId id);

        public event ChangeAccountTypesEventHandler ChangeAccountTypes;
        public delegate void ChangeAccountTypesEventHandler(object sender, AccountTypes accountTypes);

        public event RefreshFileBrowsersEventHandler RefreshFileBrowsers;
        public delegate void RefreshFileBrowsersEventHandler(object sender);

        /// <summary>
        /// Raised with a fraction where 1 means the ROM is full; values above 1 mean the data does
        /// not fit.
        /// </summary>
        public event RomSizeChangedEventHandler RomSizeChanged;
        /// <summary>
        /// romSizePercentage percent:0~1 -> 0~100
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="romSizePercentage"></param>
        public delegate void RomSizeChangedEventHandler(object sender, double romSizePercentage);

        public event OptimizeChangedEventHandler OptimizeChanged;
        public delegate void OptimizeChangedEventHandler(object sender, bool isOptimize);

        /// <summary>
        /// Raised both on the UI thread and directly from worker threads.
        /// </summary>
        public event ProgressValueChangedEventHandler ProgressValueChanged;
        /// <summary>
        /// value percent 0~100
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="value"></param>
        public delegate void ProgressValueChangedEventHandler(object sender, double value);

        /// <summary>
        /// Raised through TryMeFinish, sometimes posted through the dispatcher and sometimes called
        /// directly from setters or TryMeErrorEnd.
        /// </summary>
        public event TryMeFinishEventHandler TryMeFinishEvent;
        /// <summary>
        ///  try me & mp3 demo & USB mp3 demo status
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="isFine"></param>
        /// <param name="message"></param>
        public delegate void TryMeFinishEventHandler(object sender, bool isFine, string message);

        public event DownloadFinishEventHandler DownloadFinishEvent;
        /// <summary>
        ///  copy me & copyme USB
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="isFine"></param>
        /// <param name="message"></param>
        public delegate void DownloadFinishEventHandler(object sender, DeviceType deviceType, bool isFine, string message);

        /// <summary>
        /// The method names actually passed are DownloadToOtp, TryMeWithoutBuild and
        /// DownloadWithBuild; the build path can send Downloading false more than once.
        /// </summary>
        public event DownloadingEventHandler DownloadingEvent;
        /// <summary>
        /// Progress通知 format[IsDownloading/Finish_MethodName]  method = TryMeWithBuild,TryMeWithOutBuild,DownloadMp3ToOtp
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="deviceType"></param>
        /// <param name="isDownloading"></param>
        /// <param name="methodName"></param>
        public delegate void DownloadingEventHandler(object sender, DeviceType deviceType, bool isDownloading, string methodName);
        #endregion
    }
}
