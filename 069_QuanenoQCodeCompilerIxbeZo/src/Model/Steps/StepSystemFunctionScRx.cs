/*
 * Compiles three serial receive commands: a conditional jump on received data, a read of received
 * data into up to four operands, and switching reception off. Each of them needs the SerialControl
 * option, and its value chooses the macro family: Simple gives the ScRx macros, Advanced the Rx
 * macros. The conditional compares against a Constant operand and appends the false-path code
 * after its jump. The read accepts Number or BitArray operands of at most 16 bits and expands each
 * into register parameters. Read and off throw ArgumentException for any other SerialControl
 * value, while the conditional then emits only its false path. All three are rejected in timer,
 * RTC and external interrupt paths and report NY4plus support.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    /// <summary>
    /// Conditional branch on received serial data. OpType picks equal or not-equal, and only those
    /// two values generate a jump.
    /// </summary>
    internal class StepConditionalScRx : StepConditionalBase, INY4plusStep
    {
        private Operand op;

        public StepConditionalScRx()
        {
        }

        public bool SupportsNY4plus
        {
            get
            {
                return true;
            }
        }

        public ConditionalOpType OpType
        {
            get;
            set;
        }

        public Operand Op
        {
            get { return op; }
            set { op = value; }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            // The base collection runs before the operand lookup, and op is looked up only when it
            // has been set.
            base.collectInformation(provider);

            var service = provider.GetService<IOperandService>();
            if (op != null)
            {
                service.FindOperand(op);
            }
        }

        public override void validate(IServiceProvider provider)
        {
            var errors = provider.GetService<IErrorCollect>();

            // Errors from base validation land in the same collector as the checks below.
            base.validate(provider);

            var options = provider.GetService<IOptionService>();

            // This check does not return, so the Constant rule below still applies when the option
            // is missing.
            if(options.IsOptionSet(OptionId.SerialControl) == false)
            {
                errors.Add(Location, QCodeErrorId.CommandRequiresOption, OptionId.SerialControl.QcText());
            }

            // op must be a Constant, because codegen uses its NumberValue as the comparison value;
            // for example, a constant of 5 becomes the literal 5 in the jump macro.
            ParameterRules.Apply(ParameterRules.OfType(SymbolType.Constant), op).PopulateTo(errors);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var ioservice = provider.GetService<IOptionService>();
            var code = new NyasmCodeCollection();

            // GetValue is compared against each mode, so having the option set is not enough. A
            // value that is neither Simple nor Advanced skips both branches and leaves only the
            // false path.
            if (SerialControlMode.Simple.Equals(ioservice.GetValue(OptionId.SerialControl)))
            {
                //M_QCI_JmpScRxEquDat FBG,op, true_path_label
                if (OpType == ConditionalOpType.Equal)
                {
                    // The arguments are FBG, the constant value and the label of the true path.
                    code.AddCode(
                        new NyasmCommand(
                            "M_QCI_JmpScRxEquDat",
                            new NyasmExpressionCollection()
                                .Add(FBG, CodegenHelper.AsExpression(op.NumberValue))
                                .Add(TruePathLabel(provider, TruePath.Text))
                        )
                    );
                }
                //M_QCI_JmpScRxNeqDat FBG,op, true_path_label
                else if (OpType == ConditionalOpType.NotEquals)
                {
                    code.AddCode(
                        new NyasmCommand(
                            "M_QCI_JmpScRxNeqDat",
                            new NyasmExpressionCollection()
                                .Add(FBG, CodegenHelper.AsExpression(op.NumberValue))
                                .Add(TruePathLabel(provider, TruePath.Text))
                        )
                    );
                }
            }
            else if (SerialControlMode.Advanced.Equals(ioservice.GetValue(OptionId.SerialControl)))
            {
                //M_QCI_JmpRxEquDat FBG,op, true_path_label
                if (OpType == ConditionalOpType.Equal)
                {
                    code.AddCode(
                        new NyasmCommand(
                            "M_QCI_JmpRxEquDat",
                            new NyasmExpressionCollection()
                                .Add(FBG, CodegenHelper.AsExpression(op.NumberValue))
                                .Add(TruePathLabel(provider, TruePath.Text))
                        )
                    );
                }
                //M_QCI_JmpRxNeqDat FBG,op, true_path_label
                else if (OpType == ConditionalOpType.NotEquals)
                {
                    code.AddCode(
                        new NyasmCommand(
                            "M_QCI_JmpRxNeqDat",
                            new NyasmExpressionCollection()
                                .Add(FBG, CodegenHelper.AsExpression(op.NumberValue))
                                .Add(TruePathLabel(provider, TruePath.Text))
                        )
                    );
                }
            }
            // The false-path code is appended after whatever jump was emitted, including when none
            // was.
            codegenFalsePath(code, provider);
            return code;
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[]
                {
                    PathType.TimerAInterrupt,
                    PathType.TimerBInterrupt,
                    PathType.TimerCInterrupt,
                    PathType.TimerDInterrupt,
                    PathType.RtcInterrupt,
                    PathType.ExtInterrupt0,
                    PathType.ExtInterrupt1,
                    PathType.ExtInterrupt2,
                    PathType.ExtInterrupt3
                };
            }
        }

    }
    /// <summary>
    /// Reads received serial data into up to four optional operands, each expanded to one or two
    /// register parameters.
    /// </summary>
    internal class StepSystemFunctionScRx : StepSystemFunction, INY4plusStep
    {
        /// <summary>
        /// Any of op0 to op3 may be null. Each phase skips null operands, and codegen pads the gaps
        /// with RamNoUsed.
        /// </summary>
        private Operand op0;
        private Operand op1;
        private Operand op2;
        private Operand op3;

        public StepSystemFunctionScRx()
        {
        }

        public bool SupportsNY4plus
        {
            get
            {
                return true;
            }
        }

        public Operand Op0
        {
            get
            {
                return op0;
            }
            set
            {
                op0 = value;
            }
        }

        public Operand Op1
        {
            get
            {
                return op1;
            }
            set
            {
                op1 = value;
            }
        }

        public Operand Op2
        {
            get
            {
                return op2;
            }
            set
            {
                op2 = value;
            }
        }

        public Operand Op3
        {
            get
            {
                return op3;
            }
            set
            {
                op3 = value;
            }
        }

        /// <summary>
        /// Each present operand is looked up on its own; earlier slots need not be filled before
        /// later ones.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            var service = provider.GetService<IOperandService>();
            if (op0 != null)
            {
                service.FindOperand(op0);
            }
            if (op1 != null)
            {
                service.FindOperand(op1);
            }
            if (op2 != null)
            {
                service.FindOperand(op2);
            }
            if (op3 != null)
            {
                service.FindOperand(op3);
            }
        }

        public override void validate(IServiceProvider provider)
        {
            var errors = provider.GetService<IErrorCollect>();
            var service = provider.GetService<IOperandService>();
            var options = provider.GetService<IOptionService>();

            if (op0 != null)
            {
                service.ValidateOperand(provider, op0);
            }
            if (op1 != null)
            {
                service.ValidateOperand(provider, op1);
            }
            if (op2 != null)
            {
                service.ValidateOperand(provider, op2);
            }
            if (op3 != null)
            {
                service.ValidateOperand(provider, op3);
            }

            // Null operands are filtered out first, so omitted slots raise no error. Each present
            // operand must be a Number or BitArray of at most 16 bits.
            ParameterRules.Apply(
                ParameterRules.BitsMax(
                    ParameterRules.OfType(SymbolType.Number, SymbolType.BitArray), 16
                ),
                new[] { op3, op2, op1, op0 }.Where(o => o != null)
            ).PopulateTo(errors);
            
            // The option check comes after the operand checks and does not suppress them.
            if(options.IsOptionSet(OptionId.SerialControl) == false)
            {
                errors.Add(Location, QCodeErrorId.CommandRequiresOption, OptionId.SerialControl.QcText());
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var registers = provider.GetService<IRegisterService>();
            var options = provider.GetService<IOptionService>();
            var parameters = new List<INyasmExpression>();
            // Operands are expanded in op0 to op3 order: a Number gives one expression and a
            // BitArray gives two.
            parameters.AddRange(convertToParameter(registers, op0));
            parameters.AddRange(convertToParameter(registers, op1));
            parameters.AddRange(convertToParameter(registers, op2));
            parameters.AddRange(convertToParameter(registers, op3));
            // Padding only tops the list up to four entries. Two BitArrays give four expressions
            // and need no padding, while a single Number gives one expression plus three
            // RamNoUsed. Four BitArrays give eight parameters.
            while (parameters.Count < 4)
            {
                parameters.Add(FirmwareApi.RamNoUsed);
            }

            // Mode selection matches the conditional step, except that an unmatched mode falls
            // through to the exception below.
            if (SerialControlMode.Simple.Equals(options.GetValue(OptionId.SerialControl)))
            {
                //M_QCI_ReadScRx op0L, op0H, op1L, op1H, op2L, op2H, op3L, op3H
                return new NyasmCommand("M_QCI_ReadScRx", parameters);
            }
            else if (SerialControlMode.Advanced.Equals(options.GetValue(OptionId.SerialControl)))
            {
                //M_QCI_ReadRx op0L, op0H, op1L, op1H, op2L, op2H, op3L, op3H
                return new NyasmCommand("M_QCI_ReadRx", parameters);
            }

            // Reached only when SerialControl holds a value other than Simple or Advanced.
            throw new System.ArgumentException("should not reach here");
        }

        /// <summary>
        /// Maps one operand to its register expressions. Null gives an empty list, a Number gives
        /// its RegisterValue, and a BitArray gives RegisterValue with an l suffix then an h suffix,
        /// so X becomes Xl and Xh. Any other type also yields an empty list.
        /// </summary>
        private List<INyasmExpression> convertToParameter(IRegisterService registers, Operand op)
        {
            var result = new List<INyasmExpression>();
            if (op == null)
            {
                return result;
            }
            if (op.Type == SymbolType.Number)
            {
                result.Add(CodegenHelper.AsExpression(op.RegisterValue));
            }
            else if (op.Type == SymbolType.BitArray)
            {
                result.Add(CodegenHelper.AsExpression(op.RegisterValue + "l"));
                result.Add(CodegenHelper.AsExpression(op.RegisterValue + "h"));
            }
            return result;
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[]
                {
                    PathType.TimerAInterrupt,
                    PathType.TimerBInterrupt,
                    PathType.TimerCInterrupt,
                    PathType.TimerDInterrupt,
                    PathType.RtcInterrupt,
                    PathType.ExtInterrupt0,
                    PathType.ExtInterrupt1,
                    PathType.ExtInterrupt2,
                    PathType.ExtInterrupt3
                };
            }
        }
    }

    /// <summary>
    /// Switches serial reception off; with no operands, only the option is checked.
    /// </summary>
    internal class StepSystemFunctionScRxOff : StepSystemFunction, INY4plusStep
    {
        public StepSystemFunctionScRxOff()
        {
        }

        public bool SupportsNY4plus
        {
            get
            {
                return true;
            }
        }
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IServiceProvider provider)
        {
            var errors = provider.GetService<IErrorCollect>();
            var options = provider.GetService<IOptionService>();

            if (options.IsOptionSet(OptionId.SerialControl) == false)
            {
                errors.Add(Location, QCodeErrorId.CommandRequiresOption, OptionId.SerialControl.QcText());
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var options = provider.GetService<IOptionService>();

            // Simple emits ScRxOff, Advanced emits RxOff, and any other mode value reaches the
            // exception.
            if (SerialControlMode.Simple.Equals(options.GetValue(OptionId.SerialControl)))
            {
                //M_QCI_ScRxOff
                return new NyasmCommand("M_QCI_ScRxOff");
            }
            else if (SerialControlMode.Advanced.Equals(options.GetValue(OptionId.SerialControl)))
            {
                //M_QCI_RxOff
                return new NyasmCommand("M_QCI_RxOff");
            }
            throw new System.ArgumentException("should not reach here");
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[]
                {
                    PathType.TimerAInterrupt,
                    PathType.TimerBInterrupt,
                    PathType.TimerCInterrupt,
                    PathType.TimerDInterrupt,
                    PathType.RtcInterrupt,
                    PathType.ExtInterrupt0,
                    PathType.ExtInterrupt1,
                    PathType.ExtInterrupt2,
                    PathType.ExtInterrupt3
                };
            }
        }
    }
}
