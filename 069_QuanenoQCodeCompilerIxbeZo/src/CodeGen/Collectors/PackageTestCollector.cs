/*
 * Emits the package-test flag and the input and output test-pin definitions for Nyasm code
 * generation, reading everything from the option service during Collect. Each pin yields a bit
 * mask, a data port and an IO control port, and a null pin keeps all three at 0. Collect appends
 * to the list without clearing it.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
	/// <summary>
	/// パッケージ・テスト機能（検査用指定ピン）の情報を収集します。
	/// </summary>
	class PackageTestCollector : INyasmDefinitionProvider, INyasmContentProvider
	{
		/// <summary>
		/// 検査用指定ピンで使用する定義を格納します。
		/// </summary>
		List<INyasmDefinition> defs = new List<INyasmDefinition>();

		#region INyasmDefinitionProvider メンバ

		/// <summary>
		/// 情報を取得します。
		/// </summary>
		public IEnumerable<INyasmDefinition> Definitions
		{
			get { return this.defs; }
		}

		#endregion
		#region INyasmContentProvider メンバ

		/// <summary>
		/// 情報を収集します。
		/// </summary>
		/// <param name="provider">解析に利用するサービスプロバイダ。</param>
		public void Collect(IServiceProvider provider)
		{
			IOptionService options = provider.GetService<IOptionService>();
			defs.Add(new NyasmDefinition
			{
				Name = "Test",
				Value = options.PackageTestMode ? FirmwareApi.Enable : FirmwareApi.Disable
			});

			//デフォルト値（仮に使わなかった場合の値）
			var inPinBitValue = CodegenHelper.AsExpression(0);
			var inPinPortValue = CodegenHelper.AsExpression(0);
			var inPinPortIOValue = CodegenHelper.AsExpression(0);

			var outputPinBitValue = CodegenHelper.AsExpression(0);
			var outputPinPortValue = CodegenHelper.AsExpression(0);
			var outputPinPortIOValue = CodegenHelper.AsExpression(0);

			if (options.PackageTestInputPin != null)
			{
				var pin = options.PackageTestInputPin;

				// E.g. an input pin at foot 2 gives C_FT_In = 1 << 2 = 4, P_FT_InData from the
				// port, and P_FT_InCtrl as the port's text followed by IO, such as PortCIO when
				// the port formats as PortC.
				inPinBitValue = CodegenHelper.AsExpression(1 << pin.Feet);
				inPinPortValue = CodegenHelper.AsExpression(pin.Port);
				inPinPortIOValue = CodegenHelper.AsExpression(string.Format("{0}IO", pin.Port));
			}

			if (options.PackageTestOutputPin != null)
			{
				var pin = options.PackageTestOutputPin;

				// The output pin uses the same mapping but is computed independently, so either
				// pin can be set without the other.
				outputPinBitValue = CodegenHelper.AsExpression(1 << pin.Feet);
				outputPinPortValue = CodegenHelper.AsExpression(pin.Port);
				outputPinPortIOValue = CodegenHelper.AsExpression(string.Format("{0}IO", pin.Port));
			}

			// All six definitions are added whether or not pins are set, so the names always exist
			// in the output.
			defs.Add(new NyasmDefinition { Name = "C_FT_In", Value = inPinBitValue });
			defs.Add(new NyasmDefinition { Name = "P_FT_InData", Value = inPinPortValue });
			defs.Add(new NyasmDefinition { Name = "P_FT_InCtrl", Value = inPinPortIOValue });

			defs.Add(new NyasmDefinition { Name = "C_FT_Out", Value = outputPinBitValue });
			defs.Add(new NyasmDefinition { Name = "P_FT_OutData", Value = outputPinPortValue });
			defs.Add(new NyasmDefinition { Name = "P_FT_OutCtrl", Value = outputPinPortIOValue });
		}

		#endregion
	}
}
