/*
 * Generates a multi-way branch on the value of a register, long register or port. codegen emits
 * one switch command that reads the operand. Separately, it builds a table of path entries and
 * hands it to the extra-routine collector rather than returning it with the inline code. The
 * command and the table share a label built from one step id, which ties them together. Both
 * collectInformation and validate pass the operand through the operand service, and validate
 * rejects any other operand type before the base switch checks.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.CodeGen;
using Quaneno.QCode.Compiler.NY6.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSwitchOp : StepSwitchBase
    {
        /// <summary>
        /// Only a long register reports more than 16 paths; register and port operands report
        /// false.
        /// </summary>
        protected override bool Over16Paths
        {
            get
            {
                if (this.Operand.Type == SymbolType.REGISTER_LONG)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Every phase reads this field directly, so it must be set before collectInformation runs.
        /// </summary>
        public Operand Operand;

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            IOperandService os = provider.GetService<IOperandService>();
            os.FindOperand(this.Operand);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOperandService os = provider.GetService<IOperandService>();
            os.ValidateOperand(this.Operand);
            if (this.Operand.Type != SymbolType.PORT
                && this.Operand.Type != SymbolType.REGISTER
                && this.Operand.Type != SymbolType.REGISTER_LONG)
            {
                ec.Add(Operand.Location, QCodeErrorId.QCE_INVALID_OPERAND_TYPE);
            }

            base.validate(ec, provider);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            IRegisterService rs = provider.GetService<IRegisterService>();
            int id = StepIdCounter.GetId();

            NyasmCodeCollection nc = new NyasmCodeCollection();
            List<INyasmExpression> op = new List<INyasmExpression>();
            // A long register reads 8 bits. Its page comes from the register whose name is the
            // operand name with l appended, so X looks up Xl, and the operand's own name follows
            // the page.
            if (this.Operand.Type == SymbolType.REGISTER_LONG)
            {
                Register page = rs.GetRegisterByName(this.Operand.RegisterValue + "l");
                op.Add(FirmwareApi.Var8Bit);
                op.Add(FBG);
                op.Add(page.Page.AsExpression());
                op.Add(this.Operand.RegisterValue.AsExpression());
                op.Add(this.Paths.Count.AsExpression());
                op.Add(RenderFormat.SWITCH_TABLE_LABEL(id).AsExpression());
                op.Add(FirmwareApi.NotRandom);
                nc.AddCode(new NyasmCommand("M_QCI_SwitchByVar", op));
            }
            else if (this.Operand.Type == SymbolType.REGISTER)
            {
                Register z = rs.GetRegisterByName(this.Operand.RegisterValue);
                op.Add(FirmwareApi.Var4Bit);
                op.Add(FBG);
                op.Add(z.Page.AsExpression());
                op.Add(this.Operand.RegisterValue.AsExpression());
                op.Add(this.Paths.Count.AsExpression());
                op.Add(RenderFormat.SWITCH_TABLE_LABEL(id).AsExpression());
                op.Add(FirmwareApi.NotRandom);
                nc.AddCode(new NyasmCommand("M_QCI_SwitchByVar", op));
            }
            else if (this.Operand.Type == SymbolType.PORT)
            {
                op.Add(this.Operand.PortValue.AsExpression());
                op.Add(FBG);
                op.Add((15).AsExpression());
                op.Add(this.Paths.Count.AsExpression());
                op.Add(RenderFormat.SWITCH_TABLE_LABEL(id).AsExpression());
                nc.AddCode(new NyasmCommand("M_QCI_SwitchByPx", op));
            }

            // Each table row is one data entry per switch path in source order, followed by a line
            // separator. For example, three paths under id 4 give SWITCH_TABLE_LABEL(4) and then
            // three entries.
            NyasmCodeCollection extraRoutines = new NyasmCodeCollection();
            extraRoutines.AddCode(new NyasmLabel(RenderFormat.SWITCH_TABLE_LABEL(id)));
            foreach (StepSwitchPath sp in this.Paths)
            {
                extraRoutines.AddCode(new NyasmData().Add(NY6CodegenHelper.GeneratePathTableEntry(sp.Name, provider))).AddCode(NyasmLineSeparator.Instance);
            }
            provider.GetService<IExtraCodegenRoutineCollector>().Add(extraRoutines);

            return nc;
        }
    }
}
