/*
 * Turns Alpha configuration entries into display text. GetValueString renders a stored value and
 * GetTitleString renders the label for a config type, and both can depend on the chip body. Text
 * comes from enum descriptions read through IConstant helpers. For oscillator and reset entries,
 * the description is a format template whose placeholders are filled with pin names chosen by body
 * group. Null data, unlisted types and unlisted bodies all give an empty string.
 */
using System;
using Quaneno.Tools;
namespace Quaneno.BelnoRen.Core.Alpha
{
    internal class Constant : IConstant
    {
        internal static string GetValueString(object data, ConfigTypes type, IcBodyTypes icBodyType)
        {
            if (data == null)
            {
                return string.Empty;
            }
            switch (type)
            {
                case ConfigTypes.IcBody:
                    // For IcBody the text comes from the icBodyType argument, not from data; data
                    // only has to be non-null to get here.
                    return IConstant.ToFirstString(icBodyType);
                case ConfigTypes.Client:
                case ConfigTypes.CompilerTool:
                case ConfigTypes.AsmTool:
                    // These entries hold strings and are returned unchanged; any other value type
                    // makes the cast throw InvalidCastException.
                    return (string)data;
                case ConfigTypes.Osc:
                    switch (icBodyType)
                    {
                        case IcBodyTypes.AM8EB150X:
                        case IcBodyTypes.AM8EB151X:
                        case IcBodyTypes.AM8EB153X:
                            // The body-specific description is a format template: {0} is filled
                            // with PB5 and {1} with PB4 for this body group.
                            return string.Format(IConstant.GetFirstDescription((Enum)data, icBodyType), "PB5", "PB4");

                        case IcBodyTypes.AM8EC704X:
                        case IcBodyTypes.AM8EC711X:
                        case IcBodyTypes.AM8EB156X:
                        case IcBodyTypes.AM8EB157X:
                            // The same template gets PA6 and PA7 for this second body group; any
                            // other body yields an empty string.
                            return string.Format(IConstant.GetFirstDescription((Enum)data, icBodyType), "PA6", "PA7");
                        default:
                            return string.Empty;
                    }
                case ConfigTypes.SystemOsc:
                    // SystemOsc uses the body-independent description and always fills PA6 and
                    // PA7.
                    return string.Format(IConstant.ToFirstString((Enum)data), "PA6", "PA7");
                case ConfigTypes.ClockSource:
                case ConfigTypes.IrcExtr:
                case ConfigTypes.WDTAndWDTEvent:
                case ConfigTypes.InstructionClock:
                case ConfigTypes.LVRVoltage:
                case ConfigTypes.Reset:
                case ConfigTypes.Protect:
                case ConfigTypes.Voltage:
                    // These types must hold an Enum value, since data is cast to Enum before its
                    // description is read.
                    return IConstant.ToFirstString((Enum)data);
                default:
                    return string.Empty;
            }
        }

        internal static string GetTitleString(ConfigTypes type, IcBodyTypes icBodyType)
        {
            switch (type)
            {
                case ConfigTypes.IcBody:
                case ConfigTypes.Client:
                case ConfigTypes.CompilerTool:
                case ConfigTypes.AsmTool:
                case ConfigTypes.ClockSource:
                case ConfigTypes.Osc:
                case ConfigTypes.SystemOsc:
                case ConfigTypes.IrcExtr:
                case ConfigTypes.WDTAndWDTEvent:
                case ConfigTypes.InstructionClock:
                case ConfigTypes.LVRVoltage:
                case ConfigTypes.Protect:
                case ConfigTypes.Voltage:
                    return IConstant.GetFirstDescription(type, icBodyType);
                case ConfigTypes.Reset:
                    switch (icBodyType)
                    {
                        case IcBodyTypes.AM8EC704X:
                        case IcBodyTypes.AM8EC711X:
                        case IcBodyTypes.AM8EB156X:
                        case IcBodyTypes.AM8EB157X:
                            // The Reset title is a one-placeholder template, filled with PA5 for
                            // this group and PB3 for the next one; other bodies get no title.
                            return string.Format(IConstant.GetFirstDescription(type, icBodyType), "PA5");
                        case IcBodyTypes.AM8EB150X:
                        case IcBodyTypes.AM8EB151X:
                        case IcBodyTypes.AM8EB153X:
                            return string.Format(IConstant.GetFirstDescription(type, icBodyType), "PB3");
                        default:
                            return string.Empty;
                    }
                default:
                    return string.Empty;
            }
        }       
    }
}
