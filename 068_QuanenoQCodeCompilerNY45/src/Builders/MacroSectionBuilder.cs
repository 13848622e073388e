/*
 * Gives MacroSectionBuilderBase the NY45 parts for macros: CreatePath makes a QCodeMacro holding
 * the name token's text and its location, and BuildStep builds each step through the shared
 * PathStepBuilder and ties it to that macro.
 */
namespace Quaneno.QCode.Compiler.NY45.Builders
{
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.Builders;
    using Quaneno.QCode.Compiler.NY45.Model.Paths;
    using Quaneno.QCode.Syntax;

    /// <summary>
    /// マクロセクションのビルダ
    /// </summary>
    internal class MacroSectionBuilder : MacroSectionBuilderBase
    {
        /// <summary>ステップ処理</summary>
        private readonly PathStepBuilder stepBuilder;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="builder">ステップビルダ</param>
        public MacroSectionBuilder(PathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        /// <summary>
        /// ステップ生成処理
        /// </summary>
        /// <param name="step">ステップ構文</param>
        /// <param name="parent">親要素</param>
        /// <returns>QCodeステップ</returns>
        protected override IQCodeStep BuildStep(IStep step, IQCodePath parent)
        {
            var rstep = this.stepBuilder.BuildStep(step);
            // The cast throws InvalidCastException if the parent is not a QCodeMacro; macro steps
            // are tied through Macro, not through a path link.
            rstep.Macro = (QCodeMacro)parent;
            return rstep;
        }

        protected override IQCodePath CreatePath(IToken id, ITextLocation location)
        {
            return new QCodeMacro
            {
                Name = id.OriginalText,
                Location = location
            };
        }
    }
}
