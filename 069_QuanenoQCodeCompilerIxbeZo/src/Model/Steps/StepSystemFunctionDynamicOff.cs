/*
 * Models a DynamicOff statement that emits a parameterless M_QCI_DynamicOff command. It gathers no
 * information, its only check requires a PlayM configuration, and it keeps subroutine-call path
 * types out through ForbiddenInPaths.
 */
using System;
using System.Collections.Generic;

using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps {
	/// <summary>
	/// DynamicOffの命令を表現したクラス
	/// </summary>
	/// <seealso cref="StepSystemFunction" />
	internal class StepSystemFunctionDynamicOff : StepSystemFunction {

		/// <summary>
		/// コード生成器から利用することが出来る情報を集めます。
		/// </summary>
		/// <param name="provider">プロバイダー</param>
		public override void collectInformation(IServiceProvider provider) {
			
		}

		/// <summary>
		/// コードの生成前にさまざまな検証処理を行います。
		/// </summary>
		/// <remarks>
		/// 検証に失敗した場合は、例外 <see cref="ValidateException" />
		/// として詳細な検証エラーの情報が追加されます。検証エラーの内容は
		/// <see cref="ValidateException.Errors" /> を参照してください。
		/// </remarks>
		/// <param name="provider">プロバイダー</param>
		public override void validate(IServiceProvider provider) {
			IErrorCollect  errors = provider.GetService<IErrorCollect>();
			IProgramConfigService config = provider.GetService<IProgramConfigService>();

			// If no setting under the composite PLAYM id is present, one error naming PlayM is
			// recorded at this statement. Nothing else is checked.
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
			// No operands are passed, not even FBG, so every DynamicOff statement produces the
			// same command.
			return new NyasmCommand(
				"M_QCI_DynamicOff"
			);
		}

		/// <summary>
		/// このクラスで表現する文においては、サブルーチンコール（Call・CallWhen）を許可しません。
		/// </summary>
		/// <value>サブルーチンコール（Call・CallWhen）を示す定数を含んだリスト</value>
		protected override IEnumerable<PathType> ForbiddenInPaths {
			get {
				// Returns a new array on each read, listing every Call variant plus CallWhen, nine
				// path types in all.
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
