/*
 * Presents a QCodeProgramOld's boolean flags through IProgramConfig so they can be read and set
 * without touching the program type directly. Most properties keep no state of their own: each
 * getter reads the program member with the same name at the moment of the call, and each setter
 * writes the value straight back. As a result, every ProgramConfig built over the same program,
 * and any code that changes the program directly, sees the same values. A smaller set of
 * auto-implemented properties near the end lives only in this wrapper and starts false. UseOldV5x
 * is read-only.
 */
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
    /// <summary>
    /// The only state is the program reference, fixed at construction. A config for a different
    /// program therefore needs a new instance. No member validates, converts, caches or links
    /// values, so each flag stays independent of every other flag.
    /// </summary>
    internal class ProgramConfig : IProgramConfig
    {
        /// <summary>
        /// Readonly only fixes which program object is wrapped; that object stays mutable. Every
        /// forwarded property below reads and writes it in place, so a change made through this
        /// class is a change to the program itself.
        /// </summary>
        private readonly QCodeProgramOld prog;

        /// <summary>
        /// Stores the given program without a null check. With null, construction still succeeds,
        /// but the first access to any forwarded property, or to UseOldV5x, throws
        /// NullReferenceException. The auto-implemented properties keep working because they never
        /// touch prog.
        /// </summary>
        public ProgramConfig(QCodeProgramOld prog)
        {
            this.prog = prog;
        }

        /// <summary>
        /// actionmarkchannel1 through actionmarkchannel8 are eight flags counted from 1. Each is
        /// forwarded to the program member with exactly the same name. Because every name is a
        /// compile-time member access, renaming a member on QCodeProgramOld makes this file fail to
        /// compile rather than silently breaking the mapping.
        /// </summary>
        public bool actionmarkchannel1
        {
            // The getter returns the program's current value on every call and caches nothing. A
            // value written elsewhere, even just before, is what comes back.
            get
            {
                return prog.actionmarkchannel1;
            }
            // The setter writes the value through unchanged, without comparing it to the old one.
            // Setting the same value twice does nothing extra, and setting one channel true leaves
            // the other seven as they were.
            set
            {
                prog.actionmarkchannel1 = value;
            }
        }

        public bool actionmarkchannel2
        {
            get
            {
                return prog.actionmarkchannel2;
            }
            set
            {
                prog.actionmarkchannel2 = value;
            }
        }

        public bool actionmarkchannel3
        {
            get
            {
                return prog.actionmarkchannel3;
            }
            set
            {
                prog.actionmarkchannel3 = value;
            }
        }

        public bool actionmarkchannel4
        {
            get
            {
                return prog.actionmarkchannel4;
            }
            set
            {
                prog.actionmarkchannel4 = value;
            }
        }

        public bool actionmarkchannel5
        {
            get
            {
                return prog.actionmarkchannel5;
            }
            set
            {
                prog.actionmarkchannel5 = value;
            }
        }

        public bool actionmarkchannel6
        {
            get
            {
                return prog.actionmarkchannel6;
            }
            set
            {
                prog.actionmarkchannel6 = value;
            }
        }

        public bool actionmarkchannel7
        {
            get
            {
                return prog.actionmarkchannel7;
            }
            set
            {
                prog.actionmarkchannel7 = value;
            }
        }

        /// <summary>
        /// No actionmarkchannel0 or actionmarkchannel9 exists in this class. Code that maps a
        /// channel number onto these properties has a member only for 1 through 8.
        /// </summary>
        public bool actionmarkchannel8
        {
            get
            {
                return prog.actionmarkchannel8;
            }
            set
            {
                prog.actionmarkchannel8 = value;
            }
        }

        /// <summary>
        /// Ch0Used through Ch3Used are four flags counted from 0, unlike the actionmark flags
        /// counted from 1. This class maps nothing between the two sets. For example,
        /// actionmarkchannel1 and Ch0Used are separate program members, and setting one leaves the
        /// other unchanged.
        /// </summary>
        public bool Ch0Used
        {
            get
            {
                return prog.Ch0Used;
            }
            set
            {
                prog.Ch0Used = value;
            }
        }

        public bool Ch1Used
        {
            get
            {
                return prog.Ch1Used;
            }
            set
            {
                prog.Ch1Used = value;
            }
        }

        public bool Ch2Used
        {
            get
            {
                return prog.Ch2Used;
            }
            set
            {
                prog.Ch2Used = value;
            }
        }

        /// <summary>
        /// Last of the four Ch*Used flags; there is no Ch4Used here, so the range is 0 to 3.
        /// </summary>
        public bool Ch3Used
        {
            get
            {
                return prog.Ch3Used;
            }
            set
            {
                prog.Ch3Used = value;
            }
        }

        /// <summary>
        /// Plain pass-through to the program's has1KHz. Like every forwarded flag, its setter does
        /// nothing in this class beyond the single assignment.
        /// </summary>
        public bool has1KHz
        {
            get
            {
                return prog.has1KHz;
            }
            set
            {
                prog.has1KHz = value;
            }
        }

        /// <summary>
        /// hasAllWaitAN, hasAllWaitDN and hasAllWaitVN are the only hasAllWait flags here; there is
        /// no MN, TN or PN variant, unlike the Bg1, Bg2 and Fg groups. Each is stored in its own
        /// program member. None is derived from, or updates, the per-group WaitAN, WaitDN or WaitVN
        /// flags.
        /// </summary>
        public bool hasAllWaitAN
        {
            get
            {
                return prog.hasAllWaitAN;
            }
            set
            {
                prog.hasAllWaitAN = value;
            }
        }

        public bool hasAllWaitDN
        {
            get
            {
                return prog.hasAllWaitDN;
            }
            set
            {
                prog.hasAllWaitDN = value;
            }
        }

        public bool hasAllWaitVN
        {
            get
            {
                return prog.hasAllWaitVN;
            }
            set
            {
                prog.hasAllWaitVN = value;
            }
        }

        /// <summary>
        /// The hasBg1 block forwards thirty-four flags, from hasBg1Delay to hasBg1WaitVN. The
        /// hasBg2 and hasFg blocks repeat the same thirty-four suffixes, each naming its own
        /// program members. A suffix added to one block therefore has no effect on the other two.
        /// </summary>
        public bool hasBg1Delay
        {
            get
            {
                return prog.hasBg1Delay;
            }
            set
            {
                prog.hasBg1Delay = value;
            }
        }

        /// <summary>
        /// hasBg1IrTx is one of three IrTx flags, one per block. It is separate from the single
        /// hasIrRx flag further down.
        /// </summary>
        public bool hasBg1IrTx
        {
            get
            {
                return prog.hasBg1IrTx;
            }
            set
            {
                prog.hasBg1IrTx = value;
            }
        }

        public bool hasBg1Loop
        {
            get
            {
                return prog.hasBg1Loop;
            }
            set
            {
                prog.hasBg1Loop = value;
            }
        }

        /// <summary>
        /// hasBg1PlayA, hasBg1PlayA_AIO, hasBg1PlayAS and hasBg1PlayAS_AIO are four distinct
        /// program members. Setting hasBg1PlayA to true does not set its _AIO or S variants, and no
        /// property here combines them.
        /// </summary>
        public bool hasBg1PlayA
        {
            get
            {
                return prog.hasBg1PlayA;
            }
            set
            {
                prog.hasBg1PlayA = value;
            }
        }

        public bool hasBg1PlayA_AIO
        {
            get
            {
                return prog.hasBg1PlayA_AIO;
            }
            set
            {
                prog.hasBg1PlayA_AIO = value;
            }
        }

        public bool hasBg1PlayAS
        {
            get
            {
                return prog.hasBg1PlayAS;
            }
            set
            {
                prog.hasBg1PlayAS = value;
            }
        }

        public bool hasBg1PlayAS_AIO
        {
            get
            {
                return prog.hasBg1PlayAS_AIO;
            }
            set
            {
                prog.hasBg1PlayAS_AIO = value;
            }
        }

        /// <summary>
        /// The PlayM, PlayMR, PlayMS and PlayMSR flags follow the same rule as the A family. The T
        /// and V families below do too: each letter combination is its own stored bool, and this
        /// class never infers one from another.
        /// </summary>
        public bool hasBg1PlayM
        {
            get
            {
                return prog.hasBg1PlayM;
            }
            set
            {
                prog.hasBg1PlayM = value;
            }
        }

        public bool hasBg1PlayMR
        {
            get
            {
                return prog.hasBg1PlayMR;
            }
            set
            {
                prog.hasBg1PlayMR = value;
            }
        }

        public bool hasBg1PlayMS
        {
            get
            {
                return prog.hasBg1PlayMS;
            }
            set
            {
                prog.hasBg1PlayMS = value;
            }
        }

        public bool hasBg1PlayMSR
        {
            get
            {
                return prog.hasBg1PlayMSR;
            }
            set
            {
                prog.hasBg1PlayMSR = value;
            }
        }

        public bool hasBg1PlayS
        {
            get
            {
                return prog.hasBg1PlayS;
            }
            set
            {
                prog.hasBg1PlayS = value;
            }
        }

        public bool hasBg1PlayT
        {
            get
            {
                return prog.hasBg1PlayT;
            }
            set
            {
                prog.hasBg1PlayT = value;
            }
        }

        public bool hasBg1PlayTR
        {
            get
            {
                return prog.hasBg1PlayTR;
            }
            set
            {
                prog.hasBg1PlayTR = value;
            }
        }


        public bool hasBg1PlayTS
        {
            get
            {
                return prog.hasBg1PlayTS;
            }
            set
            {
                prog.hasBg1PlayTS = value;
            }
        }

        public bool hasBg1PlayTSR
        {
            get
            {
                return prog.hasBg1PlayTSR;
            }
            set
            {
                prog.hasBg1PlayTSR = value;
            }
        }

        /// <summary>
        /// hasBg1PlayV, hasBg1PlayV_2 and hasBg1PlayV_2_Mute are separate flags. Setting
        /// hasBg1PlayV_2_Mute here leaves hasBg1PlayV_2 and hasMute unchanged.
        /// </summary>
        public bool hasBg1PlayV
        {
            get
            {
                return prog.hasBg1PlayV;
            }
            set
            {
                prog.hasBg1PlayV = value;
            }
        }

        public bool hasBg1PlayV_2
        {
            get
            {
                return prog.hasBg1PlayV_2;
            }
            set
            {
                prog.hasBg1PlayV_2 = value;
            }
        }

        public bool hasBg1PlayV_2_Mute
        {
            get
            {
                return prog.hasBg1PlayV_2_Mute;
            }
            set
            {
                prog.hasBg1PlayV_2_Mute = value;
            }
        }

        /// <summary>
        /// VR1 to VR3 and VSR1 to VSR3 come in threes, numbered from 1, with no VR4 or VSR4 in any
        /// block. The pause, resume and stop groups further down, by contrast, run to 4.
        /// </summary>
        public bool hasBg1PlayVR1
        {
            get
            {
                return prog.hasBg1PlayVR1;
            }
            set
            {
                prog.hasBg1PlayVR1 = value;
            }
        }

        public bool hasBg1PlayVR2
        {
            get
            {
                return prog.hasBg1PlayVR2;
            }
            set
            {
                prog.hasBg1PlayVR2 = value;
            }
        }

        public bool hasBg1PlayVR3
        {
            get
            {
                return prog.hasBg1PlayVR3;
            }
            set
            {
                prog.hasBg1PlayVR3 = value;
            }
        }

        public bool hasBg1PlayVS
        {
            get
            {
                return prog.hasBg1PlayVS;
            }
            set
            {
                prog.hasBg1PlayVS = value;
            }
        }

        public bool hasBg1PlayVSR1
        {
            get
            {
                return prog.hasBg1PlayVSR1;
            }
            set
            {
                prog.hasBg1PlayVSR1 = value;
            }
        }

        public bool hasBg1PlayVSR2
        {
            get
            {
                return prog.hasBg1PlayVSR2;
            }
            set
            {
                prog.hasBg1PlayVSR2 = value;
            }
        }

        public bool hasBg1PlayVSR3
        {
            get
            {
                return prog.hasBg1PlayVSR3;
            }
            set
            {
                prog.hasBg1PlayVSR3 = value;
            }
        }

        /// <summary>
        /// hasBg1SingleNote is forwarded like the play flags and is independent of them. Setting it
        /// does not imply any hasBg1Play flag.
        /// </summary>
        public bool hasBg1SingleNote
        {
            get
            {
                return prog.hasBg1SingleNote;
            }
            set
            {
                prog.hasBg1SingleNote = value;
            }
        }

        /// <summary>
        /// hasBg1ToneOutput and hasBg1ToneSOutput are two members. Both are independent of
        /// hasCh0ToneOutput and hasCh1ToneOutput further down, which go to different program
        /// members.
        /// </summary>
        public bool hasBg1ToneOutput
        {
            get
            {
                return prog.hasBg1ToneOutput;
            }
            set
            {
                prog.hasBg1ToneOutput = value;
            }
        }

        public bool hasBg1ToneSOutput
        {
            get
            {
                return prog.hasBg1ToneSOutput;
            }
            set
            {
                prog.hasBg1ToneSOutput = value;
            }
        }

        /// <summary>
        /// The hasBg1Wait flags forwarded here are AN, DN, MN, TN and VN. The matching hasBg1WaitPN
        /// near the end is an auto-implemented property kept in this wrapper. A value set there
        /// never appears on the program, while these five do.
        /// </summary>
        public bool hasBg1WaitAN
        {
            get
            {
                return prog.hasBg1WaitAN;
            }
            set
            {
                prog.hasBg1WaitAN = value;
            }
        }

        public bool hasBg1WaitDN
        {
            get
            {
                return prog.hasBg1WaitDN;
            }
            set
            {
                prog.hasBg1WaitDN = value;
            }
        }

        public bool hasBg1WaitMN
        {
            get
            {
                return prog.hasBg1WaitMN;
            }
            set
            {
                prog.hasBg1WaitMN = value;
            }
        }

        public bool hasBg1WaitTN
        {
            get
            {
                return prog.hasBg1WaitTN;
            }
            set
            {
                prog.hasBg1WaitTN = value;
            }
        }

        public bool hasBg1WaitVN
        {
            get
            {
                return prog.hasBg1WaitVN;
            }
            set
            {
                prog.hasBg1WaitVN = value;
            }
        }

        /// <summary>
        /// Start of the hasBg2 block. Each property mirrors its hasBg1 counterpart with the same
        /// suffix but forwards to the hasBg2 program member. For example, setting hasBg1Loop true
        /// leaves hasBg2Loop as it was.
        /// </summary>
        public bool hasBg2Delay
        {
            get
            {
                return prog.hasBg2Delay;
            }
            set
            {
                prog.hasBg2Delay = value;
            }
        }

        public bool hasBg2IrTx
        {
            get
            {
                return prog.hasBg2IrTx;
            }
            set
            {
                prog.hasBg2IrTx = value;
            }
        }

        public bool hasBg2Loop
        {
            get
            {
                return prog.hasBg2Loop;
            }
            set
            {
                prog.hasBg2Loop = value;
            }
        }

        /// <summary>
        /// Same four-way split as in the hasBg1 block: PlayA, PlayA_AIO, PlayAS and PlayAS_AIO for
        /// Bg2 are stored separately.
        /// </summary>
        public bool hasBg2PlayA
        {
            get
            {
                return prog.hasBg2PlayA;
            }
            set
            {
                prog.hasBg2PlayA = value;
            }
        }

        public bool hasBg2PlayA_AIO
        {
            get
            {
                return prog.hasBg2PlayA_AIO;
            }
            set
            {
                prog.hasBg2PlayA_AIO = value;
            }
        }

        public bool hasBg2PlayAS
        {
            get
            {
                return prog.hasBg2PlayAS;
            }
            set
            {
                prog.hasBg2PlayAS = value;
            }
        }

        public bool hasBg2PlayAS_AIO
        {
            get
            {
                return prog.hasBg2PlayAS_AIO;
            }
            set
            {
                prog.hasBg2PlayAS_AIO = value;
            }
        }

        public bool hasBg2PlayM
        {
            get
            {
                return prog.hasBg2PlayM;
            }
            set
            {
                prog.hasBg2PlayM = value;
            }
        }

        public bool hasBg2PlayMR
        {
            get
            {
                return prog.hasBg2PlayMR;
            }
            set
            {
                prog.hasBg2PlayMR = value;
            }
        }

        public bool hasBg2PlayMS
        {
            get
            {
                return prog.hasBg2PlayMS;
            }
            set
            {
                prog.hasBg2PlayMS = value;
            }
        }

        public bool hasBg2PlayMSR
        {
            get
            {
                return prog.hasBg2PlayMSR;
            }
            set
            {
                prog.hasBg2PlayMSR = value;
            }
        }

        public bool hasBg2PlayS
        {
            get
            {
                return prog.hasBg2PlayS;
            }
            set
            {
                prog.hasBg2PlayS = value;
            }
        }

        public bool hasBg2PlayT
        {
            get
            {
                return prog.hasBg2PlayT;
            }
            set
            {
                prog.hasBg2PlayT = value;
            }
        }

        public bool hasBg2PlayTR
        {
            get
            {
                return prog.hasBg2PlayTR;
            }
            set
            {
                prog.hasBg2PlayTR = value;
            }
        }

        public bool hasBg2PlayTS
        {
            get
            {
                return prog.hasBg2PlayTS;
            }
            set
            {
                prog.hasBg2PlayTS = value;
            }
        }

        public bool hasBg2PlayTSR
        {
            get
            {
                return prog.hasBg2PlayTSR;
            }
            set
            {
                prog.hasBg2PlayTSR = value;
            }
        }

        /// <summary>
        /// The Bg2 V family repeats the Bg1 layout: V, V_2, V_2_Mute, then VR1 to VR3, VS and VSR1
        /// to VSR3, each in its own member.
        /// </summary>
        public bool hasBg2PlayV
        {
            get
            {
                return prog.hasBg2PlayV;
            }
            set
            {
                prog.hasBg2PlayV = value;
            }
        }

        public bool hasBg2PlayV_2
        {
            get
            {
                return prog.hasBg2PlayV_2;
            }
            set
            {
                prog.hasBg2PlayV_2 = value;
            }
        }

        public bool hasBg2PlayV_2_Mute
        {
            get
            {
                return prog.hasBg2PlayV_2_Mute;
            }
            set
            {
                prog.hasBg2PlayV_2_Mute = value;
            }
        }

        public bool hasBg2PlayVR1
        {
            get
            {
                return prog.hasBg2PlayVR1;
            }
            set
            {
                prog.hasBg2PlayVR1 = value;
            }
        }

        public bool hasBg2PlayVR2
        {
            get
            {
                return prog.hasBg2PlayVR2;
            }
            set
            {
                prog.hasBg2PlayVR2 = value;
            }
        }

        public bool hasBg2PlayVR3
        {
            get
            {
                return prog.hasBg2PlayVR3;
            }
            set
            {
                prog.hasBg2PlayVR3 = value;
            }
        }

        public bool hasBg2PlayVS
        {
            get
            {
                return prog.hasBg2PlayVS;
            }
            set
            {
                prog.hasBg2PlayVS = value;
            }
        }

        public bool hasBg2PlayVSR1
        {
            get
            {
                return prog.hasBg2PlayVSR1;
            }
            set
            {
                prog.hasBg2PlayVSR1 = value;
            }
        }

        public bool hasBg2PlayVSR2
        {
            get
            {
                return prog.hasBg2PlayVSR2;
            }
            set
            {
                prog.hasBg2PlayVSR2 = value;
            }
        }

        public bool hasBg2PlayVSR3
        {
            get
            {
                return prog.hasBg2PlayVSR3;
            }
            set
            {
                prog.hasBg2PlayVSR3 = value;
            }
        }

        public bool hasBg2SingleNote
        {
            get
            {
                return prog.hasBg2SingleNote;
            }
            set
            {
                prog.hasBg2SingleNote = value;
            }
        }

        public bool hasBg2ToneOutput
        {
            get
            {
                return prog.hasBg2ToneOutput;
            }
            set
            {
                prog.hasBg2ToneOutput = value;
            }
        }

        public bool hasBg2ToneSOutput
        {
            get
            {
                return prog.hasBg2ToneSOutput;
            }
            set
            {
                prog.hasBg2ToneSOutput = value;
            }
        }

        /// <summary>
        /// The Bg2 wait flags mirror the Bg1 ones. hasBg2WaitPN is again an auto-implemented
        /// property at the end, not one of these forwarded members.
        /// </summary>
        public bool hasBg2WaitAN
        {
            get
            {
                return prog.hasBg2WaitAN;
            }
            set
            {
                prog.hasBg2WaitAN = value;
            }
        }

        public bool hasBg2WaitDN
        {
            get
            {
                return prog.hasBg2WaitDN;
            }
            set
            {
                prog.hasBg2WaitDN = value;
            }
        }

        public bool hasBg2WaitMN
        {
            get
            {
                return prog.hasBg2WaitMN;
            }
            set
            {
                prog.hasBg2WaitMN = value;
            }
        }

        public bool hasBg2WaitTN
        {
            get
            {
                return prog.hasBg2WaitTN;
            }
            set
            {
                prog.hasBg2WaitTN = value;
            }
        }

        public bool hasBg2WaitVN
        {
            get
            {
                return prog.hasBg2WaitVN;
            }
            set
            {
                prog.hasBg2WaitVN = value;
            }
        }

        /// <summary>
        /// hasBreakFG is its own program member with an upper-case FG. It is outside the hasFg
        /// block and has no Bg1 or Bg2 counterpart in this class.
        /// </summary>
        public bool hasBreakFG
        {
            get
            {
                return prog.hasBreakFG;
            }
            set
            {
                prog.hasBreakFG = value;
            }
        }

        /// <summary>
        /// Only Ch0 and Ch1 have a ToneOutput flag, although Ch*Used runs from Ch0 to Ch3. There is
        /// no hasCh2ToneOutput or hasCh3ToneOutput here.
        /// </summary>
        public bool hasCh0ToneOutput
        {
            get
            {
                return prog.hasCh0ToneOutput;
            }
            set
            {
                prog.hasCh0ToneOutput = value;
            }
        }

        public bool hasCh1ToneOutput
        {
            get
            {
                return prog.hasCh1ToneOutput;
            }
            set
            {
                prog.hasCh1ToneOutput = value;
            }
        }

        /// <summary>
        /// hasChecksum is a single program-wide flag with no block or channel variants. It is read
        /// and written like the rest.
        /// </summary>
        public bool hasChecksum
        {
            get
            {
                return prog.hasChecksum;
            }
            set
            {
                prog.hasChecksum = value;
            }
        }

        /// <summary>
        /// Start of the hasFg block, which forwards the same thirty-four suffixes as hasBg1 and
        /// hasBg2 to the hasFg program members. Its PwmOut and WaitPN flags are auto-implemented
        /// near the end, as for the other two blocks.
        /// </summary>
        public bool hasFgDelay
        {
            get
            {
                return prog.hasFgDelay;
            }
            set
            {
                prog.hasFgDelay = value;
            }
        }

        public bool hasFgIrTx
        {
            get
            {
                return prog.hasFgIrTx;
            }
            set
            {
                prog.hasFgIrTx = value;
            }
        }

        public bool hasFgLoop
        {
            get
            {
                return prog.hasFgLoop;
            }
            set
            {
                prog.hasFgLoop = value;
            }
        }

        /// <summary>
        /// hasFgPlayA and its _AIO and S variants are four independent members, exactly as in the
        /// Bg1 and Bg2 blocks.
        /// </summary>
        public bool hasFgPlayA
        {
            get
            {
                return prog.hasFgPlayA;
            }
            set
            {
                prog.hasFgPlayA = value;
            }
        }

        public bool hasFgPlayA_AIO
        {
            get
            {
                return prog.hasFgPlayA_AIO;
            }
            set
            {
                prog.hasFgPlayA_AIO = value;
            }
        }

        public bool hasFgPlayAS
        {
            get
            {
                return prog.hasFgPlayAS;
            }
            set
            {
                prog.hasFgPlayAS = value;
            }
        }

        public bool hasFgPlayAS_AIO
        {
            get
            {
                return prog.hasFgPlayAS_AIO;
            }
            set
            {
                prog.hasFgPlayAS_AIO = value;
            }
        }

        public bool hasFgPlayM
        {
            get
            {
                return prog.hasFgPlayM;
            }
            set
            {
                prog.hasFgPlayM = value;
            }
        }

        public bool hasFgPlayMR
        {
            get
            {
                return prog.hasFgPlayMR;
            }
            set
            {
                prog.hasFgPlayMR = value;
            }
        }

        public bool hasFgPlayMS
        {
            get
            {
                return prog.hasFgPlayMS;
            }
            set
            {
                prog.hasFgPlayMS = value;
            }
        }

        public bool hasFgPlayMSR
        {
            get
            {
                return prog.hasFgPlayMSR;
            }
            set
            {
                prog.hasFgPlayMSR = value;
            }
        }

        public bool hasFgPlayS
        {
            get
            {
                return prog.hasFgPlayS;
            }
            set
            {
                prog.hasFgPlayS = value;
            }
        }

        public bool hasFgPlayT
        {
            get
            {
                return prog.hasFgPlayT;
            }
            set
            {
                prog.hasFgPlayT = value;
            }
        }

        public bool hasFgPlayTR
        {
            get
            {
                return prog.hasFgPlayTR;
            }
            set
            {
                prog.hasFgPlayTR = value;
            }
        }

        public bool hasFgPlayTS
        {
            get
            {
                return prog.hasFgPlayTS;
            }
            set
            {
                prog.hasFgPlayTS = value;
            }
        }

        public bool hasFgPlayTSR
        {
            get
            {
                return prog.hasFgPlayTSR;
            }
            set
            {
                prog.hasFgPlayTSR = value;
            }
        }

        /// <summary>
        /// The Fg V family has the same eleven members as the Bg blocks, from hasFgPlayV to
        /// hasFgPlayVSR3.
        /// </summary>
        public bool hasFgPlayV
        {
            get
            {
                return prog.hasFgPlayV;
            }
            set
            {
                prog.hasFgPlayV = value;
            }
        }

        public bool hasFgPlayV_2
        {
            get
            {
                return prog.hasFgPlayV_2;
            }
            set
            {
                prog.hasFgPlayV_2 = value;
            }
        }

        public bool hasFgPlayV_2_Mute
        {
            get
            {
                return prog.hasFgPlayV_2_Mute;
            }
            set
            {
                prog.hasFgPlayV_2_Mute = value;
            }
        }

        public bool hasFgPlayVR1
        {
            get
            {
                return prog.hasFgPlayVR1;
            }
            set
            {
                prog.hasFgPlayVR1 = value;
            }
        }

        public bool hasFgPlayVR2
        {
            get
            {
                return prog.hasFgPlayVR2;
            }
            set
            {
                prog.hasFgPlayVR2 = value;
            }
        }

        public bool hasFgPlayVR3
        {
            get
            {
                return prog.hasFgPlayVR3;
            }
            set
            {
                prog.hasFgPlayVR3 = value;
            }
        }

        public bool hasFgPlayVS
        {
            get
            {
                return prog.hasFgPlayVS;
            }
            set
            {
                prog.hasFgPlayVS = value;
            }
        }

        public bool hasFgPlayVSR1
        {
            get
            {
                return prog.hasFgPlayVSR1;
            }
            set
            {
                prog.hasFgPlayVSR1 = value;
            }
        }

        public bool hasFgPlayVSR2
        {
            get
            {
                return prog.hasFgPlayVSR2;
            }
            set
            {
                prog.hasFgPlayVSR2 = value;
            }
        }

        public bool hasFgPlayVSR3
        {
            get
            {
                return prog.hasFgPlayVSR3;
            }
            set
            {
                prog.hasFgPlayVSR3 = value;
            }
        }

        public bool hasFgSingleNote
        {
            get
            {
                return prog.hasFgSingleNote;
            }
            set
            {
                prog.hasFgSingleNote = value;
            }
        }

        public bool hasFgToneOutput
        {
            get
            {
                return prog.hasFgToneOutput;
            }
            set
            {
                prog.hasFgToneOutput = value;
            }
        }

        public bool hasFgToneSOutput
        {
            get
            {
                return prog.hasFgToneSOutput;
            }
            set
            {
                prog.hasFgToneSOutput = value;
            }
        }

        /// <summary>
        /// hasFgWaitAN through hasFgWaitVN are five forwarded flags. hasAllWaitAN and the other
        /// hasAllWait flags are not computed from them.
        /// </summary>
        public bool hasFgWaitAN
        {
            get
            {
                return prog.hasFgWaitAN;
            }
            set
            {
                prog.hasFgWaitAN = value;
            }
        }

        public bool hasFgWaitDN
        {
            get
            {
                return prog.hasFgWaitDN;
            }
            set
            {
                prog.hasFgWaitDN = value;
            }
        }

        public bool hasFgWaitMN
        {
            get
            {
                return prog.hasFgWaitMN;
            }
            set
            {
                prog.hasFgWaitMN = value;
            }
        }

        public bool hasFgWaitTN
        {
            get
            {
                return prog.hasFgWaitTN;
            }
            set
            {
                prog.hasFgWaitTN = value;
            }
        }

        public bool hasFgWaitVN
        {
            get
            {
                return prog.hasFgWaitVN;
            }
            set
            {
                prog.hasFgWaitVN = value;
            }
        }

        /// <summary>
        /// hasInterruptShift4bit and hasInterruptShift8bit are stored separately. This class allows
        /// both to be true at once and does not clear one when the other is set.
        /// </summary>
        public bool hasInterruptShift4bit
        {
            get
            {
                return prog.hasInterruptShift4bit;
            }
            set
            {
                prog.hasInterruptShift4bit = value;
            }
        }

        public bool hasInterruptShift8bit
        {
            get
            {
                return prog.hasInterruptShift8bit;
            }
            set
            {
                prog.hasInterruptShift8bit = value;
            }
        }

        /// <summary>
        /// hasIrRx is a single program member. The IrTx side is split per block into hasBg1IrTx,
        /// hasBg2IrTx and hasFgIrTx.
        /// </summary>
        public bool hasIrRx
        {
            get
            {
                return prog.hasIrRx;
            }
            set
            {
                prog.hasIrRx = value;
            }
        }

        /// <summary>
        /// hasLShift and hasLShift16 are two program members that are set independently. hasRShift
        /// further down has no 16 variant in this class.
        /// </summary>
        public bool hasLShift
        {
            get
            {
                return prog.hasLShift;
            }
            set
            {
                prog.hasLShift = value;
            }
        }

        public bool hasLShift16
        {
            get
            {
                return prog.hasLShift16;
            }
            set
            {
                prog.hasLShift16 = value;
            }
        }

        /// <summary>
        /// hasMute is independent of the three PlayV_2_Mute flags in the Bg1, Bg2 and Fg blocks;
        /// none of them is read or written by another.
        /// </summary>
        public bool hasMute
        {
            get
            {
                return prog.hasMute;
            }
            set
            {
                prog.hasMute = value;
            }
        }

        /// <summary>
        /// hasPAFD through hasPHFD are eight flags lettered A to H. hasPAFD sits apart from PBFD to
        /// PHFD in the file, but order has no effect because each forwards by name.
        /// </summary>
        public bool hasPAFD
        {
            get
            {
                return prog.hasPAFD;
            }
            set
            {
                prog.hasPAFD = value;
            }
        }

        /// <summary>
        /// The hasPause flags are 1, 2, 3, A, D1 to D3, Down, M, T, V and V1 to V4, fifteen in all.
        /// Pause and resume flags with the same suffix are not linked here, so setting hasPause1
        /// leaves hasResume1 as it was.
        /// </summary>
        public bool hasPause1
        {
            get
            {
                return prog.hasPause1;
            }
            set
            {
                prog.hasPause1 = value;
            }
        }

        public bool hasPause2
        {
            get
            {
                return prog.hasPause2;
            }
            set
            {
                prog.hasPause2 = value;
            }
        }

        public bool hasPause3
        {
            get
            {
                return prog.hasPause3;
            }
            set
            {
                prog.hasPause3 = value;
            }
        }

        public bool hasPauseA
        {
            get
            {
                return prog.hasPauseA;
            }
            set
            {
                prog.hasPauseA = value;
            }
        }

        public bool hasPauseD1
        {
            get
            {
                return prog.hasPauseD1;
            }
            set
            {
                prog.hasPauseD1 = value;
            }
        }

        public bool hasPauseD2
        {
            get
            {
                return prog.hasPauseD2;
            }
            set
            {
                prog.hasPauseD2 = value;
            }
        }

        public bool hasPauseD3
        {
            get
            {
                return prog.hasPauseD3;
            }
            set
            {
                prog.hasPauseD3 = value;
            }
        }

        /// <summary>
        /// hasPauseDown has no hasResumeDown partner. The resume group has hasResumeUp instead, so
        /// code pairing pause and resume flags by suffix finds no match for either.
        /// </summary>
        public bool hasPauseDown
        {
            get
            {
                return prog.hasPauseDown;
            }
            set
            {
                prog.hasPauseDown = value;
            }
        }

        public bool hasPauseM
        {
            get
            {
                return prog.hasPauseM;
            }
            set
            {
                prog.hasPauseM = value;
            }
        }

        public bool hasPauseT
        {
            get
            {
                return prog.hasPauseT;
            }
            set
            {
                prog.hasPauseT = value;
            }
        }

        public bool hasPauseV
        {
            get
            {
                return prog.hasPauseV;
            }
            set
            {
                prog.hasPauseV = value;
            }
        }

        public bool hasPauseV1
        {
            get
            {
                return prog.hasPauseV1;
            }
            set
            {
                prog.hasPauseV1 = value;
            }
        }

        public bool hasPauseV2
        {
            get
            {
                return prog.hasPauseV2;
            }
            set
            {
                prog.hasPauseV2 = value;
            }
        }

        public bool hasPauseV3
        {
            get
            {
                return prog.hasPauseV3;
            }
            set
            {
                prog.hasPauseV3 = value;
            }
        }

        public bool hasPauseV4
        {
            get
            {
                return prog.hasPauseV4;
            }
            set
            {
                prog.hasPauseV4 = value;
            }
        }

        /// <summary>
        /// hasPBFD and the following letters through hasPHFD continue the eight-flag run that
        /// begins with hasPAFD above.
        /// </summary>
        public bool hasPBFD
        {
            get
            {
                return prog.hasPBFD;
            }
            set
            {
                prog.hasPBFD = value;
            }
        }

        public bool hasPCFD
        {
            get
            {
                return prog.hasPCFD;
            }
            set
            {
                prog.hasPCFD = value;
            }
        }

        public bool hasPDFD
        {
            get
            {
                return prog.hasPDFD;
            }
            set
            {
                prog.hasPDFD = value;
            }
        }

        public bool hasPEFD
        {
            get
            {
                return prog.hasPEFD;
            }
            set
            {
                prog.hasPEFD = value;
            }
        }


        public bool hasPFFD
        {
            get
            {
                return prog.hasPFFD;
            }
            set
            {
                prog.hasPFFD = value;
            }
        }


        public bool hasPGFD
        {
            get
            {
                return prog.hasPGFD;
            }
            set
            {
                prog.hasPGFD = value;
            }
        }


        public bool hasPHFD
        {
            get
            {
                return prog.hasPHFD;
            }
            set
            {
                prog.hasPHFD = value;
            }
        }


        /// <summary>
        /// hasQio is forwarded to the program, while hasOutputQio just below is kept only in this
        /// wrapper. They share no value: a true hasQio leaves hasOutputQio false until it is set
        /// directly.
        /// </summary>
        public bool hasQio
        {
            get
            {
                return prog.hasQio;
            }
            set
            {
                prog.hasQio = value;
            }
        }

        /// <summary>
        /// Auto-implemented, so its value lives in a compiler-generated field of this instance and
        /// starts false. A second ProgramConfig over the same program does not see a value set
        /// here.
        /// </summary>
        public bool hasOutputQio { get; set; }

        /// <summary>
        /// hasRampDn and hasRampUp are two independent members; setting one never changes the
        /// other.
        /// </summary>
        public bool hasRampDn
        {
            get
            {
                return prog.hasRampDn;
            }
            set
            {
                prog.hasRampDn = value;
            }
        }

        public bool hasRampUp
        {
            get
            {
                return prog.hasRampUp;
            }
            set
            {
                prog.hasRampUp = value;
            }
        }

        /// <summary>
        /// The hasResume flags are 1, 2, 3, A, D1 to D3, M, T, Up, V and V1 to V4, fifteen in all.
        /// This matches the pause set except that Up replaces Down.
        /// </summary>
        public bool hasResume1
        {
            get
            {
                return prog.hasResume1;
            }
            set
            {
                prog.hasResume1 = value;
            }
        }

        public bool hasResume2
        {
            get
            {
                return prog.hasResume2;
            }
            set
            {
                prog.hasResume2 = value;
            }
        }

        public bool hasResume3
        {
            get
            {
                return prog.hasResume3;
            }
            set
            {
                prog.hasResume3 = value;
            }
        }

        public bool hasResumeA
        {
            get
            {
                return prog.hasResumeA;
            }
            set
            {
                prog.hasResumeA = value;
            }
        }

        public bool hasResumeD1
        {
            get
            {
                return prog.hasResumeD1;
            }
            set
            {
                prog.hasResumeD1 = value;
            }
        }

        public bool hasResumeD2
        {
            get
            {
                return prog.hasResumeD2;
            }
            set
            {
                prog.hasResumeD2 = value;
            }
        }

        public bool hasResumeD3
        {
            get
            {
                return prog.hasResumeD3;
            }
            set
            {
                prog.hasResumeD3 = value;
            }
        }

        public bool hasResumeM
        {
            get
            {
                return prog.hasResumeM;
            }
            set
            {
                prog.hasResumeM = value;
            }
        }

        public bool hasResumeT
        {
            get
            {
                return prog.hasResumeT;
            }
            set
            {
                prog.hasResumeT = value;
            }
        }

        public bool hasResumeUp
        {
            get
            {
                return prog.hasResumeUp;
            }
            set
            {
                prog.hasResumeUp = value;
            }
        }

        public bool hasResumeV
        {
            get
            {
                return prog.hasResumeV;
            }
            set
            {
                prog.hasResumeV = value;
            }
        }

        public bool hasResumeV1
        {
            get
            {
                return prog.hasResumeV1;
            }
            set
            {
                prog.hasResumeV1 = value;
            }
        }

        public bool hasResumeV2
        {
            get
            {
                return prog.hasResumeV2;
            }
            set
            {
                prog.hasResumeV2 = value;
            }
        }

        public bool hasResumeV3
        {
            get
            {
                return prog.hasResumeV3;
            }
            set
            {
                prog.hasResumeV3 = value;
            }
        }

        public bool hasResumeV4
        {
            get
            {
                return prog.hasResumeV4;
            }
            set
            {
                prog.hasResumeV4 = value;
            }
        }

        /// <summary>
        /// hasRFC and hasRollingCode below are two separate program-wide flags, each forwarded by
        /// its own name.
        /// </summary>
        public bool hasRFC
        {
            get
            {
                return prog.hasRFC;
            }
            set
            {
                prog.hasRFC = value;
            }
        }

        public bool hasRollingCode
        {
            get
            {
                return prog.hasRollingCode;
            }
            set
            {
                prog.hasRollingCode = value;
            }
        }

        /// <summary>
        /// hasRShift has no hasRShift16 partner, unlike hasLShift; only the left side has a 16
        /// variant here.
        /// </summary>
        public bool hasRShift
        {
            get
            {
                return prog.hasRShift;
            }
            set
            {
                prog.hasRShift = value;
            }
        }



        /// <summary>
        /// hasSDelay, hasStopDelay and the per-block hasBg1Delay, hasBg2Delay and hasFgDelay are
        /// five different members. Setting any one of them leaves the other four unchanged.
        /// </summary>
        public bool hasSDelay
        {
            get
            {
                return prog.hasSDelay;
            }
            set
            {
                prog.hasSDelay = value;
            }
        }

        /// <summary>
        /// The stop group has sixteen members: Stop, StopA, StopBG, StopBG1, StopBG2, StopD1 to D3,
        /// StopDelay, StopM, StopT, StopV and StopVn1 to Vn4. hasStopBG is not computed from
        /// hasStopBG1 and hasStopBG2. With BG1 true and BG2 false, hasStopBG still returns whatever
        /// the program holds for it.
        /// </summary>
        public bool hasStop
        {
            get
            {
                return prog.hasStop;
            }
            set
            {
                prog.hasStop = value;
            }
        }

        public bool hasStopA
        {
            get
            {
                return prog.hasStopA;
            }
            set
            {
                prog.hasStopA = value;
            }
        }

        public bool hasStopBG
        {
            get
            {
                return prog.hasStopBG;
            }
            set
            {
                prog.hasStopBG = value;
            }
        }

        public bool hasStopBG1
        {
            get
            {
                return prog.hasStopBG1;
            }
            set
            {
                prog.hasStopBG1 = value;
            }
        }

        public bool hasStopBG2
        {
            get
            {
                return prog.hasStopBG2;
            }
            set
            {
                prog.hasStopBG2 = value;
            }
        }

        public bool hasStopD1
        {
            get
            {
                return prog.hasStopD1;
            }
            set
            {
                prog.hasStopD1 = value;
            }
        }

        public bool hasStopD2
        {
            get
            {
                return prog.hasStopD2;
            }
            set
            {
                prog.hasStopD2 = value;
            }
        }

        public bool hasStopD3
        {
            get
            {
                return prog.hasStopD3;
            }
            set
            {
                prog.hasStopD3 = value;
            }
        }

        public bool hasStopDelay
        {
            get
            {
                return prog.hasStopDelay;
            }
            set
            {
                prog.hasStopDelay = value;
            }
        }

        public bool hasStopM
        {
            get
            {
                return prog.hasStopM;
            }
            set
            {
                prog.hasStopM = value;
            }
        }

        public bool hasStopT
        {
            get
            {
                return prog.hasStopT;
            }
            set
            {
                prog.hasStopT = value;
            }
        }

        public bool hasStopV
        {
            get
            {
                return prog.hasStopV;
            }
            set
            {
                prog.hasStopV = value;
            }
        }

        /// <summary>
        /// The stop group numbers its V flags as Vn1 to Vn4, while pause and resume use V1 to V4.
        /// The spellings must be kept as written because each maps to a different program member.
        /// </summary>
        public bool hasStopVn1
        {
            get
            {
                return prog.hasStopVn1;
            }
            set
            {
                prog.hasStopVn1 = value;
            }
        }

        public bool hasStopVn2
        {
            get
            {
                return prog.hasStopVn2;
            }
            set
            {
                prog.hasStopVn2 = value;
            }
        }

        public bool hasStopVn3
        {
            get
            {
                return prog.hasStopVn3;
            }
            set
            {
                prog.hasStopVn3 = value;
            }
        }

        public bool hasStopVn4
        {
            get
            {
                return prog.hasStopVn4;
            }
            set
            {
                prog.hasStopVn4 = value;
            }
        }

        /// <summary>
        /// hasTempo and hasDebounceTime below are the last forwarded flags. Every property after
        /// them except UseOldV5x is stored in this wrapper instead.
        /// </summary>
        public bool hasTempo
        {
            get
            {
                return prog.hasTempo;
            }
            set
            {
                prog.hasTempo = value;
            }
        }

        public bool hasDebounceTime
        {
            get
            {
                return prog.hasDebounceTime;
            }
            set
            {
                prog.hasDebounceTime = value;
            }
        }

        /// <summary>
        /// UseVarOpTemp1L through UseVarOpTemp3H are six auto-implemented flags, one for each of 1
        /// to 3 combined with L and H. They exist only in this instance, start false, and are never
        /// copied to the program.
        /// </summary>
        public bool UseVarOpTemp1L { get; set; }

        public bool UseVarOpTemp1H { get; set; }

        public bool UseVarOpTemp2L { get; set; }

        public bool UseVarOpTemp2H { get; set; }

        public bool UseVarOpTemp3L { get; set; }

        public bool UseVarOpTemp3H { get; set; }

        /// <summary>
        /// The six Interrupt variants are further independent flags. Setting UseVarOpTemp1L leaves
        /// UseVarOpTemp1LInterrupt false, and the reverse also holds.
        /// </summary>
        public bool UseVarOpTemp1LInterrupt { get; set; }

        public bool UseVarOpTemp1HInterrupt { get; set; }

        public bool UseVarOpTemp2LInterrupt { get; set; }

        public bool UseVarOpTemp2HInterrupt { get; set; }

        public bool UseVarOpTemp3LInterrupt { get; set; }

        public bool UseVarOpTemp3HInterrupt { get; set; }

        /// <summary>
        /// hasFgPwmOut, hasBg1PwmOut and hasBg2PwmOut sit beside the forwarded hasFg, hasBg1 and
        /// hasBg2 flags in name only. They are stored here, so a fresh ProgramConfig over the same
        /// program reports them as false.
        /// </summary>
        public bool hasFgPwmOut { get; set; }

        public bool hasBg1PwmOut { get; set; }

        public bool hasBg2PwmOut { get; set; }

        /// <summary>
        /// The three WaitPN flags complete the per-block wait sets, which already forward AN, DN,
        /// MN, TN and VN. Unlike those five, WaitPN values stay in this wrapper.
        /// </summary>
        public bool hasFgWaitPN { get; set; }

        public bool hasBg1WaitPN { get; set; }

        public bool hasBg2WaitPN { get; set; }

        /// <summary>
        /// HasVol and Vol are two distinct auto-properties, since C# names are case-sensitive. Lvd
        /// is a third. None of the three reaches the program, and each starts false.
        /// </summary>
        public bool HasVol { get; set; }
        public bool Lvd { get; set; }
        public bool Vol { get; set; }
        /// <summary>
        /// Has no setter, so code holding an IProgramConfig cannot change it through this class. It
        /// re-reads the program's lower-case useOldV5x member on every access.
        /// </summary>
        public bool UseOldV5x { get { return prog.useOldV5x; } } // 是否使用旧的V5.x编译器
    }
}
