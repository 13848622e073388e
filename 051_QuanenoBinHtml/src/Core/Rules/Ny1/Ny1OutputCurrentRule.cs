/*
 * Replaces an output current field's text with a percentage label, for pins of non-mask chips and
 * of chips in two listed series. It collects the pin's connection type, the bin file's current
 * level and the pin's output current setting. If any of these is missing, or no label fits, it
 * returns the wrapped field's result unchanged. A label that is found is wrapped together with the
 * pin's current result.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.Rules.Nxp;

namespace Quaneno.Bin.Html.Core.Rules.Ny1
{
    internal class Ny1OutputCurrentRule : AbstractRule
    {
        protected override IOptionField Execute(IOptionField orig)
        {
            return new Field(orig);
        }

        private class Field : OptionFieldAdapter
        {
            public Field(IOptionField other) : base(other)
            {
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                Chip chip = binfile.GetChip();

                // Mask chips outside series 0x1000 and 0x1002 keep the original result; non-mask
                // chips and those two series continue.
                if ((int) chip.ChipSeries != 0x1000 && (int) chip.ChipSeries != 0x1002 && chip.IsMaskChip)
                {
                    return base.GetOption(target, binfile);
                }

                IPinWarp pinWarp = target as IPinWarp;
                if (pinWarp == null)
                {
                    return base.GetOption(target, binfile);
                }

                PinType pinType = pinWarp.GetPinType();
                IResult result = pinWarp.GetOption(OptionItem.ConnectType);
                if (result == null)
                {
                    return base.GetOption(target, binfile);
                }

                // Non-null results are cast directly, so each option must carry the expected typed
                // result.
                ConnectedType connectedType = ((ITypeResult<ConnectedType>) result).Value;

                result = binfile.GetOption(OptionItem.CurrentType);
                if (result == null)
                {
                    return base.GetOption(target, binfile);
                }

                CurrentType currentType = ((ITypeResult<CurrentType>) result).Value;

                // The pin's own CurrentType option holds the output current setting, which is
                // separate from the bin file's level read above.
                result = pinWarp.GetOption(OptionItem.CurrentType);
                if (result == null)
                {
                    return base.GetOption(target, binfile);
                }

                OutputCurrentType percentCc = ((ITypeResult<OutputCurrentType>) result).Value;

                string outputstr = GetOutputCurrentText(connectedType, percentCc, currentType, pinType);

                if (string.IsNullOrEmpty(outputstr))
                {
                    return base.GetOption(target, binfile);
                }

                return new OptionFields.ChangeTextResult(outputstr, result);
            }

            /// <summary>
            /// Maps the settings to a label. Disconnected pins get no label and ground-connected
            /// pins get 100%. Connected pins look up their setting in a table chosen by level and
            /// pin. An unknown level or setting gives an empty string, which sends the caller back
            /// to the base result.
            /// </summary>
            private string GetOutputCurrentText(ConnectedType connectedType, OutputCurrentType percentCc,
                CurrentType currentType, PinType pin)
            {
                // These labels are used at CurrentType.H0000050AmpsL, and at H0000075AmpsL for
                // pins other than Do1 to Do3.
                Dictionary<OutputCurrentType, string> current1 =
                    new Dictionary<OutputCurrentType, string>
                    {
                        {OutputCurrentType.H63_20MilliAmp, "100% (20mA)"},
                        {OutputCurrentType.H3F_17MilliAmp, "83% (16.7mA)"},
                        {OutputCurrentType.H11_10MilliAmp, "50% (10mA)"},
                        {OutputCurrentType.H84_7MilliAmp, "33% (6.7mA)"},
                    };

                // These higher-current labels are used only for Do1, Do2 and Do3 at H0000075AmpsL.
                Dictionary<OutputCurrentType, string> current25 =
                    new Dictionary<OutputCurrentType, string>
                    {
                        {OutputCurrentType.H63_20MilliAmp, "100% (30mA)"},
                        {OutputCurrentType.H3F_17MilliAmp, "83% (25mA)"},
                        {OutputCurrentType.H11_10MilliAmp, "50% (15mA)"},
                        {OutputCurrentType.H84_7MilliAmp, "33% (10mA)"},
                    };

                switch (connectedType)
                {
                    case ConnectedType.Disconnect:
                        return string.Empty;
                    case ConnectedType.ConnectToGround:
                        return "100%";
                    case ConnectedType.Connect:
                        switch (currentType)
                        {
                            case CurrentType.H0000050AmpsL: // Current Lever 1.
                                if (current1.ContainsKey(percentCc))
                                    return current1[percentCc];
                                return string.Empty;
                            case CurrentType.H0000075AmpsL: // Current Lever 2.5.
                                // For example, H3F_17MilliAmp on Do2 gives 83% (25mA), while on
                                // any other pin it gives 83% (16.7mA).
                                switch (pin)
                                {
                                    case PinType.Do1:
                                    case PinType.Do2:
                                    case PinType.Do3:
                                        if (current25.ContainsKey(percentCc))
                                            return current25[percentCc];
                                        return string.Empty;
                                    default:
                                        if (current1.ContainsKey(percentCc))
                                            return current1[percentCc];
                                        return string.Empty;
                                }
                        }
                        // Reached by a connected pin whose current level matches neither case,
                        // which leads to the empty result below.
                        break;
                }
                return string.Empty;
            }
        }
    }
}
