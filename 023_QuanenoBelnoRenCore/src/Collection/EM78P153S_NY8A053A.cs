/*
 * Supplies one conversion definition as three tables, for the R, F and S register groups, each
 * mapping every index from 0x00 to 0x0F to an IConvertRule. The constructor passes the move table,
 * the per-register status lists and the config unchanged to AbstractConversionDefinition. Every
 * rule built here receives the inherited MoveRegisterTable, RegisterStatus and Config members, not
 * copies made by this class. Each getter builds a new dictionary and new rule objects on every
 * read, so nothing is cached here between reads.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// Differs from EM78P153S_NY8A056A only in the byte arguments given at RF, F5, FC, FD and FE;
    /// the S table is the same in both.
    /// </summary>
    internal class EM78P153S_NY8A053A : AbstractConversionDefinition
    {
        /// <summary>
        /// Does no work of its own; the three arguments reach the rules only through the base
        /// members read in the getters below.
        /// </summary>
        internal EM78P153S_NY8A053A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config) : base(moveRegisterTable, registerStatus, config) { }

        #region 가상메서드 재정의

        /// <summary>
        /// Keys 0x00 to 0x06 and 0x0F get rules built without MoveRegisterTable, each with a byte
        /// argument: 0XFF for most, 0X7F at 0x03, 0XF at 0x05 and 0XB7 at 0x0F. Only keys 0x07 to
        /// 0x0E get Rule_Move_R, which is handed MoveRegisterTable.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            // A caller that edits the returned dictionary does not change what the next read
            // returns, because the dictionary is rebuilt each time.
            get
            {
                // The Elan rules at 0x03, 0x04 and 0x0F take a trailing false after the byte,
                // while the Rule_UnMove entries take only the byte.
                return new Dictionary<byte, IConvertRule>
                {
                    [0x00] = new Rule_UnMove(RegisterStatus, Config,0XFF),//R0相同
                    [0x01] = new Rule_UnMove(RegisterStatus, Config, 0XFF),//R1相同
                    [0x02] = new Rule_UnMove(RegisterStatus, Config, 0XFF),//R2相同
                    [0x03] = new Rule_Elan_R3(RegisterStatus, Config,0X7F,false),//R3相同
                    [0x04] = new Rule_Elan_R4(RegisterStatus, Config,0XFF,false),//R4相同
                    [0x05] = new Rule_UnMove(RegisterStatus, Config,0XF),//R5,pseudo output Port相同
                    [0x06] = new Rule_UnMove(RegisterStatus, Config,0XFF),//R6
                    [0x07] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),//R7
                    [0x08] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),//R8
                    [0x09] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),//R9
                    [0x0A] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),//RA
                    [0x0B] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),//RB
                    [0x0C] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),//RC
                    [0x0D] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),//RD
                    [0x0E] = new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config),//RE
                    [0x0F] = new Rule_Elan_RF(RegisterStatus, Config,0XB7,false),//RF
                };
            }
        }

        /// <summary>
        /// Rule_Move_F covers keys 0x00 to 0x04 and 0x07 to 0x0A. Keys 0x05, 0x06 and 0x0C use
        /// Rule_UnMove with 0XFF, and keys 0x0B and 0x0D to 0x0F use dedicated Elan rules.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {
                // FF is the only entry in this table built from RegisterStatus and Config alone,
                // with no byte or flag. FB, FD and FE take 0X77, 0xFF and 0XF7, each followed by
                // false.
                return new Dictionary<byte, IConvertRule>
                {
                    [0x00] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),//rule
                    [0x01] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),//rule
                    [0x02] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),//rule
                    [0x03] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),//rule
                    [0x04] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),//F4相同
                    [0x05] = new Rule_UnMove(RegisterStatus, Config, 0XFF),//F5,pseudo input Port相同
                    [0x06] = new Rule_UnMove(RegisterStatus, Config, 0XFF),//F6相同
                    [0x07] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),//F7,相同
                    [0x08] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),//F8
                    [0x09] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),//F9
                    [0x0A] = new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config),//rule
                    [0x0B] = new Rule_Elan_FB_Second(RegisterStatus, Config,0X77,false),//FB
                    [0x0C] = new Rule_UnMove(RegisterStatus, Config, 0XFF),//FC,PWMC相同
                    [0x0D] = new Rule_Elan_FD_Second(RegisterStatus, Config, 0xFF,false),//FD
                    [0x0E] = new Rule_Elan_FE_First(RegisterStatus, Config,0XF7,false),//FE
                    [0x0F] = new Rule_Elan_FF_First(RegisterStatus, Config),//FF
                };
            }
        }

        /// <summary>
        /// All sixteen keys map to Rule_Move_S, so unlike R and F no S index gets an unmoved or
        /// Elan rule. The trailing comments label the slots but do not change which rule is used.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // Sixteen separate Rule_Move_S instances are built from identical arguments, so
                // any state an instance keeps stays tied to its own index.
                return new Dictionary<byte, IConvertRule>
                {
                    [0x00] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),//rule
                    [0x01] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),//rule
                    [0x02] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),//rule
                    [0x03] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),//rule
                    [0x04] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),//rule default move
                    [0x05] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),//all move
                    [0x06] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),//all Rule_Move_S
                    [0x07] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),//R7相同
                    [0x08] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),//R8
                    [0x09] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),//R9
                    [0x0A] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),//RA
                    [0x0B] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),//RB
                    [0x0C] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),//RC
                    [0x0D] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),//RD
                    [0x0E] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),//RE
                    [0x0F] = new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config),//RF
                };
            }
        }
        #endregion
    }
}
