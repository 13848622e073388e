/*
 * Provides the register names the NY9T compiler works with: a fixed set of shared, predefined
 * RegisterName instances plus numbered user registers created on demand. Both constructors are
 * private, so each predefined register is one static object built during type initialization, and
 * UserRegister caches one object per index; callers can therefore compare registers by reference.
 * Predefined names are upper-cased when constructed, while user names keep the lowercase form "r"
 * plus the index, and IsUserRegister tells the two kinds apart. Fifteen switch-based selectors map
 * a MicronPort or a 1-based index ch onto the matching static field and fall back to the first
 * entry for anything unlisted.
 */
using System;
using System.Collections.Generic;
using Quaneno.Resources;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY9T
{
    /// <summary>
    /// Represented a name of register.
    /// </summary>
    internal sealed class RegisterName
    {
        /// <summary>
        /// Only the two-argument constructor sets this; the one-argument constructor leaves it at
        /// its default of false. Both constructors are private and UserRegister holds the only call
        /// to the two-argument one. So the flag is true exactly for instances UserRegister created,
        /// and false for every predefined static field below.
        /// </summary>
        private bool isUser;
        /// <summary>
        /// Both constructors assign this field, so no constructed instance keeps the initializer
        /// value. Nothing in the class changes it afterwards, which is why ToString returns the
        /// same text for the whole lifetime of each shared instance.
        /// </summary>
        private string name = "";
        /// <summary>
        /// Private, so code outside this class cannot create a RegisterName. Every predefined
        /// register is one of the static fields below, and each is built once during type
        /// initialization. A null argument would throw from ToUpperInvariant, but every call in
        /// this class passes a string literal. Example: "Ch0_EnvAddr1" is stored as "CH0_ENVADDR1".
        /// </summary>
        private RegisterName(string name)
        {
            // Upper-casing uses the invariant culture, so emitted names do not depend on the
            // culture of the machine running the compiler.
            this.name = name.ToUpperInvariant();
        }
        /// <summary>
        /// Reached only from UserRegister, which passes "r" plus the index and true. Unlike the
        /// one-argument constructor, it stores the text unchanged, so user registers keep the
        /// lowercase prefix: index 12 yields "r12", not "R12".
        /// </summary>
        private RegisterName(string name, bool isUser)
        {
            this.name = name;
            this.isUser = isUser;
        }
        /// <summary>
        /// Lets callers tell numbered user registers from predefined ones without parsing the name.
        /// It is true only for objects that UserRegister handed out.
        /// </summary>
        public bool IsUserRegister
        {
            get
            {
                return this.isUser;
            }
        }
        /// <summary>
        /// Returns the stored text with no further formatting. For a predefined register this is
        /// the constructor argument upper-cased, so "MIDI_ResL" gives "MIDI_RESL"; for a user
        /// register it is "r" followed by the index. The class overrides ToString but not Equals or
        /// GetHashCode, so two RegisterName values compare by reference even when their texts
        /// match.
        /// </summary>
        public override string ToString()
        {
            return this.name;
        }
        /// <summary>
        /// Picks one of the six KEYPx0_3 fields from a MicronPort. PortB returns KEYPB0_3, whose
        /// text is "KEYPB0_3", and so on up to PortF. The result is the shared static instance, so
        /// repeated calls for the same port return the same object.
        /// </summary>
        public static RegisterName KEYPORT0_3(MicronPort p)
        {
            switch (p)
            {
                // The default label shares PortA's section. Any MicronPort value not listed,
                // including an undefined value cast into the enum such as (MicronPort)99, returns
                // KEYPA0_3 instead of throwing. A port member added to the enum later would also
                // map to KEYPA0_3 until a case is added here.
                default:
                case MicronPort.PortA:
                    return  KEYPA0_3;
                case MicronPort.PortB:
                    return  KEYPB0_3;
                case MicronPort.PortC:
                    return  KEYPC0_3;
                case MicronPort.PortD:
                    return  KEYPD0_3;
                case MicronPort.PortE:
                    return  KEYPE0_3;
                case MicronPort.PortF:
                    return  KEYPF0_3;
            }
        }
        /// <summary>
        /// Maps a 1-based index ch to that index's RPT0 field. For example, ch 3 returns
        /// ACTION3_RPT0, whose text is "ACTION3_RPT0" after "Action3_RPT0" is upper-cased. Valid
        /// values are 1 to 8, not 0 to 7, so a caller counting from zero gets a neighbouring
        /// index's register and no error.
        /// </summary>
        public static RegisterName ACTIONCH_RPT0(int ch) {
            switch (ch)
            {
                // The default label sits in case 1's section, so 0, 9, negative values and
                // anything else outside 1 to 8 all return ACTION1_RPT0. Nothing reports the
                // out-of-range input.
                default:
                case 1:
                    return ACTION1_RPT0;
                case 2:
                    return ACTION2_RPT0;
                case 3:
                    return ACTION3_RPT0;
                case 4:
                    return ACTION4_RPT0;
                case 5:
                    return ACTION5_RPT0;
                case 6:
                    return ACTION6_RPT0;
                case 7:
                    return ACTION7_RPT0;
                case 8:
                    return ACTION8_RPT0;
            }
        }
        /// <summary>
        /// Same shape as ACTIONCH_RPT0 but returns the RPT1 field of index ch; for example, ch 8
        /// gives ACTION8_RPT1 with text "ACTION8_RPT1". Like the other selectors, it returns a
        /// shared static object and never a new one.
        /// </summary>
        public static RegisterName ACTIONCH_RPT1(int ch)
        {
            switch (ch)
            {
                // An out-of-range ch such as -1 or 12 falls into case 1 and yields ACTION1_RPT1.
                default:
                case 1:
                    return ACTION1_RPT1;
                case 2:
                    return ACTION2_RPT1;
                case 3:
                    return ACTION3_RPT1;
                case 4:
                    return ACTION4_RPT1;
                case 5:
                    return ACTION5_RPT1;
                case 6:
                    return ACTION6_RPT1;
                case 7:
                    return ACTION7_RPT1;
                case 8:
                    return ACTION8_RPT1;
            }
        }
        /// <summary>
        /// Returns the RPT2 field for index ch; ch 2 gives ACTION2_RPT2, printed as "ACTION2_RPT2".
        /// Any ch outside 1 to 8 reaches the shared default section and returns ACTION1_RPT2.
        /// </summary>
        public static RegisterName ACTIONCH_RPT2(int ch)
        {
            switch (ch)
            {
                default:
                case 1:
                    return ACTION1_RPT2;
                case 2:
                    return ACTION2_RPT2;
                case 3:
                    return ACTION3_RPT2;
                case 4:
                    return ACTION4_RPT2;
                case 5:
                    return ACTION5_RPT2;
                case 6:
                    return ACTION6_RPT2;
                case 7:
                    return ACTION7_RPT2;
                case 8:
                    return ACTION8_RPT2;
            }
        }
        /// <summary>
        /// Returns the per-index RPT3 field; for example, ch 6 gives ACTION6_RPT3. It never returns
        /// the grouped ACTION1_4_RPT3 or ACTION5_8_RPT3 fields, which callers must name directly.
        /// Unlisted ch values give ACTION1_RPT3.
        /// </summary>
        public static RegisterName ACTIONCH_RPT3(int ch)
        {
            switch (ch)
            {
                default:
                case 1:
                    return ACTION1_RPT3;
                case 2:
                    return ACTION2_RPT3;
                case 3:
                    return ACTION3_RPT3;
                case 4:
                    return ACTION4_RPT3;
                case 5:
                    return ACTION5_RPT3;
                case 6:
                    return ACTION6_RPT3;
                case 7:
                    return ACTION7_RPT3;
                case 8:
                    return ACTION8_RPT3;
            }
        }
        /// <summary>
        /// RPT4 selector for index ch: ch 4 returns ACTION4_RPT4 with text "ACTION4_RPT4". Values
        /// outside 1 to 8, including 0, return ACTION1_RPT4 through the default that shares case 1.
        /// </summary>
        public static RegisterName ACTIONCH_RPT4(int ch)
        {
            switch (ch)
            {
                default:
                case 1:
                    return ACTION1_RPT4;
                case 2:
                    return ACTION2_RPT4;
                case 3:
                    return ACTION3_RPT4;
                case 4:
                    return ACTION4_RPT4;
                case 5:
                    return ACTION5_RPT4;
                case 6:
                    return ACTION6_RPT4;
                case 7:
                    return ACTION7_RPT4;
                case 8:
                    return ACTION8_RPT4;
            }
        }
        /// <summary>
        /// The last of the six RPT selectors; ch 7 gives ACTION7_RPT5. The full RPT0 to RPT5 set
        /// exists only in the eight ActionN blocks. The EXTENSION fields further down stop at RPT3
        /// and have no selector in this class.
        /// </summary>
        public static RegisterName ACTIONCH_RPT5(int ch)
        {
            switch (ch)
            {
                default:
                case 1:
                    return ACTION1_RPT5;
                case 2:
                    return ACTION2_RPT5;
                case 3:
                    return ACTION3_RPT5;
                case 4:
                    return ACTION4_RPT5;
                case 5:
                    return ACTION5_RPT5;
                case 6:
                    return ACTION6_RPT5;
                case 7:
                    return ACTION7_RPT5;
                case 8:
                    return ACTION8_RPT5;
            }
        }
        /// <summary>
        /// Returns ActionN_C1 for ch. For example, ch 5 gives ACTION5_C1, whose text is
        /// "ACTION5_C1" after "Action5_C1" is upper-cased. An out-of-range ch returns ACTION1_C1.
        /// </summary>
        public static RegisterName ACTIONCH_C1(int ch)
        {
            switch (ch)
            {
                default:
                case 1:
                    return ACTION1_C1;
                case 2:
                    return ACTION2_C1;
                case 3:
                    return ACTION3_C1;
                case 4:
                    return ACTION4_C1;
                case 5:
                    return ACTION5_C1;
                case 6:
                    return ACTION6_C1;
                case 7:
                    return ACTION7_C1;
                case 8:
                    return ACTION8_C1;
            }
        }
        /// <summary>
        /// Returns the backup counterpart of the C1 register; for example, ch 2 gives
        /// ACTION2_C1_BACKUP. Its literal is already upper case, so its text "ACTION2_C1_BACKUP"
        /// follows the same pattern as the "ACTION2_C1" that ACTIONCH_C1 yields. Unlisted ch values
        /// give ACTION1_C1_BACKUP.
        /// </summary>
        public static RegisterName ACTIONCH_C1_BACKUP(int ch)
        {
            switch (ch)
            {
                default:
                case 1:
                    return ACTION1_C1_BACKUP;
                case 2:
                    return ACTION2_C1_BACKUP;
                case 3:
                    return ACTION3_C1_BACKUP;
                case 4:
                    return ACTION4_C1_BACKUP;
                case 5:
                    return ACTION5_C1_BACKUP;
                case 6:
                    return ACTION6_C1_BACKUP;
                case 7:
                    return ACTION7_C1_BACKUP;
                case 8:
                    return ACTION8_C1_BACKUP;
            }
        }
        /// <summary>
        /// C2 selector: ch 8 gives ACTION8_C2, while ch 1 and every value outside 1 to 8 give
        /// ACTION1_C2.
        /// </summary>
        public static RegisterName ACTIONCH_C2(int ch)
        {
            switch (ch)
            {
                default:
                case 1:
                    return ACTION1_C2;
                case 2:
                    return ACTION2_C2;
                case 3:
                    return ACTION3_C2;
                case 4:
                    return ACTION4_C2;
                case 5:
                    return ACTION5_C2;
                case 6:
                    return ACTION6_C2;
                case 7:
                    return ACTION7_C2;
                case 8:
                    return ACTION8_C2;
            }
        }
        /// <summary>
        /// Returns ActionN_C2_BACKUP for ch, in the same way as ACTIONCH_C1_BACKUP; for example, ch
        /// 4 gives ACTION4_C2_BACKUP. Any value outside 1 to 8 gives ACTION1_C2_BACKUP.
        /// </summary>
        public static RegisterName ACTIONCH_C2_BACKUP(int ch)
        {
            switch (ch)
            {
                default:
                case 1:
                    return ACTION1_C2_BACKUP;
                case 2:
                    return ACTION2_C2_BACKUP;
                case 3:
                    return ACTION3_C2_BACKUP;
                case 4:
                    return ACTION4_C2_BACKUP;
                case 5:
                    return ACTION5_C2_BACKUP;
                case 6:
                    return ACTION6_C2_BACKUP;
                case 7:
                    return ACTION7_C2_BACKUP;
                case 8:
                    return ACTION8_C2_BACKUP;
            }
        }
        /// <summary>
        /// PORT1 selector: ch 3 gives ACTION3_PORT1, whose text "ACTION3_PORT1" comes from
        /// "Action3_Port1". This method maps an index, not a MicronPort; KEYPORT0_3 is the only
        /// selector here that takes a MicronPort.
        /// </summary>
        public static RegisterName ACTIONCH_PORT1(int ch)
        {
            switch (ch)
            {
                default:
                case 1:
                    return ACTION1_PORT1;
                case 2:
                    return ACTION2_PORT1;
                case 3:
                    return ACTION3_PORT1;
                case 4:
                    return ACTION4_PORT1;
                case 5:
                    return ACTION5_PORT1;
                case 6:
                    return ACTION6_PORT1;
                case 7:
                    return ACTION7_PORT1;
                case 8:
                    return ACTION8_PORT1;
            }
        }
        /// <summary>
        /// PORT2 selector with the same mapping and fallback as ACTIONCH_PORT1, but onto the Port2
        /// fields, so ch 9 returns ACTION1_PORT2.
        /// </summary>
        public static RegisterName ACTIONCH_PORT2(int ch)
        {
            switch (ch)
            {
                default:
                case 1:
                    return ACTION1_PORT2;
                case 2:
                    return ACTION2_PORT2;
                case 3:
                    return ACTION3_PORT2;
                case 4:
                    return ACTION4_PORT2;
                case 5:
                    return ACTION5_PORT2;
                case 6:
                    return ACTION6_PORT2;
                case 7:
                    return ACTION7_PORT2;
                case 8:
                    return ACTION8_PORT2;
            }
        }
        /// <summary>
        /// Returns the bare ActionN register for ch; for example, ch 7 gives ACTION7 with text
        /// "ACTION7". Any ch outside 1 to 8 yields ACTION1.
        /// </summary>
        public static RegisterName ACTIONCH(int ch)
        {
            switch (ch)
            {
                default:
                case 1:
                    return ACTION1;
                case 2:
                    return ACTION2;
                case 3:
                    return ACTION3;
                case 4:
                    return ACTION4;
                case 5:
                    return ACTION5;
                case 6:
                    return ACTION6;
                case 7:
                    return ACTION7;
                case 8:
                    return ACTION8;
            }
        }
        /// <summary>
        /// Returns ACTIONn_PERIOD for ch; for example, ch 5 gives ACTION5_PERIOD. It is one of
        /// fourteen selectors over the ActionN sets. A ninth index would need its fields plus a new
        /// case in all fourteen, or ch 9 would keep falling through to the index-1 register.
        /// </summary>
        public static RegisterName ACTIONCH_PERIOD(int ch)
        {
            switch (ch)
            {
                default:
                case 1:
                    return ACTION1_PERIOD;
                case 2:
                    return ACTION2_PERIOD;
                case 3:
                    return ACTION3_PERIOD;
                case 4:
                    return ACTION4_PERIOD;
                case 5:
                    return ACTION5_PERIOD;
                case 6:
                    return ACTION6_PERIOD;
                case 7:
                    return ACTION7_PERIOD;
                case 8:
                    return ACTION8_PERIOD;
            }
        }
        /// <summary>
        /// Retrieve User registers.
        /// </summary>
        public static RegisterName UserRegister(int index)
        {
            // Creates at most one instance per index, on first request. The first call with an
            // index builds and stores it; later calls skip creation, so all callers asking for the
            // same index share one object and can compare by reference. There is no range check:
            // any int, including 0 or a negative value, is accepted and cached.
            if (!userRegisterMaps.ContainsKey(index))
            {
                // Uses the two-argument constructor so the text keeps its lowercase "r" and the
                // flag is set; index 5 becomes "r5" with IsUserRegister true.
                RegisterName n = new RegisterName("r" + index.ToString(), true);
                // Uses indexer assignment rather than Add. The ContainsKey check just failed, so
                // this line only ever inserts a new key.
                userRegisterMaps[index] = n;
            }
            // This second lookup returns the cached instance, whether it was created just now or
            // on an earlier call. For example, calling UserRegister(2) twice returns the identical
            // object both times.
            return userRegisterMaps[index];
        }
        #region 固定寄存器

        /// <summary>
        /// CALLn_RPTm fields: each text equals its field name because the literals are already
        /// upper case. This class has no selector over them, so callers pick the field by name. The
        /// numbers here run 0 to 3 and then 6 to 18; CALL4 and CALL5 are declared further down.
        /// </summary>
        public static RegisterName CALL0_RPT0                       = new RegisterName("CALL0_RPT0");
        public static RegisterName CALL0_RPT1                       = new RegisterName("CALL0_RPT1");
        public static RegisterName CALL0_RPT2                       = new RegisterName("CALL0_RPT2");
        public static RegisterName CALL0_RPT3                       = new RegisterName("CALL0_RPT3");
        /// <summary>
        /// A grouped CALL0_3 field, separate from the per-number CALL0_RPT3 through CALL3_RPT3
        /// fields. Its counterpart CALL4_7_RPT3 is declared with the CALL4 and CALL5 fields.
        /// </summary>
        public static RegisterName CALL0_3_RPT3                     = new RegisterName("CALL0_3_RPT3");
        public static RegisterName CALL1_RPT0 = new RegisterName("CALL1_RPT0");
        public static RegisterName CALL1_RPT1 = new RegisterName("CALL1_RPT1");
        public static RegisterName CALL1_RPT2 = new RegisterName("CALL1_RPT2");
        public static RegisterName CALL1_RPT3 = new RegisterName("CALL1_RPT3");
        public static RegisterName CALL2_RPT0 = new RegisterName("CALL2_RPT0");
        public static RegisterName CALL2_RPT1 = new RegisterName("CALL2_RPT1");
        public static RegisterName CALL2_RPT2 = new RegisterName("CALL2_RPT2");
        public static RegisterName CALL2_RPT3 = new RegisterName("CALL2_RPT3");
        public static RegisterName CALL3_RPT0 = new RegisterName("CALL3_RPT0");
        public static RegisterName CALL3_RPT1 = new RegisterName("CALL3_RPT1");
        public static RegisterName CALL3_RPT2 = new RegisterName("CALL3_RPT2");
        public static RegisterName CALL3_RPT3 = new RegisterName("CALL3_RPT3");
        /// <summary>
        /// Continues the numbered CALL sets from 6; each number again has RPT0 through RPT3, four
        /// fields per number.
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
        /// SPF fields in three name families (plain, B1 and B2), each with suffixes 1 and 2. The
        /// literals are already upper case, so ToString returns exactly the field name.
        /// </summary>
        public static RegisterName SPF1 = new RegisterName("SPF1");
        public static RegisterName SPF2 = new RegisterName("SPF2");
        public static RegisterName B1SPF1 = new RegisterName("B1SPF1");
        public static RegisterName B1SPF2 = new RegisterName("B1SPF2");
        public static RegisterName B2SPF1 = new RegisterName("B2SPF1");
        public static RegisterName B2SPF2 = new RegisterName("B2SPF2");


        /// <summary>
        /// The SPFS family mirrors SPF but adds an unsuffixed member, giving three per family:
        /// SPFS, SPFS1, SPFS2 and the matching B1 and B2 forms.
        /// </summary>
        public static RegisterName SPFS = new RegisterName("SPFS");
        public static RegisterName SPFS1 = new RegisterName("SPFS1");
        public static RegisterName SPFS2 = new RegisterName("SPFS2");
        public static RegisterName B1SPFS = new RegisterName("B1SPFS");
        public static RegisterName B1SPFS1 = new RegisterName("B1SPFS1");
        public static RegisterName B1SPFS2 = new RegisterName("B1SPFS2");
        public static RegisterName B2SPFS = new RegisterName("B2SPFS");
        public static RegisterName B2SPFS1 = new RegisterName("B2SPFS1");
        public static RegisterName B2SPFS2 = new RegisterName("B2SPFS2");
        public static RegisterName TTFS = new RegisterName("TTFS");
        public static RegisterName MTFS = new RegisterName("MTFS");
        public static RegisterName MELODY_TIMER = new RegisterName("MELODY_TIMER");
        /// <summary>
        /// MIDI_RPT0 to MIDI_RPT4 start here. MIDI_RPT5 is declared separately further down, so a
        /// search for the full set must look past this group.
        /// </summary>
        public static RegisterName MIDI_RPT0 = new RegisterName("MIDI_RPT0");
        public static RegisterName MIDI_RPT1 = new RegisterName("MIDI_RPT1");
        public static RegisterName MIDI_RPT2 = new RegisterName("MIDI_RPT2");
        public static RegisterName MIDI_RPT3 = new RegisterName("MIDI_RPT3");
        public static RegisterName MIDI_RPT4 = new RegisterName("MIDI_RPT4");
        /// <summary>
        /// Only this first EnvAddr field has an upper-case C# name. The Ch0_ and Ch1_ fields that
        /// follow use mixed case, and CH1_ENVADDR3 and CH1_ENVADDR4 switch back to upper case. All
        /// of them emit upper-case text, e.g. "Ch0_EnvAddr0" becomes "CH0_ENVADDR0", so only the
        /// identifiers differ, not the output.
        /// </summary>
        public static RegisterName CH0_ENVADDR0 = new RegisterName("Ch0_EnvAddr0");

        /// <summary>
        /// EnvAddr fields exist only for the 0 and 1 prefixes, with addresses 0 through 4 each;
        /// Ch0_EnvAddr1 prints "CH0_ENVADDR1".
        /// </summary>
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
        /// Eight CHn_ENV fields, numbered 0 to 7; "Ch3_ENV" is stored as "CH3_ENV". These are
        /// separate from CH_ENV and from the CHn_ENV_RPTm fields declared later, whose texts
        /// differ.
        /// </summary>
        public static RegisterName CH0_ENV = new RegisterName("Ch0_ENV");
        public static RegisterName CH1_ENV = new RegisterName("Ch1_ENV");
        public static RegisterName CH2_ENV = new RegisterName("Ch2_ENV");
        public static RegisterName CH3_ENV= new RegisterName("Ch3_ENV");
        public static RegisterName CH4_ENV = new RegisterName("Ch4_ENV");
        public static RegisterName CH5_ENV = new RegisterName("Ch5_ENV");
        public static RegisterName CH6_ENV = new RegisterName("Ch6_ENV");
        public static RegisterName CH7_ENV = new RegisterName("Ch7_ENV");
        /// <summary>
        /// EnvMode set for 0 to 7; "CH0_EnvMode" gives "CH0_ENVMODE". No selector maps a number to
        /// these, so code holding a number must choose among the eight fields itself.
        /// </summary>
        public static RegisterName CH0_ENVMODE = new RegisterName("CH0_EnvMode");
        public static RegisterName CH1_ENVMODE = new RegisterName("CH1_EnvMode");
        public static RegisterName CH2_ENVMODE = new RegisterName("CH2_EnvMode");
        public static RegisterName CH3_ENVMODE = new RegisterName("CH3_EnvMode");
        public static RegisterName CH4_ENVMODE = new RegisterName("CH4_EnvMode");
        public static RegisterName CH5_ENVMODE = new RegisterName("CH5_EnvMode");
        public static RegisterName CH6_ENVMODE = new RegisterName("CH6_EnvMode");
        public static RegisterName CH7_ENVMODE = new RegisterName("CH7_EnvMode");
        /// <summary>
        /// SysF set: "CH0_SysF" gives "CH0_SYSF". The SysF1 set that follows is separate, so
        /// "CH0_SYSF" and "CH0_SYSF1" are different registers despite the shared prefix.
        /// </summary>
        public static RegisterName CH0_SYSF= new RegisterName("CH0_SysF");
        public static RegisterName CH1_SYSF = new RegisterName("CH1_SysF");
        public static RegisterName CH2_SYSF = new RegisterName("CH2_SysF");
        public static RegisterName CH3_SYSF = new RegisterName("CH3_SysF");
        public static RegisterName CH4_SYSF = new RegisterName("CH4_SysF");
        public static RegisterName CH5_SYSF = new RegisterName("CH5_SysF");
        public static RegisterName CH6_SYSF = new RegisterName("CH6_SysF");
        public static RegisterName CH7_SYSF = new RegisterName("CH7_SysF");

        /// <summary>
        /// SysF1 set, eight fields numbered 0 to 7; "CH5_SysF1" prints "CH5_SYSF1".
        /// </summary>
        public static RegisterName CH0_SYSF1 = new RegisterName("CH0_SysF1");
        public static RegisterName CH1_SYSF1 = new RegisterName("CH1_SysF1");
        public static RegisterName CH2_SYSF1 = new RegisterName("CH2_SysF1");
        public static RegisterName CH3_SYSF1 = new RegisterName("CH3_SysF1");
        public static RegisterName CH4_SYSF1 = new RegisterName("CH4_SysF1");
        public static RegisterName CH5_SYSF1 = new RegisterName("CH5_SysF1");
        public static RegisterName CH6_SYSF1 = new RegisterName("CH6_SysF1");
        public static RegisterName CH7_SYSF1 = new RegisterName("CH7_SysF1");

        /// <summary>
        /// "CH0_Vol" gives "CH0_VOL"; eight fields numbered 0 to 7, like the other CHn sets in this
        /// part of the region.
        /// </summary>
        public static RegisterName CH0_VOL = new RegisterName("CH0_Vol");
        public static RegisterName CH1_VOL = new RegisterName("CH1_Vol");
        public static RegisterName CH2_VOL = new RegisterName("CH2_Vol");
        public static RegisterName CH3_VOL = new RegisterName("CH3_Vol");
        public static RegisterName CH4_VOL = new RegisterName("CH4_Vol");
        public static RegisterName CH5_VOL = new RegisterName("CH5_Vol");
        public static RegisterName CH6_VOL = new RegisterName("CH6_Vol");
        public static RegisterName CH7_VOL = new RegisterName("CH7_Vol");

        /// <summary>
        /// EnvF set: "CH0_EnvF" becomes "CH0_ENVF", a different text from CH0_ENV ("CH0_ENV") and
        /// from CH0_ENVMODE ("CH0_ENVMODE").
        /// </summary>
        public static RegisterName CH0_ENVF= new RegisterName("CH0_EnvF");
        public static RegisterName CH1_ENVF = new RegisterName("CH1_EnvF");
        public static RegisterName CH2_ENVF = new RegisterName("CH2_EnvF");
        public static RegisterName CH3_ENVF = new RegisterName("CH3_EnvF");
        public static RegisterName CH4_ENVF = new RegisterName("CH4_EnvF");
        public static RegisterName CH5_ENVF = new RegisterName("CH5_EnvF");
        public static RegisterName CH6_ENVF = new RegisterName("CH6_EnvF");
        public static RegisterName CH7_ENVF = new RegisterName("CH7_EnvF");

        /// <summary>
        /// "BeatL" and "BeatM" become "BEATL" and "BEATM". The other literals in this stretch are
        /// already upper case, so their texts match the field names except where noted below.
        /// </summary>
        public static RegisterName BEATL = new RegisterName("BeatL");
        public static RegisterName BEATM = new RegisterName("BeatM");
        public static RegisterName MIDI_ACC = new RegisterName("MIDI_ACC");
        public static RegisterName INT_FLAG = new RegisterName("INT_FLAG");
        public static RegisterName MIDI_TEMP = new RegisterName("MIDI_TEMP");
        /// <summary>
        /// TPF and TTF are separate from the TTFS and MTFS fields declared above; each text is
        /// exactly its field name.
        /// </summary>
        public static RegisterName TPF= new RegisterName("TPF");
        public static RegisterName TTF= new RegisterName("TTF");
        /// <summary>
        /// MUTE_CH prints "MUTE_CH", a different text from CH_MUTE ("CH_MUTE") declared further
        /// down, so the two are separate registers.
        /// </summary>
        public static RegisterName MUTE_CH = new RegisterName("MUTE_CH");
        public static RegisterName SINGLEF = new RegisterName("SINGLEF");
        public static RegisterName NOTE_ON = new RegisterName("NOTE_ON");
        /// <summary>
        /// Here the field names drop a prefix that the text keeps: TX_L1 prints "IR_TX_L1", and the
        /// same holds for the other TX and RX fields in this group. A search of generated text for
        /// these registers must use the prefixed form.
        /// </summary>
        public static RegisterName TX_L1 = new RegisterName("IR_TX_L1");
        public static RegisterName TX_L2 = new RegisterName("IR_TX_L2");
        public static RegisterName TX_H1 = new RegisterName("IR_TX_H1");
        public static RegisterName TX_H2 = new RegisterName("IR_TX_H2");
        public static RegisterName RX_L1 = new RegisterName("IR_RX_L1");
        public static RegisterName RX_L2 = new RegisterName("IR_RX_L2");
        public static RegisterName RX_H1 = new RegisterName("IR_RX_H1");
        public static RegisterName RX_H2 = new RegisterName("IR_RX_H2");
        /// <summary>
        /// SCANID and KEYTEMP fields, each with a TOUCH_ counterpart; each text equals its field
        /// name.
        /// </summary>
        public static RegisterName SCANID1 = new RegisterName("SCANID1");
        public static RegisterName SCANID2 = new RegisterName("SCANID2");
        public static RegisterName KEYTEMP = new RegisterName("KEYTEMP");
        public static RegisterName TOUCH_SCANID = new RegisterName("TOUCH_SCANID");
        public static RegisterName TOUCH_KEYTEMP = new RegisterName("TOUCH_KEYTEMP");
        public static RegisterName TOUCHF= new RegisterName("TOUCHF");
        public static RegisterName TOUCHF2 = new RegisterName("TOUCHF2");
        /// <summary>
        /// DEBOC1 and DEBOC2 are separate from the DEBOUNCE_H and DEBOUNCE_L fields declared near
        /// the ActionN fields; their texts do not overlap.
        /// </summary>
        public static RegisterName DEBOC1 = new RegisterName("DEBOC1");
        public static RegisterName DEBOC2 = new RegisterName("DEBOC2");
        /// <summary>
        /// Each TR field covers a range of four numbers, from 1_4 through 81_84, twenty-one fields
        /// in all. The number pairs are literal parts of the name text and are not computed.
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
        /// The TOUCH_TR group covers only 1_4 through 13_16, four fields, far fewer than the plain
        /// TR group.
        /// </summary>
        public static RegisterName TOUCH_TR1_4 = new RegisterName("TOUCH_TR1_4");
        public static RegisterName TOUCH_TR5_8 = new RegisterName("TOUCH_TR5_8");
        public static RegisterName TOUCH_TR9_12 = new RegisterName("TOUCH_TR9_12");
        public static RegisterName TOUCH_TR13_16 = new RegisterName("TOUCH_TR13_16");

        /// <summary>
        /// Six QIO_RPT fields, numbered 0 to 5, separate from the per-port PA_QIO to PF_QIO fields
        /// declared later.
        /// </summary>
        public static RegisterName QIO_RPT0 = new RegisterName("QIO_RPT0");
        public static RegisterName QIO_RPT1 = new RegisterName("QIO_RPT1");
        public static RegisterName QIO_RPT2 = new RegisterName("QIO_RPT2");
        public static RegisterName QIO_RPT3 = new RegisterName("QIO_RPT3");
        public static RegisterName QIO_RPT4 = new RegisterName("QIO_RPT4");
        public static RegisterName QIO_RPT5 = new RegisterName("QIO_RPT5");

        /// <summary>
        /// "Random_SeedL" and "Random_SeedH" become "RANDOM_SEEDL" and "RANDOM_SEEDH", matching
        /// their field names. RANDOML and RANDOMH are separate registers.
        /// </summary>
        public static RegisterName RANDOML = new RegisterName("RANDOML");
        public static RegisterName RANDOMH = new RegisterName("RANDOMH");
        public static RegisterName RANDOM_SEEDL = new RegisterName("Random_SeedL");
        public static RegisterName RANDOM_SEEDH = new RegisterName("Random_SeedH");
        /// <summary>
        /// The BGROUND pairs are declared H before L for each number; each text is its field name.
        /// </summary>
        public static RegisterName BGROUND1H = new RegisterName("BGROUND1H");
        public static RegisterName BGROUND1L = new RegisterName("BGROUND1L");
        public static RegisterName BGROUND2H = new RegisterName("BGROUND2H");
        public static RegisterName BGROUND2L = new RegisterName("BGROUND2L");
        /// <summary>
        /// WAVEMARK1 and WAVEMARK2 each have a matching WAVEMARK_STATE field, four fields in all.
        /// </summary>
        public static RegisterName WAVEMARK1 = new RegisterName("WAVEMARK1");
        public static RegisterName WAVEMARK_STATE1 = new RegisterName("WAVEMARK_STATE1");
        public static RegisterName WAVEMARK2 = new RegisterName("WAVEMARK2");
        public static RegisterName WAVEMARK_STATE2 = new RegisterName("WAVEMARK_STATE2");
        /// <summary>
        /// DELAY and DELAY_FLAG stand alone; the FG, BG1 and BG2 sets that follow have three DELAY
        /// fields each.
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
        /// <summary>
        /// INPUT_STATE and TOUCH_KEY_STATE fields come in pairs numbered 1 and 2.
        /// </summary>
        public static RegisterName INPUT_STATE1 = new RegisterName("INPUT_STATE1");
        public static RegisterName INPUT_STATE2 = new RegisterName("INPUT_STATE2");
        public static RegisterName TOUCH_KEY_STATE1 = new RegisterName("TOUCH_KEY_STATE1");
        public static RegisterName TOUCH_KEY_STATE2 = new RegisterName("TOUCH_KEY_STATE2");
        /// <summary>
        /// One LOOP field for each of the FG, BG1 and BG2 prefixes used by the DELAY sets above.
        /// </summary>
        public static RegisterName FG_LOOP = new RegisterName("FG_LOOP");
        public static RegisterName BG1_LOOP = new RegisterName("BG1_LOOP");
        public static RegisterName BG2_LOOP = new RegisterName("BG2_LOOP");
        /// <summary>
        /// MELODYMARK1 and MELODYMARK2, each with a STATE field, parallel the WAVEMARK group.
        /// </summary>
        public static RegisterName MELODYMARK1 = new RegisterName("MELODYMARK1");
        public static RegisterName MELODYMARK_STATE1 = new RegisterName("MELODYMARK_STATE1");
        public static RegisterName MELODYMARK2 = new RegisterName("MELODYMARK2");
        public static RegisterName MELODYMARK_STATE2 = new RegisterName("MELODYMARK_STATE2");
        public static RegisterName SINGLE_BACKUP = new RegisterName("SINGLE_BACKUP");
        /// <summary>
        /// "PauseCount_L" becomes "PAUSECOUNT_L", and likewise for _M and _H, so these mixed-case
        /// field names match their texts only when case is ignored.
        /// </summary>
        public static RegisterName PauseCount_L = new RegisterName("PauseCount_L");
        public static RegisterName PauseCount_M = new RegisterName("PauseCount_M");
        public static RegisterName PauseCount_H = new RegisterName("PauseCount_H");
        /// <summary>
        /// PAUSED1 to PAUSED3, each with L, M and H parts, nine fields in all.
        /// </summary>
        public static RegisterName PAUSED1L = new RegisterName("PAUSED1L");
        public static RegisterName PAUSED1M = new RegisterName("PAUSED1M");
        public static RegisterName PAUSED1H = new RegisterName("PAUSED1H");
        public static RegisterName PAUSED2L = new RegisterName("PAUSED2L");
        public static RegisterName PAUSED2M = new RegisterName("PAUSED2M");
        public static RegisterName PAUSED2H = new RegisterName("PAUSED2H");
        public static RegisterName PAUSED3L = new RegisterName("PAUSED3L");
        public static RegisterName PAUSED3M = new RegisterName("PAUSED3M");
        public static RegisterName PAUSED3H = new RegisterName("PAUSED3H");
        /// <summary>
        /// CHNO_BK, CH_STATE and CH_ENV have no number in their names; CH_ENV prints "CH_ENV",
        /// unlike the numbered "CH0_ENV" and its siblings.
        /// </summary>
        public static RegisterName CHNO_BK = new RegisterName("CHNO_BK");
        public static RegisterName CH_STATE = new RegisterName("CH_STATE");
        public static RegisterName CH_ENV = new RegisterName("CH_ENV");
        public static RegisterName MPF = new RegisterName("MPF");
        public static RegisterName MTF = new RegisterName("MTF");
        public static RegisterName MYSF1 = new RegisterName("MYSF1");
        /// <summary>
        /// "CHMode_Sel" is emitted as "CHMODE_SEL".
        /// </summary>
        public static RegisterName CHMode_Sel = new RegisterName("CHMode_Sel");
        public static RegisterName CH_NUM = new RegisterName("CH_NUM");
        /// <summary>
        /// TEMPO_L and TEMPO_H, with TEMPO_BACKL and TEMPO_BACKH as a separate pair.
        /// </summary>
        public static RegisterName TEMPO_L = new RegisterName("TEMPO_L");
        public static RegisterName TEMPO_H = new RegisterName("TEMPO_H");
        public static RegisterName TEMPO_BACKL = new RegisterName("TEMPO_BACKL");
        public static RegisterName TEMPO_BACKH = new RegisterName("TEMPO_BACKH");
        /// <summary>
        /// MIDI_DATA is split into L, M and H. MIDI_TEMP1 to MIDI_TEMP5 are separate from the
        /// unnumbered MIDI_TEMP declared earlier.
        /// </summary>
        public static RegisterName MIDI_DATAL = new RegisterName("MIDI_DATAL");
        public static RegisterName MIDI_DATAM = new RegisterName("MIDI_DATAM");
        public static RegisterName MIDI_DATAH = new RegisterName("MIDI_DATAH");
        public static RegisterName MIDI_TEMP1 = new RegisterName("MIDI_TEMP1");
        public static RegisterName MIDI_TEMP2 = new RegisterName("MIDI_TEMP2");
        public static RegisterName MIDI_TEMP3 = new RegisterName("MIDI_TEMP3");
        public static RegisterName MIDI_TEMP4 = new RegisterName("MIDI_TEMP4");
        public static RegisterName MIDI_TEMP5 = new RegisterName("MIDI_TEMP5");
        public static RegisterName PITCH_TEMP = new RegisterName("PITCH_TEMP");
        public static RegisterName OCTAVE_TEMP = new RegisterName("OCTAVE_TEMP");
        /// <summary>
        /// MIDI_RPT5 completes the MIDI_RPT0 to MIDI_RPT4 set declared near the top of this region.
        /// </summary>
        public static RegisterName MIDI_RPT5 = new RegisterName("MIDI_RPT5");
        /// <summary>
        /// The Res and Time sets have an X member besides L, M and H; "MIDI_ResX" becomes
        /// "MIDI_RESX" and "MIDI_TimeL" becomes "MIDI_TIMEL".
        /// </summary>
        public static RegisterName MIDI_RESL = new RegisterName("MIDI_ResL");
        public static RegisterName MIDI_RESM = new RegisterName("MIDI_ResM");
        public static RegisterName MIDI_RESH = new RegisterName("MIDI_ResH");
        public static RegisterName MIDI_RESX = new RegisterName("MIDI_ResX");
        public static RegisterName MIDI_TIMEL = new RegisterName("MIDI_TimeL");
        public static RegisterName MIDI_TIMEM = new RegisterName("MIDI_TimeM");
        public static RegisterName MIDI_TIMEH = new RegisterName("MIDI_TimeH");
        public static RegisterName MIDI_TIMEX = new RegisterName("MIDI_TimeX");
        public static RegisterName ENV_COUT = new RegisterName("ENV_COUT");
        /// <summary>
        /// The PITCHBEND_TEMP fields emit a shorter text than their names: "PB_temp1" becomes
        /// "PB_TEMP1". A search of output for the field name will not find these registers.
        /// </summary>
        public static RegisterName PITCHBEND_TEMP1 = new RegisterName("PB_temp1");
        public static RegisterName PITCHBEND_TEMP2 = new RegisterName("PB_temp2");
        public static RegisterName PITCHBEND_TEMP3= new RegisterName("PB_temp3");
        public static RegisterName PITCHBEND_TEMP4 = new RegisterName("PB_temp4");
        /// <summary>
        /// The blocks for indices 0 to 3 each contain ENV_RPT0 to ENV_RPT5, a TYPE field and the
        /// Env fields. The blocks for 4 to 7 further down have no ENV_RPT or TYPE fields.
        /// </summary>
        public static RegisterName CH0_ENV_RPT0 = new RegisterName("CH0_ENV_RPT0");
        public static RegisterName CH0_ENV_RPT1 = new RegisterName("CH0_ENV_RPT1");
        public static RegisterName CH0_ENV_RPT2 = new RegisterName("CH0_ENV_RPT2");
        public static RegisterName CH0_ENV_RPT3 = new RegisterName("CH0_ENV_RPT3");
        public static RegisterName CH0_ENV_RPT4 = new RegisterName("CH0_ENV_RPT4");
        public static RegisterName CH0_ENV_RPT5 = new RegisterName("CH0_ENV_RPT5");
        /// <summary>
        /// TICK is split into L, M and H parts, followed by SUB_PATCH, the INST pair, TYPE and the
        /// VEL pair.
        /// </summary>
        public static RegisterName CH0_TICKL = new RegisterName("CH0_TICKL");
        public static RegisterName CH0_TICKM = new RegisterName("CH0_TICKM");
        public static RegisterName CH0_TICKH = new RegisterName("CH0_TICKH");
        public static RegisterName CH0_SUB_PATCH = new RegisterName("CH0_SUB_PATCH");
        public static RegisterName CH0_INSTL = new RegisterName("CH0_INSTL");
        public static RegisterName CH0_INSTH = new RegisterName("CH0_INSTH");
        public static RegisterName CH0_TYPE = new RegisterName("CH0_TYPE");
        public static RegisterName CH0_VELL = new RegisterName("CH0_VELL");
        public static RegisterName CH0_VELH = new RegisterName("CH0_VELH");
        /// <summary>
        /// Mixed-case literals such as "CH0_EnvCnL" and "CH0_ReEnvCnL" are upper-cased to
        /// "CH0_ENVCNL" and "CH0_REENVCNL". Each of these Env fields comes as an L and H pair.
        /// </summary>
        public static RegisterName CH0_ENVCNL = new RegisterName("CH0_EnvCnL");
        public static RegisterName CH0_ENVCNH = new RegisterName("CH0_EnvCnH");
        public static RegisterName CH0_ENVVALL = new RegisterName("CH0_EnvValL");
        public static RegisterName CH0_ENVVALH = new RegisterName("CH0_EnvValH");
        public static RegisterName CH0_ENVTGL = new RegisterName("CH0_EnvTGL");
        public static RegisterName CH0_ENVTGH = new RegisterName("CH0_EnvTGH");
        public static RegisterName CH0_REENVCNL =new RegisterName("CH0_ReEnvCnL");
        public static RegisterName CH0_REENVCNH = new RegisterName("CH0_ReEnvCnH");
        public static RegisterName CH0_ENVSECL =new RegisterName("CH0_EnvSecL");
        public static RegisterName CH0_ENVSECH = new RegisterName("CH0_EnvSecH");
        public static RegisterName CH0_BKENVL = new RegisterName("CH0_BKEnvL");
        public static RegisterName CH0_BKENVH = new RegisterName("CH0_BKEnvH");
        /// <summary>
        /// The CH1 block mirrors the CH0 block field for field, with the same suffixes in the same
        /// order; the CH2 and CH3 blocks that follow do the same.
        /// </summary>
        public static RegisterName CH1_ENV_RPT0 = new RegisterName("CH1_ENV_RPT0");
        public static RegisterName CH1_ENV_RPT1 = new RegisterName("CH1_ENV_RPT1");
        public static RegisterName CH1_ENV_RPT2 =new RegisterName("CH1_ENV_RPT2");
        public static RegisterName CH1_ENV_RPT3 =new RegisterName("CH1_ENV_RPT3");
        public static RegisterName CH1_ENV_RPT4 =new RegisterName("CH1_ENV_RPT4");
        public static RegisterName CH1_ENV_RPT5 =new RegisterName("CH1_ENV_RPT5");
        public static RegisterName CH1_TICKL =new RegisterName("CH1_TICKL");
        public static RegisterName CH1_TICKM =new RegisterName("CH1_TICKM");
        public static RegisterName CH1_TICKH =new RegisterName("CH1_TICKH");
        public static RegisterName CH1_SUB_PATCH =new RegisterName("CH1_SUB_PATCH");
        public static RegisterName CH1_INSTL = new RegisterName("CH1_INSTL");
        public static RegisterName CH1_INSTH = new RegisterName("CH1_INSTH");
        public static RegisterName CH1_TYPE = new RegisterName("CH1_TYPE");
        public static RegisterName CH1_VELL = new RegisterName("CH1_VELL");
        public static RegisterName CH1_VELH = new RegisterName("CH1_VELH");
        public static RegisterName CH1_ENVCNL = new RegisterName("CH1_EnvCnL");
        public static RegisterName CH1_ENVCNH =new RegisterName("CH1_EnvCnH");
        public static RegisterName CH1_ENVVALL =new RegisterName("CH1_EnvValL");
        public static RegisterName CH1_ENVVALH =new RegisterName("CH1_EnvValH");
        public static RegisterName CH1_ENVTGL =new RegisterName("CH1_EnvTGL");
        public static RegisterName CH1_ENVTGH =new RegisterName("CH1_EnvTGH");
        public static RegisterName CH1_REENVCNL =new RegisterName("CH1_ReEnvCnL");
        public static RegisterName CH1_REENVCNH =new RegisterName("CH1_ReEnvCnH");
        public static RegisterName CH1_ENVSECL =new RegisterName("CH1_EnvSecL");
        public static RegisterName CH1_ENVSECH =new RegisterName("CH1_EnvSecH");
        public static RegisterName CH1_BKENVL = new RegisterName("CH1_BKEnvL");
        public static RegisterName CH1_BKENVH = new RegisterName("CH1_BKEnvH");
        public static RegisterName CH2_ENV_RPT0 =new RegisterName("CH2_ENV_RPT0");
        public static RegisterName CH2_ENV_RPT1 =new RegisterName("CH2_ENV_RPT1");
        public static RegisterName CH2_ENV_RPT2 =new RegisterName("CH2_ENV_RPT2");
        public static RegisterName CH2_ENV_RPT3 = new RegisterName("CH2_ENV_RPT3");
        public static RegisterName CH2_ENV_RPT4 =new RegisterName("CH2_ENV_RPT4");
        public static RegisterName CH2_ENV_RPT5 =new RegisterName("CH2_ENV_RPT5");
        public static RegisterName CH2_TICKL =new RegisterName("CH2_TICKL");
        public static RegisterName CH2_TICKM =new RegisterName("CH2_TICKM");
        public static RegisterName CH2_TICKH =new RegisterName("CH2_TICKH");
        public static RegisterName CH2_SUB_PATCH =new RegisterName("CH2_SUB_PATCH");
        public static RegisterName CH2_INSTL = new RegisterName("CH2_INSTL");
        public static RegisterName CH2_INSTH = new RegisterName("CH2_INSTH");
        public static RegisterName CH2_TYPE = new RegisterName("CH2_TYPE");
        public static RegisterName CH2_VELL = new RegisterName("CH2_VELL");
        public static RegisterName CH2_VELH = new RegisterName("CH2_VELH");
        public static RegisterName CH2_ENVCNL =new RegisterName("CH2_EnvCnL");
        public static RegisterName CH2_ENVCNH =new RegisterName("CH2_EnvCnH");
        public static RegisterName CH2_ENVVALL =new RegisterName("CH2_EnvValL");
        public static RegisterName CH2_ENVVALH =new RegisterName("CH2_EnvValH");
        public static RegisterName CH2_ENVTGL =new RegisterName("CH2_EnvTGL");
        public static RegisterName CH2_ENVTGH =new RegisterName("CH2_EnvTGH");
        public static RegisterName CH2_REENVCNL =new RegisterName("CH2_ReEnvCnL");
        public static RegisterName CH2_REENVCNH =new RegisterName("CH2_ReEnvCnH");
        public static RegisterName CH2_ENVSECL =new RegisterName("CH2_EnvSecL");
        public static RegisterName CH2_ENVSECH =new RegisterName("CH2_EnvSecH");
        public static RegisterName CH2_BKENVL = new RegisterName("CH2_BKEnvL");
        public static RegisterName CH2_BKENVH = new RegisterName("CH2_BKEnvH");
        public static RegisterName CH3_ENV_RPT0 =new RegisterName("CH3_ENV_RPT0");
        public static RegisterName CH3_ENV_RPT1 =new RegisterName("CH3_ENV_RPT1");
        public static RegisterName CH3_ENV_RPT2 =new RegisterName("CH3_ENV_RPT2");
        public static RegisterName CH3_ENV_RPT3 =new RegisterName("CH3_ENV_RPT3");
        public static RegisterName CH3_ENV_RPT4 =new RegisterName("CH3_ENV_RPT4");
        public static RegisterName CH3_ENV_RPT5 =new RegisterName("CH3_ENV_RPT5");
        public static RegisterName CH3_TICKL =new RegisterName("CH3_TICKL");
        public static RegisterName CH3_TICKM =new RegisterName("CH3_TICKM");
        public static RegisterName CH3_TICKH =new RegisterName("CH3_TICKH");
        public static RegisterName CH3_SUB_PATCH =new RegisterName("CH3_SUB_PATCH");
        public static RegisterName CH3_INSTL = new RegisterName("CH3_INSTL");
        public static RegisterName CH3_INSTH = new RegisterName("CH3_INSTH");
        public static RegisterName CH3_TYPE = new RegisterName("CH3_TYPE");
        public static RegisterName CH3_VELL = new RegisterName("CH3_VELL");
        public static RegisterName CH3_VELH = new RegisterName("CH3_VELH");
        public static RegisterName CH3_ENVCNL =new RegisterName("CH3_EnvCnL");
        public static RegisterName CH3_ENVCNH =new RegisterName("CH3_EnvCnH");
        public static RegisterName CH3_ENVVALL =new RegisterName("CH3_EnvValL");
        public static RegisterName CH3_ENVVALH =new RegisterName("CH3_EnvValH");
        public static RegisterName CH3_ENVTGL =new RegisterName("CH3_EnvTGL");
        public static RegisterName CH3_ENVTGH =new RegisterName("CH3_EnvTGH");
        public static RegisterName CH3_REENVCNL =new RegisterName("CH3_ReEnvCnL");
        public static RegisterName CH3_REENVCNH =new RegisterName("CH3_ReEnvCnH");
        public static RegisterName CH3_ENVSECL =new RegisterName("CH3_EnvSecL");
        public static RegisterName CH3_ENVSECH =new RegisterName("CH3_EnvSecH");
        public static RegisterName CH3_BKENVL = new RegisterName("CH3_BKEnvL");
        public static RegisterName CH3_BKENVH = new RegisterName("CH3_BKEnvH");
        /// <summary>
        /// SR fields run only from RPT2 to RPT5 for indices 0 to 3; this class declares no SR_RPT0
        /// or SR_RPT1 fields.
        /// </summary>
        public static RegisterName CH0_SR_RPT2 =new RegisterName("CH0_SR_RPT2");
        public static RegisterName CH0_SR_RPT3 =new RegisterName("CH0_SR_RPT3");
        public static RegisterName CH0_SR_RPT4 =new RegisterName("CH0_SR_RPT4");
        public static RegisterName CH0_SR_RPT5 =new RegisterName("CH0_SR_RPT5");
        public static RegisterName CH1_SR_RPT2 =new RegisterName("CH1_SR_RPT2");
        public static RegisterName CH1_SR_RPT3 =new RegisterName("CH1_SR_RPT3");
        public static RegisterName CH1_SR_RPT4 =new RegisterName("CH1_SR_RPT4");
        public static RegisterName CH1_SR_RPT5 =new RegisterName("CH1_SR_RPT5");
        public static RegisterName CH2_SR_RPT2 =new RegisterName("CH2_SR_RPT2");
        public static RegisterName CH2_SR_RPT3 =new RegisterName("CH2_SR_RPT3");
        public static RegisterName CH2_SR_RPT4 =new RegisterName("CH2_SR_RPT4");
        public static RegisterName CH2_SR_RPT5 =new RegisterName("CH2_SR_RPT5");
        public static RegisterName CH3_SR_RPT2 =new RegisterName("CH3_SR_RPT2");
        public static RegisterName CH3_SR_RPT3 =new RegisterName("CH3_SR_RPT3");
        public static RegisterName CH3_SR_RPT4 =new RegisterName("CH3_SR_RPT4");
        public static RegisterName CH3_SR_RPT5 =new RegisterName("CH3_SR_RPT5");
        /// <summary>
        /// The CH4 to CH7 blocks start here. They have TICK, INST, SUB_PATCH, VEL and the Env pairs
        /// but, unlike 0 to 3, no ENV_RPT or TYPE fields, and they list INST before SUB_PATCH.
        /// </summary>
        public static RegisterName CH4_TICKL = new RegisterName("CH4_TICKL");
        public static RegisterName CH4_TICKM = new RegisterName("CH4_TICKM");
        public static RegisterName CH4_TICKH = new RegisterName("CH4_TICKH");
        public static RegisterName CH4_INSTL = new RegisterName("CH4_INSTL");
        public static RegisterName CH4_INSTH = new RegisterName("CH4_INSTH");
        public static RegisterName CH4_SUB_PATCH = new RegisterName("CH4_SUB_PATCH");
        public static RegisterName CH4_VELL = new RegisterName("CH4_VELL");
        public static RegisterName CH4_VELH = new RegisterName("CH4_VELH");
        public static RegisterName CH4_ENVCNL =new RegisterName("CH4_EnvCnL");
        public static RegisterName CH4_ENVCNH =new RegisterName("CH4_EnvCnH");
        public static RegisterName CH4_ENVVALL =new RegisterName("CH4_EnvValL");
        public static RegisterName CH4_ENVVALH =new RegisterName("CH4_EnvValH");
        public static RegisterName CH4_ENVTGL =new RegisterName("CH4_EnvTGL");
        public static RegisterName CH4_ENVTGH =new RegisterName("CH4_EnvTGH");
        public static RegisterName CH4_REENVCNL =new RegisterName("CH4_ReEnvCnL");
        public static RegisterName CH4_REENVCNH =new RegisterName("CH4_ReEnvCnH");
        public static RegisterName CH4_ENVSECL =new RegisterName("CH4_EnvSecL");
        public static RegisterName CH4_ENVSECH =new RegisterName("CH4_EnvSecH");
        public static RegisterName CH4_BKENVL = new RegisterName("CH4_BKEnvL");
        public static RegisterName CH4_BKENVH = new RegisterName("CH4_BKEnvH");
        public static RegisterName CH5_TICKL = new RegisterName("CH5_TICKL");
        public static RegisterName CH5_TICKM = new RegisterName("CH5_TICKM");
        public static RegisterName CH5_TICKH = new RegisterName("CH5_TICKH");
        public static RegisterName CH5_INSTL = new RegisterName("CH5_INSTL");
        public static RegisterName CH5_INSTH = new RegisterName("CH5_INSTH");
        public static RegisterName CH5_SUB_PATCH = new RegisterName("CH5_SUB_PATCH");
        public static RegisterName CH5_VELL = new RegisterName("CH5_VELL");
        public static RegisterName CH5_VELH = new RegisterName("CH5_VELH");
        public static RegisterName CH5_ENVCNL =new RegisterName("CH5_EnvCnL");
        public static RegisterName CH5_ENVCNH =new RegisterName("CH5_EnvCnH");
        public static RegisterName CH5_ENVVALL =new RegisterName("CH5_EnvValL");
        public static RegisterName CH5_ENVVALH =new RegisterName("CH5_EnvValH");
        public static RegisterName CH5_ENVTGL =new RegisterName("CH5_EnvTGL");
        public static RegisterName CH5_ENVTGH =new RegisterName("CH5_EnvTGH");
        public static RegisterName CH5_REENVCNL =new RegisterName("CH5_ReEnvCnL");
        public static RegisterName CH5_REENVCNH =new RegisterName("CH5_ReEnvCnH");
        public static RegisterName CH5_ENVSECL =new RegisterName("CH5_EnvSecL");
        public static RegisterName CH5_ENVSECH =new RegisterName("CH5_EnvSecH");
        public static RegisterName CH5_BKENVL = new RegisterName("CH5_BKEnvL");
        public static RegisterName CH5_BKENVH = new RegisterName("CH5_BKEnvH");
        public static RegisterName CH6_TICKL = new RegisterName("CH6_TICKL");
        public static RegisterName CH6_TICKM = new RegisterName("CH6_TICKM");
        public static RegisterName CH6_TICKH = new RegisterName("CH6_TICKH");
        public static RegisterName CH6_INSTL = new RegisterName("CH6_INSTL");
        public static RegisterName CH6_INSTH = new RegisterName("CH6_INSTH");
        public static RegisterName CH6_SUB_PATCH = new RegisterName("CH6_SUB_PATCH");
        public static RegisterName CH6_VELL = new RegisterName("CH6_VELL");
        public static RegisterName CH6_VELH = new RegisterName("CH6_VELH");
        public static RegisterName CH6_ENVCNL =new RegisterName("CH6_EnvCnL");
        public static RegisterName CH6_ENVCNH =new RegisterName("CH6_EnvCnH");
        public static RegisterName CH6_ENVVALL =new RegisterName("CH6_EnvValL");
        public static RegisterName CH6_ENVVALH =new RegisterName("CH6_EnvValH");
        public static RegisterName CH6_ENVTGL =new RegisterName("CH6_EnvTGL");
        public static RegisterName CH6_ENVTGH =new RegisterName("CH6_EnvTGH");
        public static RegisterName CH6_REENVCNL =new RegisterName("CH6_ReEnvCnL");
        public static RegisterName CH6_REENVCNH =new RegisterName("CH6_ReEnvCnH");
        public static RegisterName CH6_ENVSECL =new RegisterName("CH6_EnvSecL");
        public static RegisterName CH6_ENVSECH =new RegisterName("CH6_EnvSecH");
        public static RegisterName CH6_BKENVL = new RegisterName("CH6_BKEnvL");
        public static RegisterName CH6_BKENVH = new RegisterName("CH6_BKEnvH");
        public static RegisterName CH7_TICKL = new RegisterName("CH7_TICKL");
        public static RegisterName CH7_TICKM = new RegisterName("CH7_TICKM");
        public static RegisterName CH7_TICKH = new RegisterName("CH7_TICKH");
        public static RegisterName CH7_INSTL = new RegisterName("CH7_INSTL");
        public static RegisterName CH7_INSTH = new RegisterName("CH7_INSTH");
        public static RegisterName CH7_SUB_PATCH = new RegisterName("CH7_SUB_PATCH");
        public static RegisterName CH7_VELL = new RegisterName("CH7_VELL");
        public static RegisterName CH7_VELH = new RegisterName("CH7_VELH");
        public static RegisterName CH7_ENVCNL =new RegisterName("CH7_EnvCnL");
        public static RegisterName CH7_ENVCNH =new RegisterName("CH7_EnvCnH");
        public static RegisterName CH7_ENVVALL =new RegisterName("CH7_EnvValL");
        public static RegisterName CH7_ENVVALH =new RegisterName("CH7_EnvValH");
        public static RegisterName CH7_ENVTGL =new RegisterName("CH7_EnvTGL");
        public static RegisterName CH7_ENVTGH =new RegisterName("CH7_EnvTGH");
        public static RegisterName CH7_REENVCNL =new RegisterName("CH7_ReEnvCnL");
        public static RegisterName CH7_REENVCNH =new RegisterName("CH7_ReEnvCnH");
        public static RegisterName CH7_ENVSECL =new RegisterName("CH7_EnvSecL");
        public static RegisterName CH7_ENVSECH =new RegisterName("CH7_EnvSecH");
        public static RegisterName CH7_BKENVL = new RegisterName("CH7_BKEnvL");
        public static RegisterName CH7_BKENVH = new RegisterName("CH7_BKEnvH");
        /// <summary>
        /// WAIT fields; each text equals its field name. WAITPN is declared separately near the end
        /// of the region.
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
        /// RPT0_BACKUP to RPT5_BACKUP cover six numbers, while the plain RPT0 to RPT3 fields at the
        /// end of the region cover four.
        /// </summary>
        public static RegisterName RPT0_BACKUP= new RegisterName("RPT0_BACKUP");
        public static RegisterName RPT1_BACKUP= new RegisterName("RPT1_BACKUP");
        public static RegisterName RPT2_BACKUP= new RegisterName("RPT2_BACKUP");
        public static RegisterName RPT3_BACKUP= new RegisterName("RPT3_BACKUP");
        public static RegisterName RPT4_BACKUP= new RegisterName("RPT4_BACKUP");
        public static RegisterName RPT5_BACKUP = new RegisterName("RPT5_BACKUP");
        /// <summary>
        /// The ROD and TEMPn_BACKUP fields are separate from the _TEMPn fields declared near the
        /// end; "TEMP1_BACKUP" and "_TEMP1" are different texts.
        /// </summary>
        public static RegisterName ROD1_BACKUP = new RegisterName("ROD1_BACKUP");
        public static RegisterName ROD2_BACKUP = new RegisterName("ROD2_BACKUP");
        public static RegisterName TEMP1_BACKUP = new RegisterName("TEMP1_BACKUP");
        public static RegisterName TEMP2_BACKUP= new RegisterName("TEMP2_BACKUP");
        public static RegisterName TEMP3_BACKUP= new RegisterName("TEMP3_BACKUP");
        public static RegisterName TEMP4_BACKUP=
        new RegisterName("TEMP4_BACKUP");
        /// <summary>
        /// CALL4 and CALL5 fill the gap in the numbered CALL sets declared at the top of the
        /// region, with the same RPT0 to RPT3 pattern.
        /// </summary>
        public static RegisterName CALL4_RPT0 = new RegisterName("CALL4_RPT0");
        public static RegisterName CALL4_RPT1 = new RegisterName("CALL4_RPT1");
        public static RegisterName CALL4_RPT2 = new RegisterName("CALL4_RPT2");
        public static RegisterName CALL4_RPT3 = new RegisterName("CALL4_RPT3");
        /// <summary>
        /// Grouped counterpart to CALL0_3_RPT3, covering CALL4 to CALL7.
        /// </summary>
        public static RegisterName CALL4_7_RPT3                     = new RegisterName("CALL4_7_RPT3");
        public static RegisterName CALL5_RPT0 = new RegisterName("CALL5_RPT0");
        public static RegisterName CALL5_RPT1 = new RegisterName("CALL5_RPT1");
        public static RegisterName CALL5_RPT2 = new RegisterName("CALL5_RPT2");
        public static RegisterName CALL5_RPT3 = new RegisterName("CALL5_RPT3");
        public static RegisterName RFC = new RegisterName("RFC");
        /// <summary>
        /// Lowercase literals such as "env0_backup0" become "ENV0_BACKUP0", so the upper-case field
        /// names match the emitted text.
        /// </summary>
        public static RegisterName ENV0_BACKUP0= new RegisterName("env0_backup0");
        public static RegisterName ENV0_BACKUP1= new RegisterName("env0_backup1");
        public static RegisterName ENV1_BACKUP0= new RegisterName("env1_backup0");
        public static RegisterName ENV1_BACKUP1= new RegisterName("env1_backup1");
        /// <summary>
        /// "CH0_VEL_L" is a different text from "CH0_VELL", the CH0_VELL field in the CH0 block.
        /// These underscore forms exist only for indices 0 to 3.
        /// </summary>
        public static RegisterName CH0_VEL_L = new RegisterName("CH0_VEL_L");
        public static RegisterName CH0_VEL_H = new RegisterName("CH0_VEL_H");
        public static RegisterName CH1_VEL_L = new RegisterName("CH1_VEL_L");
        public static RegisterName CH1_VEL_H = new RegisterName("CH1_VEL_H");
        public static RegisterName CH2_VEL_L = new RegisterName("CH2_VEL_L");
        public static RegisterName CH2_VEL_H = new RegisterName("CH2_VEL_H");
        public static RegisterName CH3_VEL_L = new RegisterName("CH3_VEL_L");
        public static RegisterName CH3_VEL_H = new RegisterName("CH3_VEL_H");
        /// <summary>
        /// CH_MUTE and the NOTEON_STATE, ADSR, BACKUP and TENUTO fields have plain upper-case
        /// literals, so each text is its field name.
        /// </summary>
        public static RegisterName CH_MUTE = new RegisterName("CH_MUTE");
        public static RegisterName NOTEON_STATE1 = new RegisterName("NOTEON_STATE1");
        public static RegisterName NOTEON_STATE2 = new RegisterName("NOTEON_STATE2");
        public static RegisterName CH_ADSR = new RegisterName("CH_ADSR");
        public static RegisterName MIDI_BACKUP = new RegisterName("MIDI_BACKUP");
        public static RegisterName CH_TENUTO = new RegisterName("CH_TENUTO");
        /// <summary>
        /// Six MIDI_BACKUP_RPT fields, numbered 0 to 5, alongside the unnumbered MIDI_BACKUP above.
        /// </summary>
        public static RegisterName MIDI_BACKUP_RPT0= new RegisterName("MIDI_BACKUP_RPT0");
        public static RegisterName MIDI_BACKUP_RPT1 = new RegisterName("MIDI_BACKUP_RPT1");
        public static RegisterName MIDI_BACKUP_RPT2= new RegisterName("MIDI_BACKUP_RPT2");
        public static RegisterName MIDI_BACKUP_RPT3= new RegisterName("MIDI_BACKUP_RPT3");
        public static RegisterName MIDI_BACKUP_RPT4= new RegisterName("MIDI_BACKUP_RPT4");
        public static RegisterName MIDI_BACKUP_RPT5= new RegisterName("MIDI_BACKUP_RPT5");
        /// <summary>
        /// For each of indices 0 to 3 there is a TM pair and a BACK_TM pair, each split into L and
        /// H.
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
        /// These are the targets of KEYPORT0_3, declared in the same A to F order as its cases.
        /// </summary>
        public static RegisterName KEYPA0_3 = new RegisterName("KEYPA0_3");
        public static RegisterName KEYPB0_3 = new RegisterName("KEYPB0_3");
        public static RegisterName KEYPC0_3 = new RegisterName("KEYPC0_3");
        public static RegisterName KEYPD0_3 = new RegisterName("KEYPD0_3");
        public static RegisterName KEYPE0_3 = new RegisterName("KEYPE0_3");
        public static RegisterName KEYPF0_3 = new RegisterName("KEYPF0_3");
        /// <summary>
        /// Per-port FD fields, A to F. Unlike the KEYP fields, no selector maps a MicronPort to
        /// them, so code starting from a port value must choose the field itself.
        /// </summary>
        public static RegisterName PA_FD = new RegisterName("PA_FD");
        public static RegisterName PB_FD = new RegisterName("PB_FD");
        public static RegisterName PC_FD = new RegisterName("PC_FD");
        public static RegisterName PD_FD = new RegisterName("PD_FD");
        public static RegisterName PE_FD = new RegisterName("PE_FD");
        public static RegisterName PF_FD = new RegisterName("PF_FD");
        /// <summary>
        /// Per-port QIO fields, A to F, separate from the numbered QIO_RPT fields.
        /// </summary>
        public static RegisterName PA_QIO = new RegisterName("PA_QIO");
        public static RegisterName PB_QIO = new RegisterName("PB_QIO");
        public static RegisterName PC_QIO = new RegisterName("PC_QIO");
        public static RegisterName PD_QIO = new RegisterName("PD_QIO");
        public static RegisterName PE_QIO = new RegisterName("PE_QIO");
        public static RegisterName PF_QIO = new RegisterName("PF_QIO");
        /// <summary>
        /// Per-port STATE fields, A to F, with no MicronPort selector.
        /// </summary>
        public static RegisterName PA_STATE = new RegisterName("PA_STATE");
        public static RegisterName PB_STATE = new RegisterName("PB_STATE");
        public static RegisterName PC_STATE = new RegisterName("PC_STATE");
        public static RegisterName PD_STATE = new RegisterName("PD_STATE");
        public static RegisterName PE_STATE = new RegisterName("PE_STATE");
        public static RegisterName PF_STATE = new RegisterName("PF_STATE");
        /// <summary>
        /// PAM to PFM are one field per port letter, A to F; each text equals its field name.
        /// </summary>
        public static RegisterName PAM = new RegisterName("PAM");
        public static RegisterName PBM = new RegisterName("PBM");
        public static RegisterName PCM = new RegisterName("PCM");
        public static RegisterName PDM = new RegisterName("PDM");
        public static RegisterName PEM = new RegisterName("PEM");
        public static RegisterName PFM = new RegisterName("PFM");
        /// <summary>
        /// PAUSEV with numbered variants 1 and 2.
        /// </summary>
        public static RegisterName PAUSEV = new RegisterName("PAUSEV");
        public static RegisterName PAUSEV1 = new RegisterName("PAUSEV1");
        public static RegisterName PAUSEV2 = new RegisterName("PAUSEV2");

        /// <summary>
        /// Grouped RPT3 fields for indices 1 to 4 and 5 to 8. ACTIONCH_RPT3 never returns these; it
        /// returns the per-index ActionN_RPT3 fields.
        /// </summary>
        public static RegisterName ACTION1_4_RPT3 = new RegisterName("ACTION1_4_RPT3");
        public static RegisterName ACTION5_8_RPT3 = new RegisterName("ACTION5_8_RPT3");
        
        /// <summary>
        /// First per-index block. Each ActionN block from here to ACTION8 has thirteen fields in
        /// the same order, and the selectors above return them. The mixed-case literal
        /// "Action1_RPT0" is stored as "ACTION1_RPT0", matching the field name.
        /// </summary>
        public static RegisterName ACTION1_RPT0 = new RegisterName("Action1_RPT0");
        public static RegisterName ACTION1_RPT1 = new RegisterName("Action1_RPT1");
        public static RegisterName ACTION1_RPT2 = new RegisterName("Action1_RPT2");
        public static RegisterName ACTION1_RPT3 = new RegisterName("Action1_RPT3");
        public static RegisterName ACTION1_RPT4 = new RegisterName("Action1_RPT4");
        public static RegisterName ACTION1_RPT5 = new RegisterName("Action1_RPT5");
        public static RegisterName ACTION1_C1 = new RegisterName("Action1_C1");
        public static RegisterName ACTION1_C2 = new RegisterName("Action1_C2");
        /// <summary>
        /// This literal is already upper case while its siblings are mixed case; upper-casing makes
        /// the texts consistent, e.g. "ACTION1_C1" and "ACTION1_C1_BACKUP".
        /// </summary>
        public static RegisterName ACTION1_C1_BACKUP = new RegisterName("ACTION1_C1_BACKUP");
        public static RegisterName ACTION1_C2_BACKUP = new RegisterName("ACTION1_C2_BACKUP");
        /// <summary>
        /// "Action1_Port1" becomes "ACTION1_PORT1", the value ACTIONCH_PORT1 returns for ch 1 and
        /// for every out-of-range ch.
        /// </summary>
        public static RegisterName ACTION1_PORT1 = new RegisterName("Action1_Port1");
        public static RegisterName ACTION1_PORT2 = new RegisterName("Action1_Port2");
        /// <summary>
        /// ACTION1 is what ACTIONCH returns for ch 1 and for every ch outside 1 to 8, so a wrong
        /// index passed to ACTIONCH ends up here.
        /// </summary>
        public static RegisterName ACTION1 = new RegisterName("Action1");

        /// <summary>
        /// Index 2 block. The blocks for 2 through 8 differ from index 1 only in the digit.
        /// </summary>
        public static RegisterName ACTION2_RPT0 = new RegisterName("Action2_RPT0");
        public static RegisterName ACTION2_RPT1 = new RegisterName("Action2_RPT1");
        public static RegisterName ACTION2_RPT2 = new RegisterName("Action2_RPT2");
        public static RegisterName ACTION2_RPT3 = new RegisterName("Action2_RPT3");
        public static RegisterName ACTION2_RPT4 = new RegisterName("Action2_RPT4");
        public static RegisterName ACTION2_RPT5 = new RegisterName("Action2_RPT5");
        public static RegisterName ACTION2_C1 = new RegisterName("Action2_C1");
        public static RegisterName ACTION2_C2 = new RegisterName("Action2_C2");
        public static RegisterName ACTION2_C1_BACKUP = new RegisterName("ACTION2_C1_BACKUP");
        public static RegisterName ACTION2_C2_BACKUP = new RegisterName("ACTION2_C2_BACKUP");
        public static RegisterName ACTION2_PORT1 = new RegisterName("Action2_Port1");
        public static RegisterName ACTION2_PORT2 = new RegisterName("Action2_Port2");
        public static RegisterName ACTION2 = new RegisterName("Action2");

        public static RegisterName ACTION3_RPT0 = new RegisterName("Action3_RPT0");
        public static RegisterName ACTION3_RPT1 = new RegisterName("Action3_RPT1");
        public static RegisterName ACTION3_RPT2 = new RegisterName("Action3_RPT2");
        public static RegisterName ACTION3_RPT3 = new RegisterName("Action3_RPT3");
        public static RegisterName ACTION3_RPT4 = new RegisterName("Action3_RPT4");
        public static RegisterName ACTION3_RPT5 = new RegisterName("Action3_RPT5");
        public static RegisterName ACTION3_C1 = new RegisterName("Action3_C1");
        public static RegisterName ACTION3_C2 = new RegisterName("Action3_C2");
        public static RegisterName ACTION3_C1_BACKUP = new RegisterName("ACTION3_C1_BACKUP");
        public static RegisterName ACTION3_C2_BACKUP = new RegisterName("ACTION3_C2_BACKUP");
        public static RegisterName ACTION3_PORT1 = new RegisterName("Action3_Port1");
        public static RegisterName ACTION3_PORT2 = new RegisterName("Action3_Port2");
        public static RegisterName ACTION3 = new RegisterName("Action3");

        public static RegisterName ACTION4_RPT0 = new RegisterName("Action4_RPT0");
        public static RegisterName ACTION4_RPT1 = new RegisterName("Action4_RPT1");
        public static RegisterName ACTION4_RPT2 = new RegisterName("Action4_RPT2");
        public static RegisterName ACTION4_RPT3 = new RegisterName("Action4_RPT3");
        public static RegisterName ACTION4_RPT4 = new RegisterName("Action4_RPT4");
        public static RegisterName ACTION4_RPT5 = new RegisterName("Action4_RPT5");
        public static RegisterName ACTION4_C1 = new RegisterName("Action4_C1");
        public static RegisterName ACTION4_C2 = new RegisterName("Action4_C2");
        public static RegisterName ACTION4_C1_BACKUP = new RegisterName("ACTION4_C1_BACKUP");
        public static RegisterName ACTION4_C2_BACKUP = new RegisterName("ACTION4_C2_BACKUP");
        public static RegisterName ACTION4_PORT1 = new RegisterName("Action4_Port1");
        public static RegisterName ACTION4_PORT2 = new RegisterName("Action4_Port2");
        public static RegisterName ACTION4 = new RegisterName("Action4");

        public static RegisterName ACTION5_RPT0 = new RegisterName("Action5_RPT0");
        public static RegisterName ACTION5_RPT1 = new RegisterName("Action5_RPT1");
        public static RegisterName ACTION5_RPT2 = new RegisterName("Action5_RPT2");
        public static RegisterName ACTION5_RPT3 = new RegisterName("Action5_RPT3");
        public static RegisterName ACTION5_RPT4 = new RegisterName("Action5_RPT4");
        public static RegisterName ACTION5_RPT5 = new RegisterName("Action5_RPT5");
        public static RegisterName ACTION5_C1 = new RegisterName("Action5_C1");
        public static RegisterName ACTION5_C2 = new RegisterName("Action5_C2");
        public static RegisterName ACTION5_C1_BACKUP = new RegisterName("ACTION5_C1_BACKUP");
        public static RegisterName ACTION5_C2_BACKUP = new RegisterName("ACTION5_C2_BACKUP");
        public static RegisterName ACTION5_PORT1 = new RegisterName("Action5_Port1");
        public static RegisterName ACTION5_PORT2 = new RegisterName("Action5_Port2");
        public static RegisterName ACTION5 = new RegisterName("Action5");

        public static RegisterName ACTION6_RPT0 = new RegisterName("Action6_RPT0");
        public static RegisterName ACTION6_RPT1 = new RegisterName("Action6_RPT1");
        public static RegisterName ACTION6_RPT2 = new RegisterName("Action6_RPT2");
        public static RegisterName ACTION6_RPT3 = new RegisterName("Action6_RPT3");
        public static RegisterName ACTION6_RPT4 = new RegisterName("Action6_RPT4");
        public static RegisterName ACTION6_RPT5 = new RegisterName("Action6_RPT5");
        public static RegisterName ACTION6_C1 = new RegisterName("Action6_C1");
        public static RegisterName ACTION6_C2 = new RegisterName("Action6_C2");
        public static RegisterName ACTION6_C1_BACKUP = new RegisterName("ACTION6_C1_BACKUP");
        public static RegisterName ACTION6_C2_BACKUP = new RegisterName("ACTION6_C2_BACKUP");
        public static RegisterName ACTION6_PORT1 = new RegisterName("Action6_Port1");
        public static RegisterName ACTION6_PORT2 = new RegisterName("Action6_Port2");
        public static RegisterName ACTION6 = new RegisterName("Action6");

        public static RegisterName ACTION7_RPT0 = new RegisterName("Action7_RPT0");
        public static RegisterName ACTION7_RPT1 = new RegisterName("Action7_RPT1");
        public static RegisterName ACTION7_RPT2 = new RegisterName("Action7_RPT2");
        public static RegisterName ACTION7_RPT3 = new RegisterName("Action7_RPT3");
        public static RegisterName ACTION7_RPT4 = new RegisterName("Action7_RPT4");
        public static RegisterName ACTION7_RPT5 = new RegisterName("Action7_RPT5");
        public static RegisterName ACTION7_C1 = new RegisterName("Action7_C1");
        public static RegisterName ACTION7_C2 = new RegisterName("Action7_C2");
        public static RegisterName ACTION7_C1_BACKUP = new RegisterName("ACTION7_C1_BACKUP");
        public static RegisterName ACTION7_C2_BACKUP = new RegisterName("ACTION7_C2_BACKUP");
        public static RegisterName ACTION7_PORT1 = new RegisterName("Action7_Port1");
        public static RegisterName ACTION7_PORT2 = new RegisterName("Action7_Port2");
        public static RegisterName ACTION7 = new RegisterName("Action7");

        /// <summary>
        /// Last ActionN block; 8 is the highest index any selector maps explicitly.
        /// </summary>
        public static RegisterName ACTION8_RPT0 = new RegisterName("Action8_RPT0");
        public static RegisterName ACTION8_RPT1 = new RegisterName("Action8_RPT1");
        public static RegisterName ACTION8_RPT2 = new RegisterName("Action8_RPT2");
        public static RegisterName ACTION8_RPT3 = new RegisterName("Action8_RPT3");
        public static RegisterName ACTION8_RPT4 = new RegisterName("Action8_RPT4");
        public static RegisterName ACTION8_RPT5 = new RegisterName("Action8_RPT5");
        public static RegisterName ACTION8_C1 = new RegisterName("Action8_C1");
        public static RegisterName ACTION8_C2 = new RegisterName("Action8_C2");
        public static RegisterName ACTION8_C1_BACKUP = new RegisterName("ACTION8_C1_BACKUP");
        public static RegisterName ACTION8_C2_BACKUP = new RegisterName("ACTION8_C2_BACKUP");
        public static RegisterName ACTION8_PORT1 = new RegisterName("Action8_Port1");
        public static RegisterName ACTION8_PORT2 = new RegisterName("Action8_Port2");
        public static RegisterName ACTION8 = new RegisterName("Action8");

        /// <summary>
        /// INT_RET fields grouped by index ranges 1 to 4 and 5 to 8, like the grouped RPT3 fields.
        /// </summary>
        public static RegisterName ACTION1_4_INT_RET = new RegisterName("ACTION1_4_INT_RET");
        public static RegisterName ACTION5_8_INT_RET = new RegisterName("ACTION5_8_INT_RET");

        /// <summary>
        /// AIO fields come in two naming schemes: port letters A to F here, and numbers P1 to P6
        /// below, twelve fields in all. KEYPORT0_3 is the only selector that takes a MicronPort, so
        /// none of these can be reached through one.
        /// </summary>
        public static RegisterName PA_AIO = new RegisterName("PA_AIO");
        public static RegisterName PB_AIO = new RegisterName("PB_AIO");
        public static RegisterName PC_AIO = new RegisterName("PC_AIO");
        public static RegisterName PD_AIO = new RegisterName("PD_AIO");
        public static RegisterName PE_AIO = new RegisterName("PE_AIO");
        public static RegisterName PF_AIO = new RegisterName("PF_AIO");
        public static RegisterName P1_AIO = new RegisterName("P1_AIO");
        public static RegisterName P2_AIO = new RegisterName("P2_AIO");
        public static RegisterName P3_AIO = new RegisterName("P3_AIO");
        public static RegisterName P4_AIO = new RegisterName("P4_AIO");
        public static RegisterName P5_AIO = new RegisterName("P5_AIO");
        public static RegisterName P6_AIO = new RegisterName("P6_AIO");
        /// <summary>
        /// TIME_PATH and TIME_PATH_RET; each text equals its field name.
        /// </summary>
        public static RegisterName TIME_PATH = new RegisterName("TIME_PATH");
        public static RegisterName TIME_PATH_RET = new RegisterName("TIME_PATH_RET");


        /// <summary>
        /// These are the targets of ACTIONCH_PERIOD. Their literals are already upper case.
        /// </summary>
        public static RegisterName ACTION1_PERIOD = new RegisterName("ACTION1_PERIOD");
        public static RegisterName ACTION2_PERIOD = new RegisterName("ACTION2_PERIOD");
        public static RegisterName ACTION3_PERIOD = new RegisterName("ACTION3_PERIOD");
        public static RegisterName ACTION4_PERIOD = new RegisterName("ACTION4_PERIOD");
        public static RegisterName ACTION5_PERIOD = new RegisterName("ACTION5_PERIOD");
        public static RegisterName ACTION6_PERIOD = new RegisterName("ACTION6_PERIOD");
        public static RegisterName ACTION7_PERIOD = new RegisterName("ACTION7_PERIOD");
        public static RegisterName ACTION8_PERIOD = new RegisterName("ACTION8_PERIOD");

        /// <summary>
        /// Grouped extension RPT3 fields for 1 to 4 and 5 to 8, parallel to ACTION1_4_RPT3 and
        /// ACTION5_8_RPT3.
        /// </summary>
        public static RegisterName ACTION1_4_EXTENSION_RPT3 = new RegisterName("ACTION1_4_EXTENSION_RPT3");
        public static RegisterName ACTION5_8_EXTENSION_RPT3 = new RegisterName("ACTION5_8_EXTENSION_RPT3");

        /// <summary>
        /// Each EXTENSION block has a base field and RPT0 to RPT3, five fields per index across
        /// eight indices. No selector covers them, so code with an index in hand must pick the
        /// field itself.
        /// </summary>
        public static RegisterName ACTION1_EXTENSION = new RegisterName("ACTION1_EXTENSION");
        public static RegisterName ACTION1_EXTENSION_RPT0 = new RegisterName("ACTION1_EXTENSION_RPT0");
        public static RegisterName ACTION1_EXTENSION_RPT1 = new RegisterName("ACTION1_EXTENSION_RPT1");
        public static RegisterName ACTION1_EXTENSION_RPT2 = new RegisterName("ACTION1_EXTENSION_RPT2");
        public static RegisterName ACTION1_EXTENSION_RPT3 = new RegisterName("ACTION1_EXTENSION_RPT3");
        public static RegisterName ACTION2_EXTENSION = new RegisterName("ACTION2_EXTENSION");
        public static RegisterName ACTION2_EXTENSION_RPT0 = new RegisterName("ACTION2_EXTENSION_RPT0");
        public static RegisterName ACTION2_EXTENSION_RPT1 = new RegisterName("ACTION2_EXTENSION_RPT1");
        public static RegisterName ACTION2_EXTENSION_RPT2 = new RegisterName("ACTION2_EXTENSION_RPT2");
        public static RegisterName ACTION2_EXTENSION_RPT3 = new RegisterName("ACTION2_EXTENSION_RPT3");
        public static RegisterName ACTION3_EXTENSION = new RegisterName("ACTION3_EXTENSION");
        public static RegisterName ACTION3_EXTENSION_RPT0 = new RegisterName("ACTION3_EXTENSION_RPT0");
        public static RegisterName ACTION3_EXTENSION_RPT1 = new RegisterName("ACTION3_EXTENSION_RPT1");
        public static RegisterName ACTION3_EXTENSION_RPT2 = new RegisterName("ACTION3_EXTENSION_RPT2");
        public static RegisterName ACTION3_EXTENSION_RPT3 = new RegisterName("ACTION3_EXTENSION_RPT3");
        public static RegisterName ACTION4_EXTENSION = new RegisterName("ACTION4_EXTENSION");
        public static RegisterName ACTION4_EXTENSION_RPT0 = new RegisterName("ACTION4_EXTENSION_RPT0");
        public static RegisterName ACTION4_EXTENSION_RPT1 = new RegisterName("ACTION4_EXTENSION_RPT1");
        public static RegisterName ACTION4_EXTENSION_RPT2 = new RegisterName("ACTION4_EXTENSION_RPT2");
        public static RegisterName ACTION4_EXTENSION_RPT3 = new RegisterName("ACTION4_EXTENSION_RPT3");
        public static RegisterName ACTION5_EXTENSION = new RegisterName("ACTION5_EXTENSION");
        public static RegisterName ACTION5_EXTENSION_RPT0 = new RegisterName("ACTION5_EXTENSION_RPT0");
        public static RegisterName ACTION5_EXTENSION_RPT1 = new RegisterName("ACTION5_EXTENSION_RPT1");
        public static RegisterName ACTION5_EXTENSION_RPT2 = new RegisterName("ACTION5_EXTENSION_RPT2");
        public static RegisterName ACTION5_EXTENSION_RPT3 = new RegisterName("ACTION5_EXTENSION_RPT3");
        public static RegisterName ACTION6_EXTENSION = new RegisterName("ACTION6_EXTENSION");
        public static RegisterName ACTION6_EXTENSION_RPT0 = new RegisterName("ACTION6_EXTENSION_RPT0");
        public static RegisterName ACTION6_EXTENSION_RPT1 = new RegisterName("ACTION6_EXTENSION_RPT1");
        public static RegisterName ACTION6_EXTENSION_RPT2 = new RegisterName("ACTION6_EXTENSION_RPT2");
        public static RegisterName ACTION6_EXTENSION_RPT3 = new RegisterName("ACTION6_EXTENSION_RPT3");
        public static RegisterName ACTION7_EXTENSION = new RegisterName("ACTION7_EXTENSION");
        public static RegisterName ACTION7_EXTENSION_RPT0 = new RegisterName("ACTION7_EXTENSION_RPT0");
        public static RegisterName ACTION7_EXTENSION_RPT1 = new RegisterName("ACTION7_EXTENSION_RPT1");
        public static RegisterName ACTION7_EXTENSION_RPT2 = new RegisterName("ACTION7_EXTENSION_RPT2");
        public static RegisterName ACTION7_EXTENSION_RPT3 = new RegisterName("ACTION7_EXTENSION_RPT3");
        public static RegisterName ACTION8_EXTENSION = new RegisterName("ACTION8_EXTENSION");
        public static RegisterName ACTION8_EXTENSION_RPT0 = new RegisterName("ACTION8_EXTENSION_RPT0");
        public static RegisterName ACTION8_EXTENSION_RPT1 = new RegisterName("ACTION8_EXTENSION_RPT1");
        public static RegisterName ACTION8_EXTENSION_RPT2 = new RegisterName("ACTION8_EXTENSION_RPT2");
        public static RegisterName ACTION8_EXTENSION_RPT3 = new RegisterName("ACTION8_EXTENSION_RPT3");
        /// <summary>
        /// One EXTENSION_C field per index, 1 to 8, also without a selector.
        /// </summary>
        public static RegisterName ACTION1_EXTENSION_C = new RegisterName("ACTION1_EXTENSION_C");
        public static RegisterName ACTION2_EXTENSION_C = new RegisterName("ACTION2_EXTENSION_C");
        public static RegisterName ACTION3_EXTENSION_C = new RegisterName("ACTION3_EXTENSION_C");
        public static RegisterName ACTION4_EXTENSION_C = new RegisterName("ACTION4_EXTENSION_C");
        public static RegisterName ACTION5_EXTENSION_C = new RegisterName("ACTION5_EXTENSION_C");
        public static RegisterName ACTION6_EXTENSION_C = new RegisterName("ACTION6_EXTENSION_C");
        public static RegisterName ACTION7_EXTENSION_C = new RegisterName("ACTION7_EXTENSION_C");
        public static RegisterName ACTION8_EXTENSION_C = new RegisterName("ACTION8_EXTENSION_C");

        /// <summary>
        /// DEBOUNCE_H and DEBOUNCE_L form one pair, separate from DEBOC1 and DEBOC2.
        /// </summary>
        public static RegisterName DEBOUNCE_H = new RegisterName("DEBOUNCE_H");
        public static RegisterName DEBOUNCE_L = new RegisterName("DEBOUNCE_L");
        /// <summary>
        /// MARK1 for indices 1 to 8 comes first, then MARK2 for the same indices.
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
        /// <summary>
        /// ACTION_MARK_STATE1 emits "ACTION_MARK_STATE1", a different text from ACTIONMARK_STATE1
        /// ("ACTIONMARK_STATE1") declared further down; the two are separate registers.
        /// </summary>
        public static RegisterName ACTION_MARK_STATE1 = new RegisterName("ACTION_MARK_STATE1");
        public static RegisterName ACTION_MARK_STATE2 = new RegisterName("ACTION_MARK_STATE2");
        /// <summary>
        /// "Action1_4_loop" becomes "ACTION1_4_LOOP", so the Pascal-case field name matches the
        /// text only when case is ignored.
        /// </summary>
        public static RegisterName Action1_4_Loop = new RegisterName("Action1_4_loop");
        public static RegisterName Action5_8_Loop = new RegisterName("Action5_8_loop");
        /// <summary>
        /// The R_ prefixed fields keep mixed-case C# names but emit upper case: "R_SPIFileFlag"
        /// becomes "R_SPIFILEFLAG".
        /// </summary>
        public static RegisterName R_SPIFileFlag = new RegisterName("R_SPIFileFlag");
        public static RegisterName R_SPIFileType = new RegisterName("R_SPIFileType");
        public static RegisterName R_SPIPlayFlag = new RegisterName("R_SPIPlayFlag");
        /// <summary>
        /// R_FlashTemp0 to 2, then R_FlashRpt0 to 3 and R_FlashData0 to 3. R_FlashData4 to 7 are
        /// declared after the ADPCM fields.
        /// </summary>
        public static RegisterName R_FlashTemp0 = new RegisterName("R_FlashTemp0");
        public static RegisterName R_FlashTemp1 = new RegisterName("R_FlashTemp1");
        public static RegisterName R_FlashTemp2 = new RegisterName("R_FlashTemp2");
        public static RegisterName R_FlashRpt0 = new RegisterName("R_FlashRpt0");
        public static RegisterName R_FlashRpt1 = new RegisterName("R_FlashRpt1");
        public static RegisterName R_FlashRpt2 = new RegisterName("R_FlashRpt2");
        public static RegisterName R_FlashRpt3 = new RegisterName("R_FlashRpt3");
        public static RegisterName R_FlashData0 = new RegisterName("R_FlashData0");
        public static RegisterName R_FlashData1 = new RegisterName("R_FlashData1");
        public static RegisterName R_FlashData2 = new RegisterName("R_FlashData2");
        public static RegisterName R_FlashData3 = new RegisterName("R_FlashData3");
        /// <summary>
        /// ADPCM count and scale are L and H pairs with a single flag between them; "R_ADPCMCountL"
        /// prints "R_ADPCMCOUNTL".
        /// </summary>
        public static RegisterName R_ADPCMCountL = new RegisterName("R_ADPCMCountL");
        public static RegisterName R_ADPCMCountH = new RegisterName("R_ADPCMCountH");
        public static RegisterName R_ADPCMFlag = new RegisterName("R_ADPCMFlag");
        public static RegisterName R_ADPCMScaleL = new RegisterName("R_ADPCMScaleL");
        public static RegisterName R_ADPCMScaleH = new RegisterName("R_ADPCMScaleH");
        public static RegisterName R_BitCount = new RegisterName("R_BitCount");
        /// <summary>
        /// R_FlashData4 to R_FlashData7 continue the R_FlashData0 to 3 set declared above.
        /// </summary>
        public static RegisterName R_FlashData4 = new RegisterName("R_FlashData4");
        public static RegisterName R_FlashData5 = new RegisterName("R_FlashData5");
        public static RegisterName R_FlashData6 = new RegisterName("R_FlashData6");
        public static RegisterName R_FlashData7 = new RegisterName("R_FlashData7");
        /// <summary>
        /// The sentence maximum, sentence count and section count are each split into L and H.
        /// </summary>
        public static RegisterName R_MaxSentenceL = new RegisterName("R_MaxSentenceL");
        public static RegisterName R_MaxSentenceH = new RegisterName("R_MaxSentenceH");
        public static RegisterName R_SentenceCntL = new RegisterName("R_SentenceCntL");
        public static RegisterName R_SentenceCntH = new RegisterName("R_SentenceCntH");
        public static RegisterName R_SectionCntL = new RegisterName("R_SectionCntL");
        public static RegisterName R_SectionCntH = new RegisterName("R_SectionCntH");
        /// <summary>
        /// R_FlashAddr0 to 5 and R_SentenceAddr0 to 5, six fields in each set.
        /// </summary>
        public static RegisterName R_FlashAddr0 = new RegisterName("R_FlashAddr0");
        public static RegisterName R_FlashAddr1 = new RegisterName("R_FlashAddr1");
        public static RegisterName R_FlashAddr2 = new RegisterName("R_FlashAddr2");
        public static RegisterName R_FlashAddr3 = new RegisterName("R_FlashAddr3");
        public static RegisterName R_FlashAddr4 = new RegisterName("R_FlashAddr4");
        public static RegisterName R_FlashAddr5 = new RegisterName("R_FlashAddr5");
        public static RegisterName R_SentenceAddr0 = new RegisterName("R_SentenceAddr0");
        public static RegisterName R_SentenceAddr1 = new RegisterName("R_SentenceAddr1");
        public static RegisterName R_SentenceAddr2 = new RegisterName("R_SentenceAddr2");
        public static RegisterName R_SentenceAddr3 = new RegisterName("R_SentenceAddr3");
        public static RegisterName R_SentenceAddr4 = new RegisterName("R_SentenceAddr4");
        public static RegisterName R_SentenceAddr5 = new RegisterName("R_SentenceAddr5");
        /// <summary>
        /// ADPCMData 1 to 4, each with L and H halves, eight fields in all.
        /// </summary>
        public static RegisterName R_ADPCMData1L = new RegisterName("R_ADPCMData1L");
        public static RegisterName R_ADPCMData1H = new RegisterName("R_ADPCMData1H");
        public static RegisterName R_ADPCMData2L = new RegisterName("R_ADPCMData2L");
        public static RegisterName R_ADPCMData2H = new RegisterName("R_ADPCMData2H");
        public static RegisterName R_ADPCMData3L = new RegisterName("R_ADPCMData3L");
        public static RegisterName R_ADPCMData3H = new RegisterName("R_ADPCMData3H");
        public static RegisterName R_ADPCMData4L = new RegisterName("R_ADPCMData4L");
        public static RegisterName R_ADPCMData4H = new RegisterName("R_ADPCMData4H");
        public static RegisterName R_PCM10Data1_0 = new RegisterName("R_PCM10Data1_0");
        public static RegisterName R_PCM10Data1_0_1 = new RegisterName("R_PCM10Data1_0@1");
        public static RegisterName R_PCM10Data1_0_2 = new RegisterName("R_PCM10Data1_0@2");
        public static RegisterName R_PCM10Data1_0_3 = new RegisterName("R_PCM10Data1_0@3");
        public static RegisterName R_PCM10Data1_1 = new RegisterName("R_PCM10Data1_1");
        public static RegisterName R_PCM10Data1_1_1 = new RegisterName("R_PCM10Data1_1@1");
        public static RegisterName R_PCM10Data1_1_2 = new RegisterName("R_PCM10Data1_1@2");
        public static RegisterName R_PCM10Data1_1_3 = new RegisterName("R_PCM10Data1_1@3");
        public static RegisterName R_PCM10Data1_2 = new RegisterName("R_PCM10Data1_2");
        public static RegisterName R_PCM10Data1_2_1 = new RegisterName("R_PCM10Data1_2@1");
        public static RegisterName R_PCM10Data1_2_2 = new RegisterName("R_PCM10Data1_2@2");
        public static RegisterName R_PCM10Data1_2_3 = new RegisterName("R_PCM10Data1_2@3");
        public static RegisterName R_PCM10Data1_3 = new RegisterName("R_PCM10Data1_3");
        public static RegisterName R_PCM10Data1_3_1 = new RegisterName("R_PCM10Data1_3@1");
        public static RegisterName R_PCM10Data1_3_2 = new RegisterName("R_PCM10Data1_3@2");
        public static RegisterName R_PCM10Data1_3_3 = new RegisterName("R_PCM10Data1_3@3");
        public static RegisterName R_PCM10Data1_4 = new RegisterName("R_PCM10Data1_4");
        public static RegisterName R_PCM10Data1_4_1 = new RegisterName("R_PCM10Data1_4@1");
        public static RegisterName R_PCM10Data1_4_2 = new RegisterName("R_PCM10Data1_4@2");
        public static RegisterName R_PCM10Data1_4_3 = new RegisterName("R_PCM10Data1_4@3");
        public static RegisterName R_PCM10Data1_5 = new RegisterName("R_PCM10Data1_5");
        public static RegisterName R_PCM10Data1_5_1 = new RegisterName("R_PCM10Data1_5@1");
        public static RegisterName R_PCM10Data1_5_2 = new RegisterName("R_PCM10Data1_5@2");
        public static RegisterName R_PCM10Data1_5_3 = new RegisterName("R_PCM10Data1_5@3");
        public static RegisterName R_PCM10Data1_6 = new RegisterName("R_PCM10Data1_6");
        public static RegisterName R_PCM10Data1_6_1 = new RegisterName("R_PCM10Data1_6@1");
        public static RegisterName R_PCM10Data1_6_2 = new RegisterName("R_PCM10Data1_6@2");
        public static RegisterName R_PCM10Data1_6_3 = new RegisterName("R_PCM10Data1_6@3");
        public static RegisterName R_PCM10Data1_7 = new RegisterName("R_PCM10Data1_7");
        public static RegisterName R_PCM10Data1_7_1 = new RegisterName("R_PCM10Data1_7@1");
        public static RegisterName R_PCM10Data1_7_2 = new RegisterName("R_PCM10Data1_7@2");
        public static RegisterName R_PCM10Data1_7_3 = new RegisterName("R_PCM10Data1_7@3");
        public static RegisterName R_PCM10Data1_8 = new RegisterName("R_PCM10Data1_8");
        public static RegisterName R_PCM10Data1_8_1 = new RegisterName("R_PCM10Data1_8@1");
        public static RegisterName R_PCM10Data1_8_2 = new RegisterName("R_PCM10Data1_8@2");
        public static RegisterName R_PCM10Data1_8_3 = new RegisterName("R_PCM10Data1_8@3");
        public static RegisterName R_PCM10Data1_9 = new RegisterName("R_PCM10Data1_9");
        public static RegisterName R_PCM10Data1_9_1 = new RegisterName("R_PCM10Data1_9@1");
        public static RegisterName R_PCM10Data1_9_2 = new RegisterName("R_PCM10Data1_9@2");
        public static RegisterName R_PCM10Data1_9_3 = new RegisterName("R_PCM10Data1_9@3");
        public static RegisterName R_PCM10Data1_A = new RegisterName("R_PCM10Data1_A");
        public static RegisterName R_PCM10Data1_A_1 = new RegisterName("R_PCM10Data1_A@1");
        public static RegisterName R_PCM10Data1_A_2 = new RegisterName("R_PCM10Data1_A@2");
        public static RegisterName R_PCM10Data1_A_3 = new RegisterName("R_PCM10Data1_A@3");
        public static RegisterName R_PCM10Data1_B = new RegisterName("R_PCM10Data1_B");
        public static RegisterName R_PCM10Data1_B_1 = new RegisterName("R_PCM10Data1_B@1");
        public static RegisterName R_PCM10Data1_B_2 = new RegisterName("R_PCM10Data1_B@2");
        public static RegisterName R_PCM10Data1_B_3 = new RegisterName("R_PCM10Data1_B@3");
        public static RegisterName R_PCM10Data1_C = new RegisterName("R_PCM10Data1_C");
        public static RegisterName R_PCM10Data1_C_1 = new RegisterName("R_PCM10Data1_C@1");
        public static RegisterName R_PCM10Data1_C_2 = new RegisterName("R_PCM10Data1_C@2");
        public static RegisterName R_PCM10Data1_C_3 = new RegisterName("R_PCM10Data1_C@3");
        public static RegisterName R_PCM10Data1_D = new RegisterName("R_PCM10Data1_D");
        public static RegisterName R_PCM10Data1_D_1 = new RegisterName("R_PCM10Data1_D@1");
        public static RegisterName R_PCM10Data1_D_2 = new RegisterName("R_PCM10Data1_D@2");
        public static RegisterName R_PCM10Data1_D_3 = new RegisterName("R_PCM10Data1_D@3");
        public static RegisterName R_PCM10Data1_E = new RegisterName("R_PCM10Data1_E");
        public static RegisterName R_PCM10Data1_E_1 = new RegisterName("R_PCM10Data1_E@1");
        public static RegisterName R_PCM10Data1_E_2 = new RegisterName("R_PCM10Data1_E@2");
        public static RegisterName R_PCM10Data1_E_3 = new RegisterName("R_PCM10Data1_E@3");
        public static RegisterName R_PCM10Data1_F = new RegisterName("R_PCM10Data1_F");
        public static RegisterName R_PCM10Data1_F_1 = new RegisterName("R_PCM10Data1_F@1");
        public static RegisterName R_PCM10Data1_F_2 = new RegisterName("R_PCM10Data1_F@2");
        public static RegisterName R_PCM10Data1_F_3 = new RegisterName("R_PCM10Data1_F@3");
        /// <summary>
        /// The second PCM10Data set mirrors the first exactly, with Data2 in place of Data1,
        /// another sixty-four fields.
        /// </summary>
        public static RegisterName R_PCM10Data2_0 = new RegisterName("R_PCM10Data2_0");
        public static RegisterName R_PCM10Data2_0_1 = new RegisterName("R_PCM10Data2_0@1");
        public static RegisterName R_PCM10Data2_0_2 = new RegisterName("R_PCM10Data2_0@2");
        public static RegisterName R_PCM10Data2_0_3 = new RegisterName("R_PCM10Data2_0@3");
        public static RegisterName R_PCM10Data2_1 = new RegisterName("R_PCM10Data2_1");
        public static RegisterName R_PCM10Data2_1_1 = new RegisterName("R_PCM10Data2_1@1");
        public static RegisterName R_PCM10Data2_1_2 = new RegisterName("R_PCM10Data2_1@2");
        public static RegisterName R_PCM10Data2_1_3 = new RegisterName("R_PCM10Data2_1@3");
        public static RegisterName R_PCM10Data2_2 = new RegisterName("R_PCM10Data2_2");
        public static RegisterName R_PCM10Data2_2_1 = new RegisterName("R_PCM10Data2_2@1");
        public static RegisterName R_PCM10Data2_2_2 = new RegisterName("R_PCM10Data2_2@2");
        public static RegisterName R_PCM10Data2_2_3 = new RegisterName("R_PCM10Data2_2@3");
        public static RegisterName R_PCM10Data2_3 = new RegisterName("R_PCM10Data2_3");
        public static RegisterName R_PCM10Data2_3_1 = new RegisterName("R_PCM10Data2_3@1");
        public static RegisterName R_PCM10Data2_3_2 = new RegisterName("R_PCM10Data2_3@2");
        public static RegisterName R_PCM10Data2_3_3 = new RegisterName("R_PCM10Data2_3@3");
        public static RegisterName R_PCM10Data2_4 = new RegisterName("R_PCM10Data2_4");
        public static RegisterName R_PCM10Data2_4_1 = new RegisterName("R_PCM10Data2_4@1");
        public static RegisterName R_PCM10Data2_4_2 = new RegisterName("R_PCM10Data2_4@2");
        public static RegisterName R_PCM10Data2_4_3 = new RegisterName("R_PCM10Data2_4@3");
        public static RegisterName R_PCM10Data2_5 = new RegisterName("R_PCM10Data2_5");
        public static RegisterName R_PCM10Data2_5_1 = new RegisterName("R_PCM10Data2_5@1");
        public static RegisterName R_PCM10Data2_5_2 = new RegisterName("R_PCM10Data2_5@2");
        public static RegisterName R_PCM10Data2_5_3 = new RegisterName("R_PCM10Data2_5@3");
        public static RegisterName R_PCM10Data2_6 = new RegisterName("R_PCM10Data2_6");
        public static RegisterName R_PCM10Data2_6_1 = new RegisterName("R_PCM10Data2_6@1");
        public static RegisterName R_PCM10Data2_6_2 = new RegisterName("R_PCM10Data2_6@2");
        public static RegisterName R_PCM10Data2_6_3 = new RegisterName("R_PCM10Data2_6@3");
        public static RegisterName R_PCM10Data2_7 = new RegisterName("R_PCM10Data2_7");
        public static RegisterName R_PCM10Data2_7_1 = new RegisterName("R_PCM10Data2_7@1");
        public static RegisterName R_PCM10Data2_7_2 = new RegisterName("R_PCM10Data2_7@2");
        public static RegisterName R_PCM10Data2_7_3 = new RegisterName("R_PCM10Data2_7@3");
        public static RegisterName R_PCM10Data2_8 = new RegisterName("R_PCM10Data2_8");
        public static RegisterName R_PCM10Data2_8_1 = new RegisterName("R_PCM10Data2_8@1");
        public static RegisterName R_PCM10Data2_8_2 = new RegisterName("R_PCM10Data2_8@2");
        public static RegisterName R_PCM10Data2_8_3 = new RegisterName("R_PCM10Data2_8@3");
        public static RegisterName R_PCM10Data2_9 = new RegisterName("R_PCM10Data2_9");
        public static RegisterName R_PCM10Data2_9_1 = new RegisterName("R_PCM10Data2_9@1");
        public static RegisterName R_PCM10Data2_9_2 = new RegisterName("R_PCM10Data2_9@2");
        public static RegisterName R_PCM10Data2_9_3 = new RegisterName("R_PCM10Data2_9@3");
        public static RegisterName R_PCM10Data2_A = new RegisterName("R_PCM10Data2_A");
        public static RegisterName R_PCM10Data2_A_1 = new RegisterName("R_PCM10Data2_A@1");
        public static RegisterName R_PCM10Data2_A_2 = new RegisterName("R_PCM10Data2_A@2");
        public static RegisterName R_PCM10Data2_A_3 = new RegisterName("R_PCM10Data2_A@3");
        public static RegisterName R_PCM10Data2_B = new RegisterName("R_PCM10Data2_B");
        public static RegisterName R_PCM10Data2_B_1 = new RegisterName("R_PCM10Data2_B@1");
        public static RegisterName R_PCM10Data2_B_2 = new RegisterName("R_PCM10Data2_B@2");
        public static RegisterName R_PCM10Data2_B_3 = new RegisterName("R_PCM10Data2_B@3");
        public static RegisterName R_PCM10Data2_C = new RegisterName("R_PCM10Data2_C");
        public static RegisterName R_PCM10Data2_C_1 = new RegisterName("R_PCM10Data2_C@1");
        public static RegisterName R_PCM10Data2_C_2 = new RegisterName("R_PCM10Data2_C@2");
        public static RegisterName R_PCM10Data2_C_3 = new RegisterName("R_PCM10Data2_C@3");
        public static RegisterName R_PCM10Data2_D = new RegisterName("R_PCM10Data2_D");
        public static RegisterName R_PCM10Data2_D_1 = new RegisterName("R_PCM10Data2_D@1");
        public static RegisterName R_PCM10Data2_D_2 = new RegisterName("R_PCM10Data2_D@2");
        public static RegisterName R_PCM10Data2_D_3 = new RegisterName("R_PCM10Data2_D@3");
        public static RegisterName R_PCM10Data2_E = new RegisterName("R_PCM10Data2_E");
        public static RegisterName R_PCM10Data2_E_1 = new RegisterName("R_PCM10Data2_E@1");
        public static RegisterName R_PCM10Data2_E_2 = new RegisterName("R_PCM10Data2_E@2");
        public static RegisterName R_PCM10Data2_E_3 = new RegisterName("R_PCM10Data2_E@3");
        public static RegisterName R_PCM10Data2_F = new RegisterName("R_PCM10Data2_F");
        public static RegisterName R_PCM10Data2_F_1 = new RegisterName("R_PCM10Data2_F@1");
        public static RegisterName R_PCM10Data2_F_2 = new RegisterName("R_PCM10Data2_F@2");
        public static RegisterName R_PCM10Data2_F_3 = new RegisterName("R_PCM10Data2_F@3");
        /// <summary>
        /// ToneOut F and P fields exist for indices 0 and 1 only.
        /// </summary>
        public static RegisterName CH0_ToneOutF = new RegisterName("CH0_ToneOutF");
        public static RegisterName CH0_ToneOutP = new RegisterName("CH0_ToneOutP");
        public static RegisterName CH1_ToneOutF = new RegisterName("CH1_ToneOutF");
        public static RegisterName CH1_ToneOutP = new RegisterName("CH1_ToneOutP");

        /// <summary>
        /// ToneFade fields: two index fields and a step field for each of indices 0 and 1.
        /// </summary>
        public static RegisterName CH0_ToneFadeIndex1 = new RegisterName("CH0_ToneFadeIndex1");
        public static RegisterName CH0_ToneFadeIndex2 = new RegisterName("CH0_ToneFadeIndex2");
        public static RegisterName CH0_ToneFadeStep = new RegisterName("CH0_ToneFadeStep");
        public static RegisterName CH1_ToneFadeIndex1 = new RegisterName("CH1_ToneFadeIndex1");
        public static RegisterName CH1_ToneFadeIndex2 = new RegisterName("CH1_ToneFadeIndex2");
        public static RegisterName CH1_ToneFadeStep = new RegisterName("CH1_ToneFadeStep");
        /// <summary>
        /// ToneOutC1 to C3 for indices 0 and 1; "CH0_ToneOutC1" prints "CH0_TONEOUTC1".
        /// </summary>
        public static RegisterName CH0_ToneOutC1 = new RegisterName("CH0_ToneOutC1");
        public static RegisterName CH0_ToneOutC2 = new RegisterName("CH0_ToneOutC2");
        public static RegisterName CH0_ToneOutC3 = new RegisterName("CH0_ToneOutC3");
        public static RegisterName CH1_ToneOutC1 = new RegisterName("CH1_ToneOutC1");
        public static RegisterName CH1_ToneOutC2 = new RegisterName("CH1_ToneOutC2");
        public static RegisterName CH1_ToneOutC3 = new RegisterName("CH1_ToneOutC3");
        /// <summary>
        /// PWMIO with its own RPT0 to RPT3 fields.
        /// </summary>
        public static RegisterName PWMIO = new RegisterName("PWMIO");
        public static RegisterName PWMIO_RPT0 = new RegisterName("PWMIO_RPT0");
        public static RegisterName PWMIO_RPT1 = new RegisterName("PWMIO_RPT1");
        public static RegisterName PWMIO_RPT2 = new RegisterName("PWMIO_RPT2");
        public static RegisterName PWMIO_RPT3 = new RegisterName("PWMIO_RPT3");
        /// <summary>
        /// PEIO_BACKUP and PFIO_BACKUP are single fields, not part of a per-port set.
        /// </summary>
        public static RegisterName PEIO_BACKUP = new RegisterName("PEIO_BACKUP");
        public static RegisterName PFIO_BACKUP = new RegisterName("PFIO_BACKUP");
        /// <summary>
        /// WAITPN joins the WAIT fields declared earlier in the region.
        /// </summary>
        public static RegisterName WAITPN = new RegisterName("WAITPN");
        public static RegisterName STF = new RegisterName("STF");
        /// <summary>
        /// Calibration timer fields; each text equals its field name.
        /// </summary>
        public static RegisterName AUTOJUDGE_CALIBRATION_TIMER = new RegisterName("AUTOJUDGE_CALIBRATION_TIMER");
        public static RegisterName AUTOJUDGE_CALIBRATION_TIMER2 = new RegisterName("AUTOJUDGE_CALIBRATION_TIMER2");
        public static RegisterName ENFORCE_CALIBRATION_TIMER = new RegisterName("ENFORCE_CALIBRATION_TIMER");
        public static RegisterName RADJ = new RegisterName("RADJ");
        public static RegisterName SC_MODE = new RegisterName("SC_MODE");
        public static RegisterName SI_TX1 = new RegisterName("@@SI_TX1");
        public static RegisterName SI_TX2 = new RegisterName("@@SI_TX2");
        public static RegisterName SI_TX3 = new RegisterName("@@SI_TX3");
        public static RegisterName SI_TX4 = new RegisterName("@@SI_TX4");
        public static RegisterName TIMER2C = new RegisterName("TIMER2C");
        public static RegisterName BYPASS_AUTOJUDGE1 = new RegisterName("BYPASS_AUTOJUDGE1");
        public static RegisterName OPS = new RegisterName("OPS");
        /// <summary>
        /// ACTIONMARK_STATE1 and 2 are separate from the ACTION_MARK_STATE fields declared earlier;
        /// their texts differ by one underscore.
        /// </summary>
        public static RegisterName ACTIONMARK_STATE1 = new RegisterName("ACTIONMARK_STATE1");
        public static RegisterName ACTIONMARK_STATE2 = new RegisterName("ACTIONMARK_STATE2");
        /// <summary>
        /// "actionmark1" becomes "ACTIONMARK1", which equals the field name.
        /// </summary>
        public static RegisterName ACTIONMARK1 = new RegisterName("actionmark1");
        public static RegisterName ACTIONMARK2 = new RegisterName("actionmark2");
        /// <summary>
        /// The leading double underscore is kept in the text but left out of the field names:
        /// VAROP_TEMP1 prints "__VAROP_TEMP1". Each of the three numbers has a base, an L and an H
        /// field.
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
        /// Backups exist only for the L and H halves, not for the base VAROP_TEMP fields.
        /// </summary>
        public static RegisterName VAROP_TEMP1L_BACKUP = new RegisterName("__VAROP_TEMP1L_BACKUP");
        public static RegisterName VAROP_TEMP1H_BACKUP = new RegisterName("__VAROP_TEMP1H_BACKUP");
        public static RegisterName VAROP_TEMP2L_BACKUP = new RegisterName("__VAROP_TEMP2L_BACKUP");
        public static RegisterName VAROP_TEMP2H_BACKUP = new RegisterName("__VAROP_TEMP2H_BACKUP");
        public static RegisterName VAROP_TEMP3L_BACKUP = new RegisterName("__VAROP_TEMP3L_BACKUP");
        public static RegisterName VAROP_TEMP3H_BACKUP = new RegisterName("__VAROP_TEMP3H_BACKUP");
        /// <summary>
        /// SUB_ fields for FG, BG1 and BG2, each with RPT0 to RPT3; as with VAROP, the "__" prefix
        /// appears only in the text.
        /// </summary>
        public static RegisterName SUB_FG_RPT0 = new RegisterName("__SUB_FG_RPT0");
        public static RegisterName SUB_FG_RPT1 = new RegisterName("__SUB_FG_RPT1");
        public static RegisterName SUB_FG_RPT2 = new RegisterName("__SUB_FG_RPT2");
        public static RegisterName SUB_FG_RPT3 = new RegisterName("__SUB_FG_RPT3");
        public static RegisterName SUB_BG1_RPT0 = new RegisterName("__SUB_BG1_RPT0");
        public static RegisterName SUB_BG1_RPT1 = new RegisterName("__SUB_BG1_RPT1");
        public static RegisterName SUB_BG1_RPT2 = new RegisterName("__SUB_BG1_RPT2");
        public static RegisterName SUB_BG1_RPT3 = new RegisterName("__SUB_BG1_RPT3");
        public static RegisterName SUB_BG2_RPT0 = new RegisterName("__SUB_BG2_RPT0");
        public static RegisterName SUB_BG2_RPT1 = new RegisterName("__SUB_BG2_RPT1");
        public static RegisterName SUB_BG2_RPT2 = new RegisterName("__SUB_BG2_RPT2");
        public static RegisterName SUB_BG2_RPT3 = new RegisterName("__SUB_BG2_RPT3");

        /// <summary>
        /// Here the single underscore appears in both the field name and the text, e.g. _TEMP1
        /// prints "_TEMP1".
        /// </summary>
        public static RegisterName _TEMP1 = new RegisterName("_TEMP1");
        public static RegisterName _TEMP2 = new RegisterName("_TEMP2");
        public static RegisterName _TEMP3 = new RegisterName("_TEMP3");
        public static RegisterName _TEMP4 = new RegisterName("_TEMP4");
        public static RegisterName _TEMP5 = new RegisterName("_TEMP5");
        public static RegisterName _TEMP6 = new RegisterName("_TEMP6");
        public static RegisterName _TEMP7 = new RegisterName("_TEMP7");
        /// <summary>
        /// An unnumbered CH_RL and CH_RH pair, followed by per-index pairs for 0 to 3.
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
        /// Plain RPT0 to RPT3 fields; four numbers here, against six in the RPTn_BACKUP set.
        /// </summary>
        public static RegisterName RPT0 = new RegisterName("RPT0");
        public static RegisterName RPT1 = new RegisterName("RPT1");
        public static RegisterName RPT2 = new RegisterName("RPT2");
        public static RegisterName RPT3 = new RegisterName("RPT3");

        #endregion
        /// <summary>
        /// Cache behind UserRegister, keyed by index; nothing in the class removes entries, so it
        /// grows by one per distinct index requested. Static field initializers run in text order,
        /// so any initializer placed above this line that called UserRegister would find this field
        /// still null.
        /// </summary>
        private static Dictionary<int, RegisterName> userRegisterMaps = new Dictionary<int,RegisterName>();
    
    }
}
