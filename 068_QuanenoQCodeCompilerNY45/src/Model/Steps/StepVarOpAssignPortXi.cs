/*
 * Provides a base for variable-operation steps that keep their operands in a list, plus one step
 * that combines two ports with a register pair. The base resolves each operand through the operand
 * service and tags it with program configuration ids. It then validates every operand and applies
 * a chip-specific check to a register named vol. The subclass adds operand-type checks and emits a
 * single Px_Py_Xi command.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
	internal abstract class AbstractStepVarOp : Step
	{
		/// <summary>
		/// Starts with an empty operand list, which subclasses fill in their constructors.
		/// </summary>
		protected AbstractStepVarOp(ITextLocation loc)
		{
			this.Operands = new List<Operand>();
			this.Type = StepType.TYPE_VAROP;
			this.Location = loc;
		}

		public List<Operand> Operands { get; private set; }



		/// <summary>
		/// Each list entry is replaced by the operand that findOperand returns before its config
		/// ids are set, so later phases see the resolved operand. Steps inside an interrupt also
		/// get the interrupt config id.
		/// </summary>
		public override void collectInformation(IServiceProvider provider)
		{
			var operandService = provider.GetService<IOperandService>();
			var programConfig = provider.GetService<IProgramConfig>();

			for (int i = 0; i < Operands.Count; i++)
			{
				Operands[i] = operandService.findOperand(Operands[i]);
				Operands[i].SetConfigId(programConfig);
				if (InInterrupt)
				{
					Operands[i].SetConfigIdInterrupt(programConfig);
				}
			}
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			var operandService = provider.GetService<IOperandService>();
			foreach (var op in Operands)
			{
				operandService.validateOperand(ec, op);
				validateNY5PJ(op, ec, provider);
			}
		}
        /// <summary>
        /// Raises P347 only when all of these hold: the operand is a non-volatile register or pair,
        /// its name is vol ignoring case, the body id is one of the nine listed, and voice output
        /// is not enabled.
        /// </summary>
        private void validateNY5PJ(Operand op, IErrorCollect ec , IServiceProvider provider )
        {
            if (op.Type != SymbolType.NON_VOLATILE_REGISTER
                &&op.Type != SymbolType.NON_VOLATILE_REGISTER2)
            {
                return;
            }
            if (string.Compare("vol", op.RegisterValue, true) != 0)
                return;
            var optionService = provider.GetService<IOptionService>();
            switch (optionService.Body.Id)
            {
                case MaskRomId.NY5C044PC3:
                case MaskRomId.NY5C044PC4:
                case MaskRomId.NY5C044PCM2:
                case MaskRomId.NY5C044PCM3:
                case MaskRomId.NY5C044PCM4:
                case MaskRomId.NY5C064PCM1:
                case MaskRomId.NY5C064PCM2:
                case MaskRomId.NY5C064PCM3:
                case MaskRomId.NY5C064PCM4:
                    break;
                default:
                    return;
            }
            
            if (optionService.VoiceOutput == VoiceOutput.ENABLE)
            {
                return;
            }
            ec.Add(op.Location, QCodeErrorId.P347);
        }
	}

	internal class StepVarOpAssignPortXi : AbstractStepVarOp
	{
		public StepVarOpAssignPortXi(ITextLocation loc, Operand op0, Operand op1, Operand op2) : base(loc)
		{
			this.Operands.Add(op0);
			this.Operands.Add(op1);
			this.Operands.Add(op2);
		}

		/// <summary>
		/// Expects operands 0 and 1 to be ports and operand 2 to be a register pair; each failed
		/// check adds its own P505 at the step's location.
		/// </summary>
		public override void validate(IErrorCollect ec, IServiceProvider provider)
		{
			base.validate(ec, provider);
			if (Operands[0].Type != SymbolType.PORT || Operands[1].Type != SymbolType.PORT)
			{
				ec.Add(Location, QCodeErrorId.P505);
			}

			if (Operands[2].Type != SymbolType.REGISTER2)
			{
				ec.Add(Location, QCodeErrorId.P505);
			}
		}

		/// <summary>
		/// Looks up the pair's halves by their lowercase h and l names to get their pages, but
		/// emits the names with uppercase H and L suffixes.
		/// </summary>
		public override INyasmCode codegen(IServiceProvider provider)
		{
			var registers = provider.GetService<IRegisterService>();
			var optionService = provider.GetService<IOptionService>();

			var rh = registers.GetRegisterByName(Operands[2].RegisterValue + "h");
			var rl = registers.GetRegisterByName(Operands[2].RegisterValue + "l");

			return new NyasmCommand("Px_Py_Xi",
			                        CodegenHelper.AsExpression(Operands[0].PortValue),
			                        CodegenHelper.AsExpression(Operands[1].PortValue),
			                        CodegenHelper.AsPageExpression(rh.Page),
			                        CodegenHelper.AsExpression(Operands[2].RegisterValue + "H"),
			                        CodegenHelper.AsPageExpression(rl.Page),
			                        CodegenHelper.AsExpression(Operands[2].RegisterValue + "L"));
		}

	}
}
