/*
 * Resolves the compiler services for one QCodeProgram by comparing the requested type against a
 * fixed series of interface types and returning the first match. Most matches build a new instance
 * on every call, so state a service keeps for itself, such as result files, counted mark states or
 * line mappings, is seen only by callers holding that same returned instance. The program's
 * config, its IO pin mapping and the program itself are returned as the objects the program
 * already holds, so every caller shares them. Any type not in the series yields null.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.Core;
using Quaneno.Configure.Core;
using Quaneno.Bin.Core;
using NyCore = Quaneno.Core;

using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Services.impls;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Service.details;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;

namespace Quaneno.QCode.Compiler.NY9T.Services
{
	internal class QCodeServiceProvider : IServiceProvider
	{
		/// <summary>
		/// Handed to the constructor of most services, so they all read and change this same
		/// program model.
		/// </summary>
		private readonly QCodeProgram prog;
		public QCodeServiceProvider(QCodeProgram prog)
		{
			this.prog = prog;
		}

		/// <summary>
		/// The requested types are all distinct, so the order of the checks does not change which
		/// branch answers.
		/// </summary>
		public object GetService(Type serviceType)
		{
			var svc_type = serviceType;
			if(svc_type == typeof(IActionMarkStateService)) return new ActionMarkStateService(prog);
			if(svc_type == typeof(IActionService)) return new ActionService(prog);
			if(svc_type == typeof(IAsmService)) return new AsmService(prog);
			if(svc_type == typeof(IDebounceService)) return new DebounceService(prog);
			if(svc_type == typeof(IElementReentrantGuardianService)) return new ElementReentrantGuardianService();
			if(svc_type == typeof(IInputStateService)) return new InputStateService(prog);
			if(svc_type == typeof(ILabelService)) return new LabelService(prog);
			if(svc_type == typeof(IMacroService)) return new MacroService(prog);
			if(svc_type == typeof(INyasmRomMarkService)) return new NyasmRomMarkService();
			if(svc_type == typeof(IOperandService)) return new OperandService(prog);
			if(svc_type == typeof(IOptionService)) return new OptionService(prog);
			if(svc_type == typeof(IOutputStateService)) return new OutputStateService(prog);
			if(svc_type == typeof(IPathService)) return new PathService(prog);
			// The program's own config object, not a new one, so changes made through it are seen
			// by every holder.
			if(svc_type == typeof(IProgramConfig)) return prog.Config;
			if(svc_type == typeof(IPwmIoService)) return new PwmIoService(prog);
			if(svc_type == typeof(IRegisterService)) return new RegisterService(prog);
			if(svc_type == typeof(ISentenceService)) return new SentenceService(prog);
			if(svc_type == typeof(IStepTargetTypeService)) return new StepTargetTypeService(prog);
			if(svc_type == typeof(ISubroutineService)) return new SubroutineService(prog);
			if(svc_type == typeof(ISymbolService)) return new SymbolService(prog);
			if(svc_type == typeof(ITableService)) return new TableService(prog);
			if(svc_type == typeof(IVioFileService)) return new VioFileService(prog);
			if(svc_type == typeof(IVdxService)) return new VdxService(prog);
			// The writer resolves its pin and option services through the program context's
			// provider, not through this instance.
			if(svc_type == typeof(ICbFileWriter)) return new CbFileWriter(prog.Context.ServiceProvider);
			if(svc_type == typeof(ICodegenLineNumberMapping)) return new CodegenLineNumberMapping();
			if(svc_type == typeof(ITempRegisterService)) return new TempRegisterService();

			// extensions

			if(svc_type == typeof(IVariableAssignImplementService)) return new VariableAssignImplementService();
			if(svc_type == typeof(IVariableNotImplementService)) return new VariableNotImplementService();
			if(svc_type == typeof(IVariableIncreaseImplementService)) return new VariableIncreaseImplementService();
			if(svc_type == typeof(IVariableDecreaseImplementService)) return new VariableDecreaseImplementService();
			if(svc_type == typeof(IVariableAddImplementService)) return new VariableAddImplementService();
			if(svc_type == typeof(IVariableSubImplementService)) return new VariableSubImplementService();
			if(svc_type == typeof(IVariableAndImplementService)) return new VariableAndImplementService();
			if(svc_type == typeof(IVariableOrImplementService)) return new VariableOrImplementService();
			if(svc_type == typeof(IVariableXorImplementService)) return new VariableXorImplementService();
			if(svc_type == typeof(IVariableLeftShiftImplementService)) return new VariableLeftShiftImplementService();
			if(svc_type == typeof(IVariableRightShiftImplementService)) return new VariableRightShiftImplementService();
			if(svc_type == typeof(IVariableMultiplyImplementService)) return new VariableMultiplyImplementService();
			if(svc_type == typeof(IVariableDivideImplementService)) return new VariableDivideImplementService();
			if(svc_type == typeof(IVariableModuloImplementService)) return new VariableModuloImplementService();
			if(svc_type == typeof(IConditionalJumpImplementService)) return new ConditionalJumpImplementService();

			// These services, like the variable operation ones above, take no program and hold
			// nothing from it.
			if(svc_type == typeof(IRecommendedBodyService)) return new RecommendedBodyService();
			if(svc_type == typeof(IIcBodySupportChecker)) return new NyasmIcBodySupportChecker();

			if(svc_type == typeof(INyasmFormatterProvider)) return new NyasmFormatterProvider();

			if(svc_type == typeof(IBodyFilter)) return new DefaultBodyFilter();
			// end of extensions

			// workflow

			if(svc_type == typeof(IErrorCollect)) return new ProgramErrorCollect(prog);

			// mapping
			if(svc_type == typeof(INY9TIoInfo)) return prog.IOPinMapping;

			// program
			if(svc_type == typeof(QCodeProgram)) return prog;

			// Callers must handle null for any type not listed above.
			return null;
		}


	}
}
