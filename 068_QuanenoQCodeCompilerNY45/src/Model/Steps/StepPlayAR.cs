using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY45.CodeGen;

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
   
    }
}
