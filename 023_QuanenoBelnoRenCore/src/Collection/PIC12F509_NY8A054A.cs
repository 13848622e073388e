/*
 * Defines one conversion definition for AbstractConversionDefinition by supplying three lookup
 * tables: RegisterR, RegisterF and RegisterS. Each table is keyed by the sixteen bytes 0x00
 * through 0x0F and maps every key to an IConvertRule. The constructor only forwards the move
 * table, the status map and the config to the base class. Every rule in the tables is built from
 * those same base properties, so all rules of one instance share one move table, status map and
 * config. What sets this definition apart is which rule each key gets: most keys use a move rule,
 * while a few R keys and one S key use fixed rules.
 */
namespace Quaneno.BelnoRen.Core.Collection {
    #region using ディレクティブ
    using Quaneno.BelnoRen.Core.Rule;
    using System.Collections.Generic;
    #endregion
    
    /// <summary>
    /// <c>PIC12F509_NY8A054A</c>クラス
    /// </summary>
    internal class PIC12F509_NY8A054A : AbstractConversionDefinition {
        
        /// <summary>
        /// <c>PIC12F509_NY8A054A</c>クラスコンストラクタ
        /// </summary>
        /// <param name="moveRegisterTable">左辺値、ソース<see cref="List<KeyValuePair<RegisterType,List<byte>>>" />を受け取ります。</param>
        /// <param name="registerStatus">トリビアルであるかどうかをB-1に保存したマップを受け取ります。</param>
        /// <param name="config">変換設定を受け取ります。</param>
        internal PIC12F509_NY8A054A(List<KeyValuePair<RegisterTypes,List<byte>>> moveRegisterTable,Dictionary<RegisterTypes,List<bool>> registerStatus,ConvertConfig config) : base(moveRegisterTable,registerStatus,config) 
        {
        }
		
        /// <summary><see cref="AbstractConversionDefinition" />クラスのプロパティを変換する<see cref="IConvertRule" />を実装したもの</summary>
        protected override Dictionary<byte,IConvertRule> RegisterR
        {
			// A new dictionary and new rule objects are built on each read, so two reads never
			// return the same instances and nothing here is cached. A caller that wants to reuse
			// the table must keep the returned dictionary itself.
			get 
			{ 
				// Keys 0x00 to 0x02 and 0x06 use Rule_UnMove and key 0x03 uses
				// Rule_Microchip_R3_Second, each with a byte argument, and key 0x04 uses
				// Rule_Microchip_R4_First. None of these six is given MoveRegisterTable, so only
				// key 0x05 and keys 0x07 to 0x0F, built with Rule_Move_R, receive it.
				return  new Dictionary<byte,IConvertRule>{
				{0x00, new Rule_UnMove(RegisterStatus,Config,0xFF) },
				{0x01, new Rule_UnMove(RegisterStatus,Config,0xFF) },
				{0x02, new Rule_UnMove(RegisterStatus,Config,0xFF) },
				{0x03, new Rule_Microchip_R3_Second(RegisterStatus,Config,0x1F) },
				{0x04, new Rule_Microchip_R4_First(RegisterStatus,Config) },
				{0x05, new Rule_Move_R(MoveRegisterTable,RegisterStatus,Config) },
				{0x06, new Rule_UnMove(RegisterStatus,Config,0x3F) },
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
			// Same per-read construction as RegisterR: the table and its sixteen rule objects are
			// rebuilt on every access.
			get 
			{ 
				// All sixteen keys map to Rule_Move_F with the shared move table, so no F key gets
				// a fixed rule in this definition.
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
			// Rebuilt on every access, like the other two tables.
			get 
			{ 
				// Every key except 0x06 maps to Rule_Move_S with the move table. Key 0x06 instead
				// uses Rule_Microchip_S6 with a byte argument and false, and it is not given
				// MoveRegisterTable.
				return  new Dictionary<byte,IConvertRule>{
				{0x00, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				{0x01, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				{0x02, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				{0x03, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				{0x04, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
				{0x05, new Rule_Move_S(MoveRegisterTable,RegisterStatus,Config) },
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
