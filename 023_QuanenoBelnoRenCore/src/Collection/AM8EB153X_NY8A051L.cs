/*
 * Replaces the RegisterS table of AM8EB153X_NY8A051J with one that differs only at key 0x6, where
 * Rule_UnMove gets 0xFF instead of 0x7F. RegisterS is the only member AM8EB153X_NY8A051J
 * overrides, so nothing else from that class changes what this class does. Everything else comes
 * from AM8EB153X_NY8A051H. The constructor forwards its three arguments unchanged.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class AM8EB153X_NY8A051L : AM8EB153X_NY8A051J
    {
        /// <summary>
        /// Holds no fields. All three arguments go straight to the base, so every rule in RegisterS
        /// works on the same status and config objects the base holds.
        /// </summary>
        internal AM8EB153X_NY8A051L(
            List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
            Dictionary<RegisterTypes, List<bool>> registerStatus,
            ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// For example, reading key 0x6 here yields a Rule_UnMove built with 0xFF, while
        /// AM8EB153X_NY8A051J yields one built with 0x7F.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // A fresh 16-entry table is built per read. Keys 0x0–0x5 and 0x9–0xF use
                // Rule_Move_S, which also takes MoveRegisterTable. Keys 0x6, 0x7 and 0x8 use
                // Rule_UnMove with 0xFF, and those take only RegisterStatus, Config and that byte.
                // Keys must stay distinct or the initializer's Add throws.
                return new Dictionary<byte, IConvertRule>
                {
                    { 0x0, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x1, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x2, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x3, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x4, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x5, new Rule_Move_S(this.MoveRegisterTable, this.RegisterStatus, this.Config) },
                    { 0x6, new Rule_UnMove(this.RegisterStatus, this.Config, 0xFF) },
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
