/*
 * Models a switch that picks one of its paths by the value of an operand, which may be a port, an
 * ASC symbol or a variable. collectInformation resolves the operand after the base pass. validate
 * checks the operand and rejects any other type before the base checks run. codegen returns one
 * switch command whose arguments depend on the operand type. It also builds a jump table with one
 * entry per path under a numbered label and hands that table to the extra-code collector instead
 * of returning it.
 */
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal class StepSwitchOp : StepSwitchBase, INY4plusStep
    {
        /// <summary>
        /// This public field's Type decides both the more-than-16-paths answer and the shape of the
        /// generated command.
        /// </summary>
        public Operand Operand;

        public bool SupportsNY4plus
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Only variable operands report support for more than 16 paths; ports and ASC symbols do
        /// not.
        /// </summary>
        protected override bool Over16Paths
        {
            get
            {
                if (this.Operand.Type == SymbolType.VARIABLE)
                    return true;
                return false;
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            var operandService = provider.GetService<IOperandService>();
            operandService.FindOperand(this.Operand);
        }

        public override void validate(IServiceProvider provider)
        {
            var ec = provider.GetService<IErrorCollect>();
            var operandService = provider.GetService<IOperandService>();
            operandService.ValidateOperand(provider, this.Operand);
            if (Operand.Type != SymbolType.PORT && Operand.Type != SymbolType.ASC && Operand.Type != SymbolType.VARIABLE)
            {
                ec.Add(this.Operand.Location, QCodeErrorId.SwitchOperandTypeOpInvalid);
            }
            base.validate(provider);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The id is drawn with the base switch type as key rather than this class. The same id
            // names the table both in the command argument and in the table label.
            var uid = StepIdCounter.GetNextId(typeof(StepSwitchBase));
            var code = new NyasmCodeCollection();
            List<INyasmExpression> exs = new List<INyasmExpression>();
            // Variable and ASC operands use the same macro and differ only in the width selector,
            // Var8Bit versus Var4Bit. Both end with NotRandom.
            if (this.Operand.Type == SymbolType.VARIABLE)
            {
                exs.Add(FirmwareApi.Var8Bit);
                exs.Add(FBG);
                exs.Add(CodegenHelper.AsExpression(this.Operand.RegisterValue));
                exs.Add(CodegenHelper.AsExpression(Paths.Count));
                exs.Add(CodegenHelper.AsExpression(RenderFormat.SWITCH_TABLE_LABEL(uid)));
                exs.Add(FirmwareApi.NotRandom);
                code.AddCode(new NyasmCommand("M_QCI_SwitchByVar", exs));
            }
            else if (this.Operand.Type == SymbolType.ASC)
            {
                exs.Add(FirmwareApi.Var4Bit);
                exs.Add(FBG);
                exs.Add(CodegenHelper.AsExpression(this.Operand.RegisterValue));
                exs.Add(CodegenHelper.AsExpression(Paths.Count));
                exs.Add(CodegenHelper.AsExpression(RenderFormat.SWITCH_TABLE_LABEL(uid)));
                exs.Add(FirmwareApi.NotRandom);
                code.AddCode(new NyasmCommand("M_QCI_SwitchByVar", exs));
            }
            else if (this.Operand.Type == SymbolType.PORT)
            {
                // Ports use a separate macro with the port value first and no width selector or
                // random flag. An operand of any other type adds no command, though the table
                // below is still built.
                exs.Add(CodegenHelper.AsExpression(this.Operand.PortValue));
                exs.Add(FBG);
                exs.Add(CodegenHelper.AsExpression(15));
                exs.Add(CodegenHelper.AsExpression(Paths.Count));
                exs.Add(CodegenHelper.AsExpression(RenderFormat.SWITCH_TABLE_LABEL(uid)));
                code.AddCode(new NyasmCommand("M_QCI_SwitchByPx", exs));
            }
            // step 2: setup switch table
            string switchLabel = RenderFormat.SWITCH_TABLE_LABEL(uid);
            NyasmCodeCollection codes = new NyasmCodeCollection();
            codes.AddCode(new NyasmLabel(switchLabel));
            foreach (var path in Paths)
            {
                // Entries are written in the order of Paths, one per path, so the table length
                // matches the Paths.Count passed to the command.
                codes.AddCode(new NyasmData().Add(IxbeZoCodegenHelper.GeneratePathTableEntry(path.Name, provider)));
            }
            codes.AddCode(NyasmLineSeparator.Instance);
            var routine = provider.GetService<IExtraCodegenRoutineCollector>();
            // The table is registered under its label, and only the switch command is returned to
            // the caller.
            routine.Add(switchLabel, codes);
            return code;
        }
    }

}
