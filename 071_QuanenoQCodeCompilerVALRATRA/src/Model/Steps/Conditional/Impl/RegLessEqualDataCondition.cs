/*
 * Handles a less-or-equal test of a register against a number and emits a M_QCI_JmpVarLeqDat macro
 * call that jumps along TruePath. Supports admits only a register on the left and a number on the
 * right, and CreateInstance keeps that order. CollectInformation and Validate are overridden but
 * only pass through to the base class, so their behaviour comes entirely from
 * AbstractBinaryOperandConditionalCommand.
 */
using System;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
    internal class RegLessEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryLessOrEqualExpression)) return false;

            BinaryLessOrEqualExpression bexpr = expr as BinaryLessOrEqualExpression;

            // Number-first comparisons are not accepted, since reordering would turn less-or-equal
            // into greater-or-equal.
            return bexpr.Op1.Type == SymbolType.Register && bexpr.Op2.Type == SymbolType.Number;
        }

        #region IOperandCommand 成员

        public override IOperandCommand CreateInstance(IExpression expr)
        {
           return new RegLessEqualDataCondition() 
           { 
               Op1 = (expr as BinaryLessOrEqualExpression).Op1, 
               Op2 = (expr as BinaryLessOrEqualExpression).Op2 
           };
        }

        #endregion

        #region IOperandCommand 成员

        public override void CollectInformation(IServiceProvider provider)
        {
            base.CollectInformation(provider);
        }

        #endregion

        #region IOperandCommand 成员

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.Validate(ec, provider);
        }

        #endregion

        #region IOperandCommand 成员

        #endregion

        #region IOperandCommand 成员


        public override INyasmCode Codegen(IServiceProvider provider)
        {
            IOptionService option = provider.GetService<IOptionService>();

            IRegisterService regsvc = provider.GetService<IRegisterService>();

            var resreg = regsvc.GetRegisterByName(Op1.RegisterValue);

            // Unlike RegGreaterDataCondition and RegGreaterEqualDataCondition, this list starts
            // with FirmwareApi.Var4Bit. The register name is also wrapped directly in a
            // NyasmIdentifierExpression instead of going through CodegenHelper.AsExpression.
            var expr = new NyasmExpressionCollection().Add(new INyasmExpression[]{ FirmwareApi.Var4Bit, this.FBG, 
                CodegenHelper.AsExpression(resreg.Page), 
                new NyasmIdentifierExpression(Op1.RegisterValue), CodegenHelper.AsExpression(Op2.NumberValue)})
                .Add(PathUtils.ConvertToPathParameter(provider, TruePath));

            return new NyasmCommand("M_QCI_JmpVarLeqDat", expr);
        }


        #endregion
    }
}
