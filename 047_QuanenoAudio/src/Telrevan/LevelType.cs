/*
 * Level types a signal action block can have, each tagged by a ChunkID attribute with a display
 * name, a four-character tag and a one-byte code. The values run without gaps from 0 to 29. The
 * code equals the value for every type except CUBICSPLINE, ANIMATOR, POWER_METER2D and UNKNOWN, so
 * mapping between value and code has to read the attribute rather than cast. The members after
 * Mixed are aliases that reuse those values.
 */
namespace Quaneno.Audio.Telrevan
{
    /// <summary>
    /// レベルタイプ
    /// </summary>
    public enum LevelType : int
    {
        [ChunkID("Level Low", " low", 0x00)]
        LEVEL_LOW = 0,

        [ChunkID("Level High", " hig", 0x01)]
        LEVEL_HIGH = 1,

        /// <summary>
        /// The tag " unk" is shared by eight types, and names such as "Q-Action" or "Q-Color" by
        /// several, so neither tag nor name picks out one type. The byte code differs for every
        /// non-alias type except Mixed, which has no attribute.
        /// </summary>
        [ChunkID("Ascend/Descend", " unk", 0x02)]
        RAMP_LINEAR = 2,

        [ChunkID("Ramp Logarithmic", " unk", 0x03)]
        RAMP_LOG = 3,

        [ChunkID("Ramp Linear", " unk", 0x04)]
        RAMP_LIGHT_BULB = 4,

        [ChunkID("Ramp Customize", " unk", 0x05)]
        RAMP_CUSTOMIZE = 5,

        [ChunkID("Level Control", " con", 0x06)]
        LEVEL_CONTROL = 6,

        [ChunkID("Flashing", " fla", 0x07)]
        FLASHING = 7,

        /// <summary>
        /// CURVE and CUBICSPLINE both show as "Non-Linear"; only their tags, " cur" and " non", and
        /// their codes tell them apart.
        /// </summary>
        [ChunkID("Non-Linear", " cur", 0x08)]
        CURVE = 8,

        // Q-Action-レベルシークエンス出力機能 ×3
        [ChunkID("Q-Action", " unk", (byte)0x09)]
        AUTO_TALKER = 9,

        [ChunkID("Q-Color", " unk", (byte)0x0A)]
        COLOR_CONTROL = 10,

        [ChunkID("Power-Meter", " pow", (byte)0x0B)]
        POWER_METER = 11,

        /// <summary>
        /// Worked order: value 12 carries code 0x0E (14), ANIMATOR's 13 carries 0x0C (12), and
        /// POWER_METER2D's 14 carries 0x0D (13). From ASCEND on, value and code agree again, with
        /// 15 being 0x0F.
        /// </summary>
        [ChunkID("Non-Linear", " non", (byte)0x0E)]
        CUBICSPLINE = 12,

        [ChunkID("Animator", " ani", (byte)0x0C)]
        ANIMATOR = 13,

        [ChunkID("Power-Meter 2D", " unk", (byte)0x0D)]
        POWER_METER2D = 14,

        [ChunkID("Ascend", " asc", (byte)0x0F)]
        ASCEND = 15,

        [ChunkID("Descend", " des", (byte)0x10)]
        DESCEND = 16,

        [ChunkID("Invert", " inv", (byte)0x11)]
        INVERT = 17,

        [ChunkID("Reverse", " rev", (byte)0x12)]
        REVERSE = 18,

        [ChunkID("Offset", " off", (byte)0x13)]
        OFFSET = 19,

        /// <summary>
        /// The three QACTION_ types, like AUTO_TALKER and QACTION_BEATDETECTION, all display
        /// "Q-Action"; their tags and codes set them apart.
        /// </summary>
        [ChunkID("Q-Action", " apo", (byte)0x14)]
        QACTION_POWER = 20,

        [ChunkID("Q-Action", " lev", (byte)0x15)]
        QACTION_LEVEL = 21,

        [ChunkID("Q-Action", " env", (byte)0x16)]
        QACTION_ENVELOPE = 22,

        [ChunkID("Q-Color", " tak", (byte)0x17)]
        QCOLOR_TAKETURN = 23,

        [ChunkID("Q-Color", " onr", (byte)0x18)]
        QCOLOR_ONROUTE = 24,

        [ChunkID("Q-Color", " cpo", (byte)0x19)]
        QCOLOR_POWERGAUGE = 25,

        [ChunkID("Q-Color", " atr", (byte)0x1A)]
        QCOLOR_ATRANDOM = 26,

        [ChunkID("Q-Action", " bed", (byte)0x1B)]
        QACTION_BEATDETECTION = 27,


        /// <summary>
        /// UNKNOWN's code 0xFF (255) lies outside the 0x00 to 0x1B run of the other codes, while
        /// its value stays 28.
        /// </summary>
        [ChunkID("Unknown", " unk", (byte)0xFF)]
        UNKNOWN = 28,

        /// <summary>
        /// A block whose levels vary inside it, as an inverted level or ramp leaves it. It has no
        /// chunk id of its own, so it is stored as UNKNOWN.
        /// </summary>
        Mixed = 29,

        /// <summary>
        /// Other names the tools use for the types above: each shares the value and the chunk id
        /// of the type it names.
        /// </summary>
        [ChunkID("Level Low", " low", 0x00)]
        Low = LEVEL_LOW,

        /// <summary>
        /// Each alias repeats the ChunkID of the type it shares a value with, so an attribute
        /// lookup gives the same id whichever of a value's names is returned. An alias and its
        /// target cannot both be case labels in one switch, as they are the same constant.
        /// </summary>
        [ChunkID("Level Low", " low", 0x00)]
        Down = LEVEL_LOW,

        [ChunkID("Level Low", " low", 0x00)]
        Zero = LEVEL_LOW,

        [ChunkID("Level Low", " low", 0x00)]
        ZeroLevel = LEVEL_LOW,

        [ChunkID("Level Low", " low", 0x00)]
        Silence = LEVEL_LOW,

        [ChunkID("Level Low", " low", 0x00)]
        Min = LEVEL_LOW,

        [ChunkID("Level Low", " low", 0x00)]
        Minimum = LEVEL_LOW,

        [ChunkID("Level High", " hig", 0x01)]
        High = LEVEL_HIGH,

        [ChunkID("Level High", " hig", 0x01)]
        Up = LEVEL_HIGH,

        [ChunkID("Level High", " hig", 0x01)]
        One = LEVEL_HIGH,

        [ChunkID("Level High", " hig", 0x01)]
        OneLevel = LEVEL_HIGH,

        [ChunkID("Level High", " hig", 0x01)]
        Max = LEVEL_HIGH,

        [ChunkID("Level High", " hig", 0x01)]
        Maximum = LEVEL_HIGH,

        [ChunkID("Level Control", " con", 0x06)]
        Level = LEVEL_CONTROL,

        [ChunkID("Level Control", " con", 0x06)]
        LevelControl = LEVEL_CONTROL,

        [ChunkID("Ascend", " asc", (byte)0x0F)]
        Ascend = ASCEND,

        [ChunkID("Ascend", " asc", (byte)0x0F)]
        Rampup = ASCEND,

        [ChunkID("Descend", " des", (byte)0x10)]
        Descend = DESCEND,

        [ChunkID("Descend", " des", (byte)0x10)]
        Rampdown = DESCEND,

        [ChunkID("Flashing", " fla", 0x07)]
        Flashing = FLASHING,

        [ChunkID("Non-Linear", " cur", 0x08)]
        NonLinear = CURVE,

        [ChunkID("Power-Meter", " pow", (byte)0x0B)]
        PowerMeter = POWER_METER,

        [ChunkID("Animator", " ani", (byte)0x0C)]
        Animator = ANIMATOR,

        [ChunkID("Invert", " inv", (byte)0x11)]
        Invert = INVERT,

        [ChunkID("Reverse", " rev", (byte)0x12)]
        Reverse = REVERSE,

        [ChunkID("Q-Action", " apo", (byte)0x14)]
        Q_ActionWithPower = QACTION_POWER,

        [ChunkID("Q-Action", " lev", (byte)0x15)]
        Q_ActionWithLevel = QACTION_LEVEL,

        [ChunkID("Q-Action", " env", (byte)0x16)]
        Envelope = QACTION_ENVELOPE,

        [ChunkID("Q-Action", " bed", (byte)0x1B)]
        BeatDetection = QACTION_BEATDETECTION,

        [ChunkID("Q-Color", " tak", (byte)0x17)]
        Q_ColorWithTakeTurn = QCOLOR_TAKETURN,

        [ChunkID("Q-Color", " onr", (byte)0x18)]
        Q_ColorWithOnRoute = QCOLOR_ONROUTE,

        [ChunkID("Q-Color", " cpo", (byte)0x19)]
        Q_ColorWithPowerGauge = QCOLOR_POWERGAUGE,

        [ChunkID("Q-Color", " atr", (byte)0x1A)]
        Ecstasy = QCOLOR_ATRANDOM,
    }
}
