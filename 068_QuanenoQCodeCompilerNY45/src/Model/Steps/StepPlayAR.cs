using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.CodeGen;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    /// <summary>
    /// Repeated action playback with operands ordered from high to low; collection and validation
    /// only defer to the base class.
    /// </summary>
    internal class StepPlayAR : StepSystemFunctionPlayBase
    {
        public List<Operand> OpsHighToLow { get; } = new List<Operand>();
        /// <summary>
        /// VB1 PlayA 形式であるならtrue。
        /// </summary>
        public bool SMode { get; private set; }
        public StepPlayAR(bool sMode)
        {
            this.SMode = sMode;
        }
        public Operand Pin { get; set; }
        public Operand Channel { get; set; }
        public bool Loop { get; set; }
       


        /// <summary>
        /// 必要な指定回数を集計をします。このメソッドは、すべてのオペランドが取得された後に呼ばれます。
        /// </summary>
        public override void collectInformation(System.IServiceProvider provider)
        {
            base.collectInformation(provider);
        }

        public override void validate(Quaneno.QCode.Compiler.IErrorCollect  ec, System.IServiceProvider provider)
        {
            base.validate(ec, provider);
        }

        /// <summary>
        /// Each register operand, high to low, is passed as its page and its name, then the channel
        /// and the loop flag, to the R form of the PlayA command of the step's path.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            var regs = provider.GetService<IRegisterService>();
            var args = new List<INyasmExpression>();
            foreach (var op in OpsHighToLow)
            {
                args.Add(regs.GetRegisterByName(op.RegisterValue).Page.AsPageExpression());
                args.Add(op.RegisterValue.AsExpression());
            }
            args.Add(Channel.NumberValue.AsExpression());
            args.Add((Loop ? 1 : 0).AsExpression());

            string prefix = IsBg1 ? "BG1_" : IsBg2 ? "BG2_" : "FG_";
            return new NyasmCommand(prefix + (SMode ? "PlayAS_R" : "PlayA_R"), args);
        }
   
    }
}
