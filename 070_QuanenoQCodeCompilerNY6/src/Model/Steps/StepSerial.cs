/*
 * Compiles the serial receive steps into assembler commands: a read into up to four registers, and
 * turning receive off or on. Each step's firmware macro name depends on the SERIALPORTCONTROL
 * option. Independent serial control selects the ScRx macros, UART selects the Rx macros, and any
 * other value throws. Each validate reports STEP_OPTION_NOT_SET when that option is absent. The
 * read step also passes its operands through IOperandService, first in collectInformation and then
 * in validate, and expands each one into page/name pairs through IRegisterService during codegen.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    /// <summary>
    /// Serial read step with four optional operand slots, Op0 to Op3. Empty (null) slots are
    /// skipped in every phase and are filled with unused pairs in the emitted parameter list.
    /// </summary>
    class StepSystemFunctionScRx:StepSystemFunction
    {
        private Operand op0;
        private Operand op1;
        private Operand op2;
        private Operand op3;

        public StepSystemFunctionScRx()
        {
        }
        

        public Operand Op0
        {
            get { return this.op0; }
            set { this.op0 = value; }
        }
        public Operand Op1
        {
            get { return this.op1; }
            set { this.op1 = value; }
        }
        public Operand Op2
        {
            get { return this.op2; }
            set { this.op2 = value; }
        }
        public Operand Op3
        {
            get { return this.op3; }
            set { this.op3 = value; }
        }
        /// <summary>
        /// Registers only the non-null operands with the operand service; the later phases apply
        /// the same null checks.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            IOperandService operands = provider.GetService<IOperandService>();
            if(Op0!=null)
                operands.FindOperand(Op0);
            if(Op1!=null)
                operands.FindOperand(Op1);
            if(Op2!=null)
                operands.FindOperand(Op2);
            if(Op3!=null)
                operands.FindOperand(Op3);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var operands = provider.GetService<IOperandService>();
            var options = provider.GetService<IOptionService>();
            if (Op0 != null)
                operands.ValidateOperand(Op0);
            if (Op1 != null)
                operands.ValidateOperand(Op1);
            if (Op2 != null)
                operands.ValidateOperand(Op2);
            if (Op3 != null)
                operands.ValidateOperand(Op3);

            // The rule set is applied to the operands in reverse order, Op3 first. Each operand
            // must be an 8-bit or 16-bit register, and the BitsMax(16) limit is part of the same
            // chain.
            ParameterRules.OfType(SymbolType.Register, SymbolType.Register16)
                .BitsMax(16)
                .Apply(new[] { Op3, Op2, Op1, Op0 }.Where(o => o != null))
                .PopulateTo(ec);

            //Validate serial port option is set.
            if (!options.IsOptionSet(OptionId.SERIALPORTCONTROL))
                ec.Add(this.Location, QCodeErrorId.STEP_OPTION_NOT_SET, OptionId.SERIALPORTCONTROL.QcText());
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var registers = provider.GetService<IRegisterService>();
            var options = provider.GetService<IOptionService>();

            // Parameters follow slot order Op0 to Op3, and each operand contributes either two or
            // four expressions (see convertToParameter).
            List<INyasmExpression> parameters = new List<INyasmExpression>();
            parameters.AddRange(convertToParameter(registers,Op0));
            parameters.AddRange(convertToParameter(registers,Op1));
            parameters.AddRange(convertToParameter(registers,Op2));
            parameters.AddRange(convertToParameter(registers,Op3));
            // Pads with unused page/name pairs to at least eight expressions. For example, Op0 as
            // an 8-bit register and the other slots empty gives 2 expressions plus three pairs, so
            // 8. Four 16-bit registers give 16 and add nothing.
            while (parameters.Count < 8)
            {
                parameters.Add(FirmwareApi.RamPageNoUsed);
                parameters.Add(FirmwareApi.RamNoUsed);
            }

            // The macro is chosen from the option's value. An unset option reaches the throwing
            // branch here, because validate only records an error and does not stop anything.
            if (Quaneno.QCode.SerialControlMode.IndependentSerialControl.Equals(options.GetValue(OptionId.SERIALPORTCONTROL)))
                return new NyasmCommand("M_QCI_ReadScRx", parameters);
            else if (Quaneno.QCode.SerialControlMode.UART.Equals(options.GetValue(OptionId.SERIALPORTCONTROL)))
                return new NyasmCommand("M_QCI_ReadRx", parameters);
            else
                throw new ArgumentException("should not reach here");
        }

        /// <summary>
        /// Expands one operand into page/name expressions. A null operand, or a type other than the
        /// two register kinds, yields an empty list.
        /// </summary>
        private List<INyasmExpression> convertToParameter(IRegisterService registers,Operand op)
        {
            List<INyasmExpression> r = new List<INyasmExpression>();
            if (op == null)
                return r;

            if (op.Type == SymbolType.Register)
            {
                Register reg = registers.GetRegisterByName(op.RegisterValue);
                r.Add(reg.Page.AsExpression());
                r.Add(op.RegisterValue.AsExpression());
            }
            else if (op.Type == SymbolType.Register16)
            {
                // A 16-bit operand names two byte registers, formed by appending "h" and "l" to
                // its name. The low byte's page and name are emitted before the high byte's. For
                // example, r0 gives page(r0l), r0l, page(r0h), r0h.
                Register reg1 = registers.GetRegisterByName(op.RegisterValue + "h");
                Register reg2 = registers.GetRegisterByName(op.RegisterValue + "l");
                r.Add(reg2.Page.AsExpression());
                r.Add((op.RegisterValue + "l").AsExpression());
                r.Add(reg1.Page.AsExpression());
                r.Add((op.RegisterValue + "h").AsExpression());
            }
            return r;
        }

        /// <summary>
        /// A new array is built on every read. The same eight path types appear in all three serial
        /// step classes.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[]{
                    PathType.BK_Multi1Multi2,
                    PathType.BK_Multi1LongMulti2,
                    PathType.BK_LongMulti1Multi2,
                    PathType.BK_LongMulti1LongMulti2,
                    PathType.RTC2,
                    PathType.RTC4,
                    PathType.SubProgram,
                    PathType.Interrupt
                };
            }
        }
    }

    /// <summary>
    /// Receive-off step with no operands, so collectInformation has nothing to register.
    /// </summary>
    class StepSystemFunctionScRxOff : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
            
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var options = provider.GetService<IOptionService>();
            //Validate serial port option is set.
            if (!options.IsOptionSet(OptionId.SERIALPORTCONTROL))
                ec.Add(this.Location, QCodeErrorId.STEP_OPTION_NOT_SET, OptionId.SERIALPORTCONTROL.QcText());
        }
        /// <summary>
        /// Emits a parameterless macro, M_QCI_ScRxOff or M_QCI_RxOff, depending on the serial
        /// control mode, and throws for any other mode.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            var options = provider.GetService<IOptionService>();
            if (Quaneno.QCode.SerialControlMode.IndependentSerialControl.Equals(options.GetValue(OptionId.SERIALPORTCONTROL)))
                return new NyasmCommand("M_QCI_ScRxOff");
            else if (Quaneno.QCode.SerialControlMode.UART.Equals(options.GetValue(OptionId.SERIALPORTCONTROL)))
                return new NyasmCommand("M_QCI_RxOff");
            else
                throw new ArgumentException("should not reach here");
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[]{
                    PathType.BK_Multi1Multi2,
                    PathType.BK_Multi1LongMulti2,
                    PathType.BK_LongMulti1Multi2,
                    PathType.BK_LongMulti1LongMulti2,
                    PathType.RTC2,
                    PathType.RTC4,
                    PathType.SubProgram,
                    PathType.Interrupt
                };
            }
        }
    }

    /// <summary>
    /// Receive-on step. It mirrors the off step and differs only in the macro names it emits.
    /// </summary>
    class StepSystemFunctionScRxOn : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var options = provider.GetService<IOptionService>();
            //Validate serial port option is set.
            if (!options.IsOptionSet(OptionId.SERIALPORTCONTROL))
                ec.Add(this.Location, QCodeErrorId.STEP_OPTION_NOT_SET, OptionId.SERIALPORTCONTROL.QcText());
        }

        /// <summary>
        /// Emits M_QCI_ScRxOn under independent serial control, M_QCI_RxOn under UART, and throws
        /// otherwise.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            var options = provider.GetService<IOptionService>();
            if (Quaneno.QCode.SerialControlMode.IndependentSerialControl.Equals(options.GetValue(OptionId.SERIALPORTCONTROL)))
                return new NyasmCommand("M_QCI_ScRxOn");
            else if (Quaneno.QCode.SerialControlMode.UART.Equals(options.GetValue(OptionId.SERIALPORTCONTROL)))
                return new NyasmCommand("M_QCI_RxOn");
            else
                throw new ArgumentException("should not reach here");
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[]{
                    PathType.BK_Multi1Multi2,
                    PathType.BK_Multi1LongMulti2,
                    PathType.BK_LongMulti1Multi2,
                    PathType.BK_LongMulti1LongMulti2,
                    PathType.RTC2,
                    PathType.RTC4,
                    PathType.SubProgram,
                    PathType.Interrupt
                };
            }
        }
    }
}
