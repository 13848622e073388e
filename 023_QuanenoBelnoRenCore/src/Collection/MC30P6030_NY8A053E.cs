using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Sinomcu to QUANENO 转换接口类 MC30P6030 -> NY8A053E
    /// </summary>
    internal class MC30P6030_NY8A053E : MC30P6030_NY8A053A
    {
        /// <summary>
        ///     sinomcu to QUANENO conversion interface class MC30P6030 -> NY8A053E
        /// </summary>
        /// <param name="moveRegisterTable">Chip move table</param>
        /// <param name="registerStatus">Register write status</param>
        /// <param name="config">convert config</param>
        internal MC30P6030_NY8A053E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {
        }

        /// <summary>
        ///     Chip R register conversion rule (overridden)
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR => new Dictionary<byte, IConvertRule>
        {
            { 0X00, new Rule_UnMove(RegisterStatus, Config, 0XFF) },
            { 0X01, new Rule_UnMove(RegisterStatus, Config, 0XFF) }, //从机才有此寄存器，初步认为不属于sinomcu的内存
            { 0X02, new Rule_UnMove(RegisterStatus, Config, 0XFF) },
            { 0X03, new Rule_Sinomcu_R3(RegisterStatus, Config, 0X7F) },
            { 0X04, new Rule_Sinomcu_R4(RegisterStatus, Config) },
            { 0X05, new Rule_UnMove(RegisterStatus, Config, 0XFF) },
            { 0X06, new Rule_UnMove(RegisterStatus, Config, 0XF7) }, //在sinomcu的数据手册中，Z位为RW，但是实际代码中未向该位写入
            { 0X07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0X08, new Rule_UnMove(RegisterStatus, Config, 0XD3) }, //0XD3在sinomcu的数据手册中有定义，经验证合理，认为不需要转换
            { 0X09, new Rule_UnMove(RegisterStatus, Config, 0XFF) },
            { 0X0A, new Rule_UnMove(RegisterStatus, Config, 0XFF) },
            { 0X0B, new Rule_UnMove(RegisterStatus, Config, 0X7F) },
            { 0X0C, new Rule_Sinomcu_RC(RegisterStatus, Config, 0XFF) },
            { 0X0D, new Rule_Sinomcu_RD(RegisterStatus, Config, 0XFF) },
            { 0X0E, new Rule_Sinomcu_RE(RegisterStatus, Config, 0X37) },
            { 0X0F, new Rule_Sinomcu_RF(RegisterStatus, Config, 0XB7) },
            { 0X40, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0X41, new Rule_Sinomcu_R41(RegisterStatus, Config) },
            { 0X42, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0X43, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0X44, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },//绕过了DebugFlag
            { 0X45, new Rule_Sinomcu_R45(RegisterStatus, Config, 0XFF) },
            { 0X46, new Rule_Sinomcu_R46(RegisterStatus, Config, 0XF7) },
            { 0X47, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0X48, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0X49, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0X4A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
            { 0X4B, new Rule_Sinomcu_R4B(RegisterStatus, Config) },
            { 0X4C, new Rule_Sinomcu_R4C(RegisterStatus, Config) },
            { 0X4D, new Rule_Sinomcu_R4D(RegisterStatus, Config) },
            { 0X4E, new Rule_Sinomcu_R4E(RegisterStatus, Config) },
            { 0X4F, new Rule_Sinomcu_R4F(RegisterStatus, Config) }
        };
    }
}
