/*
 * Extends PIC16C54_NY8A053A and replaces only its RegisterS table, so the R and F tables and all
 * other behaviour come from that base class unchanged. The constructor forwards its three
 * arguments to the base without change. The rules built here use the same shared move table,
 * status map and config as the inherited ones.
 */
namespace Quaneno.BelnoRen.Core.Collection {
    #region using ディレクティブ
    using Quaneno.BelnoRen.Core.Rule;
    using System.Collections.Generic;
    #endregion
    
    /// <summary><c>PIC16C54_NY8A052E</c>クラス</summary>
    internal class PIC16C54_NY8A052E : PIC16C54_NY8A053A {
        
        /// <summary>
        /// <c>PIC16C54_NY8A052E</c>クラスコンストラクタ
        /// </summary>
        /// <param name="moveRegisterTable">左辺値、ソース<see cref="List<KeyValuePair<RegisterType,List<byte>>>" />を受け取ります。</param>
        /// <param name="registerStatus">トリビアルであるかどうかをB-1に保存したマップを受け取ります</param>
        /// <param name="config">変換設定を受け取ります。</param>
        internal PIC16C54_NY8A052E(List<KeyValuePair<RegisterTypes,List<byte>>> moveRegisterTable,Dictionary<RegisterTypes,List<bool>> registerStatus,ConvertConfig config)
                : base(moveRegisterTable,registerStatus,config)
        {
        }
        
        /// <summary><see cref="PIC16C54_NY8A053A" />クラスのステータスレジスタを変換する<see cref="IConvertRule" />を実装したもの</summary>
        protected override Dictionary<byte,IConvertRule> RegisterS
        {
			// A fresh dictionary with fresh rule objects is built on each read, so nothing is
			// cached between accesses.
			get 
			{ 
				// Keys 0x05 and 0x06 get Rule_Microchip_S5 and Rule_Microchip_S6, each with its
				// own byte argument and false, and neither is given MoveRegisterTable. The other
				// fourteen keys map to Rule_Move_S, which does receive the move table.
				return new Dictionary<byte,IConvertRule> {
				   { 0x00, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				   { 0x01, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				   { 0x02, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				   { 0x03, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				   { 0x04, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				   { 0x05, new Rule_Microchip_S5(RegisterStatus,Config,0xcf,false) },
				   { 0x06, new Rule_Microchip_S6(RegisterStatus,Config,0xff,false) },
				   { 0x07, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				   { 0x08, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				   { 0x09, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				   { 0x0A, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				   { 0x0B, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				   { 0x0C, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				   { 0x0D, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				   { 0x0E, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				   { 0x0F, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) }};
			}
        }
    }
}
