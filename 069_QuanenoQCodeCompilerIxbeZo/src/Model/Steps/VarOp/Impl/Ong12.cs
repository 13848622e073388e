/*
 * Compiles assignments whose right side is a binary expression mixing an I/O expander port with an
 * 8-bit register, a 4-bit register or a number into macro calls. Each class implements
 * IOperandCommand in the same way. Supports checks the expression's shape and CreateInstance
 * copies its operands into a new instance. CollectInformation registers the configuration ids of
 * those operands, and Codegen turns them into one NyasmCommand. CreateInstance only works on
 * expressions Supports has accepted, and Codegen only works on an instance CreateInstance has
 * filled.
 */
#region Using directives


using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Linq;


#endregion

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
	//EXP_x = EXP_y or r
	internal class AssignExpPortOrReg8ToExpPort : IOperandCommand
	{
		/// <summary>
		/// Destination expander port of the assignment, taken from the SingleVariableExpression on
		/// the left of the assignment.
		/// </summary>
		public Operand Target;
		/// <summary>
		/// After CreateInstance this always holds the expander-port operand, whichever side of the
		/// binary expression it was written on.
		/// </summary>
		public Operand Lhs;
		/// <summary>
		/// After CreateInstance this always holds the 8-bit register operand, so Codegen can read
		/// RegisterValue from it without checking its type.
		/// </summary>
		public Operand Rhs;

		/// <summary>
		/// Looks up the firmware type and position of both ports through the IIoExpanderService and
		/// passes them, with the register, to the M_QCI_EXPyOrVar macro. The boolean returned by
		/// TryGetCodegenParam is not checked here.
		/// </summary>
		public INyasmCode Codegen(IServiceProvider provider)
		{
			IIoExpanderService service = provider.GetService<IIoExpanderService>();
			int type, pos;
			service.TryGetCodegenParam(Target.PortValue, out type, out pos);

			int lhsType, lhsPos;
			service.TryGetCodegenParam(Lhs.PortValue, out lhsType, out lhsPos);

			// Arguments go in this order: the width flag Var8Bit, destination port type and
			// position, source port type and position, then the register number.
			return new NyasmCommand("M_QCI_EXPyOrVar", FirmwareApi.Var8Bit, type.AsExpression(), pos.AsExpression(), lhsType.AsExpression(),
				lhsPos.AsExpression(), Rhs.RegisterValue.AsExpression());
		}

		/// <summary>
		/// For each of the three operands, asks TempRegisterHelper for zero or more ConfigIds and
		/// marks each one in the program configuration. Operands that yield no ids add nothing.
		/// </summary>
		public void CollectInformation(IServiceProvider provider) {
			IProgramConfigService service = provider.GetService<IProgramConfigService>();
			// The query flattens the id sequences of Target, Lhs and Rhs into one sequence in that
			// order, and each id is passed to Set.
			foreach (ConfigId configId in from operand in new Operand[] { Target, Lhs, Rhs } from configId in TempRegisterHelper.GetConfigId(operand) select configId) {
				service.Set(configId);
			}
		}

		/// <summary>
		/// Uses `as` casts without null checks, so it assumes an AssignExpression with a
		/// single-variable left side and a binary right side, as Supports guarantees.
		/// </summary>
		public IOperandCommand CreateInstance(IExpression target) {
			var exp = target as AssignExpression;
			var binExp = exp.Rhs as IBinaryOperationExpression;
			// Puts the port into Lhs and the register into Rhs. For `EXP_1 = r2 or EXP_3` the
			// register comes first, so Lhs becomes EXP_3 and Rhs becomes r2. For `EXP_1 = EXP_3 or
			// r2` the operands are copied as written.
			if (binExp.Lhs.Type == SymbolType.REG8BIT) {
				return new AssignExpPortOrReg8ToExpPort
				{
					Target = (exp.Lhs as SingleVariableExpression).Op,
					Lhs = binExp.Rhs,
					Rhs = binExp.Lhs
				};
			} else {
				return new AssignExpPortOrReg8ToExpPort
				{
					Target = (exp.Lhs as SingleVariableExpression).Op,
					Lhs = binExp.Lhs,
					Rhs = binExp.Rhs
				};
			}
		}

		/// <summary>
		/// Accepts only an assignment to a real expander port whose right side pairs one such port
		/// with one 8-bit register, in either order. The kind of binary operator is not inspected
		/// here.
		/// </summary>
		public Boolean Supports(IExpression target) {
			var exp = target as AssignExpression;
			if (exp == null) return false;
			var assignExp = exp.Lhs as SingleVariableExpression;
			if (assignExp == null) return false;

			var binExp = exp.Rhs as IBinaryOperationExpression;
			if (binExp == null) {
				return false;
			}

			// The target needs both the EXPANDERPORT symbol type and a PortValue that
			// IoExpanderHelper recognises as an expander port.
			if (assignExp.Op.Type != SymbolType.EXPANDERPORT ||
				IoExpanderHelper.IsExpanderPort(assignExp.Op.PortValue) == false) {
				return false;
			}

			// EXP_x = EXP_y or r
			if (binExp.Rhs.Type == SymbolType.REG8BIT &&
				binExp.Lhs.Type == SymbolType.EXPANDERPORT &&
				IoExpanderHelper.IsExpanderPort(binExp.Lhs.PortValue)) {
				// Port written first and register second.
				return true;
			}
			// EXP_x = r or EXP_y
			if (binExp.Lhs.Type == SymbolType.REG8BIT &&
				binExp.Rhs.Type == SymbolType.EXPANDERPORT &&
				IoExpanderHelper.IsExpanderPort(binExp.Rhs.PortValue)) {
				return true;
			}

			// Right sides with two ports, two registers, a 4-bit register or a number reach this
			// point and are rejected.
			return false;
		}

		public void Validate(IErrorCollect ec, IServiceProvider provider) {

		}
	}

	//EXP_x = EXP_y or r
	internal class AssignExpPortOrRegToExpPort : IOperandCommand
	{
		/// <summary>
		/// Destination expander port, as in the 8-bit variant above.
		/// </summary>
		public Operand Target;

		/// <summary>
		/// Holds the expander-port source after CreateInstance has reordered the operands.
		/// </summary>
		public Operand Lhs;

		/// <summary>
		/// Holds the 4-bit register after CreateInstance has reordered the operands.
		/// </summary>
		public Operand Rhs;


		public INyasmCode Codegen(IServiceProvider provider)
		{
			IIoExpanderService service = provider.GetService<IIoExpanderService>();
			int type, pos;
			service.TryGetCodegenParam(Target.PortValue, out type, out pos);

			int lhsType, lhsPos;
			service.TryGetCodegenParam(Lhs.PortValue, out lhsType, out lhsPos);
			// Same macro and argument order as the 8-bit class, except that the width flag is
			// Var4Bit.
			return new NyasmCommand("M_QCI_EXPyOrVar", FirmwareApi.Var4Bit, type.AsExpression(), pos.AsExpression(), lhsType.AsExpression(),
				lhsPos.AsExpression(), Rhs.RegisterValue.AsExpression());
		}


		public void CollectInformation(IServiceProvider provider) {
			IProgramConfigService service = provider.GetService<IProgramConfigService>();

			foreach (ConfigId configId in from operand in new Operand[] { Target, Lhs, Rhs } from configId in TempRegisterHelper.GetConfigId(operand) select configId) {
				service.Set(configId);
			}
		}

		// EXP_x = EXP_y or r
		// EXP_x = r or EXP_y
		public IOperandCommand CreateInstance(IExpression target) {
			var exp = target as AssignExpression;
			var binExp = exp.Rhs as IBinaryOperationExpression;
			// Reorders on REG4BIT rather than REG8BIT, so a register written first ends up in Rhs.
			if (binExp.Lhs.Type == SymbolType.REG4BIT) {
				return new AssignExpPortOrRegToExpPort
				{
					Target = (exp.Lhs as SingleVariableExpression).Op,
					Lhs = binExp.Rhs,
					Rhs = binExp.Lhs
				};
			} else {
				return new AssignExpPortOrRegToExpPort
				{
					Target = (exp.Lhs as SingleVariableExpression).Op,
					Lhs = binExp.Lhs,
					Rhs = binExp.Rhs
				};
			}
		}

		public Boolean Supports(IExpression target) {
			var exp = target as AssignExpression;
			if (exp == null) return false;
			var assignExp = exp.Lhs as SingleVariableExpression;
			if (assignExp == null) return false;

			var binExp = exp.Rhs as IBinaryOperationExpression;
			if (binExp == null) {
				return false;
			}

			// Same target check as the 8-bit class. Only the register type accepted on the right
			// differs.
			if (assignExp.Op.Type != SymbolType.EXPANDERPORT ||
				IoExpanderHelper.IsExpanderPort(assignExp.Op.PortValue) == false) {
				return false;
			}

			// EXP_x = EXP_y or r
			if (binExp.Rhs.Type == SymbolType.REG4BIT &&
				binExp.Lhs.Type == SymbolType.EXPANDERPORT &&
				IoExpanderHelper.IsExpanderPort(binExp.Lhs.PortValue)) {
				// Port first with a 4-bit register second. The 8-bit class takes the same shape
				// with REG8BIT.
				return true;
			}
			// EXP_x = r or EXP_y
			if (binExp.Lhs.Type == SymbolType.REG4BIT &&
				binExp.Rhs.Type == SymbolType.EXPANDERPORT &&
				IoExpanderHelper.IsExpanderPort(binExp.Rhs.PortValue)) {
				return true;
			}

			return false;
		}
		public void Validate(IErrorCollect ec, IServiceProvider provider) {
			
		}
	}

	//r_8bit = EXP_y or r
	internal class AssignExpPortOrReg8ToReg8 : IOperandCommand
	{
		/// <summary>
		/// Destination 8-bit register. Codegen reads its RegisterValue instead of looking up a
		/// port.
		/// </summary>
		public Operand Target;
		/// <summary>
		/// Expander-port source after reordering.
		/// </summary>
		public Operand Lhs;
		/// <summary>
		/// 8-bit register source after reordering.
		/// </summary>
		public Operand Rhs;

		/// <summary>
		/// Only the source port needs a lookup here, because the destination is a register.
		/// </summary>
		public INyasmCode Codegen(IServiceProvider provider) {
			IIoExpanderService service = provider.GetService<IIoExpanderService>();
			var lhsType = -1;
			var pos = -1;
			service.TryGetCodegenParam(Lhs.PortValue, out lhsType, out pos);

			// M_QCI_EXPxOrVar takes the width flag, destination register, source port type and
			// position, then the source register.
			return new NyasmCommand("M_QCI_EXPxOrVar", FirmwareApi.Var8Bit, Target.RegisterValue.AsExpression(),
				lhsType.AsExpression(), pos.AsExpression(), Rhs.RegisterValue.AsExpression());
		}
		public void CollectInformation(IServiceProvider provider) {
			IProgramConfigService service = provider.GetService<IProgramConfigService>();
			foreach (ConfigId configId in from operand in new Operand[] { Target, Lhs, Rhs } from configId in TempRegisterHelper.GetConfigId(operand) select configId) {
				service.Set(configId);
			}
		}

		public IOperandCommand CreateInstance(IExpression target) {
			var exp = target as AssignExpression;
			var binExp = exp.Rhs as IBinaryOperationExpression;
			// If the register was written first, the operands are swapped so that Lhs is always
			// the port.
			if (binExp.Lhs.Type == SymbolType.REG8BIT) {
				return new AssignExpPortOrReg8ToReg8
				{
					Target = (exp.Lhs as SingleVariableExpression).Op,
					Lhs = binExp.Rhs,
					Rhs = binExp.Lhs
				};
			} else {
				return new AssignExpPortOrReg8ToReg8
				{
					Target = (exp.Lhs as SingleVariableExpression).Op,
					Lhs = binExp.Lhs,
					Rhs = binExp.Rhs
				};
			}
		}

		/// <summary>
		/// Accepts `r = EXP_y or r` and `r = r or EXP_y`, where both registers are 8-bit. Here the
		/// port test uses the Operand overload of IsExpanderPort instead of comparing the symbol
		/// type and PortValue separately.
		/// </summary>
		public Boolean Supports(IExpression target) {
			var exp = target as AssignExpression;
			if (exp == null) return false;
			var assignExp = exp.Lhs as SingleVariableExpression;
			if (assignExp == null) return false;

			var binExp = exp.Rhs as IBinaryOperationExpression;
			if (binExp == null) {
				return false;
			}

			// r = EXP_y or r
			// r = r or EXP_y
			if (assignExp.Op.Type != SymbolType.REG8BIT) {
				return false;
			}

			// r = EXP_y or r
			if (IoExpanderHelper.IsExpanderPort(binExp.Lhs) && binExp.Rhs.Type == SymbolType.REG8BIT) {
				// Port on the left with an 8-bit register on the right.
				return true;
			}
			// r = r or EXP_y
			if (binExp.Lhs.Type == SymbolType.REG8BIT && 
				IoExpanderHelper.IsExpanderPort(binExp.Rhs)) {
				return true;
			}

			return false;
		}
		public void Validate(IErrorCollect ec, IServiceProvider provider) {

		}
	}

	//r_8bit = EXP_y or r_4bit
	internal class AssignExpPortOrRegToReg8 : IOperandCommand
	{
		/// <summary>
		/// Destination 8-bit register, which is combined with a 4-bit register source.
		/// </summary>
		public Operand Target;
		public Operand Lhs;
		public Operand Rhs;

		/// <summary>
		/// The destination and source registers have different widths, so this class emits the
		/// VarMix flag.
		/// </summary>
		public INyasmCode Codegen(IServiceProvider provider) {
			IIoExpanderService service = provider.GetService<IIoExpanderService>();
			var lhsType = -1;
			var pos = -1;
			service.TryGetCodegenParam(Lhs.PortValue, out lhsType, out pos);
			// Same macro and argument layout as the 8-bit-to-8-bit class, with VarMix in place of
			// Var8Bit.
			return new NyasmCommand("M_QCI_EXPxOrVar", FirmwareApi.VarMix, Target.RegisterValue.AsExpression(),
				lhsType.AsExpression(), pos.AsExpression(), Rhs.RegisterValue.AsExpression());
		}
		public void CollectInformation(IServiceProvider provider) {
			IProgramConfigService service = provider.GetService<IProgramConfigService>();
			foreach (ConfigId configId in from operand in new Operand[] { Target, Lhs, Rhs } from configId in TempRegisterHelper.GetConfigId(operand) select configId) {
				service.Set(configId);
			}
		}

		public IOperandCommand CreateInstance(IExpression target) {
			var exp = target as AssignExpression;
			var binExp = exp.Rhs as IBinaryOperationExpression;
			// The swap test looks for REG4BIT, because the source register here is 4-bit even
			// though the target is 8-bit.
			if (binExp.Lhs.Type == SymbolType.REG4BIT) {
				return new AssignExpPortOrRegToReg8
				{
					Target = (exp.Lhs as SingleVariableExpression).Op,
					Lhs = binExp.Rhs,
					Rhs = binExp.Lhs
				};
			} else {
				return new AssignExpPortOrRegToReg8
				{
					Target = (exp.Lhs as SingleVariableExpression).Op,
					Lhs = binExp.Lhs,
					Rhs = binExp.Rhs
				};
			}
		}

		/// <summary>
		/// Requires an 8-bit target register, and a 4-bit register on the other side of the port.
		/// </summary>
		public Boolean Supports(IExpression target) {
			var exp = target as AssignExpression;
			if (exp == null) return false;
			var assignExp = exp.Lhs as SingleVariableExpression;
			if (assignExp == null) return false;

			var binExp = exp.Rhs as IBinaryOperationExpression;
			if (binExp == null) {
				return false;
			}

			// r = EXP_y or r
			// r = r or EXP_y
			if (assignExp.Op.Type != SymbolType.REG8BIT) {
				return false;
			}

			// r = EXP_y or r
			if (IoExpanderHelper.IsExpanderPort(binExp.Lhs) && binExp.Rhs.Type == SymbolType.REG4BIT) {
				// Port first, then a 4-bit register.
				return true;
			}

			// r = r or EXP_y
			if (binExp.Lhs.Type == SymbolType.REG4BIT &&
				IoExpanderHelper.IsExpanderPort(binExp.Rhs)) {
				return true;
			}

			return false;
		}
		public void Validate(IErrorCollect ec, IServiceProvider provider) {
			
		}
	}

	// r4bit = EXP_y or r4bit
	internal class AssignExpPortOrRegToReg : IOperandCommand
	{
		/// <summary>
		/// Destination 4-bit register.
		/// </summary>
		public Operand Target;
		public Operand Lhs;
		public Operand Rhs;

		/// <summary>
		/// Emits M_QCI_EXPxOrVar with Var4Bit, so all registers involved are 4-bit.
		/// </summary>
		public INyasmCode Codegen(IServiceProvider provider) {
			IIoExpanderService service = provider.GetService<IIoExpanderService>();
			int type, pos;
			service.TryGetCodegenParam(Lhs.PortValue, out type, out pos);
			return new NyasmCommand("M_QCI_EXPxOrVar", FirmwareApi.Var4Bit, Target.RegisterValue.AsExpression(),
				type.AsExpression(), pos.AsExpression(), Rhs.RegisterValue.AsExpression());
		}


		public void CollectInformation(IServiceProvider provider) {
			IProgramConfigService service = provider.GetService<IProgramConfigService>();
			foreach (ConfigId configId in from operand in new Operand[] { Target, Lhs, Rhs } from configId in TempRegisterHelper.GetConfigId(operand) select configId) {
				service.Set(configId);
			}
		}

		// r = r or EXP_y
		// r = EXP_y or r
		public IOperandCommand CreateInstance(IExpression target) {
			var exp = target as AssignExpression;
			var binExp = exp.Rhs as IBinaryOperationExpression;
			// Moves a register written first into Rhs, just as the other register-target classes
			// do.
			if (binExp.Lhs.Type == SymbolType.REG4BIT) {
				return new AssignExpPortOrRegToReg
				{
					Target = (exp.Lhs as SingleVariableExpression).Op,
					Lhs = binExp.Rhs,
					Rhs = binExp.Lhs
				};
			} else {
				return new AssignExpPortOrRegToReg
				{
					Target = (exp.Lhs as SingleVariableExpression).Op,
					Lhs = binExp.Lhs,
					Rhs = binExp.Rhs
				};
			}
		}
		/// <summary>
		/// Requires a 4-bit target and a 4-bit source register paired with an expander port.
		/// </summary>
		public Boolean Supports(IExpression target) {
			var exp = target as AssignExpression;
			if (exp == null) return false;
			var assignExp = exp.Lhs as SingleVariableExpression;
			if (assignExp == null) return false;

			var binExp = exp.Rhs as IBinaryOperationExpression;
			if (binExp == null) {
				return false;
			}

			// r = EXP_y or r
			// r = r or EXP_y
			if (assignExp.Op.Type != SymbolType.REG4BIT) {
				return false;
			}

			// r = EXP_y or r
			if (IoExpanderHelper.IsExpanderPort(binExp.Lhs) && binExp.Rhs.Type == SymbolType.REG4BIT) {
				return true;
			}

			// r = r or EXP_y
			if (binExp.Lhs.Type == SymbolType.REG4BIT &&
				IoExpanderHelper.IsExpanderPort(binExp.Rhs)) {
				return true;
			}

			return false;
		}
		public void Validate(IErrorCollect ec, IServiceProvider provider) {

		}
	}

	// r_8bit = EXP_y sub num
	internal class AssignExpPortSubDataToReg8 : IOperandCommand
	{
		/// <summary>
		/// Destination 8-bit register.
		/// </summary>
		public Operand Target;
		/// <summary>
		/// Expander port on the left of the subtraction. This class does no reordering, so the port
		/// must be written first.
		/// </summary>
		public Operand Lhs;
		/// <summary>
		/// Number operand that is subtracted. Codegen reads its NumberValue.
		/// </summary>
		public Operand Rhs;

		public INyasmCode Codegen(IServiceProvider provider) {
			IIoExpanderService service = provider.GetService<IIoExpanderService>();
			int type, pos;
			service.TryGetCodegenParam(Lhs.PortValue, out type, out pos);
			// M_QCI_EXPxSubDat takes the width flag, destination register, port type and position,
			// then the numeric value.
			return new NyasmCommand("M_QCI_EXPxSubDat", FirmwareApi.Var8Bit, Target.RegisterValue.AsExpression(),
				type.AsExpression(), pos.AsExpression(), Rhs.NumberValue.AsExpression());
		}
		public void CollectInformation(IServiceProvider provider) {
			IProgramConfigService service = provider.GetService<IProgramConfigService>();
			foreach (ConfigId configId in from operand in new Operand[] { Target, Lhs, Rhs } from configId in TempRegisterHelper.GetConfigId(operand) select configId) {
				service.Set(configId);
			}
		}

		// r = EXP_y sub num
		public IOperandCommand CreateInstance(IExpression target) {
			var exp = target as AssignExpression;
			var assignExp = exp.Lhs as SingleVariableExpression;
			var binExp = exp.Rhs as IBinaryOperationExpression;
			// Operands are copied in written order, because Supports accepts only the port-first,
			// number-second shape.
			return new AssignExpPortSubDataToReg8()
			{
				Target = assignExp.Op,
				Lhs = binExp.Lhs,
				Rhs = binExp.Rhs
			};

		}
		/// <summary>
		/// Requires an 8-bit register target, an expander port on the left and a NUMVAR on the
		/// right. A number written first is rejected.
		/// </summary>
		public Boolean Supports(IExpression target) {
			var exp = target as AssignExpression;
			if (exp == null) return false;
			var assignExp = exp.Lhs as SingleVariableExpression;
			if (assignExp == null) return false;

			var binExp = exp.Rhs as IBinaryOperationExpression;
			if (binExp == null) {
				return false;
			}

			// r = EXP_y sub num
			if (assignExp.Op.Type != SymbolType.REG8BIT) {
				return false;
			}

			if (IoExpanderHelper.IsExpanderPort(binExp.Lhs) == false) {
				return false;
			}
			if (binExp.Rhs.Type != SymbolType.NUMVAR) {
				return false;
			}

			return true;
		}
		public void Validate(IErrorCollect ec, IServiceProvider provider) {
			
		}
	}

	// r_4bit = EXP_y sub num
	internal class AssignExpPortSubDataToReg : IOperandCommand
	{
		/// <summary>
		/// Destination 4-bit register.
		/// </summary>
		public Operand Target;
		public Operand Lhs;
		public Operand Rhs;

		public INyasmCode Codegen(IServiceProvider provider) {
			IIoExpanderService service = provider.GetService<IIoExpanderService>();
			int type, pos;
			service.TryGetCodegenParam(Lhs.PortValue, out type, out pos);
			// Same layout as the 8-bit subtraction class, except that the width flag is Var4Bit.
			return new NyasmCommand("M_QCI_EXPxSubDat", FirmwareApi.Var4Bit, Target.RegisterValue.AsExpression(),
				type.AsExpression(), pos.AsExpression(), Rhs.NumberValue.AsExpression());
		}
		public void CollectInformation(IServiceProvider provider) {
			IProgramConfigService service = provider.GetService<IProgramConfigService>();
			foreach (ConfigId configId in from operand in new Operand[] { Target, Lhs, Rhs } from configId in TempRegisterHelper.GetConfigId(operand) select configId) {
				service.Set(configId);
			}
		}

		// r = EXP_y sub num
		public IOperandCommand CreateInstance(IExpression target) {
			var exp = target as AssignExpression;
			var assignExp = exp.Lhs as SingleVariableExpression;
			var binExp = exp.Rhs as IBinaryOperationExpression;
			return new AssignExpPortSubDataToReg()
			{
				Target = assignExp.Op,
				Lhs = binExp.Lhs,
				Rhs = binExp.Rhs
			};
		}
		/// <summary>
		/// Identical checks to the 8-bit subtraction class, apart from requiring a REG4BIT target.
		/// </summary>
		public Boolean Supports(IExpression target) {
			var exp = target as AssignExpression;
			if (exp == null) return false;
			var assignExp = exp.Lhs as SingleVariableExpression;
			if (assignExp == null) return false;

			var binExp = exp.Rhs as IBinaryOperationExpression;
			if (binExp == null) {
				return false;
			}

			// r = EXP_y sub num
			if (assignExp.Op.Type != SymbolType.REG4BIT) {
				return false;
			}

			if (IoExpanderHelper.IsExpanderPort(binExp.Lhs) == false) {
				return false;
			}
			if (binExp.Rhs.Type != SymbolType.NUMVAR) {
				return false;
			}

			return true;
		}
		public void Validate(IErrorCollect ec, IServiceProvider provider) {
			
		}
	}

	// EXP_x = EXP_y sub num
	internal class AssignExpPortSubDataToExpPort : IOperandCommand
	{
		/// <summary>
		/// Destination expander port.
		/// </summary>
		public Operand Target;
		public Operand Lhs;
		public Operand Rhs;

		/// <summary>
		/// Both the destination and the source are ports, so two lookups are made.
		/// </summary>
		public INyasmCode Codegen(IServiceProvider provider) {
			IIoExpanderService service = provider.GetService<IIoExpanderService>();
			int type, pos;
			service.TryGetCodegenParam(Target.PortValue, out type, out pos);

			int lhsType, lhsPos;
			service.TryGetCodegenParam(Lhs.PortValue, out lhsType, out lhsPos);

			// Unlike the other classes, no FirmwareApi width flag is passed. The arguments are the
			// destination type and position, the source type and position, and the number.
			return new NyasmCommand("M_QCI_EXPySubDat", type.AsExpression(), pos.AsExpression(), lhsType.AsExpression(),
				lhsPos.AsExpression(), Rhs.NumberValue.AsExpression());
		}
		public void CollectInformation(IServiceProvider provider) {
			IProgramConfigService service = provider.GetService<IProgramConfigService>();
			foreach (ConfigId configId in from operand in new Operand[] { Target, Lhs, Rhs } from configId in TempRegisterHelper.GetConfigId(operand) select configId) {
				service.Set(configId);
			}
		}

		// EXP_x = EXP_y sub num
		public IOperandCommand CreateInstance(IExpression target) {
			var exp = target as AssignExpression;
			var assignExp = exp.Lhs as SingleVariableExpression;
			var binExp = exp.Rhs as IBinaryOperationExpression;
			return new AssignExpPortSubDataToExpPort()
			{
				Target = assignExp.Op,
				Lhs = binExp.Lhs,
				Rhs = binExp.Rhs
			};
		}
		/// <summary>
		/// Requires an expander-port target and a right side of the form port followed by number.
		/// </summary>
		public Boolean Supports(IExpression target) {
			var exp = target as AssignExpression;
			if (exp == null) return false;
			var assignExp = exp.Lhs as SingleVariableExpression;
			if (assignExp == null) return false;

			var binExp = exp.Rhs as IBinaryOperationExpression;
			if (binExp == null) {
				return false;
			}

			// The target is tested with the Operand overload of IsExpanderPort, unlike the
			// or-classes above, which check the symbol type and PortValue.
			if (IoExpanderHelper.IsExpanderPort(assignExp.Op) == false) {
				return false;
			}
			// EXP_x = EXP_y sub num
			if (IoExpanderHelper.IsExpanderPort(binExp.Lhs) && binExp.Rhs.Type == SymbolType.NUMVAR) {
				return true;
			}

			return false;
		}
		public void Validate(IErrorCollect ec, IServiceProvider provider) {

		}
	}
}
