/*
 * Holds one set of NY1 option settings as plain properties: on/off flags, integer indexes and
 * trims, and per-IO option objects. A new instance starts with each flag false and each number 0,
 * apart from the few defaults set inline. All nested option objects are already created, so none
 * is null unless reassigned.
 */
namespace Quaneno.NorriTec.Core
{
    using System.Runtime.CompilerServices;

    public class NY1OptionInfo
    {
        public bool DisCc { get; set; }

        public bool DisHalfFrequence { get; set; }

        /// <summary>
        /// One of four flags that start true, with EnBjt, IsStrongReset and PolPlusLoopOnOff. Code
        /// that expects all flags to start false must allow for these four.
        /// </summary>
        public bool DisLongStop { get; set; } = true;

        public bool DisLowVoltageReset { get; set; }

        public bool EnBjt { get; set; } = true;

        public bool EnIo1Ps2 { get; set; }

        public bool EnLightDimming { get; set; }

        public bool EnOky1StopFun { get; set; }

        public bool EnPopLevelSequential { get; set; }

        public bool EnPopTogglePause { get; set; }

        public bool EnPowerOnLoop { get; set; }

        public bool EnPowerOnForOky1 { get; set; }

        public bool EnPowerOnOkySentence1 { get; set; }

        public bool EnPowerOnPlay { get; set; }

        public bool EnPowerOnRepeat { get; set; }

        public bool EnRegister { get; set; }

        public bool EnableUvlo { get; set; }

        public int CurrentTrim { get; set; }

        public int VddVoltageIndex { get; set; }

        public int ConstantCurrentIndex { get; set; }

        public int VoutTrimIndex { get; set; }

        public bool IsHoldSqClk { get; set; }

        public bool IsPlayPopSentence { get; set; }

        public bool IsStrongReset { get; set; } = true;

        /// <summary>
        /// The only integer with a non-zero default; CurrentTrim and the three index properties
        /// start at 0.
        /// </summary>
        public int LowVoltageReset { get; set; } = 3;

        public bool PolPlusLoopOnOff { get; set; } = true;

        /// <summary>
        /// Io6 through Io15 share the DefaultIo type, while Io3, Io4 and Io5 each have a type of
        /// their own.
        /// </summary>
        public DefaultIo Io15 { get; set; } = new DefaultIo();

        public DefaultIo Io14 { get; set; } = new DefaultIo();

        public DefaultIo Io13 { get; set; } = new DefaultIo();

        public DefaultIo Io12 { get; set; } = new DefaultIo();

        public DefaultIo Io11 { get; set; } = new DefaultIo();

        public DefaultIo Io10 { get; set; } = new DefaultIo();

        public DefaultIo Io9 { get; set; } = new DefaultIo();

        public DefaultIo Io8 { get; set; } = new DefaultIo();

        public DefaultIo Io7 { get; set; } = new DefaultIo();

        public DefaultIo Io6 { get; set; } = new DefaultIo();

        public NY1IO5OptionInfo Io5 { get; set; } = new NY1IO5OptionInfo();

        public NY1IO4OptionInfo Io4 { get; set; } = new NY1IO4OptionInfo();

        public NY1IO3OptionInfo Io3 { get; set; } = new NY1IO3OptionInfo();

        public NY1Oky2OptionInfo Oky2OptionInfo { get; set; } = new NY1Oky2OptionInfo();

        public NY1Oky1OptionInfo Oky1OptionInfo { get; set; } = new NY1Oky1OptionInfo();
    }
}
