/*
 * Gives IrReceiveSectionBuilderBase the NY45 parts for infrared-receive paths: CreatePath makes a
 * QCodeIrReceivePath named after the path token, and BuildStep builds each step through the shared
 * PathStepBuilder and links it back to its path.
 */
namespace Quaneno.QCode.Compiler.NY45.Builders
{
    using Quaneno.QCode.Compiler.Builders;
    using Quaneno.QCode.Compiler.NY45.Model;
    using Quaneno.QCode.Compiler.NY45.Model.Paths;
    using Quaneno.QCode.Syntax;

    /// <summary>
    /// 赤外線受信のセクションビルダ
    /// </summary>
    internal class IrReceiveSectionBuilder : IrReceiveSectionBuilderBase
    {
        /// <summary>ステップ処理</summary>
        private readonly PathStepBuilder stepBuilder;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="builder">ステップビルダ</param>
        public IrReceiveSectionBuilder(PathStepBuilder builder)
        {
            this.stepBuilder = builder;
        }

        /// <summary>
        /// ステップ生成処理
        /// </summary>
        /// <param name="step">ステップ構文</param>
        /// <param name="path">パス</param>
        /// <returns>QCodeステップ</returns>
        protected override IQCodeStep BuildStep(IStep step, IQCodePath path)
        {
            var rstep = this.stepBuilder.BuildStep(step);
            // The cast throws InvalidCastException if path is not a QCodePath; the same path is
            // kept both as FgPath and as ParentPath.
            rstep.FgPath = (QCodePath)path;
            rstep.ParentPath = path;
            return rstep;
        }

        protected override IQCodeIrReceivePath CreatePath(IrPathNameToken id)
        {
            return new QCodeIrReceivePath
            {
                Name = id.OriginalText
            };
        }
    }
}
