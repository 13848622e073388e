using System;

namespace Quaneno.QFan.Converter.NX1
{
    /// <summary>
    /// The values the NX1 Q-Fan firmware reads from the SPI data: switches, directions, the effect
    /// of a step record and the variants of the rotating and flowing effects. Effect codes follow
    /// the action kinds' numbering of the project (static 0 ... delay 5, Vixen frame 6), and the
    /// variants follow the numbering of the effect choices.
    /// </summary>
    static class Nx1FirmwareApi
    {
        /// <summary>
        /// Fills the unused bytes of a record.
        /// </summary>
        public const byte Dummy = 0xFF;
        public const byte Enable = 0x01;
        public const byte Disable = 0x00;

        public const byte Clockwise = 0x00;
        public const byte CounterClockwise = 0x01;

        /// <summary>
        /// The picture id of a step that shows none.
        /// </summary>
        public const int NoPicture = 0xFFFF;

        public const byte EffectStatic = 0x00;
        public const byte EffectTwinkle = 0x01;
        public const byte EffectRotate = 0x02;
        public const byte EffectFlowing = 0x03;
        public const byte EffectCircleStepping = 0x04;
        public const byte EffectDelay = 0x05;
        public const byte EffectVixen = 0x06;

        public const byte RotateEffect_RotateDisappear = 0x00;
        public const byte RotateEffect_RotateAppear = 0x01;
        public const byte RotateEffect_StaticDisappear = 0x02;
        public const byte RotateEffect_StaticAppear = 0x03;
        public const byte RotateEffect_Rotate = 0x04;

        public const byte FlowingEffect_StaticStatic = 0x00;
        public const byte FlowingEffect_RotaryStatic = 0x01;
        public const byte FlowingEffect_StaticRotary = 0x02;
        public const byte FlowingEffect_RotaryRotary = 0x03;
    }
}
