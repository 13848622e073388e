/*
 * Models Delay with up to three operands that hold the low, middle and high parts of the time.
 * collectInformation registers each given operand with the operand service on top of the base
 * flags. validate checks each operand and limits all of them to 12 bits of number or register.
 * codegen packs them high part first into one M_QCI_DelayByVar command after FBG.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{

    /// <summary>
    /// 遅延機能（変数指定遅延）
    ///
    /// ・パスに記述された文がDのとき、1ms単位で遅延処理を行ないます。
    /// ・パスに記述された文がSのとき、10us単位で遅延処理を行ないます。
    ///
    /// Delay(Time1 , Time2 , Time3)
    /// Time1 … 1 or 10us単位の（下位12bitまで）の変数
    /// Time2 … 4096 or 40960us単位の（中位12bitまで）の変数
    /// Time3 … 16777216 or 167772160us単位の（上位12bit）
    /// </summary>
    internal class StepSystemFunctionDelayRegister : StepSystemFunctionDelayBase
    {
        /// <summary>
        /// 下位12bit
        /// </summary>
        Operand op1;

        /// <summary>
        /// 中位12bit
        /// </summary>
        Operand op2;

        /// <summary>
        /// 上位12bit
        /// </summary>
        Operand op3;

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

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);

            var os = provider.GetService<IOperandService>();

            // Each operand that is present is looked up through the operand service, and null
            // parts are skipped.
            if (op1 != null)
            {
                os.findOperand(op1);
            }
            if (op2 != null)
            {
                os.findOperand(op2);
            }
            if (op3 != null)
            {
                os.findOperand(op3);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var os = provider.GetService<IOperandService>();

            base.validate(ec, provider);

            // Absent operands are filtered out, so a missing part raises no error, and the 12-bit
            // rule runs on the same filtered list.
            var exps = new[] { op1, op2, op3 }.Where(o => o != null);
            foreach (var e in exps)
            {
                os.validateOperand(ec, e);
            }

            ParameterRules.Apply(ParameterRules.BitsMax(ParameterRules.OfType(SymbolType.NUMBER, SymbolType.REGISTER), 12), exps).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();
            var reg = provider.GetService<IRegisterService>();

            var list = new List<INyasmExpression>();

            // Operands are taken from the high part down: op3, op2, op1. An absent operand is
            // filled in place with an unused page/RAM pair, so each part keeps its own slot.
            var operands = new[] { op3, op2, op1 };
            foreach (var o in operands)
            {
                if (o == null)
                {
                    list.Add(FirmwareApi.RamPageNoUsed);
                    list.Add(FirmwareApi.RamNoUsed);
                    continue;
                }
                list.AddRange(o.ToParameters(provider, true));
            }

            // Adds unused page/RAM pairs until the list holds six expressions.
            while (list.Count != 6)
            {
                list.Add(FirmwareApi.RamPageNoUsed);
                list.Add(FirmwareApi.RamNoUsed);
            }

            // FBG is inserted at the front last, so the final arguments are FBG followed by the
            // six operand expressions, seven in all.
            list.Insert(0, FBG);

            return new NyasmCommand("M_QCI_DelayByVar", list.ToArray());
        }
    }
}
