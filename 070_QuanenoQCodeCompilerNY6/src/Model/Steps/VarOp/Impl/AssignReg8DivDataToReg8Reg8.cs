using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Model;
using System.Linq;
using System;
using Quaneno.QCode.Compiler.NY6.Services;


namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// 4BitレジスタからLo/Hiを抽出する
    /// </summary>
    class AssignReg8DivDataToReg8Reg8 : IOperandCommand
    {
        /// <summary>
        /// 演算の処理先
        /// </summary>
        public Operand TargetH { get; set; }

        /// <summary>
        /// 演算の処理先
        /// </summary>
        public Operand TargetL { get; set; }

        /// <summary>
        /// １項目の値
        /// </summary>
        public Operand SourceOp1 { get; set; }

        /// <summary>
        /// ２項目の値
        /// </summary>
        public Operand SourceOp2 { get; set; }

        /// <summary>
        /// Same shape as the 8-bit form, except every register operand must be a 4-bit Register.
        /// Anything else returns false.
        /// </summary>
        public bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression))
            {
                return false;
            }

            var lhs = (expr as AssignExpression).Lhs;
            var rhs = (expr as AssignExpression).Rhs;

            // 左辺の条件
            if (!(lhs is MultipleVariableExpression))
            {
                return false;
            }
            var lhsae = lhs as MultipleVariableExpression;
            if (lhsae.Operands.Count() != 2)
            {
                return false;
            }
            if (lhsae.Operands.First().Type != SymbolType.Register8Bit)
            {
                return false;
            }
            if (lhsae.Operands.Last().Type != SymbolType.Register8Bit)
            {
                return false;
            }

            if (!(rhs is IBinaryOperationExpression))
            {
                return false;
            }
            var rhsbe = rhs as IBinaryOperationExpression;

            // The dividend is the variable and the divisor the constant, as Codegen passes them.
            if (rhsbe.Lhs.Type != SymbolType.Register8Bit)
            {
                return false;
            }
            if (rhsbe.Rhs.Type != SymbolType.Constant)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Casts without checks, so this relies on Supports having accepted the expression first.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            var lhsae = (ex as AssignExpression).Lhs as MultipleVariableExpression;
            var rhsbe = (ex as AssignExpression).Rhs as IBinaryOperationExpression;

            var ins = new AssignReg8DivDataToReg8Reg8()
            {
                TargetH = lhsae.Operands.First(),
                TargetL = lhsae.Operands.Last(),
                SourceOp1 = rhsbe.Lhs,
                SourceOp2 = rhsbe.Rhs
            };
            return ins;
        }

        /// <summary>
        /// Each operand may name a temp register, and every config id found is set so the program
        /// config records it as used.
        /// </summary>
        public void CollectInformation(IServiceProvider provider)
        {
            var cfsvc = provider.GetService<IProgramConfigService>();
            var opl = new Operand[] { TargetH, TargetL, SourceOp1, SourceOp2 };
            foreach (var cid in opl.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                cfsvc.Set(cid);
            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            var regsvc = provider.GetService<IRegisterService>();

            var regH = regsvc.GetRegisterByName(TargetH.RegisterValue + "l");
            var regL = regsvc.GetRegisterByName(TargetL.RegisterValue + "l");
            var reg1 = regsvc.GetRegisterByName(SourceOp1.RegisterValue + "l");

            return new NyasmCommand("M_QCI_VarDivDat",
                FirmwareApi.Var8Bit,
                 regH.Page.AsExpression(), TargetH.RegisterValue.AsExpression(),
                 regL.Page.AsExpression(), TargetL.RegisterValue.AsExpression(),
                 reg1.Page.AsExpression(), SourceOp1.RegisterValue.AsExpression(),
                 SourceOp2.NumberValue.AsExpression()
            );
        }
    }
}
