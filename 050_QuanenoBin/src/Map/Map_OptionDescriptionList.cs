/*
 * Supplies display text for option values per chip series. When no text is defined, it falls back
 * to the value's enum description or ToString. Map_OptionDescriptionList binds each ChipSeries to
 * one AbstractOptionDescription, a two-level table from OptionItem to option value to text that is
 * filled in subclass constructors. Some subclasses derive from others and replace single tables.
 * Both GetText levels apply an optional composite format to whichever text they settle on.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Util;

namespace Quaneno.Bin.Map
{
    #region OptionDescription
    /// <summary>
    /// Built once in the constructor; series never assigned here take the fallback path in GetText.
    /// Many series share one description instance, so a change made through one key shows up under
    /// every key bound to it.
    /// </summary>
    internal class Map_OptionDescriptionList : Dictionary<ChipSeries, AbstractOptionDescription>
    {
        internal Map_OptionDescriptionList()
        {
            //-----------//
            // (0x1xxx)
            //-----------//
            base[ChipSeries.NY1A] = base[ChipSeries.NY1AP] = new Map_NY1AA_OptionDescription();
            base[ChipSeries.NY1B] = base[ChipSeries.NY1BP] = new Map_NY1BA_OptionDescription();
            //-----------//
            // (0x2xxx)
            //-----------//
            base[ChipSeries.NY2C] = new Map_NY2CA_OptionDescription();
            //-----------//
            // (0x3xxx)
            //-----------//
            base[ChipSeries.NY3B] = new Map_NY3BA_OptionDescription();
            base[ChipSeries.NY3D] = new Map_NY3DA_OptionDescription();
            // Table class names do not follow series names: NY3F, NY3FC and NY3WC all get the
            // NY3CB table, and NY3WC is bound here rather than with NY3W below.
            base[ChipSeries.NY3F] = base[ChipSeries.NY3FC] = base[ChipSeries.NY3WC] = new Map_NY3CB_OptionDescription();
            // NY3PE derives from NY3PD, which derives from NY3DB. So NY3P and NY3PC see the NY3DB
            // pin and toggle tables, the NY3PD one-wire table and the NY3PE feedback table.
            base[ChipSeries.NY3P] = base[ChipSeries.NY3PC] = new Map_NY3PE_OptionDescription();
            base[ChipSeries.NY3I] = base[ChipSeries.NY3IC] = new Map_NY3DB_OptionDescription();
            base[ChipSeries.NY3T] = new Map_NY3PD_OptionDescription();
            base[ChipSeries.NY3M] = base[ChipSeries.NY3MC] = new Map_NY3MA_OptionDescription();
            base[ChipSeries.NY3W] = base[ChipSeries.NY3WP] = new Map_NY3WA_OptionDescription();
            base[ChipSeries.NY3S] = new Map_NY3LA_OptionDescription();
            //-----------//
            // (0x4xxx)
            //-----------//
            base[ChipSeries.NY4] = base[ChipSeries.NY4PP] = base[ChipSeries.NY4PC] = base[ChipSeries.NY4PJ] = base[ChipSeries.NY4P] = base[ChipSeries.NY4PE] = base[ChipSeries.NY4PF] = new Map_NY4_OptionDescription();
            //-----------//
            // (0x5xxx)
            //-----------//
            base[ChipSeries.NY5] = base[ChipSeries.NY5P] = base[ChipSeries.NY5PC] = base[ChipSeries.NY5PJ] = base[ChipSeries.NY5PG] = base[ChipSeries.NY5PH] = base[ChipSeries.NY5PP] = base[ChipSeries.NY5PN] = base[ChipSeries.NY5PK] = base[ChipSeries.NY5PM] = base[ChipSeries.NY5PO] = base[ChipSeries.NY5PD] = new Map_NY5_OptionDescription();
            base[ChipSeries.NY5PE] = base[ChipSeries.NY5PT] = base[ChipSeries.NY5PF] = new Map_IxbeZo_OptionDescription();
            //-----------//
            // (0x8xxx)
            //-----------//
            base[ChipSeries.NY8] = base[ChipSeries.NY8P] = base[ChipSeries.NY8PP] = new Map_NY8_OptionDescription();
            // Reads back the instance stored for NY8, so this line must stay after that assignment
            // or the indexer throws KeyNotFoundException; six series then share one table.
            base[ChipSeries.NY8B] = base[ChipSeries.NY8T] = base[ChipSeries.TELTENIX] = base[ChipSeries.NY8];
            //-----------//
            // (0x9xxx)
            //-----------//
            base[ChipSeries.NY9U] = new Map_NY9U_OptionDescription();
            // NY9UP02A describes PinIOMode only for IrTx, so on this series InOut falls back to
            // its enum description even though NY9U shows it as BiDirect.
            base[ChipSeries.NY9UP02A] = new Map_NY9UP02A_OptionDescription();
            base[ChipSeries.NY9TS02A] = new Map_NY9TS02A_OptionDescription();
            //-----------//
            // (0xAxxx)
            //-----------//
            base[ChipSeries.NX1EF] = new Map_NX1EF_OptionDescription();
        }

        /// <summary>
        /// Delegates to the series' table when one exists; otherwise it renders the value directly.
        /// For example, on an unlisted series with format "Mode: {0}", a plain int 5 gives "Mode:
        /// 5".
        /// </summary>
        internal string GetText<T>(ChipSeries chipSerie, OptionItem optionItem, T value, string format = null)
        {
            // Casting the boxed generic value with as yields null for anything that is not an
            // enum, such as numbers and strings, and that selects the ToString path.
            var finalValue = value as Enum;
            if (!this.ContainsKey(chipSerie))
            {
                // The outer test picks bare or formatted text, and the inner tests pick enum
                // description or ToString. The result matches the fallback in
                // AbstractOptionDescription.GetText.
                return string.IsNullOrEmpty(format) ? finalValue == null ? value.ToString() : finalValue.GetDescription() : finalValue == null ? string.Format(format, value) : string.Format(format, finalValue.GetDescription());
            }
            return this[chipSerie].GetText(optionItem, value, format);
        }
    }
    #endregion

    #region AbstractOptionDescription
    /// <summary>
    /// The inner key is the option value boxed as object. Lookups use the boxed value's Equals, so
    /// a key matches only the same enum type and member, not its underlying number.
    /// </summary>
    internal abstract class AbstractOptionDescription : Dictionary<OptionItem, Dictionary<object, string>>
    {
        protected AbstractOptionDescription() { }

        /// <summary>
        /// Traced on the NY3DB table: the PinType item with PinType.OKY2 and format "[{0}]" gives
        /// "[OKY2/O4]". PinType.IO1 is not listed there, so it falls back to its enum description.
        /// </summary>
        internal string GetText<T>(OptionItem optionItem, T value, string format = null)
        {
            var finalValue = value as Enum;
            // The item is checked first, and short-circuit evaluation keeps this[optionItem] from
            // running, and throwing, on a missing table.
            if (!this.ContainsKey(optionItem) || !this[optionItem].ContainsKey(value))
            {
                return finalValue == null ? string.IsNullOrEmpty(format) ? value.ToString() : string.Format(format, value) : string.IsNullOrEmpty(format) ? finalValue.GetDescription() : string.Format(format, finalValue.GetDescription());
            }
            return string.IsNullOrEmpty(format) ? this[optionItem][value] : string.Format(format, this[optionItem][value]);
        }
    }
    #endregion

    internal class Map_NY1AA_OptionDescription : AbstractOptionDescription
    {
        internal Map_NY1AA_OptionDescription()
        {
            base[OptionItem.PinType] = new Dictionary<object, string>
            {
                { PinType.OKY1, "TG" },
                { PinType.IO1, "O1" },
                { PinType.IO2, "O2" },
            };
        }
    }

    internal class Map_NY1BA_OptionDescription : AbstractOptionDescription
    {
        internal Map_NY1BA_OptionDescription()
        {
            base[OptionItem.PinType] = new Dictionary<object, string>
            {
                { PinType.IO4, "O4" },
                { PinType.IO5, "O5" },
                { PinType.IO6, "O6" },
            };
        }
    }

    internal class Map_NY2CA_OptionDescription : AbstractOptionDescription
    {
        internal Map_NY2CA_OptionDescription()
        {
            base[OptionItem.PinType] = new Dictionary<object, string>
            {
                { PinType.OKY1, "OKY1"},
                { PinType.OKY2, "OKY2/O5"},
            };
            // InternalFeedbackKey and ToggleOnOff1Key are keyed by pin, so lookups for these items
            // must pass a PinType value.
            base[OptionItem.InternalFeedbackKey] = new Dictionary<object, string>
            {
                { PinType.OKY1, "OKY1"},
            };
            base[OptionItem.ToggleOnOff1Key] = new Dictionary<object, string>
            {
                { PinType.OKY1, "OKY1"},
            };
        }
    }

    internal class Map_NY3BA_OptionDescription : AbstractOptionDescription
    {
        internal Map_NY3BA_OptionDescription()
        {
            base[OptionItem.PinType] = new Dictionary<object, string>
            {
                { PinType.OKY1, "TG" },
            };
        }
    }

    internal class Map_NY3CB_OptionDescription : AbstractOptionDescription
    {
        internal Map_NY3CB_OptionDescription()
        {
            base[OptionItem.PinType] = new Dictionary<object, string>
            {
                { PinType.OKY1, "OKY/O3" },
            };
        }
    }

    internal class Map_NY3DA_OptionDescription : AbstractOptionDescription
    {
        internal Map_NY3DA_OptionDescription()
        {
            base[OptionItem.PinType] = new Dictionary<object, string>
            {
                { PinType.OKY1, "OKY1" },
                { PinType.OKY2, "OKY2/O4" },
            };
            // Stored under ToggleOnOffKey, a different item from the ToggleOnOff1Key used by
            // NY2CA, so lookups through one item never find the other's entries.
            base[OptionItem.ToggleOnOffKey] = new Dictionary<object, string>
            {
                { PinType.OKY1, "OKY1"},
            };
        }
    }

    internal class Map_NY3DB_OptionDescription : AbstractOptionDescription
    {
        internal Map_NY3DB_OptionDescription()
        {
            // NY3I and NY3IC use this table directly, and the NY3PD and NY3PE subclasses start
            // from it.
            base[OptionItem.PinType] = new Dictionary<object, string>
            {
                { PinType.OKY1, "OKY1/O5" },
                { PinType.OKY2, "OKY2/O4" },
            };
            base[OptionItem.ToggleOnOffKey] = new Dictionary<object, string>
            {
                { PinType.OKY1, "OKY1"},
            };
            base[OptionItem.OneWireKey] = new Dictionary<object, string>
            {
                { PinType.OKY1, "OKY1" },
            };
        }
    }

    /// <summary>
    /// The base constructor runs first, so this constructor starts from the NY3DB tables and then
    /// overrides or adds items.
    /// </summary>
    internal class Map_NY3PD_OptionDescription : Map_NY3DB_OptionDescription
    {
        internal Map_NY3PD_OptionDescription()
        {
            // Assigning through the indexer replaces the inherited OneWireKey table as a whole,
            // adding the OKY2 entry, where Add would throw on the existing key.
            base[OptionItem.OneWireKey] = new Dictionary<object, string>
            {
                { PinType.OKY1, "OKY1" },
                { PinType.OKY2, "OKY1+OKY2" }
            };
            base[OptionItem.InternalFeedback] = new Dictionary<object, string>
            {
                { InternalFeedbackType.IO2_To_OKY1, "IO2 Internal Feedback To OKY1" }
            };
        }
    }

    internal class Map_NY3PE_OptionDescription : Map_NY3PD_OptionDescription
    {
        internal Map_NY3PE_OptionDescription()
        {
            // Replaces the NY3PD feedback table with one that also lists OKY1_To_OKY1; every other
            // table is inherited unchanged.
            base[OptionItem.InternalFeedback] = new Dictionary<object, string>
            {
                { InternalFeedbackType.IO2_To_OKY1, "IO2 Internal Feedback To OKY1" },
                { InternalFeedbackType.OKY1_To_OKY1, "OKY1 Internal Feedback To OKY1" }
            };
        }
    }

    internal class Map_NY3LA_OptionDescription : AbstractOptionDescription
    {
        internal Map_NY3LA_OptionDescription()
        {
            base[OptionItem.PinType] = new Dictionary<object, string>
            {
                { PinType.OKY1, "OKY/O5"},
                { PinType.IO1, "O1" },
                { PinType.IO2, "O2" },
            };
            base[OptionItem.PinQioOutputType] = new Dictionary<object, string>
            {
                { QioOutputType.BH, "S_BH" },
                { QioOutputType.BL, "S_BL" }
            };
        }
    }

    internal class Map_NY3MA_OptionDescription : AbstractOptionDescription
    {
        internal Map_NY3MA_OptionDescription()
        {
            base[OptionItem.PinType] = new Dictionary<object, string>
            {
                { PinType.OKY1, "OKY/O5" },
                { PinType.OKY2, "OUT4" },
                { PinType.IO3, "OUT3" },
            };
        }
    }

    internal class Map_NY3WA_OptionDescription : AbstractOptionDescription
    {
        internal Map_NY3WA_OptionDescription()
        {
            base[OptionItem.PinType] = new Dictionary<object, string>
            {
                { PinType.OKY1, "OKY/O3" },
            };
        }
    }

    internal class Map_NY4_OptionDescription : AbstractOptionDescription
    {
        internal Map_NY4_OptionDescription()
        {
            // Describes only PinIOMode; NY4 and its six variants get fallback text for every other
            // item.
            base[OptionItem.PinIOMode] = new Dictionary<object, string>
            {
                { PinIoModeType.Output, "IR" },
                { PinIoModeType.Input, "Reset"}
            };
        }
    }

    internal class Map_NY5_OptionDescription : AbstractOptionDescription
    {
        internal Map_NY5_OptionDescription()
        {
            // Listed under OutputCurrent, while NY9U lists the same SinkCurrentType.Large under
            // SinkCurrent. A lookup through the other item falls back.
            base[OptionItem.OutputCurrent] = new Dictionary<object, string>
            {
                { SinkCurrentType.Large, "Large Sink" }
            };
        }
    }

    internal class Map_NY9U_OptionDescription : AbstractOptionDescription
    {
        internal Map_NY9U_OptionDescription()
        {
            base[OptionItem.SinkCurrent] = new Dictionary<object, string>
            {
                { SinkCurrentType.Large, "Large Sink" }
            };
            base[OptionItem.PinIOMode] = new Dictionary<object, string>
            {
                { PinIoModeType.InOut, "BiDirect" }
            };
        }
    }

    internal class Map_NY9UP02A_OptionDescription : AbstractOptionDescription
    {
        internal Map_NY9UP02A_OptionDescription()
        {
            base[OptionItem.SectionName] = new Dictionary<object, string>
            {
                { IRSelectedCode.NEC6122_0, "NEC6122" },
                { IRSelectedCode.LC7461, "LC7461" },
                { IRSelectedCode.TC9028, "TC9028" },
                { IRSelectedCode.M50560P, "M50560P" },
                { IRSelectedCode.SAA3010, "SAA3010" },
                { IRSelectedCode.LX0773, "LX0773" }
            };
            base[OptionItem.Debounce] = new Dictionary<object, string>
            {
                { TimeType.SU0, "0ms" }
            };
            base[OptionItem.IrFrequency] = new Dictionary<object, string>
            {
                { IrFrequencyType.K5000, "50 KHz"},
                { IrFrequencyType.K4000, "40 KHz" }
            };
            base[OptionItem.PinIOMode] = new Dictionary<object, string>
            {
                { PinIoModeType.IrTx, "IR TX Indicated" }
            };
        }
    }

    internal class Map_NY9TS02A_OptionDescription : AbstractOptionDescription
    {
        internal Map_NY9TS02A_OptionDescription()
        {
            base[OptionItem.OutputLevel] = new Dictionary<object, string>
            {
                { PinOutputType.Busy_HighActive, "Busy_High" },
                { PinOutputType.Busy_LowActive, "Busy_Low" },
            };
        }
    }
}
