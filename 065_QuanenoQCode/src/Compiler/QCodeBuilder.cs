/*
 * Runs a QCode build by picking the compiler plugin for the chip family that the source file
 * names. Build runs the work on a task under the configured culture and blocks until it ends, so
 * its result is synchronous while Cancel can be called meanwhile from another thread. BuildBody
 * finds the family from the file's icbody line and reports failures through handleError. Otherwise
 * it hands off to a per-family compiler that each builder creates once and whose events feed this
 * builder's events. The proxy classes wrap callbacks as MarshalByRefObject objects, reached by
 * reference across application domains.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Plugins;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// Forwards a finished build result to the wrapped action; a null action makes the call do
    /// nothing, as in the other proxies.
    /// </summary>
    internal class BuildCompletedProxy : MarshalByRefObject
    {
        private readonly Action<IBuildingResult> _act;

        public BuildCompletedProxy(Action<IBuildingResult> act)
        {
            _act = act;
        }

        public void OnBuildCompleted(IBuildingResult result)
        {
            if (_act != null)
                _act(result);
        }
    }

    internal class BuildMessageAddedProxy : MarshalByRefObject
    {
        private readonly QCodeMessageEventHandler _handler;

        public BuildMessageAddedProxy(QCodeMessageEventHandler handler)
        {
            _handler = handler;
        }

        public void OnMessage(ITextLocation location, MessageSeverity severity, string message)
        {
            if (_handler != null)
                _handler(location, severity, message);
        }
    }

    internal class BuildLogProxy : MarshalByRefObject
    {
        private readonly QCodeBuildLogEventHandler _handler;

        public BuildLogProxy(QCodeBuildLogEventHandler handler)
        {
            _handler = handler;
        }

        public void OnMessage(string message)
        {
            if (_handler != null)
                _handler(message);
        }
    }

    internal class BuildProgressProxy : MarshalByRefObject
    {
        private readonly QCodeBuildProgressEventHandler _handler;

        public BuildProgressProxy(QCodeBuildProgressEventHandler handler)
        {
            _handler = handler;
        }

        public void OnMessage(int progress)
        {
            if (_handler != null)
                _handler(progress);
        }
    }

    /// <summary>
    /// Every member reads through to the wrapped result, which is also exposed as BuildResult.
    /// </summary>
    public class BuildingResult : EventArgs, IBuildingResult
    {
        internal BuildingResult(IBuildingResult target)
        {
            BuildResult = target;
        }

        public IBuildingResult BuildResult { get; }

        public CompileResultCode Result
        {
            get { return BuildResult.Result; }
        }

        public IEnumerable<QCodeMessage> Messages
        {
            get { return BuildResult.Messages; }
        }

        public T GetExtraResult<T>()
            where T : IExtraResult
        {
            return BuildResult.GetExtraResult<T>();
        }

        public IEnumerable<IExtraResult> ExtraResults
        {
            get { return BuildResult.ExtraResults
            ; }
        }        
    }

    /// <summary>
    /// Serializable, with defaults set in the constructor. ServiceInstance holds (service type,
    /// instance) pairs looked up by exact type; checkForFamily, for example, finds the IBodyFilter
    /// there.
    /// </summary>
    [Serializable]
    public class QCodeBuildConfig : ICompileConfig
    {
        public QCodeBuildConfig()
        {
            UseBuiltinKernel = true;
            KeepIntermediateFiles = false;
            ShowAssemblerError = false;
            GenerateChecklist = true;
            ShowNYASMDialog = true;
            GenerateBinFile = true;
            PackSpiFlashData = false;
            ServiceInstance = new List<Tuple<Type, object>>();
            ReleaseBuild = false;
            Lang = "en-US";
        }

        public string ApplicationName { get; set; }
        public string BuildingDirectory { get; set; }
        public string ClientName { get; set; }
        public bool GenerateBinFile { get; set; }
        public bool GenerateChecklist { get; set; }

        public bool KeepIntermediateFiles { get; set; }
        public bool PackSpiFlashData { get; set; }
        public string QCodeVersion { get; set; }
        public ResourceSession ResourceSession { get; set; }
        public List<Tuple<Type, object>> ServiceInstance { get; private set; }
        public bool ShowAssemblerError { get; set; }
        public bool ShowNYASMDialog { get; set; }
        public bool UseBuiltinKernel { get; set; }
        public bool MandatoryOptionCheck { get; set; } = true;
        public bool ReleaseBuild { get; set; }

        public string Lang { get; set; }
        public string ResourcePoolPath { get; set; }
    }

    public class QCodeBuilder
    {
        /// <summary>
        /// One compiler per family per builder; its events are wired once, when it is created.
        /// </summary>
        private readonly Dictionary<ChipFamily, ICompiler> compilerImpls = new Dictionary<ChipFamily, ICompiler>();
        private Task<IBuildingResult> _buildingTask;
        private CancellationTokenSource _cancelSource;
        public event EventHandler<BuildingResult> BuildCompleted;
        public event QCodeMessageEventHandler BuildMessageAdded;
        public event QCodeBuildLogEventHandler LogMessage;
        public event QCodeBuildProgressEventHandler ProgressChanged;
        /// <summary>
        /// First access triggers the plugin directory scan.
        /// </summary>
        public static IEnumerable<ChipFamily> SupprtedFamilies
        {
            get
            {
                return PluginController.Instance.SupportedFamilies;
            }
        }


        /// <summary>
        /// Loads plugin assemblies and managers ahead of a build; a family with no plugin throws
        /// TypeLoadException and stops the loop at that family.
        /// </summary>
        public static void Boost(params ChipFamily[] families)
        {
            foreach (var family in families)
            {
                PluginController.Instance.GetPlugin(family);
            }
        }

        public IBuildingResult Build(string filename)
        {
            return Build(filename, new QCodeBuildConfig());
        }

        /// <summary>
        /// The two fields hold the current build only; Cancel acts through _cancelSource while Wait
        /// blocks here. An exception escaping the task comes out of Wait as an AggregateException.
        /// </summary>
        public IBuildingResult Build(string filename, QCodeBuildConfig config)
        {
            IBuildingResult retVal;
            using (_cancelSource = new CancellationTokenSource())
            {
                // An unknown Lang name throws here, on the calling thread, before any task starts.
                var culture = new CultureInfo(config.Lang);
                _buildingTask =
                    new Task<IBuildingResult>(
                        () =>
                        {
                            // The worker thread takes the configured language, so messages
                            // formatted during the build follow config.Lang.
                            Thread.CurrentThread.CurrentCulture = culture;
                            Thread.CurrentThread.CurrentUICulture = culture;
                            return BuildBody(filename, config, _cancelSource.Token);
                        },
                        _cancelSource.Token);

                _buildingTask.Start();
                _buildingTask.Wait();
                retVal = _buildingTask.Result;
            }
            // Cleared after the source is disposed, so a Cancel after the build finds null and
            // does nothing.
            _cancelSource = null;
            _buildingTask = null;
            return retVal;
        }

        public void Cancel()
        {
            if (_cancelSource != null)
            {
                try
                {
                    // Exceptions are swallowed, e.g. when the source was disposed between the end
                    // of a build and the fields being cleared.
                    _cancelSource.Cancel();
                }
                catch (Exception)
                {
                }
            }
        }

        private IBuildingResult BuildBody(string filename, QCodeBuildConfig config, CancellationToken cancel)
        {
            var msgProvider = new Service.details.MessageProvider(LangUtil.ConvertToLang(config.Lang));

            ChipFamily tempFamily;

            // False means the file is missing or unreadable. True with All means no icbody line
            // gave a body the filter accepts. Anything else is a real family to build.
            if (!checkForFamily(filename, config, out tempFamily))
            {
                var messageTemplate = msgProvider.GetMessage(QCodeErrorId.GenericMessages_OpenFileFailed);
                var message = string.Format(messageTemplate, filename);
                return handleError(message, new BuildingResultImpl
                {
                    Result = CompileResultCode.Failed
                });
            }
            else if (tempFamily == ChipFamily.All)
                return handleError(msgProvider.GetMessage(QCodeErrorId.QCodeCompile_FamilyAllError),
                    new BuildingResultImpl
                    {
                        Result = CompileResultCode.Failed
                    });
            else
            {
                try
                {
                    return TryBuildBody(filename, tempFamily, config, cancel);
                }
                catch (Exception ex)
                {
                    // The message carries the family text and the exception text; any exception
                    // from the compiler lookup or the build itself lands here.
                    var message = string.Format(CultureInfo.InvariantCulture,
                        msgProvider.GetMessage(QCodeErrorId.Compile_checkGenerateFilesException), tempFamily.QcText(), ex.Message);
                    var result = new BuildingResultImpl
                    {
                        Result = CompileResultCode.Failed
                    };
                    return handleError(message, result);
                }
            }
        }

        private void Builder_BuildCompleted(IBuildingResult result)
        {
            if (BuildCompleted != null)
                BuildCompleted(this, new BuildingResult(result));
        }

        /// <summary>
        /// Returns false only for a missing file or a read error, and true with All when no line
        /// qualifies. The first line whose body exists and is accepted by the registered
        /// IBodyFilter decides the family. Without an IBodyFilter in ServiceInstance, the
        /// null-conditional comparison is never true, so the result is All.
        /// </summary>
        private bool checkForFamily(string filename, QCodeBuildConfig config, out ChipFamily family)
        {
            if (!File.Exists(filename))
            {
                family = ChipFamily.All;
                return false;
            }
            // Matches e.g. "  ICBODY = NX1EV" at line start; \w+ stops at the first non-word
            // character.
            var reBodyName = new Regex(@"^\s*icbody\s*=\s*(?<body>\w+)", RegexOptions.IgnoreCase);

            try
            {
                using (var sr = new StreamReader(filename))
                {
                    while (!sr.EndOfStream)
                    {
                        var srcLine = sr.ReadLine();
                        var mch = reBodyName.Match(srcLine);
                        if (!mch.Success)
                            continue;
                        var bodyName = mch.Groups["body"].Value;
                        IMaskRom body;

                        // The name "nx1ev" is compared case-insensitively and mapped to its id
                        // directly instead of being looked up by name.
                        if (string.Compare("nx1ev", bodyName, true) == 0)
                            body = MaskRomManager.GetBody(MaskRomId.Nx1Ev);
                        else
                            body = MaskRomManager.GetBody(bodyName);

                        // Find returns null when no IBodyFilter is registered, so the filter
                        // is then null as well.
                        var serviceInstance = (IBodyFilter)config.ServiceInstance.Find(o => o.Item1 == typeof(IBodyFilter))?.Item2;

                        if (body != null && serviceInstance?.SupportsBody(body.Id, true) == true)
                        {
                            family = body.Family;
                            return true;
                        }
                    }
                }
                family = ChipFamily.All;
                return true;
            }
            catch
            {
                family = ChipFamily.All;
                return false;
            }
        }

        /// <summary>
        /// Even an early failure gets a Core_Abort error without a location, an error message
        /// event, a log line, progress 100 and a BuildCompleted event, so listeners see a finished
        /// build. The same result object is returned.
        /// </summary>
        private BuildingResultImpl handleError(string message, BuildingResultImpl result)
        {
            result.Msgs.Add(new QCodeError(Location.NO_LOCATION, message, QCodeErrorId.Core_Abort));
            if (BuildMessageAdded != null)
            {
                BuildMessageAdded(Location.NO_LOCATION, MessageSeverity.Error, message);
            }
            if (LogMessage != null)
                LogMessage("Build failed with error!");
            OnProgressChanged(100);
            if (BuildCompleted != null)
                BuildCompleted(this, new BuildingResult(result));
            return result;
        }

        private void OnProgressChanged(int p)
        {
            if (ProgressChanged != null)
                ProgressChanged(p);
        }

        /// <summary>
        /// GetPlugin throws for a family with no plugin; that exception, like any other from here,
        /// is caught in BuildBody.
        /// </summary>
        private IBuildingResult TryBuildBody(string filename, ChipFamily family, QCodeBuildConfig config,
            CancellationToken cancel)
        {
            ICompiler compilerImpl;
            if (!compilerImpls.TryGetValue(family, out compilerImpl))
            {
                var piginInfo = PluginController.Instance.GetPlugin(family);
                var manager = piginInfo.Manager;
                compilerImpl = manager.CreateCompiler();
                // Completion and progress go through methods that read this builder's events when
                // raised. For the message and log events, the delegates present now are added, so
                // handlers attached to this builder later are not forwarded to an existing
                // compiler.
                compilerImpl.BuildCompleted += Builder_BuildCompleted;
                compilerImpl.BuildMessageAdded += BuildMessageAdded;
                compilerImpl.LogMessage += LogMessage;
                compilerImpl.ProgressChanged += OnProgressChanged;
                compilerImpls[family] = compilerImpl;
            }

            // Wraps the build token in the compiler-facing cancellation source.
            var cancelSource = new SimpleCancellationTokenSource(cancel);
            return compilerImpl.Build(filename, config, cancelSource);
        }
    }
}
