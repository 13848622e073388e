/*
 * Resolves the compiler's service interfaces for one QCode program and its source file path.
 * GetService answers through a long chain of exact type comparisons. The operand service and the
 * include-expander service that wraps it are built once in the constructor and handed out on every
 * request, as are the program itself and its pin mapping. Every other match builds a fresh
 * instance, mostly around the same program, so state kept inside those services is not shared
 * between callers. A type with no matching branch yields null, the IServiceProvider convention for
 * an unavailable service.
 */
using System;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Service.details;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Compiler.IxbeZo.Services.impls;
using System.IO;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    /// <summary>
    /// Each instance is tied to exactly one program and one source file; compiling another program
    /// needs another provider.
    /// </summary>
    internal class QCodeServiceProvider : IServiceProvider
    {
        /// <summary>
        /// The program model passed to the program-aware service constructors, and returned as-is
        /// when QCodeProgram itself is requested.
        /// </summary>
        QCodeProgram prog;
        /// <summary>
        /// Path of the QCode source file; only its directory is used, as the search root for user
        /// files.
        /// </summary>
        string qcFileName;

        /// <summary>
        /// Builds the two shared operand services eagerly, so every caller sees the same pair from
        /// the first request on.
        /// </summary>
        public QCodeServiceProvider(QCodeProgram prog, string qcFileName)
        {
            this.prog = prog;
            this.qcFileName = qcFileName;
            // Created once per provider; every later request for IOperandService returns this same
            // object.
            op_service = new OperandService(prog);
            // Takes the operand service built on the line above, so these two lines cannot be
            // swapped; requests for IOperandIncludeExpanderService return this one wrapped
            // instance.
            ioexp_op_service = new OperandIncludeExpanderService(op_service, prog);
        }
        /// <summary>
        /// Matching uses == on Type, so only the exact interface or class listed is found: a base
        /// type, a derived type or an implementation class such as OperandService gets null. The
        /// first matching branch returns at once.
        /// </summary>
        public object GetService(Type serviceType)
        {
            
            // Each branch that calls new returns a separate object per call, so two requests for
            // IActionFileService give two distinct services over the same program.
            if (serviceType == typeof(IActionFileService))
            {
                return new ActionFileService(prog);
            }
            if (serviceType == typeof(IActionMarkStateService))
            {
                return new ActionMarkStateService(prog);
            }
            if (serviceType == typeof(IActionService))
            {
                return new ActionService(prog);
            }
            if (serviceType == typeof(IAsmService))
            {
                return new AsmService(prog);
            }
            if (serviceType == typeof(IConvertedResultService))
            {
                return new ConvertedResultService();
            }
            if (serviceType == typeof(IDelayService))
            {
                return new DelayService();
            }
            if (serviceType == typeof(IElementReentrantGuardianService))
            {
                return new ElementReentrantGuardianService();
            }
            if (serviceType == typeof(IFsService))
            {
                return new FsService();
            }
            if (serviceType == typeof(IInputStateService))
            {
                return new InputStateService(prog);
            }
            if (serviceType == typeof(IIoExpanderInputStateService))
            {
                return new IoExpanderInputStateService(prog);
            }
            if (serviceType == typeof(IIoExpanderOutputStateService))
            {
                return new IoExpanderOutputStateService(prog);
            }
            if (serviceType == typeof(IIoExpanderService))
            {
                return new IoExpanderService(prog);
            }
            if (serviceType == typeof(IIoPinService))
            {
                return new IoPinService(prog);
            }
            if (serviceType == typeof(IIrReceivePathService))
            {
                return new IrReceivePathService(prog);
            }
            if (serviceType == typeof(ILabelService))
            {
                return new LabelService(prog);
            }
            if (serviceType == typeof(IMacroService))
            {
                return new MacroService(prog);
            }
            if (serviceType == typeof(IMelodyDatabaseService))
            {
                return new MelodyDatabaseService(prog);
            }
            if (serviceType == typeof(IMelodyMarkStateService))
            {
                return new MelodyMarkStateService(prog);
            }
            if (serviceType == typeof(INoteOnStateService))
            {
                return new NoteOnStateService(prog);
            }
            // One of the two cached services: repeated requests return the identical object rather
            // than a new one, so any state it keeps is seen by every caller.
            if (serviceType == typeof(IOperandIncludeExpanderService))
            {
                return ioexp_op_service;
            }
            // Returns the very operand service that the include expander was constructed with.
            if (serviceType == typeof(IOperandService))
            {
                return op_service;
            }
            if (serviceType == typeof(IOptionService))
            {
                return new OptionService(prog);
            }
            if (serviceType == typeof(IOutputStateService))
            {
                return new OutputStateService(prog);
            }
            if (serviceType == typeof(IPathService))
            {
                return new PathService(prog);
            }
            if (serviceType == typeof(IPioService))
            {
                return new PioService(prog);
            }
            if (serviceType == typeof(IPioMarkService))
            {
                return new PioMarkService(prog);
            }
            if (serviceType == typeof(IProcessorProvider))
            {
                return new ProcessorProvider();
            }
            if (serviceType == typeof(IProgramConfigService))
            {
                return new ProgramConfigService();
            }
            if (serviceType == typeof(IPwmIoService))
            {
                return new PwmIoService();
            }
            if (serviceType == typeof(IQfidService))
            {
                return new QfidService(prog);
            }
            if (serviceType == typeof(IQioCustomService))
            {
                return new QioCustomService(prog);
            }
            if (serviceType == typeof(IQioService))
            {
                return new QioService(prog);
            }
            if (serviceType == typeof(IRegisterService))
            {
                return new RegisterService();
            }
            if (serviceType == typeof(ISentenceService))
            {
                return new SentenceService(prog);
            }
            if (serviceType == typeof(ISubroutineService))
            {
                return new SubroutineService(prog);
            }
            if (serviceType == typeof(ISymbolService))
            {
                return new SymbolService(prog);
            }
            if (serviceType == typeof(ITableService))
            {
                return new TableService(prog);
            }
            if (serviceType == typeof(IUserRamService))
            {
                return new UserRamService();
            }
            if (serviceType == typeof(IVdxService))
            {
                return new VdxService(prog);
            }
            if (serviceType == typeof(IVoiceFileService))
            {
                return new VoiceFileService(prog);
            }
            if (serviceType == typeof(IWavMarkService))
            {
                return new WavMarkService(prog);
            }
            // The pin mapping is read from the program's IOPinMapping property at request time, so
            // it is whatever the program holds at that moment.
            if (serviceType == typeof(IIxbeZoIoInfo))
            {
                return prog.IOPinMapping;
            }
            // Hands back the provider's own program object rather than a copy.
            if (serviceType == typeof(QCodeProgram))
            {
                return prog;
            }
            // A new ProgramErrorCollect is built around this program on each request.
            if (serviceType == typeof(IErrorCollect))
            {
                return new ProgramErrorCollect(prog);
            }
            if (serviceType == typeof(IFindUserFileService))
            {
                // User files are looked up relative to the folder holding the source file; for
                // example, a source path of proj/main.qc gives the search root proj.
                // Path.GetDirectoryName returns null for a null path and for a root path.
                return new FindUserFileService(Path.GetDirectoryName(qcFileName));
            }
            if (serviceType == typeof(ICodegenLineNumberMapping))
            {
                return new CodegenLineNumberMapping();
            }
            if (serviceType == typeof(ITempRegisterService))
            {
                return new TempRegisterService();
            }
            // The arithmetic, logic, shift and jump implementation services below take no
            // constructor arguments, so each request yields an independent instance with no link
            // to the program.
            if (serviceType == typeof(IVariableAssignImplementService))
            {
                return new VariableAssignImplementService();
            }
            if (serviceType == typeof(IVariableAddImplementService))
            {
                return new VariableAddImplementService();
            }
            if (serviceType == typeof(IVariableSubImplementService))
            {
                return new VariableSubImplementService();
            }
            if (serviceType == typeof(IVariableAndImplementService))
            {
                return new VariableAndImplementService();
            }
            if (serviceType == typeof(IVariableOrImplementService))
            {
                return new VariableOrImplementService();
            }
            if (serviceType == typeof(IVariableXorImplementService))
            {
                return new VariableXorImplementService();
            }
            if (serviceType == typeof(IVariableLeftShiftImplementService))
            {
                return new VariableLeftShiftImplementService();
            }
            if (serviceType == typeof(IVariableRightShiftImplementService))
            {
                return new VariableRightShiftImplementService();
            }
            if (serviceType == typeof(IVariableMultiplyImplementService))
            {
                return new VariableMultiplyImplementService();
            }
            if (serviceType == typeof(IVariableDivideImplementService))
            {
                return new VariableDivideImplementService();
            }
            if (serviceType == typeof(IVariableModuloImplementService))
            {
                return new VariableModuloImplementService();
            }
            if (serviceType == typeof(IVariableNotImplementService))
            {
                return new VariableNotImplementService();
            }
            if (serviceType == typeof(IVariableIncreaseImplementService))
            {
                return new VariableIncreaseImplementService();
            }
            if (serviceType == typeof(IVariableDecreaseImplementService))
            {
                return new VariableDecreaseImplementService();
            }
            if (serviceType == typeof(IConditionalJumpImplementService))
            {
                return new ConditionalJumpImplementService();
            }
            // The collector is not cached: each request returns a new collector, so routines added
            // through one instance are not visible through another.
            if (serviceType == typeof(IExtraCodegenRoutineCollector))
            {
                return new ExtraCodegenRoutineCollector();
            }
            if (serviceType == typeof(INyasmRomMarkService))
            {
                return new NyasmRomMarkService();
            }
            if (serviceType == typeof(IRecommendedBodyService))
            {
                return new RecommendedBodyService();
            }
            if (serviceType == typeof(IIntermediateFileService))
            {
                return new IntermediateFileService();
            }
            if (serviceType == typeof(IBodyFilter))
            {
                return new DefaultBodyFilter();
            }
            // The config-block writer interface lives in the ThirdParty namespace; this branch
            // supplies its CbFileWriter implementation.
            if (serviceType == typeof(ThirdParty.ICbFileWriter))
            {
                return new ThirdParty.impls.CbFileWriter();
            }
            if (serviceType == typeof(IQmdFileReader))
            {
                return new Quaneno.QCode.Compiler.Service.details.QmdFileReader();
            }
            if (serviceType == typeof(IIcBodySupportChecker))
            {
                return new NyasmIcBodySupportChecker();
            }
            // Reached for any type not listed above; callers must handle null rather than expect
            // an exception.
            return null;
        }

        /// <summary>
        /// Set once in the constructor and never reassigned, so every call returns the same
        /// reference.
        /// </summary>
        IOperandService op_service;
        /// <summary>
        /// Wraps op_service; the two are kept side by side and handed out as a matching pair.
        /// </summary>
        IOperandIncludeExpanderService ioexp_op_service;
    }
}
