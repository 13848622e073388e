/*
 * Builds, for four device variants, a table that maps each register address byte to an
 * IConvertRule object that handles that address. Each class forwards the move-register table, the
 * per-register status dictionary and the config to its base constructor. It then overrides the
 * protected RegisterR property, whose getter wires those same objects back into freshly built rule
 * instances. Most entries use one of two generic rules: Rule_UnMove, which takes a binary byte
 * constant, or Rule_Move_R, which takes the move table. A few addresses get their own dedicated
 * rule class. The variants differ only in which rule or constant some addresses receive.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Rule table for this variant, covering addresses 0x00–0x0F and 0x40–0x4F (32 entries). It
    /// matches MC30P6040_NY8A051C except at 0x08, where Rule_UnMove receives 0b_1111_0111 (0xF7)
    /// instead of 0b_1111_1111 (0xFF). The two constants differ only in bit 3, which is clear here.
    /// </summary>
    class MC30P6040_NY8A051A : MC30P6040_NY8A050D
    {
        /// <summary>
        /// Passes the three arguments unchanged to the base and checks none of them, so null or
        /// empty collections reach the base as given. The rules built in RegisterR read them back
        /// through the MoveRegisterTable, RegisterStatus and Config members.
        /// </summary>
        internal MC30P6040_NY8A051A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Replaces the base table entirely. An address not listed here, such as 0x10–0x3F, has no
        /// entry in this variant's dictionary.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Every read builds a new dictionary and 32 new rule objects, so rule instances are
            // never shared between two reads. All of them do receive the same RegisterStatus and
            // Config objects, and the Rule_Move_R entries also receive the same MoveRegisterTable.
            get
            {
                // The collection initializer calls Add for each pair, so a repeated key would
                // compile but throw ArgumentException when the getter runs. In 0x00–0x0F, only
                // 0x05 and 0x07 use Rule_Move_R; 0x03, 0x04 and 0x0C–0x0F get dedicated rules, and
                // the rest use Rule_UnMove. In 0x40–0x4F, every address uses Rule_Move_R except
                // 0x41 and 0x46.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_UnMove(RegisterStatus, Config,0b_1111_1111) },
                    { 0x01, new Rule_UnMove(RegisterStatus, Config,0b_1111_1111) },
                    { 0x02, new Rule_UnMove(RegisterStatus, Config,0b_1111_1111) },
                    { 0x03, new Rule_Sinomcu_R3(RegisterStatus, Config,0b_0111_1111,false) },
                    { 0x04, new Rule_Sinomcu_R4(RegisterStatus, Config) },
                    { 0x05, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x06, new Rule_UnMove(RegisterStatus, Config,0b_1111_1111) },
                    { 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    
                    { 0x08, new Rule_UnMove(RegisterStatus, Config,0b_1111_0111) },
                    
                    { 0x09, new Rule_UnMove(RegisterStatus, Config,0b_1111_1111) },
                    { 0x0A, new Rule_UnMove(RegisterStatus, Config,0b_1111_1111) },
                    { 0x0B, new Rule_UnMove(RegisterStatus, Config,0b_0111_1111) },
                    { 0x0C, new Rule_Sinomcu_RC(RegisterStatus, Config,0b_1111_1111,false) },
                    { 0x0D, new Rule_Sinomcu_RD(RegisterStatus, Config,0b_1111_1111,false) },
                    { 0x0E, new Rule_Sinomcu_RE(RegisterStatus, Config,0b_0011_0111) },
                    { 0x0F, new Rule_Sinomcu_RF(RegisterStatus, Config,0b_1011_0111,false) },
                    
                    { 0x40, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x41, new Rule_Sinomcu_R41(RegisterStatus, Config) },
                    { 0x42, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x43, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x44, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x45, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x46, new Rule_Sinomcu_R46(RegisterStatus, Config,0b_1111_1111,false) },
                    { 0x47, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x48, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x49, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4B, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4C, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4D, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4E, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4F, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                };
            }
        }
    }

    /// <summary>
    /// Table for this variant, the same as MC30P6040_NY8A051A's except that 0x08 gets Rule_UnMove
    /// with 0b_1111_1111 (0xFF), so bit 3 is set as well. MC30P6040_NY8A051A declares only a
    /// constructor and RegisterR, and this class overrides RegisterR again. Its remaining behaviour
    /// therefore comes from MC30P6040_NY8A050D.
    /// </summary>
    class MC30P6040_NY8A051C : MC30P6040_NY8A051A
    {
        /// <summary>
        /// Forwards the arguments through MC30P6040_NY8A051A's constructor, which passes them on
        /// unchanged to its own base.
        /// </summary>
        internal MC30P6040_NY8A051C(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Full replacement of the inherited table; none of MC30P6040_NY8A051A's entries are reused
        /// or merged.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Like the other getters, this allocates a new dictionary and new rules on every read,
            // so a caller that looks up many addresses should read the property once and keep the
            // result.
            get
            {
                // Every entry except 0x08 carries the same rule class and constants as
                // MC30P6040_NY8A051A's table. For example, 0x0B passes 0b_0111_1111 (0x7F) and
                // 0x0E passes 0b_0011_0111 (0x37) in both tables.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_UnMove(RegisterStatus, Config,0b_1111_1111) },
                    { 0x01, new Rule_UnMove(RegisterStatus, Config,0b_1111_1111) },
                    { 0x02, new Rule_UnMove(RegisterStatus, Config,0b_1111_1111) },
                    { 0x03, new Rule_Sinomcu_R3(RegisterStatus, Config,0b_0111_1111,false) },
                    { 0x04, new Rule_Sinomcu_R4(RegisterStatus, Config) },
                    { 0x05, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x06, new Rule_UnMove(RegisterStatus, Config,0b_1111_1111) },
                    { 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x08, new Rule_UnMove(RegisterStatus, Config,0b_1111_1111) },
                    { 0x09, new Rule_UnMove(RegisterStatus, Config,0b_1111_1111) },
                    { 0x0A, new Rule_UnMove(RegisterStatus, Config,0b_1111_1111) },
                    { 0x0B, new Rule_UnMove(RegisterStatus, Config,0b_0111_1111) },
                    { 0x0C, new Rule_Sinomcu_RC(RegisterStatus, Config,0b_1111_1111,false) },
                    { 0x0D, new Rule_Sinomcu_RD(RegisterStatus, Config,0b_1111_1111,false) },
                    { 0x0E, new Rule_Sinomcu_RE(RegisterStatus, Config,0b_0011_0111) },
                    { 0x0F, new Rule_Sinomcu_RF(RegisterStatus, Config,0b_1011_0111,false) },
                    { 0x40, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x41, new Rule_Sinomcu_R41(RegisterStatus, Config) },
                    { 0x42, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x43, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x44, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x45, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x46, new Rule_Sinomcu_R46(RegisterStatus, Config,0b_1111_1111,false) },
                    { 0x47, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x48, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x49, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4B, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4C, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4D, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4E, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4F, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                };
            }
        }
    }

    /// <summary>
    /// Variant whose table differs from MC30P6040_NY8A051C only at 0x08, which gets
    /// Rule_Sinomcu_R8_First instead of Rule_UnMove. That rule is built from RegisterStatus and
    /// Config alone, with no byte constant. Like MC30P6040_NY8A051C, it inherits nothing from
    /// MC30P6040_NY8A051A beyond what comes from MC30P6040_NY8A050D, because it overrides
    /// RegisterR.
    /// </summary>
    class MC30P6040_NY8A051F : MC30P6040_NY8A051A
    {
        /// <summary>
        /// Constructor chain is the same as the sibling variants; the arguments end up unchanged at
        /// MC30P6040_NY8A050D.
        /// </summary>
        internal MC30P6040_NY8A051F(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Overrides the whole address-to-rule map rather than patching 0x08, so a change to
        /// another address must be repeated in each class that should get it.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Builds a new dictionary on each read; rule objects from an earlier read are not
            // reused.
            get
            {
                // 32 entries under the same keys as the sibling tables. Of the dedicated rules,
                // Rule_Sinomcu_R4 and Rule_Sinomcu_R41 take no byte constant, while R3, RC, RD, RF
                // and R46 take a constant followed by false.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_UnMove(RegisterStatus, Config,0b_1111_1111) },
                    { 0x01, new Rule_UnMove(RegisterStatus, Config,0b_1111_1111) },
                    { 0x02, new Rule_UnMove(RegisterStatus, Config,0b_1111_1111) },
                    { 0x03, new Rule_Sinomcu_R3(RegisterStatus, Config,0b_0111_1111,false) },
                    { 0x04, new Rule_Sinomcu_R4(RegisterStatus, Config) },
                    { 0x05, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x06, new Rule_UnMove(RegisterStatus, Config,0b_1111_1111) },
                    { 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x08, new Rule_Sinomcu_R8_First(RegisterStatus, Config) },
                    { 0x09, new Rule_UnMove(RegisterStatus, Config,0b_1111_1111) },
                    { 0x0A, new Rule_UnMove(RegisterStatus, Config,0b_1111_1111) },
                    { 0x0B, new Rule_UnMove(RegisterStatus, Config,0b_0111_1111) },
                    { 0x0C, new Rule_Sinomcu_RC(RegisterStatus, Config,0b_1111_1111,false) },
                    { 0x0D, new Rule_Sinomcu_RD(RegisterStatus, Config,0b_1111_1111,false) },
                    { 0x0E, new Rule_Sinomcu_RE(RegisterStatus, Config,0b_0011_0111) },
                    { 0x0F, new Rule_Sinomcu_RF(RegisterStatus, Config,0b_1011_0111,false) },
                    { 0x40, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x41, new Rule_Sinomcu_R41(RegisterStatus, Config) },
                    { 0x42, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x43, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x44, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x45, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x46, new Rule_Sinomcu_R46(RegisterStatus, Config,0b_1111_1111,false) },
                    { 0x47, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x48, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x49, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4B, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4C, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4D, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4E, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4F, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                };
            }
        }
    }

    /// <summary>
    /// Variant that derives from MC30P6040_NY8A053E rather than from the 051 classes, but keeps the
    /// same 32 keys. Compared with MC30P6040_NY8A051F, 0x05 changes from Rule_Move_R to Rule_UnMove
    /// with 0xFF, and the constants at 0x06, 0x09–0x0F and 0x46 change. Rule_Sinomcu_R8_First at
    /// 0x08 stays the same.
    /// </summary>
    class MC30P6040_NY8A052E : MC30P6040_NY8A053E
    {
        /// <summary>
        /// Forwards the arguments unchanged to MC30P6040_NY8A053E's constructor, so any handling of
        /// them happens there.
        /// </summary>
        internal MC30P6040_NY8A052E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Replaces whatever table MC30P6040_NY8A053E supplies. Any entry that should stay the same
        /// as in the parent must therefore be listed here again.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Each read constructs a fresh dictionary; since 0x05 now uses Rule_UnMove, only 0x07
            // in the 0x00–0x0F range uses the move table.
            get
            {
                // Worked differences from MC30P6040_NY8A051F: 0x0B gets 0b_0111_0000 (0x70), with
                // only bits 4–6 set, where the 051 tables pass 0b_0111_1111 (0x7F), with bits 0–6
                // set. 0x06, 0x09, 0x0C, 0x0D and 0x46 get 0b_0011_1111 (0x3F) instead of 0xFF, so
                // bits 6 and 7 are clear. 0x0A gets 0b_1011_1111 (0xBF), with bit 6 clear. 0x0E
                // goes from 0x37 to 0x27 and 0x0F from 0xB7 to 0xA7, each clearing bit 4.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_UnMove(RegisterStatus, Config,0b_1111_1111) },
                    { 0x01, new Rule_UnMove(RegisterStatus, Config,0b_1111_1111) },
                    { 0x02, new Rule_UnMove(RegisterStatus, Config,0b_1111_1111) },
                    { 0x03, new Rule_Sinomcu_R3(RegisterStatus, Config,0b_0111_1111,false) },
                    { 0x04, new Rule_Sinomcu_R4(RegisterStatus, Config) },
                    { 0x05, new Rule_UnMove(RegisterStatus, Config,0b_1111_1111) },
                    { 0x06, new Rule_UnMove(RegisterStatus, Config,0b_0011_1111) },
                    { 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x08, new Rule_Sinomcu_R8_First(RegisterStatus, Config) },
                    { 0x09, new Rule_UnMove(RegisterStatus, Config,0b_0011_1111) },
                    { 0x0A, new Rule_UnMove(RegisterStatus, Config,0b_1011_1111) },
                    { 0x0B, new Rule_UnMove(RegisterStatus, Config,0b_0111_0000) },
                    { 0x0C, new Rule_Sinomcu_RC(RegisterStatus, Config,0b_0011_1111,false) },
                    { 0x0D, new Rule_Sinomcu_RD(RegisterStatus, Config,0b_0011_1111,false) },
                    { 0x0E, new Rule_Sinomcu_RE(RegisterStatus, Config,0b_0010_0111) },
                    { 0x0F, new Rule_Sinomcu_RF(RegisterStatus, Config,0b_1010_0111,false) },
                    { 0x40, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x41, new Rule_Sinomcu_R41(RegisterStatus, Config) },
                    { 0x42, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x43, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x44, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x45, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x46, new Rule_Sinomcu_R46(RegisterStatus, Config,0b_0011_1111,false) },
                    { 0x47, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x48, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x49, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4B, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4C, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4D, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4E, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4F, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                };
            }
        }
    }
}
