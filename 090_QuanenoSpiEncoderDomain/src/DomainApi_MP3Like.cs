/*
 * Thin facade over the single interface that SelfLoader.Load_MP3Like loads from the tool directory
 * given to the constructor. Each operation loads on first use and then forwards to the handle.
 * When no handle was loaded it returns false or a fresh BuildProjectResult. Dispose cancels
 * running work, closes the sponsor and unloads the AppDomain, swallowing any error.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Domain.Detail;
using System;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder.Domain
{
    public class DomainApi_MP3Like: IDisposable, IDomainApi_MP3Like
    {
        private IDomainApi_MP3Like handle = null;
        /// <summary>
        /// Set before loading, so a failed Load is not retried by the lazy calls.
        /// </summary>
        private bool load = false;
        private LoadResult_MP3Like result = null;
        private readonly string _toolDirectory;

        /// <summary>
        /// The directory is only stored here and is handed to the loader when Load runs.
        /// </summary>
        public DomainApi_MP3Like(string toolDirectory) {
            _toolDirectory = toolDirectory;
        }

        /// <summary>
        /// Cancel runs first. result is non-null only after a successful Load, so Cancel does not
        /// start another load here. Every exception is swallowed, and result is cleared either way.
        /// </summary>
        public void Dispose()
        {
            if (result == null) return;
            try
            {
                Cancel();
                result.Sponsor?.Close();
                if (result.Domain != null)
                    AppDomain.Unload(result.Domain);
            }
            catch { }
            result = null;
        }
        public LoadErrorCode Load()
        {
            load = true;
            var loader = new SelfLoader();
            var t = loader.Load_MP3Like(_toolDirectory);

            if (t.ErrorCode != LoadErrorCode.Success)
                return t.ErrorCode;
            handle = t.Instance;

            result = t;
            return t.ErrorCode;
        }

        public bool ExportProject(string inputProjectPath, string outputProjectDirectory)
        {
            if (!load) Load();
            if (handle == null)
                return false;
            return handle.ExportProject(inputProjectPath, outputProjectDirectory);
        }

        public BuildProjectResult BuildProject(string inputProjectPath, string outputBinPath)
        {
            if (!load) Load();
            if (handle != null)
            {
                return handle.BuildProject(inputProjectPath, outputBinPath);
            }
            // Without a handle the caller gets a fresh result: Success false, both sizes 0 and an
            // empty section dictionary. Optimize and GenerateDefaultProject use the same fallback.
            return new BuildProjectResult();
        }

        public BuildProjectResult Optimize(string inputProjectPath)
        {
            if (!load) Load();
            if (handle != null)
            {
                return handle.Optimize(inputProjectPath);
            }
            return new BuildProjectResult();
        }
        public BuildProjectResult GenerateDefaultProject(string outputProjectPath, 
                                                         ChipFamily family, 
                                                         long spiFlashSize, 
                                                         byte systemClcok,
                                                         List<VoiceSectionInformation> sections,
                                                         bool isCalculateVoiceRomSize)
        {
            if (!load) Load();
            if (handle != null)
            {
                return handle.GenerateDefaultProject(outputProjectPath, family, spiFlashSize, systemClcok, sections, isCalculateVoiceRomSize);
            }
            return new BuildProjectResult();
        }

        public bool GenerateMergeProject(string inputProjectPath,
                                         string outputProjectPath,
                                         ChipFamily family,
                                         long spiFlashSize,
                                         byte systemClcok,
                                         List<VoiceSectionInformation> sections) {
            if (!load) Load();
            return handle != null && handle.GenerateMergeProject(inputProjectPath, outputProjectPath, family, spiFlashSize, systemClcok, sections);
        }

        /// <summary>
        /// isCommonOTPCode defaults to false and is forwarded unchanged, and the answer is false
        /// when nothing was loaded.
        /// </summary>
        public bool IsSupportProject(string inputProjectPath, bool isCommonOTPCode = false) {
            if (!load) Load();
            return handle != null && handle.IsSupportProject(inputProjectPath, isCommonOTPCode);
        }

        /// <summary>
        /// Loads first if no load has been tried yet. With no handle it does nothing.
        /// </summary>
        public void Cancel()
        {
            if (!load) Load();
            handle?.Cancel();
        }

}






}
