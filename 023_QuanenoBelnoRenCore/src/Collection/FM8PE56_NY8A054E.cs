/*
 * Reuses FM8PE56_NY8A054D and replaces only its R table, where the one change is the byte argument
 * given to the R8 rule: 0x80 here instead of 0xD0. Every other R entry, and the inherited F and S
 * tables, match the parent.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class FM8PE56_NY8A054E : FM8PE56_NY8A054D
    {
        /// <summary>
        /// Adds no state; all three arguments pass through FM8PE56_NY8A054D to the base definition
        /// unchanged.
        /// </summary>
        internal FM8PE56_NY8A054E(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config)
            : base(
                  moveRegisterTable,
                  registerStatus,
                  config)
        {
        }

        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {
                // The override returns a complete table rather than patching the parent's. A later
                // change to any R entry other than R8 in FM8PE56_NY8A054D therefore has no effect
                // here unless it is repeated in this list. As in the parent, each read builds a
                // new dictionary of new rule objects.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0, new Rule_UnMove(RegisterStatus, Config, 0xFF) },           // R0
                    { 1, new Rule_UnMove(RegisterStatus, Config, 0xFF) },           // R1
                    { 2, new Rule_UnMove(RegisterStatus, Config, 0xFF) },           // R2
                    { 3, new Rule_Feeling_R3(RegisterStatus, Config, 0x3F, false) },          // R3
                    { 4, new Rule_Feeling_R4(RegisterStatus, Config, 0xC0, true) },          // R4
                    { 5, new Rule_UnMove(RegisterStatus, Config, 0xFF) },           // R5
                    { 6, new Rule_UnMove(RegisterStatus, Config, 0xFF) },           // R6
                    { 7, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },          // R7
                    { 8, new Rule_Feeling_R8_Third(RegisterStatus, Config, 0x80) },          // R8
                    { 9, new Rule_UnMove(RegisterStatus, Config, 0x3F) },           // R9
                    { 10, new Rule_UnMove(RegisterStatus, Config, 0x03) },          // RA
                    { 11, new Rule_UnMove(RegisterStatus, Config, 0xFF) },          // RB
                    { 12, new Rule_Feeling_RC(RegisterStatus, Config, 0x3F, false) },          // RC
                    { 13, new Rule_Feeling_RD(RegisterStatus, Config, 0x3F, false) },          // RD
                    { 14, new Rule_Feeling_RE_Second(RegisterStatus, Config, 0x07, false) },          // RE
                    { 15, new Rule_Feeling_RF(RegisterStatus, Config, 0x27, false) },          // RF
                };
            }
        }
    }
}
