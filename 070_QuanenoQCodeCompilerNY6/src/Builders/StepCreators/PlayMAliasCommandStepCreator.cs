/*
 * Creates a StepSystemFunctionPlayM named by the melody name that PlayParamVisitor reads from the
 * command's parameter. The sMode flag given to the constructor is passed unchanged to the step.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Builders.StepCreators
{
    /// <summary>
    /// PlayMAliasCommandStepCreator
    /// </summary>
    class PlayMAliasCommandStepCreator :ICommandStepCreator
    {
        private readonly bool _sMode;

        /* #MA@,#SMA@ */
        /// <summary>
        /// #MA@,#SMA@
        /// </summary>
        /// <param name="sMode">#MA@:false  #SMA@:true </param>
        public PlayMAliasCommandStepCreator(bool sMode)
        {
            this._sMode = sMode;
        }
        /// <summary>
        /// #MA@,#SMA@ComandStep作成
        /// </summary>
        /// <param name="keyword">Command Name</param>
        /// <param name="node">root</param>
        /// <returns>IQCodeStep</returns>
        public Quaneno.QCode.Compiler.IQCodeStep CreateStep(ReservedWordId keyword, QCode.Syntax.Steps.CommandStep node) {
            // node.Parameter is used without a null check. The step's MelodyName is read from
            // arg.Name.Text, so the visitor is expected to have found a name.
            var arg = new PlayParamVisitor();
            node.Parameter.Accept(arg);
            // Only the melody name comes from the source. PlayStart and PlayEnd are set to -1
            // here.
            return new StepSystemFunctionPlayM(_sMode) {
                MelodyName = arg.Name.Text,
                PlayStart = -1,//演奏開始位置（とりあえず”-1”を代入する）
                PlayEnd = -1};//演奏終了位置（とりあえず”-1”を代入する）
        }
    }
}
