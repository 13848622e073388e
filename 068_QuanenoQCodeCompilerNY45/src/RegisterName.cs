/*
 * Supplies the register names that the code in this namespace works with, as shared RegisterName
 * instances whose only readable content is the text ToString returns. System registers are built
 * once, as static fields, through a constructor that uppercases their text, so mixed-case literals
 * such as "Action1_RPT0" print as "ACTION1_RPT0". User registers come from UserRegister, which
 * keeps a lowercase "r" plus an index and caches each instance in a private static dictionary, so
 * a given index yields the same object on every call. Switch-based selectors return a per-port or
 * per-action instance from the fixed fields. GetMatrixRegisters builds three new names from a pin
 * and a port on every call.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode;
using Quaneno.Core;
namespace Quaneno.QCode.Compiler.NY45
{
    /// <summary>
    /// Instances can only be created inside the class, because both constructors are private.
    /// Equals is not overridden, so == and Equals compare references. Two instances with the same
    /// text are therefore different keys unless they come from the same static field or the same
    /// UserRegister cache entry. The sealed modifier stops derived types from adding other kinds of
    /// register name.
    /// </summary>
    sealed class RegisterName {

        /// <summary>
        /// Stays false for every instance built by the one-argument constructor. Only the
        /// two-argument constructor can set it, and in this class only UserRegister calls that
        /// constructor, passing true.
        /// </summary>
        private bool isUser = false;
        /// <summary>
        /// Shared by all callers for the life of the process. Only UserRegister writes to it, and
        /// it never removes an entry, so an index that has been looked up once keeps mapping to the
        /// same RegisterName object. Keys are the raw int indexes passed to UserRegister.
        /// </summary>
        private static Dictionary<int, RegisterName> userRegisterMaps =
            new Dictionary<int, RegisterName>();

        /// <summary>
        /// The empty-string initializer is overwritten by whichever constructor runs, so no
        /// instance keeps it. This text is what ToString hands back and is fixed after
        /// construction, because nothing else in the class assigns it.
        /// </summary>
        string name = "";



        /// <summary>
        /// Used for every system register. The text is stored uppercased with invariant-culture
        /// rules, so the stored spelling does not depend on the machine's current culture. For
        /// example, "Ch0_EnvAddr0" is stored as "CH0_ENVADDR0" and "r_pwm_status0" as
        /// "R_PWM_STATUS0". Text that is already uppercase, such as "__VAROP_TEMP1", comes out
        /// unchanged. isUser keeps its false default here.
        /// </summary>
        private RegisterName(string name) {
            this.name = name.ToUpperInvariant();

        }

        /// <summary>
        /// Keeps the text exactly as given, with no case change. This is why UserRegister's "r" +
        /// index stays lowercase, for example "r7", while all system names are uppercase. It is the
        /// only constructor that records the user flag.
        /// </summary>
        private RegisterName(string name,bool isUser)
        {
            this.name = name;
            this.isUser = isUser;
        }

        /// <summary>
        /// Check whether it's a specified user register;
        /// true  - a user register , false - system register
        /// </summary>
        public bool IsUserRegister
        {
            get
            {
                // Reports only which constructor built the instance; the text itself is not
                // examined. An instance from UserRegister returns true, and any static field or
                // GetMatrixRegisters result returns false.
                return isUser;
            }
        }

        /// <summary>
        /// Each of these fields is created once, during type initialization, in the order the
        /// initializers appear. After that, every reader of a given field gets the same instance.
        /// The CALL groups present are numbered 0 to 3 and 6 to 18, each with RPT0 to RPT3, and the
        /// text of each matches its field name.
        /// </summary>
        public static RegisterName CALL0_RPT0 = new RegisterName("CALL0_RPT0");
        public static RegisterName CALL0_RPT1 = new RegisterName("CALL0_RPT1");
        public static RegisterName CALL0_RPT2 = new RegisterName("CALL0_RPT2");
        public static RegisterName CALL0_RPT3 = new RegisterName("CALL0_RPT3");
        public static RegisterName CALL1_RPT0 = new RegisterName("CALL1_RPT0");
        public static RegisterName CALL1_RPT1 = new RegisterName("CALL1_RPT1");
        public static RegisterName CALL1_RPT2 = new RegisterName("CALL1_RPT2");
        public static RegisterName CALL1_RPT3 = new RegisterName("CALL1_RPT3");
        public static object CALL1_FG_RPT4 { get; internal set; }
        /// <summary>
        /// The CALL2 group has the same four-suffix pattern as the groups above it. Its literals
        /// are already uppercase, so the stored text equals the literal.
        /// </summary>
        public static RegisterName CALL2_RPT0 = new RegisterName("CALL2_RPT0");
        public static RegisterName CALL2_RPT1 = new RegisterName("CALL2_RPT1");
        public static RegisterName CALL2_RPT2 = new RegisterName("CALL2_RPT2");
        public static RegisterName CALL2_RPT3 = new RegisterName("CALL2_RPT3");
        public static RegisterName CALL3_RPT0 = new RegisterName("CALL3_RPT0");
        public static RegisterName CALL3_RPT1 = new RegisterName("CALL3_RPT1");
        public static RegisterName CALL3_RPT2 = new RegisterName("CALL3_RPT2");
        public static RegisterName CALL3_RPT3 = new RegisterName("CALL3_RPT3");
        /// <summary>
        /// The CALL numbering resumes at 6 and runs in steps of one to 18, four registers per
        /// number.
        /// </summary>
        public static RegisterName CALL6_RPT0 = new RegisterName("CALL6_RPT0");
        public static RegisterName CALL6_RPT1 = new RegisterName("CALL6_RPT1");
        public static RegisterName CALL6_RPT2 = new RegisterName("CALL6_RPT2");
        public static RegisterName CALL6_RPT3 = new RegisterName("CALL6_RPT3");
        public static RegisterName CALL7_RPT0 = new RegisterName("CALL7_RPT0");
        public static RegisterName CALL7_RPT1 = new RegisterName("CALL7_RPT1");
        public static RegisterName CALL7_RPT2 = new RegisterName("CALL7_RPT2");
        public static RegisterName CALL7_RPT3 = new RegisterName("CALL7_RPT3");
        public static RegisterName CALL8_RPT0 = new RegisterName("CALL8_RPT0");
        public static RegisterName CALL8_RPT1 = new RegisterName("CALL8_RPT1");
        public static RegisterName CALL8_RPT2 = new RegisterName("CALL8_RPT2");
        public static RegisterName CALL8_RPT3 = new RegisterName("CALL8_RPT3");
        public static RegisterName CALL9_RPT0 = new RegisterName("CALL9_RPT0");
        public static RegisterName CALL9_RPT1 = new RegisterName("CALL9_RPT1");
        public static RegisterName CALL9_RPT2 = new RegisterName("CALL9_RPT2");
        public static RegisterName CALL9_RPT3 = new RegisterName("CALL9_RPT3");
        /// <summary>
        /// CALL10 to CALL18 follow the same pattern. The digits sit inside the text, so CALL1_RPT0
        /// and CALL10_RPT0 are distinct names, for example "CALL1_RPT0" versus "CALL10_RPT0".
        /// </summary>
        public static RegisterName CALL10_RPT0 = new RegisterName("CALL10_RPT0");
        public static RegisterName CALL10_RPT1 = new RegisterName("CALL10_RPT1");
        public static RegisterName CALL10_RPT2 = new RegisterName("CALL10_RPT2");
        public static RegisterName CALL10_RPT3 = new RegisterName("CALL10_RPT3");
        public static RegisterName CALL11_RPT0 = new RegisterName("CALL11_RPT0");
        public static RegisterName CALL11_RPT1 = new RegisterName("CALL11_RPT1");
        public static RegisterName CALL11_RPT2 = new RegisterName("CALL11_RPT2");
        public static RegisterName CALL11_RPT3 = new RegisterName("CALL11_RPT3");
        public static RegisterName CALL12_RPT0 = new RegisterName("CALL12_RPT0");
        public static RegisterName CALL12_RPT1 = new RegisterName("CALL12_RPT1");
        public static RegisterName CALL12_RPT2 = new RegisterName("CALL12_RPT2");
        public static RegisterName CALL12_RPT3 = new RegisterName("CALL12_RPT3");
        public static RegisterName CALL13_RPT0 = new RegisterName("CALL13_RPT0");
        public static RegisterName CALL13_RPT1 = new RegisterName("CALL13_RPT1");
        public static RegisterName CALL13_RPT2 = new RegisterName("CALL13_RPT2");
        public static RegisterName CALL13_RPT3 = new RegisterName("CALL13_RPT3");
        public static RegisterName CALL14_RPT0 = new RegisterName("CALL14_RPT0");
        public static RegisterName CALL14_RPT1 = new RegisterName("CALL14_RPT1");
        public static RegisterName CALL14_RPT2 = new RegisterName("CALL14_RPT2");
        public static RegisterName CALL14_RPT3 = new RegisterName("CALL14_RPT3");
        public static RegisterName CALL15_RPT0 = new RegisterName("CALL15_RPT0");
        public static RegisterName CALL15_RPT1 = new RegisterName("CALL15_RPT1");
        public static RegisterName CALL15_RPT2 = new RegisterName("CALL15_RPT2");
        public static RegisterName CALL15_RPT3 = new RegisterName("CALL15_RPT3");
        public static RegisterName CALL16_RPT0 = new RegisterName("CALL16_RPT0");
        public static RegisterName CALL16_RPT1 = new RegisterName("CALL16_RPT1");
        public static RegisterName CALL16_RPT2 = new RegisterName("CALL16_RPT2");
        public static RegisterName CALL16_RPT3 = new RegisterName("CALL16_RPT3");
        public static RegisterName CALL17_RPT0 = new RegisterName("CALL17_RPT0");
        public static RegisterName CALL17_RPT1 = new RegisterName("CALL17_RPT1");
        public static RegisterName CALL17_RPT2 = new RegisterName("CALL17_RPT2");
        public static RegisterName CALL17_RPT3 = new RegisterName("CALL17_RPT3");
        public static RegisterName CALL18_RPT0 = new RegisterName("CALL18_RPT0");
        public static RegisterName CALL18_RPT1 = new RegisterName("CALL18_RPT1");
        public static RegisterName CALL18_RPT2 = new RegisterName("CALL18_RPT2");
        public static RegisterName CALL18_RPT3 = new RegisterName("CALL18_RPT3");

        /// <summary>
        /// This is the only way to read the stored text. System registers return their uppercased
        /// literal, such as "CH0_ENVADDR0" for the field CH0_ENVADDR0. User registers return "r"
        /// plus the index, such as "r3". Results from GetMatrixRegisters return their composed and
        /// uppercased text.
        /// </summary>
        public override string ToString() {
            return name;
        }

        /// <summary>
        /// Returns three new instances in a fixed order: the Buf, Old and Key variants for one
        /// output pin crossed with one input port. Nothing is cached, so two calls with the same
        /// arguments give equal text but different objects, and reference comparison treats them as
        /// different. The input port contributes its enum member name minus the first character, so
        /// MicronPort.PC contributes "C". Every result goes through the uppercasing constructor, so
        /// the suffixes print as "BUF", "OLD" and "KEY".
        /// </summary>
        public static IEnumerable<RegisterName> GetMatrixRegisters(PinName outputpin, MicronPort inputPort) {
            // A GND output pin takes a shorter text form that uses the literal "Gnd" instead of
            // the pin's Port and Feet values. For example, with inputPort = MicronPort.PC the
            // three names print as "R_MKEY_GNDCBUF", "R_MKEY_GNDCOLD" and "R_MKEY_GNDCKEY".
            if(outputpin == PinName.GND) {
                return new RegisterName[] {
                    new RegisterName("R_MKEY_Gnd"+inputPort.ToString().Substring(1)+"Buf"),
                    new RegisterName("R_MKEY_Gnd"+inputPort.ToString().Substring(1)+"Old"),
                    new RegisterName("R_MKEY_Gnd"+inputPort.ToString().Substring(1)+"Key")
                };
            }

            // Every other pin embeds its Port value as {0}, its Feet value as {1}, and the port
            // letter as {2}, each formatted by string.Format through its own ToString. The result
            // is then uppercased, so any lowercase text from those values is uppercased as well.
            // The order Buf, Old, Key matches the GND branch, so callers can index the three
            // entries the same way in both cases.
            return new RegisterName[] {
                new RegisterName(string.Format("R_MKEY_{0}{1}{2}Buf",outputpin.Port,outputpin.Feet,inputPort.ToString().Substring(1))),
                new RegisterName(string.Format("R_MKEY_{0}{1}{2}Old",outputpin.Port,outputpin.Feet,inputPort.ToString().Substring(1))),
                new RegisterName(string.Format("R_MKEY_{0}{1}{2}Key",outputpin.Port,outputpin.Feet,inputPort.ToString().Substring(1))),

            };
        }


        /// <summary>
        /// These fields, like all the fixed ones below, store uppercase text equal to the literal
        /// given here. Their field names match that text, so a field can be found by searching for
        /// the name it prints.
        /// </summary>
        public static RegisterName SPFS = new RegisterName("SPFS");
        public static RegisterName B1SPFS = new RegisterName("B1SPFS");
        public static RegisterName B2SPFS = new RegisterName("B2SPFS");
        public static RegisterName TTFS = new RegisterName("TTFS");
        public static RegisterName MTFS = new RegisterName("MTFS");
        /// <summary>
        /// Like the other fixed fields, this is a single instance shared by every reader.
        /// </summary>
        public static RegisterName MELODY_TIMER = new RegisterName("MELODY_TIMER");

        /// <summary>
        /// Maps a port to one of the eight KEYPx0_3 fields declared further down. Those fields are
        /// initialized during type initialization, before any static member is used, so they are
        /// already set when this method reads them. For example, MicronPort.PD returns KEYPD0_3,
        /// which prints "KEYPD0_3".
        /// </summary>
        public static RegisterName KEYPORT0_3(MicronPort p) {
            
            switch (p)
            {
                case MicronPort.PA: return KEYPA0_3;
                case MicronPort.PB: return KEYPB0_3;
                case MicronPort.PC: return KEYPC0_3;
                case MicronPort.PD: return KEYPD0_3;
                case MicronPort.PE: return KEYPE0_3;
                case MicronPort.PF: return KEYPF0_3;
                case MicronPort.PG: return KEYPG0_3;
                case MicronPort.PH: return KEYPH0_3;
                // Any MicronPort value other than PA to PH returns KEYPA0_3, the same instance as
                // PA. Callers therefore cannot tell such a value from PA by looking at the result.
                default: return KEYPA0_3;
            }
        }

        
        
        /// <summary>
        /// MIDI_RPT0 to MIDI_RPT4 form one group. MIDI_RPT5 is declared separately further down.
        /// </summary>
        public static RegisterName MIDI_RPT0 = new RegisterName("MIDI_RPT0");
        public static RegisterName MIDI_RPT1 = new RegisterName("MIDI_RPT1");
        public static RegisterName MIDI_RPT2 = new RegisterName("MIDI_RPT2");
        public static RegisterName MIDI_RPT3 = new RegisterName("MIDI_RPT3");
        public static RegisterName MIDI_RPT4 = new RegisterName("MIDI_RPT4");
        /// <summary>
        /// The field names here mix styles, such as CH0_ENVADDR0 beside Ch0_EnvAddr1, but the
        /// stored text is uppercased either way. "Ch0_EnvAddr0" prints as "CH0_ENVADDR0", and
        /// "Ch1_EnvAddr3" prints as "CH1_ENVADDR3" even though its field is CH1_ENVADDR3. Channels
        /// 0 and 1 each have addresses 0 to 4.
        /// </summary>
        public static RegisterName CH0_ENVADDR0 = new RegisterName("Ch0_EnvAddr0");
        public static RegisterName Ch0_EnvAddr1 = new RegisterName("Ch0_EnvAddr1");
        public static RegisterName Ch0_EnvAddr2 = new RegisterName("Ch0_EnvAddr2");
        public static RegisterName Ch0_EnvAddr3 = new RegisterName("Ch0_EnvAddr3");
        public static RegisterName Ch0_EnvAddr4 = new RegisterName("Ch0_EnvAddr4");
        public static RegisterName Ch1_EnvAddr0 = new RegisterName("Ch1_EnvAddr0");
        public static RegisterName Ch1_EnvAddr1 = new RegisterName("Ch1_EnvAddr1");
        public static RegisterName Ch1_EnvAddr2 = new RegisterName("Ch1_EnvAddr2");
        public static RegisterName CH1_ENVADDR3 = new RegisterName("Ch1_EnvAddr3");
        public static RegisterName CH1_ENVADDR4 = new RegisterName("Ch1_EnvAddr4");
        /// <summary>
        /// "Ch0_ENV" is stored as "CH0_ENV", and BeatL and BeatM become "BEATL" and "BEATM". The
        /// uppercase field names therefore match the printed text.
        /// </summary>
        public static RegisterName CH0_ENV = new RegisterName("Ch0_ENV");
        public static RegisterName CH1_ENV = new RegisterName("Ch1_ENV");
        public static RegisterName BEATL = new RegisterName("BeatL");
        public static RegisterName BEATM = new RegisterName("BeatM");
        public static RegisterName MIDI_ACC = new RegisterName("MIDI_ACC");
        public static RegisterName INT_FLAG = new RegisterName("INT_FLAG");
        public static RegisterName MIDI_TEMP = new RegisterName("MIDI_TEMP");
        public static RegisterName TPF = new RegisterName("TPF");
        public static RegisterName TTF = new RegisterName("TTF");
        public static RegisterName MUTE_CH = new RegisterName("MUTE_CH");
        public static RegisterName SINGLEF = new RegisterName("SINGLEF");
        public static RegisterName NOTE_ON = new RegisterName("NOTE_ON");


        /// <summary>
        /// The field names drop the "R_IR_" prefix that the text carries, so TX_L1 prints
        /// "R_IR_TX_L1". Search for the printed form with that prefix. Transmit and receive each
        /// have L1, L2, H1 and H2 entries.
        /// </summary>
        public static RegisterName TX_L1 = new RegisterName("R_IR_TX_L1");
        public static RegisterName TX_L2 = new RegisterName("R_IR_TX_L2");
        public static RegisterName TX_H1 = new RegisterName("R_IR_TX_H1");
        public static RegisterName TX_H2 = new RegisterName("R_IR_TX_H2");
        public static RegisterName RX_L1 = new RegisterName("R_IR_RX_L1");
        public static RegisterName RX_L2 = new RegisterName("R_IR_RX_L2");
        public static RegisterName RX_H1 = new RegisterName("R_IR_RX_H1");
        public static RegisterName RX_H2 = new RegisterName("R_IR_RX_H2");

        /// <summary>
        /// SCANID1, SCANID2, KEYTEMP and DEBOC1 print exactly as their field names.
        /// </summary>
        public static RegisterName SCANID1 = new RegisterName("SCANID1");
        public static RegisterName SCANID2 = new RegisterName("SCANID2");
        public static RegisterName KEYTEMP = new RegisterName("KEYTEMP");
        public static RegisterName DEBOC1 = new RegisterName("DEBOC1");

        public static RegisterName DEBOC2 = new RegisterName("DEBOC2");
        /// <summary>
        /// There are twenty-one TR fields, from TR1_4 to TR81_84, each naming a span of four
        /// numbers that starts where the previous one ended. For example, TR9_12 follows TR5_8.
        /// Text and field name are identical.
        /// </summary>
        public static RegisterName TR1_4 = new RegisterName("TR1_4");
        public static RegisterName TR5_8 = new RegisterName("TR5_8");
        public static RegisterName TR9_12 = new RegisterName("TR9_12");
        public static RegisterName TR13_16 = new RegisterName("TR13_16");
        public static RegisterName TR17_20 = new RegisterName("TR17_20");
        public static RegisterName TR21_24 = new RegisterName("TR21_24");
        public static RegisterName TR25_28 = new RegisterName("TR25_28");
        public static RegisterName TR29_32 = new RegisterName("TR29_32");
        public static RegisterName TR33_36 = new RegisterName("TR33_36");
        public static RegisterName TR37_40 = new RegisterName("TR37_40");
        public static RegisterName TR41_44 = new RegisterName("TR41_44");
        public static RegisterName TR45_48 = new RegisterName("TR45_48");
        public static RegisterName TR49_52 = new RegisterName("TR49_52");
        public static RegisterName TR53_56 = new RegisterName("TR53_56");
        public static RegisterName TR57_60 = new RegisterName("TR57_60");
        public static RegisterName TR61_64 = new RegisterName("TR61_64");
        public static RegisterName TR65_68 = new RegisterName("TR65_68");
        public static RegisterName TR69_72 = new RegisterName("TR69_72");
        public static RegisterName TR73_76 = new RegisterName("TR73_76");
        public static RegisterName TR77_80 = new RegisterName("TR77_80");
        public static RegisterName TR81_84 = new RegisterName("TR81_84");
        /// <summary>
        /// QIO_RPT0 to QIO_RPT5 give six entries, unlike the four-entry CALL groups.
        /// </summary>
        public static RegisterName QIO_RPT0 = new RegisterName("QIO_RPT0");
        public static RegisterName QIO_RPT1 = new RegisterName("QIO_RPT1");
        public static RegisterName QIO_RPT2 = new RegisterName("QIO_RPT2");
        public static RegisterName QIO_RPT3 = new RegisterName("QIO_RPT3");
        public static RegisterName QIO_RPT4 = new RegisterName("QIO_RPT4");
        public static RegisterName QIO_RPT5 = new RegisterName("QIO_RPT5");
        /// <summary>
        /// RANDOML and RANDOMH are stored as a pair of names, with no link between them beyond
        /// their spelling.
        /// </summary>
        public static RegisterName RANDOML = new RegisterName("RANDOML");
        public static RegisterName RANDOMH = new RegisterName("RANDOMH");
        /// <summary>
        /// The background groups 1 and 2 each have an H and an L name. The wave-mark and
        /// melody-mark names further down also come in groups 1 and 2.
        /// </summary>
        public static RegisterName BGROUND1H = new RegisterName("BGROUND1H");
        public static RegisterName BGROUND1L = new RegisterName("BGROUND1L");
        public static RegisterName BGROUND2H = new RegisterName("BGROUND2H");
        public static RegisterName BGROUND2L = new RegisterName("BGROUND2L");
        public static RegisterName WAVEMARK1 = new RegisterName("WAVEMARK1");
        public static RegisterName WAVEMARK_STATE1 = new RegisterName("WAVEMARK_STATE1");
        public static RegisterName WAVEMARK2 = new RegisterName("WAVEMARK2");
        public static RegisterName WAVEMARK_STATE2 = new RegisterName("WAVEMARK_STATE2");
        /// <summary>
        /// The delay names are split into foreground (FG) and background groups BG1 and BG2, each
        /// numbered 1 to 3, alongside the shared DELAY and DELAY_FLAG.
        /// </summary>
        public static RegisterName DELAY = new RegisterName("DELAY");
        public static RegisterName DELAY_FLAG = new RegisterName("DELAY_FLAG");
        public static RegisterName FG_DELAY1 = new RegisterName("FG_DELAY1");
        public static RegisterName FG_DELAY2 = new RegisterName("FG_DELAY2");
        public static RegisterName FG_DELAY3 = new RegisterName("FG_DELAY3");
        public static RegisterName BG1_DELAY1 = new RegisterName("BG1_DELAY1");
        public static RegisterName BG1_DELAY2 = new RegisterName("BG1_DELAY2");
        public static RegisterName BG1_DELAY3 = new RegisterName("BG1_DELAY3");
        public static RegisterName BG2_DELAY1 = new RegisterName("BG2_DELAY1");
        public static RegisterName BG2_DELAY2 = new RegisterName("BG2_DELAY2");
        public static RegisterName BG2_DELAY3 = new RegisterName("BG2_DELAY3");
        public static RegisterName INPUT_STATE1 = new RegisterName("INPUT_STATE1");
        public static RegisterName INPUT_STATE2 = new RegisterName("INPUT_STATE2");
        /// <summary>
        /// There is one loop name each for FG, BG1 and BG2, matching the three groups used in the
        /// delay names above.
        /// </summary>
        public static RegisterName FG_LOOP = new RegisterName("FG_LOOP");
        public static RegisterName BG1_LOOP = new RegisterName("BG1_LOOP");
        public static RegisterName BG2_LOOP = new RegisterName("BG2_LOOP");
        public static RegisterName MELODYMARK1 = new RegisterName("MELODYMARK1");
        public static RegisterName MELODYMARK_STATE1 = new RegisterName("MELODYMARK_STATE1");
        public static RegisterName MELODYMARK2 = new RegisterName("MELODYMARK2");
        public static RegisterName MELODYMARK_STATE2 = new RegisterName("MELODYMARK_STATE2");
        public static RegisterName SINGLE_BACKUP = new RegisterName("SINGLE_BACKUP");
        /// <summary>
        /// The PauseCount names and the PAUSED1 to PAUSED3 names each come in L, M and H forms,
        /// giving three names per set.
        /// </summary>
        public static RegisterName PauseCount_L = new RegisterName("PauseCount_L");
        public static RegisterName PauseCount_M = new RegisterName("PauseCount_M");
        public static RegisterName PauseCount_H = new RegisterName("PauseCount_H");
        public static RegisterName PAUSED1L = new RegisterName("PAUSED1L");
        public static RegisterName PAUSED1M = new RegisterName("PAUSED1M");
        public static RegisterName PAUSED1H = new RegisterName("PAUSED1H");
        public static RegisterName PAUSED2L = new RegisterName("PAUSED2L");
        public static RegisterName PAUSED2M = new RegisterName("PAUSED2M");
        public static RegisterName PAUSED2H = new RegisterName("PAUSED2H");
        public static RegisterName PAUSED3L = new RegisterName("PAUSED3L");
        public static RegisterName PAUSED3M = new RegisterName("PAUSED3M");
        public static RegisterName PAUSED3H = new RegisterName("PAUSED3H");
        public static RegisterName CHNO_BK = new RegisterName("CHNO_BK");
        public static RegisterName CH_STATE = new RegisterName("CH_STATE");
        public static RegisterName CH_ENV = new RegisterName("CH_ENV");
        public static RegisterName MPF = new RegisterName("MPF");
        public static RegisterName MTF = new RegisterName("MTF");
        public static RegisterName CH_NUM = new RegisterName("CH_NUM");
        /// <summary>
        /// The tempo values and their backups come as L and H pairs, printing exactly as their
        /// field names.
        /// </summary>
        public static RegisterName TEMPO_L = new RegisterName("TEMPO_L");
        public static RegisterName TEMPO_H = new RegisterName("TEMPO_H");
        public static RegisterName TEMPO_BACKL = new RegisterName("TEMPO_BACKL");
        public static RegisterName TEMPO_BACKH = new RegisterName("TEMPO_BACKH");
        public static RegisterName MIDI_DATAL = new RegisterName("MIDI_DATAL");
        public static RegisterName MIDI_DATAM = new RegisterName("MIDI_DATAM");
        public static RegisterName MIDI_TEMP1 = new RegisterName("MIDI_TEMP1");
        public static RegisterName MIDI_TEMP2 = new RegisterName("MIDI_TEMP2");
        public static RegisterName PITCH_TEMP = new RegisterName("PITCH_TEMP");
        public static RegisterName OCTAVE_TEMP = new RegisterName("OCTAVE_TEMP");
        /// <summary>
        /// This continues the MIDI_RPT group declared earlier, which stops at MIDI_RPT4.
        /// </summary>
        public static RegisterName MIDI_RPT5 = new RegisterName("MIDI_RPT5");
        /// <summary>
        /// Each channel from 0 to 3 gets the same block of twelve names: ENV_RPT0 to ENV_RPT5,
        /// TICKL, TICKM, SUB_PATCH, INSTL, INSTH and TYPE. The channel digit is the only difference
        /// between blocks, for example "CH2_TICKL" versus "CH3_TICKL".
        /// </summary>
        public static RegisterName CH0_ENV_RPT0 = new RegisterName("CH0_ENV_RPT0");
        public static RegisterName CH0_ENV_RPT1 = new RegisterName("CH0_ENV_RPT1");
        public static RegisterName CH0_ENV_RPT2 = new RegisterName("CH0_ENV_RPT2");
        public static RegisterName CH0_ENV_RPT3 = new RegisterName("CH0_ENV_RPT3");
        public static RegisterName CH0_ENV_RPT4 = new RegisterName("CH0_ENV_RPT4");
        public static RegisterName CH0_ENV_RPT5 = new RegisterName("CH0_ENV_RPT5");
        public static RegisterName CH0_TICKL = new RegisterName("CH0_TICKL");
        public static RegisterName CH0_TICKM = new RegisterName("CH0_TICKM");
        public static RegisterName CH0_SUB_PATCH = new RegisterName("CH0_SUB_PATCH");
        public static RegisterName CH0_INSTL = new RegisterName("CH0_INSTL");
        public static RegisterName CH0_INSTH = new RegisterName("CH0_INSTH");
        public static RegisterName CH0_TYPE = new RegisterName("CH0_TYPE");
        /// <summary>
        /// This is channel 1's copy of the twelve-name block, in the same order as channel 0's.
        /// </summary>
        public static RegisterName CH1_ENV_RPT0 = new RegisterName("CH1_ENV_RPT0");
        public static RegisterName CH1_ENV_RPT1 = new RegisterName("CH1_ENV_RPT1");
        public static RegisterName CH1_ENV_RPT2 = new RegisterName("CH1_ENV_RPT2");
        public static RegisterName CH1_ENV_RPT3 = new RegisterName("CH1_ENV_RPT3");
        public static RegisterName CH1_ENV_RPT4 = new RegisterName("CH1_ENV_RPT4");
        public static RegisterName CH1_ENV_RPT5 = new RegisterName("CH1_ENV_RPT5");
        public static RegisterName CH1_TICKL = new RegisterName("CH1_TICKL");
        public static RegisterName CH1_TICKM = new RegisterName("CH1_TICKM");
        public static RegisterName CH1_SUB_PATCH = new RegisterName("CH1_SUB_PATCH");
        public static RegisterName CH1_INSTL = new RegisterName("CH1_INSTL");
        public static RegisterName CH1_INSTH = new RegisterName("CH1_INSTH");
        public static RegisterName CH1_TYPE = new RegisterName("CH1_TYPE");
        /// <summary>
        /// This is channel 2's copy of the twelve-name block.
        /// </summary>
        public static RegisterName CH2_ENV_RPT0 = new RegisterName("CH2_ENV_RPT0");
        public static RegisterName CH2_ENV_RPT1 = new RegisterName("CH2_ENV_RPT1");
        public static RegisterName CH2_ENV_RPT2 = new RegisterName("CH2_ENV_RPT2");
        public static RegisterName CH2_ENV_RPT3 = new RegisterName("CH2_ENV_RPT3");
        public static RegisterName CH2_ENV_RPT4 = new RegisterName("CH2_ENV_RPT4");
        public static RegisterName CH2_ENV_RPT5 = new RegisterName("CH2_ENV_RPT5");
        public static RegisterName CH2_TICKL = new RegisterName("CH2_TICKL");
        public static RegisterName CH2_TICKM = new RegisterName("CH2_TICKM");
        public static RegisterName CH2_SUB_PATCH = new RegisterName("CH2_SUB_PATCH");
        public static RegisterName CH2_INSTL = new RegisterName("CH2_INSTL");
        public static RegisterName CH2_INSTH = new RegisterName("CH2_INSTH");
        public static RegisterName CH2_TYPE = new RegisterName("CH2_TYPE");
        /// <summary>
        /// This is channel 3's copy of the twelve-name block.
        /// </summary>
        public static RegisterName CH3_ENV_RPT0 = new RegisterName("CH3_ENV_RPT0");
        public static RegisterName CH3_ENV_RPT1 = new RegisterName("CH3_ENV_RPT1");
        public static RegisterName CH3_ENV_RPT2 = new RegisterName("CH3_ENV_RPT2");
        public static RegisterName CH3_ENV_RPT3 = new RegisterName("CH3_ENV_RPT3");
        public static RegisterName CH3_ENV_RPT4 = new RegisterName("CH3_ENV_RPT4");
        public static RegisterName CH3_ENV_RPT5 = new RegisterName("CH3_ENV_RPT5");
        public static RegisterName CH3_TICKL = new RegisterName("CH3_TICKL");
        public static RegisterName CH3_TICKM = new RegisterName("CH3_TICKM");
        public static RegisterName CH3_SUB_PATCH = new RegisterName("CH3_SUB_PATCH");
        public static RegisterName CH3_INSTL = new RegisterName("CH3_INSTL");
        public static RegisterName CH3_INSTH = new RegisterName("CH3_INSTH");
        public static RegisterName CH3_TYPE = new RegisterName("CH3_TYPE");
        /// <summary>
        /// The SR names per channel start at RPT2 and run to RPT5, so channels 0 to 3 each have
        /// four of them.
        /// </summary>
        public static RegisterName CH0_SR_RPT2 = new RegisterName("CH0_SR_RPT2");
        public static RegisterName CH0_SR_RPT3 = new RegisterName("CH0_SR_RPT3");
        public static RegisterName CH0_SR_RPT4 = new RegisterName("CH0_SR_RPT4");
        public static RegisterName CH0_SR_RPT5 = new RegisterName("CH0_SR_RPT5");
        public static RegisterName CH1_SR_RPT2 = new RegisterName("CH1_SR_RPT2");
        public static RegisterName CH1_SR_RPT3 = new RegisterName("CH1_SR_RPT3");
        public static RegisterName CH1_SR_RPT4 = new RegisterName("CH1_SR_RPT4");
        public static RegisterName CH1_SR_RPT5 = new RegisterName("CH1_SR_RPT5");
        public static RegisterName CH2_SR_RPT2 = new RegisterName("CH2_SR_RPT2");
        public static RegisterName CH2_SR_RPT3 = new RegisterName("CH2_SR_RPT3");
        public static RegisterName CH2_SR_RPT4 = new RegisterName("CH2_SR_RPT4");
        public static RegisterName CH2_SR_RPT5 = new RegisterName("CH2_SR_RPT5");
        public static RegisterName CH3_SR_RPT2 = new RegisterName("CH3_SR_RPT2");
        public static RegisterName CH3_SR_RPT3 = new RegisterName("CH3_SR_RPT3");
        public static RegisterName CH3_SR_RPT4 = new RegisterName("CH3_SR_RPT4");
        public static RegisterName CH3_SR_RPT5 = new RegisterName("CH3_SR_RPT5");
        /// <summary>
        /// These WAIT names print exactly as their field names. WAITVN, WAITVN1 and WAITVN2 are
        /// three separate names, not one name with variants.
        /// </summary>
        public static RegisterName WAITVN = new RegisterName("WAITVN");
        public static RegisterName WAITVN1 = new RegisterName("WAITVN1");
        public static RegisterName WAITVN2 = new RegisterName("WAITVN2");
        public static RegisterName WAITDN = new RegisterName("WAITDN");
        public static RegisterName WAITAN1 = new RegisterName("WAITAN1");
        public static RegisterName WAITAN2 = new RegisterName("WAITAN2");
        public static RegisterName WAITTN = new RegisterName("WAITTN");
        public static RegisterName WAITMN = new RegisterName("WAITMN");
        public static RegisterName WAIT_FLAG = new RegisterName("WAIT_FLAG");
        /// <summary>
        /// The RPT backup names run from 0 to 5, the same range as the ENV_RPT names.
        /// </summary>
        public static RegisterName RPT0_BACKUP = new RegisterName("RPT0_BACKUP");
        public static RegisterName RPT1_BACKUP = new RegisterName("RPT1_BACKUP");
        public static RegisterName RPT2_BACKUP = new RegisterName("RPT2_BACKUP");
        public static RegisterName RPT3_BACKUP = new RegisterName("RPT3_BACKUP");
        public static RegisterName RPT4_BACKUP = new RegisterName("RPT4_BACKUP");
        public static RegisterName RPT5_BACKUP = new RegisterName("RPT5_BACKUP");
        public static RegisterName ROD1_BACKUP = new RegisterName("ROD1_BACKUP");
        public static RegisterName ROD2_BACKUP = new RegisterName("ROD2_BACKUP");
        public static RegisterName TEMP1_BACKUP = new RegisterName("TEMP1_BACKUP");
        public static RegisterName TEMP2_BACKUP = new RegisterName("TEMP2_BACKUP");
        public static RegisterName TEMP3_BACKUP = new RegisterName("TEMP3_BACKUP");
        public static RegisterName TEMP4_BACKUP = new RegisterName("TEMP4_BACKUP");
        public static RegisterName RFC = new RegisterName("RFC");
        /// <summary>
        /// The literals are lowercase, but the one-argument constructor uppercases them, so
        /// ENV0_BACKUP0 prints "ENV0_BACKUP0" to match its field name.
        /// </summary>
        public static RegisterName ENV0_BACKUP0 = new RegisterName("env0_backup0");
        public static RegisterName ENV0_BACKUP1 = new RegisterName("env0_backup1");
        public static RegisterName ENV1_BACKUP0 = new RegisterName("env1_backup0");
        public static RegisterName ENV1_BACKUP1 = new RegisterName("env1_backup1");
        /// <summary>
        /// Channels 0 to 3 each get an L and an H velocity name.
        /// </summary>
        public static RegisterName CH0_VEL_L = new RegisterName("CH0_VEL_L");
        public static RegisterName CH0_VEL_H = new RegisterName("CH0_VEL_H");
        public static RegisterName CH1_VEL_L = new RegisterName("CH1_VEL_L");
        public static RegisterName CH1_VEL_H = new RegisterName("CH1_VEL_H");
        public static RegisterName CH2_VEL_L = new RegisterName("CH2_VEL_L");
        public static RegisterName CH2_VEL_H = new RegisterName("CH2_VEL_H");
        public static RegisterName CH3_VEL_L = new RegisterName("CH3_VEL_L");
        public static RegisterName CH3_VEL_H = new RegisterName("CH3_VEL_H");
        public static RegisterName CH_MUTE = new RegisterName("CH_MUTE");
        public static RegisterName NOTEON_STATE1 = new RegisterName("NOTEON_STATE1");
        public static RegisterName NOTEON_STATE2 = new RegisterName("NOTEON_STATE2");
        public static RegisterName CH_ADSR = new RegisterName("CH_ADSR");
        /// <summary>
        /// MIDI_BACKUP stands alone, and MIDI_BACKUP_RPT0 to MIDI_BACKUP_RPT5 follow below with six
        /// entries.
        /// </summary>
        public static RegisterName MIDI_BACKUP = new RegisterName("MIDI_BACKUP");
        public static RegisterName CH_TENUTO = new RegisterName("CH_TENUTO");
        public static RegisterName MIDI_BACKUP_RPT0 = new RegisterName("MIDI_BACKUP_RPT0");
        public static RegisterName MIDI_BACKUP_RPT1 = new RegisterName("MIDI_BACKUP_RPT1");
        public static RegisterName MIDI_BACKUP_RPT2 = new RegisterName("MIDI_BACKUP_RPT2");
        public static RegisterName MIDI_BACKUP_RPT3 = new RegisterName("MIDI_BACKUP_RPT3");
        public static RegisterName MIDI_BACKUP_RPT4 = new RegisterName("MIDI_BACKUP_RPT4");
        public static RegisterName MIDI_BACKUP_RPT5 = new RegisterName("MIDI_BACKUP_RPT5");
        /// <summary>
        /// Each channel from 0 to 3 has four names: TM_L, TM_H, BACK_TM_L and BACK_TM_H.
        /// </summary>
        public static RegisterName CH0_TM_L = new RegisterName("CH0_TM_L");
        public static RegisterName CH0_TM_H = new RegisterName("CH0_TM_H");
        public static RegisterName CH0_BACK_TM_L = new RegisterName("CH0_BACK_TM_L");
        public static RegisterName CH0_BACK_TM_H = new RegisterName("CH0_BACK_TM_H");
        public static RegisterName CH1_TM_L = new RegisterName("CH1_TM_L");
        public static RegisterName CH1_TM_H = new RegisterName("CH1_TM_H");
        public static RegisterName CH1_BACK_TM_L = new RegisterName("CH1_BACK_TM_L");
        public static RegisterName CH1_BACK_TM_H = new RegisterName("CH1_BACK_TM_H");
        public static RegisterName CH2_TM_L = new RegisterName("CH2_TM_L");
        public static RegisterName CH2_TM_H = new RegisterName("CH2_TM_H");
        public static RegisterName CH2_BACK_TM_L = new RegisterName("CH2_BACK_TM_L");
        public static RegisterName CH2_BACK_TM_H = new RegisterName("CH2_BACK_TM_H");
        public static RegisterName CH3_TM_L = new RegisterName("CH3_TM_L");
        public static RegisterName CH3_TM_H = new RegisterName("CH3_TM_H");
        public static RegisterName CH3_BACK_TM_L = new RegisterName("CH3_BACK_TM_L");
        public static RegisterName CH3_BACK_TM_H = new RegisterName("CH3_BACK_TM_H");
        /// <summary>
        /// These eight fields are the only values KEYPORT0_3 can return, with KEYPA0_3 doubling as
        /// its fallback. Port letters A to H match MicronPort.PA to PH in that method's switch.
        /// </summary>
        public static RegisterName KEYPA0_3 = new RegisterName("KEYPA0_3");
        public static RegisterName KEYPB0_3 = new RegisterName("KEYPB0_3");
        public static RegisterName KEYPC0_3 = new RegisterName("KEYPC0_3");
        public static RegisterName KEYPD0_3 = new RegisterName("KEYPD0_3");
        public static RegisterName KEYPE0_3 = new RegisterName("KEYPE0_3");
        public static RegisterName KEYPF0_3 = new RegisterName("KEYPF0_3");
        public static RegisterName KEYPG0_3 = new RegisterName("KEYPG0_3");
        public static RegisterName KEYPH0_3 = new RegisterName("KEYPH0_3");
        /// <summary>
        /// Ports A to H each get an FD name, printed as in the field name.
        /// </summary>
        public static RegisterName PA_FD = new RegisterName("PA_FD");
        public static RegisterName PB_FD = new RegisterName("PB_FD");
        public static RegisterName PC_FD = new RegisterName("PC_FD");
        public static RegisterName PD_FD = new RegisterName("PD_FD");
        public static RegisterName PE_FD = new RegisterName("PE_FD");
        public static RegisterName PF_FD = new RegisterName("PF_FD");
        public static RegisterName PG_FD = new RegisterName("PG_FD");
        public static RegisterName PH_FD = new RegisterName("PH_FD");
        /// <summary>
        /// Ports A to H each get a QIO name. QIO_Queue further down is a separate name printed as
        /// "R_QIO_QUEUE".
        /// </summary>
        public static RegisterName PA_QIO = new RegisterName("PA_QIO");
        public static RegisterName PB_QIO = new RegisterName("PB_QIO");
        public static RegisterName PC_QIO = new RegisterName("PC_QIO");
        public static RegisterName PD_QIO = new RegisterName("PD_QIO");
        public static RegisterName PE_QIO = new RegisterName("PE_QIO");
        public static RegisterName PF_QIO = new RegisterName("PF_QIO");
        public static RegisterName PG_QIO = new RegisterName("PG_QIO");
        public static RegisterName PH_QIO = new RegisterName("PH_QIO");
        /// <summary>
        /// Ports A to H each get a STATE name.
        /// </summary>
        public static RegisterName PA_STATE = new RegisterName("PA_STATE");
        public static RegisterName PB_STATE = new RegisterName("PB_STATE");
        public static RegisterName PC_STATE = new RegisterName("PC_STATE");
        public static RegisterName PD_STATE = new RegisterName("PD_STATE");
        public static RegisterName PE_STATE = new RegisterName("PE_STATE");
        public static RegisterName PF_STATE = new RegisterName("PF_STATE");
        public static RegisterName PG_STATE = new RegisterName("PG_STATE");
        public static RegisterName PH_STATE = new RegisterName("PH_STATE");
        /// <summary>
        /// PAM, PBM and PAUSEV print exactly as their field names.
        /// </summary>
        public static RegisterName PAM = new RegisterName("PAM");
        public static RegisterName PBM = new RegisterName("PBM");
        public static RegisterName PAUSEV = new RegisterName("PAUSEV");
        /// <summary>
        /// Actions 1 to 8 each get eleven names: RPT0 to RPT5, C1, C2, Port1, Port2 and the bare
        /// action name. The mixed-case literals are uppercased, so "Action1_Port1" prints
        /// "ACTION1_PORT1". The ACTIONCH selector methods at the end of the class pick from these
        /// groups by action number.
        /// </summary>
        public static RegisterName ACTION1_RPT0 = new RegisterName("Action1_RPT0");
        public static RegisterName ACTION1_RPT1 = new RegisterName("Action1_RPT1");
        public static RegisterName ACTION1_RPT2 = new RegisterName("Action1_RPT2");
        public static RegisterName ACTION1_RPT3 = new RegisterName("Action1_RPT3");
        public static RegisterName ACTION1_RPT4 = new RegisterName("Action1_RPT4");
        public static RegisterName ACTION1_RPT5 = new RegisterName("Action1_RPT5");
        public static RegisterName ACTION1_C1 = new RegisterName("Action1_C1");
        public static RegisterName ACTION1_C2 = new RegisterName("Action1_C2");
        public static RegisterName ACTION1_PORT1 = new RegisterName("Action1_Port1");
        public static RegisterName ACTION1_PORT2 = new RegisterName("Action1_Port2");
        public static RegisterName ACTION1 = new RegisterName("Action1");
        /// <summary>
        /// This is action 2's copy of the eleven-name group, in the same order as action 1's.
        /// </summary>
        public static RegisterName ACTION2_RPT0 = new RegisterName("Action2_RPT0");
        public static RegisterName ACTION2_RPT1 = new RegisterName("Action2_RPT1");
        public static RegisterName ACTION2_RPT2 = new RegisterName("Action2_RPT2");
        public static RegisterName ACTION2_RPT3 = new RegisterName("Action2_RPT3");
        public static RegisterName ACTION2_RPT4 = new RegisterName("Action2_RPT4");
        public static RegisterName ACTION2_RPT5 = new RegisterName("Action2_RPT5");
        public static RegisterName ACTION2_C1 = new RegisterName("Action2_C1");
        public static RegisterName ACTION2_C2 = new RegisterName("Action2_C2");
        public static RegisterName ACTION2_PORT1 = new RegisterName("Action2_Port1");
        public static RegisterName ACTION2_PORT2 = new RegisterName("Action2_Port2");
        public static RegisterName ACTION2 = new RegisterName("Action2");
        /// <summary>
        /// This is action 3's eleven-name group.
        /// </summary>
        public static RegisterName ACTION3_RPT0 = new RegisterName("Action3_RPT0");
        public static RegisterName ACTION3_RPT1 = new RegisterName("Action3_RPT1");
        public static RegisterName ACTION3_RPT2 = new RegisterName("Action3_RPT2");
        public static RegisterName ACTION3_RPT3 = new RegisterName("Action3_RPT3");
        public static RegisterName ACTION3_RPT4 = new RegisterName("Action3_RPT4");
        public static RegisterName ACTION3_RPT5 = new RegisterName("Action3_RPT5");
        public static RegisterName ACTION3_C1 = new RegisterName("Action3_C1");
        public static RegisterName ACTION3_C2 = new RegisterName("Action3_C2");
        public static RegisterName ACTION3_PORT1 = new RegisterName("Action3_Port1");
        public static RegisterName ACTION3_PORT2 = new RegisterName("Action3_Port2");
        public static RegisterName ACTION3 = new RegisterName("Action3");
        /// <summary>
        /// This is action 4's eleven-name group.
        /// </summary>
        public static RegisterName ACTION4_RPT0 = new RegisterName("Action4_RPT0");
        public static RegisterName ACTION4_RPT1 = new RegisterName("Action4_RPT1");
        public static RegisterName ACTION4_RPT2 = new RegisterName("Action4_RPT2");
        public static RegisterName ACTION4_RPT3 = new RegisterName("Action4_RPT3");
        public static RegisterName ACTION4_RPT4 = new RegisterName("Action4_RPT4");
        public static RegisterName ACTION4_RPT5 = new RegisterName("Action4_RPT5");
        public static RegisterName ACTION4_C1 = new RegisterName("Action4_C1");
        public static RegisterName ACTION4_C2 = new RegisterName("Action4_C2");
        public static RegisterName ACTION4_PORT1 = new RegisterName("Action4_Port1");
        public static RegisterName ACTION4_PORT2 = new RegisterName("Action4_Port2");
        public static RegisterName ACTION4 = new RegisterName("Action4");
        /// <summary>
        /// This is action 5's eleven-name group.
        /// </summary>
        public static RegisterName ACTION5_RPT0 = new RegisterName("Action5_RPT0");
        public static RegisterName ACTION5_RPT1 = new RegisterName("Action5_RPT1");
        public static RegisterName ACTION5_RPT2 = new RegisterName("Action5_RPT2");
        public static RegisterName ACTION5_RPT3 = new RegisterName("Action5_RPT3");
        public static RegisterName ACTION5_RPT4 = new RegisterName("Action5_RPT4");
        public static RegisterName ACTION5_RPT5 = new RegisterName("Action5_RPT5");
        public static RegisterName ACTION5_C1 = new RegisterName("Action5_C1");
        public static RegisterName ACTION5_C2 = new RegisterName("Action5_C2");
        public static RegisterName ACTION5_PORT1 = new RegisterName("Action5_Port1");
        public static RegisterName ACTION5_PORT2 = new RegisterName("Action5_Port2");
        public static RegisterName ACTION5 = new RegisterName("Action5");
        /// <summary>
        /// This is action 6's eleven-name group.
        /// </summary>
        public static RegisterName ACTION6_RPT0 = new RegisterName("Action6_RPT0");
        public static RegisterName ACTION6_RPT1 = new RegisterName("Action6_RPT1");
        public static RegisterName ACTION6_RPT2 = new RegisterName("Action6_RPT2");
        public static RegisterName ACTION6_RPT3 = new RegisterName("Action6_RPT3");
        public static RegisterName ACTION6_RPT4 = new RegisterName("Action6_RPT4");
        public static RegisterName ACTION6_RPT5 = new RegisterName("Action6_RPT5");
        public static RegisterName ACTION6_C1 = new RegisterName("Action6_C1");
        public static RegisterName ACTION6_C2 = new RegisterName("Action6_C2");
        public static RegisterName ACTION6_PORT1 = new RegisterName("Action6_Port1");
        public static RegisterName ACTION6_PORT2 = new RegisterName("Action6_Port2");
        public static RegisterName ACTION6 = new RegisterName("Action6");
        /// <summary>
        /// This is action 7's eleven-name group.
        /// </summary>
        public static RegisterName ACTION7_RPT0 = new RegisterName("Action7_RPT0");
        public static RegisterName ACTION7_RPT1 = new RegisterName("Action7_RPT1");
        public static RegisterName ACTION7_RPT2 = new RegisterName("Action7_RPT2");
        public static RegisterName ACTION7_RPT3 = new RegisterName("Action7_RPT3");
        public static RegisterName ACTION7_RPT4 = new RegisterName("Action7_RPT4");
        public static RegisterName ACTION7_RPT5 = new RegisterName("Action7_RPT5");
        public static RegisterName ACTION7_C1 = new RegisterName("Action7_C1");
        public static RegisterName ACTION7_C2 = new RegisterName("Action7_C2");
        public static RegisterName ACTION7_PORT1 = new RegisterName("Action7_Port1");
        public static RegisterName ACTION7_PORT2 = new RegisterName("Action7_Port2");
        public static RegisterName ACTION7 = new RegisterName("Action7");
        /// <summary>
        /// This is action 8's eleven-name group, the highest action number any ACTIONCH selector
        /// maps explicitly.
        /// </summary>
        public static RegisterName ACTION8_RPT0 = new RegisterName("Action8_RPT0");
        public static RegisterName ACTION8_RPT1 = new RegisterName("Action8_RPT1");
        public static RegisterName ACTION8_RPT2 = new RegisterName("Action8_RPT2");
        public static RegisterName ACTION8_RPT3 = new RegisterName("Action8_RPT3");
        public static RegisterName ACTION8_RPT4 = new RegisterName("Action8_RPT4");
        public static RegisterName ACTION8_RPT5 = new RegisterName("Action8_RPT5");
        public static RegisterName ACTION8_C1 = new RegisterName("Action8_C1");
        public static RegisterName ACTION8_C2 = new RegisterName("Action8_C2");
        public static RegisterName ACTION8_PORT1 = new RegisterName("Action8_Port1");
        public static RegisterName ACTION8_PORT2 = new RegisterName("Action8_Port2");
        public static RegisterName ACTION8 = new RegisterName("Action8");
        /// <summary>
        /// Two names cover the action ranges 1 to 4 and 5 to 8, the same split used by
        /// Action1_4_Loop and Action5_8_Loop below.
        /// </summary>
        public static RegisterName ACTION1_4_INT_RET = new RegisterName("ACTION1_4_INT_RET");
        public static RegisterName ACTION5_8_INT_RET = new RegisterName("ACTION5_8_INT_RET");
        /// <summary>
        /// Lettered ports A to H and numbered ports 1 to 6 each get an AIO name, fourteen names in
        /// all.
        /// </summary>
        public static RegisterName PA_AIO = new RegisterName("PA_AIO");
        public static RegisterName PB_AIO = new RegisterName("PB_AIO");
        public static RegisterName PC_AIO = new RegisterName("PC_AIO");
        public static RegisterName PD_AIO = new RegisterName("PD_AIO");
        public static RegisterName PE_AIO = new RegisterName("PE_AIO");
        public static RegisterName PF_AIO = new RegisterName("PF_AIO");
        public static RegisterName PG_AIO = new RegisterName("PG_AIO");
        public static RegisterName PH_AIO = new RegisterName("PH_AIO");
        public static RegisterName P1_AIO = new RegisterName("P1_AIO");
        public static RegisterName P2_AIO = new RegisterName("P2_AIO");
        public static RegisterName P3_AIO = new RegisterName("P3_AIO");
        public static RegisterName P4_AIO = new RegisterName("P4_AIO");
        public static RegisterName P5_AIO = new RegisterName("P5_AIO");
        public static RegisterName P6_AIO = new RegisterName("P6_AIO");
        public static RegisterName TIME_PATH = new RegisterName("TIME_PATH");
        public static RegisterName TIME_PATH_RET = new RegisterName("TIME_PATH_RET");
        /// <summary>
        /// Actions 1 to 8 each have a PERIOD name. These are reached by field, because no ACTIONCH
        /// selector in this class returns them.
        /// </summary>
        public static RegisterName ACTION1_PERIOD = new RegisterName("ACTION1_PERIOD");
        public static RegisterName ACTION2_PERIOD = new RegisterName("ACTION2_PERIOD");
        public static RegisterName ACTION3_PERIOD = new RegisterName("ACTION3_PERIOD");
        public static RegisterName ACTION4_PERIOD = new RegisterName("ACTION4_PERIOD");
        public static RegisterName ACTION5_PERIOD = new RegisterName("ACTION5_PERIOD");
        public static RegisterName ACTION6_PERIOD = new RegisterName("ACTION6_PERIOD");
        public static RegisterName ACTION7_PERIOD = new RegisterName("ACTION7_PERIOD");
        public static RegisterName ACTION8_PERIOD = new RegisterName("ACTION8_PERIOD");
        public static RegisterName DEBOUNCE_H = new RegisterName("DEBOUNCE_H");
        public static RegisterName DEBOUNCE_L = new RegisterName("DEBOUNCE_L");
        /// <summary>
        /// MARK1 and MARK2 exist for each action from 1 to 8. ACTION_MARK_STATE1 and
        /// ACTION_MARK_STATE2 follow as two shared names.
        /// </summary>
        public static RegisterName ACTION1_MARK1 = new RegisterName("ACTION1_MARK1");
        public static RegisterName ACTION2_MARK1 = new RegisterName("ACTION2_MARK1");
        public static RegisterName ACTION3_MARK1 = new RegisterName("ACTION3_MARK1");
        public static RegisterName ACTION4_MARK1 = new RegisterName("ACTION4_MARK1");
        public static RegisterName ACTION5_MARK1 = new RegisterName("ACTION5_MARK1");
        public static RegisterName ACTION6_MARK1 = new RegisterName("ACTION6_MARK1");
        public static RegisterName ACTION7_MARK1 = new RegisterName("ACTION7_MARK1");
        public static RegisterName ACTION8_MARK1 = new RegisterName("ACTION8_MARK1");
        public static RegisterName ACTION1_MARK2 = new RegisterName("ACTION1_MARK2");
        public static RegisterName ACTION2_MARK2 = new RegisterName("ACTION2_MARK2");
        public static RegisterName ACTION3_MARK2 = new RegisterName("ACTION3_MARK2");
        public static RegisterName ACTION4_MARK2 = new RegisterName("ACTION4_MARK2");
        public static RegisterName ACTION5_MARK2 = new RegisterName("ACTION5_MARK2");
        public static RegisterName ACTION6_MARK2 = new RegisterName("ACTION6_MARK2");
        public static RegisterName ACTION7_MARK2 = new RegisterName("ACTION7_MARK2");
        public static RegisterName ACTION8_MARK2 = new RegisterName("ACTION8_MARK2");
        public static RegisterName ACTION_MARK_STATE1 = new RegisterName("ACTION_MARK_STATE1");
        public static RegisterName ACTION_MARK_STATE2 = new RegisterName("ACTION_MARK_STATE2");
        /// <summary>
        /// "Action1_4_loop" is stored as "ACTION1_4_LOOP", so the printed text is all uppercase
        /// even though the field name is not.
        /// </summary>
        public static RegisterName Action1_4_Loop = new RegisterName("Action1_4_loop");
        public static RegisterName Action5_8_Loop = new RegisterName("Action5_8_loop");
        /// <summary>
        /// Channels 0 and 1 each have ToneOutF and ToneOutP names, and "CH0_ToneOutF" prints
        /// "CH0_TONEOUTF".
        /// </summary>
        public static RegisterName CH0_ToneOutF = new RegisterName("CH0_ToneOutF");
        public static RegisterName CH0_ToneOutP = new RegisterName("CH0_ToneOutP");
        public static RegisterName CH1_ToneOutF = new RegisterName("CH1_ToneOutF");
        public static RegisterName CH1_ToneOutP = new RegisterName("CH1_ToneOutP");
        /// <summary>
        /// The fade names per channel are Index1, Index2 and Step, uppercased when stored.
        /// </summary>
        public static RegisterName CH0_ToneFadeIndex1 = new RegisterName("CH0_ToneFadeIndex1");
        public static RegisterName CH0_ToneFadeIndex2 = new RegisterName("CH0_ToneFadeIndex2");
        public static RegisterName CH0_ToneFadeStep = new RegisterName("CH0_ToneFadeStep");
        public static RegisterName CH1_ToneFadeIndex1 = new RegisterName("CH1_ToneFadeIndex1");
        public static RegisterName CH1_ToneFadeIndex2 = new RegisterName("CH1_ToneFadeIndex2");
        public static RegisterName CH1_ToneFadeStep = new RegisterName("CH1_ToneFadeStep");
        /// <summary>
        /// ToneOutC1 to ToneOutC3 exist for channels 0 and 1.
        /// </summary>
        public static RegisterName CH0_ToneOutC1 = new RegisterName("CH0_ToneOutC1");
        public static RegisterName CH0_ToneOutC2 = new RegisterName("CH0_ToneOutC2");
        public static RegisterName CH0_ToneOutC3 = new RegisterName("CH0_ToneOutC3");

        public static RegisterName CH1_ToneOutC1 = new RegisterName("CH1_ToneOutC1");
        public static RegisterName CH1_ToneOutC2 = new RegisterName("CH1_ToneOutC2");
        public static RegisterName CH1_ToneOutC3 = new RegisterName("CH1_ToneOutC3");
        /// <summary>
        /// The SCRX names keep their "R_" prefix. "R_SCRX_Flag" prints "R_SCRX_FLAG".
        /// </summary>
        public static RegisterName R_SCRX_DAT0 = new RegisterName("R_SCRX_DAT0");
        public static RegisterName R_SCRX_DAT1 = new RegisterName("R_SCRX_DAT1");
        public static RegisterName R_SCRX_DAT2 = new RegisterName("R_SCRX_DAT2");
        public static RegisterName R_SCRX_DAT3 = new RegisterName("R_SCRX_DAT3");
        public static RegisterName R_SCRX_CNT = new RegisterName("R_SCRX_CNT");
        public static RegisterName R_SCRX_TOCNT = new RegisterName("R_SCRX_TOCNT");
        public static RegisterName R_SCRX_Flag = new RegisterName("R_SCRX_Flag");
        public static RegisterName QIO_Queue = new RegisterName("R_QIO_Queue");
        /// <summary>
        /// These R_MKEY names are fixed singletons. The per-pin R_MKEY names are not stored here
        /// but built on demand by GetMatrixRegisters.
        /// </summary>
        public static RegisterName R_MKEY_SCANIDX = new RegisterName("R_MKEY_SCANIDX");
        public static RegisterName R_MKEY_SCANIDX_H = new RegisterName("R_MKEY_SCANIDX_H");
        public static RegisterName R_MKEY_DBCNTL = new RegisterName("R_MKEY_DBCNTL");
        public static RegisterName R_MKEY_DBCNTM = new RegisterName("R_MKEY_DBCNTM");
        public static RegisterName R_MKEY_DBCNTH = new RegisterName("R_MKEY_DBCNTH");
        public static RegisterName R_MKEY_DBSETL = new RegisterName("R_MKEY_DBSETL");
        public static RegisterName R_MKEY_DBSETM = new RegisterName("R_MKEY_DBSETM");
        public static RegisterName R_MKEY_DBSETH = new RegisterName("R_MKEY_DBSETH");
        public static RegisterName R_MKEY_Status = new RegisterName("R_MKEY_Status");
        public static RegisterName R_MKEY_DlySync = new RegisterName("R_MKEY_DlySync");
        /// <summary>
        /// Each port from A to H has a Buf, Old and Key name, in the same order as
        /// GetMatrixRegisters returns its three. "R_DKEY_PABuf" is stored as "R_DKEY_PABUF",
        /// matching the field name.
        /// </summary>
        public static RegisterName R_DKEY_PABUF = new RegisterName("R_DKEY_PABuf");
        public static RegisterName R_DKEY_PAOLD = new RegisterName("R_DKEY_PAOld");
        public static RegisterName R_DKEY_PAKEY = new RegisterName("R_DKEY_PAKey");
        public static RegisterName R_DKEY_PBBUF = new RegisterName("R_DKEY_PBBuf");
        public static RegisterName R_DKEY_PBOLD = new RegisterName("R_DKEY_PBOld");
        public static RegisterName R_DKEY_PBKEY = new RegisterName("R_DKEY_PBKey");
        public static RegisterName R_DKEY_PCBUF = new RegisterName("R_DKEY_PCBuf");
        public static RegisterName R_DKEY_PCOLD = new RegisterName("R_DKEY_PCOld");
        public static RegisterName R_DKEY_PCKEY = new RegisterName("R_DKEY_PCKey");
        public static RegisterName R_DKEY_PDBUF = new RegisterName("R_DKEY_PDBuf");
        public static RegisterName R_DKEY_PDOLD = new RegisterName("R_DKEY_PDOld");
        public static RegisterName R_DKEY_PDKEY = new RegisterName("R_DKEY_PDKey");
        public static RegisterName R_DKEY_PEBUF = new RegisterName("R_DKEY_PEBuf");
        public static RegisterName R_DKEY_PEOLD = new RegisterName("R_DKEY_PEOld");
        public static RegisterName R_DKEY_PEKEY = new RegisterName("R_DKEY_PEKey");
        public static RegisterName R_DKEY_PFBUF = new RegisterName("R_DKEY_PFBuf");
        public static RegisterName R_DKEY_PFOLD = new RegisterName("R_DKEY_PFOld");
        public static RegisterName R_DKEY_PFKEY = new RegisterName("R_DKEY_PFKey");
        public static RegisterName R_DKEY_PGBUF = new RegisterName("R_DKEY_PGBuf");
        public static RegisterName R_DKEY_PGOLD = new RegisterName("R_DKEY_PGOld");
        public static RegisterName R_DKEY_PGKEY = new RegisterName("R_DKEY_PGKey");
        public static RegisterName R_DKEY_PHBUF = new RegisterName("R_DKEY_PHBuf");
        public static RegisterName R_DKEY_PHOLD = new RegisterName("R_DKEY_PHOld");
        public static RegisterName R_DKEY_PHKEY = new RegisterName("R_DKEY_PHKey");
        /// <summary>
        /// Stored as "R_SYS_SLPCNT0" after uppercasing.
        /// </summary>
        public static RegisterName R_SYS_SlpCnt0 = new RegisterName("R_SYS_SlpCnt0");
        /// <summary>
        /// The field names drop the "R_" prefix the text carries, so LVD_StatusOld prints
        /// "R_LVD_STATUSOLD" and LVD_Count0 prints "R_LVD_COUNT0".
        /// </summary>
        public static RegisterName LVD_StatusOld = new RegisterName("R_LVD_StatusOld");
        public static RegisterName LVD_StatusNew = new RegisterName("R_LVD_StatusNew");
        public static RegisterName LVD_Temp = new RegisterName("R_LVD_Temp");
        public static RegisterName LVD_Count0 = new RegisterName("R_LVD_Count0");
        public static RegisterName LVD_Count1 = new RegisterName("R_LVD_Count1");
        /// <summary>
        /// The text keeps a double-underscore prefix that the field names lack, so VAROP_TEMP1
        /// prints "__VAROP_TEMP1". There are three temp sets, each with a whole, an L and an H
        /// name.
        /// </summary>
        public static RegisterName VAROP_TEMP1 = new RegisterName("__VAROP_TEMP1");
        public static RegisterName VAROP_TEMP1L = new RegisterName("__VAROP_TEMP1L");
        public static RegisterName VAROP_TEMP1H = new RegisterName("__VAROP_TEMP1H");
        public static RegisterName VAROP_TEMP2 = new RegisterName("__VAROP_TEMP2");
        public static RegisterName VAROP_TEMP2L = new RegisterName("__VAROP_TEMP2L");
        public static RegisterName VAROP_TEMP2H = new RegisterName("__VAROP_TEMP2H");
        public static RegisterName VAROP_TEMP3 = new RegisterName("__VAROP_TEMP3");
        public static RegisterName VAROP_TEMP3L = new RegisterName("__VAROP_TEMP3L");
        public static RegisterName VAROP_TEMP3H = new RegisterName("__VAROP_TEMP3H");
        /// <summary>
        /// Backups exist only for the L and H halves of the three VAROP temp sets, not for the
        /// whole names.
        /// </summary>
        public static RegisterName VAROP_TEMP1L_BACKUP = new RegisterName("__VAROP_TEMP1L_BACKUP");
        public static RegisterName VAROP_TEMP1H_BACKUP = new RegisterName("__VAROP_TEMP1H_BACKUP");
        public static RegisterName VAROP_TEMP2L_BACKUP = new RegisterName("__VAROP_TEMP2L_BACKUP");
        public static RegisterName VAROP_TEMP2H_BACKUP = new RegisterName("__VAROP_TEMP2H_BACKUP");
        public static RegisterName VAROP_TEMP3L_BACKUP = new RegisterName("__VAROP_TEMP3L_BACKUP");
        public static RegisterName VAROP_TEMP3H_BACKUP = new RegisterName("__VAROP_TEMP3H_BACKUP");
        /// <summary>
        /// The literals are lowercase, so these print with the "R_PWM_" prefix in capitals, for
        /// example PWM_DUTY0 becomes "R_PWM_DUTY0". The field name has no "R_" part.
        /// </summary>
        public static RegisterName PWM_STATUS0 = new RegisterName("r_pwm_status0");
        public static RegisterName PWM_STATUS1 = new RegisterName("r_pwm_status1");
        public static RegisterName PWM_TIMER0 = new RegisterName("r_pwm_timer0");
        public static RegisterName PWM_TIMER1 = new RegisterName("r_pwm_timer1");
        public static RegisterName PWM_TIMER2 = new RegisterName("r_pwm_timer2");
        public static RegisterName PWM_TIMER3 = new RegisterName("r_pwm_timer3");
        public static RegisterName PWM_PORT = new RegisterName("r_pwm_port");
        public static RegisterName PWM_PIN = new RegisterName("r_pwm_pin");
        public static RegisterName PWM_DUTY0 = new RegisterName("r_pwm_duty0");
        public static RegisterName PWM_DUTY1 = new RegisterName("r_pwm_duty1");
        public static RegisterName PWM_CNT0 = new RegisterName("r_pwm_cnt0");
        public static RegisterName PWM_CNT1 = new RegisterName("r_pwm_cnt1");
        /// <summary>
        /// Field WAITPN prints "R_WAITPN".
        /// </summary>
        public static RegisterName WAITPN = new RegisterName("R_WaitPN");
        /// <summary>
        /// The text is shorter than the field name: SUBROUTINE_FG_RPT0 prints "__SUB_FG_RPT0". FG,
        /// BG1 and BG2 each have RPT0 to RPT3 and a TEMP name.
        /// </summary>
        public static RegisterName SUBROUTINE_FG_RPT0 = new RegisterName("__SUB_FG_RPT0");
        public static RegisterName SUBROUTINE_FG_RPT1 = new RegisterName("__SUB_FG_RPT1");
        public static RegisterName SUBROUTINE_FG_RPT2 = new RegisterName("__SUB_FG_RPT2");
        public static RegisterName SUBROUTINE_FG_RPT3 = new RegisterName("__SUB_FG_RPT3");
        public static RegisterName SUBROUTINE_BG1_RPT0 = new RegisterName("__SUB_BG1_RPT0");
        public static RegisterName SUBROUTINE_BG1_RPT1 = new RegisterName("__SUB_BG1_RPT1");
        public static RegisterName SUBROUTINE_BG1_RPT2 = new RegisterName("__SUB_BG1_RPT2");
        public static RegisterName SUBROUTINE_BG1_RPT3 = new RegisterName("__SUB_BG1_RPT3");
        public static RegisterName SUBROUTINE_BG2_RPT0 = new RegisterName("__SUB_BG2_RPT0");
        public static RegisterName SUBROUTINE_BG2_RPT1 = new RegisterName("__SUB_BG2_RPT1");
        public static RegisterName SUBROUTINE_BG2_RPT2 = new RegisterName("__SUB_BG2_RPT2");
        public static RegisterName SUBROUTINE_BG2_RPT3 = new RegisterName("__SUB_BG2_RPT3");
        public static RegisterName SUBROUTINE_FG_TEMP = new RegisterName("__SUB_FG_TEMP");
        public static RegisterName SUBROUTINE_BG1_TEMP = new RegisterName("__SUB_BG1_TEMP");
        public static RegisterName SUBROUTINE_BG2_TEMP = new RegisterName("__SUB_BG2_TEMP");
        /// <summary>
        /// Field MID_RapidFlag prints "R_MID_RAPIDFLAG".
        /// </summary>
        public static RegisterName MID_RapidFlag = new RegisterName("R_MID_RapidFlag");
        /// <summary>
        /// _TEMP1 to _TEMP7 keep a single leading underscore. They are separate names from the
        /// double-underscore VAROP temps and the TEMP1 to TEMP4 backups above.
        /// </summary>
        public static RegisterName _TEMP1 = new RegisterName("_TEMP1");
        public static RegisterName _TEMP2 = new RegisterName("_TEMP2");
        public static RegisterName _TEMP3 = new RegisterName("_TEMP3");
        public static RegisterName _TEMP4 = new RegisterName("_TEMP4");
        public static RegisterName _TEMP5 = new RegisterName("_TEMP5");
        public static RegisterName _TEMP6 = new RegisterName("_TEMP6");
        public static RegisterName _TEMP7 = new RegisterName("_TEMP7");
        /// <summary>
        /// CH_RL and CH_RH carry no channel number, and channels 0 to 3 then each get their own RL
        /// and RH pair.
        /// </summary>
        public static RegisterName CH_RL = new RegisterName("CH_RL");
        public static RegisterName CH_RH = new RegisterName("CH_RH");
        public static RegisterName CH0_RL = new RegisterName("CH0_RL");
        public static RegisterName CH0_RH = new RegisterName("CH0_RH");
        public static RegisterName CH1_RL = new RegisterName("CH1_RL");
        public static RegisterName CH1_RH = new RegisterName("CH1_RH");
        public static RegisterName CH2_RL = new RegisterName("CH2_RL");
        public static RegisterName CH2_RH = new RegisterName("CH2_RH");
        public static RegisterName CH3_RL = new RegisterName("CH3_RL");
        public static RegisterName CH3_RH = new RegisterName("CH3_RH");
        /// <summary>
        /// RPT0 to RPT3 are bare names. Their backups, RPT0_BACKUP to RPT5_BACKUP, are declared
        /// above.
        /// </summary>
        public static RegisterName RPT0 = new RegisterName("RPT0");
        public static RegisterName RPT1 = new RegisterName("RPT1");
        public static RegisterName RPT2 = new RegisterName("RPT2");
        public static RegisterName RPT3 = new RegisterName("RPT3");



        /// <summary>
        /// Returns the user register for an index, creating it on first request. Unlike the system
        /// fields, the text is not uppercased and the instance reports IsUserRegister as true. For
        /// example, UserRegister(5) returns an instance printing "r5", and a second UserRegister(5)
        /// returns that same object, so reference comparison between the two succeeds.
        /// </summary>
        public static RegisterName UserRegister(int index) {

            // The dictionary lookup decides whether this is the first request for the index.
            // Without the check, each call would build a new instance and replace the cached one,
            // and earlier callers would hold objects that no longer match by reference.
            if (!userRegisterMaps.ContainsKey(index))
            {

                // Goes through the two-argument constructor so that the lowercase "r" survives and
                // the user flag is set. The index is formatted with int.ToString, so 12 gives
                // "r12".
                RegisterName rn = new RegisterName("r" + index.ToString(), true);

                // This stores the new instance under its index, and that entry answers every later
                // request for the index.
                userRegisterMaps[index] = rn;
            }
            
               // Both paths end here, so the first caller and every later caller get the instance
               // stored in the dictionary.
               return userRegisterMaps[index];
        }


        /// <summary>
        /// Returns RPT0 for action 1 to 8. Any other value, including 0 and 9, falls back to
        /// ACTION1_RPT0. ACTIONCH_RPT0(3) returns ACTION3_RPT0, which prints "ACTION3_RPT0".
        /// </summary>
        public static RegisterName ACTIONCH_RPT0(int ch)
        {

            switch (ch)
            {
                case 1 : return ACTION1_RPT0;
                case 2 : return ACTION2_RPT0;
                case 3 : return ACTION3_RPT0;
                case 4 : return ACTION4_RPT0;
                case 5 : return ACTION5_RPT0;
                case 6 : return ACTION6_RPT0;
                case 7 : return ACTION7_RPT0;
                case 8 : return ACTION8_RPT0;
                // With an out-of-range number the result is the same instance as action 1's, so it
                // cannot be told apart from a real request for action 1.
                default: return ACTION1_RPT0;
            }

        }


        /// <summary>
        /// Works like ACTIONCH_RPT0 but for the RPT1 names. For example, 6 gives ACTION6_RPT1, and
        /// any value outside 1 to 8 gives ACTION1_RPT1.
        /// </summary>
        public static RegisterName ACTIONCH_RPT1(int ch)
        {

            switch (ch)
            {
                case 1: return ACTION1_RPT1;
                case 2: return ACTION2_RPT1;
                case 3: return ACTION3_RPT1;
                case 4: return ACTION4_RPT1;
                case 5: return ACTION5_RPT1;
                case 6: return ACTION6_RPT1;
                case 7: return ACTION7_RPT1;
                case 8: return ACTION8_RPT1;
                default: return ACTION1_RPT1;
            }

        }

        /// <summary>
        /// Works the same way for RPT2: 2 gives ACTION2_RPT2, and out-of-range values give
        /// ACTION1_RPT2.
        /// </summary>
        public static RegisterName ACTIONCH_RPT2(int ch)
        {

            switch (ch)
            {
                case 1: return ACTION1_RPT2;
                case 2: return ACTION2_RPT2;
                case 3: return ACTION3_RPT2;
                case 4: return ACTION4_RPT2;
                case 5: return ACTION5_RPT2;
                case 6: return ACTION6_RPT2;
                case 7: return ACTION7_RPT2;
                case 8: return ACTION8_RPT2;
                default: return ACTION1_RPT2;
            }

        }

        /// <summary>
        /// Works the same way for RPT3: 8 gives ACTION8_RPT3, and 0 gives ACTION1_RPT3.
        /// </summary>
        public static RegisterName ACTIONCH_RPT3(int ch)
        {

            switch (ch)
            {
                case 1: return ACTION1_RPT3;
                case 2: return ACTION2_RPT3;
                case 3: return ACTION3_RPT3;
                case 4: return ACTION4_RPT3;
                case 5: return ACTION5_RPT3;
                case 6: return ACTION6_RPT3;
                case 7: return ACTION7_RPT3;
                case 8: return ACTION8_RPT3;
                default: return ACTION1_RPT3;
            }

        }

        /// <summary>
        /// Works the same way for RPT4: 4 gives ACTION4_RPT4, and 10 falls back to ACTION1_RPT4.
        /// </summary>
        public static RegisterName ACTIONCH_RPT4(int ch)
        {

            switch (ch)
            {
                case 1: return ACTION1_RPT4;
                case 2: return ACTION2_RPT4;
                case 3: return ACTION3_RPT4;
                case 4: return ACTION4_RPT4;
                case 5: return ACTION5_RPT4;
                case 6: return ACTION6_RPT4;
                case 7: return ACTION7_RPT4;
                case 8: return ACTION8_RPT4;
                default: return ACTION1_RPT4;
            }

        }

        /// <summary>
        /// Works the same way for RPT5: 5 gives ACTION5_RPT5, and a negative value falls back to
        /// ACTION1_RPT5.
        /// </summary>
        public static RegisterName ACTIONCH_RPT5(int ch)
        {

            switch (ch)
            {
                case 1: return ACTION1_RPT5;
                case 2: return ACTION2_RPT5;
                case 3: return ACTION3_RPT5;
                case 4: return ACTION4_RPT5;
                case 5: return ACTION5_RPT5;
                case 6: return ACTION6_RPT5;
                case 7: return ACTION7_RPT5;
                case 8: return ACTION8_RPT5;
                default: return ACTION1_RPT5;
            }

        }

        /// <summary>
        /// Selects an action's C1 name. 7 gives ACTION7_C1, which prints "ACTION7_C1", and anything
        /// outside 1 to 8 returns ACTION1_C1.
        /// </summary>
        public static RegisterName ACTIONCH_C1(int ch)
        {

            switch (ch)
            {
                case 1: return ACTION1_C1;
                case 2: return ACTION2_C1;
                case 3: return ACTION3_C1;
                case 4: return ACTION4_C1;
                case 5: return ACTION5_C1;
                case 6: return ACTION6_C1;
                case 7: return ACTION7_C1;
                case 8: return ACTION8_C1;
                default: return ACTION1_C1;
            }

        }

        /// <summary>
        /// Selects an action's C2 name with the same mapping and the same fallback to action 1.
        /// </summary>
        public static RegisterName ACTIONCH_C2(int ch)
        {

            switch (ch)
            {
                case 1: return ACTION1_C2;
                case 2: return ACTION2_C2;
                case 3: return ACTION3_C2;
                case 4: return ACTION4_C2;
                case 5: return ACTION5_C2;
                case 6: return ACTION6_C2;
                case 7: return ACTION7_C2;
                case 8: return ACTION8_C2;
                default: return ACTION1_C2;
            }

        }



        /// <summary>
        /// Selects an action's Port1 name. 1 gives ACTION1_PORT1, which prints "ACTION1_PORT1", and
        /// that instance is also the fallback.
        /// </summary>
        public static RegisterName ACTIONCH_PORT1(int ch)
        {

            switch (ch)
            {
                case 1: return ACTION1_PORT1;
                case 2: return ACTION2_PORT1;
                case 3: return ACTION3_PORT1;
                case 4: return ACTION4_PORT1;
                case 5: return ACTION5_PORT1;
                case 6: return ACTION6_PORT1;
                case 7: return ACTION7_PORT1;
                case 8: return ACTION8_PORT1;
                default: return ACTION1_PORT1;
            }

        }

        /// <summary>
        /// Selects an action's Port2 name with the same 1-to-8 mapping and action-1 fallback as the
        /// other selectors.
        /// </summary>
        public static RegisterName ACTIONCH_PORT2(int ch)
        {

            switch (ch)
            {
                case 1: return ACTION1_PORT2;
                case 2: return ACTION2_PORT2;
                case 3: return ACTION3_PORT2;
                case 4: return ACTION4_PORT2;
                case 5: return ACTION5_PORT2;
                case 6: return ACTION6_PORT2;
                case 7: return ACTION7_PORT2;
                case 8: return ACTION8_PORT2;
                default: return ACTION1_PORT2;
            }

        }

        /// <summary>
        /// Selects the bare action name. 4 gives ACTION4, which prints "ACTION4", and any other
        /// value outside 1 to 8 gives ACTION1, as in every ACTIONCH selector.
        /// </summary>
        public static RegisterName ACTIONCH(int ch)
        {

            switch (ch)
            {
                case 1: return ACTION1;
                case 2: return ACTION2;
                case 3: return ACTION3;
                case 4: return ACTION4;
                case 5: return ACTION5;
                case 6: return ACTION6;
                case 7: return ACTION7;
                case 8: return ACTION8;
                default: return ACTION1;
            }

        }


    }

}
