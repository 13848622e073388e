/*
 * Reuses the NY8A051A definition for the R and S groups and replaces only the F group for the
 * EM78P153S to NY8A051E pair.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// The conversion definition of EM78P153S to NY8A051E (404pin package).
    /// </summary>
    class EM78P153S_NY8A051E : EM78P153S_NY8A051A
    {
        /// <summary>
        /// Forwards all three arguments unchanged through the NY8A051A constructor to the shared
        /// base.
        /// </summary>
        internal EM78P153S_NY8A051E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
                Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
            : base(moveRegisterTable, registerStatus, config)
        { }
        
        /// <summary>
        /// This F table matches the NY8A051A one except at 0x0D, where Rule_Elan_FD_Second gets
        /// 0x37 instead of 0x3F. That makes it identical to the NY8A050D F table. Because the whole
        /// dictionary replaces the inherited one, every address 0x00 to 0x0F must be listed here,
        /// not only the one that differs; an address left out would have no F rule for this chip.
        /// </summary>
        protected override Dictionary<byte, IConvertRule> RegisterF
        {
            get
            {      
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
                    {0x0D, new Rule_Elan_FD_Second(RegisterStatus, Config, 0x37, complementSet: false) },
                    {0x0E, new Rule_Elan_FE_First(RegisterStatus, Config, 0xF7, complementSet: false) },
                    {0x0F, new Rule_Elan_FF_First(RegisterStatus, Config)}
                };
            }
        }
    }
}
