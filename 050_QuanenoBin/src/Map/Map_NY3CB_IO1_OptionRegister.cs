/*
 * Maps each NY3CB-IO1 pin option to its bit field in the device's byte addresses. The constructor
 * fills the base class indexer with one entry per OptionItem. Each entry is a register that pairs
 * a raw field with enum members through a lookup table. Each plain Register takes an enum value,
 * the table, then the address, start bit and width that the inline comments mark. Several options
 * share one byte: 0xE5 holds input type, I/O mode and one sink-current bit; 0xEB holds output type
 * and QIO output type; and 0xEF holds the trigger and debounce bits. The shown ranges do not
 * overlap, so any new field must fit around them.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.Bin.Map
{
    /// <summary>
    /// NY3CB-IO1用option定義
    /// </summary>
    class Map_NY3CB_IO1_OptionRegister : BaseOptionRegister
    {
        internal Map_NY3CB_IO1_OptionRegister()
            : base()
        {
            // Bit 2 of 0xE5 is a one-bit field; raw 0 maps to Output and 1 to Input, so a cleared
            // bit selects output.
            this[OptionItem.PinIOMode] = new Register<PinIoModeType>(
                PinIoModeType.Input,
                new Dictionary<int, PinIoModeType>() { 
                    { 0, PinIoModeType.Output },
                    { 1, PinIoModeType.Input } 
                },
                0xE5,  //アドレス
                2,      //bit地ビット位置
                1);     //サイズ

            // Sink current has no single field: it is split over two one-bit pieces, bit 3 of 0xE5
            // and bit 5 of 0xE6. Together they span a two-bit range of 0 to 3, and the table names
            // only 1, 2 and 3.
            this[OptionItem.SinkCurrent] = new MultiRegister<SinkCurrentType>(
                SinkCurrentType.Normal,
                new Dictionary<int, SinkCurrentType>() { 
                    { 1, SinkCurrentType.Normal }, 
                    { 2, SinkCurrentType.Constant }, 
                    { 3, SinkCurrentType.Large }
                },
                new[] {
                    new IntRegister(0xE5, 3, 1, null),
                    new IntRegister(0xE6, 5, 1, null)
                });
                
            // Bits 0 and 1 of 0xE5 sit just below the I/O mode bit at bit 2. Width 2 gives raw
            // values 0 to 3, and the table names all four.
            this[OptionItem.PinInputType] = new Register<PinInputType>(
                PinInputType.CDS_M15,
                new Dictionary<int, PinInputType>() { 
                    { 0, PinInputType.Floating }, 
                    { 1, PinInputType.M15 }, 
                    { 2, PinInputType.CDS }, 
                    { 3, PinInputType.CDS_M15 } 
                },
                0xE5,   //アドレス
                0,      //bit地ビット位置
                2);     //サイズ

            // Bits 0 through 4 of 0xEB allow raw values 0 to 31. The keys 4, 8, 12 and 16 reach
            // into bits 2 to 4. Shrinking the width below 5 would cut off 16 (binary 10000).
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
                0xEB,   //アドレス
                0,      //bit地ビット位置
                5);     //サイズ
            
            // Bits 0 to 3 of 0xEF hold EL, UH, RI and Debounce in that order, one bit each.
            this[OptionItem.EL] = new Register<PinTriggerMode1>(
                PinTriggerMode1.Edge,
                new Dictionary<int, PinTriggerMode1>() { 
                    { 0, PinTriggerMode1.Level }, 
                    { 1, PinTriggerMode1.Edge } 
                },
                0xEF,   //アドレス
                0,      //bit地ビット位置
                1);     //サイズ
            
            this[OptionItem.UH] = new Register<PinTriggerMode2>(
                PinTriggerMode2.Unhold,
                new Dictionary<int, PinTriggerMode2>() { 
                    { 0, PinTriggerMode2.Unhold }, 
                    { 1, PinTriggerMode2.Hold } 
                },
                0xEF,   //アドレス
                1,      //bit地ビット位置
                1);     //サイズ
            
            this[OptionItem.RI] = new Register<PinTriggerMode3>(
                PinTriggerMode3.Retrigger,
                new Dictionary<int, PinTriggerMode3>() { 
                    { 0, PinTriggerMode3.Retrigger }, 
                    { 1, PinTriggerMode3.Irretrigger } 
                },
                0xEF,   //アドレス
                2,      //bit地ビット位置
                1);     //サイズ

            // Raw 0 maps to Long, so a cleared bit 3 selects the long setting.
            this[OptionItem.Debounce] = new Register<DebounceType>(
                DebounceType.Long,
                new Dictionary<int, DebounceType>() { 
                    { 0, DebounceType.Long }, 
                    { 1, DebounceType.Short } 
                },
                0xEF,   //アドレス
                3,      //bit地ビット位置
                1);     //サイズ

            // Bit 5 of 0xEB sits directly above the five-bit output-type field at bits 0 to 4.
            this[OptionItem.PinQioOutputType] = new Register<QioOutputType>(
                QioOutputType.BL,
                new Dictionary<int, QioOutputType>() { 
                    { 0, QioOutputType.BL }, 
                    { 1, QioOutputType.BH } 
                },
                0xEB,   // アドレス
                5,      // bit位置
                1);     // サイズ
        }
    }
}
