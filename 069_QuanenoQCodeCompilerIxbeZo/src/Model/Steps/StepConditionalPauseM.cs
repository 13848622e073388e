/*
 * Models a conditional statement that branches while PlayM playback is paused, and turns it into
 * Nyasm code. validate runs the base checks first, then requires a PlayM configuration. codegen
 * emits one M_QCI_JmpMidPause command carrying the FBG value and the label of the true path, then
 * appends the false path's code to the same collection. ForbiddenInPaths keeps subroutine-call
 * path types out of the paths.
 */
using System;
using System.Collections.Generic;

using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps {
    /// <summary>
    /// PlayM実行中に停止する文の条件分岐を表現したクラス
    /// </summary>
    /// <seealso cref="Quaneno.QCode.Compiler.IxbeZo.Model.Steps.StepConditionalBase" />
    internal class StepConditionalPauseM : StepConditionalBase {

        #region khởi tạo
        /// <summary>
        /// インスタンスを生成します。
        /// </summary>
        public StepConditionalPauseM() : base() { }
        #endregion

        /// <summary>
        /// コード生成器から利用することが出来る情報を集めます。
        /// </summary>
        /// <param name="provider">プロバイダー</param>
        public override void validate(IServiceProvider provider) {
            var errors = provider.GetService<IErrorCollect>();

            base.validate(provider);

            var config = provider.GetService<IProgramConfigService>();
            // If no setting under the composite PLAYM id is present, one error naming PlayM is
            // recorded at this statement's location. Validation then simply returns, so errors
            // from the base checks stay in the collector alongside it.
            if (!config.IsAnySet(CompositeConfigId.PLAYM)) {
                errors.Add(
                    this.Location,
                    QCodeErrorId.CommandRequiredConfiguration_0_1,
                    "PlayM"
                );
            }
        }

        /// <summary>
        /// コード生成処理を行います。
        /// </summary>
        /// <param name="provider">プロバイダー</param>
        public override INyasmCode codegen(IServiceProvider provider) {
            var code = new NyasmCodeCollection();
            // The parameters are, in order, FBG and then the label resolved from TruePath.Text.
            // The false path's code is placed directly after this command in the same collection.
            code.AddCode(
                new NyasmCommand(
                    "M_QCI_JmpMidPause",
                    parameters: new NyasmExpressionCollection()
                        .Add(FBG)
                        .Add(TruePathLabel(provider, TruePath.Text))
                )
            );
            codegenFalsePath(code, provider);
            return code;
        }

        /// <summary>
        /// このクラスで表現する文においては、サブルーチンコール（Call・CallWhen）を許可しません。
        /// </summary>
        /// <value>サブルーチンコール（Call・CallWhen）を示す定数を含んだリスト</value>
        protected override IEnumerable<PathType> ForbiddenInPaths {
            get {
                // A new array is built on each read, listing every Call variant plus CallWhen,
                // nine path types in total.
                return new[] {
                    PathType.Call,
                    PathType.CallAdx,
                    PathType.CallAx,
                    PathType.CallCx,
                    PathType.CallIdx,
                    PathType.CallNx,
                    PathType.CallSx,
                    PathType.CallVx,
                    PathType.CallWhen,
                };
            }
        }

    }
}
