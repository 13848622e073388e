/*
 * Supplies the operand-specific loading code for a switch over an operand, while StepSwitchBase
 * handles the rest. collectInformation replaces Operand with the entry found by the operand
 * service, so later passes work on the resolved symbol. Register operands report Over16Paths and
 * load their value as a high and low byte pair; I/O port and I/O mode operands load a single
 * value. Each render method returns an empty fragment for the operand kind it does not handle.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps {
	class StepSwitchOp : StepSwitchBase {
		/// <summary>
		/// Replaced by the resolved operand in collectInformation; Over16Paths and every render
		/// method read it.
		/// </summary>
		public Operand Operand;

		protected override bool Over16Paths{
			get {
				return this.Operand.Type == SymbolType.REGISTER;
			}
		}

		public override void collectInformation(IServiceProvider provider) {
			// The base pass runs before the operand is resolved.
			base.collectInformation(provider);
			IOperandService os = provider.GetService<IOperandService>();
			this.Operand = os.findOperand(this.Operand);
		}

		public override void validate(IErrorCollect ec, IServiceProvider provider) {
			IOperandService os = provider.GetService<IOperandService>();
			// The operand is checked by the service first and then restricted to port, mode or
			// register; anything else adds Error469 before the base checks run.
			os.validateOperand(ec, this.Operand);
			//! Error 469 : Operand support SRC only input/output/register
			if (this.Operand.Type != SymbolType.IO_PORT &&
				this.Operand.Type != SymbolType.IO_MODE&&
				this.Operand.Type != SymbolType.REGISTER) {
				ec.Add(Location, QCodeErrorId.Error469);
			}
			base.validate(ec, provider);
		}

		protected override INyasmCode renderLoadHighByteToAcc(IServiceProvider provider) {
			NyasmCodeCollection fragment = new NyasmCodeCollection();
			IRegisterService rs = provider.GetService<IRegisterService>();
			IOptionService op = provider.GetService<IOptionService>();
			if (this.Operand.Type != SymbolType.REGISTER) {
				return fragment;
			}
			// The H half of the register is looked up only for its page, which is selected before
			// MVMA reads it; for a register value X this reads XH.
			Register r = rs.GetRegisterByName(this.Operand.RegisterValue + "H");
			fragment
				.AddCode(new NyasmCommand(RenderFormat.REGISTER_PAGE(op.ChipFamily, r.Page)))
				.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, (this.Operand.RegisterValue + "H").AsExpression()));
			return fragment;
		}

		protected override INyasmCode renderLoadLowByteToAcc(IServiceProvider provider) {
			NyasmCodeCollection fragment = new NyasmCodeCollection();
			IRegisterService rs = provider.GetService<IRegisterService>();
			IOptionService op = provider.GetService<IOptionService>();
			if (this.Operand.Type != SymbolType.REGISTER) {
				return fragment;
			}
			// Same as the high byte, using the L half.
			Register r = rs.GetRegisterByName(this.Operand.RegisterValue + "L");
			fragment
				.AddCode(new NyasmCommand(RenderFormat.REGISTER_PAGE(op.ChipFamily, r.Page)))
				.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, (this.Operand.RegisterValue + "L").AsExpression()));
			return fragment;
		}

		protected override INyasmCode renderLoadToAcc(IServiceProvider provider) {
			NyasmCodeCollection fragment = new NyasmCodeCollection();
			IRegisterService rs = provider.GetService<IRegisterService>();
			IOptionService op = provider.GetService<IOptionService>();
			if (this.Operand.Type != SymbolType.IO_MODE && this.Operand.Type != SymbolType.IO_PORT) {
				return fragment;
			}
			switch (this.Operand.Type) {
				case SymbolType.IO_PORT:
					// NY64 reads the port directly with MVMA; other families use LOAD_Px, passing
					// NoPrecharge when the switch is inside an interrupt and WithPrecharge
					// otherwise.
					if (op.ChipFamily == ChipFamily.NY64) {
						fragment.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, CodegenHelper.AsExpression(this.Operand.PortValue)));
					}
					else {
						fragment.AddCode(new NyasmCommand("LOAD_Px", CodegenHelper.AsExpression(this.Operand.PortValue), this.InInterrupt ? FirmwareApi.NoPrecharge : FirmwareApi.WithPrecharge));
					}
					break;
				case SymbolType.IO_MODE:
					// Mode operands are registers, read after their page is selected.
					Register r = rs.GetRegisterByName(this.Operand.RegisterValue);
					fragment
						.AddCode(new NyasmCommand(RenderFormat.REGISTER_PAGE(op.ChipFamily, r.Page)))
						.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, this.Operand.RegisterValue.AsExpression()));
					break;
			}
			return fragment;
		}

	}
}
