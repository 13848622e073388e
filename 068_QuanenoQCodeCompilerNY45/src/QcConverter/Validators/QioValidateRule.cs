/*
 * Checks two QIO limits before conversion. checkChannel reports an information message when a
 * program with QIO uses two or more of channels 0 to 3 and the target body lacks second voice
 * channel output. checkPinUsage warns when the number of distinct pin positions used by Path
 * values, plus the number of action channels, is above 20. Both checks report without a location.
 */
using Quaneno.QCode.Compiler.QcConverter;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Syntax.Transform;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.QcConverter.Validators
{
    class QioValidateRule : IQcConvertValidateRule
    {
        public void Validate(IQcConvertMessageCollector ec, Quaneno.Core.IMaskRom targetBody, System.IServiceProvider provider)
        {
            checkChannel(ec, targetBody, provider);
            checkPinUsage(ec, provider);

        }

        private void checkChannel(IQcConvertMessageCollector ec, Quaneno.Core.IMaskRom targetBody, IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();
            // Without QIO there is no channel check, and nothing is reported.
            if (!config.hasQio)
            {
                return;
            }
            int useChCount = 0;

            if (config.Ch0Used)
            {
                ++useChCount;
            }
            if (config.Ch1Used)
            {
                ++useChCount;
            }

            if (config.Ch2Used)
            {
                ++useChCount;
            }

            if (config.Ch3Used)
            {
                ++useChCount;
            }

            // A single used channel never needs second output. If Ch0 and Ch2 are used, the count
            // is 2 and the check goes on to the body test.
            if (useChCount < 2)
            {
                return;
            }

            if (targetBody.Supports(Quaneno.Core.HardwareFunction.SecondVoiceChannelOutput))
            {
                return;
            }

            ec.Add(Location.NO_LOCATION, QcConvertMessageSeverity.Information, QCodeConvInfoId.NotSupportSecondVoiceChannelOutput);
        }

        private void checkPinUsage(IQcConvertMessageCollector ec, IServiceProvider provider)
        {
            var s = provider.GetService<IOutputStateService>();
            // A set is used, so a pin position shared by several output states is counted once.
            var pinIndexes = new HashSet<int>();
            foreach (var item in s.Items)
            {
                // Collects the position of each Path entry within its state's value list. For
                // example, states [Path, X, Path] and [Path] add positions 0 and 2.
                Array.ForEach(item.Paths.Select((o, i) => new Tuple<int, QCodeOutputStateValueType>(i, o.Type)).Where(o => o.Item2 == QCodeOutputStateValueType.Path).Select(o => o.Item1).ToArray(), o => pinIndexes.Add(o));
            }

            int totalCount = pinIndexes.Count;
            var pinService = provider.GetService<IVioPinService>();
            var iocount = pinService.actionChannels.Count();
            // For example, 15 pin positions plus 5 action channels make 20, which passes, while a
            // sixth channel makes 21 and warns. The limit matches the 20-channel ceiling in
            // AllocateActionChannel.
            if (totalCount + iocount <= 20)
            {
                return;
            }

            ec.Add(Location.NO_LOCATION, QcConvertMessageSeverity.Warning, QCodeConvInfoId.QioPinCountExceed);

        }
    }
}
