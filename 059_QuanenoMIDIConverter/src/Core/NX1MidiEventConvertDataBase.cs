/*
 * Base type for NX1 chip event objects. Each object holds its conversion type and a start time,
 * and subclasses write themselves to chip data through ConvertToChip, which the SPI path reuses. A
 * nested formatter wraps a fixed-layout event record that is turned into bytes.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Utils;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Quaneno.MIDIConverter.Core
{
    internal abstract class NX1MidiEventConvertDataBase : AbstractMidiEventConvertDataBase<NX1QMidiConfig>
    {
        private readonly int _eventStartTime;
        #region プロパティ
        protected override ChipFamily ChipFamily { get; } = ChipFamily.NX1;
        /// <summary>
        /// Only the low 20 bits are exposed, so 0x123456 becomes 0x23456 and -1 becomes 0xFFFFF.
        /// </summary>
        internal uint EventStartTime { get { return (uint)_eventStartTime & 0xFFFFF; } }
        #endregion

        protected NX1MidiEventConvertDataBase(MidiEventConvertType eventConvertType, int eventStartTime) : base(eventConvertType)
        {
            this._eventStartTime = eventStartTime;
        }
        #region メソッド
        /// <summary>
        /// SPI output is the same as regular chip output unless a subclass overrides this method.
        /// </summary>
        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NX1QMidiConfig config)
        {
            ConvertToChip(writer, instruments, percussions, config);
        }
        public override string ToString()
        {
            return $"[Event Start Time] {EventStartTime} [Type] {MidiEventConvertType}";
        }
        /// <summary>
        /// The channel is returned unchanged.
        /// </summary>
        protected int IcChannelIndex(int channel)
        {
            return channel;
        }
        #endregion
        /// <summary>
        /// NX1向けのデータを出力する型
        /// </summary>
        internal abstract class NX1MidiEventOutputFormatter
        {
            /// <summary>
            /// Sequential layout keeps the fields in declared order: a 4-byte tick count followed
            /// by four single bytes. The marshalled record is therefore 8 bytes with no padding.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            protected struct EventParameter
            {
                /// <summary>
                /// イベント開始時刻
                /// </summary>
                internal uint ticks;
                /// <summary>
                /// イベントコード
                /// </summary>
                internal byte eventCode;
                /// <summary>
                /// チャンネル
                /// </summary>
                internal byte channel;
                /// <summary>
                /// データ1
                /// </summary>
                internal byte data1;
                /// <summary>
                /// データ2
                /// </summary>
                internal byte data2;
            }
            #region パラメータ
            protected EventParameter Event;
            internal UInt32 EventStartTime { get { return Event.ticks; } set { Event.ticks = value; } }
            internal byte EventType { get { return Event.eventCode; } set { Event.eventCode = value; } }
            internal byte Channel { get { return Event.channel; } set { Event.channel = value; } }
            #endregion
            protected NX1MidiEventOutputFormatter()
            {
                this.Event = new EventParameter();
            }
            /// <summary>
            /// 生成した情報をバイナリで取得する
            /// </summary>
            /// <returns>パラメータの２進数表現</returns>
            internal byte[] ToArray()
            {
                // data1 and data2 have no accessors here, so subclasses set them directly through
                // the protected Event field before calling this.
                return Struct.ToByteArray(this.Event);
            }
        }
    }
}
