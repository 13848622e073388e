/*
 * Models a step that reads a rolling code into up to five register operands and emits
 * M_QCI_ReadRollingCode with a page and a name for each register involved. collectInformation
 * marks ROLLING_CODE and passes each supplied operand to the operand service. validate checks
 * those operands against the REGISTER or INDIRECT_REGISTER type rule capped by
 * ParameterRules.BitsMax at 24. codegen flattens the operands into an argument list and then
 * adjusts its length. Short lists are padded with not-used pairs, and a list of exactly 12 is
 * split by moving one pair into a preceding M_QCI_DatToVar command.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunctionReadRollingCode : StepSystemFunction
    {
        /// <summary>
        /// All five operand slots are optional: collectInformation, validate and codegen each skip
        /// a null slot.
        /// </summary>
        private Operand op1;
        private Operand op2;
        private Operand op3;
        private Operand op4;
        private Operand op5;

        public StepSystemFunctionReadRollingCode()
        {
        }

        public Operand Op1
        {
            get { return op1; }
            set { op1 = value; }
        }

        public Operand Op2
        {
            get { return op2; }
            set { op2 = value; }
        }

        public Operand Op3
        {
            get { return op3; }
            set { op3 = value; }
        }

        public Operand Op4
        {
            get { return op4; }
            set { op4 = value; }
        }

        public Operand Op5
        {
            get { return op5; }
            set { op5 = value; }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            provider.GetService<Services.IProgramConfig>()
                .Set(ConfigId.ROLLING_CODE);

            Services.IOperandService opserv = provider.GetService<Services.IOperandService>();

            // Null slots are skipped, so the operand service is only asked about operands the step
            // was given.
            if (op1 != null)
                opserv.findOperand(op1);

            if (op2 != null)
                opserv.findOperand(op2);

            if (op3 != null)
                opserv.findOperand(op3);

            if (op4 != null)
                opserv.findOperand(op4);

            if (op5 != null)
                opserv.findOperand(op5);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            Services.IOperandService opserv = provider.GetService<Services.IOperandService>();

            // Each supplied operand is validated on its own first; the same filtered set is then
            // passed together to the type and 24-bit rule.
            foreach (var op in new Operand[] { op1, op2, op3, op4, op5 }.Where(o => null != o))
            {
                opserv.validateOperand(ec, op);
            }

            ParameterRules.Apply(ParameterRules.BitsMax(ParameterRules.OfType(SymbolType.REGISTER, SymbolType.INDIRECT_REGISTER), 24),
                new Operand[] { op1, op2, op3, op4, op5 }.Where(o => null != o))
                .PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // A REGISTER operand adds two expressions (page, name) and an INDIRECT_REGISTER adds
            // four (high pair, then low pair). The list length is therefore always even.
            List<INyasmExpression> argexprs = new List<INyasmExpression>();

            if (op1 != null)
                argexprs.AddRange(getOperandRegisters(op1, provider));

            if (op2 != null)
                argexprs.AddRange(getOperandRegisters(op2, provider));

            if (op3 != null)
                argexprs.AddRange(getOperandRegisters(op3, provider));

            if (op4 != null)
                argexprs.AddRange(getOperandRegisters(op4, provider));

            if (op5 != null)
                argexprs.AddRange(getOperandRegisters(op5, provider));

            NyasmCodeCollection col = new NyasmCodeCollection();

            // With fewer than 10 expressions, not-used pairs are added until there are 10. For
            // example, one REGISTER (2) plus one INDIRECT_REGISTER (4) gives 6, so cnt = (10 - 6)
            // / 2 = 2 pairs are added. Counts above 10 other than 12 reach the command unchanged.
            if (argexprs.Count < 10)
            {
                int cnt = (10 - argexprs.Count) / 2;
                for (int i = 0; i < cnt; i++)
                {
                    // A null operand yields the RamPageNoUsed and RamNoUsed pair. Inserting at
                    // index 0 keeps the supplied operands at the end of the argument list.
                    argexprs.InsertRange(0, getOperandRegisters(null, provider));
                }
            }
            else if (argexprs.Count == 12)
            {
                // With exactly 12 expressions, the first page-and-name pair goes to a separate
                // M_QCI_DatToVar command with a third argument of 0. It is then removed, leaving
                // 10 for M_QCI_ReadRollingCode.
                col.AddCode(new NyasmCommand("M_QCI_DatToVar", new INyasmExpression[]{ argexprs[0], argexprs[1], CodegenHelper.AsExpression(0) }));
                argexprs.RemoveRange(0, 2);
            }

            // Because DatToVar is added first when present, the collection emits it before the
            // rolling-code command.
            col.AddCode(new NyasmCommand("M_QCI_ReadRollingCode", argexprs.ToArray()));

            return col;
        }

        /// <summary>
        /// Turns one operand into expressions. A null operand gives the two not-used constants, and
        /// a REGISTER gives its page and name. An INDIRECT_REGISTER gives page and name for its h
        /// register, then its l register. Any other operand type gives an empty array.
        /// </summary>
        private INyasmExpression[] getOperandRegisters(Operand op, IServiceProvider provider)
        {
            Services.IRegisterService regserv = provider.GetService<Services.IRegisterService>();
            Services.IOptionService optserv = provider.GetService<Services.IOptionService>();

            List<INyasmExpression> par = new List<INyasmExpression>();

            if (op == null)
            {
                par.AddRange(new INyasmExpression[] { FirmwareApi.RamPageNoUsed, FirmwareApi.RamNoUsed });
            }
            else if (op.Type == SymbolType.REGISTER)
            {
                Register rd = regserv.GetRegisterByName(op.RegisterValue);

                par.AddRange(new INyasmExpression[] { new NyasmNumberExpression(rd.Page, 16, 4), new NyasmIdentifierExpression(op.RegisterValue) });
            }
            else if (op.Type == SymbolType.INDIRECT_REGISTER)
            {
                // The two registers are found by appending l and h to the operand's register name;
                // the same suffixed names are used as the emitted identifiers.
                Register rl = regserv.GetRegisterByName(op.RegisterValue + "l");
                Register rh = regserv.GetRegisterByName(op.RegisterValue + "h");

                par.AddRange(new INyasmExpression[] { new NyasmNumberExpression(rh.Page, 16, 4), new NyasmIdentifierExpression(op.RegisterValue + "h"),
                                                         new NyasmNumberExpression(rl.Page, 16, 4), new NyasmIdentifierExpression(op.RegisterValue + "l"), });
            }

            return par.ToArray();
        }

        /// <summary>
        /// Overrides the base list of forbidden path kinds with six interrupt kinds, the same six
        /// used by the other steps here.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] { PathType.COMMON_INTERRUPT, PathType.COMBO_INTERRUPT, PathType.TIMER0_INTERRUPT,
                    PathType.TIMER1_INTERRUPT, PathType.XBUS_INTERRUPT, PathType.RTI_INTERRUPT };
            }
        }
    }
}
