/*
 * Reports pins that more than one special usage claims, such as reset and the serial-control pins.
 * Both Apply overloads, for an I/O section setting and for a per-pin setting, share one body. That
 * body groups the reserved (usage, pin) pairs by pin. For every usage in a shared group it adds
 * one error, placed at the option line that set that usage, and it names the other usages that
 * claim the pin.
 */
namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    using System;
    using System.Linq;

    using Quaneno.Core;
    using Quaneno.QCode.Compiler.NY9T.Model;
    using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
    using Quaneno.QCode.Compiler.Util;
    using Quaneno.QCode.Syntax;

    // #I0-SpecialPinConflict
    internal class SpecialPinConflictValidateRule : IIoValidatorRule, IIoPinValidatorRule
    {
        /// <summary>
        /// Needed only to find the option locations that errors are placed at.
        /// </summary>
        private QCodeProgram prog;

        public SpecialPinConflictValidateRule(QCodeProgram prog)
        {
            this.prog = prog;
        }

        public void Apply(NY9TIoSetting setting, IErrorCollect ec)
        {
            this.applyBody(setting, ec);
        }

        public void Apply(NY9TIoPinSetting setting, IErrorCollect ec)
        {
            this.applyBody(setting, ec);
        }

        private void applyBody(INY9TIoInfo setting, IErrorCollect ec)
        {
            // Item1 is the special usage and Item2 the pin, so each group lists every usage that
            // reserves one pin.
            var pinMappings = setting.ReservedPins
                .GroupBy(kvp => kvp.Item2);
            foreach (var reservePin in pinMappings)
            {
                var pinName = reservePin.Key;
                // A pin reserved by only one usage is not a conflict.
                if (reservePin.Count() <= 1)
                {
                    continue;
                }

                foreach (var kvp in reservePin)
                {
                    var location = this.getPinLocation(kvp.Item1);
                    // Example: if RESET and SC_PIN1 both reserve one pin, two errors are added.
                    // The one at the reset option lists SC_PIN1's text, and the one at the SC_PIN1
                    // option lists RESET's text. With three usages, each error lists the other two
                    // joined by " / ".
                    string otherReservedWords = string.Join(" / ", reservePin.Where(g => g.Item1 != kvp.Item1).Select(g => g.Item1.GetText()));
                    ec.Add(location,
                        QCodeErrorId.SpecialUsageConflict,
                        new object[] { pinName.ToString(), otherReservedWords });
                }
            }
        }

        /// <summary>
        /// Maps a special usage to the option line that assigned it. Usages not handled here give
        /// NO_LOCATION.
        /// </summary>
        private ITextLocation getPinLocation(SpecialUsage usage)
        {
            if (usage == NY9TSpecialUsage.RESET)
            {
                // Reset is placed at the reset type option when it is given, and otherwise at the
                // reset body option.
                if (this.prog.Option.IsOptionSet(OptionId.RESET_TYPE))
                {
                    return this.prog.Option.Locations[OptionId.RESET_TYPE];
                }
                else
                {
                    return this.prog.Option.Locations[OptionId.RESET_BODY];
                }
            }
            else if (usage == NY9TSpecialUsage.SC_IR_DATA)
            {
                return this.prog.Option.Locations[OptionId.SC_IR_DATA];
            }
            else if (usage == NY9TSpecialUsage.SC_SPI_DATA)
            {
                return this.prog.Option.Locations[OptionId.SC_SPI_DATA];
            }
            else if (usage == NY9TSpecialUsage.SC_SPI_CLOCK)
            {
                return this.prog.Option.Locations[OptionId.SC_SPI_CLOCK];
            }
            else if (usage == NY9TSpecialUsage.SC_NY3_DATA)
            {
                return this.prog.Option.Locations[OptionId.SC_NY3_DATA];
            }
            else if (usage == NY9TSpecialUsage.SC_NY3_RESET)
            {
                return this.prog.Option.Locations[OptionId.SC_NY3_RESET];
            }
            else if (usage == NY9TSpecialUsage.SC_PIN1)
            {
                return this.prog.Option.Locations[OptionId.SC_PIN1];
            }
            else if (usage == NY9TSpecialUsage.SC_PIN2)
            {
                return this.prog.Option.Locations[OptionId.SC_PIN2];
            }
            else if (usage == NY9TSpecialUsage.SC_PIN3)
            {
                return this.prog.Option.Locations[OptionId.SC_PIN3];
            }

            return Location.NO_LOCATION;
        }
    }
}
