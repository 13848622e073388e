/*
 * Replaces the displayed output-current text of a pin with a percentage and milliamp label. The
 * rule wraps the original option field in an adapter; for a pin target the adapter reads the pin's
 * connection mode, the file-wide current type and the pin's own percentage setting, maps them to a
 * label, and returns the pin result with that text. Whenever the target is not a pin, a needed
 * option is missing or no label applies, the wrapped field's own result is returned.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.OptionFields;
using Quaneno.Core;

namespace Quaneno.Bin.Html.Rules.Ny1
{
    internal class Ny1OutputCurrentRule : AbstractRule
    {
        private ConfigData config;

        public Ny1OutputCurrentRule(ConfigData config)
        {
            this.config = config;
        }

        protected override IOptionField Execute(IOptionField orig)
        {
            return new Field(orig, config);
        }

        private class Field : OptionFieldAdapter
        {
            private readonly ConfigData config;

            public Field(IOptionField other, ConfigData config) : base(other)
            {
                this.config = config;
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                Chip chip = binfile.GetChip();

                // Only pin targets carry a connection mode and per-pin percentage, so any other
                // target keeps the original output.
                IPinWarp pinTarget = target as IPinWarp;
                if (pinTarget == null)
                {
                    return base.GetOption(target, binfile);
                }

                PinType pin = pinTarget.GetPinType();

                IResult result = pinTarget.GetOption(OptionItem.ConnectionMode);
                if (result == null)
                {
                    return base.GetOption(target, binfile);
                }
                ConnectType connectType = (result as ITypeResult<ConnectType>).Value;

                // The current type is a file-level option, read from the bin file rather than the
                // pin.
                result = binfile.GetOption(OptionItem.CURRENT_TYPE);
                CurrentType currentType;
                if (result != null)
                {
                    currentType = (result as ITypeResult<CurrentType>).Value;
                }
                else
                {
                    currentType = CurrentType.CT_20mA;  //90-000-00  Ny1-NA版本无 CURRENT_TYPE 这个Option
                }

                // On the pin, the CURRENT_TYPE option holds a percentage rather than a current
                // type, and this pin result is the one the new text is attached to.
                result = pinTarget.GetOption(OptionItem.CURRENT_TYPE);
                if (result == null)
                {
                    return base.GetOption(target, binfile);
                }
                PercentageType percentCc = (result as ITypeResult<PercentageType>).Value;
                string percentCcText = result.GetText();

                string text = GetOutputCurrentTextMapping(connectType, percentCc, currentType, pin, chip);
                // Empty text means no label applies, for example when the connection is OFF, so
                // the original field output is shown instead.
                if (string.IsNullOrEmpty(text))
                {
                    return base.GetOption(target, binfile);
                }

                return new ChangeTextResult(text, result);
            }

            /// <summary>
            /// Example: ON with the 20 mA type and 50% gives "50% (10mA)"; ON with the 30 mA
            /// input-pull type on pin P2 gives "50% (15mA)"; OD_ON gives "100%" whatever the
            /// percentage.
            /// </summary>
            private string GetOutputCurrentTextMapping(ConnectType connectType, PercentageType percentCc, CurrentType currentType, PinType pin, Chip chip)
            {
                // Both tables cover the same four percentages; a percentage missing from them maps
                // to empty text.
                Dictionary<PercentageType, string> txt_1 = new Dictionary<PercentageType, string>() { { PercentageType.PC_100, "100% (20mA)" }, { PercentageType.PC_83, "83% (16.7mA)" }, { PercentageType.PC_50, "50% (10mA)" }, { PercentageType.PC_33, "33% (6.7mA)" } };
                Dictionary<PercentageType, string> txt_2 = new Dictionary<PercentageType, string>() { { PercentageType.PC_100, "100% (30mA)" }, { PercentageType.PC_83, "83% (25mA)" }, { PercentageType.PC_50, "50% (15mA)" }, { PercentageType.PC_33, "33% (10mA)" } };

                switch (connectType)
                {
                    case ConnectType.OFF:
                        return string.Empty;
                    case ConnectType.OD_ON:
                        return ("100%");
                    case ConnectType.ON:
                        switch (currentType)
                        {
                            case CurrentType.CT_20mA:
                                return txt_1.ContainsKey(percentCc) ? txt_1[percentCc] : string.Empty;

                            case CurrentType.CT_30mA_input_pull:
                                {
                                    // On the OKY3510 mask every pin uses the 30 mA table; on other
                                    // chips only P1 to P3 do, and remaining pins fall back to the
                                    // 20 mA table.
                                    if (chip.MaskPN == MaskRomId.OKY3510)
                                    {
                                        return txt_2.ContainsKey(percentCc) ? txt_2[percentCc] : string.Empty;
                                    }
                                    else if (pin == Quaneno.Bin.Core.Options.PinType.P1 ||
                                            pin == Quaneno.Bin.Core.Options.PinType.P2 ||
                                            pin == Quaneno.Bin.Core.Options.PinType.P3)
                                    {
                                        return txt_2.ContainsKey(percentCc) ? txt_2[percentCc] : string.Empty;
                                    }
                                    else
                                    {
                                        return txt_1.ContainsKey(percentCc) ? txt_1[percentCc] : string.Empty;
                                    }
                                }
                        }
                        // Any other current type leaves the switch and yields empty text, as does
                        // any other connection type.
                        break;
                }
                return string.Empty;
            }
        }
    }
}
