/*
 * Defines the 054E variant as a subclass of the 054D definition that overrides only RegisterR, so
 * its F and S tables come from FM8PE53_NY8A054A through 054D.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;


namespace Quaneno.BelnoRen.Core.Collection
{
    /*****************************
     * Conversion definition for code conversion from F ⇒ NY8A054E
     * */
    class FM8PE53_NY8A054E : FM8PE53_NY8A054D
    {
        /// <summary>
        /// Passes its arguments up the chain 054D, 054A, AbstractConversionDefinition, and stores
        /// nothing itself.
        /// </summary>
        internal FM8PE53_NY8A054E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, 
                                  Dictionary<RegisterTypes, List<bool>> registerStatus,
                                  ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// This table is the same as the 054D R table, including 0x27 for Rule_Feeling_RF at 0x0F,
        /// except at key 0x08, which uses Rule_Feeling_R8_Fourth in place of Rule_Feeling_R8_First.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // This is a full sixteen-entry table rather than a patch of 054D's, so edits to 054D's
            // RegisterR are not picked up here. Such edits must be repeated here if both variants
            // need them.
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
                    { 0x08, new Rule_Feeling_R8_Fourth(RegisterStatus, Config) },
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
