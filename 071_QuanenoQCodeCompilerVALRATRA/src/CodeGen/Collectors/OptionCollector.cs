/*
 * Produces the single definition D_SYS_RampDnDelay for the generated code. An explicitly set
 * option value is used as is. Otherwise the delay is derived from the longest mute part among
 * split-enabled NYW voices, plus a fixed margin, converted to milliseconds.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Infos;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.CodeGen.Collectors
{
    class OptionCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        #region INyasmDefinitionProvider メンバ
        List<NyasmDefinition> defs = new List<NyasmDefinition>();
        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return defs; }
        }

        #endregion

        #region INyasmContentProvider メンバ

        public void Collect(IServiceProvider provider)
        {
            var optService = provider.GetService<IOptionService>();

            // An explicit option skips the derived calculation, and the return keeps the output to
            // one definition.
            if (optService.IsOptionSet(OptionId.RAMP_DOWN_DELAY_TIME))
            {
                var value = (int)optService.GetValue(OptionId.RAMP_DOWN_DELAY_TIME);
                defs.Add(new NyasmDefinition()
                {
                    Name = "D_SYS_RampDnDelay",
                    Value = value.AsExpression()
                });   
                return;
            }

            var maxWaitTime = 0; // マイクロ秒単位
            var bvService = provider.GetService<IVoiceFileService>();
            var map = provider.GetService<IConvertedResultService>();
            // Only NYW voice files with splitting enabled are scanned, and their converted results
            // supply the split parts.
            foreach (var voice in bvService.AllVoiceFile.OfType<QCodeNywFile>().Where(v => v.EnableSplit))
            {
                var data = map[voice] as MultipleTargetVoiceInfo;
                var muteParts = data.SplitParts.Where(p => p.Type == VoiceSplitPartType.Mute);
                // A voice without mute parts counts as 0.
                var maxMuteTime = !muteParts.Any() ? 0 : muteParts.Max(t => t.MuteTimeInUs);
                if (maxMuteTime > maxWaitTime)
                {
                    maxWaitTime = maxMuteTime;
                }
            }

            // NYW のスプリット音の最大値を取得して、16ms を足す
            // 一切のスプリットがない場合は 0 になる。
            if (maxWaitTime > 0)
            {
                maxWaitTime += 16000;
            }

            // Dividing by 1000 converts microseconds to milliseconds, and the cast truncates. For
            // example, a longest mute of 2500 us becomes 18500 after the margin and is written as
            // 18.
            defs.Add(new NyasmDefinition()
            {
                Name = "D_SYS_RampDnDelay",
                Value = ((int)(maxWaitTime / 1000f)).AsExpression()
            });

        }

        #endregion
    }
}
