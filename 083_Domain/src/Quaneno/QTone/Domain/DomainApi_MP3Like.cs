/*
 * Wraps a lazily loaded implementation of the MP3-like project API: each public call first
 * triggers Load once, then forwards to the loaded instance. Load asks SelfLoader for a result from
 * the tool directory and keeps the instance, its application domain and its sponsor only on
 * success. When no instance is available, calls return false or an empty BuildProjectResult
 * instead of throwing. Dispose releases the sponsor and unloads the domain kept by a successful
 * Load.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Lifetime;
using Quaneno.QTone.Domain;
using Quaneno.QTone.Domain.Detail;

namespace Quaneno.QTone.Domain
{
    public class DomainApi_MP3Like : IDisposable, IDomainApi_MP3Like
    {
        /// <summary>
        /// Loaded instance; stays null until a Load succeeds, and every forwarding method checks
        /// it.
        /// </summary>
        private IDomainApi_MP3Like handle = null;
        /// <summary>
        /// Marks that a load was attempted, not that it succeeded.
        /// </summary>
        private bool load = false;

        /// <summary>
        /// Kept only from a successful load so Dispose can find the sponsor and domain.
        /// </summary>
        private LoadResult_MP3Like result = null;
        private readonly string _toolDirectory;

        public DomainApi_MP3Like(string toolDirectory)
        {
            _toolDirectory = toolDirectory;
        }

        public void Dispose()
        {
            // Nothing to release when Load never ran or failed.
            if (result == null)
                return;

            // Closing the sponsor empties its registered objects before their domain is unloaded.
            if (result.Sponsor != null)
            {
                ((ClientSponsor)result.Sponsor).Close();
            }

            if (result.Domain != null)
            {
                AppDomain.Unload(result.Domain);
            }
        }

        public LoadErrorCode Load()
        {
            // Set before loading, so a failed attempt is not repeated by later forwarding calls;
            // only an explicit Load call tries again.
            load = true;
            SelfLoader loader = new SelfLoader();
            LoadResult_MP3Like r = loader.Load_MP3Like(_toolDirectory);
            // On failure handle and result keep their previous values, which stay null on a first
            // attempt.
            if (r.ErrorCode != LoadErrorCode.Success)
                return r.ErrorCode;

            handle = r.Instance;
            result = r;
            return r.ErrorCode;
        }

        public bool SupportProject(string inputProjectPath)
        {
            if (!load)
                Load();

            // Load failed, so report unsupported rather than throw.
            if (handle == null)
                return false;

            return handle.SupportProject(inputProjectPath);
        }

        public bool ExportProject(string inputProjectPath, string outputProjectPath, string outputResourceDirectory)
        {
            if (!load)
                Load();

            if (handle == null)
                return false;

            return handle.ExportProject(inputProjectPath, outputProjectPath,outputResourceDirectory);
        }

        public BuildProjectResult BuildProject(string inputProjectPath, string outputBinPath)
        {
            if (!load)
                Load();

            // An empty result has Success false and an empty VoiceSectionInformation dictionary.
            if (handle == null)
                return new BuildProjectResult();

            return handle.BuildProject(inputProjectPath, outputBinPath);
        }

        /// <summary>
        /// 音声データ最適化処理
        /// </summary>
        /// <param name="inputProjectPath">入力プロジェクトパス</param>
        /// <param name="outputProjectPath">出力プロジェクトパス</param>
        /// <returns></returns>
        public BuildProjectResult Optimize(string inputProjectPath, string outputProjectPath)
        {
            if (!load)
                Load();

            if (handle == null)
                return new BuildProjectResult();

            return handle.Optimize(inputProjectPath, outputProjectPath);
        }


        /// <summary>
        /// Generate a Program default project file to target path.
        /// 生成后，VoiceSectionInformation's FilePath、PlaySpeed、Factor will change,
        /// So it need to call GetVoiceSectionInformation again.
        /// 
        /// v1.74 above is not available here.
        /// 
        /// 在生成后，指定音声文件区块所对应的信息的FilePath、PlaySpeed、Factor 会被改变，
        /// 因此需要再调用一次GetVoiceSectionInformation
        /// </summary>
        /// <param name="outputProjectPath">projectPath</param>
        /// <param name="body">v1.73 below: projectBody; v1.76 above: useProjectSendHex</param>
        /// <param name="sections"></param>
        /// <returns></returns>
        public BuildProjectResult GenerateDefaultProject(string outputProjectPath, string body, List<VoiceSectionInformation> sections)
        {
            if (!load)
                Load();

            if (handle == null)
                return new BuildProjectResult();

            return handle.GenerateDefaultProject(outputProjectPath, body, sections);
        }

        public bool GenerateMergeProject(string inputProjectPath, string outputProjectPath, string body, List<VoiceSectionInformation> sections)
        {
            if (!load)
                Load();

            if (handle == null)
                return false;

            return handle.GenerateMergeProject(inputProjectPath, outputProjectPath, body, sections);
        }
    }
}
