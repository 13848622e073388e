/*
 * Copies option values parsed for the IO expander section into typed fields of the same model.
 * Each field is read through value, which yields null for an absent option. Switches become false
 * unless set, while numbers and pins keep the model's current value when the option is absent or
 * holds another type.
 */
using System;
using System.Threading;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    /// <summary>
    /// Takes the values of the IO expander section's options into the section model: which of the
    /// four expanders are on, their slave ids, the bus pins and the direct key debounce time.
    /// </summary>
    internal class CollectIoExpanderOption : IProcessor
    {
        public int ProgressFactor
        {
            get { return 1; }
        }

        public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null)
        {
            var model = provider.GetService<QCodeProgram>().IoExpanderSection;

            // An expander counts as enabled only when its option is OptionSwitch.On or a boxed
            // true; a missing option gives false.
            model.Expander0 = isOn(model, OptionId.IO_EXPANDER_EXP0);
            model.Expander1 = isOn(model, OptionId.IO_EXPANDER_EXP1);
            model.Expander2 = isOn(model, OptionId.IO_EXPANDER_EXP2);
            model.Expander3 = isOn(model, OptionId.IO_EXPANDER_EXP3);

            // The current id is passed as the fallback, so an option that holds, say, a string
            // leaves the id as it was.
            model.Expander0Id = number(model, OptionId.IO_EXPANDER_SLAVE0, model.Expander0Id);
            model.Expander1Id = number(model, OptionId.IO_EXPANDER_SLAVE1, model.Expander1Id);
            model.Expander2Id = number(model, OptionId.IO_EXPANDER_SLAVE2, model.Expander2Id);
            model.Expander3Id = number(model, OptionId.IO_EXPANDER_SLAVE3, model.Expander3Id);

            // The as-cast yields null for a missing option or any value that is not a PinName, and
            // in that case the pin is kept.
            var sda = value(model, OptionId.IO_EXPANDER_SDA) as PinName;
            if (sda != null)
                model.SDA = sda;
            var scl = value(model, OptionId.IO_EXPANDER_SCL) as PinName;
            if (scl != null)
                model.SCL = scl;

            model.DirectDebounceInMs = number(model, OptionId.IO_EXPANDER_DERECT_DEBOUNCE_TIME_MS, model.DirectDebounceInMs);
        }

        private static object value(IoExpanderModel model, OptionId id)
        {
            IoExpOption option;
            return model.OptionMap.TryGetValue(id, out option) ? option.Value : null;
        }

        private static bool isOn(IoExpanderModel model, OptionId id)
        {
            var v = value(model, id);
            return OptionSwitch.On.Equals(v) || true.Equals(v);
        }

        private static int number(IoExpanderModel model, OptionId id, int unset)
        {
            var v = value(model, id);
            return v is int ? (int)v : unset;
        }
    }
}
