/*
 * Turns a requested interface type into an implementation object for the NY45 compiler, building
 * most implementations around one shared program model. GetService is a single chain of exact type
 * comparisons, and the first match returns. Most branches construct a fresh object on every call.
 * State kept inside such a service, such as ActionService's result files, QioService's used pins
 * or InputStateService's referenced set, is therefore not seen by a second GetService call for the
 * same interface. State written into the program model, as DebounceService does, is shared by
 * every instance. A few entries hand back the model itself or its IOPinMapping, and any
 * unrecognised type yields null.
 */
using System;
using IO=System.IO;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY45.Services
{
	using Service;
	using Util;
	class QCodeServiceProvider : IServiceProvider
	{
		/// <summary>
		/// The program model that nearly every implementation is bound to. It is the only channel
		/// through which separately created services see each other's changes.
		/// </summary>
		readonly NY45.Model.QCodeProgramOld prog;
		/// <summary>
		/// No null check is made here. Only the IFindUserFileService branch tests for a missing
		/// program or context; other branches store or dereference prog as given.
		/// </summary>
		public QCodeServiceProvider(NY45.Model.QCodeProgramOld prog)
		{
			this.prog = prog;
		}

		/// <summary>
		/// Callers get null both for unknown types and for IFindUserFileService when no program or
		/// context exists, so a null result must be handled. Which service types return a new
		/// object and which return a shared one is decided per branch below.
		/// </summary>
		public object GetService(Type serviceType)
		{
			// Matching uses Type equality, so a request for a base or derived interface of a
			// listed type falls through to null. The CbFileWriter branch receives the context's
			// own ServiceProvider rather than this provider. The random-filename service is rooted
			// at a "Quaneno/QcCache" folder under the system temp path. The IOPinMapping and
			// QCodeProgramOld branches return existing objects, not copies, so changes made
			// through them reach the model.
			if (serviceType == typeof(IActionService))
				return new impls.ActionService(this.prog);
			else if (serviceType == typeof(IActionMarkService))
				return new impls.ActionMarkService(this.prog);
			else if (serviceType == typeof(IAsmService))
				return new impls.AsmService(this.prog);
			else if (serviceType == typeof(ICbFileWriter))
				return new impls.ThirdParty.CbFileWriter(
					this.prog.Context.ServiceProvider,
					this.prog.Context.CbFileName
				);
			else if (serviceType == typeof(ICodegenLineNumberMapping))
				return new impls.CodegenLineNumberMapping();
			else if (serviceType == typeof(IDebounceService))
				return new impls.DebounceService(this.prog);
			else if (serviceType == typeof(IElementIdService))
				return new impls.ElementIdService(this.prog);
			else if (serviceType == typeof(IInputStateService))
				return new impls.InputStateService(this.prog);
			else if (serviceType == typeof(IIrReceivePathService))
				return new impls.IrReceivePathService(this.prog);
			else if (serviceType == typeof(ILabelService))
				return new impls.LabelService(this.prog);
			else if (serviceType == typeof(IMacroService))
				return new impls.MacroResolver(this.prog);
			else if (serviceType == typeof(IMdbService))
				return new impls.MdbService(this.prog);
			else if (serviceType == typeof(IMelodyDatabaseConfig))
				return new impls.MelodyDatabaseConfig(this.prog);
			else if (serviceType == typeof(IMelodyMarkService))
				return new impls.MelodyMarkService(this.prog);
			else if (serviceType == typeof(INoteOnStateService))
				return new impls.NoteOnStateService(this.prog);
			else if (serviceType == typeof(IOperandService))
				return new impls.OperandService(this.prog);
			else if (serviceType == typeof(IOptionService))
				return new impls.OptionService(this.prog);
			else if (serviceType == typeof(IOutputStateService))
				return new impls.OutputStateService(this.prog);
			else if (serviceType == typeof(IPathService))
				return new impls.PathService(this.prog);
			else if (serviceType == typeof(IProgramConfig))
				return new impls.ProgramConfig(this.prog);
			else if (serviceType == typeof(IQioService))
				return new impls.QioService(this.prog);
			else if (serviceType == typeof(IRegisterService))
				return new impls.RegisterService(this.prog);
			else if (serviceType == typeof(ISentenceService))
				return new impls.SentenceService(this.prog);
			else if (serviceType == typeof(IStepTargetTypeService))
				return new impls.StepTargetTypeService(this.prog);
			else if (serviceType == typeof(ISubroutineService))
				return new impls.SubroutineService(this.prog);
			else if (serviceType == typeof(ISymbolService))
				return new impls.SymbolService(this.prog);
			else if (serviceType == typeof(ITableService))
				return new impls.TableService(this.prog);
			else if (serviceType == typeof(IToneFileService))
				return new impls.ToneFileService(this.prog);
			else if (serviceType == typeof(IValidateElementService))
				return new impls.ValidateElementService();
			else if (serviceType == typeof(IVdxService))
				return new impls.VdxService(this.prog);
			else if (serviceType == typeof(IVioFileService))
				return new impls.VioFileService(this.prog);
			else if (serviceType == typeof(IVioMarkService))
				return new impls.VioMarkService();
			else if (serviceType == typeof(IVioPinService))
				return new impls.VioPinService(this.prog);
			else if (serviceType == typeof(IVoiceFileService))
				return new impls.VoiceFileService(this.prog);
			else if (serviceType == typeof(IWavMarkService))
				return new impls.WavMarkService(this.prog);
			else if (serviceType == typeof(IFsService))
				return new Service.details.FsService();
			else if (serviceType == typeof(INyasmRomMarkService))
				return new Service.details.NyasmRomMarkService();
			else if (serviceType == typeof(IRandomFilenameService))
				return new Service.details.RandomFilenameService(
					IO.Path.Combine(IO.Path.GetTempPath(), "Quaneno", "QcCache")
				);
			else if (serviceType == typeof(ITempRegisterService))
				return new impls.TempRegisterService();
			else if (serviceType == typeof(IVioFileReader))
				return new Service.details.VioFileReader();
			else if (serviceType == typeof(IVariableNotImplementService))
				return new impls.VariableNotImplementService();
			else if (serviceType == typeof(IVariableIncreaseImplementService))
				return new impls.VariableIncreaseImplementService();
			else if (serviceType == typeof(IVariableDecreaseImplementService))
				return new impls.VariableDecreaseImplementService();
			else if (serviceType == typeof(IVariableAssignImplementService))
				return new impls.VariableAssignImplementService();
			else if (serviceType == typeof(IVariableAddImplementService))
				return new impls.VariableAddImplementService();
			else if (serviceType == typeof(IVariableSubImplementService))
				return new impls.VariableSubImplementService();
			else if (serviceType == typeof(IVariableAndImplementService))
				return new impls.VariableAndImplementService();
			else if (serviceType == typeof(IVariableOrImplementService))
				return new impls.VariableOrImplementService();
			else if (serviceType == typeof(IVariableXorImplementService))
				return new impls.VariableXorImplementService();
			else if (serviceType == typeof(IVariableLeftShiftImplementService))
				return new impls.VariableLeftShiftImplementService();
			else if (serviceType == typeof(IVariableRightShiftImplementService))
				return new impls.VariableRightShiftImplementService();
			else if (serviceType == typeof(IVariableMultiplyImplementService))
				return new impls.VariableMultiplyImplementService();
			else if (serviceType == typeof(IVariableDivideImplementService))
				return new impls.VariableDivideImplementService();
			else if (serviceType == typeof(IVariableModuloImplementService))
				return new impls.VariableModuloImplementService();
			else if (serviceType == typeof(IConditionalJumpImplementService))
				return new impls.ConditionalJumpImplementService();
			else if (serviceType == typeof(IRecommendedBodyService))
				return new Service.details.RecommendedBodyService();
			else if (serviceType == typeof(IIcBodySupportChecker))
				return new Service.details.NyasmIcBodySupportChecker();
			else if (serviceType == typeof(IErrorCollect))
				return new ProgramErrorCollect(this.prog);
			else if (serviceType == typeof(Quaneno.QCode.Compiler.NY45.IOPinMappings.INY45IoInfo))
				return this.prog.IOPinMapping;
			else if (serviceType == typeof(IFindUserFileService))
			{
				// This is the one branch that tolerates a missing program or context, and it
				// returns null as for an unknown type.
				if (prog == null || prog.Context == null)
					return null;
				// The search root is the folder of the working file. Path.GetDirectoryName gives
				// null when WorkingFileName is null or a root path.
				return new Service.details.FindUserFileService(
					System.IO.Path.GetDirectoryName(prog.Context.WorkingFileName)
				);
			}
			else if (serviceType == typeof(IBodyFilter))
				return new Service.details.DefaultBodyFilter();
			else if (serviceType == typeof(INyasmFormatterProvider))
				return new NyasmFormatterProvider();
			else if (serviceType == typeof(NY45.Model.QCodeProgramOld))
				return this.prog;
			else
				return null;
		}
	}
}
