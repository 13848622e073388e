/*
 * Supplies the register R rule table for this pairing and replaces only that table; everything
 * else comes from PIC16C54_NY8A053A. The constructor passes its move table, register status and
 * config straight to the base. Each read of RegisterR builds a new dictionary, so no rule object
 * is shared between two reads. Addresses 0x00–0x02, 0x05 and 0x06 get Rule_UnMove with a mask.
 * Addresses 0x03 and 0x04 get the Microchip rules. Addresses 0x07–0x0F get Rule_Move_R, and these
 * are the only entries also given MoveRegisterTable.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// The table holds only the keys 0x00 through 0x0F, so a lookup for a higher address finds no
    /// entry here. The 0x03 rule gets mask 0x9F, while the NY8A054A variant uses 0x1F in the same
    /// place.
    /// </summary>
    internal class PIC16C57_NY8A053A : PIC16C54_NY8A053A
    {
        #region Initializer

        /// <summary>
        /// constructor
        /// </summary>
        internal PIC16C57_NY8A053A( //
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, //
            Dictionary<RegisterTypes, List<bool>> registerStatus, //
            ConvertConfig config //
        ) : base(moveRegisterTable, registerStatus, config) { }

        #endregion

        /// <summary>
        /// Returns the register R processing list 
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR { get => new Dictionary<byte, IConvertRule> { //
                    { 0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF) }, //
                    { 0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF) }, //
                    { 0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF) }, //
                    { 0x03, new Rule_Microchip_R3_Third(RegisterStatus, Config, 0x9F) }, //
                    { 0x04, new Rule_Microchip_R4_Second(RegisterStatus, Config) }, //
                    { 0x05, new Rule_UnMove(RegisterStatus, Config, 0x0F) }, //
                    { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) }, //
                    { 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x08, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x09, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x0A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x0B, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x0C, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x0D, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x0E, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) }, //
                    { 0x0F, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) }, //
                };
        }
    }
}
