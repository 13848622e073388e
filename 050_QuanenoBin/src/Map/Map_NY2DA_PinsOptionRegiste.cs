/*
 * Holds option tables for single pins, keyed by PinType. Only IO1 gets an entry, built from the
 * nested class. Because this is a Dictionary, its indexer throws KeyNotFoundException for any
 * other pin, and TryGetValue returns false. The nested class fills its entries the same way as
 * Map_NY2DA_OptionRegister: an enum-typed first argument, a code-to-enum dictionary, and either
 * one integer triple or several IntRegister triples. Its first numbers 8453, 8454, 8455, 8457 and
 * 8477 also appear in that map.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// All lookup and enumeration come from the inherited Dictionary. In this file, entries are
    /// added only by the constructor.
    /// </summary>
    internal class Map_NY2DA_PinsOptionRegiste : Dictionary<PinType, BaseOptionRegister>
    {
        internal Map_NY2DA_PinsOptionRegiste()
        {
            this[PinType.IO1] = new Map_NY2DA_IO1_OptionRegister();
        }

        internal class Map_NY2DA_IO1_OptionRegister : BaseOptionRegister
        {
            internal Map_NY2DA_IO1_OptionRegister()
            {
                // 0 gives Output and 1 gives Input. This entry sits at 8448 with second number 5,
                // next to the input type at 6.
                this[OptionItem.PinIOMode] = new Register<PinIoModeType>(PinIoModeType.Input,
                    new Dictionary<int, PinIoModeType>()
                    {
                        { 0, PinIoModeType.Output },
                        { 1, PinIoModeType.Input },
                    },
                    8448, 5, 1);

                // Its third number is 2, where the single-triple entries here use 1. It lists four
                // codes, 0 to 3, while those entries list only 0 and 1.
                this[OptionItem.PinInputType] = new Register<PinInputType>(PinInputType.CDS_M15,
                    new Dictionary<int, PinInputType>()
                    {
                        { 0, PinInputType.CDS },
                        { 1, PinInputType.CDS_M15 },
                        { 2, PinInputType.Floating },
                        { 3, PinInputType.M15 },
                    },
                    8448, 6, 2);

                // EL, UH, RI and Debounce all share first number 8450, with second numbers 0, 1, 2
                // and 7.
                this[OptionItem.EL] = new Register<PinTriggerMode1>(PinTriggerMode1.Level,
                    new Dictionary<int, PinTriggerMode1>()
                    {
                        { 0, PinTriggerMode1.Level },
                        { 1, PinTriggerMode1.Edge },
                    },
                    8450, 0, 1);

                this[OptionItem.UH] = new Register<PinTriggerMode2>(PinTriggerMode2.Unhold,
                    new Dictionary<int, PinTriggerMode2>()
                    {
                        { 0, PinTriggerMode2.Unhold },
                        { 1, PinTriggerMode2.Hold },
                    },
                    8450, 1, 1);

                this[OptionItem.RI] = new Register<PinTriggerMode3>(PinTriggerMode3.Retrigger,
                    new Dictionary<int, PinTriggerMode3>()
                    {
                        { 0, PinTriggerMode3.Retrigger },
                        { 1, PinTriggerMode3.Irretrigger },
                    },
                    8450, 2, 1);

                this[OptionItem.Debounce] = new Register<DebounceType>(DebounceType.Long,
                    new Dictionary<int, DebounceType>()
                    {
                        { 0, DebounceType.Long },
                        { 1, DebounceType.Short },
                    },
                    8450, 7, 1);

                // Codes 0 and 1 both give Constant_Sink. The pair 8453/4 and 8477/6 uses second
                // numbers that the two tone patch entries leave free.
                this[OptionItem.Connect] = new MultiRegister<ConnectType>(ConnectType.Drive,
                    new Dictionary<int, ConnectType>()
                    {
                        { 0, ConnectType.Constant_Sink },
                        { 1, ConnectType.Constant_Sink },
                        { 2, ConnectType.Sink },
                        { 3, ConnectType.Drive },
                    },
                    new IntRegister[]
                    {
                        new IntRegister(8453, 4, 1),
                        new IntRegister(8477, 6, 1),
                    });

                // In each LED group, the four codes differ only in their two lowest binary digits.
                // For example, 8 to 11 (1000 to 1011) all give LED_Flash_40, so those digits do
                // not change the LED result. The groups start at 4, 8, 16, 32, 64 and 128. Busy
                // and Stop each have one code, 1 and 2.
                this[OptionItem.PinOutputType] = new MultiRegister<PinOutputType>(PinOutputType.Busy_LowActive,
                    new Dictionary<int, PinOutputType>()
                    {
                        //Busy
                        { 1, PinOutputType.Busy_HighActive },

                        //Stop
                        { 2, PinOutputType.Stop_HighPulse },

                        //LED
                        { 4, PinOutputType.LED_Flash_20 },
                        { 5, PinOutputType.LED_Flash_20 },
                        { 6, PinOutputType.LED_Flash_20 },
                        { 7, PinOutputType.LED_Flash_20 },
                        { 8, PinOutputType.LED_Flash_40 },
                        { 9, PinOutputType.LED_Flash_40 },
                        { 10, PinOutputType.LED_Flash_40 },
                        { 11, PinOutputType.LED_Flash_40 },
                        { 16, PinOutputType.LED_Flash_80 },
                        { 17, PinOutputType.LED_Flash_80 },
                        { 18, PinOutputType.LED_Flash_80 },
                        { 19, PinOutputType.LED_Flash_80 },
                        { 32, PinOutputType.LED_Flash_160 },
                        { 33, PinOutputType.LED_Flash_160 },
                        { 34, PinOutputType.LED_Flash_160 },
                        { 35, PinOutputType.LED_Flash_160 },
                        { 64, PinOutputType.LED_Dynamic_12 },
                        { 65, PinOutputType.LED_Dynamic_12 },
                        { 66, PinOutputType.LED_Dynamic_12 },
                        { 67, PinOutputType.LED_Dynamic_12 },
                        { 128, PinOutputType.LED_Dynamic_34 },
                        { 129, PinOutputType.LED_Dynamic_34 },
                        { 130, PinOutputType.LED_Dynamic_34 },
                        { 131, PinOutputType.LED_Dynamic_34 },
                    },
                    new IntRegister[]
                    {
                        new IntRegister(8454, 2, 1),
                        new IntRegister(8454, 4, 1),
                        new IntRegister(8454, 6, 2),
                        new IntRegister(8455, 0, 4),
                    });

                // Shares its first two IntRegister triples with PinOutputType and replaces the
                // other two with 8457, 4, 2. For Stop, the digit worth 8 sets the pulse: 2 and 6
                // give HighPulse, 10 and 14 give LowPulse. For Busy, the digit worth 4 sets the
                // level: 1 and 9 give HighActive, 5 and 13 give LowActive.
                this[OptionItem.OutputInitial] = new MultiRegister<PinOutputType>(PinOutputType.Busy_LowActive,
                    new Dictionary<int, PinOutputType>()
                    {
                        //Busy
                        { 1, PinOutputType.Busy_HighActive },
                        { 9, PinOutputType.Busy_HighActive },
                        { 5, PinOutputType.Busy_LowActive },
                        { 13, PinOutputType.Busy_LowActive },

                        //Stop
                        { 2, PinOutputType.Stop_HighPulse },
                        { 6, PinOutputType.Stop_HighPulse },
                        { 10, PinOutputType.Stop_LowPulse },
                        { 14, PinOutputType.Stop_LowPulse },

                    },
                    new IntRegister[]
                    {
                        new IntRegister(8454, 2, 1),
                        new IntRegister(8454, 4, 1),
                        new IntRegister(8457, 4, 2),
                    });
            }
        }
    }
}
