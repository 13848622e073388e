/*
 * Supplies the R, F and S rule tables for the 056A target directly on top of
 * AbstractConversionDefinition, sharing no code with the 054 classes. Each getter maps keys 0x00
 * through 0x0F to freshly constructed rules built from the base's MoveRegisterTable,
 * RegisterStatus and Config. The layout follows FM8PE53_NY8A054A key for key. The same rule class
 * sits at every key, and only some byte arguments differ.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;


namespace Quaneno.BelnoRen.Core.Collection
{
    /*****************************
     * Conversion definition for code conversion from F ⇒ NY8A056A
     * */
    class FM8PE53_NY8A056A : AbstractConversionDefinition
    {
        /// <summary>
        /// Passes all three arguments to the base constructor unchanged and adds no state or
        /// checks.
        /// </summary>
        internal FM8PE53_NY8A056A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, 
                                                  Dictionary<RegisterTypes, List<bool>> registerStatus,
                                                  ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// The rule classes match the 054A R table at every key. The byte arguments differ at 0x03
        /// (0x7F vs 0x3F), 0x09 (0xFF vs 0x3F), 0x0C and 0x0D (0xF7 vs 0x37), and 0x0F (0x87 vs
        /// 0x07); all others match.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Each read creates a new dictionary and new rule objects. The initializer's Add calls
            // throw ArgumentException at run time if a key is ever listed twice. Key 0x07 is the
            // only R entry that receives MoveRegisterTable, and 0x04 is the only one passed true.
            get
            {
                /***
                 * Shows the position of the rule when this bit is 1.
                 * */
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x03, new Rule_Feeling_R3(RegisterStatus, Config, 0x7F, false) },
                    { 0x04, new Rule_Feeling_R4(RegisterStatus, Config, 0xC0, true) },
                    { 0x05, new Rule_UnMove(RegisterStatus, Config, 0x0F) },
                    { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x08, new Rule_Feeling_R8_First(RegisterStatus, Config) },
                    { 0x09, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x0A, new Rule_UnMove(RegisterStatus, Config, 0x03) },
                    { 0x0B, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x0C, new Rule_Feeling_RC(RegisterStatus, Config, 0xF7, false) },
                    { 0x0D, new Rule_Feeling_RD(RegisterStatus, Config, 0xF7, false) },
                    { 0x0E, new Rule_Feeling_RE_First(RegisterStatus, Config) },
                    { 0x0F, new Rule_Feeling_RF(RegisterStatus, Config, 0x87, false) },
                };
            }
        }

        /// <summary>
        /// Rule_Move_F sits at thirteen keys, Rule_Feeling_F3 at 0x03 and Rule_UnMove at 0x05 and
        /// 0x06. The only difference from 054A's F table is at 0x06, which gets 0xFF here instead
        /// of 0x3F.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            // Like the other two tables, this one is rebuilt on every read. The Feeling and UnMove
            // entries at 0x03, 0x05 and 0x06 are the only F rules built without MoveRegisterTable.
            get
            {
                /***
                * Shows the position of the rule when this bit is 1.
                * */
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x03, new Rule_Feeling_F3(RegisterStatus, Config) },
                    { 0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x05, new Rule_UnMove(RegisterStatus, Config, 0x0F) },
                    { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x09, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0A, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0B, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0C, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0D, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0E, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0F, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                };
            }
        }

        /// <summary>
        /// All sixteen keys map to Rule_Move_S, identical to the 054A S table.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            // The S table is duplicated rather than inherited, so keeping it in step with 054A
            // means editing both getters.
            get
            {
                /***
                 * Shows the position of the rule when this bit is 1.
                 * */
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x00, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x01, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x02, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x03, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x04, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x05, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x06, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x07, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x08, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x09, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0A, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0B, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0C, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0D, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0E, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0F, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                };
            }
        }
    }
}
