/*
 * Supplies three lookup tables that map a register address byte to the IConvertRule object that
 * handles it. RegisterR covers addresses 0x00–0x0F and 0x40–0x4F, mostly with move rules in the
 * upper block and with rules built from a fixed byte argument in the lower block. RegisterF and
 * RegisterS map 0x00–0x0F uniformly to the F and S move rules. All rules are built from the
 * MoveRegisterTable, RegisterStatus and Config held by the base class, so they share that state.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Defines only the constructor and the three table properties; the constructor adds nothing,
    /// so all per-instance state sits in the base class.
    /// </summary>
    class MC30P6040_NY8A050D : AbstractConversionDefinition
    {
        /// <summary>
        /// Forwards all three arguments to the base constructor unchanged; each table getter below
        /// reads them back through the base properties whenever it runs.
        /// </summary>
        internal MC30P6040_NY8A050D(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }

        /// <summary>
        /// Keyed by register address, with no entry for 0x10 through 0x3F. In the low block, 0x05
        /// and 0x07 are move rules; 0x00, 0x01, 0x02, 0x06, 0x09 and 0x0A use the unmoved rule with
        /// argument 0xFF, 0x08 passes 0xF7, 0x0B passes 0x7F, and 0x03, 0x04 and 0x0C through 0x0F
        /// use dedicated rule types.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // Creates a new dictionary and new rule instances on each read, so state held inside a
            // rule object is not kept from one read to the next.
            get
            {
                // Entries go in through Add, so a duplicated address would throw ArgumentException
                // as soon as the property is read.
                Dictionary<byte, IConvertRule> data = new Dictionary<byte, IConvertRule>
                {
                    // R3,R12,R13与映射关系一致未考虑不相同的一面
                    //  可能导致隐患：源代码中出现该寄存器则直接导致结论不同
                    { 0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x03, new Rule_Sinomcu_R3(RegisterStatus,Config, 0x7F,false) },
                    { 0x04, new Rule_Sinomcu_R4(RegisterStatus, Config) },
                    { 0x05, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },   //  IPL

                    { 0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },   //  INDFx
                    { 0x08, new Rule_UnMove(RegisterStatus, Config, 0xF7) },                //  Rx
                    { 0x09, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x0A, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    { 0x0B, new Rule_UnMove(RegisterStatus, Config, 0x7F) },                //  various

                    { 0x0C, new Rule_Sinomcu_RC(RegisterStatus, Config, 0xFF,false) },
                    { 0x0D, new Rule_Sinomcu_RD(RegisterStatus, Config, 0xFF,false) },
                    { 0x0E, new Rule_Sinomcu_RE(RegisterStatus,Config, 0x7F) },             //  PxWU
                    { 0x0F, new Rule_Sinomcu_RF(RegisterStatus,Config, 0xFF,false) },


                    //3905 UD-03011 只变化了0x46后续寄存器都进行相应的变化
                    { 0x40, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x41, new Rule_Sinomcu_R41(RegisterStatus, Config) },//SOMCU注讹为0
                    { 0x42, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x43, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x44, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x45, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x46, new Rule_Sinomcu_R46(RegisterStatus,Config,0xFF,false) },
                    { 0x47, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x48, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x49, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4B, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4C, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4D, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4E, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    { 0x4F, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },

                };
                // Returns the table just built; in its 0x40 block only 0x41 and 0x46 use dedicated
                // rule types, 0x46 with byte argument 0xFF, and the other fourteen addresses use
                // the R move rule.
                return data;
            }
        }

        /// <summary>
        /// Maps each of the sixteen addresses 0x00–0x0F to its own Rule_Move_F instance, all built
        /// from the same base values, so every F address is handled the same way.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF { get => new Dictionary<byte, IConvertRule>
        {
            { 0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x05, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x06, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x09, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0A, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0B, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0C, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0D, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0E, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0F, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) }
        }; }

        /// <summary>
        /// Builds the S table the same way as RegisterF, with one Rule_Move_S per address
        /// 0x00–0x0F, recreated on every read.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS { get => new Dictionary<byte, IConvertRule>
        {
            { 0x00, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x01, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x02, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x03, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x04, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x05, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x06, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x07, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x08, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x09, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0A, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0B, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0C, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0D, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0E, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
            { 0x0F, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }
        };
        }
    }
}
