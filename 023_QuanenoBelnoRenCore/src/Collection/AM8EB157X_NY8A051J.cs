/*
 * Supplies a replacement register-S rule table on top of AM8EB157X_NY8A051H, and keeps everything
 * else the class inherits. Each of the sixteen byte keys, 0x00 through 0x0F, maps to a new rule
 * built from the shared RegisterStatus map and Config. The Rule_Move_S entries also receive
 * MoveRegisterTable.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class AM8EB157X_NY8A051J : AM8EB157X_NY8A051H
    {
        /// <summary>
        /// Adds no state of its own: all three arguments go unchanged to the base constructor, and
        /// the getter below reads them back as MoveRegisterTable, RegisterStatus and Config.
        /// </summary>
        public AM8EB157X_NY8A051J(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // A new dictionary and new rule objects are created on every read, so two reads
                // never share rule instances. Because the initializer calls Add for each pair, a
                // repeated key would throw ArgumentException as soon as the getter runs.
                return new Dictionary<byte, IConvertRule>()
                {
                    { 0x00, new Rule_UnMove(RegisterStatus, Config, 0xF7) },
                    { 0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x03, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x04, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x05, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x06, new Rule_UnMove(RegisterStatus, Config, 0x7F) },
                    { 0x07, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x08, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x09, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0A, new Rule_Alpha_SA(RegisterStatus, Config, 0xF8) },
                    { 0x0B, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0C, new Rule_Alpha_SC(RegisterStatus, Config, 0xFF) },
                    { 0x0D, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0E, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x0F, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                };
            }
        }
    }
}
