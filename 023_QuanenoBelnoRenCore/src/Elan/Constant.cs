/*
 * Holds display and parsing helpers for Elan configuration. Values and titles come from
 * NameDisplayAttribute descriptions. Parse maps a text key back to a ConfigTypes member by
 * matching ParsKeyAttribute values, with an optional body filter.
 */
using System;
using System.Linq;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core.Elan
{
    internal class Constant: IConstant
    {
        internal static string GetValueString(object data, ConfigTypes type)
        {
            if (data == null)
            {
                return string.Empty;
            }
            switch (type)
            {
                case ConfigTypes.IcBody:
                case ConfigTypes.Oscillator:
                case ConfigTypes.IRC_Frequency:
                case ConfigTypes.Inst_Clock_Output:
                case ConfigTypes.InstructionClock:
                case ConfigTypes.WDT:
                case ConfigTypes.Reset:
                case ConfigTypes.StartupTime:
                    // Enum-valued types use their NameDisplay description without a body filter;
                    // every other type falls back to ToString.
                    return IConstant.GetFirstDescriptionValue((Enum)data, typeof(NameDisplayAttribute), null);
                default:
                    return data.ToString();
            }
        }

        internal static string GetTitleString(ConfigTypes type, IcBodyTypes icBodyType)
        {
            return IConstant.GetFirstDescriptionValue(type, typeof(NameDisplayAttribute), icBodyType);

        }

        
        /// <summary>
        /// Scans every ConfigTypes member and keeps those whose ParsKey values include one exactly
        /// equal to data, ignoring empty values. The first match, in GetEnumValues order, is
        /// returned. Null or unmatched data gives null.
        /// </summary>
        internal static ConfigTypes? Parse(string data, IcBodyTypes? icBodyType)
        {
            var converts = typeof(ConfigTypes).GetEnumValues().Cast<ConfigTypes>().Where
            (type =>
                IConstant.GetDescriptionValue(type, typeof(ParsKeyAttribute), icBodyType).Any
                    (parse => !string.IsNullOrEmpty(parse) && parse == data)
            ).Select(type =>(Nullable<ConfigTypes>)type);
            // converts is a deferred query, so Any and First each run the scan.
            return converts.Any() ? converts.First() : null;            
        }
    }
}
