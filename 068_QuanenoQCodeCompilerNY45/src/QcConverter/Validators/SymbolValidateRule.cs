/*
 * Warns that a port symbol now uses remapped pins, listing the target pins mapped from source pins
 * on that port, GND excluded. The foreach returns after its first iteration, so only the first
 * PORT symbol gets a message.
 */
namespace Quaneno.QCode.Compiler.NY45.QcConverter.Validators
{
    using System;
    using System.Linq;
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.NY45.QcConverter;
    using Quaneno.QCode.Compiler.NY45.Services;
    using Quaneno.QCode.Compiler.QcConverter;
    using Quaneno.QCode.Syntax.Transform;

    /// <summary>
    /// 轉換前標準模式驗證的規則
    /// </summary>
    internal class SymbolValidateRule : IQcConvertValidateRule
    {
        public void Validate(IQcConvertMessageCollector ec, IMaskRom targetBody, IServiceProvider provider)
        {
            var symbolService = provider.GetService<ISymbolService>();
            var remap = provider.GetService<IPinRemappingService>();

            foreach (var sym in symbolService.Items.Where(o => o.Type == SymbolType.PORT))
            {
                // Two mappings from that port give their two target pins joined by a comma and a
                // space. No mappings give an empty text.
                var result = remap.Mappings
                        .Where(o => o.Item1 != PinName.GND && o.Item1.Port == sym.PortValue)
                        .Select(o => o.Item2);
                var resultText = string.Join(", ", result.Select(o => o.ToString()));

                ec.Add(sym.Location, QcConvertMessageSeverity.Warning, QCodeConvInfoId.INFO_SYMBOL_USE_REMAPPED_PIN, sym.Name, resultText);
                return;
            }
        }
    }
}
