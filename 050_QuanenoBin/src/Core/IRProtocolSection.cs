/*
 * Holds one IR protocol section's settings: the protocol, the carrier frequency, a 66-byte key
 * data code table, a 26-entry custom code table and two override dictionaries. These settings are
 * exposed as typed options looked up by OptionItem. TryGetOption rebuilds the whole option table
 * from the current property values on every call, so a read always sees the latest settings
 * without any refresh step. GetOption is the throwing form of the same lookup.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Buffer 前面16bytes
    /// </summary>
    public class IRProtocolSection : IOption
    {
        /// <summary>
        /// ChipSeries
        /// </summary>
        protected ChipSeries ChipSeries { get; }

        /// <summary>
        /// KeyDataCode , 长度 66 
        /// </summary>
        internal byte[] KeyDataCode { get; set; } = new byte[66];

        /// <summary>
        /// CustomCode , 长度 26
        /// </summary>
        internal ushort[] CustomCode { get; set; } = new ushort[26];

        /// <summary>
        /// 建构
        /// </summary>
        internal IRProtocolSection( ChipSeries chipSeries )
        {
            this.ChipSeries = chipSeries;
        }

        /// <summary>
        /// IR Protocol
        /// </summary>
        public IRSelectedCode IRProtocol { get; internal set; }

        /// <summary>
        /// IR Frequency
        /// </summary>
        public IrFrequencyType IrFrequency { get; internal set; } = IrFrequencyType.K3800;

        /// <summary>
        /// 修改Key Data Code
        /// </summary>
        public Dictionary<byte , byte> ModifyKeyDataCode { get; } = new Dictionary<byte , byte>();

        /// <summary>
        /// 修改Custom Code
        /// </summary>
        public Dictionary<byte , ushort> ModifyCustomCode { get; } = new Dictionary<byte , ushort>();

        /// <summary>
        /// 强制泛型方法
        /// </summary>
        public Option<T> GetOption<T>( OptionItem optionItem ) {
            // Throws both when the item is absent and when it exists under a different value type,
            // since TryGetOption returns false in both cases.
            if ( this.TryGetOption<T>(optionItem , out var _option ) ) return _option;
            throw new Exception("Option Item 不存在。");
        }

        /// <summary>
        /// 弱泛型方法
        /// </summary>
        public bool TryGetOption<T>( OptionItem optionItem , out Option<T> result ) {
            result = null;
            // The Custom flag is derived rather than stored: it is true as soon as either override
            // dictionary has at least one entry.
            var _customModify = this.ModifyKeyDataCode.Count != 0 || this.ModifyCustomCode.Count != 0;
            // The third value on each entry is 0 for the fixed items, while Custom and the two
            // Modify items get 1 when they carry overrides and 0 when empty.
            var _option = new OptionList{
                    {OptionItem.SectionName , this.IRProtocol , 0, this.ChipSeries },
                    {OptionItem.IrFrequency , this.IrFrequency, 0 , this.ChipSeries},
                    {OptionItem.KeyDataCode , this.KeyDataCode , 0 },
                    {OptionItem.CustomCode , this.CustomCode , 0 },
                    {OptionItem.Custom , _customModify , _customModify?1:0  }, 
                    {OptionItem.ModifyKeyDataCode , this.ModifyKeyDataCode , this.ModifyKeyDataCode.Count == 0?0:1  },
                    {OptionItem.ModifyCustoCode , this.ModifyCustomCode , this.ModifyCustomCode.Count == 0?0:1 }
                };

            if ( !_option.ContainsKey( optionItem ) ) return false;
            // The "as" cast yields null when T does not match the stored type, e.g. asking for
            // Option<int> on IrFrequency, so a type mismatch returns false instead of throwing.
            result = _option[ optionItem ] as Option<T>;
            return result != null;
        }
    }
}
