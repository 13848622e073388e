/*
 * Picks, for each of the sixteen R register indexes, the conversion rule object to apply, layered
 * over FM8PE56_NY8A054A. Every rule it builds receives the caller's move table, status map and
 * config. Only RegisterR is replaced here, so the inherited F and S tables apply unchanged.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class FM8PE56_NY8A054D : FM8PE56_NY8A054A
    {
        /// <summary>
        /// Keeps no state of its own; the three arguments go straight to the base, which exposes
        /// them as MoveRegisterTable, RegisterStatus and Config.
        /// </summary>
        internal FM8PE56_NY8A054D(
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
                // A fresh dictionary and fresh rule instances are built on every read, so callers
                // share only the status map, config and move table. Keys run from 0 to 15 (R0 to
                // RF), and a repeated key would make the initializer's Add throw ArgumentException
                // when the getter runs.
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
                    { 8, new Rule_Feeling_R8_Third(RegisterStatus, Config, 0xD0) },          // R8
                    { 9, new Rule_UnMove(RegisterStatus, Config, 0x3F) },           // R9
                    { 10, new Rule_UnMove(RegisterStatus, Config, 0x03) },           // RA
                    { 11, new Rule_UnMove(RegisterStatus, Config, 0xFF) },           // RB
                    { 12, new Rule_Feeling_RC(RegisterStatus, Config, 0x3F, false) },          // RC
                    { 13, new Rule_Feeling_RD(RegisterStatus, Config, 0x3F, false) },          // RD
                    { 14, new Rule_Feeling_RE_Second(RegisterStatus, Config, 0x07, false) },          // RE
                    { 15, new Rule_Feeling_RF(RegisterStatus, Config, 0x27, false) },          // RF
                };
            }
        }
    }
}
