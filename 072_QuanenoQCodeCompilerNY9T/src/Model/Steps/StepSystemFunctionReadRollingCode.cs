/*
 * Models reading a rolling code into up to five register operands. collectInformation records the
 * ROLLING_CODE flag and resolves each operand. validate checks each operand alone and then all of
 * them under a REGISTER/REGISTER8 rule with a 24-bit limit. codegen turns every operand into
 * page/register expression pairs and pads or splits the list around a length of 10. The result is
 * emitted as ReadRollingCode_R, preceded by Ri_Data when splitting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY9T.Validators;
using NyService = Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepSystemFunctionReadRollingCode: StepSystemFunction
    {
        /// <summary>
        /// Each operand is optional: null ones are skipped in every phase, and codegen fills their
        /// space with placeholder pairs.
        /// </summary>
        private NY9TOperand op1;
        private NY9TOperand op2;
        private NY9TOperand op3;
        private NY9TOperand op4;
        private NY9TOperand op5;
        public StepSystemFunctionReadRollingCode()
        {
        }

        public NY9TOperand Op1
        {
            get { return op1; }
            set { op1 = value; }
        }
        public NY9TOperand Op2
        {
            get { return op2; }
            set { op2 = value; }
        }
        public NY9TOperand Op3
        {
            get { return op3; }
            set { op3 = value; }
        }
        public NY9TOperand Op4
        {
            get { return op4; }
            set { op4 = value; }
        }
        public NY9TOperand Op5
        {
            get { return op5; }
            set { op5 = value; }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var service = provider.GetService<IOperandService>();
            provider.GetService<IProgramConfig>().Set(ConfigId.ROLLING_CODE);

            if(op1 != null)
                service.findOperand(op1);

            if(op2 != null)
            service.findOperand(op2);

            if(op3 != null)
                service.findOperand(op3);

            if(op4 != null)
                service.findOperand(op4);

            if(op5 != null)
                service.findOperand(op5);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var svc = provider.GetService<IOperandService>();
            // Null operands are filtered out, so only supplied operands are checked.
            foreach(var rop in (new[]{ op1, op2, op3, op4, op5 }).Where(o => o != null))
            {
                svc.validateOperand(ec, rop);
            }

            // BitsMax with 24 is given only the non-null operands, each of which must be a
            // REGISTER or REGISTER8 symbol.
            ParameterRules.Apply(
                ParameterRules.BitsMax(NY9TParameterRules.OfNY9TType(NY9TSymbolType.REGISTER, NY9TSymbolType.REGISTER8), 24),
                new[] { op1, op2, op3, op4, op5 }.Where(o => o != null)
                ).PopulateTo(ec);
           
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var lst = new List<INyasmExpression>();
            if(op1 != null)
                lst.AddRange(getOperandRegisters(op1, provider));
            if(op2 != null)
                lst.AddRange(getOperandRegisters(op2, provider));
            if(op3 != null)
                lst.AddRange(getOperandRegisters(op3, provider));
            if(op4 != null)
                lst.AddRange(getOperandRegisters(op4, provider));
            if(op5 != null)
                lst.AddRange(getOperandRegisters(op5, provider));

            var sub = new NyasmCodeCollection();
            // The list always holds an even count, so padding inserts whole pairs at the front.
            // For example, one REGISTER8 operand gives 4 expressions, so (10 - 4) / 2 = 3
            // placeholder pairs bring it to 10.
            if (lst.Count < 10)
            {
                var count = (10 - lst.Count) / 2;
                for(var i = 0 ;i < count; i ++)
                {
                    lst.InsertRange(0, getOperandRegisters(null, provider));
                }
            }
            else if(lst.Count == 12)
            {
                sub.AddCode(new NyasmCommand("Ri_Data", lst[0], lst[1], CodegenHelper.AsExpression(0)));
                lst.RemoveRange(0, 2);
            }
            return sub.AddCode(new NyasmCommand("ReadRollingCode_R", lst));
        }

        /// <summary>
        /// Maps one operand to expressions, each register preceded by its page. null gives one
        /// placeholder pair, REGISTER gives one pair, REGISTER8 gives two pairs, and any other type
        /// gives none.
        /// </summary>
        private IEnumerable<INyasmExpression> getOperandRegisters(NY9TOperand op, IServiceProvider provider)
        {
            var rsvc = provider.GetService<NyService.IRegisterService>();
            var osvc = provider.GetService<IOptionService>();

            var lst = new List<INyasmExpression>();
            // A null operand becomes page 0 and value 0, the filler codegen inserts.
            if(op == null)
                lst.AddRange(new[] { CodegenHelper.AsPageExpression(0), CodegenHelper.AsExpression(0) } );
            else if(op.NY9TType == NY9TSymbolType.REGISTER)
            {
                var reg = rsvc.GetRegisterByName(op.RegisterValue);
                lst.AddRange(new[] {  CodegenHelper.AsPageExpression(reg.Page), CodegenHelper.AsExpression(op.RegisterValue)});
            }
            else if(op.NY9TType == NY9TSymbolType.REGISTER8)
            {
                // A REGISTER8 operand is split into the registers named with an h and an l suffix,
                // emitted h first, each with its own page.
                var hreg = rsvc.GetRegisterByName(op.RegisterValue + "l");
                var lreg = rsvc.GetRegisterByName(op.RegisterValue + "h");
                lst.AddRange(new[] { CodegenHelper.AsPageExpression(lreg.Page), CodegenHelper.AsExpression(op.RegisterValue+"h"), 
                    CodegenHelper.AsPageExpression(hreg.Page), CodegenHelper.AsExpression(op.RegisterValue+"l") });
            }
            return lst;
        }
        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get { return new[] { PathType.AFTER_RELEASE, PathType.BEFORE_PRESS, PathType.BEFORE_RELEASE, PathType.HOLD, PathType.RELEASE }; }
        }
    }
}
