/*
 * Supplies the three per-key rule tables that AbstractConversionDefinition reads: RegisterR,
 * RegisterF and RegisterS, each holding the sixteen byte keys 0x00 through 0x0F. The constructor
 * passes its move table, status map and config straight to the base class. Every rule is built
 * from those base properties, so all rules of one instance share them. Most keys use a move rule
 * that receives the move table. Keys 0x00 to 0x06 of RegisterR and keys 0x05 and 0x06 of RegisterS
 * are bound to fixed rules instead.
 */
namespace Quaneno.BelnoRen.Core.Collection {
    #region using ディレクティブ
    using Quaneno.BelnoRen.Core.Rule;
    using System.Collections.Generic;
    #endregion
    
    /// <summary><c>PIC16C54_NY8A054A</c>クラス</summary>
    internal class PIC16C54_NY8A054A : AbstractConversionDefinition {
        
        /// <summary>
        /// <c>PIC16C54_NY8A054A</c>クラスコンストラクタ
        /// </summary>
        /// <param name="moveRegisterTable">左辺値、ソース<see cref="List<KeyValuePair<RegisterType,List<byte>>>" />を受け取ります。</param>
        /// <param name="registerStatus">トリビアルであるかどうかをB-1に保存したマップを受け取ります。</param>
        /// <param name="config">変換設定を受け取ります。</param>
        internal PIC16C54_NY8A054A(List<KeyValuePair<RegisterTypes,List<byte>>> moveRegisterTable,Dictionary<RegisterTypes,List<bool>> registerStatus,ConvertConfig config) : base(moveRegisterTable,registerStatus,config) 
        {
        }
		
        /// <summary><see cref="AbstractConversionDefinition" />クラスのプロパティを変換する<see cref="IConvertRule" />を実装したもの</summary>
        protected override Dictionary<byte,IConvertRule> RegisterR
        {
			// Each read creates a new dictionary and new rule objects, so callers get distinct
			// instances per access. A change to one returned table does not affect later reads.
			get 
			{ 
				// Keys 0x00 to 0x06 all avoid the move table: 0x00 to 0x02, 0x05 and 0x06 use
				// Rule_UnMove with a byte argument, 0x03 uses Rule_Microchip_R3_First with a byte
				// argument and false, and 0x04 uses Rule_Microchip_R4_First. Only keys 0x07 to
				// 0x0F, nine keys, use Rule_Move_R and receive MoveRegisterTable.
				return  new Dictionary<byte,IConvertRule>{
				{0x00, new Rule_UnMove(RegisterStatus,Config,0xFF) },
				{0x01, new Rule_UnMove(RegisterStatus,Config,0xFF) },
				{0x02, new Rule_UnMove(RegisterStatus,Config,0xFF) },
				{0x03, new Rule_Microchip_R3_First(RegisterStatus,Config,0x3f,false) },
				{0x04, new Rule_Microchip_R4_First(RegisterStatus,Config) },
				{0x05, new Rule_UnMove(RegisterStatus,Config,0x0F) },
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
      
        /// <summary><see cref="AbstractConversionDefinition" />クラスの汎用レジスタを変換する<see cref="IConvertRule" />を実装したもの</summary>
        protected override Dictionary<byte,IConvertRule> RegisterF
        {
			// Rebuilt on every access, as with RegisterR, so no rule instance survives between
			// reads.
			get 
			{ 
				// Every one of the sixteen keys maps to Rule_Move_F with the shared move table, so
				// no F key is bound to a fixed rule here.
				return  new Dictionary<byte,IConvertRule>{
				{0x00, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
				{0x01, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
				{0x02, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
				{0x03, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
				{0x04, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
				{0x05, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
				{0x06, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
				{0x07, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
				{0x08, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
				{0x09, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
				{0x0A, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
				{0x0B, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
				{0x0C, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
				{0x0D, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
				{0x0E, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) },
				{0x0F, new Rule_Move_F(MoveRegisterTable,RegisterStatus,Config) }
				};
			}
        }
        
        /// <summary><see cref="AbstractConversionDefinition" />クラスのステータスレジスタを変換する<see cref="IConvertRule" />を実装したもの</summary>
        protected override Dictionary<byte,IConvertRule> RegisterS
        {
			// Also rebuilt on every access.
			get 
			{ 
				// Keys 0x05 and 0x06 use Rule_Microchip_S5 and Rule_Microchip_S6, each with a byte
				// argument and false and without the move table. The remaining fourteen keys map
				// to Rule_Move_S.
				return  new Dictionary<byte,IConvertRule>{
				{0x00, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				{0x01, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				{0x02, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				{0x03, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				{0x04, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				{0x05, new Rule_Microchip_S5(RegisterStatus,Config,0x0f,false) },
				{0x06, new Rule_Microchip_S6(RegisterStatus,Config,0x3f,false) },
				{0x07, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				{0x08, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				{0x09, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				{0x0A, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				{0x0B, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				{0x0C, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				{0x0D, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				{0x0E, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				{0x0F, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) }
				};
			}
        }
    }
}
