/*
 * Derives from AM8EB153X_NY8A051A and replaces its S table, keeping that class's R and F tables
 * and its constructor behaviour. The only change from the parent is the pattern passed to the
 * Rule_UnMove at S key 0x6. AM8EB153X_NY8A051H derives from this class in turn, so it also gets
 * this S table.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class AM8EB153X_NY8A051B : AM8EB153X_NY8A051A
    {
        /// <summary>
        /// Passes all three arguments up through AM8EB153X_NY8A051A to
        /// AbstractConversionDefinition.
        /// </summary>
        internal AM8EB153X_NY8A051B(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }

        /// <summary>
        /// Identical to the parent's S table except that key 0x6 uses 0b01111111 instead of
        /// 0b11111111. Keys 0x6 to 0x8 stay Rule_UnMove and the other thirteen stay Rule_Move_S.
        /// The whole dictionary is restated, so a later edit to the parent's S table will not show
        /// up here.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS => new Dictionary<byte, IConvertRule>() {
            {0x0,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x1,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x2,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x3,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x4,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x5,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0x6,new Rule_UnMove(        RegisterStatus, Config               ,0b01111111 ) },
            {0x7,new Rule_UnMove(        RegisterStatus, Config               ,0b11111011 ) },
            {0x8,new Rule_UnMove(        RegisterStatus, Config               ,0b11111111 ) },
            {0x9,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0xA,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0xB,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0xC,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0xD,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0xE,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
            {0xF,new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config              ) },
        };
    }
}
