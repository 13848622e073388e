/*
 * Supplies conversion rules for the F and S tables, each keyed 0 through 15, as a variant of
 * AM8EB157X_NY8A054D that replaces only those two tables and leaves the rest as the base class
 * defines it. Each getter builds a new dictionary of new rule objects from the inherited
 * MoveRegisterTable, RegisterStatus and Config members. Nothing is cached, so every read sees
 * whatever those members hold at that moment.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    internal class AM8EB157X_NY8A054E : AM8EB157X_NY8A054D
    {
        /// <summary>
        /// Adds no state of its own; the three arguments are only forwarded to the base
        /// constructor, and the getters read them back through the inherited MoveRegisterTable,
        /// RegisterStatus and Config members.
        /// </summary>
        public AM8EB157X_NY8A054E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable,registerStatus,config)
        {
        }

        /// <summary>
        /// Only the Rule_Move_F entries (keys 0-4 and 7) receive MoveRegisterTable; every other
        /// rule gets just RegisterStatus and Config. Keys 9, 12 and 13 pass 0x3F and key 11 passes
        /// 0xFF, where AM8EB157X_NY8A056A passes Rule_UnMove.FF. Keys 14 and 15 pass 0x88 and 0x47
        /// instead of 0xF8 and 0x67.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // A new dictionary is returned on each read, so a caller that edits the result
                // changes nothing for later reads.
                return new Dictionary<byte, IConvertRule>
                {
                    {0,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    {1,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    {2,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    {3,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    {4,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    {5,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {6,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {7,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
                    {8,new Rule_Alpha_F8(RegisterStatus,Config) },
                    {9,new Rule_Alpha_F9(RegisterStatus,Config,0x3F) },
                    {10,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {11,new Rule_Alpha_FB(RegisterStatus,Config,0xFF) },
                    {12,new Rule_UnMove(RegisterStatus,Config,0x3F) },
                    {13,new Rule_Alpha_FD(RegisterStatus,Config,0x3F) },
                    {14,new Rule_Alpha_FE(RegisterStatus,Config,0x88) },
                    {15,new Rule_Alpha_FF(RegisterStatus,Config,0x47) },
                };
            }
        }

        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // Every key except 13 and 15 maps to Rule_UnMove, and key 10 alone passes
                // Rule_UnMove.F8 instead of Rule_UnMove.FF.
                return new Dictionary<byte, IConvertRule>
                {
                    {0,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {1,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {2,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {3,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {4,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {5,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {6,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {7,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {8,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {9,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {10,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.F8) },
                    {11,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {12,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {13,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                    {14,new Rule_UnMove(RegisterStatus,Config,Rule_UnMove.FF) },
                    {15,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
                };
            }
        }
    }
}
