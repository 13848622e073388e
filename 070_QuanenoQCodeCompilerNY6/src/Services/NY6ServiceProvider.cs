/*
 * Maps a requested service interface type to an implementation for one compiled program, through a
 * single chain of exact type checks in GetService. Most services are built fresh on every call and
 * given the shared QCodeProgram, so state that should outlive one lookup has to live in that
 * program object. State kept inside a service instance lasts only as long as the caller holds that
 * instance. A few services take no program at all. The program itself and its IO pin mapping are
 * returned as they are rather than wrapped, and any type not listed yields null.
 */
using System;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Services.impls;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Service.details;

namespace Quaneno.QCode.Compiler.NY6.Services
{
    /// <summary>
    /// Validators receive this as a plain IServiceProvider and ask it for services such as
    /// IOptionService and IMacroService. Every answer they get comes from the one program passed to
    /// the constructor.
    /// </summary>
    class NY6ServiceProvider : IServiceProvider
    {
        /// <summary>
        /// The single program that every program-bound service created here is tied to; it is
        /// assigned once in the constructor and never reassigned in this class.
        /// </summary>
        private QCodeProgram prog;

        /// <summary>
        /// The program is stored without a null check. A null value surfaces only when a branch
        /// dereferences it, for example the INY6IoInfo branch or the ICbFileWriter branch, which
        /// reads prog.Context.CbFilename.
        /// </summary>
        public NY6ServiceProvider(QCodeProgram prog) { this.prog = prog; }

        /// <summary>
        /// Each branch compares with ==, so only the exact registered type matches. Asking for a
        /// base interface, or for a concrete class other than QCodeProgram, falls through to null.
        /// Because no two branches test the same type, their order does not change the result.
        /// </summary>
        public object GetService(Type serviceType)
        {
            // A new object is created on every request, so per-instance state is not shared
            // between lookups. For example, two separate IActionService lookups give two separate
            // result-file maps, and a SetResultFile on one is invisible to GetResultFile on the
            // other. The same holds for each CodegenLineNumberMapping and each ProgramErrorCollect
            // handed out. FsService and NyasmRomMarkService are qualified with Service.details so
            // that those classes, rather than any same-named ones in the imported namespaces, are
            // built.
            if      (serviceType == typeof(IActionFileService))         return new ActionFileService(prog);
            else if (serviceType == typeof(IActionService))             return new ActionService(prog);
            else if (serviceType == typeof(IActionMarkStateService))    return new ActionMarkStateService(prog);
            else if (serviceType == typeof(IAsmService))                return new AsmService(prog);
            else if (serviceType == typeof(IConvertedResultService))    return new ConvertedResultService();
            else if (serviceType == typeof(IElementReentrantGuardianService))    return new ElementReentrantGuardianService();
            else if (serviceType == typeof(IFsService))                 return new Service.details.FsService();
            else if (serviceType == typeof(IInputStateService))         return new InputStateService(prog);
            else if (serviceType == typeof(IIoPinService))              return new IoPinService(prog);
            else if (serviceType == typeof(IIrReceivePathService))      return new IrReceivePathService(prog);
            else if (serviceType == typeof(ILabelService))              return new LabelService(prog);
            else if (serviceType == typeof(IMacroService))              return new MacroService(prog);
            else if (serviceType == typeof(IMelodyDatabaseService))     return new MelodyDatabaseService(prog);
            else if (serviceType == typeof(IMelodyMarkStateService))    return new MelodyMarkStateService(prog);
            else if (serviceType == typeof(INoteOnStateService))        return new NoteOnStateService(prog);
            else if (serviceType == typeof(INyasmRomMarkService))       return new Service.details.NyasmRomMarkService();
            else if (serviceType == typeof(IOperandService))            return new OperandService(prog);
            else if (serviceType == typeof(IOptionService))             return new OptionService(prog);
            else if (serviceType == typeof(IOutputStateService))        return new OutputStateService(prog);
            else if (serviceType == typeof(IPathService))               return new PathService(prog);
            else if (serviceType == typeof(IProgramConfigService))      return new ProgramConfigService(prog);
            else if (serviceType == typeof(IRegisterService))           return new RegisterService(prog);
            else if (serviceType == typeof(ISentenceService))           return new SentenceService(prog);
            else if (serviceType == typeof(ISubroutineService))         return new SubroutineService(prog);
            else if (serviceType == typeof(ISymbolService))             return new SymbolService(prog);
            else if (serviceType == typeof(ITableService))              return new TableService(prog);
            else if (serviceType == typeof(IVdxService))                return new VdxService(prog);
            else if (serviceType == typeof(IVoiceFileService))          return new VoiceFileService(prog);
            else if (serviceType == typeof(INY6IoInfo))                 return prog.IOPinMapping;
            else if (serviceType == typeof(QCodeProgram))               return prog;
            else if (serviceType == typeof(IErrorCollect))              return new ProgramErrorCollect(prog);
            else if (serviceType == typeof(ICodegenLineNumberMapping))  return new CodegenLineNumberMapping();

            else if (serviceType == typeof(ITempRegisterService))                   return new TempRegisterService(); 

            else if (serviceType == typeof(Service.IVariableAssignImplementService))   return new VariableAssignImplementService(); 
            else if (serviceType == typeof(Service.IVariableAddImplementService))      return new VariableAddImplementService(); 
            else if (serviceType == typeof(Service.IVariableSubImplementService))      return new VariableSubImplementService(); 
            else if (serviceType == typeof(Service.IVariableAndImplementService))      return new VariableAndImplementService(); 
            else if (serviceType == typeof(Service.IVariableOrImplementService))       return new VariableOrImplementService(); 
            else if (serviceType == typeof(Service.IVariableXorImplementService))         return new VariableXorImplementService();
            else if (serviceType == typeof(Service.IVariableLeftShiftImplementService))   return new VariableLeftShiftImplementService();
            else if (serviceType == typeof(Service.IVariableRightShiftImplementService))  return new VariableRightShiftImplementService();
            else if (serviceType == typeof(Service.IVariableMultiplyImplementService)) return new VariableMultiplyImplementService();
            else if (serviceType == typeof(Service.IVariableDivideImplementService))   return new VariableDivideImplementService();
            else if (serviceType == typeof(Service.IVariableModuloImplementService))   return new VariableModuloImplementService();
            else if(serviceType == typeof(Service.IVariableNotImplementService)) return new VariableNotImplementService();

            else if (serviceType == typeof(Service.IVariableIncreaseImplementService)) return new VariableIncreaseImplementService();
            else if (serviceType == typeof(Service.IVariableDecreaseImplementService)) return new VariableDecreaseImplementService();
            else if(serviceType == typeof(Service.IConditionalJumpImplementService)) return new ConditionalJumpImplementService();

            else if (serviceType == typeof(IExtraCodegenRoutineCollector))    return new ExtraCodegenRoutineCollector();
            else if (serviceType == typeof(IRecommendedBodyService))  return new RecommendedBodyService();
            else if (serviceType == typeof(IBodyFilter))              return new DefaultBodyFilter();

            else if (serviceType == typeof(ICbFileWriter))            return new CbFileWriter(prog.Context.CbFilename);
            else if (serviceType == typeof(Quaneno.QCode.Compiler.Service.IQmdFileReader))            return new Quaneno.QCode.Compiler.Service.details.QmdFileReader();
            else if (serviceType == typeof(IIcBodySupportChecker))    return new NyasmIcBodySupportChecker();
            else return null;
        }
    }
}
