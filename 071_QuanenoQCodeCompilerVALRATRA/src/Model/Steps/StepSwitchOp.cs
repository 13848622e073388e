/*
 * Builds a multi-way branch on the value of an IO port, flag or variable operand.
 * collectInformation swaps the parsed operand for the one found by the operand service, so later
 * passes work on that result. codegen emits one switch macro that points at a jump-table label. It
 * hands the table (the label plus one entry per path) to the extra-routine collector, which keeps
 * it apart from the inline code.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.CodeGen;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    internal class StepSwitchOp : StepSwitchBase
    {
        public Operand Operand;
        /// <summary>
        /// Only variable operands report more than 16 paths.
        /// </summary>
        protected override bool Over16Paths => (Operand.Type == SymbolType.VARIABLE);

        public override void collectInformation(System.IServiceProvider provider)
        {
            base.collectInformation(provider);

            var operand_service = provider.GetService<IOperandService>();
            // The parsed operand is replaced here, so validate and codegen see the resolved
            // operand, not the parsed one.
            Operand = operand_service.findOperand(Operand);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var operand_service = provider.GetService<IOperandService>();

            operand_service.validateOperand(ec,  Operand);
            if(!(Operand.Type == SymbolType.IO ||
                    Operand.Type == SymbolType.FLAG  ||
                    Operand.Type == SymbolType.VARIABLE
                    )){
                ec.Add(
                    Location,
                    QCodeErrorId.ERR_ID_INV_TYPE_OP_EXPECTED_SYSVAR_OR_FLAG_OR_VAR_BUT_RECIVED
                );
            }

            // Base validation runs after the operand checks, so both sets of errors are reported.
            base.validate(ec,provider);
            
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();
            
            // The one id is used both in the switch macro and in the table label below, so the two
            // always match.
            var id = StepIdCounter.GetId();
            var repo = new NyasmCodeCollection();
            var cmd_args = new List<INyasmExpression>();

            if(Operand.Type == SymbolType.VARIABLE)
            {
                // The register is looked up by the operand's register name with "l" appended, e.g.
                // "V" becomes "Vl", and that register's page is passed on.
                var register = registerService.GetRegisterByName(Operand.RegisterValue + "l");
                // The leading 1 here and the 0 in the flag branch are the only argument
                // differences between the two SwitchByVar forms, apart from the register lookup.
                cmd_args.Add(new NyasmNumberExpression(1,16,4));
                cmd_args.Add(FBG);
                cmd_args.Add(new NyasmNumberExpression(register.Page,16,4));
                cmd_args.Add(new NyasmIdentifierExpression(Operand.RegisterValue));
                cmd_args.Add(new NyasmNumberExpression(Paths.Count,16,4));
                cmd_args.Add(new NyasmIdentifierExpression(RenderFormat.SWITCH_TABLE_LABEL(id)));
                // The operand switch passes 0 as the last argument, whereas the random switch
                // passes 1.
                cmd_args.Add(new NyasmNumberExpression(0,16,4));
                repo.AddCode(new NyasmCommand("M_QCI_SwitchByVar", cmd_args.ToArray()));

            }else if(Operand.Type == SymbolType.FLAG)
            {
                var register = registerService.GetRegisterByName(Operand.RegisterValue);
                cmd_args.Add(new NyasmNumberExpression(0,16,4));
                cmd_args.Add(FBG);
                cmd_args.Add(new NyasmNumberExpression(register.Page,16,4));
                cmd_args.Add(new NyasmIdentifierExpression(Operand.RegisterValue));
                cmd_args.Add(new NyasmNumberExpression(Paths.Count,16,4));
                cmd_args.Add(new NyasmIdentifierExpression(RenderFormat.SWITCH_TABLE_LABEL(id)));
                cmd_args.Add(new NyasmNumberExpression(0,16,4));
                repo.AddCode(new NyasmCommand("M_QCI_SwitchByVar", cmd_args.ToArray()));
            }else if(Operand.Type == SymbolType.IO)
            {
                // IO operands use a different macro that takes the port value and the fixed value
                // 15 instead of a register page and name.
                cmd_args.Add(CodegenHelper.AsExpression(Operand.PortValue));
                cmd_args.Add(FBG);
                cmd_args.Add(CodegenHelper.AsExpression(15));
                cmd_args.Add(CodegenHelper.AsExpression(Paths.Count));
                cmd_args.Add(new NyasmIdentifierExpression(RenderFormat.SWITCH_TABLE_LABEL(id)));
                repo.AddCode(new NyasmCommand("M_QCI_SwitchByPx",cmd_args.ToArray()));
            }

            // If the operand type matches no branch above, no switch macro is emitted, but the
            // table is still built and collected.
            var extra_routine_repo = new NyasmCodeCollection();
            extra_routine_repo.AddCode(new NyasmLabel(RenderFormat.SWITCH_TABLE_LABEL(id)));
            // Entries follow the order of Paths, so the table position of each entry matches its
            // path's position in the list.
            foreach (StepSwitchPath p in Paths)
            {
                extra_routine_repo.AddCode(
                    NY7CodegenHelper.GeneratePathTableEntry(p.Name, provider)    
                );
            }
            provider.GetService<IExtraCodegenRoutineCollector>().Add(extra_routine_repo);

            return repo;
        }
    }
}
