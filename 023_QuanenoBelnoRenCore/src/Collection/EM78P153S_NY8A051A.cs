/*
 * Binds the R, F and S register addresses 0x00 to 0x0F to conversion rules for the EM78P153S to
 * NY8A051A pair. It is also the class that the NY8A051E and NY8A051F definitions extend. Each
 * property getter builds a new dictionary on every read, and the fresh rule objects share the move
 * table, status and config passed to the constructor. The layout matches the NY8A050D definition
 * address for address, and only two constants differ: 0xB7 at R 0x0F and 0x3F at F 0x0D. A
 * subclass that overrides one group keeps the other two from here.
 */
using Quaneno.BelnoRen.Core.Rule;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>                                                               
    /// The conversion definition of EM78P153S to NY8A051A (404 or 408pin package).
    /// </summary>
    class EM78P153S_NY8A051A : AbstractConversionDefinition
    {
        /// <summary>
        /// The constructor is internal, so it is reachable only within the assembly. Its arguments
        /// go to the base constructor as given, and the NY8A051E and NY8A051F constructors forward
        /// theirs here the same way.
        /// </summary>
        internal EM78P153S_NY8A051A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
                Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        { }

        /// <summary>
        /// Neither NY8A051E nor NY8A051F overrides RegisterR. The 0xB7 passed to Rule_Elan_RF at
        /// 0x0F therefore applies to those chips as well, and changing any constant here changes
        /// all three definitions.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterR
        {
            get
            {      
                // The unmoved addresses 0x00 to 0x02 and 0x06 all pass 0xFF. Addresses 0x03 and
                // 0x04 use the Elan R3 and R4 rules with 0x7F and 0xFF.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0x00, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    {0x01, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    {0x02, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    {0x03, new Rule_Elan_R3(RegisterStatus, Config, 0x7F, complementSet: false) },
                    {0x04, new Rule_Elan_R4(RegisterStatus, Config, 0xFF, complementSet: false) },
                    {0x05, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    {0x07, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x08, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x09, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0A, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0B, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0C, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0D, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0E, new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0F, new Rule_Elan_RF(RegisterStatus, Config, 0xB7, complementSet: false) }
                };
            }
        }

        /// <summary>
        /// Both subclasses replace this F table wholesale, so an edit here affects only NY8A051A
        /// itself. Each subclass's own table needs the same edit if the change is meant for that
        /// chip too.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {      
                // Rule_Elan_FD_Second at 0x0D takes 0x3F here, where the NY8A050D, NY8A051E and
                // NY8A051F tables pass 0x37. The other F entries match those tables, except 0x0E
                // in NY8A051F.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0x00, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x01, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x02, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x03, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x04, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x05, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x06, new Rule_UnMove(RegisterStatus, Config, 0xFF) },
                    {0x07, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x08, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x09, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0A, new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0B, new Rule_Elan_FB_Second(RegisterStatus, Config, 0x78, complementSet: false) },
                    {0x0C, new Rule_UnMove(RegisterStatus, Config, 0x3F) },
                    {0x0D, new Rule_Elan_FD_Second(RegisterStatus, Config, 0x3F, complementSet: false) },
                    {0x0E, new Rule_Elan_FE_First(RegisterStatus, Config, 0xF7, complementSet: false) },
                    {0x0F, new Rule_Elan_FF_First(RegisterStatus, Config)}
                };
            }
        }

        /// <summary>
        /// All sixteen S addresses use Rule_Move_S with the move table, and both subclasses inherit
        /// this group unchanged.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterS
        {
            get
            {
                // Each read builds a fresh dictionary with fresh rules. A repeated key in the
                // initializer would throw ArgumentException at read time, not at construction.
                return new Dictionary<byte, IConvertRule>()
                {
                    {0x00, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x01, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x02, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x03, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x04, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x05, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x06, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x07, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x08, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x09, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0A, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0B, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0C, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0D, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0E, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) },
                    {0x0F, new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config) }
                };
            }
        }
    }
}
