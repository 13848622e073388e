/*
 * Supplies conversion definitions that map each register number from 0 to 15 to a
 * Rule.IConvertRule object, with one table each for the RegisterR, RegisterF and RegisterS groups.
 * Each class passes its constructor arguments straight to its base class. It then builds every
 * rule from the base's MoveRegisterTable, RegisterStatus and Config properties, so all rules in
 * one definition are configured from that same trio. The two classes derived directly from
 * AbstractConversionDefinition override all three tables. The two PIC16C57 classes override only
 * RegisterR and take RegisterF and RegisterS from the PIC16C54 class they extend. Every property
 * read builds a new dictionary filled with new rule objects.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core;
using Quaneno.Bin;
using Quaneno.Tools;


namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// 各コード用変換クラス ＰＩＣ１６Ｃ５４用
    /// </summary>
    internal class PIC16C54_NY8A053A : AbstractConversionDefinition
    {
        /// <summary>
        /// Does no setup of its own: the three arguments go to AbstractConversionDefinition
        /// unchanged, and the table getters below read them back through its MoveRegisterTable,
        /// RegisterStatus and Config properties.
        /// </summary>
        internal PIC16C54_NY8A053A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {

        }

        /// <summary>
        /// Keys 0, 1, 2 and 6 get Rule_UnMove with 255, key 5 gets Rule_UnMove with 15, keys 3 and
        /// 4 get the Microchip R3/R4 First rules, and keys 7 through 15 get Rule_Move_R. Only
        /// Rule_Move_R is given MoveRegisterTable; the other rules here are built from status and
        /// config alone.
        /// </summary>
        protected override Dictionary<byte, Rule.IConvertRule> RegisterR
        {
            get
            {
                // Each read builds a new dictionary with new rule instances, so two reads never
                // return the same objects. There is no entry for any key from 16 upward.
                return new Dictionary<byte, Rule.IConvertRule>(){
                    {0b00000,new Rule.Rule_UnMove(RegisterStatus, Config, 255)},
                    {0b00001,new Rule.Rule_UnMove(RegisterStatus, Config, 255)},
                    {0b00010,new Rule.Rule_UnMove(RegisterStatus, Config, 255)},
                    {0b00011,new Rule.Rule_Microchip_R3_First(RegisterStatus, Config, 255, false)},
                    {0b00100,new Rule.Rule_Microchip_R4_First(RegisterStatus, Config)},
                    {0b00101,new Rule.Rule_UnMove(RegisterStatus, Config, 15)},
                    {0b00110,new Rule.Rule_UnMove(RegisterStatus, Config, 255)},
                    {0b00111,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01000,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01001,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01010,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01011,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01100,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01101,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01110,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01111,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)}
                   };
            }
        }

        /// <summary>
        /// Every key from 0 to 15 maps to Rule_Move_F, so unlike the R and S tables, no F register
        /// in this range gets a Rule_UnMove or Microchip-specific rule.
        /// </summary>
        protected override Dictionary<byte, Rule.IConvertRule> RegisterF
        {
            get
            {
                // The sixteen entries differ only by key; each is a separate Rule_Move_F instance
                // built from the base properties MoveRegisterTable, RegisterStatus and Config.
                return new Dictionary<byte, Rule.IConvertRule>(){
                    {0b00000,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b00001,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b00010,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b00011,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b00100,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b00101,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b00110,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b00111,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01000,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01001,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01010,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01011,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01100,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01101,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01110,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01111,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)}
                   };
            }
        }

        /// <summary>
        /// Keys 5 and 6 are the only entries that are not Rule_Move_S. They take Rule_Microchip_S5
        /// and Rule_Microchip_S6, both built with 255 and false and without MoveRegisterTable.
        /// </summary>
        protected override Dictionary<byte, Rule.IConvertRule> RegisterS
        {
            get
            {
                // The binary literals 0b00000 to 0b01111 are just the numbers 0 to 15 written as
                // five bits. Keys must stay unique: the collection initializer calls
                // Dictionary.Add, which throws ArgumentException on a repeated key when the
                // property is read.
                return new Dictionary<byte, Rule.IConvertRule>(){
                    {0b00000,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0b00001,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0b00010,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0b00011,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0b00100,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0b00101,new Rule.Rule_Microchip_S5(RegisterStatus, Config, 255, false)},
                    {0b00110,new Rule.Rule_Microchip_S6(RegisterStatus, Config, 255, false)},
                    {0b00111,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01000,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01001,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01010,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01011,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01100,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01101,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01110,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01111,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)}
                   };
            }
        }
    }
    /// <summary>
    /// 各コード用変換クラス ＰＩＣ１６Ｃ５４用
    /// </summary>
    internal class PIC16C54_NY8A056A : AbstractConversionDefinition
    {
        /// <summary>
        /// Same as the NY8A053A constructor: the arguments are forwarded to
        /// AbstractConversionDefinition with no further work.
        /// </summary>
        internal PIC16C54_NY8A056A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {

        }

        /// <summary>
        /// Matches the NY8A053A R table entry for entry, including 15 for key 5 and 255 for the
        /// other Rule_UnMove keys. The two classes diverge only in their S tables.
        /// </summary>
        protected override Dictionary<byte, Rule.IConvertRule> RegisterR
        {
            get
            {
                return new Dictionary<byte, Rule.IConvertRule>(){
                    {0b00000,new Rule.Rule_UnMove(RegisterStatus, Config, 255)},
                    {0b00001,new Rule.Rule_UnMove(RegisterStatus, Config, 255)},
                    {0b00010,new Rule.Rule_UnMove(RegisterStatus, Config, 255)},
                    {0b00011,new Rule.Rule_Microchip_R3_First(RegisterStatus, Config, 255, false)},
                    {0b00100,new Rule.Rule_Microchip_R4_First(RegisterStatus, Config)},
                    {0b00101,new Rule.Rule_UnMove(RegisterStatus, Config, 15)},
                    {0b00110,new Rule.Rule_UnMove(RegisterStatus, Config, 255)},
                    {0b00111,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01000,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01001,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01010,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01011,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01100,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01101,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01110,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01111,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)}
                   };
            }
        }

        /// <summary>
        /// Identical to the NY8A053A F table, with Rule_Move_F for every key from 0 to 15.
        /// </summary>
        protected override Dictionary<byte, Rule.IConvertRule> RegisterF
        {
            get
            {
                return new Dictionary<byte, Rule.IConvertRule>(){
                    {0b00000,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b00001,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b00010,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b00011,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b00100,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b00101,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b00110,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b00111,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01000,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01001,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01010,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01011,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01100,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01101,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01110,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01111,new Rule.Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)}
                   };
            }
        }

        /// <summary>
        /// Differs from the NY8A053A S table at a single key: Rule_Microchip_S5 at key 5 gets 15
        /// instead of 255. Key 6 keeps Rule_Microchip_S6 with 255, and both keep false.
        /// </summary>
        protected override Dictionary<byte, Rule.IConvertRule> RegisterS
        {
            get
            {
                // Worked lookup: key 5 (0b00101) returns the S5 rule built with 15, key 6
                // (0b00110) returns the S6 rule built with 255, and key 7 (0b00111) returns a
                // Rule_Move_S that receives MoveRegisterTable.
                return new Dictionary<byte, Rule.IConvertRule>(){
                    {0b00000,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0b00001,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0b00010,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0b00011,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0b00100,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0b00101,new Rule.Rule_Microchip_S5(RegisterStatus, Config, 15, false)},
                    {0b00110,new Rule.Rule_Microchip_S6(RegisterStatus, Config, 255, false)},
                    {0b00111,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01000,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01001,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01010,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01011,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01100,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01101,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01110,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01111,new Rule.Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)}
                   };
            }
        }
    }
    /// <summary>
    /// 各コード用変換クラス ＰＩＣ１６Ｃ５７用
    /// </summary>
    internal class PIC16C57_NY8A051A : PIC16C54_NY8A051A
    {
        /// <summary>
        /// Adds nothing to construction: the arguments go to the PIC16C54_NY8A051A constructor, so
        /// whatever that class does with them also applies here.
        /// </summary>
        internal PIC16C57_NY8A051A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {

        }

        /// <summary>
        /// Key 3 uses Rule_Microchip_R3_Third with 159, which takes no boolean argument unlike
        /// R3_First, and key 4 uses Rule_Microchip_R4_Second. Key 5 becomes a Rule_Move_R that
        /// receives MoveRegisterTable instead of a fixed rule. Keys 0, 1, 2 and 6 stay Rule_UnMove
        /// with 255, and keys 7 to 15 stay Rule_Move_R.
        /// </summary>
        protected override Dictionary<byte, Rule.IConvertRule> RegisterR
        {
            get
            {
                // This override replaces the inherited RegisterR getter without calling it. All
                // sixteen entries have to be listed here, not only the ones that differ, or the
                // missing keys would vanish from the table.
                return new Dictionary<byte, Rule.IConvertRule>(){
                    {0b00000,new Rule.Rule_UnMove(RegisterStatus, Config, 255)},
                    {0b00001,new Rule.Rule_UnMove(RegisterStatus, Config, 255)},
                    {0b00010,new Rule.Rule_UnMove(RegisterStatus, Config, 255)},
                    {0b00011,new Rule.Rule_Microchip_R3_Third(RegisterStatus, Config, 159)},
                    {0b00100,new Rule.Rule_Microchip_R4_Second(RegisterStatus, Config)},
                    {0b00101,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b00110,new Rule.Rule_UnMove(RegisterStatus, Config, 255)},
                    {0b00111,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01000,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01001,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01010,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01011,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01100,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01101,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01110,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01111,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)}
                   };
            }
        }
    }
    /// <summary>
    /// 各コード用変換クラス ＰＩＣ１６Ｃ５７用
    /// </summary>
    internal class PIC16C57_NY8A052E : PIC16C54_NY8A052E
    {
        /// <summary>
        /// Adds nothing to construction: the arguments go to the PIC16C54_NY8A052E constructor, and
        /// RegisterF and RegisterS are inherited from that class.
        /// </summary>
        internal PIC16C57_NY8A052E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable, Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        {

        }

        /// <summary>
        /// Matches the PIC16C57_NY8A051A R table, with R3_Third at key 3 and R4_Second at key 4,
        /// except at key 5. Here key 5 stays Rule_UnMove with 15 as in the NY8A053A and NY8A056A
        /// tables, so only keys 7 through 15 use Rule_Move_R.
        /// </summary>
        protected override Dictionary<byte, Rule.IConvertRule> RegisterR
        {
            get
            {
                // Worked lookup: key 3 gives Rule_Microchip_R3_Third built with 159, key 5 gives
                // Rule_UnMove built with 15, key 9 gives Rule_Move_R, and key 16 has no entry. As
                // in the other getters, each read returns a fresh dictionary.
                return new Dictionary<byte, Rule.IConvertRule>(){
                    {0b00000,new Rule.Rule_UnMove(RegisterStatus, Config, 255)},
                    {0b00001,new Rule.Rule_UnMove(RegisterStatus, Config, 255)},
                    {0b00010,new Rule.Rule_UnMove(RegisterStatus, Config, 255)},
                    {0b00011,new Rule.Rule_Microchip_R3_Third(RegisterStatus, Config, 159)},
                    {0b00100,new Rule.Rule_Microchip_R4_Second(RegisterStatus, Config)},
                    {0b00101,new Rule.Rule_UnMove(RegisterStatus, Config, 15)},
                    {0b00110,new Rule.Rule_UnMove(RegisterStatus, Config, 255)},
                    {0b00111,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01000,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01001,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01010,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01011,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01100,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01101,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01110,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
                    {0b01111,new Rule.Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)}
                   };
            }
        }
    }
}
