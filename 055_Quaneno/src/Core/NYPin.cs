using System.Xml.Serialization;

namespace Quaneno.Core
{
    /// <summary>
    /// This family's pins have no pull type or on/off switch, so ResetPinOptions is empty.
    /// </summary>
    public class NY8F9MicronPin : MicronPin
    {
        internal NY8F9MicronPin(MicronPort port = MicronPort.UNKNOWN, int feet = 0) : base(port, feet)
        {
        }

        /// <summary>
        /// 初始化PIN控制设置
        /// </summary>
        public void ResetPinOptions()
        {
        }
    }

    public class TELTENIXMicronPin : MicronPin
    {
        internal TELTENIXMicronPin(MicronPort port = MicronPort.UNKNOWN, int feet = 0) : base(port, feet)
        {
        }

        /// <summary>
        ///Initialize the control settings of pin
        /// </summary>
        public void ResetPinOptions()
        {
            // Not called by the constructor; until it runs, InputType and PinEnable hold their
            // enums' zero values.
            InputType = MicronPinInputType.PULL_DOWN_STRONG;
            PinEnable = OptionSwitch.ENABLE;
        }

        /// <summary>
        /// Specifies the pin INPUT type of the test 該HEAD PIN 內部的 Pull-up/Pull-down type配置
        /// </summary>
        public MicronPinInputType InputType { get; set; }

        /// <summary>
        /// pin enable/disable 是該HEAD PIN的ON/OFF控制
        /// </summary>
        public OptionSwitch PinEnable { get; set; }
    }
}
