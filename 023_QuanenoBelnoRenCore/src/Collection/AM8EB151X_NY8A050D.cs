/*
 * Builds the three rule tables, R, F and S, that this conversion definition returns, each mapping
 * indexes 0x00 to 0x0F to a rule object. The constructor arguments go to
 * AbstractConversionDefinition. The rules are then built from the MoveRegisterTable,
 * RegisterStatus and Config that the base exposes, and move rules also take the move table.
 * Several entries differ from AM8EB150X_NY8A056A; for example, R 0x0D is a move rule here, R 0x0F
 * and F 0x06 are unmove rules with 0xFF, and S 0x06 moves instead of staying unmoved.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

//1060个检查 /7116=14
namespace Quaneno.BelnoRen.Core.Collection
{
    //检查数量：16、14、14
    internal class AM8EB151X_NY8A050D : AbstractConversionDefinition
    {
        /// <summary>
        /// This constructor is public, but the class is internal, so it can still be called only
        /// from inside the assembly. It forwards the arguments to the base unchanged.
        /// </summary>
        public AM8EB151X_NY8A050D(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable
            , Dictionary<RegisterTypes, List<bool>> registerStatus
            , ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Built anew on each read. Only two indexes, 0x03 and 0x04, get alpha rules, and
        /// 0x00–0x02, 0x06 and 0x0F are unmove rules given 0xFF. The other nine indexes, 0x0D among
        /// them, use Rule_Move_R.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR =>
            new Dictionary<byte, IConvertRule>
            {
                {0x00,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                {0x01,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                {0x02,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                {0x03,new Rule_Alpha_R3(RegisterStatus,Config,0X7F,false)},//7115=127
                {0x04,new Rule_Alpha_R4(RegisterStatus,Config,0xC0,true)},
                {0x05,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                {0x06,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                {0x07,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                {0x08,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                {0x09,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                {0x0A,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                {0x0B,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                {0x0C,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                {0x0D,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},//7111 检查2次
                {0x0E,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                {0x0F,new Rule_UnMove(RegisterStatus,Config,0xFF)},
            };

        /// <summary>
        /// Built anew on each read. The rule type at each index matches the F table of
        /// AM8EB150X_NY8A056A, but the arguments differ. Here 0x0B is the only alpha rule with its
        /// flag set to true, and 0x0C passes 0x37 to its unmove rule.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF =>
            new Dictionary<byte, IConvertRule>
            {
                {0x00,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                {0x01,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                {0x02,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                {0x03,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                {0x04,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                {0x05,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                {0x06,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                {0x07,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                {0x08,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                {0x09,new Rule_Alpha_F9(RegisterStatus,Config,0x3F,false)},
                {0x0A,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                {0x0B,new Rule_Alpha_FB(RegisterStatus,Config,0x0F,true)},
                {0x0C,new Rule_UnMove(RegisterStatus,Config,0x37)},
                {0x0D,new Rule_Alpha_FD(RegisterStatus,Config,0x3F,false)},
                {0x0E,new Rule_Alpha_FE(RegisterStatus,Config,0xFC,false)},
                {0x0F,new Rule_Alpha_FF(RegisterStatus,Config,0xFF,false)},
            };

        /// <summary>
        /// Built anew on each read. Only 0x07 and 0x08 are unmove rules, and all 14 other indexes,
        /// 0x06 included, use Rule_Move_S.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS =>
            new Dictionary<byte, IConvertRule>
            {
                {0x00,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                {0x01,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                {0x02,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                {0x03,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                {0x04,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                {0x05,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                {0x06,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                {0x07,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                {0x08,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                {0x09,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                {0x0A,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                {0x0B,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                {0x0C,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                {0x0D,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                {0x0E,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                {0x0F,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
            };
    }
}
