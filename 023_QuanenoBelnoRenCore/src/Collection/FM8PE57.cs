/*
 * Supplies per-register conversion tables for three conversion definitions. Each class overrides
 * properties that map a register value from 0x0 to 0xf to the rule object that handles it, with
 * one table each for the R, F and S registers. Every rule is built from the move register table,
 * the register status map and the config, which the constructors pass to the base constructor and
 * the tables read back through MoveRegisterTable, RegisterStatus and Config. FM8PE57_NY8A051C
 * inherits FM8PE57_NY8A051A's F and S tables and replaces only the R table. FM8PE57_NY8A052E
 * derives from FM8PE57_NY8A053A and replaces the R and F tables.
 */
using System.Collections.Generic;
using Quaneno.BelnoRen.Core.Rule;

namespace Quaneno.BelnoRen.Core.Collection
{
	/// <summary>
	/// Keys in all three tables run from 0x0 through 0xf with no gaps, so each of the sixteen
	/// values has a rule, and a change to a table means editing an existing entry rather than
	/// adding a key.
	/// </summary>
	internal class FM8PE57_NY8A051A : AbstractConversionDefinition
	{

		/// <summary>
		/// Passes all three arguments straight to the base constructor, and every rule in the
		/// tables below receives them through MoveRegisterTable, RegisterStatus and Config.
		/// </summary>
		internal FM8PE57_NY8A051A(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
			Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
			: base(moveRegisterTable, registerStatus, config) { }


		//REGISTER_R用変換テーブル辞書
		protected override Dictionary<byte, IConvertRule> RegisterR
		{
			get
			{
				// Each read builds a new dictionary and new rule objects, so nothing stored inside
				// a rule instance carries over from one read to the next. Keys 0x3, 0x4, 0x8, 0xe
				// and 0xf take Rule_Feeling_ rules, 0x5, 0x7 and 0xd take Rule_Move_R, and the
				// rest take Rule_UnMove with a byte argument chosen per key.
				return new Dictionary<byte, IConvertRule>()
				{
					{0x0,  new Rule_UnMove(RegisterStatus, Config, 0xFF)},
					{0x1,  new Rule_UnMove(RegisterStatus, Config, 0xFF)},
					{0x2,  new Rule_UnMove(RegisterStatus, Config, 0xFF)},
					{0x3,  new Rule_Feeling_R3(RegisterStatus, Config, 0xFF, false)},
					{0x4,  new Rule_Feeling_R4(RegisterStatus, Config, 0xFF, false)},
					{0x5,  new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
					{0x6,  new Rule_UnMove(RegisterStatus, Config, 0xFF)},
					{0x7,  new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
					{0x8,  new Rule_Feeling_R8_Third(RegisterStatus, Config, 0xD3)},
					{0x9,  new Rule_UnMove(RegisterStatus, Config, 0x3F)},
					{0xa,  new Rule_UnMove(RegisterStatus, Config, 0x07)},
					{0xb,  new Rule_UnMove(RegisterStatus, Config, 0xF0)},
					{0xc,  new Rule_UnMove(RegisterStatus, Config, 0x3F)},
					{0xd,  new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
					{0xe,  new Rule_Feeling_RE_Second(RegisterStatus, Config, 0x05, false)},
					{0xf, new Rule_Feeling_RF(RegisterStatus, Config, 0xB5, false)}
				};
			}
		}

		//REGISTER_F用変換テーブル辞書
		protected override Dictionary<byte, IConvertRule> RegisterF
		{
			get
			{
				// Only 0x3 and 0x6 differ from the rest. Key 0x3 uses Rule_Feeling_F3, which takes
				// neither the move register table nor a byte argument, and 0x6 uses Rule_UnMove
				// with 0xFF, while the other fourteen keys share the Rule_Move_F form.
				return new Dictionary<byte, IConvertRule>()
				{
					{0x0,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
					{0x1,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
					{0x2,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
					{0x3,  new Rule_Feeling_F3(RegisterStatus, Config)},
					{0x4,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
					{0x5,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
					{0x6,  new Rule_UnMove(RegisterStatus, Config, 0xFF)},
					{0x7,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
					{0x8,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
					{0x9,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
					{0xa,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
					{0xb,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
					{0xc,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
					{0xd,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
					{0xe,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
					{0xf,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)}
				};
			}
		}

		//REGISTER_S用変換テーブル辞書
		protected override Dictionary<byte, IConvertRule> RegisterS
		{
			get
			{
				// Every key from 0x0 to 0xf maps to the same Rule_Move_S construction, so the
				// register S value never changes which rule type is chosen here, though each key
				// still gets its own instance.
				return new Dictionary<byte, IConvertRule>()
				{
					{0x0,  new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
					{0x1,  new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
					{0x2,  new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
					{0x3,  new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
					{0x4,  new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
					{0x5,  new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
					{0x6,  new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
					{0x7,  new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
					{0x8,  new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
					{0x9,  new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
					{0xa,  new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
					{0xb,  new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
					{0xc,  new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
					{0xd,  new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
					{0xe,  new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)},
					{0xf,  new Rule_Move_S(MoveRegisterTable, RegisterStatus, Config)}
				};
			}
		}
	}

	/// <summary>
	/// RegisterF and RegisterS are inherited unchanged from FM8PE57_NY8A051A, and only the R table
	/// is replaced.
	/// </summary>
	internal class FM8PE57_NY8A051C : FM8PE57_NY8A051A
	{
		internal FM8PE57_NY8A051C(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
			Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
			: base(moveRegisterTable, registerStatus, config) { }

		//REGISTER_R用変換テーブル辞書
		protected override Dictionary<byte, IConvertRule> RegisterR
		{
			get
			{
				// This table matches FM8PE57_NY8A051A's R table except at key 0x8, where
				// Rule_UnMove replaces Rule_Feeling_R8_Third and keeps the same 0xD3 argument. The
				// other fifteen entries repeat the parent's, so an edit to either table is not
				// picked up by the other.
				return new Dictionary<byte, IConvertRule>()
				{
					{0x0,  new Rule_UnMove(RegisterStatus, Config, 0xFF)},
					{0x1,  new Rule_UnMove(RegisterStatus, Config, 0xFF)},
					{0x2,  new Rule_UnMove(RegisterStatus, Config, 0xFF)},
					{0x3,  new Rule_Feeling_R3(RegisterStatus, Config, 0xFF, false)},
					{0x4,  new Rule_Feeling_R4(RegisterStatus, Config, 0xFF, false)},
					{0x5,  new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
					{0x6,  new Rule_UnMove(RegisterStatus, Config, 0xFF)},
					{0x7,  new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
					{0x8,  new Rule_UnMove(RegisterStatus, Config, 0xD3)},
					{0x9,  new Rule_UnMove(RegisterStatus, Config, 0x3F)},
					{0xa,  new Rule_UnMove(RegisterStatus, Config, 0x07)},
					{0xb,  new Rule_UnMove(RegisterStatus, Config, 0xF0)},
					{0xc,  new Rule_UnMove(RegisterStatus, Config, 0x3F)},
					{0xd,  new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
					{0xe,  new Rule_Feeling_RE_Second(RegisterStatus, Config, 0x05, false)},
					{0xf, new Rule_Feeling_RF(RegisterStatus, Config, 0xB5, false)}
				};
			}
		}
	}

	/// <summary>
	/// RegisterS is not overridden here, so it comes from FM8PE57_NY8A053A.
	/// </summary>
	internal class FM8PE57_NY8A052E : FM8PE57_NY8A053A
	{
		internal FM8PE57_NY8A052E(List<KeyValuePair<RegisterTypes, List<byte>>> moveRegisterTable,
			Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config)
			: base(moveRegisterTable, registerStatus, config) { }


		//REGISTER_R用変換テーブル辞書
		protected override Dictionary<byte, IConvertRule> RegisterR
		{
			get
			{
				// Compared with FM8PE57_NY8A051A's R table, key 0x5 uses Rule_UnMove with 0x0F
				// instead of Rule_Move_R, which leaves only 0x7 and 0xd on the move rule. Key 0x4
				// passes 0x3F instead of 0xFF, keys 0x9, 0xb and 0xc pass 0xFF, and 0xf passes
				// 0xA5 instead of 0xB5.
				return new Dictionary<byte, IConvertRule>()
				{
					{0x0,  new Rule_UnMove(RegisterStatus, Config, 0xFF)},
					{0x1,  new Rule_UnMove(RegisterStatus, Config, 0xFF)},
					{0x2,  new Rule_UnMove(RegisterStatus, Config, 0xFF)},
					{0x3,  new Rule_Feeling_R3(RegisterStatus, Config, 0xFF, false)},
					{0x4,  new Rule_Feeling_R4(RegisterStatus, Config, 0x3F, false)},
					{0x5,  new Rule_UnMove(RegisterStatus, Config, 0x0F)},
					{0x6,  new Rule_UnMove(RegisterStatus, Config, 0xFF)},
					{0x7,  new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
					{0x8,  new Rule_Feeling_R8_Third(RegisterStatus, Config, 0xD3)},
					{0x9,  new Rule_UnMove(RegisterStatus, Config, 0xFF)},
					{0xa,  new Rule_UnMove(RegisterStatus, Config, 0x07)},
					{0xb,  new Rule_UnMove(RegisterStatus, Config, 0xFF)},
					{0xc,  new Rule_UnMove(RegisterStatus, Config, 0xFF)},
					{0xd,  new Rule_Move_R(MoveRegisterTable, RegisterStatus, Config)},
					{0xe,  new Rule_Feeling_RE_Second(RegisterStatus, Config, 0x05, false)},
					{0xf, new Rule_Feeling_RF(RegisterStatus, Config, 0xA5, false)}
				};
			}
		}

		//REGISTER_F用変換テーブル辞書
		protected override Dictionary<byte, IConvertRule> RegisterF
		{
			get
			{
				// This table differs from FM8PE57_NY8A051A's F table only at 0x5, which becomes
				// Rule_UnMove with 0x3F. That leaves thirteen keys on Rule_Move_F, with 0x3 and
				// 0x6 as in that table.
				return new Dictionary<byte, IConvertRule>()
				{
					{0x0,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
					{0x1,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
					{0x2,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
					{0x3,  new Rule_Feeling_F3(RegisterStatus, Config)},
					{0x4,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
					{0x5,  new Rule_UnMove(RegisterStatus, Config, 0x3F)},
					{0x6,  new Rule_UnMove(RegisterStatus, Config, 0xFF)},
					{0x7,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
					{0x8,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
					{0x9,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
					{0xa,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
					{0xb,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
					{0xc,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
					{0xd,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
					{0xe,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)},
					{0xf,  new Rule_Move_F(MoveRegisterTable, RegisterStatus, Config)}
				};
			}
		}
	}
}
