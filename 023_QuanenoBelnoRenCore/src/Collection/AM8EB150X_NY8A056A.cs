/*
 * Supplies, for one conversion definition, three lookup tables that map each index from 0x00 to
 * 0x0F to the rule object that handles it, with one table each for the R, F and S groups. The
 * constructor passes the move table, the per-type status lists and the config to
 * AbstractConversionDefinition. Every rule in the tables is then built from the values the base
 * exposes through MoveRegisterTable, RegisterStatus and Config. Move rules also receive the move
 * table, while unmove and alpha rules receive only the status, the config and a byte, and alpha
 * rules also receive a flag.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;


namespace Quaneno.BelnoRen.Core.Collection
{
    //检查数量：16、14、16
    internal class AM8EB150X_NY8A056A : AbstractConversionDefinition
    {
        /// <summary>
        /// Passes all three arguments unchanged to the base and does nothing else. The tables below
        /// read them back through base members, so whatever the caller supplies here is what every
        /// rule is built from.
        /// </summary>
        internal AM8EB150X_NY8A056A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable
            , Dictionary<RegisterTypes, List<bool>> registerStatus
            , ConvertConfig config) : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        /// Because this property is expression-bodied, each read builds a fresh dictionary and
        /// fresh rule instances, so reading it twice gives two separate sets of rules. Of the 16
        /// indexes, 0x00–0x02 and 0x06 are unmove rules, 0x03, 0x04, 0x0D and 0x0F each get their
        /// own alpha rule, and the remaining eight use Rule_Move_R.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR =>
            new Dictionary<byte, IConvertRule>
            {
                {0x00,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                {0x01,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                {0x02,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                {0x03,new Rule_Alpha_R3(RegisterStatus,Config,0X7F,false)},
                {0x04,new Rule_Alpha_R4(RegisterStatus,Config,0xC0,true)},
                {0x05,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                {0x06,new Rule_UnMove(RegisterStatus,Config,0x3F)},//6675=63  2回检查ok
                {0x07,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                {0x08,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                {0x09,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                {0x0A,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                {0x0B,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                {0x0C,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                {0x0D,new Rule_Alpha_RD_Third(RegisterStatus,Config)},
                {0x0E,new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config)},
                {0x0F,new Rule_Alpha_RF(RegisterStatus,Config,0x47,false)},//2回检查ok OLED_LUM 模式
            };

        /// <summary>
        /// Like RegisterR, this table is rebuilt on every read. Indexes 0x00–0x05, 0x07 and 0x08
        /// use Rule_Move_F, and 0x06, 0x0A and 0x0C are unmove rules. Indexes 0x09, 0x0B, 0x0D,
        /// 0x0E and 0x0F each get a dedicated alpha rule, and all five pass false as the flag.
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
                {0x06,new Rule_UnMove(RegisterStatus,Config,0x3F)},//6675=63  2回检查ok
                {0x07,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                {0x08,new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config)},
                {0x09,new Rule_Alpha_F9(RegisterStatus,Config,0xFF,false)},
                {0x0A,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                {0x0B,new Rule_Alpha_FB(RegisterStatus,Config,0xFF,false)},//2回检查ok OLED_PWR 模式
                {0x0C,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                {0x0D,new Rule_Alpha_FD(RegisterStatus,Config,0xFF,false)},//2回检查ok OLED_DCDC 模式
                {0x0E,new Rule_Alpha_FE(RegisterStatus,Config,0xF8,false)},//2回检查ok OLED_SEG_DRIVE 模式
                {0x0F,new Rule_Alpha_FF(RegisterStatus,Config,0xC7,false)},//2回检查ok OLED_COMMON_DRIVE 模式
            };


        /// <summary>
        /// This table is also rebuilt on every read. Only 0x06, 0x07 and 0x08 are unmove rules, and
        /// 0x07 is given 0xFB where its two neighbours get 0xFF. The other 13 indexes all use
        /// Rule_Move_S.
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
                {0x06,new Rule_UnMove(RegisterStatus,Config,0xFF)},//6675=255  2回检查ok
                {0x07,new Rule_UnMove(RegisterStatus,Config,0xFB)},
                {0x08,new Rule_UnMove(RegisterStatus,Config,0xFF)},
                {0x09,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                {0x0A,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                {0x0B,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                {0x0C,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                {0x0D,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                {0x0E,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},
                {0x0F,new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config)},//2回检查ok
            };
    }
}
