/*
 * Acts as the VALRATRA service locator for one QCodeProgram: the compiler asks GetService for an
 * interface type and gets back a matching implementation. Most services are constructed anew on
 * every request around the shared program, so anything a service keeps in its own fields lasts
 * only as long as the caller holds on to that instance. A few requests return objects the program
 * already owns (its config, its I/O pin mapping and the program itself). A type with no matching
 * branch yields null.
 */
using System;
using System.Diagnostics;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services.impls;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Service.details;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    /// <summary>
    /// Hands the VALRATRA compile services to the compiler, all bound to one program.
    /// </summary>
    class QCodeServiceProvider : IServiceProvider
    {
        /// <summary>
        /// The program passed to every program-bound service this provider creates; it is set once
        /// in the constructor.
        /// </summary>
        private readonly QCodeProgram prog;

        /// <summary>
        /// The program is stored without a null check, so a missing program only shows up when a
        /// branch reads prog.Config, prog.Context or prog.IOPinMapping, or when a service uses it.
        /// </summary>
        public QCodeServiceProvider(QCodeProgram prog)
        {
            this.prog = prog;
        }

        /// <summary>
        /// Compares serviceType by exact Type equality from top to bottom. A base or derived
        /// interface of a listed type does not match, and only the first equal branch runs, so any
        /// new service needs its own branch with its exact interface type.
        /// </summary>
        public object GetService(Type serviceType)
        {
            // Each call builds a new instance, so two requests for IActionService give two
            // separate result-file tables, and two requests for ICodegenLineNumberMapping give two
            // separate line tables. ICbFileWriter reads prog.Context.CbFileName when it is
            // requested. NyasmRomMarkService, ValidateElementService, ConvertedResultService,
            // CodegenLineNumberMapping, the temp register, variable operation and conditional jump
            // services, the formatter provider, the body filter, the Qmd reader and the IC body
            // checker are created without the program. IProgramConfig, INY7IoInfo, QCodeProgram
            // and IQCodeProgram return the program's existing objects.
            if (serviceType == typeof(IActionService)) return new ActionService(prog);
            else if (serviceType == typeof(IAsmService)) return new AsmService(prog);
            else if (serviceType == typeof(IDebounceService)) return new DebounceService(prog);
            else if (serviceType == typeof(IElementIdService)) return new ElementIdService(prog);
            else if (serviceType == typeof(IInputStateService)) return new InputStateService(prog);
            else if (serviceType == typeof(IIrReceivePathService)) return new IrReceivePathService(prog);
            else if (serviceType == typeof(ILabelService)) return new LabelService(prog);
            else if (serviceType == typeof(IMacroResolver)) return new MacroResolver(prog);
            else if (serviceType == typeof(IMacroService)) return new MacroService(prog);
            else if (serviceType == typeof(IMdbService)) return new MdbService(prog);
            else if (serviceType == typeof(IMelodyMarkStateService)) return new MelodyMarkStateService(prog);
            else if (serviceType == typeof(Quaneno.QCode.Compiler.Service.INyasmRomMarkService)) return new NyasmRomMarkService();//NOTE これは Nyasm 6 のサービスを利用するため、サービスの内容が VALRATRA シリーズに影響される気がしない。
            else if (serviceType == typeof(IOperandService)) return new OperandService(prog);
            else if (serviceType == typeof(IOptionService)) return new OptionService(prog);
            else if (serviceType == typeof(IOutputStateService)) return new OutputStateService(prog);
            else if (serviceType == typeof(IPathService)) return new PathService(prog);
            else if (serviceType == typeof(IProgramConfig)) return prog.Config;
            else if (serviceType == typeof(IRegisterService)) return new RegisterService(prog);
            else if (serviceType == typeof(ISentenceService)) return new SentenceService(prog);
            else if (serviceType == typeof(IStepTargetTypeService)) return new StepTargetTypeService(prog);
            else if (serviceType == typeof(ISubroutineService)) return new SubroutineService(prog);
            else if (serviceType == typeof(ISymbolService)) return new SymbolService(prog);
            else if (serviceType == typeof(ITableService)) return new TableService(prog);
            else if (serviceType == typeof(IValidateElementService)) return new ValidateElementService();
            else if (serviceType == typeof(IVioFileService)) return new VioFileService(prog);
            else if (serviceType == typeof(IVdxService)) return new VdxService(prog);
            else if (serviceType == typeof(IFdService)) return new FdService(prog);
            else if (serviceType == typeof(IVoiceFileService)) return new VoiceFileService(prog);
            else if (serviceType == typeof(IActionmarkService)) return new ActionmarkService(prog);
            else if (serviceType == typeof(INoteOnStateService)) return new NoteOnStateService(prog);
            else if (serviceType == typeof(IQfidStateService)) return new QfidStateService(prog);
            else if (serviceType == typeof(ICbFileWriter)) return new CbFileWriter(prog.Context.CbFileName);
            else if (serviceType == typeof(IConvertedResultService)) return new ConvertedResultService();
            else if (serviceType == typeof(IFindFileService)) return new FindFileService(prog);
            else if (serviceType == typeof(ICodegenLineNumberMapping)) return new CodegenLineNumberMapping();

            // QCode6 由来の関数を Nyasmフォーマットに変換する際に利用する 汎用的なサービス
            else if (serviceType == typeof(Quaneno.QCode.Compiler.Service.ITempRegisterService)) return new TempRegisterService();
            else if (serviceType == typeof(Quaneno.QCode.Compiler.Service.IVariableAssignImplementService)) return new VariableAssignImplementService();
            else if (serviceType == typeof(Quaneno.QCode.Compiler.Service.IVariableAddImplementService)) return new VariableAddImplementService();
            else if (serviceType == typeof(Quaneno.QCode.Compiler.Service.IVariableSubImplementService)) return new VariableSubImplementService();
            else if (serviceType == typeof(Quaneno.QCode.Compiler.Service.IVariableAndImplementService)) return new VariableAndImplementService();
            else if (serviceType == typeof(Quaneno.QCode.Compiler.Service.IVariableOrImplementService)) return new VariableOrImplementService();
            else if (serviceType == typeof(Quaneno.QCode.Compiler.Service.IVariableXorImplementService)) return new VariableXorImplementService();
            else if (serviceType == typeof(Quaneno.QCode.Compiler.Service.IVariableLeftShiftImplementService)) return new VariableLeftShiftImplementService();
            else if (serviceType == typeof(Quaneno.QCode.Compiler.Service.IVariableRightShiftImplementService)) return new VariableRightShiftImplementService();
            else if (serviceType == typeof(Quaneno.QCode.Compiler.Service.IVariableMultiplyImplementService)) return new VariableMultiplyImplementService();
            else if (serviceType == typeof(Quaneno.QCode.Compiler.Service.IVariableDivideImplementService)) return new VariableDivideImplementService();
            else if (serviceType == typeof(Quaneno.QCode.Compiler.Service.IVariableModuloImplementService)) return new VariableModuloImplementService();
            else if (serviceType == typeof(Quaneno.QCode.Compiler.Service.IVariableNotImplementService)) return new VariableNotImplementService();
            else if (serviceType == typeof(Quaneno.QCode.Compiler.Service.IVariableIncreaseImplementService)) return new VariableIncreaseImplementService();
            else if (serviceType == typeof(Quaneno.QCode.Compiler.Service.IVariableDecreaseImplementService)) return new VariableDecreaseImplementService();
            else if (serviceType == typeof(Quaneno.QCode.Compiler.Service.IConditionalJumpImplementService)) return new ConditionalJumpImplementService();
            else if (serviceType == typeof(IExtraCodegenRoutineCollector)) return new ExtraCodegenRoutineCollector();
            else if (serviceType == typeof(Quaneno.QCode.Compiler.Service.IRecommendedBodyService)) return new Quaneno.QCode.Compiler.Service.details.RecommendedBodyService();

            else if (serviceType == typeof(IErrorCollect)) return new ProgramErrorCollect(prog);

            else if (serviceType == typeof(INY7IoInfo)) return prog.IOPinMapping;
            else if (serviceType == typeof(INyasmFormatterProvider)) return new NyasmFormatterProvider();
            else if (serviceType == typeof(IBodyFilter)) return new DefaultBodyFilter();
            else if (serviceType == typeof(IQmdFileReader)) return new Quaneno.QCode.Compiler.Service.details.QmdFileReader();
            else if (serviceType == typeof(IIcBodySupportChecker)) return new NyasmIcBodySupportChecker();//NOTE ICボディはNY7と共通に管理してよさそう?


            else if (serviceType == typeof(QCodeProgram) || serviceType == typeof(IQCodeProgram)) return prog;
            else
            {
                //NOTE 同じ型が定義できる可能性があるので、あえて、Failにせず null を返して流してみる。
                Debug.Print("{0} is not supported.", serviceType);

                // Unsupported types fall through to null instead of throwing. Debug.Print emits
                // only when DEBUG is defined, so in other builds nothing records the miss, and
                // callers must check the result for null themselves.
                return null;
            }
        }
    }
}
