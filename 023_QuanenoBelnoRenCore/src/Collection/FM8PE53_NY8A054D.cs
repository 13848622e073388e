/*
 * Defines the 054D variant as a subclass of the 054A definition that replaces only the R rule
 * table, inheriting RegisterF and RegisterS unchanged.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;


namespace Quaneno.BelnoRen.Core.Collection
{
    /*****************************
     * Conversion definition for code conversion from F ⇒ NY8A054D
     * */
    class FM8PE53_NY8A054D : FM8PE53_NY8A054A
    {
        /// <summary>
        /// Forwards its arguments through FM8PE53_NY8A054A to AbstractConversionDefinition without
        /// adding any state or checks.
        /// </summary>
        internal FM8PE53_NY8A054D(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, 
                                  Dictionary<RegisterTypes, List<bool>> registerStatus,
                                  ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// This table matches the 054A R table entry for entry except at key 0x0F, where
        /// Rule_Feeling_RF gets 0x27 instead of 0x07.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // The table is rebuilt on every read. FM8PE53_NY8A054E derives from this class but
            // overrides RegisterR itself, so a change here does not reach 054E. Changes to the F
            // and S tables inherited from 054A do reach both variants.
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
                    { 0x0F, new Rule_Feeling_RF(RegisterStatus, Config, 0x27, false) },
                };
            }
        }
    }
}
