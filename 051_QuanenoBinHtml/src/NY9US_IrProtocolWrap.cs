/*
 * Gives typed access to the IR protocol options held in an IRProtocolSection. Each property asks
 * the section for one OptionItem every time it is read. Frame and IrFrequency are wrapped in
 * Result so they can be read as value, text or raw number. The others return the option's Value,
 * or for Name its Text, directly.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using System.Collections.Generic;



namespace Quaneno.Bin.Html
{
    internal class NY9US_IrProtocolWrap
    {
        private IRProtocolSection target;

        public NY9US_IrProtocolWrap(IRProtocolSection target)
        {
            this.target = target;
        }

        public ushort[] CustomCode
        {
            get
            {
                return target.GetOption<ushort[]>(OptionItem.IR_CUSTOM_CODE)!.Value;
            }
        }

        public Result<int> Frame
        {
            get
            {
                // The Result handles a null option itself, reporting the default value, empty text
                // and 0.
                return new Result<int>(target.GetOption<int>(OptionItem.IR_FRAME)!);
            }
        }

        public Result<IrFrequencyType> IrFrequency
        {
            get
            {
                return new Result<IrFrequencyType>(target.GetOption<IrFrequencyType>(OptionItem.IR_FREQ)!);
            }
        }

        public bool IsModified
        {
            get
            {
                return target.GetOption<bool>(OptionItem.IR_PROTOCOL_MODIFIED)!.Value;
            }
        }

        public byte[] KeyDataCode
        {
            get
            {
                return target.GetOption<byte[]>(OptionItem.IR_KEYDATA_CODE)!.Value;
            }
        }

        public Dictionary<byte, ushort> ModifyCustomCode
        {
            get
            {
                return target.GetOption<Dictionary<byte, ushort>>(OptionItem.MODIFY_IR_CUSTOM_CODE)!.Value;
            }
        }

        public Dictionary<byte, byte> ModifyKeyDataCode
        {
            get
            {
                return target.GetOption<Dictionary<byte, byte>>(OptionItem.MODIFY_IR_KEYDATA_CODE)!.Value;
            }
        }

        public string Name
        {
            get
            {
                return target.GetOption<IRSelectedCode>(OptionItem.IR_SELECTED_CODE)!.Text;
            }
        }
    }
}
