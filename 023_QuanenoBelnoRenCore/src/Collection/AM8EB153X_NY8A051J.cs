/*
 * Adds a RegisterS rule table on top of AM8EB153X_NY8A051H. The constructor passes its
 * move-register table, register status and config to the base unchanged. The RegisterS getter then
 * builds a 16-entry dictionary of rule objects from the base's values each time it is read.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class AM8EB153X_NY8A051J : AM8EB153X_NY8A051H
    {
        /// <summary>
        /// The class keeps no state of its own. The rules built in RegisterS see whatever the base
        /// exposes through MoveRegisterTable, RegisterStatus and Config when the property is read.
        /// </summary>
        internal AM8EB153X_NY8A051J(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// A new dictionary and new rule objects are made on every access. A caller that changes
        /// one returned table never affects the next read, and no rule instance is shared between
        /// reads.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // Keys 0x0–0x5 and 0x9–0xF map to Rule_Move_S, the only rules here that also
                // receive MoveRegisterTable. Keys 0x6–0x8 map to Rule_UnMove, with 0x7F at 0x6 and
                // 0xFF at the other two. Each key must appear once, since Dictionary.Add throws on
                // a repeat when the getter runs.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x0, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x1, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x2, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x3, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x4, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x5, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x6, new Rule_UnMove(this.RegisterStatus, this.Config, 0x7F) },
                    { 0x7, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 0x8, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
                    { 0x9, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0xA, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0xB, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0xC, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0xD, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0xE, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0xF, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) }
                };
            }
        }
    }
}
