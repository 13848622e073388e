/*
 * Models the ReadRx system call, which fills up to four byte or word variables and is emitted as
 * one M_QCI_ReadRx command. collectInformation registers the targets and flags IR_RX. validate
 * checks the IR option and each target's type and width. codegen turns each target into page and
 * register expressions and pads the list to eight entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSystemFunctionReadRx : StepSystemFunction
    {
        /// <summary>
        /// Optional targets. Null ones are skipped in every pass, so any subset may be set,
        /// including none.
        /// </summary>
        private Operand op0;
        private Operand op1;
        private Operand op2;
        private Operand op3;

        public StepSystemFunctionReadRx()
        {
        }

        public Operand TargetOp0
        {
            get { return op0; }
            set { op0 = value; }
        }

        public Operand TargetOp1
        {
            get { return op1; }
            set { op1 = value; }
        }

        public Operand TargetOp2
        {
            get { return op2; }
            set { op2 = value; }
        }

        public Operand TargetOp3
        {
            get { return op3; }
            set { op3 = value; }
        }

        public override void collectInformation(System.IServiceProvider provider)
        {
            var ops = provider.GetService<IOperandService>();
            var configService = provider.GetService<IProgramConfigService>();

            // Each target that is set is resolved through the operand service. IR_RX is flagged
            // even when no target is set.
            if ( op0 != null ) ops.FindOperand(op0);
            if ( op1 != null ) ops.FindOperand(op1);
            if ( op2 != null ) ops.FindOperand(op2);
            if ( op3 != null ) ops.FindOperand(op3);

            configService.Set(ConfigId.IR_RX);
        }

        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            // validate
            var os = provider.GetService<IOptionService>();
            // An unset Ir option counts the same as IR.Disable and gives the same error.
            if ( !os.IsOptionSet(OptionId.Ir) || IR.Disable.Equals(os.GetValue(OptionId.Ir)) )
            {
                ec.Add(Location, QCodeErrorId.RxOnOffWithoutRxIr);
            }

            // The width limit defaults to 16 and follows the IrBitNumber option when it is one of
            // the four listed values. For example, Bits12 gives 12, and any other value keeps 16.
            int szmax = 2 * 8;
            if ( IrBit.Bits4.Equals(os.GetValue(OptionId.IrBitNumber)) )
            {
                szmax = 4;
            }
            else if ( IrBit.Bits8.Equals(os.GetValue(OptionId.IrBitNumber)) )
            {
                szmax = 8;
            }
            else if ( IrBit.Bits12.Equals(os.GetValue(OptionId.IrBitNumber)) )
            {
                szmax = 12;
            }
            else if ( IrBit.Bits16.Equals(os.GetValue(OptionId.IrBitNumber)) )
            {
                szmax = 16;
            }

            // Every non-null target must be a byte or word variable within szmax bits. Any errors
            // found are copied into ec.
            ParameterRules.Apply(
                ParameterRules.OfType(SymbolType.VarByte, SymbolType.VarWord)
                    .BitsMax(szmax),
                new[] { op0, op1, op2, op3 }.Where(o => o != null)
            ).PopulateTo(ec);
        }

        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            var regsService = provider.GetService<IRegisterService>();

            var list = new List<INyasmExpression>();

            // convert op
            if ( op0 != null ) list.AddRange(convertNY6RegisterParameters(op0, regsService));
            if ( op1 != null ) list.AddRange(convertNY6RegisterParameters(op1, regsService));
            if ( op2 != null ) list.AddRange(convertNY6RegisterParameters(op2, regsService));
            if ( op3 != null ) list.AddRange(convertNY6RegisterParameters(op3, regsService));

            // Fills the unused slots with placeholder page and register pairs. Each target adds an
            // even number of entries, so one byte target (2 entries) gets three pairs to reach 8,
            // and one word plus one byte (6 entries) gets one pair.
            while ( list.Count < 8 )
            {
                list.Add(FirmwareApi.RamPageNoUsed);
                list.Add(FirmwareApi.RamNoUsed);
            }

            return new NyasmCommand("M_QCI_ReadRx", list);
        }

        /// <summary>
        /// A byte gives its register's page and then its name. A word gives the page and name of
        /// its "l" register, then those of its "h" register, so the low half comes first. Any other
        /// type gives nothing.
        /// </summary>
        private IEnumerable<INyasmExpression> convertNY6RegisterParameters(Operand op, IRegisterService registers)
        {
            var list = new List<INyasmExpression>();
            if ( SymbolType.VarByte == op.Type )
            {
                var reg = registers.GetRegisterByName(op.RegisterValue);
                list.Add(reg.Page.AsExpression());
                list.Add(op.RegisterValue.AsExpression());
            }
            else if ( SymbolType.VarWord == op.Type )
            {
                var h = registers.GetRegisterByName(op.RegisterValue + "h");
                var l = registers.GetRegisterByName(op.RegisterValue + "l");
                list.Add(l.Page.AsExpression());
                list.Add((op.RegisterValue + "l").AsExpression());
                list.Add(h.Page.AsExpression());
                list.Add((op.RegisterValue + "h").AsExpression());
            }
            return list;
        }

        /// <summary>
        /// The interrupt, Rx and timer path types in which this step is reported as forbidden.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[]
                {
                    PathType.InterruptPressedM1, PathType.InterruptPressedM2,
                    PathType.InterruptPressedSw1, PathType.InterruptPressedSw2,
                    PathType.Rx1, PathType.Rx2,
                    PathType.Timer1, PathType.Timer2,
                };
            }
        }
    }
}
