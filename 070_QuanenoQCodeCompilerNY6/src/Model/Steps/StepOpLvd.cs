/*
 * Step that reads the LVD value into a variable. collectInformation resolves the operand and marks
 * the LVD config as used. validate requires the selected body to support the LVD hardware function
 * and the operand to be a variable. codegen emits M_QCI_LVDRead with the register's page and name.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY6;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    
    internal class StepOpLvd : StepSystemFunction
    {
        
        public Operand Operand
        {
            get;
            set;
        }        

        public override void collectInformation(IServiceProvider serviceProvider)
        {
            var o = serviceProvider.GetService<IOperandService>();
            var c = serviceProvider.GetService<IProgramConfigService>();
            
            o.FindOperand(Operand);
            // The LVD config flag is set whenever the step is present, during information
            // collection.
            c.Set(ConfigId.LVD);
        }

        public override void validate(IErrorCollect ec, IServiceProvider serviceProvider)
        {
            var opt = serviceProvider.GetService<IOptionService>();
            var o = serviceProvider.GetService<IOperandService>();

            if (!opt.Body.Supports(HardwareFunction.LVD))
            {
                ec.Add(Location, QCodeErrorId.LVD_ONLY);
            }
            // The operand is validated even when LVD support is missing, so both errors can appear
            // together.
            o.ValidateOperand(Operand);

            ParameterRules.Apply(ParameterRules.OfType(SymbolType.Variable), new Operand[] { Operand })
                .PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            var r = serviceProvider.GetService<IRegisterService>();
            // The register lookup supplies only the page; the register name itself is passed as
            // the second argument.
            var reg = r.GetRegisterByName(Operand.RegisterValue);
            return new NyasmCommand("M_QCI_LVDRead", 
                CodegenHelper.AsExpression(reg.Page),
                CodegenHelper.AsExpression(Operand.RegisterValue));
        }

        /// <summary>
        /// Refused in the listed path kinds, among them macros and subroutine calls.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths => new PathType[]
        {
            PathType.System,
            PathType.Mcode,
            PathType.QCodeInterpolationBlock,
            PathType.Qbank,
            PathType.Macro,
            PathType.CallSubroutine,
            PathType.QCodeSentence,
            PathType.QCodeStandardBlock
        };
    }
}
