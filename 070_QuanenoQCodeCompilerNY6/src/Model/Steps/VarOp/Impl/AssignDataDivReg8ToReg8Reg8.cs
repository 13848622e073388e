/*
 * Matches an assignment whose left side lists exactly two 8-bit registers and whose right side is
 * a binary operation of a constant and an 8-bit register. It turns that into one M_QCI_DatDivVar
 * firmware macro call in 8-bit mode. Supports is the gate, and CreateInstance casts without
 * checks, relying on the shape Supports accepted. CollectInformation records the config ids of all
 * four operands. Codegen resolves each register's page through the register service and emits the
 * call.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using System.Linq;
using System;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// 8BitレジスタからLo/Hiを抽出する
    /// </summary>
    class AssignDataDivReg8ToReg8Reg8 : IOperandCommand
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
        /// The checks run in this order: an AssignExpression, a MultipleVariableExpression left
        /// side with exactly two Register8Bit operands, and a binary right side with a Constant
        /// left operand and a Register8Bit right operand. The first check that fails returns false.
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
            // Exactly two targets are required so that First and Last map one to one onto TargetH
            // and TargetL.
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

            if (rhsbe.Lhs.Type != SymbolType.Constant)
            {
                return false;
            }
            if (rhsbe.Rhs.Type != SymbolType.Register8Bit)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Call this only after Supports returned true, because the as-casts yield null for any
        /// other shape and the member accesses would throw. For example, left operands [A, B] with
        /// right side (c, R) give TargetH=A, TargetL=B, SourceOp1=c and SourceOp2=R.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            var lhsae = (ex as AssignExpression).Lhs as MultipleVariableExpression;
            var rhsbe = (ex as AssignExpression).Rhs as IBinaryOperationExpression;

            var ins = new AssignDataDivReg8ToReg8Reg8()
            {
                TargetH = lhsae.Operands.First(),
                TargetL = lhsae.Operands.Last(),
                SourceOp1 = rhsbe.Lhs,
                SourceOp2 = rhsbe.Rhs
            };
            return ins;
        }

        public void CollectInformation(IServiceProvider provider)
        {
            var cfsvc = provider.GetService<IProgramConfigService>();
            var opl = new Operand[] { TargetH, TargetL, SourceOp1, SourceOp2 };
            // SelectMany flattens the ids of all four operands, and each id found is passed to
            // Set. An operand that yields no id adds nothing.
            foreach (var cid in opl.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                cfsvc.Set(cid);
            }
        }

        /// <summary>
        /// Nothing is checked here beyond the shape Supports already enforced.
        /// </summary>
        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        public INyasmCode Codegen(IServiceProvider provider)
        {
            // Each register is looked up under its operand name with "l" appended, and only the
            // looked-up Page is used. The macro still receives the plain operand names.
            var regsvc = provider.GetService<IRegisterService>();

            // TempRegisterHelper.GetTempRegisterを使わず直接取得。特別処理だ。
            var regH = regsvc.GetRegisterByName(TargetH.RegisterValue + "l");
            var regL = regsvc.GetRegisterByName(TargetL.RegisterValue + "l");
            var reg2 = regsvc.GetRegisterByName(SourceOp2.RegisterValue + "l");

            // The argument order is the width mode, then the page and name of TargetH, the page
            // and name of TargetL, the constant's number value, and the page and name of
            // SourceOp2. The constant carries no page.
            return new NyasmCommand("M_QCI_DatDivVar",
                FirmwareApi.Var8Bit,
                 regH.Page.AsExpression(), TargetH.RegisterValue.AsExpression(),
                 regL.Page.AsExpression(), TargetL.RegisterValue.AsExpression(),
                 SourceOp1.NumberValue.AsExpression(),
                 reg2.Page.AsExpression(), SourceOp2.RegisterValue.AsExpression()
            );
        }
    }
}
