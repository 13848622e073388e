/*
 * Overrides the three rule tables declared by AbstractConversionDefinition: RegisterR, RegisterF
 * and RegisterS each map the keys 0x00 through 0x0F to a rule object. The constructor only
 * forwards its arguments to the base. Each rule is built from the base's MoveRegisterTable,
 * RegisterStatus and Config properties as they stand when a table is read. Every getter builds a
 * fresh dictionary and fresh rule instances on each access. FM8PE53_NY8A054D and, through it,
 * FM8PE53_NY8A054E derive from this class and replace only RegisterR.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;


namespace Quaneno.BelnoRen.Core.Collection
{
    /*****************************
     * Conversion definition for code conversion from F ⇒ NY8A054A
     * */
    class FM8PE53_NY8A054A : AbstractConversionDefinition
    {
        /// <summary>
        /// All three arguments go unchanged to the base constructor, and nothing here checks them
        /// for null or emptiness.
        /// </summary>
        internal FM8PE53_NY8A054A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, 
                                                  Dictionary<RegisterTypes, List<bool>> registerStatus,
                                                  ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Eight keys (0x00–0x02, 0x05, 0x06, 0x09–0x0B) use Rule_UnMove. Key 0x07 alone uses
        /// Rule_Move_R and so is the only R entry given MoveRegisterTable. The other seven keys use
        /// Rule_Feeling_* classes.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // A caller reading the property twice gets distinct dictionaries and rule instances.
            // The collection initializer adds each key in turn, so a key written twice throws
            // ArgumentException when the getter runs, not at compile time. Among the Feeling
            // rules, only Rule_Feeling_R4 at 0x04 is passed true, and R8_First and RE_First take
            // neither a byte nor a flag.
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
                    { 0x03, new Rule_Feeling_R3(RegisterStatus, Config, 0x3F, false) },
                    { 0x04, new Rule_Feeling_R4(RegisterStatus, Config, 0xC0, true) },
                    { 0x05, new Rule_UnMove(RegisterStatus, Config, 0x0F) },
                    { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x08, new Rule_Feeling_R8_First(RegisterStatus, Config) },
                    { 0x09, new Rule_UnMove(RegisterStatus, Config, 0x3F) },
                    { 0x0A, new Rule_UnMove(RegisterStatus, Config, 0x03) },
                    { 0x0B, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x0C, new Rule_Feeling_RC(RegisterStatus, Config, 0x37, false) },
                    { 0x0D, new Rule_Feeling_RD(RegisterStatus, Config, 0x37, false) },
                    { 0x0E, new Rule_Feeling_RE_First(RegisterStatus, Config) },
                    { 0x0F, new Rule_Feeling_RF(RegisterStatus, Config, 0x07, false) },
                };
            }
        }

        /// <summary>
        /// Rule_Move_F fills thirteen of the sixteen keys. The exceptions are 0x03
        /// (Rule_Feeling_F3) and 0x05 and 0x06 (Rule_UnMove with 0x0F and 0x3F).
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            // FM8PE53_NY8A054D and FM8PE53_NY8A054E do not override this table, so an edit here
            // changes their F rules too.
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
                    { 0x06, new Rule_UnMove(RegisterStatus, Config, 0x3F) },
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
        /// Every key from 0x00 to 0x0F maps to Rule_Move_S, so each S entry is given
        /// MoveRegisterTable.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            // The 054D and 054E subclasses inherit this table unchanged. FM8PE53_NY8A056A builds
            // an identical S table separately, so a change meant for both families must be made in
            // both classes.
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
