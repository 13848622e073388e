/*
 * Extends PIC16C54_NY8A051A and replaces only its RegisterR table, so RegisterF, RegisterS and all
 * other behaviour come from that base class. The constructor forwards its move table, status map
 * and config unchanged. The rules below are built from those shared base properties.
 */
namespace Quaneno.BelnoRen.Core.Collection {
    #region using ディレクティブ
    using Quaneno.BelnoRen.Core.Rule;
    using System.Collections.Generic;
    #endregion
    
    /// <summary><c>PIC16C56_NY8A051A</c>クラス</summary>
    internal class PIC16C56_NY8A051A : PIC16C54_NY8A051A {
        
        /// <summary>
        /// <c>PIC16C56_NY8A051A</c>クラスコンストラクタ
        /// </summary>
        /// <param name="moveRegisterTable">左辺値、ソース<see cref="List<KeyValuePair<RegisterType,List<byte>>>" />を受け取ります。</param>
        /// <param name="registerStatus">トリビアルであるかどうかをB-1に保存したマップを受け取ります。</param>
        /// <param name="config">変換設定を受け取ります。</param>
        internal PIC16C56_NY8A051A(List<KeyValuePair<RegisterTypes,List<byte>>> moveRegisterTable,Dictionary<RegisterTypes,List<bool>> registerStatus,ConvertConfig config) : base(moveRegisterTable,registerStatus,config) 
        {
        }
		
       
        /// <summary><see cref="PIC16C54_NY8A051A" />クラスのプロパティを変換する<see cref="IConvertRule" />を実装したもの</summary>
        protected override Dictionary<byte,IConvertRule> RegisterR
        {
			// A new dictionary and new rule objects are created on every read, so nothing is
			// cached between accesses.
			get 
			{ 
				// Keys 0x00 to 0x02 and 0x06 use Rule_UnMove, 0x03 uses Rule_Microchip_R3_Second
				// with a byte argument, and 0x04 uses Rule_Microchip_R4_First; none of these is
				// given the move table. Key 0x05 and keys 0x07 to 0x0F use Rule_Move_R with
				// MoveRegisterTable.
				return  new Dictionary<byte,IConvertRule>{
				{0x00, new Rule_UnMove(RegisterStatus,Config,0xFF) },
				{0x01, new Rule_UnMove(RegisterStatus,Config,0xFF) },
				{0x02, new Rule_UnMove(RegisterStatus,Config,0xFF) },
				{0x03, new Rule_Microchip_R3_Second(RegisterStatus,Config,0xdf) },
				{0x04, new Rule_Microchip_R4_First(RegisterStatus,Config) },
				{0x05, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
				{0x06, new Rule_UnMove(RegisterStatus,Config,0xFF) },
				{0x07, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
				{0x08, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
				{0x09, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
				{0x0A, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
				{0x0B, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
				{0x0C, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
				{0x0D, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
				{0x0E, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
				{0x0F, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) }
				};
			}
        }
    }
}
