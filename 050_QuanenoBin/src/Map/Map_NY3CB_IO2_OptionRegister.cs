/*
 * Maps each NY3CB-IO2 pin option to its bit field, with the same OptionItem keys, enum values and
 * lookup tables as the IO1 map. Only the addresses and bit positions differ. In the shared byte
 * 0xE5, this pin uses the upper bits 4 to 7, where IO1 uses bits 0 to 3. Its output type and QIO
 * bit move to 0xEA, and its trigger and debounce bits move to 0xF0. Its second sink-current bit is
 * bit 6 of 0xE6, next to IO1's bit 5. An edit to a table here must be copied to IO1 if both pins
 * are to stay alike.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// NY3CB-IO2用option定義
    /// </summary>
    class Map_NY3CB_IO2_OptionRegister : BaseOptionRegister
    {
        internal Map_NY3CB_IO2_OptionRegister()
            : base()
        {
            // Bit 6 of 0xE5, four above IO1's bit 2. Raw 0 still means Output.
            this[OptionItem.PinIOMode] = new Register<PinIoModeType>(
                PinIoModeType.Input,
                new Dictionary<int, PinIoModeType>() { 
                    { 0, PinIoModeType.Output },
                    { 1, PinIoModeType.Input } 
                },
                0xE5,  //アドレス
                6,      //bit地ビット位置
                1);     //サイズ

            // The two one-bit pieces are bit 7 of 0xE5 and bit 6 of 0xE6, together spanning 0 to
            // 3. The table names only 1, 2 and 3.
            this[OptionItem.SinkCurrent] = new MultiRegister<SinkCurrentType>(
                SinkCurrentType.Normal,
                new Dictionary<int, SinkCurrentType>() { 
                    { 1, SinkCurrentType.Normal }, 
                    { 2, SinkCurrentType.Constant }, 
                    { 3, SinkCurrentType.Large }
                },
                new[] {
                    new IntRegister(0xE5, 7, 1, null),
                    new IntRegister(0xE6, 6, 1, null)
                });
                
            // Bits 4 and 5 of 0xE5, four above IO1's bits 0 and 1. The two-bit width covers raw
            // values 0 to 3.
            this[OptionItem.PinInputType] = new Register<PinInputType>(
                PinInputType.CDS_M15,
                new Dictionary<int, PinInputType>() { 
                    { 0, PinInputType.Floating }, 
                    { 1, PinInputType.M15 }, 
                    { 2, PinInputType.CDS }, 
                    { 3, PinInputType.CDS_M15 } 
                },
                0xE5,   //アドレス
                4,      //bit地ビット位置
                2);     //サイズ

            // Bits 0 to 4 of 0xEA, where IO1 uses 0xEB. Width 5 is needed for key 16 (binary
            // 10000).
            this[OptionItem.PinOutputType] = new Register<PinOutputType>(
                PinOutputType.Busy_LowActive,
                new Dictionary<int, PinOutputType>() { 
                    { 0,    PinOutputType.LED_SinkSignal_60 }, 
                    { 1,    PinOutputType.LED_SinkSignal_30 }, 
                    { 2,    PinOutputType.LED_SinkSignal_15 }, 
                    { 3,    PinOutputType.LED_DynamicSinkSignal },
                    { 4,    PinOutputType.Busy_LowActive },
                    { 8,    PinOutputType.Busy_HighActive },
                    { 12,   PinOutputType.Stop_HighPulse },
                    { 16,   PinOutputType.Stop_LowPulse }
                },
                0xEA,   //アドレス
                0,      //bit地ビット位置
                5);     //サイズ
            
            // Bits 0 to 3 of 0xF0 hold EL, UH, RI and Debounce, the same layout IO1 uses in 0xEF.
            this[OptionItem.EL] = new Register<PinTriggerMode1>(
                PinTriggerMode1.Edge,
                new Dictionary<int, PinTriggerMode1>() { 
                    { 0, PinTriggerMode1.Level }, 
                    { 1, PinTriggerMode1.Edge } 
                },
                0xF0,   //アドレス
                0,      //bit地ビット位置
                1);     //サイズ
            
            this[OptionItem.UH] = new Register<PinTriggerMode2>(
                PinTriggerMode2.Unhold,
                new Dictionary<int, PinTriggerMode2>() { 
                    { 0, PinTriggerMode2.Unhold }, 
                    { 1, PinTriggerMode2.Hold } 
                },
                0xF0,   //アドレス
                1,      //bit地ビット位置
                1);     //サイズ
            
            this[OptionItem.RI] = new Register<PinTriggerMode3>(
                PinTriggerMode3.Retrigger,
                new Dictionary<int, PinTriggerMode3>() { 
                    { 0, PinTriggerMode3.Retrigger }, 
                    { 1, PinTriggerMode3.Irretrigger } 
                },
                0xF0,   //アドレス
                2,      //bit地ビット位置
                1);     //サイズ

            // Bit 3 of 0xF0; raw 0 maps to Long.
            this[OptionItem.Debounce] = new Register<DebounceType>(
                DebounceType.Long,
                new Dictionary<int, DebounceType>() { 
                    { 0, DebounceType.Long }, 
                    { 1, DebounceType.Short } 
                },
                0xF0,   //アドレス
                3,      //bit地ビット位置
                1);     //サイズ

            // Bit 5 of 0xEA sits directly above this pin's output-type field at bits 0 to 4.
            this[OptionItem.PinQioOutputType] = new Register<QioOutputType>(
                QioOutputType.BL,
                new Dictionary<int, QioOutputType>() { 
                    { 0, QioOutputType.BL }, 
                    { 1, QioOutputType.BH } 
                },
                0xEA,   // アドレス
                5,      // bit位置
                1);     // サイズ
        }
    }
}
